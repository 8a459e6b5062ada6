using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data.OracleClient;
using System.Drawing.Imaging;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Microsoft.Win32;
using Beldalio.Environment.Wrapper;
using NPRegulationLibraryEditor;
using RegulationEditor.Models;
using Exception = System.Exception;

namespace AreaPlanningDatabase
{
	/// <summary>
	/// Allows Oracle database operations in AutoCAD Finnish Value Pack
	/// </summary>

  public class GARNOTRODatabase
  {

		/// <summary>
		/// Static, so it is shared by every instance and set by whichever FindGARNOTROSettings or
		/// FindRootDirectory call ran last.
		/// </summary>
		public static string rootDirectory; // common dir of the literature, maps and drawings

    // connections
		public OracleConnection oConnection;
		/// <summary>
		/// These are kept in memory and sent again by Authenticate each time the token has run out.
		/// </summary>
		public string userName;
    public string passWord;
    public string databaseName;
	/// <summary>
	/// The token is a JWT from the Authenticate response, sent as a Bearer header; it counts as
	/// valid only while authValidUntil is later than the current UTC time.
	/// </summary>
	public string authToken;
	public DateTime authValidUntil;

    // Oracle database and user interface languages
    public string dbLanguage;
    public string userLanguage;

    /// <summary>
    /// Static and replaced by every constructor call, so all instances share one format whose
    /// decimal separator is a dot.
    /// </summary>
    public static System.Globalization.NumberFormatInfo m_nfi;

    public static string garnotroRegistryKeyName;

    public string regulationMenuFileName;
    public bool logonOk;

    /// <summary>
    /// Filled by ReadCodeMappingsAsync; the map and legend dictionaries are keyed by strings built
    /// by GetRegulationDrawTypeKey.
    /// </summary>
    private Dictionary<int, string> regulationTypeCodes = new Dictionary<int, string>();
    private Dictionary<string, string> mapTypeCodes = new Dictionary<string, string>();
    private Dictionary<string, string> legendTypeCodes = new Dictionary<string, string>();
    // the thread that made this object (AutoCAD's): the requests run on pool threads, and only that thread may use the Editor
    private readonly System.Threading.SynchronizationContext mainThread = System.Threading.SynchronizationContext.Current;

		//====================================================================

   	public GARNOTRODatabase()
    {
			userName = "";
			passWord = "";
			databaseName = "";
      dbLanguage = "FIN";
      userLanguage = "FIN";

      regulationMenuFileName = "milerex_ap_regulations.mn6"; // finnish value pack

      // The format is built from an invariant-style en-US culture with no user overrides, so
      // number text does not depend on the Windows regional settings.
      m_nfi = new System.Globalization.CultureInfo("en-US", false).NumberFormat;
      m_nfi.NumberDecimalSeparator = ".";

      garnotroRegistryKeyName = "";

      logonOk = false;
    }

		//====================================================================

		public bool IsConnected()
		{
			// In service mode, "connected" means only that a token is held and has not expired; no
			// network check is made.
			if (IsUsingService)
			{
				return IsAuthValid;
			}
			else
			{
				if (this.oConnection == null)
					return false;
				else if (this.oConnection.State == System.Data.ConnectionState.Closed)
					return false;
				else
					return true;
			}
		}
    public bool IsUsingService 
    {
      get 
      {
        // if database value starts with "http" then is should be the link to the web service
        return databaseName.StartsWith("https://");
      } 
    }
    private bool IsAuthValid
    {
      get 
      {
        if (!string.IsNullOrWhiteSpace(authToken) && DateTime.UtcNow < authValidUntil)
        {
          return true;
        }
        else
        {
          return false;
        }
      }
    }

    [DataContract]
    internal class AuthToken
    {
      [DataMember]
      internal string Jwt;
      [DataMember]
      internal string ValidUntilUtc;
    }

    /// <summary>
    /// Skips the request while the current token is valid; otherwise it posts the stored
    /// credentials without a Bearer header and stores the returned token and its expiry.
    /// </summary>
    public bool Authenticate() 
    {
      if (IsAuthValid)
      {
        return true;
      }

    Dictionary<string, string> requestContent = new Dictionary<string, string>(2);
      requestContent["Email"] = this.userName;
      requestContent["Password"] = this.passWord;

      // A null stream means a failed HTTP status (already written to the AutoCAD command line) or
      // service mode being off.
      var stream = ProcessRequest("Authenticate", requestContent, isGet: false, useAuth: false);
      if (stream == null)
      {
        return false;
      }

    AuthToken authToken = (AuthToken)new DataContractJsonSerializer(typeof(AuthToken)).ReadObject(stream);
      if (authToken == null)
      {
        return false;
      }
      this.authToken = authToken.Jwt;
      // If the expiry text cannot be parsed, TryParse sets authValidUntil to DateTime.MinValue, so
      // IsAuthValid stays false even though the token was stored.
      if (!DateTime.TryParse(authToken.ValidUntilUtc, out this.authValidUntil))
      {
        return false;
      }
      return true;
    }

    public SortedList<string,int> ReadLibraryList(int libraryTypeId)
    {
      Dictionary<string, string> requestContent = new Dictionary<string, string>(1)
      {
        {"libraryTypeId", libraryTypeId.ToString()}
      };

    // Keys take the form "Name (Owner)", for example "Kaava (admin)", and map to the library Id.
    // SortedList.Add throws if two libraries share both name and owner.
    SortedList<string, int> l = new SortedList<string, int>();
      var stream = ProcessRequest("Libraries", requestContent);
      
      var libraries = stream == null ? null : (Library[])new DataContractJsonSerializer(typeof(Library[])).ReadObject(stream);
      if (libraries != null)
      {
        foreach (var library in libraries)
        {
          l.Add(string.Format("{0} ({1})", library.Name, library.Owner), library.Id);
        }
      }
      return l;
    }

		[DataContract]
		public class RegulationItem : Regulation
		{
			/// <summary>
			/// For example, Code "A", Layer "AP_1", Text "Asuin" and Id 7 produce "A AP_1 Asuin
			/// (Id=7)".
			/// </summary>
			public override string ToString()
			{
				return Code + " " + this.Layer + " " + this.Text + " (Id=" + this.Id + ")";
			}
		}

		public async Task<RegulationItem[]> ReadRegulationsAsync(string libraryId)
		{
			Dictionary<string, string> requestContent = new Dictionary<string, string>(1)
			{
				{"libraryId", libraryId}
			};

			RegulationItem[] regs = null;

			try
			{
				// The mapping requests start before the regulations request is awaited, so all
				// four requests can be in flight at once; the mappings are awaited last so that
				// their exceptions still reach this catch.
				Task codeMappingsReadTask = ReadCodeMappingsAsync();

				var readRegulationsTask = ProcessRequestAsync("Regulations", requestContent);

				var regulationsStream = await readRegulationsTask;
				regs = regulationsStream == null ? null : (RegulationItem[])new DataContractJsonSerializer(typeof(RegulationItem[])).ReadObject(regulationsStream);

				await codeMappingsReadTask;
			}
			catch (Exception ex)
			{
				// The += concatenates onto any value already stored under this key, so repeated
				// failures build up a list of library ids.
				ex.Data["ReadRegulationsAsync"] += "libraryId=" + libraryId + " ";
				throw;
			}

			// Returns null when the request returned no stream; otherwise the regulations come
			// back ordered by Code.
			return regs?.OrderBy(x => x.Code).ToArray();
		}

		public async Task ReadCodeMappingsAsync()
		{
			try
			{
				var regtypesTask = ProcessRequestAsync("RegulationTypes");
				var mapTypesTask = ProcessRequestAsync("MapTypes");
				var legendTypesTask = ProcessRequestAsync("LegendTypes");

				// All three requests start at once; each dictionary is cleared only after its own
				// response has been deserialized, so a failure in an earlier read leaves the later
				// dictionaries unchanged.
				var mappingSerializer = new DataContractJsonSerializer(typeof(RegulationType[]));
				var regtypes = (RegulationType[])mappingSerializer.ReadObject(await regtypesTask);
				regulationTypeCodes.Clear();
				foreach (var r in regtypes)
				{
					regulationTypeCodes[r.Id] = r.Code.ToString();
				}

				var mapTypeSerializer = new DataContractJsonSerializer(typeof(MapType[]));
				var mapTypes = (MapType[])mapTypeSerializer.ReadObject(await mapTypesTask);
				mapTypeCodes.Clear();
				foreach (var m in mapTypes)
				{
					mapTypeCodes[GetRegulationDrawTypeKey(m.RegulationTypeId, m.Id)] = m.Code.ToString();
				}

				var legendTypeSerializer = new DataContractJsonSerializer(typeof(LegendType[]));
				var legendTypes = (LegendType[])legendTypeSerializer.ReadObject(await legendTypesTask);
				legendTypeCodes.Clear();
				foreach (var l in legendTypes)
				{
					legendTypeCodes[GetRegulationDrawTypeKey(l.RegulationTypeId, l.Id)] = l.Code.ToString();
				}
			}
			catch (Exception ex)
			{
				ex.Data["ReadCodeMappingsAsync"] = "error";
				throw;
			}
		}

		private static string GetRegulationDrawTypeKey(int regulationTypeId, int mapTypeId)
		{
			// For example (3, 12) gives "3_12". The underscore keeps (1, 23) as "1_23" apart from
			// (12, 3) as "12_3".
			return regulationTypeId + "_" + mapTypeId;
		}

		/// <summary>
		/// Returns null for an id that is not in the map, including before ReadCodeMappingsAsync
		/// has run.
		/// </summary>
		public string GetRegulationCode(int regulationTypeId)
		{
			string rez;
			regulationTypeCodes.TryGetValue(regulationTypeId, out rez);
			return rez;
		}
		public string GetMapCode(int regulationTypeId, int mapTypeId)
		{
			string rez;
			mapTypeCodes.TryGetValue(GetRegulationDrawTypeKey(regulationTypeId, mapTypeId), out rez);
			return rez;
		}
		public string GetLegendCode(int regulationTypeId, int legendTypeId)
		{
			string rez;
			legendTypeCodes.TryGetValue(GetRegulationDrawTypeKey(regulationTypeId, legendTypeId), out rez);
			return rez;
		}

		public Stream ProcessRequest(string request, Dictionary<string, string> parameters, bool isGet = true, bool useAuth = true)
    {
      // Task.Run makes the awaits inside continue on pool threads instead of on the blocked
      // caller's context. Any exception comes back wrapped in an AggregateException by .Result.
      return Task.Run(async () => await ProcessRequestAsync(request, parameters, isGet, useAuth)).Result;
    }

    private async Task<Stream> ProcessRequestAsync(string request, Dictionary<string, string> requestContent = null, bool isGet = true, bool useAuth = true)
    {
      if (!IsUsingService || (useAuth && !IsAuthValid))
      {
        return null;
      }

      // When useAuth is false no Authorization header is set, which lets Authenticate itself call
      // the service without a token.
      var client = new HttpClient();
      if (useAuth)
      {
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken);
      }

			string uri = this.databaseName + (this.databaseName.EndsWith("/") ? "" : "/") + "api/" + request;

			FormUrlEncodedContent parameters = null;
			if (requestContent != null)
			{
				parameters = new FormUrlEncodedContent(requestContent);
			}

			try
			{
				HttpResponseMessage responseTask = null;
				if (isGet)
				{
					// For GET, the same form-encoded pairs become the query string, for example
					// "?libraryTypeId=5". POST sends them as an application/x-www-form-urlencoded
					// body instead.
					UriBuilder uriBuilder = new UriBuilder(uri);
					uriBuilder.Port = -1; // removes unwanted ":80"
					if (parameters != null)
					{
						uriBuilder.Query = await parameters.ReadAsStringAsync();
					}
					responseTask = await client.GetAsync(uriBuilder.ToString());
				}
				else
				{
					responseTask = await client.PostAsync(uri, parameters);
				}

				if (!responseTask.IsSuccessStatusCode)
				{
					// The status and reason are written to the editor of the active document
					// through the captured main-thread context, and the caller only sees a null
					// stream.
					string msg = "(" + responseTask.StatusCode + ") " + responseTask.ReasonPhrase;
          System.Threading.SendOrPostCallback write = m => Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument?.Editor.WriteMessage((string)m);
          if (mainThread != null) mainThread.Post(write, msg); else write(msg);
					return null;
				}

				return await responseTask.Content.ReadAsStreamAsync();
			}
			catch (Exception e)
			{
				// The URI is attached to the exception's Data before it is rethrown, so callers
				// can tell which endpoint failed.
				e.Data["ProcesRequestAsync"] = uri;
				throw;
			}
		}

    //====================================================================

    // if FinnishValuePack is installed then the registry contains connections info

    public bool FindGARNOTROSettings()
    {
      // The key is read from HKEY_LOCAL_MACHINE under the product's registry root. The method
      // returns true whenever the key exists, even if neither value is present.
      garnotroRegistryKeyName = NpEnviro.GetRegistryKey() + "\\FinnishValuePack";

      RegistryKey garnotroRegistryKey = Registry.LocalMachine.OpenSubKey(garnotroRegistryKeyName);
      if (garnotroRegistryKey == null)
        return false;

      Object obj = garnotroRegistryKey.GetValue("DbConnectString");
      if (obj != null)
      {
				// The registry connect string is only a default. Once a name has been set, for
				// example from the logon dialog, later calls keep it.
				if (databaseName == "")
				{
					databaseName = obj.ToString();
				}
      }

      obj = garnotroRegistryKey.GetValue("RootDirectory");
      if (obj != null)
        rootDirectory = obj.ToString();

      return true;
    }

		public bool FindRootDirectory()
		{
			garnotroRegistryKeyName = NpEnviro.GetRegistryKey() + "\\FinnishValuePack";

			RegistryKey garnotroRegistryKey = Registry.LocalMachine.OpenSubKey(garnotroRegistryKeyName);
			if (garnotroRegistryKey == null)
				return false;

			Object obj = garnotroRegistryKey.GetValue("RootDirectory");
			if (obj != null)
				rootDirectory = obj.ToString();

			return true;
		}

		//====================================================================

		public string FindUserDirectory() // existing regulation.mns levels, user lisp files etc
		{
			string user_dir = Path.Combine(NpEnviro.GetUserDataPath(), "menus");
			if (!System.IO.Directory.Exists(user_dir))
				System.IO.Directory.CreateDirectory(user_dir); // create if not found

			return user_dir;
		}
		//====================================================================

		public bool Logon(bool useDialog)
    {
			FindGARNOTROSettings();

			// The dialog is also forced when no user name is known yet, which is the case on the
			// first logon.
			if (useDialog || this.userName == "")
			{
				// logon the database
				LogonDialogLib logonDialogLib = new LogonDialogLib();

        logonDialogLib.userName = this.userName;
        logonDialogLib.passWord = this.passWord;
        logonDialogLib.databaseName = this.databaseName;
        logonDialogLib.textLanguage = this.userLanguage;
        dbLanguage = "FIN";

				if (logonDialogLib.ShowDialog() != System.Windows.Forms.DialogResult.OK)
				{
					return false;
				}

				// Clearing the token makes IsAuthValid false, so the next Authenticate really
				// posts the new credentials instead of reusing the old token.
				if (this.userName != logonDialogLib.userName
					|| this.passWord != logonDialogLib.passWord
					|| this.databaseName != logonDialogLib.databaseName
				) {
					// User authentication changed
					this.authToken = null;
				}
      
				this.userName = logonDialogLib.userName;
        this.passWord = logonDialogLib.passWord;
        this.databaseName = logonDialogLib.databaseName;
        this.userLanguage = logonDialogLib.textLanguage;

				if (this.IsUsingService)
				{
					if (!Authenticate())
					{
						System.Windows.Forms.MessageBox.Show("Palveluun kirjautuminen ei onnistunut.");
						return false;
					}
				}
			}

      if (this.IsUsingService)
      {
        // After a successful dialog authentication, IsConnected is already true here; without the
        // dialog, Authenticate renews an expired token with the stored credentials.
        if (IsConnected() || Authenticate())
        {
          logonOk = true;
          return true;
        }
        else
        {
          System.Windows.Forms.MessageBox.Show("Palveluun kirjautuminen ei onnistunut.");
          return false;
        }
      }

			try
			{
        // Reached only for Oracle data sources. Each logon creates a new connection object and
        // does not close the previous one.
        oConnection = new OracleConnection();

				OracleConnectionStringBuilder connectionStringBuilder = new OracleConnectionStringBuilder();
				connectionStringBuilder.UserID = this.userName ?? "";
				connectionStringBuilder.Password = this.passWord ?? "";
				connectionStringBuilder.DataSource = this.databaseName ?? "";
				this.oConnection.ConnectionString = connectionStringBuilder.ConnectionString;
				this.oConnection.Open();
			}
			catch (OracleException e)
			{
				System.Windows.Forms.MessageBox.Show(e.Message, "Kirjautuminen epäonnistui");
				return false;
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(e.ToString(), "Virhe kirjautumisessa");
				return false;
			}

			// Its result is not checked, so logon still returns true if setting the separator
			// fails.
			SetDotAsNumericSeparator();

			if (IsConnected())
				logonOk = true;

			return true;
		}
		//====================================================================

		public bool SetDotAsNumericSeparator()
		{
			// This sets the decimal character to '.' and the group separator to a space for this
			// session only, which matches the dot-based m_nfi format used for numbers.
			string sql = "ALTER SESSION SET NLS_NUMERIC_CHARACTERS = '. '";

			try
			{
				OracleCommand cmd = new OracleCommand(sql, this.oConnection);
				cmd.ExecuteNonQuery();
				cmd.Dispose();
			}
			catch (OracleException e)
			{
				System.Windows.Forms.MessageBox.Show(e.Message, "Virhe tietokannan alustuksessa");
				return false;
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(e.ToString(), "Virhe tietokannan alustuksessa");
				return false;
			}

			return true;
		}

		//====================================================================

		public bool Logoff()
    {
			// Close and Dispose are done inside one try, and any error simply gives false. The
			// field keeps its reference afterwards.
			if (this.oConnection != null)
      {
        // from remote must close fast	
        try
        {
          this.oConnection.Close();
          this.oConnection.Dispose();
        }
        catch
        {
          return false;
        }
      }
      return true;
    }

		//====================================================================

		public bool SetDatabaseSrid(string srid, string tableFilter, OracleCommand cmd) // both WFS and WMS
		{
			// LIKE lets one call match several tables, for example a filter ending in "%" for both
			// WFS and WMS tables. The method still returns true only when exactly one row was
			// updated, so a filter matching two rows updates both and returns false.
			cmd.CommandText = "UPDATE USER_SDO_GEOM_METADATA SET SRID = :srid WHERE TABLE_NAME LIKE :tableFilter";
			cmd.Parameters.Clear();
			cmd.Parameters.AddWithValue("srid", (object)srid ?? DBNull.Value);
			cmd.Parameters.AddWithValue("tableFilter", (object)tableFilter ?? DBNull.Value);
			int ret = cmd.ExecuteNonQuery();
			if (ret != 1)
				return false;

      return true;
    }
    //====================================================================

    public string GetDatabaseSrid(string tableName, OracleCommand cmd)
    {
      string sql = "SELECT SRID FROM USER_SDO_GEOM_METADATA WHERE TABLE_NAME = :tableName";

      cmd.CommandText = sql;
      cmd.Parameters.Clear();
      cmd.Parameters.AddWithValue("tableName", (object)tableName ?? DBNull.Value);
      try
      {
        // When no row matches, the scalar is null and ToString throws. The catch turns that case
        // and any other failure into an empty string.
        return cmd.ExecuteOracleScalar().ToString();
      }
      catch (Exception)
      {
        return "";
      }
    }

	}
}

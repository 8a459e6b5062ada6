/*
 * Logs on to an Oracle database through a dialog and keeps the login state and open connection in
 * static fields that every instance shares. Logon shows the dialog twice: first for credentials,
 * then, once the connection is open, for choosing a library. The save methods write one
 * NPAPREGSETTINGS row per regulation and one NPAPREGDESC row per description line and language,
 * with codes carrying a "Y_" prefix. UpdateRegulation opens a transaction in txn, and the
 * description helpers pass txn to their commands so they join it.
 */
using System;
using System.Windows.Forms;
using RegulationEditor;

namespace NPRegulationLibraryEditor
{
	using System.Data.OracleClient;

	public class Database
	{
		/// <summary>
		/// Both are created in Logon; LogonLibraries reads rdb without creating it, so Logon must
		/// have run on this instance first.
		/// </summary>
		RegulationEditorDatabase rdb;
		CommonTools comtools;

		/// <summary>
		/// These are static, so every Database instance sees the same values, and each new instance
		/// resets them in its constructor.
		/// </summary>
		public static string userName;
		public static string passWord;
		public static string databaseName;
		private static APLibrary library;
		/// <summary>
		/// Opened by Logon and returned to callers, who pass it back into the save and delete
		/// methods.
		/// </summary>
		public static OracleConnection oConnection;
		public static string dbVersion;
		public static string dbType;
		public static string dbLanguage;
		public static string dbInfo;
		public static string userLanguage;
		public static string rootDirectory;
		private OracleTransaction txn; // UpdateRegulation: päivitys, poisto ja uudet rivit samassa transaktiossa

		/// <summary>
		/// Clears the shared login state; dbType defaults to "V" and both languages to "FIN".
		/// </summary>
		public Database() 
		{
			userName = "";
			passWord = "";
			databaseName = "";
			oConnection = null;
			dbVersion = "";
			dbType = "V";
			dbLanguage = "FIN";
			userLanguage = "FIN";
			dbInfo = "";
			rootDirectory = "";
		}

		public string UserName
		{
			get { return userName; }
			set { userName = value; }
		}

		/// <summary>
		/// Read-only here; only Logon assigns the password, from the dialog.
		/// </summary>
		public string PassWord
		{
			get { return passWord; }
		}

		public string DatabaseName
		{
			get { return databaseName; }
			set { databaseName = value; }
		}

		/// <summary>
		/// The library picked in the dialog; it is replaced on each successful Logon or
		/// LogonLibraries call.
		/// </summary>
		public Database.APLibrary Library
		{
			get { return library; }
			set { library = value; }
		}

		/// <summary>
		/// Returns the open connection, or null if either dialog is cancelled, the connection fails
		/// or no library list can be filled.
		/// </summary>
		public OracleConnection Logon()
		{
			rdb = new RegulationEditorDatabase();
			comtools = new CommonTools();

			rdb.FindGARNOTROSettings();

			LogonDialogLib logDiag = new LogonDialogLib();
			logDiag.userName = userName;
			logDiag.passWord = passWord;
			logDiag.databaseName = rdb.DatabaseName;
			logDiag.textLanguage = "";

			// Cancelling the credential dialog returns before any connection is created.
			if (logDiag.ShowDialog() != DialogResult.OK)
				return null;

			userName = logDiag.userName;
			passWord = logDiag.passWord;
			databaseName = logDiag.databaseName;
			userLanguage = rdb.UserLanguage = logDiag.textLanguage;

			try
			{
				oConnection = new OracleConnection();
                                   // Credentials and data source go straight into the connection
                                   // string; Open throws OracleException if they are rejected.
                                   oConnection.ConnectionString = "User Id=" + userName + ";Password=" + passWord + ";Data Source=" + databaseName;
				oConnection.Open();

                // Copies the database name, connection string and password into CommonTools
                // statics so code there uses the same login.
                RegulationEditor.CommonTools.TietoKanta  = databaseName;
                RegulationEditor.CommonTools.ConnString = oConnection.ConnectionString.ToString();
                RegulationEditor.CommonTools.PassWord = passWord;
                }

			catch (OracleException)
			{
				// Oracle errors show a login-failed message, any other exception a general one;
				// both return null.
				MessageBox.Show("Kirjautuminen epäonnistui", "Tietokantaan kirjautuminen");
				return null;
			}
			catch (Exception)
			{
				MessageBox.Show("Virhe kirjautumisessa", "Tietokantaan kirjautuminen");
				return null;
			}

			rdb.SetDotAsNumericSeparator(oConnection);
			rdb.GetDatabaseVersion(oConnection);

			// The same dialog is reused: FillKirjastot loads libraries over the new connection,
			// and the second ShowDialog lets the user pick one.
			if (logDiag.FillKirjastot(oConnection))
			{
				if (logDiag.ShowDialog() != DialogResult.OK)
					return null;
			}
			else
				return null;

			library = new APLibrary(logDiag.GetLibrary(), logDiag.GetLibraryId());

			return oConnection;
		}

		/// <summary>
		/// Lets the user pick another library over an already open connection without entering
		/// credentials again.
		/// </summary>
		public bool LogonLibraries(OracleConnection oConnection)
		{
			LogonDialogLib logDiag = new LogonDialogLib();
			rdb.GetDatabaseVersion(oConnection);

			if (oConnection == null) return false;

			if (logDiag.FillKirjastot(oConnection))
			{
				if (logDiag.ShowDialog() != DialogResult.OK)
					return false;
			}
			else
				return false;

			library = new APLibrary(logDiag.GetLibrary(), logDiag.GetLibraryId());
			return true;
		}

		/// <summary>
		/// Adds nothing beyond SaveNewRegulation; returns its result.
		/// </summary>
		public bool NewRegulation(Regulation savereg, OracleConnection oConnection)
		{
			if (!SaveNewRegulation(savereg, oConnection)) return false;

			return true;
		}

		protected bool SaveToNPAPREGSETTINGS(Regulation savereg, OracleConnection oConnection)
		{
			// Codes containing '$' are passed through CleanCode before any SQL uses them; the
			// other methods repeat this step.
			if (savereg.koodi.IndexOf('$') > -1)
				savereg.koodi = CommonTools.CleanCode(savereg.koodi);

			string sqlCmdStr = "";

			string taso = savereg.taso;
			// An empty layer is stored as "0".
			if (taso == "")
				taso = "0";

			// The value is spliced into the SQL text, so a comma decimal becomes a dot, e.g. 2,5
			// becomes "2.5".
			string korkeus = savereg.korkeus.ToString().Replace(',', '.');
			string text = "";
			// Type code "0" stores Arvo as the text; any other type code stores Viite.
			if (savereg.tyyppikoodi == "0")
				text = savereg.Arvo;
			else
				text = savereg.Viite;
			// Koodi gets the "Y_"-prefixed code here; the regcode parameter below binds koodi.
			savereg.Koodi = "Y_" + savereg.koodi;
			// Numeric and flag columns are concatenated into the statement, while code, layer and
			// text are bound parameters.
			sqlCmdStr = "INSERT INTO NPAPREGSETTINGS (REGLIBID, REGCODE, REGLAYER, REGTYPE, REGSIZE, " +
			   "REGMAPTYPE, REGLEGENDTYPE, REGTEXTPARAMS, REGTEXT, REGSHORTCUT, REGTRUNCATE) VALUES (" +
				savereg.library.ToString() + ", :regcode, :reglayer, " +
				savereg.tyyppikoodi + ", " + korkeus + ", " + savereg.mapkoodi.ToString() + ", " + savereg.legend.ToString() +
				", " + savereg.paramlkm.ToString() + ", :regtext, " +
				savereg.PikaAsSql + ", " + savereg.KatkaisuAsSql + ")";

			try
			{
				// This command is created without txn.
				OracleCommand dataCmd = new OracleCommand(sqlCmdStr, oConnection);
				dataCmd.Parameters.Add("regcode", (object)savereg.koodi ?? DBNull.Value);
				dataCmd.Parameters.Add("reglayer", (object)taso ?? DBNull.Value);
				dataCmd.Parameters.Add("regtext", (object)text ?? DBNull.Value);
				dataCmd.ExecuteNonQuery();
				dataCmd.Dispose();
			}

			catch (OracleException exb)
			{
				MessageBox.Show(exb.Message, "Virhe tallennettaessa NPAPREGSETTINGS-tauluun.");
				return false;
			}
			catch (Exception excb)
			{
				MessageBox.Show(excb.ToString(), "Virhe tallennettaessa NPAPREGSETTINGS-tauluun.");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes one row per line of finselite and sweselite; with updating true it also applies
		/// the "Y_" prefix, which SaveToNPAPREGSETTINGS has already done for new regulations.
		/// </summary>
		protected bool SaveToNPAPREGDESC(Regulation savereg, OracleConnection oConnection, bool updating)
		{
			if (savereg.koodi.IndexOf('$') > -1)
				savereg.koodi = CommonTools.CleanCode(savereg.koodi);

			string sqlCmdStr = "";

			string finSelite = savereg.finselite;
			// Lines are split on CRLF, so "a\r\nb" becomes rows 1 "a" and 2 "b".
			string[] splitArray = finSelite.Split(new string[] { "\r\n" }, StringSplitOptions.None);

			if (updating)
				savereg.Koodi = "Y_" + savereg.koodi;

			// suomenkieliset selitykset 
			if (finSelite != "")
			{
				for ( int i = 0; i < splitArray.Length; i++)
				{
					splitArray[i] = splitArray[i].Trim();
					// A trimmed line longer than 90 characters returns false without a message;
					// rows inserted before it remain unless the caller rolls back.
					if (splitArray[i].Length > 90) { return false; }
					// REGDESCROWNUM is 1-based and follows line order within each language.
					decimal rivinro = (decimal)(i + 1);
					if (splitArray[i] != null)
					{
						sqlCmdStr = "INSERT INTO NPAPREGDESC (REGLIBID, REGCODE, REGDESCLANG, REGDESCROWNUM, " + 
							"REGDESCROW) VALUES (" + 
							savereg.library.ToString() + ", :regcode, " + "'" +
							"FIN" + "'" + ", " + rivinro.ToString() + ", :regdescrow)";

						try
						{
							// Passing txn makes the insert part of UpdateRegulation's transaction
							// when one is open.
							OracleCommand dataCmd = new OracleCommand(sqlCmdStr, oConnection, txn);
							dataCmd.Parameters.Add("regcode", (object)savereg.koodi ?? DBNull.Value);
							dataCmd.Parameters.Add("regdescrow", (object)splitArray[i] ?? DBNull.Value);
							dataCmd.ExecuteNonQuery();
							dataCmd.Dispose();
						}
						catch (OracleException exb)
						{
							MessageBox.Show(exb.Message, "Virhe tallennettaessa NPAPREGDESC-tauluun.");
							return false;
						}
						catch (Exception excb)
						{
							MessageBox.Show(excb.ToString(), "Virhe tallennettaessa NPAPREGDESC-tauluun.");
							return false;
						}
					}
				}
			}

			// ruotsinkieliset selitykset 
			string ruotsiSelite = savereg.sweselite;
			// Swedish lines follow the same rules as the Finnish ones, with language "SWE".
			string[] ruotsiTeksti = ruotsiSelite.Split(new string[] { "\r\n" }, StringSplitOptions.None);

			if (ruotsiSelite != "")
			{
				for (int j = 0; j < ruotsiTeksti.Length; j++)
				{
					ruotsiTeksti[j] = ruotsiTeksti[j].Trim();
					if (ruotsiTeksti[j].Length > 90) { return false;
	                }
					decimal rivi = (decimal)(j + 1);
					if (ruotsiTeksti[j] != null)
					{
						sqlCmdStr = "INSERT INTO NPAPREGDESC (REGLIBID, REGCODE, REGDESCLANG, REGDESCROWNUM, " +
							"REGDESCROW) VALUES (" + 
							savereg.library.ToString() + ", :regcode, " + "'" +
							"SWE" + "'" + ", " + rivi.ToString() + ", :regdescrow)";
						try
						{
							OracleCommand dataCmd = new OracleCommand(sqlCmdStr, oConnection, txn);
							dataCmd.Parameters.Add("regcode", (object)savereg.koodi ?? DBNull.Value);
							dataCmd.Parameters.Add("regdescrow", (object)ruotsiTeksti[j] ?? DBNull.Value);
							dataCmd.ExecuteNonQuery();
							dataCmd.Dispose();
						}
						catch (OracleException exb)
						{
							MessageBox.Show(exb.Message, "Virhe tallennettaessa NPAPREGDESC-tauluun.");
							return false;
						}
						catch (Exception excb)
						{
							MessageBox.Show(excb.ToString(), "Virhe tallennettaessa NPAPREGDESC-tauluun.");
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// The settings row is written first; the description rows are written only if it succeeds.
		/// </summary>
		public bool SaveNewRegulation(Regulation savereg, OracleConnection oConnection)
		{
			if (!SaveToNPAPREGSETTINGS(savereg, oConnection)) return false;

			if (!SaveToNPAPREGDESC(savereg, oConnection, false)) return false;

			return true;
		}

		/// <summary>
		/// Removes every description row, in both languages, for the library and code; it runs
		/// under txn.
		/// </summary>
		public bool DeleteFromNPAPREGDESC(Regulation savereg, OracleConnection oConnection)
		{
			if (savereg.koodi.IndexOf('$') > -1)
				savereg.koodi = CommonTools.CleanCode(savereg.koodi);

			string sqlCmdStr = "";

			string code = "";

			// The prefix is added only if missing: "ABC" becomes "Y_ABC", and "Y_ABC" is used
			// unchanged.
			if (!savereg.koodi.StartsWith("Y_"))
				code = "Y_" + savereg.koodi;
			else
				code = savereg.koodi;

			string lib = savereg.library.ToString();

			sqlCmdStr = "DELETE FROM NPAPREGDESC WHERE REGLIBID = :reglibid AND REGCODE = :regcode";

			try
			{
				OracleCommand dataCmd = new OracleCommand(sqlCmdStr, oConnection, txn);
				dataCmd.Parameters.Add("reglibid", (object)lib ?? DBNull.Value);
				dataCmd.Parameters.Add("regcode", (object)code ?? DBNull.Value);
				dataCmd.ExecuteNonQuery();
				dataCmd.Dispose();
			}
			catch (OracleException exb)
			{
				MessageBox.Show(exb.Message, "Virhe poistettaessa dataa NPAPREGDESC-taulusta.");
				return false;                         
			}
			catch (Exception excb)
			{
				MessageBox.Show(excb.ToString(), "Virhe poistettaessa dataa NPAPREGDESC-taulusta.");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Uses the same code prefixing as DeleteFromNPAPREGDESC, but its command is created
		/// without txn.
		/// </summary>
		public bool DeleteFromNPAPREGSETTINGS(Regulation savereg, OracleConnection oConnection)
		{
			if (savereg.koodi.IndexOf('$') > -1)
				savereg.koodi = CommonTools.CleanCode(savereg.koodi);

			string sqlCmdStr = "";

			string code = "";

			if (!savereg.koodi.StartsWith("Y_"))
				code = "Y_" + savereg.koodi;
			else
				code = savereg.koodi;

			string lib = savereg.library.ToString();

			sqlCmdStr = "DELETE FROM NPAPREGSETTINGS WHERE REGLIBID = :reglibid AND REGCODE = :regcode";

			try
			{
				OracleCommand dataCmd = new OracleCommand(sqlCmdStr, oConnection);
				dataCmd.Parameters.Add("reglibid", (object)lib ?? DBNull.Value);
				dataCmd.Parameters.Add("regcode", (object)code ?? DBNull.Value);
				dataCmd.ExecuteNonQuery();
				dataCmd.Dispose();
			}
			catch (OracleException exb)
			{
				MessageBox.Show(exb.Message, "Virhe poistettaessa dataa NPAPREGSETTINGS-taulusta.");
				return false;
			}
			catch (Exception excb)
			{
				MessageBox.Show(excb.ToString(), "Virhe poistettaessa dataa NPAPREGSETTINGS-taulusta.");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Updates the settings row, then replaces all description rows, committing only if the
		/// update and the reinsert succeed.
		/// </summary>
		public bool UpdateRegulation(Regulation savereg, OracleConnection oConnection)
		{

			if (savereg.koodi.IndexOf('$') > -1)
				savereg.koodi = CommonTools.CleanCode(savereg.koodi);

			string sqlCmdStr = "";

			string taso = savereg.taso;
			if (taso == "")
				taso = "0";

			string korkeus = savereg.korkeus.ToString().Replace(',', '.');

			// Taken before SaveToNPAPREGDESC changes Koodi, so the WHERE clause matches the
			// prefixed stored code.
			string code = "Y_" + savereg.koodi;

			string lib = savereg.library.ToString();

			string text = "";
			if (savereg.tyyppikoodi == "0")
				text = savereg.Arvo;
			else
				text = savereg.Viite;

			sqlCmdStr = "UPDATE NPAPREGSETTINGS SET REGLAYER = :reglayer, REGTYPE = " + savereg.tyyppikoodi +
				", REGSIZE = " + korkeus + ", REGMAPTYPE = " + savereg.mapkoodi.ToString() + ", REGLEGENDTYPE = " + savereg.legend.ToString() +
				", REGTEXTPARAMS = " + savereg.paramlkm.ToString() + ", REGTEXT = :regtext" +
				", REGSHORTCUT = " + savereg.PikaAsSql + ", REGTRUNCATE = " + savereg.KatkaisuAsSql + " WHERE REGLIBID = " +
				lib + " AND REGCODE = :regcode";

			// Kept in the field so DeleteFromNPAPREGDESC and SaveToNPAPREGDESC run their commands
			// in this transaction.
			txn = oConnection.BeginTransaction();
			try
			{
				OracleCommand dataCmd = new OracleCommand(sqlCmdStr, oConnection, txn);
				dataCmd.Parameters.Add("reglayer", (object)taso ?? DBNull.Value);
				dataCmd.Parameters.Add("regtext", (object)text ?? DBNull.Value);
				dataCmd.Parameters.Add("regcode", (object)code ?? DBNull.Value);
				dataCmd.ExecuteNonQuery();
				dataCmd.Dispose();
			}

			catch (OracleException exb)
			{
				// Any failure of the update rolls back before reporting, so nothing from this call
				// is kept.
				txn.Rollback();
				MessageBox.Show(exb.Message, "Virhe päivitettäessä dataa NPAPREGSETTINGS-tauluun.");
				return false;
			}
			catch (Exception excb)
			{
				txn.Rollback();
				MessageBox.Show(excb.ToString(), "Virhe päivitettäessä dataa NPAPREGSETTINGS-tauluun.");
				return false;
			}

			// Old lines are removed first, so the reinsert, numbering again from 1, does not leave
			// earlier rows beside the new ones.
			DeleteFromNPAPREGDESC(savereg, oConnection);
			 
			// A failed reinsert, including an over-long line, undoes the update and the delete
			// together.
			if (!SaveToNPAPREGDESC(savereg, oConnection, true)) { txn.Rollback(); return false; }

			txn.Commit();
			return true;
		}

		#region luokka APLibrary
		/// <summary>
		/// Holds the library name and id chosen in the logon dialog; both are set once in the
		/// constructor and exposed read-only.
		/// </summary>
		public class APLibrary
		{
			private string name;
			private int id;

			public APLibrary(string name, int id)
			{
				this.name = name;
				this.id = id;
			}

			public int Id
			{
				get { return id; }
			}

			public string Name
			{
				get { return name; }
			}
		}
		#endregion
	}
}

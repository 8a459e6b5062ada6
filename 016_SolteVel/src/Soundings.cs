/*
 * Provides AutoCAD LISP functions that connect to a soundings database, find sounding locations
 * inside a spatial query area, and pass the rows to drawing handlers that make map symbols and
 * section, profile, polyline, point and sheet diagrams. Each drawing command first calls
 * ConnectAndData, which connects through chkDb when needed and loads the project and work lists
 * once. Settings live in a lazily built options dataset that is saved as XML. Per-command choices
 * such as project, corner and scales live in the static Globals object, so a project chosen in one
 * command becomes the default for later ones. Query areas are built as PolyArc polygons and turned
 * into a spatial relate clause by general.dbOps. That clause is appended to a SELECT on
 * so_location, and the resulting rows are converted, sorted and drawn.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;
using System.Drawing.Printing;
using System.Globalization;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

using LanvoVioNet;
using GARNOTRO.Base.Drawing;

using Cyvovo.Beldalio.SolteVel.Common;

using Point3d = LanvoVioNet.Point3d;
using Line = LanvoVioNet.Line;
using Arc = LanvoVioNet.Arc;
using ObjectId = Autodesk.AutoCAD.DatabaseServices.ObjectId;
using Exception = System.Exception;

namespace Cyvovo.Beldalio.SolteVel
{
	/// <summary>
	/// AutoCAD calls the LispFunction-marked instance methods. The connection id, database object,
	/// options, globals and project/work lists are static and so shared by every instance, while
	/// vid, npsOl and the instance flags belong to each instance.
	/// </summary>
	public class Soundings
	{
		/// <summary>
		/// Zero means no connection. chkDb and chkDbFT treat any id below 2 as a failed connection,
		/// and disconnectDb resets the id to 0 after returning the previous value.
		/// </summary>
		private static int connectionId = 0;
		/// <summary>
		/// A single database object for all instances. getDbConnectionId receives the current
		/// connectionId, so the object can reuse or replace an existing connection.
		/// </summary>
		public static GARNOTRO.Base.DB db = new GARNOTRO.Base.DB();
        /// <summary>
        /// Copied from DBConnInfo only after a successful connect; the cross-section command passes
        /// it on to FetchAndDrawCrossSectionSoundings.
        /// </summary>
        public static string connectString = string.Empty;

		private GARNOTRO.Base.VID vid = new GARNOTRO.Base.VID();
		/// <summary>
		/// The static eh is declared further down, but static fields are initialized before any
		/// instance exists, so eh is already built when this instance initializer runs.
		/// </summary>
		public  Cyvovo.Beldalio.SolteVel.Common.OracleLink npsOl = new Cyvovo.Beldalio.SolteVel.Common.OracleLink(eh);

		public static NpSCad SCad = new NpSCad();
		public static Globals GBL = new Globals();
        /// <summary>
        /// Backing field for soptDs. Code should read options through soptDs so that the first
        /// access builds and loads the dataset.
        /// </summary>
        public static NpSOptionsDs sopt;
        /// <summary>
        /// Lazily creates the options dataset on first use and returns the same object afterwards.
        /// </summary>
        public static NpSOptionsDs soptDs  
        {
            get
            {
                // On the first access, every table gets one empty row so that indexes such as
                // Database[0] and Profile[0] exist before any file has been read.
                if (sopt == null)
                {
                    sopt = new NpSOptionsDs();
                    foreach (DataTable table in sopt.Tables)
                    {
                        table.Rows.Add(table.NewRow());
                    }
                    // Must run after sopt is assigned. ReadNpSOptions reads soptDs itself, and it
                    // would otherwise re-enter this branch.
                    ReadNpSOptions();
                    // The symbol folder is read from the AutoCAD variable NP_FINVP_DIR plus
                    // Base\geo\sym. It is set only once, together with the options.
                    string path = Path.Combine(NpSCad.AcadStringVariable("NP_FINVP_DIR"), @"Base\geo\sym");
                    GBL.SymbolPath = path;
                }
                return sopt;
            }
        }
		private static ErrorHandler eh = new ErrorHandler();
		/// <summary>
		/// Project ids from so_project, filled by GetProjects and cleared by disconnectDb.
		/// ConnectAndData treats an empty list as not yet loaded.
		/// </summary>
		private static List<string> projects = new List<string>();
		/// <summary>
		/// Distinct work numbers gathered from every sounding type table, without duplicates and
		/// sorted. Cleared together with projects.
		/// </summary>
		private static List<string> works = new List<string>();
		/// <summary>
		/// Invariant format, so that coordinates shown in prompts always use a period as the
		/// decimal sign, whatever the Windows locale.
		/// </summary>
		public static NumberFormatInfo NfiAcad = System.Globalization.NumberFormatInfo.InvariantInfo;
		/// <summary>
		/// Once any profile or polyline run finds a "ke" or "kr" sounding, the flag stays set on
		/// this instance and the scan and its note are skipped from then on.
		/// </summary>
		private bool keKrWarningShown = false;
		/// <summary>
		/// Stays true until CheckDbVersion succeeds, and disconnectDb sets it back. While it is
		/// true, ConnectAndData reconnects even if npsOl reports a connection.
		/// </summary>
		private bool dbVersionNotChecked = true;
        /// <summary>
        /// Static and set by the Set_drawQueryArea LISP functions. When true, the computed query
        /// polygons are drawn into the drawing.
        /// </summary>
        private static bool drawQueryArea = false;
        /// <summary>
        /// Per-instance switch set by the Set_Pline2QueryArea functions. When true, profile and
        /// polyline queries always use the enclosing rectangle instead of the offset band.
        /// </summary>
        private bool Pline2QueryArea = false;

		/// <summary>
		/// Version text returned by CheckDbVersion, kept for other code and printed after a
		/// successful check.
		/// </summary>
		public static string solteVelDbVersion = string.Empty;

		/// <summary>
		/// Sorts SoundingsRow list based on element symbol number. 
		/// </summary>
		public class SymidSorterClass : IComparer<SoundingsRow>
		{
			/// <summary>
			/// Uses the CompareTo of the SymId type, so the order depends on whether that is a
			/// number or a string.
			/// </summary>
			public int Compare(SoundingsRow x, SoundingsRow y)
			{
				return x.SymId.CompareTo(y.SymId);
			}
		}

		/// <summary>
		/// Sorts SoundingsRow list based on soundings type. 
		/// </summary>
		public class SoTypeSorterClass : IComparer<SoundingsRow>
		{
			/// <summary>
			/// Compares the ID field, which holds sounding type codes such as "ke" and "kr"
			/// elsewhere in this class, so rows of the same type end up next to each other.
			/// </summary>
			public int Compare(SoundingsRow x, SoundingsRow y)
			{
				return x.ID.CompareTo(y.ID);
			}
		}
		/// <summary>
		/// Sorts SoundingsRow list based on soundings station number (snr). 
		/// </summary>
		public class SnrSorterClass : IComparer<SoundingsRow>
		{
			public int Compare(SoundingsRow x, SoundingsRow y)
			{
				// Orders rows by station number; the sheet command uses this before laying out the
				// sheets.
				return x.Snr.CompareTo(y.Snr);
			}
		}
        /// <summary>
        /// Expects the first element of the LISP argument list to be a list with user, password and
        /// datasource at positions 1 to 3; position 0 is not read. On success it sets the format to
        /// "2" and returns the argument buffer unchanged, otherwise it sets "0" and returns nil.
        /// </summary>
        [LispFunction("ChkDbFirstTime")]
        public object ChkDbFirstTime(ResultBuffer rb)
        {
            ArrayList _arglist = vid.listToArrayList(rb);
            ArrayList args = (System.Collections.ArrayList)_arglist[0];
            bool ret = chkDbFT((string)args[1], (string)args[2], (string)args[3]);
            if (ret)
            {
                set_infra_format("2");
                return rb;
            }
            set_infra_format("0");
            return new TypedValue((int)LispDataType.Nil);
        }

        /// <summary>
        /// Collects the connection settings for both formats, shows FormatAndDb, and returns the
        /// chosen format as a LISP list.
        /// </summary>
        [LispFunction("SetSoundingsInfraFormat")]
        public object SetSoundingsInfraFormat(ResultBuffer rb)
        {
            bool version2 = false;

            ArrayList _arglist = vid.listToArrayList(rb);
            ArrayList args = (System.Collections.ArrayList)_arglist[0];
            // Only the text "2" selects the newer format; any other first argument selects the
            // older one.
            if ((string)args[0] == "2") version2 = true;

            string user17 = string.Empty;
            string passwd17 = string.Empty;
            string datasource17 = string.Empty;
            string user18 = string.Empty;
            string passwd18 = string.Empty;
            string datasource18 = string.Empty;

            // The older-format user and datasource come from the first row of the Database table
            // in SoundingsOptions.xml, if that file exists. The loop stops at the first table with
            // that name.
            if (System.IO.File.Exists(Path.Combine(NpSoDirectory.UserNpSoDir, "SoundingsOptions.xml")))
            {
                DataSet ds = new DataSet();
                ds.ReadXml(Path.Combine(NpSoDirectory.UserNpSoDir, "SoundingsOptions.xml"));
                DataTable table;
                DataRow row;
                foreach (DataTable dataTable in ds.Tables)
                {
                    if (dataTable.TableName == "Database")
                    {
                        table = dataTable;
                        row = table.Rows[0];
                        user17 = (string)row["User"];
                        datasource17 = (string)row["Datasource"];
                        break;
                    }
                }
            }

            // When the XML gives no datasource, the DbConnectString value from the older registry
            // key is used; it also stays empty when the key is absent.
            if (datasource17 == string.Empty)
            {
                datasource17 = WindowsOperation.GetRegistryValue(@"SOFTWARE\CyvoVo\Beldalio\17.20\FinnishValuePack", "DbConnectString", string.Empty, RegistryHive.LocalMachine);
            }
                        
            // The newer-format values come from the main options file. ToString turns a DBNull
            // column into an empty string, which then triggers the registry fallback below.
            if (System.IO.File.Exists(NpSoDirectory.NpSOptionsFile))
            {
                DataSet ds = new DataSet();
                ds.ReadXml(NpSoDirectory.NpSOptionsFile);
                DataTable table = ds.Tables["Database"];
                DataRow row = table.Rows[0];
                user18 = row["User"].ToString();
                datasource18 = row["Datasource"].ToString();
                
            }
            // The same registry fallback as above, using the newer version key.
            if (datasource18 == string.Empty)
            {
                datasource18 = WindowsOperation.GetRegistryValue(@"SOFTWARE\CyvoVo\Beldalio\18.00\FinnishValuePack", "DbConnectString", string.Empty, RegistryHive.LocalMachine);
            }

            // The dialog gets the values twice, through its constructor and through its public
            // fields; the fields set below are the ones read back after OK.
            FormatAndDb formatAndDb = new FormatAndDb(version2,user18, passwd18, datasource18, user17, passwd17, datasource17 );
            
            formatAndDb.version2 = version2;
            formatAndDb.user17 = user17;
            formatAndDb.user18 = user18;
            formatAndDb.passwd17 = passwd17;
            formatAndDb.passwd18 = passwd18;
            formatAndDb.datasource17 = datasource17;
            formatAndDb.datasource18 = datasource18;

            // On OK the result is the list ("2" user password datasource) for the newer format or
            // ("1" …) for the older one. Cancel returns nil.
            if (formatAndDb.ShowDialog() == DialogResult.OK)
            {
                ResultBuffer rb2 = new ResultBuffer();
                rb2.Add(new TypedValue((int)LispDataType.ListBegin));
                if (formatAndDb.version2)
                {
                    rb2.Add(new TypedValue((int)LispDataType.Text, "2"));
                    rb2.Add(new TypedValue((int)LispDataType.Text, formatAndDb.user18));
                    rb2.Add(new TypedValue((int)LispDataType.Text, formatAndDb.passwd18));
                    rb2.Add(new TypedValue((int)LispDataType.Text, formatAndDb.datasource18));
                }
                else
                {
                    rb2.Add(new TypedValue((int)LispDataType.Text, "1"));
                    rb2.Add(new TypedValue((int)LispDataType.Text, formatAndDb.user17));
                    rb2.Add(new TypedValue((int)LispDataType.Text, formatAndDb.passwd17));
                    rb2.Add(new TypedValue((int)LispDataType.Text, formatAndDb.datasource17));
                }
                rb2.Add(new TypedValue((int)LispDataType.ListEnd));
                return rb2;
            }
            return new TypedValue((int)LispDataType.Nil);
        }

        /// <summary>
        /// On success it publishes the resolved user, password and datasource into the LISP symbols
        /// #user, #passwd and #asidbname and returns T. On failure it runs disconnectDb, which also
        /// sets the format to "0", and returns nil.
        /// </summary>
        [LispFunction("ChkSoundingsDb")]
		public object chkDb(ResultBuffer rb)
		{
            ResultBuffer ret = new ResultBuffer();
            if (chkDb())
            {

                GARNOTRO.Base.DBConnInfo ci = db.getDbConnInfo(connectionId);

                ResultBuffer conUser = new ResultBuffer();
                conUser.Add(new TypedValue((int)LispDataType.Text, ci.user));
                GARNOTRO.Base.VID.AcadPutSym("#user", conUser);

                ResultBuffer conPass = new ResultBuffer();
                conPass.Add(new TypedValue((int)LispDataType.Text, ci.password));
                GARNOTRO.Base.VID.AcadPutSym("#passwd", conPass);

                ResultBuffer conDb = new ResultBuffer();
                conDb.Add(new TypedValue((int)LispDataType.Text, ci.datasource));
                GARNOTRO.Base.VID.AcadPutSym("#asidbname", conDb);

                ret.Add(new TypedValue((int)LispDataType.T_atom, true));

                set_infra_format("2");
                return ret;
            }
            else
            {
                disconnectDb(null);
                return new TypedValue((int)LispDataType.Nil);
            }
        }
        /// <summary>
        /// Writes the format code into the LISP variable np_soundings_infra_format: "2" after a
        /// successful connect, "0" after a disconnect or a failed check.
        /// </summary>
        private void set_infra_format(string foid)
        {
            ResultBuffer lol = new ResultBuffer();
            lol.Add(new TypedValue((int)LispDataType.Text, foid));
            GARNOTRO.Base.VID.AcadPutSym("np_soundings_infra_format", lol);
        }
		/// <summary>
		/// Clearing the lists makes the next ConnectAndData load projects and sounding types again.
		/// Resetting dbVersionNotChecked forces a new connect and version check. Returns the id the
		/// connection had.
		/// </summary>
		[LispFunction("DisconnectDb")]
		public object disconnectDb(ResultBuffer rb)
		{
			projects.Clear();
			works.Clear();

			int ret = connectionId;
			connectionId = 0;
			npsOl.Disconnect();
			dbVersionNotChecked = true;
            set_infra_format("0");
            return ret;
		}


		/// <summary>
		/// Connects with the user and datasource stored in the options. It copies the resolved
		/// connection details back, connects npsOl, checks the database version once, and saves the
		/// options if they changed.
		/// </summary>
		private bool chkDb()
		{
            string user = soptDs.Database[0].User;
            string datasource = soptDs.Database[0].Datasource;
            // The literal value "datasource" marks an unconfigured options file. The newer
            // registry value is then used, or the older one if the newer is empty, and the user is
            // blanked.
            if (datasource == @"datasource")
            {
                string dataSourceRegValue17 = WindowsOperation.GetRegistryValue(@"SOFTWARE\CyvoVo\Beldalio\17.20\FinnishValuePack", "DbConnectString", string.Empty, RegistryHive.LocalMachine);
                string dataSourceRegValue18 = WindowsOperation.GetRegistryValue(@"SOFTWARE\CyvoVo\Beldalio\18.00\FinnishValuePack", "DbConnectString", string.Empty, RegistryHive.LocalMachine);
                if (dataSourceRegValue18 == string.Empty)
                {
                    dataSourceRegValue18 = dataSourceRegValue17;
                }
                soptDs.Database[0].Datasource = dataSourceRegValue18;
                soptDs.Database[0].User = "";
            }

            // An id below 2 means no connection was made; the caller decides whether to
            // disconnect.
            connectionId = db.getDbConnectionId(connectionId, soptDs.Database[0].User, soptDs.Database[0].Datasource);
            // database connection failed.

            if (connectionId < 2)
            {
                return false;
            }
            // The options take over what the connection actually used, so a later save stores the
            // working values.
            GARNOTRO.Base.DBConnInfo ci = db.getDbConnInfo(connectionId);
            connectString = ci.connectString;
            soptDs.Database[0].User = ci.user;
            soptDs.Database[0].Datasource = ci.datasource;
		    
            // npsOl keeps its own connection with the same credentials. GetProjects passes it to
            // SoundingTypeSelector.
            npsOl.SetUser(ci.user);
			npsOl.SetPassword(ci.password);
			npsOl.SetDatasource(ci.datasource);
			npsOl.Connect();
			// The version is checked only while the flag is set. A failed check returns false, and
			// callers then call disconnectDb.
			if (dbVersionNotChecked)
				// check the database version
				if (!CheckDbVersion())
					return false;
            // user and datasource hold the values read at the start, before any registry
            // substitution. A substituted default or a different resolved value therefore causes a
            // save.
            if ((user != soptDs.Database[0].User) || (datasource != soptDs.Database[0].Datasource))
            {
                saveNpSOptions(soptDs);
            }
          
		    return true;
		}

        /// <summary>
        /// Works like chkDb, but with credentials supplied by the caller, including the password,
        /// which is passed to getDbConnectionId. oldUser and olddatasource are used only to decide
        /// whether to save.
        /// </summary>
        private bool chkDbFT(string user, string passwd, string datasourse)
        {
            string oldUser = soptDs.Database[0].User;
            string olddatasource = soptDs.Database[0].Datasource;
            soptDs.Database[0].User = user;
            soptDs.Database[0].Datasource = datasourse;
            connectionId = db.getDbConnectionId(connectionId, soptDs.Database[0].User, soptDs.Database[0].Datasource, passwd);
            if (connectionId < 2)
            {
                return false;
            }
            GARNOTRO.Base.DBConnInfo ci = db.getDbConnInfo(connectionId);
            connectString = ci.connectString;
            soptDs.Database[0].User = ci.user;
            soptDs.Database[0].Datasource = ci.datasource;

            npsOl.SetUser(ci.user);
            npsOl.SetPassword(ci.password);
            npsOl.SetDatasource(ci.datasource);
            npsOl.Connect();
            if (dbVersionNotChecked)
                // check the database version
                if (!CheckDbVersion())
                    return false;
            if ((oldUser != soptDs.Database[0].User) || (olddatasource != soptDs.Database[0].Datasource))
            {
                saveNpSOptions(soptDs);
            }
            return true;
        
        
        
        }
		/// <summary>
		/// Connects and loads projects first, then opens the parameters dialog on page 1 with the
		/// shared options. Returns 0 if the connection or the project list fails, otherwise 1.
		/// </summary>
		[LispFunction("SolteVelParameters")]
		public object SoundingsParameters(ResultBuffer rb)
		{
			if (!ConnectAndData())
				return 0;

			// Marks every current row in the options as unchanged before the dialog edits them.
			soptDs.AcceptChanges();

			SolteVelParams dlg = new SolteVelParams(soptDs);
			dlg.DefaultPage(1);
		
			Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg);
			return 1;
		}

		/// <summary>
		/// Makes a user pattern fit inside a quoted SQL LIKE literal. Quotes are doubled first,
		/// then * becomes % and ? becomes _. Example: A*'1? becomes A''... in steps: A*''1?, then
		/// A%''1?, then A%''1_.
		/// </summary>
		private string wildMarksToOracle(string str)
		{
			str = str.Replace("'", "''");
			str = str.Replace("*","%");
			return str.Replace("?","_");
		}
		
		/// <summary>
		/// Returns true only when a checked connection exists and at least one project is loaded.
		/// All drawing commands start here.
		/// </summary>
		private bool ConnectAndData()
		{

			// A connection that is up but unchecked is treated like a missing one and goes through
			// chkDb again.
			if (!npsOl.Connected || dbVersionNotChecked)
			{
				if (chkDb())
					set_infra_format("2");
				else
				{
					disconnectDb(null);
					return false;
				}
			}

			// Projects are loaded only when the list is empty. If the second check still finds
			// none, the command cannot continue.
			if (projects.Count < 1)
			    GetProjects();
			if (projects.Count < 1)
			    return false;

		    return true;
		}



		/// <summary>
		/// Shows the map dialog, selects the locations of the chosen project inside the chosen
		/// area, and optionally zooms to them. Then it draws one symbol per sounding in type order.
		/// Returns 1 on success; cancel, a query failure or an empty relate clause return 0.
		/// </summary>
		[LispFunction("SolteVelMap")]
		public object SoundingsToMap(ResultBuffer rb)
		{
			try
			{
				if (!ConnectAndData())
					return 0;

				SoundingsMap dlg = new SoundingsMap(soptDs, projects, works);
				if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) != DialogResult.OK)
					return 0;

                // The project pattern goes through wildMarksToOracle, so the user can type * and ?
                // wildcards.
                string sqlSelect = "Select projekti, snr, xkoord, ykoord, zkoord from so_location where projekti like '" + wildMarksToOracle(GBL.MapProject) + "'";

                // Starts non-empty so that a bordering value other than 2 or 3 adds no spatial
                // clause and passes the empty check below, selecting the whole project.
                string spatialRelstr = "tester";
				switch (GBL.MapAreaBordering)
				{
					// Case 2 builds an axis-aligned rectangle from the lower-left and upper-right
					// points entered in the dialog.
					case 2: {
							PolyArc mapForm = QueryMapArea(GBL.MapPointLL, GBL.MapPointRU);
							spatialRelstr = general.dbOps.ToSdoRelateString(mapForm, 2);
							sqlSelect += " and " + spatialRelstr;
						}
						break;
					// Case 3 uses the polygon stored in the globals by the dialog.
					case 3: {
							spatialRelstr = general.dbOps.ToSdoRelateString(GBL.MapAreaPolyArc, 2);
							sqlSelect += " and " + spatialRelstr;
						}
						break;
				}
				// An empty relate string means the area could not be expressed as a clause, so the
				// command stops.
				if (spatialRelstr == string.Empty)
					return 0;

				sqlSelect += " order by projekti, snr";

				DataTable dtSoundings = general.getDataFromDb.SelectDataTable(sqlSelect);
				if (dtSoundings == null)
					return 0;

                // SoundingsListMap fills this array, which the zoom code reads as minimum x,
                // minimum y, maximum x and maximum y.
                double[] boundingBox = { 0, 0, 0, 0 };
                List<SoundingsRow> soundingRows = general.dbOps.SoundingsListMap(dtSoundings, general.soundingTypes, GBL.MapZoom, boundingBox, GBL.MapWorkNumber);

				if (soundingRows.Count > 0)
				{
					SoTypeSorterClass sorter = new SoTypeSorterClass();
					soundingRows.Sort(sorter);

					if (GBL.MapZoom)
					{
						// The margin is a tenth of each extent, but at least 10 units. Example: x
						// from 1000 to 1300 gives a margin of 30 and a zoom from 970 to 1330; a
						// width of 50 still gets a margin of 10.
						double xBound = Math.Max((boundingBox[2] - boundingBox[0]) / 10, 10);
						double yBound = Math.Max((boundingBox[3] - boundingBox[1]) / 10, 10);

						boundingBox[0] -= xBound;
						boundingBox[1] -= yBound;
						boundingBox[2] += xBound;
						boundingBox[3] += yBound;

						SCad.aci.Utility.ZoomWindow(new Point3d(boundingBox[0], boundingBox[1], 0), new Point3d(boundingBox[2], boundingBox[3], 0));
                        
					}
					general.drawOps.DrawSoundingsMapSymbols(soundingRows, soptDs, general.soundingTypes);
				}

				return 1;
			}
			catch (SystemException se)
			{
				MessageBox.Show(se.Message + "\n" + se.StackTrace);
				return 0;
			}
		}

        /// <summary>
        /// Seeds the dialog with the map project and map scale, then lets DataDrawHandler draw
        /// diagrams onto the map. GBL is passed by reference, so the handler may replace the shared
        /// globals object.
        /// </summary>
        [LispFunction("SolteVelDiagrams2Map")]
        public object SoundingsDiagrams2Map(ResultBuffer rb)
        {
            if (!ConnectAndData())
                return 0;

            GBL.Dia2MapProject = GBL.MapProject;
            GBL.Dia2MapScaleX = GBL.MapScale;

            SoundingsDia2Map dlg = new SoundingsDia2Map(soptDs, projects);
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) == DialogResult.OK)
            {
                DataDrawHandler ddh = new DataDrawHandler();
                ddh.DrawMapDiagrams(ref GBL, soptDs);

                // A project chosen here becomes the map project only when no map project has been
                // set yet. The other drawing commands follow the same rule.
                if (GBL.MapProject == string.Empty)
                    GBL.MapProject = GBL.Dia2MapProject;
                

                return 1;
            }
            else
                return 0;
        }

		/// <summary>
		/// The LISP argument list holds one sub-list per cross section. setInfo gives the whole
		/// list to the dialog, and after OK each sub-list is drawn on its own.
		/// </summary>
		[LispFunction("SolteVelCrossSection")]
		public object SoundingsToCrossSections(ResultBuffer rb)
		{
			if (!ConnectAndData())
				return 0;

			if (GBL.MapProject != string.Empty)
                GBL.CrossSectionProject = GBL.MapProject;

			ArrayList _arglist = vid.listToArrayList(rb);

			CrossSection dlg = new CrossSection(soptDs, projects);
			dlg.setInfo(_arglist);
			if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) == DialogResult.OK)
			{
				// Positions read from each sub-list: 2 is the station value, 3 and 4 are the
				// section line end points, 5 is the grid origin, 6 the height at the origin, 7 a
				// value passed as yr, and 8 and 9 the scales. A sub-list that fails to draw does
				// not stop the loop.
				foreach (ArrayList _args in _arglist)
				{
					CrossSectionProperties csp = new CrossSectionProperties();
					Autodesk.AutoCAD.Geometry.Point3d tmppnt = (Autodesk.AutoCAD.Geometry.Point3d)_args[5];
					csp.CrossSectionGridOrigin = new Point3d(tmppnt.X, tmppnt.Y, tmppnt.Z);
					csp.ScaleX = (double)_args[8];
					csp.ScaleY = (double)_args[9];
					csp.HeightAtOrigin = (double)_args[6];
					csp.ScaleMarkings = soptDs.CrossSection[0].MarkingScale;
					FetchAndDrawCrossSectionSoundings((Autodesk.AutoCAD.Geometry.Point3d)_args[3], (Autodesk.AutoCAD.Geometry.Point3d)_args[4], (double)_args[7], _args[2], csp, connectString, GBL.CrossSectionProject, soptDs);
		 		}
                if (GBL.MapProject == string.Empty)
                    GBL.MapProject = GBL.CrossSectionProject;
			}

            return 1;
		}

        /// <summary>
        /// Draws soundings along a horizontal alignment chosen in the profile dialog. It builds a
        /// query band around the alignment, selects the locations inside it, and hands the rows,
        /// projected onto the alignment, to DataDrawHandler.
        /// </summary>
        [LispFunction("SolteVelProfile")]
        public object SoundingsToProfile(ResultBuffer rb)
        {
            if (!ConnectAndData())
                return 0;

            if (GBL.MapProject != string.Empty)
                GBL.ProfileDiagramsProject = GBL.MapProject;

            ArrayList arglist = vid.listToArrayList(rb);

            SoundingsProfile dlg = new SoundingsProfile(soptDs, projects);
            dlg.setInfo(arglist);

            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) == DialogResult.OK)
            {
                // Extract values from MultiRV dialog return values
                ArrayList _args = (ArrayList)arglist[0];
                ObjectId id = (ObjectId)_args[0];

                // A null, invalid or erased alignment id ends the command before any geometry is
                // read.
                if (id.IsNull ||
                        !id.IsValid ||
                        id.IsErased ||
                        id.IsEffectivelyErased)
                {
                    MessageBox.Show("Horizontal geometry is missing.");
                    return 0;
                }

                // The AutoCAD entity is turned into a PolyArc, with the conversion choosing
                // automatically between polyline forms.
                PolyArc parcline = SCad.aci.Utility.GetObjectFromId(new GARNOTRO.Base.Drawing.AutocadSpecific.AutocadObjectId(id), GARNOTRO.Base.Drawing.PolyLineConvPreference.Automatic) as PolyArc;

                Autodesk.AutoCAD.Geometry.Point3d tmppnt = (Autodesk.AutoCAD.Geometry.Point3d)_args[1];
                Point3d startpoint = new Point3d(tmppnt.X, tmppnt.Y, tmppnt.Z);

                double boxCornerHeight = (double)_args[2];
                double scalex = (double)_args[3];
                double scaley = (double)_args[4];
                double scaleasp = (double)_args[5];

                // The entered values are stored in the globals for the drawing handler. The scales
                // are rounded with Convert.ToInt32, which rounds halves to even: 2.5 becomes 2 and
                // 3.5 becomes 4.
                GBL.ProfileDiagramsCornerX = tmppnt.X;
                GBL.ProfileDiagramsCornerY = tmppnt.Y;
                GBL.ProfileDiagramsHeightAtOrigin = Convert.ToDouble(boxCornerHeight);
                GBL.ProfileDiagramsScaleX = Convert.ToInt32(scalex);
                GBL.ProfileDiagramsScaleY = Convert.ToInt32(scaley);
                GBL.ProfileDiagramsScaleMarkings = Convert.ToInt32(scaleasp);

                string sqlSelect = "Select projekti, snr, xkoord, ykoord, zkoord from so_location where projekti like '" + wildMarksToOracle(GBL.ProfileDiagramsProject) + "'";

                string spatialRelstr = string.Empty;
                // Consecutive vertices closer than 0.01 in XY are merged before offsetting.
                parcline.RemoveSuccessiveXYDups(0.01);
				// The offset band is used only if every arc is wider than the offset on its inner
				// side. Otherwise chkPolyArcRadius returns false and the rectangle fallback below
				// is used.
				if (chkPolyArcRadius( parcline, soptDs.Profile[0].Left, soptDs.Profile[0].Right, drawQueryArea))
				{
					try
					{
						PolyArc qarea = QueryPLArea(parcline, soptDs.Profile[0].Left, soptDs.Profile[0].Right, drawQueryArea);
						// When the rectangle is forced, the band is not drawn, since the rectangle
						// replaces it below.
						if (!Pline2QueryArea && (drawQueryArea))
						{
							SCad.aci.Renderer.Draw(qarea, new RenderSettings());
							SCad.aci.Utility.Redraw();
						}
						spatialRelstr = general.dbOps.ToSdoRelateString(qarea, 1);
					}
					catch (Exception)
					{
						vid.WriteMessage("\nVirhetilanne kyselyalueen muodostamisessa.\n");
						spatialRelstr = string.Empty;
					}
				}
				try
				{
					// The fallback runs when the rectangle is forced or the band could not be
					// built. The two messages tell the cases apart.
					if ((Pline2QueryArea) || (spatialRelstr == string.Empty))
					{
						if (!Pline2QueryArea)
							vid.WriteMessage("\nHakualue tehty suorakulmioksi, jotta haku onnistuisi..\n");
						else
							vid.WriteMessage("\nHaku suorakulmion muotoisena alueena..");

					    // The rectangle grows by the larger absolute offset, so both sides are
					    // covered. Example: left 20 and right −35 give 35.
					    double tilesSpacing = Math.Max(Math.Abs(soptDs.Profile[0].Left), Math.Abs(soptDs.Profile[0].Right));

					    PolyArc qarea = BoundingBoxCorners(parcline, tilesSpacing);
					    if (drawQueryArea)
					    {
					        SCad.aci.Renderer.Draw(qarea, new RenderSettings());
					        SCad.aci.Utility.Redraw();
					    }
					    spatialRelstr = general.dbOps.ToSdoRelateString(qarea, 1);
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message + "\n" + ex.StackTrace, "Virhetilanne kyselyalueen muodostamisessa.");
					return 0;
				}
				if (spatialRelstr == string.Empty)
				{
					vid.WriteMessage("\nHakualuetta ei voitu määrittää.\n");
					return 0;
				}

                sqlSelect = sqlSelect + " and " + spatialRelstr;

                DataTable dtSoundings = new DataTable();

                try
                {
                    dtSoundings = general.getDataFromDb.SelectDataTable(sqlSelect);
                }
                catch (Exception is2)
                {
                    MessageBox.Show(is2.Message + "\n" + is2.StackTrace, "Virhetilanne spatial kyselyssä");
                    return 0;
                }
                if (dtSoundings == null)
                    return 0;

                // Unlike the map command, the rows are built against the alignment, so each
                // sounding can be placed along it.
                List<SoundingsRow> soundingRows = general.dbOps.SoundingsListProfile(dtSoundings, parcline, general.soundingTypes);

                // Sets keKrWarningShown on the first "ke" or "kr" row but shows no note here.
                // Because the flag is shared, the polyline command's note is then skipped on this
                // instance.
                if (!keKrWarningShown)
                {
                    for (int i = 0; i < soundingRows.Count; i++)
                    {
                        SoundingsRow curRow = soundingRows[i];
                        if ((curRow.ID == "ke") || (curRow.ID == "kr"))
                        {
                            keKrWarningShown = true;
                            break;
                        }
                    }
                }

                double terrainLinTolerance = soptDs.Profile[0].ElevationValue;
                DataDrawHandler ddh = new DataDrawHandler();
                ddh.DrawProfileDiagrams(soundingRows, ref GBL, soptDs);
                SCad.aci.Utility.Redraw();
                if (GBL.MapProject == string.Empty)
                    GBL.MapProject = GBL.ProfileDiagramsProject;

                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Draws soundings along the polyline chosen in the dialog. It asks for the diagram corner,
        /// places start and end symbols, queries a band or rectangle around the polyline, draws the
        /// diagrams, and optionally runs terrain interpolation.
        /// </summary>
        [LispFunction("SolteVelPolyline")]
		public object SoundingToPolyline(ResultBuffer rb)
		{
			if (!ConnectAndData())
				return 0;

			if (GBL.MapProject != string.Empty)
                GBL.PlineDiagramsProject = GBL.MapProject;

			PlineDiagrams dlg = new PlineDiagrams(soptDs, projects);
			// On cancel, the temporary geometry the dialog left on TMPPLSECTION is erased.
			if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) != DialogResult.OK)
			{
				SCad.aci.Utility.EraseFromLayer("TMPPLSECTION");
				return 0;
			}

			// The prompt offers the stored corner as default. OK stores the picked point rounded
			// to 3 decimals, None (Enter) keeps the default, and any other status ends the
			// command.
			PromptPointResult ppr = SCad.GetPoint("\nOsoita asteikon vasen alakulma <(" + GBL.PlineDiagramsCornerX.ToString("F3", NfiAcad) + "," + GBL.PlineDiagramsCornerY.ToString("F3", NfiAcad) + ")>: ", new Autodesk.AutoCAD.Geometry.Point3d(GBL.PlineDiagramsCornerX, GBL.PlineDiagramsCornerY, 0));
            if (ppr.Status == PromptStatus.OK)
			{ 
                // invoked with a parameter other than "default"
                Autodesk.AutoCAD.Geometry.Point3d pnt = ppr.Value;
                GBL.PlineDiagramsCornerX = Math.Round(pnt.X, 3);
                GBL.PlineDiagramsCornerY = Math.Round(pnt.Y, 3);
            }
            else if (ppr.Status != PromptStatus.None)
                return 0;

			RenderSettings drawSettings = new RenderSettings();
            drawSettings.Layer = "G01791PL";

			// The start and end symbols are rotated to the tangent direction there. Example: a
			// tangent of (0,1) gives Atan2 = π/2.
			int parcCount = GBL.PlineDiagramsParc.Count;
			Point3d startPoint = GBL.PlineDiagramsParc.get_VertexAt(0);
			Point3d endPoint = GBL.PlineDiagramsParc.get_VertexAt(parcCount - 1);
			Point3d startPointVector = GBL.PlineDiagramsParc.GetTangentVectorAtDist(0 );
			double startAngle = Math.Atan2(startPointVector.Y, startPointVector.X);
			Point3d endPointVector = GBL.PlineDiagramsParc.GetTangentVectorAtDist(GBL.PlineDiagramsParc.GeomLength);
			double endAngle = Math.Atan2(endPointVector.Y, endPointVector.X);

			string symbol = Path.Combine(GBL.SymbolPath, "1791PL." + GBL.SymbolExtension);

            drawSettings.Layer = "G01791PL";
            // Symbols are scaled by the map scale divided by 1000, so scale 2000 gives a factor of
            // 2. Both symbols get the polyline ID in their NIMI attribute.
            double diagramScale = GBL.MapScale / 1000;
			GARNOTRO.Base.Drawing.Attributes atts = new GARNOTRO.Base.Drawing.Attributes();
			atts.Add("NIMI", GBL.PlineDiagramsID);
			SCad.aci.Utility.InsertBlock(startPoint, symbol, diagramScale, diagramScale, startAngle, drawSettings.Layer, atts);

            symbol = Path.Combine(GBL.SymbolPath, "1792PL." + GBL.SymbolExtension);
            drawSettings.Layer = "G01792PL";
            SCad.aci.Utility.InsertBlock(endPoint, symbol, diagramScale, diagramScale, endAngle, drawSettings.Layer, atts);

            string sqlSelect = "Select projekti, snr, xkoord, ykoord, zkoord from so_location where projekti like '" + wildMarksToOracle(GBL.PlineDiagramsProject) + "'";

            string spatialRelstr = string.Empty;
			GBL.PlineDiagramsParc.RemoveSuccessiveXYDups(0.01);
			if (chkPolyArcRadius(GBL.PlineDiagramsParc, GBL.PlineDiagramsLeft, GBL.PlineDiagramsRight, drawQueryArea))
			{
				try
				{
					PolyArc qarea = QueryPLArea(GBL.PlineDiagramsParc, GBL.PlineDiagramsLeft, GBL.PlineDiagramsRight, drawQueryArea);
					if (!Pline2QueryArea && (drawQueryArea))
					{
						SCad.aci.Renderer.Draw(qarea, new RenderSettings());
						SCad.aci.Utility.Redraw();
					}
					spatialRelstr = general.dbOps.ToSdoRelateString(qarea, 1);
				}
				catch (Exception)
				{
					vid.WriteMessage("\nVirhetilanne kyselyalueen muodostamisessa.\n");
					spatialRelstr = string.Empty;
				}
			}
			try
			{
				if ((Pline2QueryArea) || (spatialRelstr == string.Empty))
				{
					if (!Pline2QueryArea)
						vid.WriteMessage("\nHakualue suorakulmioksi, jotta haku onnistuisi..\n");
					else
						vid.WriteMessage("\nHakualue asetettu suorakulmioksi..\n");

                    double tilesSpacing = Math.Max(Math.Abs(GBL.PlineDiagramsLeft), Math.Abs(GBL.PlineDiagramsRight));

                    PolyArc qarea = BoundingBoxCorners(GBL.PlineDiagramsParc, tilesSpacing);
					if (drawQueryArea)
					{
						SCad.aci.Renderer.Draw(qarea, new RenderSettings());
						SCad.aci.Utility.Redraw();
					}
					spatialRelstr = general.dbOps.ToSdoRelateString(qarea, 1);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message + "\n" + ex.StackTrace, "Virhetilanne kyselyalueen muodostamisessa.");
				return 0;
			}
			if (spatialRelstr == string.Empty)
			{
				vid.WriteMessage("\nHakualuetta ei voitu määrittää.\n");
				return 0;
			}
			
            sqlSelect = sqlSelect + " and " + spatialRelstr;

			DataTable dtSoundings = new DataTable();

			try
			{
				dtSoundings = general.getDataFromDb.SelectDataTable(sqlSelect);
			} 
			catch (Exception is2)
			{
				MessageBox.Show(is2.Message +"\n" + is2.StackTrace, "Virhetilanne spatial kyselyssä");
				return 0;
			}
			if (dtSoundings == null)
				return 0;

			// With automatic elevation limits and no soundings found, nothing is drawn, a message
			// is written, and 0 is returned.
			if ((dtSoundings.Rows.Count < 1) && GBL.PlineDiagramsDefaultElevations)
			{
				vid.WriteMessage("\nAutomaattisilla korkeusrajoilla ei piirretty pohjaa, koska kairauksia ei löytynyt.\n");
				return 0;
			}

			List<SoundingsRow> soundingRows = general.dbOps.SoundingsListPline(dtSoundings, general.soundingTypes);

			if (!keKrWarningShown)
			{
				for (int i = 0; i < soundingRows.Count; i++)
				{
					SoundingsRow curRow = soundingRows[i];
					if ((curRow.ID == "ke") || (curRow.ID == "kr"))
					{
						keKrWarningShown = true;
						// This note is shown once per instance; after that, keKrWarningShown
						// suppresses both this scan and the one in the profile command.
						MessageBox.Show("Kallionäytekairaus murtoviivaleikkauksessa piirretään pystysuoraan.\nOikeat kulmat saat tekemällä murtoviivan suuntaisen leikkauksen.", "Huomautus");
						break;
					}
				}
			}

			DataDrawHandler ddh = new DataDrawHandler();
			ddh.DrawPolyLineDiagrams(soundingRows, ref GBL, soptDs);
			try
			{
                // Interpolation runs only when the options enable it. Its errors are shown, but
                // the command still returns 1.
                if (soptDs.AddedCommon[0].TerrainModelInterpolation)
                    SoundingsPlineInterpolate();
			}
			catch (Exception s)
			{
				MessageBox.Show(s.Message);
			}

            if (GBL.MapProject == string.Empty)
                GBL.MapProject = GBL.PlineDiagramsProject;

			return 1;
		}

		/// <summary>
		/// Widens the running extents so that they include p; the values are passed by reference
		/// and updated in place.
		/// </summary>
		private void defineLimits(Point3d p, ref double xmin, ref double ymin, ref double xmax, ref double ymax)
		{
			xmin = Math.Min(xmin, p.X);
			xmax = Math.Max(xmax, p.X);
			ymin = Math.Min(ymin, p.Y);
			ymax = Math.Max(ymax, p.Y);
		}

		/// <summary>
		/// Returns a closed axis-aligned rectangle around the PolyArc, grown by addedSize on every
		/// side. It has five vertices, with the first repeated at the end.
		/// </summary>
		private PolyArc BoundingBoxCorners(PolyArc parc, double addedSize = 0)
		{
			PolyLine boundry = new PolyLine();
			Point3d firstpoint = parc.get_VertexAt(0);
			double xmin = firstpoint.X, xmax = xmin;
			double ymin = firstpoint.Y, ymax = ymin;
			double extrasize = 0.1;

			// A PolyArc with Count vertices has Count−1 segments, so j stops before the last
			// vertex.
			for (int j = 0; j < parc.Count-1; j++)
			{
				if (parc.get_LineAt(j).IsArc)
				{
					Arc arc = parc.ArcAt((uint)j);
					Point3d center = arc.Center;
					double radius = arc.Radius;
					double startAngle = arc.StartAngle;
					double endAngle = arc.EndAngle;
					defineLimits(arc.Point1, ref xmin, ref ymin, ref xmax, ref ymax);
					defineLimits(arc.Point2, ref xmin, ref ymin, ref xmax, ref ymax);
					// Lines through the arc centre, reaching 0.1 past the radius, cross the arc
					// where it reaches its x and y extremes. This catches an arc bulging beyond
					// its end points.
					Point3d[] ps = arc.Crossing(new Line(new Point3d(center.X - radius - extrasize, center.Y, center.Z), 
                                                        new Point3d(center.X + radius + extrasize, center.Y, center.Z)));
					for (int i = 0; i < ps.Length; i++)
						defineLimits(ps[i], ref xmin, ref ymin, ref xmax, ref ymax);
					ps = arc.Crossing(new Line(new Point3d(center.X, center.Y - radius - extrasize, center.Z),
                                                        new Point3d(center.X, center.Y + radius + extrasize, center.Z)));
					for (int i = 0; i < ps.Length; i++)
						defineLimits(ps[i], ref xmin, ref ymin, ref xmax, ref ymax);
				}
				else
				{
					Line line = parc.get_LineAt(j);
					defineLimits(line.Point1, ref xmin, ref ymin, ref xmax, ref ymax);
					defineLimits(line.Point2, ref xmin, ref ymin, ref xmax, ref ymax);
				}
			}
            // Example: segment end points (0,0) and (100,50) with addedSize 35 give corners
            // (−35,−35), (135,−35), (135,85) and (−35,85).
            boundry.Append(new Point3d(xmin - addedSize, ymin - addedSize, 0)); ;
            boundry.Append(new Point3d(xmax + addedSize, ymin - addedSize, 0)); ;
            boundry.Append(new Point3d(xmax + addedSize, ymax + addedSize, 0)); ;
            boundry.Append(new Point3d(xmin - addedSize, ymax + addedSize, 0)); ;
            boundry.Append(new Point3d(xmin - addedSize, ymin - addedSize, 0));
            return new PolyArc(boundry);

		}
		/// <summary>
		/// Draws soundings along a straight section line taken from the dialog. It places the line
		/// and its end symbols, queries a rectangle around it, and draws the diagrams; terrain
		/// interpolation is optional.
		/// </summary>
		[LispFunction("SolteVelSection")]
		public object SoundingToSection(ResultBuffer rb)
		{
			if (!ConnectAndData())
				return 0;

			if (GBL.MapProject != string.Empty)
                GBL.LineDiagramsProject = GBL.MapProject;

			SoundingsSection dlg = new SoundingsSection(soptDs, projects);
			if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) != DialogResult.OK)
			{
				SCad.aci.Utility.EraseFromLayer("TMPSECTION");
				return 0;
			}

            PromptPointResult ppr = SCad.GetPoint("\nOsoita asteikon vasen alakulma <(" + GBL.LineDiagramsCornerX.ToString("F3", NfiAcad) + "," + GBL.LineDiagramsCornerY.ToString("F3", NfiAcad) + ")>: ", new Autodesk.AutoCAD.Geometry.Point3d(GBL.LineDiagramsCornerX, GBL.LineDiagramsCornerY, 0));            
            // The temporary section geometry on TMPSECTION is erased after the prompt, whatever
            // the prompt result.
            SCad.aci.Utility.EraseFromLayer("TMPSECTION");

            if(ppr.Status == PromptStatus.OK) // invoked with a parameter other than "default"
            {
                Autodesk.AutoCAD.Geometry.Point3d pnt = ppr.Value;
                GBL.LineDiagramsCornerX = Math.Round(pnt.X, 3);
                GBL.LineDiagramsCornerY = Math.Round(pnt.Y, 3);
            }
            else if(ppr.Status != PromptStatus.None)
                return 0;

            RenderSettings drawSettings = new RenderSettings();
            drawSettings.Layer = "G01791";

            Point3d startPoint = GBL.LineDiagramsSectionLine.Point1;
            Point3d endPoint = GBL.LineDiagramsSectionLine.Point2;

            Line sectionLine = new Line(startPoint, endPoint);
            // The section line is drawn on layer G01791, and both end symbols take its angle.
            SCad.aci.Renderer.Draw(sectionLine, drawSettings);

            string symbol = Path.Combine(GBL.SymbolPath, "1791." + GBL.SymbolExtension);

            drawSettings.Layer = "G01791";
            double diagramScale = GBL.MapScale / 1000;
            double rotateAngle = sectionLine.Angle;
			GARNOTRO.Base.Drawing.Attributes atts = new GARNOTRO.Base.Drawing.Attributes();
			atts.Add("NIMI", GBL.LineDiagramsID);
			SCad.aci.Utility.InsertBlock(sectionLine.Point1, symbol, diagramScale, diagramScale, rotateAngle, drawSettings.Layer, atts);

            symbol = Path.Combine(GBL.SymbolPath, "1792." + GBL.SymbolExtension);
            drawSettings.Layer = "G01792";
            SCad.aci.Utility.InsertBlock(sectionLine.Point2, symbol, diagramScale, diagramScale, rotateAngle, drawSettings.Layer, atts);
            
            // Right is passed as the backward width and Left as the forward width. QueryCSArea
            // places these at direction − π/2 and direction + π/2.
            PolyArc spatialQueryArea = QueryCSArea(new Point3d(startPoint.X, startPoint.Y, 0), new Point3d(endPoint.X, endPoint.Y, 0), GBL.LineDiagramsRight, GBL.LineDiagramsLeft);

            // The text ends with "and " because the relate clause is appended directly below.
            string sqlSelect = "Select projekti, snr, xkoord, ykoord, zkoord from so_location where " +
                                    "projekti like '" + wildMarksToOracle(GBL.LineDiagramsProject) + "' and ";

            string spatialRelstr = general.dbOps.ToSdoRelateString(spatialQueryArea, 2);
            if (spatialRelstr == string.Empty)
                return 0;

            sqlSelect = sqlSelect + spatialRelstr;

            DataTable dtSoundings = new DataTable();

            try
            {
                dtSoundings = general.getDataFromDb.SelectDataTable(sqlSelect);
            }
            catch (Exception dse)
            {
                MessageBox.Show(dse.Message + "\n" + dse.StackTrace, "Virhetilanne tietokantakyselyssä");
                return 0;
            }

            if (dtSoundings == null)
                return false;

			if ((dtSoundings.Rows.Count < 1) && GBL.LineDiagramsDefaultElevations)
			{
				vid.WriteMessage("\nAutomaattisilla korkeusrajoilla ei piirretty pohjaa, koska kairauksia ei löytynyt.\n");
				return 0;
			}

            List<SoundingsRow> soundingRows = general.dbOps.SoundingsListCS(dtSoundings,
                new Point3d(startPoint.X, startPoint.Y, 0), new Point3d(endPoint.X, endPoint.Y, 0), general.soundingTypes);

            DataDrawHandler ddh = new DataDrawHandler();
            ddh.DrawLineDiagrams(soundingRows, ref GBL, soptDs);
			try
			{
                if (soptDs.AddedCommon[0].TerrainModelInterpolation)
                    SoundingsLineInterpolate();
			}
			catch (Exception s)
			{
				MessageBox.Show(s.Message);
			}

            if (GBL.MapProject == string.Empty)
                GBL.MapProject = GBL.LineDiagramsProject;

            return 1;
        }


		/// <summary>
		/// Draws diagrams for soundings inside a circle of the chosen radius around the selected
		/// location.
		/// </summary>
		[LispFunction("SolteVelPoint")]
		public object SoundingToPoint(ResultBuffer rb)
		{
			if (!ConnectAndData())
				return 0;

            // Unlike the other commands, the point project is always overwritten with the map
            // project, even when that is empty.
            GBL.PointDiagramsProject = GBL.MapProject;

			SoundingsPoint dlg = new SoundingsPoint(soptDs, projects);
			if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) != DialogResult.OK)
            {
				return 0;
            }

            PromptPointResult ppr = SCad.GetPoint("\nOsoita diagrammin paikka (" + GBL.PointDiagramsCornerX.ToString("F3", NfiAcad) + "," + GBL.PointDiagramsCornerY.ToString("F3", NfiAcad) + "): ", new Autodesk.AutoCAD.Geometry.Point3d(GBL.PointDiagramsCornerX, GBL.PointDiagramsCornerY, 0));
			if (ppr.Status == PromptStatus.OK)
			{
                Autodesk.AutoCAD.Geometry.Point3d pnt = ppr.Value;
                GBL.PointDiagramsCornerX = Math.Round(pnt.X, 3);
                GBL.PointDiagramsCornerY = Math.Round(pnt.Y, 3);
			}
			else if (ppr.Status != PromptStatus.None)
				return 0;

            if (GBL.MapProject == string.Empty)
                GBL.MapProject = GBL.PointDiagramsProject;

            // Two half arcs between points one radius left and right of the location are merged
            // into a closed circle. Example: radius 5 at (100,200) uses (95,200) and (105,200).
            Point3d pnt1 = new Point3d(GBL.PointLocationX - GBL.PointDiagramsSelectRadius, GBL.PointLocationY, 0);
            Point3d pnt2 = new Point3d(GBL.PointLocationX + GBL.PointDiagramsSelectRadius, GBL.PointLocationY, 0);

            Arc arc1 = new Arc(GBL.PointDiagramsSelectRadius, new Line(pnt1, pnt2));
            Arc arc2 = new Arc(GBL.PointDiagramsSelectRadius, new Line(pnt2, pnt1));

            PolyArc spatialQueryArea = new PolyArc(arc1);
            spatialQueryArea.Merge(arc2, true);

            string sqlSelect = "Select projekti, snr, xkoord, ykoord, zkoord from so_location where projekti like '" + wildMarksToOracle(GBL.PointDiagramsProject) + "'";

            string spatialRelstr = general.dbOps.ToSdoRelateString(spatialQueryArea, 2);
            if (spatialRelstr == string.Empty)
                return 0;

            sqlSelect = sqlSelect + " and " + spatialRelstr;

			DataTable dtSoundings = new DataTable();

			try
            {
                dtSoundings = general.getDataFromDb.SelectDataTable(sqlSelect);                
			} 
			catch (Exception is2)
			{
                MessageBox.Show(is2.Message + "\n" + is2.StackTrace, "Virhetilanne tietokantakyselyssä");
                return 0;
            }
            if (dtSoundings == null)
                return 0;

            List<SoundingsRow> soundingRows = general.dbOps.SoundingsListPoint(dtSoundings, general.soundingTypes);
            DataDrawHandler ddh = new DataDrawHandler();
            ddh.DrawPointDiagrams(soundingRows, ref GBL, soptDs);

            return 1;
		}

		/// <summary>
		/// Lays out sounding sheets, starting at a picked corner. The soundings come either from a
		/// spatial query within the sheet polygon or from a list prepared in the dialog.
		/// </summary>
		[LispFunction("SolteVelSheets")]
		public object SoundingsToSheet(ResultBuffer rb)
		{
			if (!ConnectAndData())
				return 0;

			if (GBL.MapProject != string.Empty)
                GBL.SheetProject = GBL.MapProject;

			SoundingsSheet dlg = new SoundingsSheet(soptDs, projects);
			if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) != DialogResult.OK)
				return 0;

			PromptPointResult ppr = SCad.GetPoint("\nOsoita 1. lomakkeen vasen alakulma (" + GBL.SheetCornerX.ToString("F3", NfiAcad) + "," + GBL.SheetCornerY.ToString("F3", NfiAcad) + "): ", new Autodesk.AutoCAD.Geometry.Point3d(GBL.SheetCornerX, GBL.SheetCornerY, 0));
			if (ppr.Status == PromptStatus.OK)
			{
				Autodesk.AutoCAD.Geometry.Point3d pnt = ppr.Value;
                GBL.SheetCornerX = Math.Round(pnt.X, 3);
                GBL.SheetCornerY = Math.Round(pnt.Y, 3);
			}
			else if (ppr.Status != PromptStatus.None)
				return 0;

			if (GBL.MapProject == string.Empty)
                GBL.MapProject = GBL.SheetProject;

			List<SoundingsRow> soundingRows = new List<SoundingsRow>();
            // Method 1 queries inside GBL.SheetPolyArc, with no zoom and an empty work filter. Any
            // other method uses GBL.SheetSoundingsRows and stops when that list is empty.
            if (GBL.SheetMethod == 1)
            { // from key map
                string sqlSelect = "Select projekti, snr, xkoord, ykoord, zkoord from so_location where " +
                                    "projekti like '" + wildMarksToOracle(GBL.SheetProject) + "'";

                string spatialRelstr = general.dbOps.ToSdoRelateString(GBL.SheetPolyArc, 2);
                if (spatialRelstr == string.Empty)
                    return 0;

                sqlSelect = sqlSelect + " and " + spatialRelstr;

                DataTable dtSoundings = new DataTable();

                try
                {
                    dtSoundings = general.getDataFromDb.SelectDataTable(sqlSelect);
                }
                catch (Exception ise)
                {
                    MessageBox.Show(ise.Message + "\n" + ise.StackTrace, "Virhetilanne tietokantakyselyssä");
                    return 0;
                }
                if (dtSoundings == null)
                    return 0;

                soundingRows = general.dbOps.SoundingsListMap(dtSoundings, general.soundingTypes, false, new double[4], string.Empty);
            }
            else
            { // from list
                if (GBL.SheetSoundingsRows.Count < 1)
                    return 0;
                soundingRows = GBL.SheetSoundingsRows;
            }
			if (soundingRows.Count > 0)
			{
				// Sheets are filled in station number order.
				SnrSorterClass sorter = new SnrSorterClass();
				soundingRows.Sort(sorter);

				SCad.SheetActions(soundingRows, ref GBL, soptDs);
				SCad.aci.Utility.Redraw();
			}

			return 1;
		}

		/// <summary>
		/// Queries the rectangle around one cross-section line, using the Backward and Forward
		/// widths from the options, and draws it with the given properties. Returns false when the
		/// clause is empty or the query fails or returns null.
		/// </summary>
		private bool FetchAndDrawCrossSectionSoundings(Autodesk.AutoCAD.Geometry.Point3d p1, Autodesk.AutoCAD.Geometry.Point3d p2, double yr, object paalu, CrossSectionProperties csp, string connectstring,
										string kairproj, NpSOptionsDs soptDs)
		{
			PolyArc spatialQueryArea = QueryCSArea(new Point3d(p1.X, p1.Y, 0), new Point3d(p2.X, p2.Y, 0),
												soptDs.CrossSection[0].Backward, soptDs.CrossSection[0].Forward);

			// The project filter uses GBL.CrossSectionProject.
			string sqlSelect = "Select projekti, snr, xkoord, ykoord, zkoord from so_location where " +
								"projekti like '" + wildMarksToOracle(GBL.CrossSectionProject) + "' and ";

			string spatialRelstr = general.dbOps.ToSdoRelateString(spatialQueryArea, 2);
			if (spatialRelstr == string.Empty)
				return false;
			
			sqlSelect = sqlSelect + spatialRelstr;

			DataTable dtSoundings = new DataTable();

			try
			{
				dtSoundings = general.getDataFromDb.SelectDataTable(sqlSelect);
			}
			catch (Exception dse)
			{
				MessageBox.Show(dse.Message + "\n" + dse.StackTrace, "Virhetilanne spatial kyselyssä");
				return false;
			}

            if (dtSoundings == null)
                return false;

			List<SoundingsRow> crossSectionInfo = general.dbOps.SoundingsListCS(dtSoundings, 
                new Point3d(p1.X, p1.Y, 0), new Point3d(p2.X, p2.Y, 0), general.soundingTypes);

            // A station given as a double becomes the left marking. Any other object type, such as
            // a LISP nil, leaves it null.
            double? leftMarking = null;
			if (paalu is double)
                leftMarking = (double)paalu;

            DataDrawHandler ddh = new DataDrawHandler();
			ddh.DrawCrossSectionDiagrams(crossSectionInfo, ref GBL, csp, soptDs, leftMarking);
            return true;
		}

		/// <summary>
		/// Builds a band polygon whose sides are offset copies of the line simplified with
		/// tolerance 0.75·step. The offsets are widened by step on both sides. Curved lines are
		/// first split into pieces of step/2.
		/// </summary>
		private PolyArc QueryPLAreaSimplified(PolyArc parc, double left, double right, bool draw, double step)
        {
            const double rmax = 1000;

			PolyArc plineleft = new PolyArc();
			PolyArc plineright = new PolyArc();
			if (parc.HasCurves)
			{
				PolyLine splitted = parc.Split(step / 2, false);
				PolyLine simleft = splitted.Offset(left + step);
				PolyLine simright = splitted.Offset(-right - step);
				simleft.Simplify(step * 0.75, rmax);
				simright.Simplify(step * 0.75, rmax);
				plineleft = new PolyArc(simleft);
				plineright = new PolyArc(simright);
			}
			else
			{
				PolyLine pll = new PolyLine();
                for (int i = 0; i < parc.Count; i++)
					pll.Append(parc.get_VertexAt(i));
				PolyLine simleft = pll.Offset(left + step);
				PolyLine simright = pll.Offset(-right - step);
				simleft.Simplify(step * 0.75, rmax);
				simright.Simplify(step * 0.75, rmax);
				plineleft = new PolyArc(simleft);
				plineright = new PolyArc(simright);
			}
			// The right side is reversed before merging, so the outline runs forward along the
			// left offset and back along the right offset before closing.
			plineright.Reverse();

			plineleft.Merge(plineright, false);
			plineleft.MakeClosed();
			if (draw)
			{
				SCad.aci.Renderer.Draw(plineleft, new RenderSettings());
				SCad.aci.Utility.Redraw();
			}
			return plineleft;
		}

		/// <summary>
		/// Decides whether offsetting the PolyArc by left and right keeps every arc valid. It
		/// returns false, with a message, when an arc's radius is not larger than the offset on the
		/// side the code checks for its bulge sign.
		/// </summary>
		private bool chkPolyArcRadius(PolyArc parc, double left, double right, bool draw)
		{
			try
			{
				for (int i = 0; i < parc.Count; i++)
				{
					double bulge = parc.BulgeAt((uint)i);
					// Bulges within 1e-5 count as straight segments and are not checked.
					if (Math.Abs(bulge) > 1e-5)
					{
						Arc arc = parc.ArcAt((uint)i);
						double radius = arc.Radius;
						// A negative bulge is compared with the right offset and a positive one
						// with the left offset. Example: radius 30 with a right offset of 35
						// returns false, so the rectangle query is used.
						if (bulge < 0)
						{
							if (radius <= right)
							{
								vid.WriteMessage("\nOffset oikealle = " + right.ToString("F2", NfiAcad) + " metriä, kaaren säde oikealle = " + radius.ToString("F3", NfiAcad) + "\nsiksi suorakulmiohaku tietokannasta.");
								return false;
							}
						}
						else
						{
							if (radius <= left)
							{
								vid.WriteMessage("\nOffset vasemmalle = " + left.ToString("F2", NfiAcad) + " metriä, kaaren säde vasemmalle = " + radius.ToString("F3", NfiAcad) + "\nsiksi suorakulmiohaku tietokannasta.");
								return false;
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message + "\n" + e.StackTrace, "Odottamaton virhe");
				return false;
			}
			return true;
		}


		/// <summary>
		/// Builds the query band for profile and polyline commands. It offsets the PolyArc by +left
		/// and −right, reverses the right copy, and merges and closes the two into one polygon.
		/// </summary>
		private PolyArc QueryPLArea(PolyArc parc, double left, double right, bool draw)
        {
            PolyArc plineleft = new PolyArc();
			PolyArc plineright = new PolyArc();

			plineleft = parc.Offset(left);
			plineright = parc.Offset(-right);

			plineright.Reverse();

			plineleft.Merge(plineright, false);
			plineleft.MakeClosed();
			return plineleft;
		}

		/// <summary>
		/// Returns a closed four-corner polygon around the segment p1–p2. Each corner is built from
		/// an end point, a width and an angle perpendicular to the segment, with backward at
		/// direction − π/2 and forward at direction + π/2.
		/// </summary>
		private PolyArc QueryCSArea(Point3d p1, Point3d p2, double backward, double forward)
		{
			PolyArc queryArea;
			double direction = p1.Angle(p2);
			double distance = p1. DistanceToXY(p2);
			double yleft = direction - Math.PI / 2;
			double yright = direction + Math.PI / 2;
            PolyLine pl = new PolyLine();
            pl.Append(new Point3d(p1, backward, yleft, 0));
            pl.Append(new Point3d(p2, backward, yleft, 0));
            pl.Append(new Point3d(p2, forward, yright, 0));
            pl.Append(new Point3d(p1, forward, yright, 0));
            pl.Append(new Point3d(p1, backward, yleft, 0));
            queryArea = new PolyArc(pl);
			return queryArea;
		}

		/// <summary>
		/// Closed axis-aligned rectangle with p1 and p2 as opposite corners, ignoring z.
		/// </summary>
		private PolyArc QueryMapArea(Point3d p1, Point3d p2)
		{
			PolyArc queryArea = new PolyArc();
			PolyLine pl = new PolyLine();
			pl.Append(new Point3d(p1.X, p1.Y, 0));
			pl.Append(new Point3d(p2.X, p1.Y, 0));
			pl.Append(new Point3d(p2.X, p2.Y, 0));
			pl.Append(new Point3d(p1.X, p2.Y, 0));
			pl.Append(new Point3d(p1.X, p1.Y, 0));
			queryArea = new PolyArc(pl);
			return queryArea;
		}
		/// <summary>
		/// Checks database version
		/// </summary>
		/// <returns>True if succesfull</returns>
		private bool CheckDbVersion()
		{
			// Set first, so that a failed check leaves the flag true and the next ConnectAndData
			// connects and checks again.
			dbVersionNotChecked = true;
			bool err = false;

			// Asks for version "18.00.06" of the SOLTEVEL schema. The err flag from
			// CheckDataBaseVersion decides success.
			solteVelDbVersion = general.dbOps.CheckDataBaseVersion("SOLTEVEL","18.00.06","",out err);
			if(err)
				return false;

			vid.WriteMessage("Tietokannan versio: SOLTEVEL - " + solteVelDbVersion + "\n");
			
			dbVersionNotChecked = false;
			return true;
		}

		/// <summary>
		/// Loads project ids and work numbers from the database and rebuilds the shared sounding
		/// type selector. Any exception clears both lists, so ConnectAndData then returns false.
		/// </summary>
		private void GetProjects()
		{
			try
			{
                // The type selector is rebuilt from npsOl before the query. The drawing commands
                // read general.soundingTypes to convert rows.
                general.soundingTypes = new SoundingTypeSelector( npsOl);
				projects.Clear();
				DataTable dtProjnames = new DataTable();

				try
				{
					dtProjnames = general.getDataFromDb.SelectDataTable("Select projtunnus from so_project order by projtunnus");
				}
				catch (Exception ids)
				{
					MessageBox.Show(ids.Message + "\n" + ids.StackTrace, "Virhetilanne spatial kyselyssä");
					return;
				}
				if (dtProjnames == null)
					return;
				// With no projects, works keeps its old content and the lists are not refreshed
				// further.
				if (dtProjnames.Rows.Count < 1)
					return;

				for (int i = 0; i < dtProjnames.Rows.Count; i++)
				   projects.Add(dtProjnames.Rows[i][0].ToString());

				works.Clear();
                // Each sounding type maps to a table name. The distinct non-null lahdetyo values
                // from all these tables are merged without duplicates and sorted.
                foreach (string soType in general.soundingTypes.Soundings.Keys)
                {
                    string tblName = general.soundingTypes.Soundings[soType];
                    DataTable dtWorks = general.getDataFromDb.SelectDataTable("Select distinct(lahdetyo) from " + tblName + " where lahdetyo is not null");
                    if (dtWorks != null)
                        foreach (DataRow dr in dtWorks.Rows)
                        {
                            string wn = dr[0].ToString();
                            if (!works.Contains(wn))
                                works.Add(wn);
                         }
                }
				works.Sort();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
				projects.Clear();
				works.Clear();
			}
		}

		/// <summary>
		/// Loads the options file into soptDs if it exists; otherwise it creates the user folder
		/// and writes the current defaults as a new file.
		/// </summary>
		private static void ReadNpSOptions()
		{
			if (System.IO.File.Exists(NpSoDirectory.NpSOptionsFile))
			{
				// Clear drops the empty rows added by the getter. Tables the file leaves empty get
				// one new row again, so index 0 always exists.
				soptDs.Clear();
				soptDs.ReadXml(NpSoDirectory.NpSOptionsFile);
				foreach (DataTable table in soptDs.Tables)
				{
					if (table.Rows.Count < 1)
						table.Rows.Add(table.NewRow());
				}
			}
			else
			{
				if (!System.IO.Directory.Exists(NpSoDirectory.UserNpSoDir))
					System.IO.Directory.CreateDirectory(NpSoDirectory.UserNpSoDir);
				soptDs.WriteXml(NpSoDirectory.NpSOptionsFile);
			}
		}
		/// <summary>
		/// Saves the shared options and returns 1 to LISP.
		/// </summary>
		[LispFunction("SaveOptions")]
		public object SaveNpSOptions(ResultBuffer rb)
		{
			return saveNpSOptions(soptDs);
		}

		/// <summary>
		/// Static, so the connection checks can save without an instance. It creates the user
		/// folder if needed and overwrites the options file.
		/// </summary>
		public static int saveNpSOptions(NpSOptionsDs soptDs)
		{
			if (!System.IO.Directory.Exists(NpSoDirectory.UserNpSoDir))
				System.IO.Directory.CreateDirectory(NpSoDirectory.UserNpSoDir);
			soptDs.WriteXml(NpSoDirectory.NpSOptionsFile);
			return 1;
		}
		/// <summary>
		/// Lets the user pick sounding objects on layers matching G017* and erases them.
		/// </summary>
		[LispFunction("SolteVelEraseSoundings")]
		public object SoundingsEraseSoundings(ResultBuffer rb)
		{
			List<string[]> selected = SCad.GetLaProSnrSymid("Valitse kuvasta poistettavat tutkimukset: ", "G017*");
			SCad.EraseLaProSnrSymid(selected);
			SCad.aci.Utility.Redraw();
			return 1;
		}

		[LispFunction("SolteVelChLayerToSoIdSnr")]
		public object SoundingsChLayerToSoIdSnr(ResultBuffer rb)
		{
			// Selects soundings on layers matching the wildcard G017[0125]?X and moves them to
			// layers named after sounding id and station number.
			List<string[]> selected = SCad.GetLaProSnrSymid("Valitse kuvasta tutkimukset (PT + SNR) -tasomuunnokseen: ", "G017[0125]?X");
			SCad.ChLayerToSoIdSnr(selected);
			SCad.aci.Utility.Redraw();
			return 1;
		}

        /// <summary>
        /// Draws the polyline temporarily to get an AutoCAD object id. It calls the LISP function
        /// vidpr_arx2lsp_mm with (2 1 id corner lowerElevation scaleX scaleY), then erases the
        /// temporary entity.
        /// </summary>
        public void SoundingsPlineInterpolate()
        {
            GARNOTRO.Base.Drawing.ObjectId redrawId = SCad.aci.Renderer.Draw(GBL.PlineDiagramsParc, new RenderSettings());
            GARNOTRO.Base.Drawing.AutocadSpecific.AutocadObjectId plObj = redrawId as GARNOTRO.Base.Drawing.AutocadSpecific.AutocadObjectId;
			{
				int retcode = 0;
                ResultBuffer lispcall = new ResultBuffer();
                lispcall.Add(new TypedValue((int)LispDataType.Text, "vidpr_arx2lsp_mm"));
                lispcall.Add(new TypedValue((int)LispDataType.ListBegin));
                lispcall.Add(new TypedValue((int)LispDataType.Int16, 2));
                lispcall.Add(new TypedValue((int)LispDataType.Int16, 1));
                lispcall.Add(new TypedValue((int)LispDataType.ObjectId, plObj.AcadObjId));
                lispcall.Add(new TypedValue((int)LispDataType.Point3d, new Autodesk.AutoCAD.Geometry.Point3d(GBL.PlineDiagramsCornerX, GBL.PlineDiagramsCornerY, 0)));
                lispcall.Add(new TypedValue((int)LispDataType.Double, Convert.ToDouble(GBL.PlineDiagramsLowerElevation)));
                lispcall.Add(new TypedValue((int)LispDataType.Double, Convert.ToDouble(GBL.PlineDiagramsScaleX)));
                lispcall.Add(new TypedValue((int)LispDataType.Double, Convert.ToDouble(GBL.PlineDiagramsScaleY)));
                lispcall.Add(new TypedValue((int)LispDataType.ListEnd));
				ResultBuffer result = GARNOTRO.Base.VID.InvokeLisp(lispcall, ref retcode);
				// The returned buffer is disposed only after an OK status; the temporary entity is
				// erased in every case.
				if (retcode == (int)PromptStatus.OK)
				{
					if (result != null)
						result.Dispose();
				}
            }
            SCad.aci.Utility.EraseEntity(redrawId);
        }

        /// <summary>
        /// Same LISP call as SoundingsPlineInterpolate, but with a temporary two-point polyline
        /// built from the section line and the line diagram corner, elevation and scales.
        /// </summary>
        public void SoundingsLineInterpolate()
        {
            PolyLine polyline = new PolyLine();
            polyline.Append(GBL.LineDiagramsSectionLine.Point1);
            polyline.Append(GBL.LineDiagramsSectionLine.Point2);

            PolyArc parcline = new PolyArc(polyline);
            GARNOTRO.Base.Drawing.ObjectId redrawId  = SCad.aci.Renderer.Draw(parcline, new RenderSettings());
            GARNOTRO.Base.Drawing.AutocadSpecific.AutocadObjectId plObj = redrawId as GARNOTRO.Base.Drawing.AutocadSpecific.AutocadObjectId;
            {
                int retcode = 0;
                ResultBuffer lispcall = new ResultBuffer();
                lispcall.Add(new TypedValue((int)LispDataType.Text, "vidpr_arx2lsp_mm"));
                lispcall.Add(new TypedValue((int)LispDataType.ListBegin));
                lispcall.Add(new TypedValue((int)LispDataType.Int16, 2));
                lispcall.Add(new TypedValue((int)LispDataType.Int16, 1));
                lispcall.Add(new TypedValue((int)LispDataType.ObjectId, plObj.AcadObjId));
                lispcall.Add(new TypedValue((int)LispDataType.Point3d, new Autodesk.AutoCAD.Geometry.Point3d(GBL.LineDiagramsCornerX, GBL.LineDiagramsCornerY, 0)));
                lispcall.Add(new TypedValue((int)LispDataType.Double, Convert.ToDouble(GBL.LineDiagramsLowerElevation)));
                lispcall.Add(new TypedValue((int)LispDataType.Double, Convert.ToDouble(GBL.LineDiagramsScaleX)));
                lispcall.Add(new TypedValue((int)LispDataType.Double, Convert.ToDouble(GBL.LineDiagramsScaleY)));
                lispcall.Add(new TypedValue((int)LispDataType.ListEnd));
                ResultBuffer result = GARNOTRO.Base.VID.InvokeLisp(lispcall, ref retcode);
                if (retcode == (int)PromptStatus.OK)
                {
                    if (result != null)
                        result.Dispose();
                }
            }
            SCad.aci.Utility.EraseEntity(redrawId);
        }

		/// <summary>
		/// Parses the first argument as an int and returns it in lowercase hexadecimal. Example:
		/// 255 gives "ff"; negative numbers give their 32-bit form, so −1 gives "ffffffff".
		/// </summary>
		[LispFunction("Int2HexaString")]
		public object Int2hexastring(ResultBuffer rb)
		{
			ResultBufferEnumerator ie = rb.GetEnumerator();
			ie.MoveNext();
			TypedValue tv;
			tv = ie.Current;
			int intbase16 = int.Parse(tv.Value.ToString());
			string stringbase16 = string.Format("{0:x}", intbase16);
			return stringbase16;
		}

        /// <summary>
        /// drawQueryArea is static, so the setting applies to every instance until turned off.
        /// </summary>
        [LispFunction("Set_drawQueryArea_on")]
        public object Set_drawQueryArea_on(ResultBuffer rb)
        {
            drawQueryArea = true;
            return "Kyselyalueen piirto asetettu.";
        }

        [LispFunction("Set_drawQueryArea_off")]
        public object Set_drawQueryArea_off(ResultBuffer rb)
        {
            drawQueryArea = false;
            return "Kyselyalueen piirto poistettu.";
        }
        /// <summary>
        /// Pline2QueryArea belongs to the instance, unlike drawQueryArea.
        /// </summary>
        [LispFunction("Set_Pline2QueryArea_on")]
        public object Set_Pline2QueryArea_on(ResultBuffer rb)
        {
            Pline2QueryArea = true;
            return "Murtoviivan hakualue suorakulmiona.";
        }

        [LispFunction("Set_Pline2QueryArea_off")]
        public object Set_Pline2QueryArea_off(ResultBuffer rb)
        {
            Pline2QueryArea = false;
            return "Murtoviivan hakualue tavanomaisena.";
        }
        /// <summary>
        /// Sets the maximum number of arguments used when building spatial relate clauses. The
        /// argument must be a LISP short integer.
        /// </summary>
        [LispFunction("SetMaxArguments")]
        public object SetMaxArguments(ResultBuffer rb)
        {
            ResultBufferEnumerator ie = rb.GetEnumerator();
            ie.MoveNext();
            TypedValue tv;
            tv = ie.Current;
            if (tv.TypeCode != (int)LispDataType.Int16)
            {
                vid.WriteMessage("\nPametrin on oltava kokonaisluku");
                return ".";
            }

            int maxargs = int.Parse(tv.Value.ToString());

            // The value is clamped to 100–999. Example: 50 becomes 100 and 1500 becomes 999.
            if (maxargs > 999)
                maxargs = 999;
            if (maxargs < 100)
                maxargs = 100;
            general.dbOps.SdoRelateArguments = maxargs;
            vid.WriteMessage("\nArgumenttien maksimilukumäärä aluehaussa on " + maxargs.ToString());
            return ".";
        }

        /// <summary>
        /// Checks the given entity id, then calls vidpr_arx2lsp_mm with fixed values: corner
        /// (100,100), elevation 100 and both scales 100. Returns 1 only on an OK status.
        /// </summary>
        [LispFunction("MyTest")]
        public object mytest(ResultBuffer rb)
        {
            ArrayList _arglist = vid.listToArrayList(rb);
            ArrayList args = (System.Collections.ArrayList)_arglist[0];
            ObjectId id = (ObjectId)args[0];

            if (id.IsNull ||
                    !id.IsValid ||
                    id.IsErased ||
                    id.IsEffectivelyErased)
            {
                MessageBox.Show("Horizontal geometry is missing.");
                return 0;
            }

            int retcode = 0;
            ResultBuffer lispcall = new ResultBuffer();
            lispcall.Add(new TypedValue((int)LispDataType.Text, "vidpr_arx2lsp_mm"));
            lispcall.Add(new TypedValue((int)LispDataType.ListBegin));
            lispcall.Add(new TypedValue((int)LispDataType.Int16, 2));
            lispcall.Add(new TypedValue((int)LispDataType.Int16, 1));
            lispcall.Add(new TypedValue((int)LispDataType.ObjectId, id));
            lispcall.Add(new TypedValue((int)LispDataType.Point3d, new Autodesk.AutoCAD.Geometry.Point3d(100, 100, 0)));
            lispcall.Add(new TypedValue((int)LispDataType.Double, Convert.ToDouble(100)));
            lispcall.Add(new TypedValue((int)LispDataType.Double, Convert.ToDouble(100)));
            lispcall.Add(new TypedValue((int)LispDataType.Double, Convert.ToDouble(100)));
            lispcall.Add(new TypedValue((int)LispDataType.ListEnd));
			ResultBuffer result = GARNOTRO.Base.VID.InvokeLisp(lispcall, ref retcode);
            if (retcode == (int)PromptStatus.OK)
            {
                if (result != null)
                {
                    result.Dispose();
                }
                return 1;
            }
            else
                return 0;
        }

        /// <summary>
        /// Builds two vertical lines, a horizontal line and a text, then adds 16 rotated copies of
        /// them and draws everything, including the unrotated originals, in one call.
        /// </summary>
        [LispFunction("ctest")]
        public object ctest(ResultBuffer rb)
        {
            RenderSettings g017Settings = new RenderSettings();
            GeoImageRotator girotate = new GeoImageRotator();

            GeoImageLine hline = new GeoImageLine(new Point3d(1, 0, 0), new Point3d(1, -30, 0), "joo", new LineType(LineTypeName.Solid), girotate);
            GeoImageLine vline1 = new GeoImageLine(new Point3d(1, 0, 0), new Point3d(-1, 0, 0), "joo", new LineType(LineTypeName.Solid), girotate);
            GeoImageLine vline2 = new GeoImageLine(new Point3d(-1, 0, 0), new Point3d(-1, -30, 0), "joo", new LineType(LineTypeName.Solid), girotate);
            GeoImageText thtext = new GeoImageText(new Point3d(-1, -30, 0), "joo", "joo", GARNOTRO.Base.Drawing.Entity.Text.JustifyType.MiddleRight, 2, girotate);
            List<GARNOTRO.Base.Drawing.GeomRenderPair> jee = new List<GARNOTRO.Base.Drawing.GeomRenderPair>();
            jee.Add(new GARNOTRO.Base.Drawing.GeomRenderPair(hline, g017Settings));
            jee.Add(new GARNOTRO.Base.Drawing.GeomRenderPair(vline1, g017Settings));
            jee.Add(new GARNOTRO.Base.Drawing.GeomRenderPair(vline2, g017Settings));
            jee.Add(new GARNOTRO.Base.Drawing.GeomRenderPair(thtext, g017Settings));
            for (int k = 0; k < 1; k++)
            {
                for (int j = 0; j < 16; j++)
                {
                    // rot is 80 degrees in radians. customRadians runs from 360 degrees down in
                    // 25-degree steps. Example: j = 0 gives 2π, which is not below π, so
                    // vectorRadians is π; j = 8 gives 160 degrees, which is kept.
                    double rot = 80 * 2 * Math.PI / (360);
                    double customRadians = (360 - j * 25) * Math.PI / (180.0);
                    double vectorRadians;
                    if (customRadians < Math.PI)
                        vectorRadians = customRadians;
                    else
                        vectorRadians = customRadians - Math.PI;

                    // The rotator given to the constructors is the same object, so its settings
                    // are updated before each set of GetTranslation calls.
                    girotate.RotateOrder = GeoImageRotator.RotateOrders.XYZ;
                    girotate.RotateVectorRadians = new Point3d(rot, -vectorRadians, 0);
                    girotate.RotateCustomUnitVector = new Point3d(0, 1, 0);
                    girotate.RotateCustomRadians = customRadians;
                    jee.Add(new GARNOTRO.Base.Drawing.GeomRenderPair((GeoImageLine)hline.GetTranslation(), g017Settings));
                    jee.Add(new GARNOTRO.Base.Drawing.GeomRenderPair((GeoImageLine)vline1.GetTranslation(), g017Settings));
                    jee.Add(new GARNOTRO.Base.Drawing.GeomRenderPair((GeoImageLine)vline2.GetTranslation(), g017Settings));
                    jee.Add(new GARNOTRO.Base.Drawing.GeomRenderPair((GeoImageText)thtext.GetTranslation(), g017Settings));
                }
            }
            SCad.aci.Renderer.Draw(jee);
            
            return 0;
        }





	}
}

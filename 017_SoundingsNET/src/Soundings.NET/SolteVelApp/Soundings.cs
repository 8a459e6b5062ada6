/*
 * Exposes AutoCAD LISP functions that connect to a soundings database and open parameter dialogs.
 * Most drawing commands then build a polygon search area from drawing geometry, run a spatial SQL
 * query on the location table and pass the rows to drawing routines as maps, sections, profiles,
 * point diagrams or sheets. chkDb sets up or reuses the shared static connection and settings, and
 * GetProjects fills the static project and work caches once. A modal dialog stores the user's
 * choices in the shared GBL object, and the query area helpers turn a line, polyline, circle or
 * rectangle into an area clause added to the query. Settings live in a data set saved as XML and
 * loaded on first access; GBL.MapProject carries the chosen project from one command to the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using GARNOTRO.Base;
using GARNOTRO.Base.Drawing;
using GARNOTRO.Base.Drawing.AutocadSpecific;
using static GARNOTRO.Base.Drawing.Entity.Text;
using LanvoVioNet;
using Cyvovo.Beldalio.SolteVel.Common;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Line = LanvoVioNet.Line;
using Arc = LanvoVioNet.Arc;
using ObjectId = Autodesk.AutoCAD.DatabaseServices.ObjectId;
using Exception = System.Exception;

namespace Cyvovo.Beldalio.SolteVel
{
	/// <summary>
	/// Soundings is the main class containing all AutoCAD commands and menu actions.
	/// </summary>
	public partial class Soundings
	{
		/// <summary>
		/// Backing field for soptDs; it stays null until the getter first runs, and the getter's
		/// null test is what triggers loading from the settings file.
		/// </summary>
		public static NpSOptionsDs sopt;
		/// <summary>
		/// When true, the profile and polyline commands skip the offset band and always search
		/// inside the expanded bounding rectangle; only the Set_Pline2QueryArea LISP functions
		/// change it.
		/// </summary>
		private bool Pline2QueryArea;
		private VID vid = new VID();
		/// <summary>
		/// CheckDbVersion clears this so the schema version check runs once per connection;
		/// disconnectDb sets it again.
		/// </summary>
		private bool dbVersionNotChecked = true;
		private string solteVelDbVersion = string.Empty;
		/// <summary>
		/// Shared connection id; chkDb and chkDbFT pass the previous value into the connection call
		/// and treat any result below 2 as a failed connection. disconnectDb resets it to 0.
		/// </summary>
		private static int connectionId = 0;
		public static DB db = new DB();
		public static string connectString = string.Empty;
		/// <summary>
		/// Project ids cached by GetProjects; commands reload them only while the list is empty, so
		/// disconnectDb clears it to force a fresh read.
		/// </summary>
		private static List<string> projects = new List<string>();
		/// <summary>
		/// Distinct work values collected by GetProjects across the soundings tables, kept sorted.
		/// </summary>
		private static List<string> works = new List<string>();
		/// <summary>
		/// When true, the computed query areas are drawn into the drawing for inspection; the
		/// Set_drawQueryArea functions toggle it.
		/// </summary>
		private static bool drawQueryArea = false;
		public static NpSCad SCad = new NpSCad();
		public static Globals GBL = new Globals();
		/// <summary>
		/// Invariant culture, so coordinates in prompts and messages always use a dot as decimal
		/// separator, e.g. 1234.500.
		/// </summary>
		public static NumberFormatInfo NfiAcad = NumberFormatInfo.InvariantInfo;

		/// <summary>
		/// Settings data set, created and read from the settings file on first use.
		/// </summary>
		public static NpSOptionsDs soptDs {
			get {
				if (sopt == null) {
					sopt = new NpSOptionsDs();
					// Every table gets one blank row before reading, so code that indexes row 0 of
					// any table works even when no settings file exists yet.
					foreach (DataTable dataTable in sopt.Tables) {
						dataTable.Rows.Add(dataTable.NewRow());
					}
					// ReadNpSOptions reads back through this property; because sopt is already
					// assigned, that nested access returns the new data set instead of recursing.
					ReadNpSOptions();
					// The line and polyline section commands look up their symbol blocks under
					// this folder, built from the AutoCAD variable NP_FINVP_DIR.
					string symbolPath = Path.Combine(NpSCad.AcadStringVariable("NP_FINVP_DIR"), "base", "geo", "sym");
					GBL.SymbolPath = symbolPath;
				}
				return sopt;
			}
		}

		#region SolteVelToAutoCAD17
		/// <summary>
		///  LISP implementation: (ChkDbFirstTime).
		/// </summary>
		/// <remarks>
		/// Function calls chkDbFT
		/// </remarks>
		/// <param name="rb"></param>
		/// <returns>The given result buffer on success, otherwise nil.</returns>
		[LispFunction("ChkDbFirstTime17")]
		public object ChkDbFirstTime(ResultBuffer rb) {
			// The LISP call passes one list whose first element is itself a list; its items 1 to 3
			// are user, password and datasource, and item 0 is not read here.
			ArrayList listarray = vid.listToArrayList(rb);
			ArrayList Params = (ArrayList)listarray[0];
			bool ret = chkDbFT((string)Params[1], (string)Params[2], (string)Params[3]);
			// On success the caller gets its own argument buffer back, so any non-nil value means
			// a working connection.
			if (ret == true) {
				return rb;
			}
			// nil tells the LISP caller that the connection failed.
			return new TypedValue((int)LispDataType.Nil);
		}

		/// <summary>
		///  LISP implementation: (ChkSoundingsDb).
		/// </summary>
		/// <remarks>
		/// Function manipulated soptDS to use latest active soundings database access.
		/// </remarks>
		/// <param name="rb"></param>
		/// <returns>T or nil.</returns>
		[LispFunction("ChkSoundingsDb17")]
		public object chkDb(ResultBuffer rb) {
			ResultBuffer bufList = new ResultBuffer();
			if (chkDb()) {
				// After a successful check the connection details are published as the LISP
				// symbols #user, #passwd and #asidbname for LISP code to reuse.
				DBConnInfo info = db.getDbConnInfo(connectionId);
				ResultBuffer rbUser = new ResultBuffer(new TypedValue[] 
														{
														new TypedValue((int)LispDataType.Text, info.user)
														});
				VID.AcadPutSym("#user", rbUser);
				ResultBuffer rbPasswd = new ResultBuffer(new TypedValue[] 
														{
														new TypedValue((int)LispDataType.Text, info.password)
														});
				VID.AcadPutSym("#passwd", rbPasswd);
				ResultBuffer rbDbSource = new ResultBuffer(new TypedValue[] 
														{
														new TypedValue((int)LispDataType.Text, info.datasource)
														});
				VID.AcadPutSym("#asidbname", rbDbSource);
				// The result is a one-item list holding T.
				bufList.Add(new TypedValue((int)LispDataType.T_atom, true));
				return bufList;
			}
			return new TypedValue((int)LispDataType.Nil);
		}
		/// <summary>
		///  LISP implementation: (DisconnectDb).
		/// </summary>
		/// <remarks>
		/// Method clears the cached projects and works, resets the connection id 
		/// and marks the database version to be checked again.
		/// </remarks>
		/// <param name="rb">Return buffer.</param>
		/// <returns>The previous connection id.</returns>
		[LispFunction("DisconnectDb17")]
		public object disconnectDb(ResultBuffer rb) {
			// Clearing both caches makes the next drawing command call GetProjects against
			// whatever connection it then opens.
			projects.Clear();
			works.Clear();

			int qint = connectionId;
			connectionId = 0;
			// A later connection gets its schema version checked again.
			dbVersionNotChecked = true;
			return qint;
		}
		/// <summary>
		/// Chks database connection, retrieve and manage soKs.
		/// </summary>
		/// <returns>Boolean true or false if connection or retrieving soK's fails.</returns>
		private bool chkDb() {
			// The old values are kept so the code can decide afterwards whether the settings file
			// needs rewriting.
			string olduser = soptDs.Database[0].User;
			string olddb = soptDs.Database[0].Datasource;

			// The literal value "datasource" in the settings means no datasource has been chosen
			// yet, and the connect string is then read from the registry.
			if (soptDs.Database[0].Datasource == "datasource") {
				string regOracleDbConnectString = WindowsOperation.GetRegistryValue("SOFTWARE\\CyvoVo\\Beldalio\\17.20\\FinnishValuePack", "DbConnectString", string.Empty, RegistryHive.LocalMachine);
				if (regOracleDbConnectString == string.Empty) {
					// Each older key is read with the previous result as its default, so the
					// newest of the three keys that holds a value wins; this chain runs only when
					// the first key gives an empty string.
					string regOracleDbConnectString1630 = WindowsOperation.GetRegistryValue("SOFTWARE\\CyvoVo\\Beldalio\\16.30\\FinnishValuePack", "DbConnectString", string.Empty, RegistryHive.LocalMachine);

					string regOracleDbConnectString1700 = WindowsOperation.GetRegistryValue("SOFTWARE\\CyvoVo\\Beldalio\\17.00\\FinnishValuePack", "DbConnectString", regOracleDbConnectString1630, RegistryHive.LocalMachine);
					string regOracleDbConnectString1710 = WindowsOperation.GetRegistryValue("SOFTWARE\\CyvoVo\\Beldalio\\17.10\\FinnishValuePack", "DbConnectString", regOracleDbConnectString1700, RegistryHive.LocalMachine);

					regOracleDbConnectString = regOracleDbConnectString1710;
				}
				soptDs.Database[0].Datasource = regOracleDbConnectString;
				// The user is blanked so the connection call starts without a stored user for the
				// registry datasource.
				soptDs.Database[0].User = "";
			}
			connectionId = db.getDbConnectionId(connectionId, soptDs.Database[0].User,
													soptDs.Database[0].Datasource);
			// Ids 0 and 1 both count as failure; the settings then keep whatever was assigned
			// above, and nothing is saved.
			if (connectionId < 2) {
				return false;
			}
			// The connection info can differ from what was requested, so user, datasource and
			// connect string are taken back from it.
			DBConnInfo info = db.getDbConnInfo(connectionId);
			connectString = info.connectString; ;
			soptDs.Database[0].User = info.user;
			soptDs.Database[0].Datasource = info.datasource;

			// Settings are saved only when user or datasource changed, e.g. after the registry
			// fallback filled in the datasource.
			if (olduser != soptDs.Database[0].User || olddb != soptDs.Database[0].Datasource) {
				saveNpSOptions(soptDs);
			}
			if (dbVersionNotChecked) {
				CheckDbVersion();
			}
			return true;
		}
		/// <summary>
		/// Same flow as chkDb, but the caller supplies user, password and datasource, and there is
		/// no registry fallback.
		/// </summary>
		private bool chkDbFT(string user, string passwd, string datasourse) {
			string olduser = soptDs.Database[0].User;
			string olddb = soptDs.Database[0].Datasource;
			soptDs.Database[0].User = user;
			soptDs.Database[0].Datasource = datasourse;
			connectionId = db.getDbConnectionId(connectionId, soptDs.Database[0].User,
													soptDs.Database[0].Datasource, passwd);
			if (connectionId < 2) {
				return false;
			}
			DBConnInfo info = db.getDbConnInfo(connectionId);
			connectString = info.connectString; ;
			soptDs.Database[0].User = info.user;
			soptDs.Database[0].Datasource = info.datasource;

			if (olduser != soptDs.Database[0].User || olddb != soptDs.Database[0].Datasource) {
				saveNpSOptions(soptDs);
			}
			if (dbVersionNotChecked) {
				CheckDbVersion();
			}
			return true;
		}
		/// <summary>
		/// LISP implementation: (SolteVelParameters).
		/// </summary>
		/// <remarks>This method opens SolteVelParams dialog.</remarks>
		/// <param name="rb">Result Buffer.</param>
		/// <returns>Integer value 1 for success and 0 for unsuccess.</returns>
		[LispFunction("SolteVelParameters17")]
		public object SoundingsParameters(ResultBuffer rb) {
			// A working connection is required before the dialog opens; otherwise the command
			// returns 0 without showing it.
			if (!chkDb()) {
				return 0;
			}
			// Marks the current settings as unchanged, so the data set's change tracking
			// afterwards holds only the dialog's edits.
			soptDs.AcceptChanges();
			SolteVelParams parametersDialog = new SolteVelParams(soptDs);
			parametersDialog.DefaultPage(1);
			Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(parametersDialog);
			return 1;
		}
		/// <summary>
		/// Turns a user pattern into an SQL LIKE literal: single quotes are doubled, * becomes %
		/// and ? becomes _, so "AB*'x?" becomes "AB%''x_".
		/// </summary>
		private string wildMarksToOracle(string str) {
			str = str.Replace("'", "''");
			str = str.Replace("*", "%");
			return str.Replace("?", "_");
		}

		/// <summary>
		/// LISP implementation: (SolteVelMap)
		/// </summary>
		/// <param name="rb"></param>
		/// <returns></returns>
		[LispFunction("SolteVelMap17")]
		public object SoundingsToMap(ResultBuffer rb) {
			if (!chkDb()) {
				return 0;
			}
			// Projects are loaded on first use; the second check returns 0 when the database holds
			// no projects at all.
			if (projects.Count < 1) {
				GetProjects();
			}
			if (projects.Count < 1) {
				return 0;
			}
			SoundingsMap soundingsMapDf = new SoundingsMap(soptDs, projects, works);
			if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(soundingsMapDf) != DialogResult.OK) {
				return 0;
			}

			// Base query over the location rows; area clauses are appended with "and".
			string sq_r1 = "Select projekti, snr, xkoord, ykoord, zkoord from sijainti where projekti like '"
				+ wildMarksToOracle(GBL.MapProject) + "'";
			// Bordering mode 2 uses the two dialog corners as a rectangle and mode 3 the polyline
			// chosen in the dialog. For any other mode this non-empty starting value passes the
			// empty check, and the query runs on the project filter alone.
			string queryArea = "tester";
			PolyArc pline;
			if (GBL.MapAreaBordering == 2) {
				pline = QueryMapArea(GBL.MapPointLL, GBL.MapPointRU);
				// An empty string from the area conversion means there is no usable area clause,
				// which ends the command below.
				queryArea = general.dbOps.ToSdoRelateString(pline, 2);
				sq_r1 = sq_r1 + " and " + queryArea;
			}
			if (GBL.MapAreaBordering == 3) {
				queryArea = general.dbOps.ToSdoRelateString(GBL.MapAreaPolyArc, 2);
				sq_r1 = sq_r1 + " and " + queryArea;
			}
			if (queryArea == string.Empty) {
				return 0;
			}
			// A null table means the query gave nothing usable; the command returns 0 and draws
			// nothing.
			DataTable dataTable = general.getDataFromDb.SelectDataTable(sq_r1);
			if (dataTable == null) {
				return 0;
			}
			List<SoundingsRow> soundings = general.dbOps.SoundingsListMap(dataTable);
			if (soundings.Count > 0) {
				// Sorting by symbol id fixes the order in which the symbols are drawn.
				SymidSorterClass symidsOrder = new SymidSorterClass();
				soundings.Sort(symidsOrder);
				if (GBL.MapZoom) {
					double ymin = soundings[0].Y;
					double ymax = ymin;
					double xmin = soundings[0].X;
					double xmax = xmin;
					foreach (SoundingsRow sdr in soundings) {
						ymax = Math.Max(ymax, sdr.Y);
						ymin = Math.Min(ymin, sdr.Y);
						xmax = Math.Max(xmax, sdr.X);
						xmin = Math.Min(xmin, sdr.X);
					}
					// Zoom margins are one tenth of each span but at least 10 units. Example: Y
					// from 100 to 300 gives a margin of 20, so 80 to 320; X from 50 to 60 gives 1,
					// raised to 10, so 40 to 70.
					double aitadma = (ymax - ymin) / 10.0;
					double lavisvayla = (xmax - xmin) / 10.0;
					aitadma = Math.Max(10.0, aitadma);
					lavisvayla = Math.Max(10.0, lavisvayla);
					ymin = ymin - aitadma;
					ymax = ymax + aitadma;
					xmin = xmin - lavisvayla;
					xmax = xmax + lavisvayla;
					// The zoom corners carry the Y limits in their first coordinate and the X
					// limits in their second.
					SCad.aci.Utility.ZoomWindow(new LanvoVioNet.Point3d(ymin, xmin, 0), new LanvoVioNet.Point3d(ymax, xmax, 0));
				}
				general.drawOps.DrawSoundingsMapSymbols(soundings, soptDs);
			}
			return 1;
		}

		/// <summary>
		/// LISP (SolteVelDiagrams2Map17): copies the current map project and scale into the
		/// diagram-to-map settings as dialog defaults, then draws the diagrams with
		/// DrawMapDiagrams; it returns 1 only when the dialog is accepted.
		/// </summary>
		[LispFunction("SolteVelDiagrams2Map17")]
		public object SoundingsDiagrams2Map(ResultBuffer rb) {
			if (!chkDb()) {
				return 0;
			}
			if (projects.Count < 1) {
				GetProjects();
			}
			if (projects.Count < 1) {
				return 0;
			}
			GBL.Dia2MapProject = GBL.MapProject;
			GBL.Dia2MapScaleX = GBL.MapScale;
			SoundingsDia2Map soundings2MapDF = new SoundingsDia2Map(soptDs, projects);
			if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(soundings2MapDF) == DialogResult.OK) {
				DataDrawHandler ddh = new DataDrawHandler();
				ddh.DrawMapDiagrams(ref GBL, soptDs);
				// If no map project was set yet, the project chosen here becomes the default for
				// the other commands.
				if (GBL.MapProject == string.Empty) {
					GBL.MapProject = GBL.Dia2MapProject;
				}
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// LISP (SolteVelCrossSection17): draws one cross-section diagram for each line item passed
		/// from LISP, each with its own origin, scales and search area; it returns 1 whether or not
		/// the dialog was accepted.
		/// </summary>
		[LispFunction("SolteVelCrossSection17")]
		public object SoundingsToCrossSections(ResultBuffer rb) {
			if (!chkDb()) {
				return 0;
			}
			if (projects.Count < 1) {
				GetProjects();
			}
			if (projects.Count < 1) {
				return 0;
			}
			// The map project, when one exists, is preselected in the dialog.
			if (GBL.MapProject != string.Empty) {
				GBL.CrossSectionProject = GBL.MapProject;
			}
			// Each item is a list: index 2 holds the station value, 3 and 4 the section line ends,
			// 5 the grid origin, 6 the height at origin, 7 a value passed on as yr, and 8 and 9
			// the X and Y scales.
			ArrayList lineitems = vid.listToArrayList(rb);
			CrossSection csdialog = new CrossSection(soptDs, projects);
			csdialog.setInfo(lineitems);
			if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(csdialog) == DialogResult.OK) {
				foreach (ArrayList al in lineitems) {
					CrossSectionProperties csp = new CrossSectionProperties();
					Point3d p3d = (Point3d)al[5];
					csp.CrossSectionGridOrigin = new LanvoVioNet.Point3d(p3d.X, p3d.Y, p3d.Z);
					csp.ScaleX = (double)al[8];
					csp.ScaleY = (double)al[9];
					csp.HeightAtOrigin = (double)al[6];
					// The marking scale is shared by all sections and comes from the settings, not
					// from the item.
					csp.ScaleMarkings = soptDs.CrossSection[0].MarkingScale;
					FetchAndDrawCrossSectionSoundings((Point3d)al[3], (Point3d)al[4],
														(double)al[7], al[2], csp, connectString,
														GBL.CrossSectionProject, soptDs);
				}
				if (GBL.MapProject == string.Empty) {
					GBL.MapProject = GBL.CrossSectionProject;
				}
			}
			return 1;
		}

		/// <summary>
		/// LISP (SolteVelProfile17): draws profile diagrams of the soundings found in a band around
		/// a horizontal geometry polyline; the polyline id and the drawing parameters come from
		/// LISP.
		/// </summary>
		[LispFunction("SolteVelProfile17")]
		public object SoundingsToProfile(ResultBuffer rb) {
			if (!chkDb()) {
				return 0;
			}
			if (projects.Count < 1) {
				GetProjects();
			}
			if (projects.Count < 1) {
				return 0;
			}
			if (GBL.MapProject != string.Empty) {
				GBL.ProfileDiagramsProject = GBL.MapProject;
			}
			ArrayList lineitems = vid.listToArrayList(rb);
			SoundingsProfile sp = new SoundingsProfile(soptDs, projects);
			sp.setInfo(lineitems);
			if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(sp) == DialogResult.OK) {
				// Only the first item is used: index 0 holds the polyline id, 1 the origin, 2 the
				// lower elevation, 3 and 4 the scales, and 5 the marking scale.
				ArrayList hParams = (ArrayList)lineitems[0];
				ObjectId hgeom = (ObjectId)hParams[0];
				// The command stops with a message when the id no longer refers to a live entity.
				if (hgeom.IsNull || !hgeom.IsValid || hgeom.IsErased || hgeom.IsEffectivelyErased) {
					MessageBox.Show("Horizontal geometry is missing.");
					return 0;
				}
				PolyArc Parc_linkki = SCad.aci.Utility.GetObjectFromId(new AutocadObjectId(hgeom)) as PolyArc;

				Point3d origin = (Point3d)hParams[1];
				double lowerElevation = (double)hParams[2];
				double scaleX = (double)hParams[3];
				double scaleY = (double)hParams[4];
				double scaleMarkings = (double)hParams[5];

				GBL.ProfileDiagramsCornerX = origin.X;
				GBL.ProfileDiagramsCornerY = origin.Y;
				GBL.ProfileDiagramsHeightAtOrigin = Convert.ToDouble(lowerElevation);
				// Convert.ToInt32 rounds to the nearest integer with ties to even, so a scale of
				// 2.5 becomes 2 and 1000.4 becomes 1000.
				GBL.ProfileDiagramsScaleX = Convert.ToInt32(scaleX);
				GBL.ProfileDiagramsScaleY = Convert.ToInt32(scaleY);
				GBL.ProfileDiagramsScaleMarkings = Convert.ToInt32(scaleMarkings);

				string sq_r1 = "Select projekti, snr, xkoord, ykoord, zkoord from sijainti where projekti like '"
					+ wildMarksToOracle(GBL.ProfileDiagramsProject) + "'";
				string queryArea = string.Empty;

				// Vertices closer than 0.01 in XY are merged first, so zero-length segments do not
				// disturb the radius check or the offsets.
				Parc_linkki.RemoveSuccessiveXYDups(0.01);
				// The precise offset band is tried only when every arc radius exceeds the offset
				// on its inner side; if that check fails or offsetting throws, queryArea stays
				// empty.
				if (chkPolyArcRadius(Parc_linkki, soptDs.Profile[0].Left, soptDs.Profile[0].Right, drawQueryArea)) {
					try {
						PolyArc qParc = QueryPLArea(Parc_linkki, soptDs.Profile[0].Left, soptDs.Profile[0].Right, drawQueryArea);
						// When no rectangle is forced and drawing is on, the band is drawn so its
						// shape can be checked against the path.
						if ((!Pline2QueryArea) && drawQueryArea) { SCad.aci.Renderer.Draw(qParc, new RenderSettings()); SCad.aci.Utility.Redraw(); }
						queryArea = general.dbOps.ToSdoRelateString(qParc, 1);
					} catch (Exception f) {
						vid.WriteMessage("\nVirhetilanne kyselyalueen muodostamisessa.\n");
						queryArea = string.Empty;
					}
				}
				try {
					// The bounding rectangle is used when the flag asks for it or the band could
					// not be built. Its margin is the larger absolute offset, e.g. left 20 and
					// right -30 give 30 on every side.
					if (Pline2QueryArea || (queryArea == string.Empty)) {
						if (!Pline2QueryArea) { vid.WriteMessage("\nHakualue tehty suorakulmioksi, jotta haku onnistuisi..\n"); } else { vid.WriteMessage("\nHaku suorakulmion muotoisena alueena.."); }
						double maxShiftDistance = Math.Max(Math.Abs(soptDs.Profile[0].Left), Math.Abs(soptDs.Profile[0].Right));
						PolyArc squareParc = BoundingBoxCorners(Parc_linkki, maxShiftDistance);
						if (drawQueryArea) { SCad.aci.Renderer.Draw(squareParc, new RenderSettings()); SCad.aci.Utility.Redraw(); }
						queryArea = general.dbOps.ToSdoRelateString(squareParc, 1);
					}
				} catch (Exception e) {
					MessageBox.Show(e.Message + "\n" + e.StackTrace, "Virhetilanne kyselyalueen muodostamisessa.");
					return 0;
				}
				// Even the rectangle can fail to convert, and without an area clause nothing is
				// queried.
				if (queryArea == string.Empty) {
					vid.WriteMessage("\nHakualuetta ei voitu määrittää.\n");
					return 0;
				}

				sq_r1 = sq_r1 + " and " + queryArea;
				DataTable dataTable = new DataTable();
				try {
					dataTable = general.getDataFromDb.SelectDataTable(sq_r1);
				} catch (Exception e) {
					MessageBox.Show(e.Message + "\n" + e.StackTrace, "Virhetilanne spatial kyselyssä");
					return 0;
				}
				if (dataTable == null) {
					return 0;
				}
				// The path is passed along so the rows can be placed relative to it.
				List<SoundingsRow> soundings = general.dbOps.SoundingsListProfile(dataTable, Parc_linkki);
				DataDrawHandler ddh = new DataDrawHandler();
				ddh.DrawProfileDiagrams(soundings, ref GBL, soptDs);
				SCad.aci.Utility.Redraw();
				if (GBL.MapProject == string.Empty) {
					GBL.MapProject = GBL.ProfileDiagramsProject;
				}
				return 1;
			}
			return 0;
		}
		/// <summary>
		/// LISP (SolteVelPolyline17): works like the profile command but for the polyline the
		/// dialog stored in GBL. It also asks for the scale corner, marks both ends of the polyline
		/// with symbol blocks and can run terrain interpolation afterwards.
		/// </summary>
		[LispFunction("SolteVelPolyline17")]
		public object SoundingToPolyline(ResultBuffer rb) {
			if (!chkDb()) {
				return 0;
			}
			if (projects.Count < 1) {
				GetProjects();
			}
			if (projects.Count < 1) {
				return 0;
			}
			if (GBL.MapProject != string.Empty) {
				GBL.PlineDiagramsProject = GBL.MapProject;
			}
			PlineDiagrams polyDF = new PlineDiagrams(soptDs, projects);

			if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(polyDF) != DialogResult.OK) {
				// On cancel the contents of the temporary TMPPLSECTION layer are erased.
				SCad.aci.Utility.EraseFromLayer("TMPPLSECTION");
				return 0;
			}
			// The stored corner is offered as default. OK stores the picked point rounded to 3
			// decimals, None (Enter) keeps the default, and any other status, such as cancel, ends
			// the command.
			PromptPointResult getCorner = SCad.GetPoint("\nOsoita asteikon vasen alakulma <("
														+ GBL.PlineDiagramsCornerX.ToString("F3", NfiAcad) + ","
														+ GBL.PlineDiagramsCornerY.ToString("F3", NfiAcad) + ")>: ",
														new Point3d(GBL.PlineDiagramsCornerX,
																	GBL.PlineDiagramsCornerY, 0));
			if (getCorner.Status == PromptStatus.OK) {
				Point3d p3d = getCorner.Value;
				GBL.PlineDiagramsCornerX = Math.Round(p3d.X, 3);
				GBL.PlineDiagramsCornerY = Math.Round(p3d.Y, 3);
			} else if (getCorner.Status != PromptStatus.None) {
				return 0;
			}

			RenderSettings renderset = new RenderSettings();
			renderset.Layer = "G01791PL";

			// Duplicates are merged before the end vertices and tangents are read, so the start
			// angle comes from a segment of non-zero length.
			GBL.PlineDiagramsParc.RemoveSuccessiveXYDups(0.01);
			int t = GBL.PlineDiagramsParc.Count;
			LanvoVioNet.Point3d begin = GBL.PlineDiagramsParc.get_VertexAt(0);
			LanvoVioNet.Point3d end = GBL.PlineDiagramsParc.get_VertexAt(t - 1);

			LanvoVioNet.Point3d vektori = GBL.PlineDiagramsParc.GetTangentVectorAtDist(0);
			// Atan2 of the tangent gives the block rotation; a tangent of (0,1) gives π/2.
			double begina = Math.Atan2(vektori.Y, vektori.X);
			LanvoVioNet.Point3d vektori2 = GBL.PlineDiagramsParc.GetTangentVectorAtDist(GBL.PlineDiagramsParc.GeomLength);
			double enda = Math.Atan2(vektori2.Y, vektori2.X);

			string symPath = Path.Combine(GBL.SymbolPath, "1791PL." + GBL.SymbolExtension);
			renderset.Layer = "G01791PL";
			// Symbols scale with the map scale divided by 1000, e.g. a map scale of 2000 gives a
			// factor of 2.0.
			double scalefactor = GBL.MapScale / 1000.0;
			Attributes tagatgs = new Attributes();
			// The NIMI attribute of both end blocks carries the diagram id.
			tagatgs.Add("NIMI", GBL.PlineDiagramsID);
			SCad.aci.Utility.InsertBlock(begin, symPath, scalefactor, scalefactor, begina, renderset.Layer, tagatgs);

			symPath = Path.Combine(GBL.SymbolPath, "1792PL." + GBL.SymbolExtension);
			renderset.Layer = "G01792PL";
			SCad.aci.Utility.InsertBlock(end, symPath, scalefactor, scalefactor, enda, renderset.Layer, tagatgs);

			string sq_r1 = "Select projekti, snr, xkoord, ykoord, zkoord from sijainti where projekti like '"
				+ wildMarksToOracle(GBL.PlineDiagramsProject) + "'";

			GBL.PlineDiagramsParc.RemoveSuccessiveXYDups(0.01);
			string queryArea = string.Empty;
			// The band-or-rectangle choice below follows the same rules as in the profile command,
			// with the dialog's left and right widths.
			if (chkPolyArcRadius(GBL.PlineDiagramsParc, GBL.PlineDiagramsLeft, GBL.PlineDiagramsRight, drawQueryArea)) {
				try {
					PolyArc qParc = QueryPLArea(GBL.PlineDiagramsParc, GBL.PlineDiagramsLeft, GBL.PlineDiagramsRight, drawQueryArea);
					if ((!Pline2QueryArea) && drawQueryArea) { SCad.aci.Renderer.Draw(qParc, new RenderSettings()); SCad.aci.Utility.Redraw(); }
					queryArea = general.dbOps.ToSdoRelateString(qParc, 1);
				} catch (Exception e) {
					vid.WriteMessage("\nVirhetilanne kyselyalueen muodostamisessa.\n");
					queryArea = string.Empty;
				}
			}
			try {
				if (Pline2QueryArea || (queryArea == string.Empty)) {
					if (!Pline2QueryArea) { vid.WriteMessage("\nHakualue suorakulmioksi, jotta haku onnistuisi..\n"); } else { vid.WriteMessage("\nHakualue asetettu suorakulmioksi..\n"); }
					double maxShiftDistance = Math.Max(Math.Abs(GBL.PlineDiagramsLeft), Math.Abs(GBL.PlineDiagramsRight));
					PolyArc squareParc = BoundingBoxCorners(GBL.PlineDiagramsParc, maxShiftDistance);
					if (drawQueryArea) { SCad.aci.Renderer.Draw(squareParc, new RenderSettings()); SCad.aci.Utility.Redraw(); }
					queryArea = general.dbOps.ToSdoRelateString(squareParc, 1);
				}
			} catch (Exception e) {
				MessageBox.Show(e.Message + "\n" + e.StackTrace, "Virhetilanne kyselyalueen muodostamisessa.");
				return 0;
			}
			if (queryArea == string.Empty) {
				vid.WriteMessage("\nHakualuetta ei voitu määrittää.\n");
				return 0;
			}

			sq_r1 = sq_r1 + " and " + queryArea;
			DataTable dataTable = new DataTable();

			try {
				dataTable = general.getDataFromDb.SelectDataTable(sq_r1);
			} catch (Exception e) {
				MessageBox.Show(e.Message + "\n" + e.StackTrace, "Virhe Spatial kyselyssä");
				return 0;
			}
			if (dataTable == null) {
				return 0;
			}
			// With default elevations and no rows, no base is drawn and the command returns 0.
			if (dataTable.Rows.Count < 1 && GBL.PlineDiagramsDefaultElevations) {
				vid.WriteMessage("\nAutomaattisilla korkeusrajoilla ei piirretty pohjaa, koska kairauksia ei löytynyt.\n");
				return 0;
			}
			List<SoundingsRow> soundings = general.dbOps.SoundingsListPline(dataTable);
			DataDrawHandler ddh = new DataDrawHandler();
			ddh.DrawPolyLineDiagrams(soundings, ref GBL, soptDs);
			// Interpolation errors are shown to the user but do not make the command fail.
			try {
				if (soptDs.AddedCommon[0].TerrainModelInterpolation) {
					SoundingsPlineInterpolate();
				}
			} catch (Exception e) {
				System.Windows.Forms.MessageBox.Show(e.Message);
			}
			if (GBL.MapProject == string.Empty) {
				GBL.MapProject = GBL.PlineDiagramsProject;
			}

			return 1;
		}

		/// <summary>
		/// Defines the xy-limits of a point.
		/// </summary>
		/// <param name="p">Point3d</param>
		/// <param name="xmin">double</param>
		/// <param name="ymin">double</param>
		/// <param name="xmax">double</param>
		/// <param name="ymax">double</param>
		private void defineLimits(LanvoVioNet.Point3d p, ref double xmin, ref double ymin, ref double xmax, ref double ymax) {
			// Only X and Y are tracked; Z is ignored.
			xmin = Math.Min(xmin, p.X);
			xmax = Math.Max(xmax, p.X);
			ymin = Math.Min(ymin, p.Y);
			ymax = Math.Max(ymax, p.Y);
		}

		/// <summary>
		/// Method uses a polyline with curves and finds its minimum and maximum coordinates.
		/// The object of this computation is in finding the largest possible bounding box 
		/// that includes the whole polyline including all of its curves, aka the extents. Method works
		/// by computing the limits of all the polylines straight segments and then all of its arcs.
		/// In the end the polyline is expanded in all four directions by the chosen distance.
		/// </summary>
		/// <param name="parc">The whole polyline containing straight segments and curves.</param>
		/// <param name="addedSize">The direction all four sides need to be increased.</param>
		/// <returns></returns>
		private PolyArc BoundingBoxCorners(PolyArc parc, double addedSize) {
			PolyLine boundingBox = new PolyLine();
			LanvoVioNet.Point3d p1 = parc.get_VertexAt(0);
			double xmin = p1.X;
			double xmax = xmin;
			double ymin = p1.Y;
			double ymax = ymin;
			// The diameter lines reach 0.1 past the circle so their ends do not lie exactly on it
			// and the crossings at the extreme points are found.
			double epsilon = 0.1;
			// The loop covers segments 0 to Count-2, each from vertex i to vertex i+1.
			for (int i = 0; i < parc.Count - 1; i++) {
				// A bulge above 1e-6 in magnitude counts as an arc; smaller ones count as straight
				// segments.
				if (Math.Abs(parc.BulgeAt((uint)i)) > 1e-6) {
					Arc _arc = parc.ArcAt((uint)i);
					LanvoVioNet.Point3d center = _arc.Center;
					double Rad = _arc.Radius;

					defineLimits(_arc.Point1, ref xmin, ref ymin, ref xmax, ref ymax);
					defineLimits(_arc.Point2, ref xmin, ref ymin, ref xmax, ref ymax);
					// An arc can reach beyond its end points only at the leftmost, rightmost,
					// lowest or highest point of its circle. Crossing it with the horizontal and
					// vertical diameters finds exactly those points when they lie on the arc.
					LanvoVioNet.Point3d[] hyp = _arc.Crossing(new Line(new LanvoVioNet.Point3d(center.X - Rad - epsilon, center.Y, center.Z),
						new LanvoVioNet.Point3d(center.X + Rad + epsilon, center.Y, center.Z)));
					for (int k = 0; k < hyp.Length; k++) {
						defineLimits(hyp[k], ref xmin, ref ymin, ref xmax, ref ymax);
					}
					LanvoVioNet.Point3d[] hyp2 = _arc.Crossing(new Line(new LanvoVioNet.Point3d(center.X, center.Y - Rad - epsilon, center.Z),
						new LanvoVioNet.Point3d(center.X, center.Y + Rad + epsilon, center.Z)));
					for (int k = 0; k < hyp2.Length; k++) {
						defineLimits(hyp2[k], ref xmin, ref ymin, ref xmax, ref ymax);
					}
				} else {
					Line line = parc.get_LineAt(i);
					defineLimits(line.Point1, ref xmin, ref ymin, ref xmax, ref ymax);
					defineLimits(line.Point2, ref xmin, ref ymin, ref xmax, ref ymax);
				}
			}
			// Five vertices with the first repeated close the rectangle. Example: one straight
			// segment from (0,0) to (10,5) with addedSize 2 gives (-2,-2), (12,-2), (12,7),
			// (-2,7), (-2,-2).
			boundingBox.Append(new LanvoVioNet.Point3d(xmin - addedSize, ymin - addedSize, 0));
			boundingBox.Append(new LanvoVioNet.Point3d(xmax + addedSize, ymin - addedSize, 0));
			boundingBox.Append(new LanvoVioNet.Point3d(xmax + addedSize, ymax + addedSize, 0));
			boundingBox.Append(new LanvoVioNet.Point3d(xmin - addedSize, ymax + addedSize, 0));
			boundingBox.Append(new LanvoVioNet.Point3d(xmin - addedSize, ymin - addedSize, 0));
			return new PolyArc(boundingBox);
		}

		/// <summary>
		/// LISP implementation: (SolteVelSection).
		/// </summary>
		/// <param name="rb">LISP Result Buffer.</param>
		/// <returns></returns>
		[LispFunction("SolteVelSection17")]
		public object SoundingToSection(ResultBuffer rb) {
			if (!chkDb()) {
				return 0;
			}
			if (projects.Count < 1) {
				GetProjects();
			}
			if (projects.Count < 1) {
				return 0;
			}
			if (GBL.MapProject != string.Empty) {
				GBL.LineDiagramsProject = GBL.MapProject;
			}
			SoundingsSection lineDia = new SoundingsSection(soptDs, projects);
			if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(lineDia) != DialogResult.OK) {
				SCad.aci.Utility.EraseFromLayer("TMPSECTION");
				return 0;
			}
			PromptPointResult getCorner = SCad.GetPoint("\nOsoita asteikon vasen alakulma <("
														+ GBL.LineDiagramsCornerX.ToString("F3", NfiAcad) + ","
														+ GBL.LineDiagramsCornerY.ToString("F3", NfiAcad) + ")>: ",
														new Point3d(GBL.LineDiagramsCornerX,
																	GBL.LineDiagramsCornerY, 0));
			// The temporary section layer is cleared after the prompt in every case, so anything
			// drawn there stays visible while the corner is picked.
			SCad.aci.Utility.EraseFromLayer("TMPSECTION");
			if (getCorner.Status == PromptStatus.OK) {
				Point3d p3d = getCorner.Value;
				GBL.LineDiagramsCornerX = Math.Round(p3d.X, 3);
				GBL.LineDiagramsCornerY = Math.Round(p3d.Y, 3);
			} else if (getCorner.Status != PromptStatus.None) {
				return 0;
			}
			RenderSettings renderset = new RenderSettings();
			renderset.Layer = "G01791";
			// The section line itself is drawn on layer G01791, with symbol blocks at both ends
			// rotated to the line's angle.
			LanvoVioNet.Point3d begin = GBL.LineDiagramsSectionLine.Point1;
			LanvoVioNet.Point3d end = GBL.LineDiagramsSectionLine.Point2;
			Line sectionLine = new Line(begin, end);
			SCad.aci.Renderer.Draw(sectionLine, renderset);
			string symPath = Path.Combine(GBL.SymbolPath, "1791." + GBL.SymbolExtension);
			renderset.Layer = "G01791";
			double scalefactor = GBL.MapScale / 1000.0;
			double angle = sectionLine.Angle;
			Attributes tagatgs = new Attributes();
			tagatgs.Add("NIMI", GBL.LineDiagramsID);

			SCad.aci.Utility.InsertBlock(sectionLine.Point1, symPath, scalefactor, scalefactor, angle, renderset.Layer, tagatgs);
			symPath = Path.Combine(GBL.SymbolPath, "1792." + GBL.SymbolExtension);
			renderset.Layer = "G01792";
			SCad.aci.Utility.InsertBlock(sectionLine.Point2, symPath, scalefactor, scalefactor, angle, renderset.Layer, tagatgs);

			// The search area is the rectangle along the section line; right is passed as the
			// backward width and left as the forward width.
			PolyArc square = QueryCSArea(new LanvoVioNet.Point3d(begin.X, begin.Y, 0), new LanvoVioNet.Point3d(end.X, end.Y, 0),
				GBL.LineDiagramsRight, GBL.LineDiagramsLeft);

			string sq_r1 = "Select projekti, snr, xkoord, ykoord, zkoord from sijainti where projekti like '"
				+ wildMarksToOracle(GBL.LineDiagramsProject) + "' and ";
			string queryArea = general.dbOps.ToSdoRelateString(square, 2);
			if (queryArea == string.Empty) {
				return 0;
			}
			sq_r1 += queryArea;
			DataTable dataTable = new DataTable();
			try {
				dataTable = general.getDataFromDb.SelectDataTable(sq_r1);
			} catch (Exception e) {
				MessageBox.Show(e.Message + "\n" + e.StackTrace, "Virhe tietokantakyselyssä");
				return 0;
			}
			if (dataTable == null) {
				return 0;
			}
			if (dataTable.Rows.Count < 1 && GBL.LineDiagramsDefaultElevations) {
				vid.WriteMessage("\nAutomaattisilla korkeusrajoilla ei piirretty pohjaa, koska kairauksia ei löytynyt.\n");
				return 0;
			}
			List<SoundingsRow> soundings = general.dbOps.SoundingsListCS(dataTable, new LanvoVioNet.Point3d(begin.X, begin.Y, 0), new LanvoVioNet.Point3d(end.X, end.Y, 0));
			DataDrawHandler ddh = new DataDrawHandler();
			ddh.DrawLineDiagrams(soundings, ref GBL, soptDs);

			try {
				if (soptDs.AddedCommon[0].TerrainModelInterpolation) {
					SoundingsLineInterpolate();
				}
			} catch (Exception e) {
				System.Windows.Forms.MessageBox.Show(e.Message);
			}
			if (GBL.MapProject == string.Empty) {
				GBL.MapProject = GBL.LineDiagramsProject;
			}

			return 1;
		}

		/// <summary>
		/// LISP (SolteVelPoint17): draws point diagrams for the soundings within a circle around a
		/// location chosen in the dialog. Unlike the other commands, the project is always preset
		/// from the map project, even when that is empty.
		/// </summary>
		[LispFunction("SolteVelPoint17")]
		public object SoundingToPoint(ResultBuffer rb) {
			if (!chkDb()) {
				return 0;
			}
			if (projects.Count < 1) {
				GetProjects();
			}
			if (projects.Count < 1) {
				return 0;
			}

			GBL.PointDiagramsProject = GBL.MapProject;

			SoundingsPoint pointDia = new SoundingsPoint(soptDs, projects);

			if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(pointDia) != DialogResult.OK) {
				return 0;
			}
			PromptPointResult getCorner = SCad.GetPoint("\nOsoita diagrammin paikka ("
														+ GBL.PointDiagramsCornerX.ToString("F3", NfiAcad) + ","
														+ GBL.PointDiagramsCornerY.ToString("F3", NfiAcad) + "): ",
														new Point3d(GBL.PointDiagramsCornerX,
																	GBL.PointDiagramsCornerY, 0));

			if (getCorner.Status == PromptStatus.OK) {
				Point3d p3d = getCorner.Value;
				GBL.PointDiagramsCornerX = Math.Round(p3d.X, 3);
				GBL.PointDiagramsCornerY = Math.Round(p3d.Y, 3);
			} else if (getCorner.Status != PromptStatus.None) {
				return 0;
			}

			if (GBL.MapProject == string.Empty) {
				GBL.MapProject = GBL.PointDiagramsProject;
			}

			// begin and end lie on the horizontal diameter; e.g. location (100,200) with radius 5
			// gives (95,200) and (105,200).
			LanvoVioNet.Point3d begin = new LanvoVioNet.Point3d(GBL.PointLocationX - GBL.PointDiagramsSelectRadius, GBL.PointLocationY, 0);
			LanvoVioNet.Point3d end = new LanvoVioNet.Point3d(GBL.PointLocationX + GBL.PointDiagramsSelectRadius, GBL.PointLocationY, 0);
			// Two arcs of the search radius over that chord, the second running back from end to
			// begin, are merged into one closed circle-shaped polyline.
			Arc upperArc = new Arc(GBL.PointDiagramsSelectRadius, new Line(begin, end));
			Arc lowerArc = new Arc(GBL.PointDiagramsSelectRadius, new Line(end, begin));
			PolyArc pPline = new PolyArc(upperArc);
			pPline.Merge(lowerArc, true);

			string sq_r1 = "Select projekti, snr, xkoord, ykoord, zkoord from sijainti where projekti like '"
				+ wildMarksToOracle(GBL.PointDiagramsProject) + "'";
			string queryArea = general.dbOps.ToSdoRelateString(pPline, 2);
			if (queryArea == string.Empty) {
				return 0;
			}
			sq_r1 = sq_r1 + " and " + queryArea;
			DataTable dataTable = new DataTable();
			try {
				dataTable = general.getDataFromDb.SelectDataTable(sq_r1);
			} catch (Exception e) {
				MessageBox.Show(e.Message + "\n" + e.StackTrace, "Virhe tietokantakyselyssä");
				return 0;
			}
			if (dataTable == null) {
				return 0;
			}
			List<SoundingsRow> soundings = general.dbOps.SoundingsListPoint(dataTable);
			DataDrawHandler ddh = new DataDrawHandler();
			ddh.DrawPointDiagrams(soundings, ref GBL, soptDs);
			return 1;

		}

		/// <summary>
		/// LISP (SolteVelSheets17): lays out sounding sheets starting at a picked corner.
		/// </summary>
		[LispFunction("SolteVelSheets17")]
		public object SoundingsToSheet(ResultBuffer rb) {
			if (!chkDb()) {
				return 0;
			}
			if (projects.Count < 1) {
				GetProjects();
			}
			if (projects.Count < 1) {
				return 0;
			}
			if (GBL.MapProject != string.Empty) {
				GBL.SheetProject = GBL.MapProject;
			}
			SoundingsSheet soundingsSheetDf = new SoundingsSheet(soptDs, projects);
			if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(soundingsSheetDf) != DialogResult.OK) {
				return 0;
			}
			PromptPointResult getCorner = SCad.GetPoint("\nOsoita 1. lomakkeen vasen alakulma ("
														+ GBL.SheetCornerX.ToString("F3", NfiAcad) + ","
														+ GBL.SheetCornerY.ToString("F3", NfiAcad) + "): ",
														new Point3d(GBL.SheetCornerX,
																	GBL.SheetCornerY, 0));

			if (getCorner.Status == PromptStatus.OK) {
				Point3d p3d = getCorner.Value;
				GBL.SheetCornerX = Math.Round(p3d.X, 3);
				GBL.SheetCornerY = Math.Round(p3d.Y, 3);
			} else if (getCorner.Status != PromptStatus.None) {
				return 0;
			}
			if (GBL.MapProject == string.Empty) {
				GBL.MapProject = GBL.SheetProject;
			}
			List<SoundingsRow> soundings = new List<SoundingsRow>();
			// Method 1 queries the rows inside the sheet area polyline; any other method uses the
			// rows the dialog stored in GBL.SheetSoundingsRows and returns 0 if there are none.
			if (GBL.SheetMethod == 1) {
				string sq_r1 = "Select projekti, snr, xkoord, ykoord, zkoord from sijainti where projekti like '"
					+ wildMarksToOracle(GBL.SheetProject) + "'";

				string queryArea = general.dbOps.ToSdoRelateString(GBL.SheetPolyArc, 2);
				if (queryArea == string.Empty) {
					return 0;
				}
				sq_r1 += " and " + queryArea;

				DataTable dataTable = new DataTable();
				try {
					dataTable = general.getDataFromDb.SelectDataTable(sq_r1);
				} catch (Exception e) {
					MessageBox.Show(e.Message + "\n" + e.StackTrace, "Virhe tietokantakyselyssä");
					return 0;
				}
				if (dataTable == null) {
					return 0;
				}
				soundings = general.dbOps.SoundingsListMap(dataTable);
			} else {
				if (GBL.SheetSoundingsRows.Count < 1) {
					return 0;
				}
				soundings = GBL.SheetSoundingsRows;
			}
			if (soundings.Count > 0) {
				// Sheets are laid out in sounding number order.
				SnrSorterClass snrOrder = new SnrSorterClass();
				soundings.Sort(snrOrder);
				SCad.SheetActions(soundings, ref GBL, soptDs);
				SCad.aci.Utility.Redraw();
			}
			return 1;
		}

		/// <summary>
		/// Builds the rectangle around one cross-section line using the backward and forward widths
		/// from the settings, queries the rows inside it and draws them with the item's properties;
		/// it returns false when the area, the query or the result is missing.
		/// </summary>
		private bool FetchAndDrawCrossSectionSoundings(Point3d p1, Point3d p2, double yr,
														object paalu, CrossSectionProperties csp,
														string connectstring, string kairproj,
														NpSOptionsDs soptDs) {

			PolyArc CrossSectionPolyArc = QueryCSArea(new LanvoVioNet.Point3d(p1.X, p1.Y, 0), new LanvoVioNet.Point3d(p2.X, p2.Y, 0),
				soptDs.CrossSection[0].Backward, soptDs.CrossSection[0].Forward);
			
			string sq_r1 = "Select projekti, snr, xkoord, ykoord, zkoord from sijainti where projekti like '"
				+ wildMarksToOracle(GBL.CrossSectionProject) + "' and ";
			string queryArea = general.dbOps.ToSdoRelateString(CrossSectionPolyArc, 2);
			if (queryArea == string.Empty) {
				return false;
			}
			sq_r1 += queryArea;
			DataTable dataTable = new DataTable();
			try {
				dataTable = general.getDataFromDb.SelectDataTable(sq_r1);
			} catch (Exception e) {
				MessageBox.Show(e.Message + "\n" + e.StackTrace, "Virhe tietokantakyselyssä");
				return false;
			}
			if (dataTable == null) {
				return false;
			}

			List<SoundingsRow> soundings = general.dbOps.SoundingsListCS(dataTable, new LanvoVioNet.Point3d(p1.X, p1.Y, 0), new LanvoVioNet.Point3d(p2.X, p2.Y, 0));
			// The station is passed on only when LISP supplied a double; any other value, such as
			// nil, becomes null.
			double? dpaalu = null;
			if (paalu is double) {
				dpaalu = (double)paalu;
			}
			DataDrawHandler ddh = new DataDrawHandler();
			ddh.DrawCrossSectionDiagrams(soundings, ref GBL, csp, soptDs, dpaalu);
			return true;
		}

		/// <summary>
		/// Builds a simplified band: curved paths are split into pieces of half the step, both
		/// sides are offset outward by an extra step, and then they are thinned with a tolerance of
		/// three quarters of the step. Example: step 2 splits at 1, widens each side by 2 and
		/// simplifies with 1.5.
		/// </summary>
		private PolyArc QueryPLAreaSimplified(PolyArc parc, double left, double right, bool draw, double step) {

			double GlobalEps = 1.0e+3;

			PolyArc LeftPolyLine = new PolyArc();
			PolyArc RightPolyLine = new PolyArc();
			if (parc.HasCurves) {
				PolyLine parc2 = parc.Split(step / 2, false);
				PolyLine leftpl = parc2.Offset(left + step);
				PolyLine rightpl = parc2.Offset(-right - step);
				leftpl.Simplify(step * (3.0 / 4.0), GlobalEps);
				rightpl.Simplify(step * (3.0 / 4.0), GlobalEps);
				LeftPolyLine = new PolyArc(leftpl);
				RightPolyLine = new PolyArc(rightpl);
			} else {
				PolyLine parc2 = new PolyLine();
				for (int i = 0; i < parc.Count; i++) {
					parc2.Append(parc.get_VertexAt(i));
				}
				PolyLine leftpl = parc2.Offset(left + step);
				PolyLine rightpl = parc2.Offset(-right - step);
				leftpl.Simplify(step * (3.0 / 4.0), GlobalEps);
				rightpl.Simplify(step * (3.0 / 4.0), GlobalEps);
				LeftPolyLine = new PolyArc(leftpl);
				RightPolyLine = new PolyArc(rightpl);
			}
			// The right side is reversed so that, merged after the left side, it walks around the
			// band in one direction.
			RightPolyLine.Reverse();
			LeftPolyLine.Merge(RightPolyLine, false);
			LeftPolyLine.MakeClosed();

			if (draw) { SCad.aci.Renderer.Draw(LeftPolyLine, new RenderSettings()); SCad.aci.Utility.Redraw(); }
			return LeftPolyLine;
		}

		// This is utilised to check that no arc radius is smaller than the offset distance
		private bool chkPolyArcRadius(PolyArc parc, double left, double right, bool draw) {

			try {
				for (int i = 0; i < parc.Count; i++) {
					double bulge = parc.BulgeAt((uint)i);
					// A negative bulge turns clockwise, so the circle centre lies to the right and
					// the right offset is the one that would shrink the arc; a positive bulge is
					// checked against the left offset. Example: right offset 10 with a clockwise
					// arc of radius 10 or less returns false.
					if (Math.Abs(bulge) > 1e-5) {
						Arc arkki = parc.ArcAt((uint)i);
						double Rad = arkki.Radius;
						if (bulge < 0) {
							if (Rad <= right) {
								vid.WriteMessage("\nOffset oikealle = " + right.ToString("F2", NfiAcad) + " metriä, kaaren säde oikealle = " + Rad.ToString("F3", NfiAcad) + "\nsiksi suorakulmiohaku tietokannasta.");
								return false;
							}
						} else {
							if (Rad <= left) {
								vid.WriteMessage("\nOffset vasemmalle = " + left.ToString("F2", NfiAcad) + " metriä, kaaren säde vasemmalle = " + Rad.ToString("F3", NfiAcad) + "\nsiksi suorakulmiohaku tietokannasta.");
								return false;
							}
						}
					}
				}
			} catch (Exception e) {
				// Any exception is reported and treated as a failed check, so the caller falls
				// back to the rectangle.
				MessageBox.Show(e.Message + "\n" + e.StackTrace, "Odottamaton virhe");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Offsets the path to the left by left and to the right by right (as a negative offset),
		/// reverses the right side and joins both into one closed band polygon around the path.
		/// </summary>
		private PolyArc QueryPLArea(PolyArc parc, double left, double right, bool draw) {
			PolyArc LeftPolyLine = new PolyArc();
			PolyArc RightPolyLine = new PolyArc();
			LeftPolyLine = parc.Offset(left);
			RightPolyLine = parc.Offset(-right);
			RightPolyLine.Reverse();
			LeftPolyLine.Merge(RightPolyLine, false);
			LeftPolyLine.MakeClosed();
			return LeftPolyLine;
		}

		/// <summary>
		/// Returns a closed rectangle along p1 to p2; each corner is built from an end point, a
		/// width and one of the two perpendicular angles, backward at the line angle minus π/2 and
		/// forward at plus π/2.
		/// </summary>
		private PolyArc QueryCSArea(LanvoVioNet.Point3d p1, LanvoVioNet.Point3d p2, double backward, double forward) {
			double ang = p1.Angle(p2);
			double aininv = ang - (0.5 * Math.PI);
			double aPlus = ang + (0.5 * Math.PI);
			PolyLine offS = new PolyLine();

			offS.Append(new LanvoVioNet.Point3d(p1, backward, aininv, 0));
			offS.Append(new LanvoVioNet.Point3d(p2, backward, aininv, 0));
			offS.Append(new LanvoVioNet.Point3d(p2, forward, aPlus, 0));
			offS.Append(new LanvoVioNet.Point3d(p1, forward, aPlus, 0));
			offS.Append(new LanvoVioNet.Point3d(p1, backward, aininv, 0));
			// palataan lähtöpisteeseen
			PolyArc square = new PolyArc(offS);
			return square;
		}

		/// <summary>
		/// Builds a closed axis-parallel rectangle from two opposite corners with Z set to 0; the
		/// corners do not need to be ordered.
		/// </summary>
		private PolyArc QueryMapArea(LanvoVioNet.Point3d p1, LanvoVioNet.Point3d p2) {
			// create from corners a rectangular area for map query 
			PolyArc square = new PolyArc();
			PolyLine offS = new PolyLine();

			offS.Append(new LanvoVioNet.Point3d(p1.X, p1.Y, 0));
			offS.Append(new LanvoVioNet.Point3d(p2.X, p1.Y, 0));
			offS.Append(new LanvoVioNet.Point3d(p2.X, p2.Y, 0));
			offS.Append(new LanvoVioNet.Point3d(p1.X, p2.Y, 0));
			offS.Append(new LanvoVioNet.Point3d(p1.X, p1.Y, 0));
			square = new PolyArc(offS);
			return square;
		}

		/// <summary>
		/// The flag is cleared before the check, so the check is not repeated for this connection
		/// even if it throws.
		/// </summary>
		private void CheckDbVersion() {
			dbVersionNotChecked = false;
			general.dbOps.CheckDataBaseVersion();
		}
		/// <summary>
		/// Loads project ids in id order, then the distinct work values from each soundings table
		/// known for codes 1701 to 1719.
		/// </summary>
		private void GetProjects() {
			projects.Clear();
			DataTable dataTable = new DataTable();
			try {
				dataTable = general.getDataFromDb.SelectDataTable("Select projtunnus from projekti order by projtunnus");
			} catch (Exception e) {
				MessageBox.Show(e.Message + "\n" + e.StackTrace, "Virhe tietokantakyselyssä");
				// On an error, a null table or no rows, the work list stays as it was and projects
				// stays empty, so the calling command returns 0.
				return;
			}
			if (dataTable == null) {
				return;
			}
			if (dataTable.Rows.Count < 1) {
				return;
			}
			for (int i = 0; i < dataTable.Rows.Count; i++) {
				projects.Add(dataTable.Rows[i][0].ToString());
			}

			works.Clear();

			// Codes for which Mining.SoundingsTable returns "Unknown" are skipped; the upper bound
			// 1720 is excluded.
			for (int i1 = 1701; i1 < 1720; i1++) {
				string tab = Mining.SoundingsTable(i1);
				if (tab != "Unknown") {
					// A null result for one table skips only that table; the other tables are
					// still read.
					DataTable tmpTb = general.getDataFromDb.SelectDataTable("Select distinct(lahdetyo) from " + tab + " where lahdetyo is not null");
					if (tmpTb != null) {
						for (int i = 0; i < tmpTb.Rows.Count; i++) {
							string wrk = tmpTb.Rows[i][0].ToString();
							// Values are merged across tables without duplicates and sorted at the
							// end.
							if (!works.Contains(wrk)) {
								works.Add(wrk);
							}
						}
					}
				}
			}
			works.Sort();
		}
		/// <summary>
		/// When the file exists, its contents replace the current ones, and tables left without
		/// rows get one blank row so row 0 can always be read. Otherwise the folder is created if
		/// needed and the current defaults are written out as the new file.
		/// </summary>
		private static void ReadNpSOptions() {
			if (File.Exists(NpSoDirectory.NpSOptionsFile)) {
				soptDs.Clear();
				soptDs.ReadXml(NpSoDirectory.NpSOptionsFile);
				foreach (DataTable dataTable in soptDs.Tables) {
					if (dataTable.Rows.Count < 1) {
						dataTable.Rows.Add(dataTable.NewRow());
					}
				}
			} else {
				if (!Directory.Exists(NpSoDirectory.UserNpSoDir)) {
					Directory.CreateDirectory(NpSoDirectory.UserNpSoDir);
				}
				soptDs.WriteXml(NpSoDirectory.NpSOptionsFile);
			}
		}

		/// <summary>
		/// Writes user selections to settings file.
		/// </summary>
		/// <returns>Integer 1 all allays.</returns>
		[LispFunction("SaveOptions17")]
		public object SaveNpSOptions(ResultBuffer rb) {
			return saveNpSOptions(soptDs);
		}
		/// <summary>
		/// Creates the user settings folder when it is missing, then overwrites the settings file;
		/// it always returns 1.
		/// </summary>
		public static int saveNpSOptions(NpSOptionsDs soptDs) {
			if (!Directory.Exists(NpSoDirectory.UserNpSoDir)) {
				Directory.CreateDirectory(NpSoDirectory.UserNpSoDir);
			}
			soptDs.WriteXml(NpSoDirectory.NpSOptionsFile);
			return 1;
		}

		/// <summary>
		/// LISP (SolteVelEraseSoundings17): lets the user select drawn soundings on layers matching
		/// G017* and erases them.
		/// </summary>
		[LispFunction("SolteVelEraseSoundings17")]
		public object SoundingsEraseSoundings(ResultBuffer rb) {
			List<string[]> _list = SCad.GetLaProSnrSymid("Valitse kuvasta poistettavat tutkimukset: ", "G017*");
			SCad.EraseLaProSnrSymid(_list);
			SCad.aci.Utility.Redraw();
			return 1;
		}
		/// <summary>
		/// LISP: selects soundings on layers matching G017, then 0, 1, 2 or 5, then any one
		/// character, then X, and passes them to ChLayerToSoIdSnr.
		/// </summary>
		[LispFunction("SolteVelChLayerToSoIdSnr17")]
		public object SoundingsChLayerToSoIdSnr(ResultBuffer rb) {
			List<string[]> _list = SCad.GetLaProSnrSymid("Valitse kuvasta tutkimukset (PT + SNR) -tasomuunnokseen: ", "G017[0125]?X");
			SCad.ChLayerToSoIdSnr(_list);
			SCad.aci.Utility.Redraw();
			return 1;
		}

		/// <summary>
		/// Draws the polyline path temporarily only to get an AutoCAD object id. It passes that id,
		/// the scale corner, the lower elevation and the scales to the LISP function
		/// vidpr_arx2lsp_mm, then erases the temporary entity.
		/// </summary>
		public void SoundingsPlineInterpolate() {
			GARNOTRO.Base.Drawing.ObjectId plineExample = SCad.aci.Renderer.Draw(GBL.PlineDiagramsParc, new RenderSettings());
			AutocadObjectId plineExample0 = plineExample as AutocadObjectId;
			// This  is for TIN-Interpolatio, which is only intended to be used "SoundingsParameters" - dialog.
			int qint = 0;
			ResultBuffer nrb = new ResultBuffer(new TypedValue[]{
										new TypedValue((int)LispDataType.Text, "vidpr_arx2lsp_mm"),
										new TypedValue((int)LispDataType.ListBegin),
										new TypedValue((int)LispDataType.Int16, 2),
										new TypedValue((int)LispDataType.Int16, 1),
										new TypedValue((int)LispDataType.ObjectId, plineExample0.AcadObjId),
										new TypedValue((int)LispDataType.Point3d, new Point3d(GBL.PlineDiagramsCornerX, GBL.PlineDiagramsCornerY, 0d)),
										new TypedValue((int)LispDataType.Double, GBL.PlineDiagramsLowerElevation),
										new TypedValue((int)LispDataType.Double, GBL.PlineDiagramsScaleX),
										new TypedValue((int)LispDataType.Double, GBL.PlineDiagramsScaleY),
										new TypedValue((int)LispDataType.ListEnd) // endlist.  
									});
			// InvokeLisp reports the prompt status through qint.
			ResultBuffer result = VID.InvokeLisp(nrb, ref qint);
			// The returned buffer is disposed only when the call reports OK and returned
			// something; the temporary entity is erased in either case.
			if ((qint == (int)PromptStatus.OK) && (result != null)) {
				result.Dispose();
			}
			SCad.aci.Utility.EraseEntity(plineExample);
		}

		/// <summary>
		/// Same as SoundingsPlineInterpolate, but for the straight section line, which is first
		/// wrapped into a two-vertex polyline.
		/// </summary>
		public void SoundingsLineInterpolate() {
			PolyLine plinInput = new PolyLine();
			plinInput.Append(GBL.LineDiagramsSectionLine.Point1);
			plinInput.Append(GBL.LineDiagramsSectionLine.Point2);
			PolyArc pp = new PolyArc(plinInput);
			GARNOTRO.Base.Drawing.ObjectId plineExample = SCad.aci.Renderer.Draw(pp, new RenderSettings());
			AutocadObjectId plineExample0 = plineExample as AutocadObjectId;
			// This  is for TIN-Interpolatio, which is only intended to be used "SoundingsParameters" - dialog.
			int qint = 0;
			ResultBuffer nrb = new ResultBuffer(new TypedValue[]{
										new TypedValue((int)LispDataType.Text, "vidpr_arx2lsp_mm"),
										new TypedValue((int)LispDataType.ListBegin),
										new TypedValue((int)LispDataType.Int16, 2),
										new TypedValue((int)LispDataType.Int16, 1),
										new TypedValue((int)LispDataType.ObjectId, plineExample0.AcadObjId),
										new TypedValue((int)LispDataType.Point3d, new Point3d(GBL.LineDiagramsCornerX, GBL.LineDiagramsCornerY, 0d)),
										new TypedValue((int)LispDataType.Double, GBL.LineDiagramsLowerElevation),
										new TypedValue((int)LispDataType.Double, GBL.LineDiagramsScaleX),
										new TypedValue((int)LispDataType.Double, GBL.LineDiagramsScaleY),
										new TypedValue((int)LispDataType.ListEnd) // endlist.  
									});
			ResultBuffer result = VID.InvokeLisp(nrb, ref qint);
			if ((qint == (int)PromptStatus.OK) && (result != null)) {
				result.Dispose();
			}
			SCad.aci.Utility.EraseEntity(plineExample);
		}

		/// <summary>
		/// An implementation of AutoLISP function  
		/// <B>(Int2HexaString  integer-value)</B>
		/// </summary>
		/// <remarks>
		/// Method is utilized to create a text strings such as "^C^CVID_FIN_VP"
		/// by creating a hexadecimal presentation of given(integer) value.
		/// Lisp method can be extended to use in other environments if necessary to
		/// do so. At the moment <B>Int2HexaString(7)</B> returns an univocal string "7".
		/// </remarks>
		/// <param name="rb">An integer value.</param>
		/// <returns>A lower cased string value of an integer(int) value.</returns>>
		[LispFunction("Int2HexaString17")]
		public object Int2hexastring(ResultBuffer rb) {
			// Only the first value is read, and its text is parsed as an integer, so an empty
			// buffer or a non-numeric value throws.
			ResultBufferEnumerator limpb = rb.GetEnumerator();
			limpb.MoveNext();
			TypedValue tv = limpb.Current;
			int qint = Int32.Parse(tv.Value.ToString());
			// Format x gives lowercase hex without a prefix: 255 gives "ff" and 7 gives "7".
			string temporaryString = string.Format("{0:x}", qint);
			return temporaryString;
		}
		/// <summary>
		/// An implementation of AutoLISP function  
		/// <B>(Set_drawQueryArea_on)</B>
		/// </summary>
		/// <remarks>
		/// Method is utilized to switch ON the drawing of QueryArea polylines.
		/// </remarks>
		/// <param name="rb">Not used.</param>
		/// <returns>A dot string.</returns>>
		[LispFunction("Set_drawQueryArea_on17")]
		public object Set_drawQueryArea_on(ResultBuffer rb) {
			// Sets the shared static flag, so query areas are drawn in every later command until
			// the flag is switched off.
			drawQueryArea = true; vid.WriteMessage("\nKyselyalueen piirto asetettu"); return ".";
		}
		/// <summary>
		/// An implementation of AutoLISP function  
		/// <B>(Set_drawQueryArea_off)</B>
		/// </summary>
		/// <remarks>
		/// Method is utilized to switch OFF the drawing of QueryArea polylines.
		/// </remarks>
		/// <param name="rb">Not used.</param>
		/// <returns>A dot string.</returns>>
		[LispFunction("Set_drawQueryArea_off17")]
		public object Set_drawQueryArea_off(ResultBuffer rb) {
			drawQueryArea = false; vid.WriteMessage("\nKyselyalueen piirto poistettu"); return ".";
		}
		/// <summary>
		/// An implementation of AutoLISP function  
		/// <B>(Set_Pline2QueryArea_on)</B>
		/// </summary>
		/// <remarks>
		/// Method is utilized to switch ON the conversion of parameter input
		/// polylines to smaller rectangular diagrams(2 corner points only!)
		/// </remarks>
		/// <param name="rb">Not used.</param>
		/// <returns>A message describing the new setting.</returns>>
		[LispFunction("Set_Pline2QueryArea_on17")]
		public object Set_Pline2QueryArea_on(ResultBuffer rb) {
			// Unlike drawQueryArea, this flag is an instance field.
			Pline2QueryArea = true; return "Murtoviivan hakualue suorakulmiona.";
		}
		/// <summary>
		/// An implementation of AutoLISP function  
		/// <B>(Set_Pline2QueryArea_off)</B>
		/// </summary>
		/// <remarks>
		/// Method is utilized to switch OFF the conversion of parameter input
		/// polylines to smaller rectangular diagrams(2 corner points only!)
		/// </remarks>
		/// <param name="rb">Not used.</param>
		/// <returns>A message describing the new setting.</returns>>
		[LispFunction("Set_Pline2QueryArea_off17")]
		public object Set_Pline2QueryArea_off(ResultBuffer rb) {
			Pline2QueryArea = false; return "Murtoviivan hakualue tavanomaisena.";
		}
		/// <summary>
		/// An implementation of AutoLISP function  
		/// <B>(SetMaxArguments 300)</B>
		/// </summary>
		/// <remarks>
		/// A maximum numbered string lists are created to pass over coordinatelist
		/// inside Oracle XMLdb. Same as max string list length to make a boundary query
		/// between a random polygon and each of selected points.The SDO_relate query can
		/// include upto 1000 parameters for a complex query in a database. In some cases this
		/// may not be enough as for instance in profiledagrams. This gives
		/// a possiblity to set a maximum value for example 899 in an SDO_Relate function call
		/// to be utilized. All smaller than100 or greater than 999 parameter numbers are set to
		/// min/max values allowed.
		/// </remarks>
		/// <param name="rb">An integer value.</param>
		/// <returns>A dot string.</returns>>
		[LispFunction("SetMaxArguments17")]
		public object SetMaxArguments(ResultBuffer rb) {
			ResultBufferEnumerator limpb = rb.GetEnumerator();
			limpb.MoveNext();
			TypedValue tv = limpb.Current;
			// Only a 16-bit integer is accepted; any other type leaves the current limit
			// unchanged.
			if (tv.TypeCode != (int)LispDataType.Int16) {
				vid.WriteMessage("\nPametrin on oltava kokonaisluku");
				return ".";
			}
			int qint = Int32.Parse(tv.Value.ToString());
			// The value is clamped to 100..999, e.g. 50 becomes 100 and 1500 becomes 999.
			if (qint > 999) { qint = 999; }
			if (qint < 100) { qint = 100; }
			general.dbOps.SdoRelateArguments = qint;
			vid.WriteMessage("\nArgumenttien maksimilukumäärä aluehaussa on " + qint.ToString());
			return ".";
		}

		/// <summary>
		/// LISP (MyTest17): calls vidpr_arx2lsp_mm with the first passed object id and fixed
		/// corner, elevation and scales of 100; it returns 1 only when the call reports OK with a
		/// result.
		/// </summary>
		[LispFunction("MyTest17")]
		public object mytest(ResultBuffer rb) {
			ArrayList lineitems = vid.listToArrayList(rb);
			ArrayList hParams = (ArrayList)lineitems[0];
			ObjectId hgeom = (ObjectId)hParams[0];
			if (hgeom.IsNull || !hgeom.IsValid || hgeom.IsErased || hgeom.IsEffectivelyErased) {
				MessageBox.Show("Horizontal geometry is missing.");
				return 0;
			}
			int qint = 0;
			ResultBuffer nrb = new ResultBuffer(new TypedValue[]{
										new TypedValue((int)LispDataType.Text, "vidpr_arx2lsp_mm"),
										new TypedValue((int)LispDataType.ListBegin),
										new TypedValue((int)LispDataType.Int16, 2),
										new TypedValue((int)LispDataType.Int16, 1),
										new TypedValue((int)LispDataType.ObjectId, hgeom),
										new TypedValue((int)LispDataType.Point3d, new Point3d(100.0,100.0,0.0)),
										new TypedValue((int)LispDataType.Double, 100.0),
										new TypedValue((int)LispDataType.Double, 100),
										new TypedValue((int)LispDataType.Double, 100),
										new TypedValue((int)LispDataType.ListEnd) // endlist.  
									});
			ResultBuffer result = VID.InvokeLisp(nrb, ref qint);
			if ((qint == (int)PromptStatus.OK) && (result != null)) {
				result.Dispose();
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// LISP (ctest17): draws three broken lines and a text as given, then 16 rotated copies of
		/// them.
		/// </summary>
		[LispFunction("ctest17")]
		public object ctest(ResultBuffer rb) {
			RenderSettings rs = new RenderSettings();
			GeoImageRotator imageRotator = new GeoImageRotator();
			GeoImageLine gdraw = new GeoImageLine(new LanvoVioNet.Point3d(1, 0, 0), new LanvoVioNet.Point3d(1, -30, 0), "joo", new LineType(LineTypeName.Broken), imageRotator);
			GeoImageLine gdraw2 = new GeoImageLine(new LanvoVioNet.Point3d(1, 0, 0), new LanvoVioNet.Point3d(-1, 0, 0), "joo", new LineType(LineTypeName.Broken), imageRotator);
			GeoImageLine gdraw3 = new GeoImageLine(new LanvoVioNet.Point3d(-1, 0, 0), new LanvoVioNet.Point3d(-1, -30, 0), "joo", new LineType(LineTypeName.Broken), imageRotator);
			GeoImageText gtext1 = new GeoImageText(new LanvoVioNet.Point3d(-1, -30, 0), "joo", "joo", JustifyType.Center, 2.0, imageRotator);
			List<GeomRenderPair> qPair = new List<GeomRenderPair>();
			qPair.Add(new GeomRenderPair(gdraw, rs));
			qPair.Add(new GeomRenderPair(gdraw2, rs));
			qPair.Add(new GeomRenderPair(gdraw3, rs));
			qPair.Add(new GeomRenderPair(gtext1, rs));
			for (int x = 0; x < 1; x++) {
				for (int y = 0; y < 16; y++) {
					double longit = 1.4137166941154071;
					// π/200 converts gon to radians. y steps by 25 gon, so the angle falls from 2π
					// at y=0 to π/8 at y=15.
					double anga = Math.PI / 200 * (400 - y * 25);
					double finalAnga;
					// Angles of π or more are shifted down by π, so 2π becomes π, while 3π/4 at
					// y=10 stays as it is.
					if (anga < Math.PI){
						finalAnga = anga;
					}
					else{
						finalAnga = -Math.PI+anga;
					}
					
					imageRotator.RotateOrder = GeoImageRotator.RotateOrders.XYZC;
					imageRotator.RotateVectorRadians = new LanvoVioNet.Point3d(longit,-finalAnga,0);
					imageRotator.RotateCustomUnitVector = new LanvoVioNet.Point3d(0, 1, 0);
					imageRotator.RotateCustomRadians = anga;
					// Each pass adds copies made under the rotator's current settings after the
					// four originals.
					qPair.Add(new GeomRenderPair((GeoImageLine)gdraw.GetTranslation(), rs));
					qPair.Add(new GeomRenderPair((GeoImageLine)gdraw2.GetTranslation(), rs));
					qPair.Add(new GeomRenderPair((GeoImageLine)gdraw3.GetTranslation(), rs));
					qPair.Add(new GeomRenderPair((GeoImageText)gtext1.GetTranslation(), rs));
				}
			}
			SCad.aci.Renderer.Draw(qPair);
			return 0;
		}
		#endregion

		/// <summary>
		/// Orders rows by SymId, used for drawing map symbols.
		/// </summary>
		public class SymidSorterClass : IComparer<SoundingsRow> {
			public int Compare(SoundingsRow x, SoundingsRow y) {
				return x.SymId.CompareTo(y.SymId);
			}
		}

		/// <summary>
		/// Orders rows by Snr, used for sheet output.
		/// </summary>
		public class SnrSorterClass : IComparer<SoundingsRow> {
			public int Compare(SoundingsRow x, SoundingsRow y) {
				return x.Snr.CompareTo(y.Snr);
			}
		}
	}
}

/*
 * Reads sounding symbols that carry "SolteVel" xdata out of the active AutoCAD drawing, looks up
 * their records in the database, and draws report sheets from them, or erases or relayers the
 * symbols. The selection methods collect distinct project, SNR and type keys from symbol xdata.
 * SelectSoundings turns those keys into SoundingsRow objects with coordinates. SheetActions groups
 * the rows by point and draws front pages, analysis back pages or ground water level graphs. Each
 * sheet frame gets a numbered xdata tag from a counter kept on the instance. The erase and relayer
 * methods take the same keys and search the drawing again for entities whose xdata matches them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using GARNOTRO.Base;
using GARNOTRO.Base.Drawing;
using GARNOTRO.Base.Drawing.AutocadSpecific;
using LanvoVioNet;
using Cyvovo.Beldalio.SolteVel.Common;
using Point3d = LanvoVioNet.Point3d;
using Line = LanvoVioNet.Line;
using Arc = LanvoVioNet.Arc;
using ObjectId = GARNOTRO.Base.Drawing.ObjectId;
using SelectionFilter = GARNOTRO.Base.Drawing.SelectionFilter;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;
using Text = GARNOTRO.Base.Drawing.Entity.Text;

namespace Cyvovo.Beldalio.SolteVel
{
    /// <summary>
    /// Most helpers reach the drawing through the shared Soundings.SCad instance. The sheet drawing
    /// code uses this instance's own aci field.
    /// </summary>
    public class NpSCad
    {
        /// <summary>
        /// Interface used by SheetActions and the frame helper to insert blocks, draw entities and
        /// redraw.
        /// </summary>
        public AutocadInterface aci; //GARNOTRO.Base
        /// <summary>
        /// Default render settings created by the constructor. RS() and the drawing code build
        /// their own settings objects instead of changing this one.
        /// </summary>
        public RenderSettings rs;

		/// <summary>
		/// Counter for frame ids. drawNpMultiPlotFrame increments it before each use, so ids start
		/// at 1. Nothing here resets it, so ids keep rising across SheetActions calls on the same
		/// instance.
		/// </summary>
		int sheetNo = 0;

		//add SO_ stuff
		Dictionary<string, string> SoNroLaji = new Dictionary<string, string>();

		//sounding termination types
		public string[] terminationText = { "", "Määräsyvyys", "Tiivis maakerros", "Kivi tai lohkare",
			"Kivi, lohkare tai kallio", "Kallio", "Varmistettu kallio", "Tanko juuttui kiviin", "", "Koekuopalla varmistettu kallio" };

		public NpSCad()
        {
            aci = new AutocadInterface();
            rs = new RenderSettings();
        }

        //From DrawingReferencesGARNOTRO
        //PUBLIC
        ///<summary>Returns the value of the given system variable as a string</summary>
        ///<param name="variable">Name of the variable</param>
        public static string AcadStringVariable(string variable)
        {
            // gtype is passed by reference to the lookup and is not read afterwards.
            int gtype = 0;
            string s = string.Empty;
            ResultBuffer resBuffer = VID.AcadGetSym(variable, ref gtype);
            if (resBuffer != null)
            {
                ResultBufferEnumerator e = resBuffer.GetEnumerator();
                if (e.MoveNext())
                {
                    TypedValue val = e.Current;
                    // Only a first value of text type is returned. A numeric variable, or a lookup
                    // that returns no buffer, gives an empty string.
                    if (val.TypeCode == (short)LispDataType.Text)
                        s = (string)val.Value;
                }
            }
            return s;
        }

        /// <summary>
        /// Returns a new settings object with only the layer set. It is independent of the rs
        /// field.
        /// </summary>
        public RenderSettings RS(string layer)
        {
            RenderSettings rs = new RenderSettings();
            rs.Layer = layer;
            return rs;
        }

        /// <summary>
        /// Asks the user to pick an entity, then converts the picked object with the PolyArc
        /// preference. The `as` cast gives null when the result is not a PolyArc.
        /// </summary>
        public PolyArc GetPolyArc(string prompt, out Point3d pt)
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // Start the selection from the user
            PromptEntityOptions peo = new PromptEntityOptions(prompt);
            peo.AllowNone = true;
            PromptEntityResult peres = ed.GetEntity(prompt);
            // pt is set to the origin before the status check, so a cancelled pick returns null
            // with pt at (0,0,0) rather than leaving it unassigned.
            pt = new Point3d(0, 0, 0);
            if (peres.Status != PromptStatus.OK)
                return null;

            // The Z of the pick point is dropped, so the returned point always lies in the XY
            // plane.
            pt = new Point3d(peres.PickedPoint.X, peres.PickedPoint.Y, 0);
            PolyArc pa = Soundings.SCad.aci.Utility.GetObjectFromId(new AutocadObjectId(peres.ObjectId),
                                                     PolyLineConvPreference.PolyArc) as PolyArc;
            return pa;
        }

        /// <summary>
        /// Returns the raw prompt result. Callers must check Status before they use ObjectId or
        /// PickedPoint.
        /// </summary>
        public PromptEntityResult GetEntity(string prompt)
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // Start the selection from the user
            PromptEntityOptions peo = new PromptEntityOptions(prompt);
            peo.AllowNone = true;
            PromptEntityResult peres = ed.GetEntity(prompt);

            return peres;
        }

        /// <summary>
        /// Thin pass-through to the active document's editor. The options, including keywords and
        /// base point, come entirely from the caller.
        /// </summary>
        public PromptPointResult GetPoint(PromptPointOptions ptopts)
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // Start the selection from the user
            return ed.GetPoint(ptopts);
        }

        /// <summary>
        /// With UseBasePoint set, the editor draws a rubber-band line from basepoint. AllowNone
        /// lets the user press Enter, which returns PromptStatus.None instead of a point.
        /// </summary>
        public PromptPointResult GetPoint(string prompt, Autodesk.AutoCAD.Geometry.Point3d basepoint)
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // Start the selection from the user
            PromptPointOptions ppo = new PromptPointOptions(prompt);
            ppo.UseBasePoint = true;
            ppo.BasePoint = basepoint;           
            ppo.AllowNone = true;

            return ed.GetPoint(ppo);
        }

        /// <summary>
        /// Pass-through for a rectangle-corner prompt. The caller supplies the base corner through
        /// pcopts.
        /// </summary>
        public PromptPointResult GetCorner(PromptCornerOptions pcopts)
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // Start the selection from the user            
            return ed.GetCorner(pcopts);
        }
        
        /// <summary>
        /// Runs one query through Soundings.db. errorText is cleared first, so the message box
        /// shows only the error from this call. When no table comes back, the user sees that
        /// message and null is returned.
        /// </summary>
        private DataTable Select(string query, string connStr)
        {
            ArrayList aloQuery = new ArrayList();
            aloQuery.Add(query);
            Soundings.db.errorText = string.Empty;
            DataSet ds = Soundings.db.ExecuteManyQueries(connStr, aloQuery);
            if (ds.Tables.Count < 1)
            {
                System.Windows.Forms.MessageBox.Show(Soundings.db.errorText);
                return null;
            }
            if (ds == null)
                return null;
            return ds.Tables[0];
        }

		/// <summary>
		/// Doubles single quotes so a value can sit inside a quoted SQL literal, for example a'b
		/// becomes a''b. A null value stays null.
		/// </summary>
		private static string SqlText(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		//SymId

		public List<string []> GetLaProSnrSymid(string prompt, string layer)
		{
			List<ObjectId> objIdList;

			SelectionFilter filter = new SelectionFilter();
			filter.XdataAppNames.Add( "SolteVel" );
			filter.Layers.Add( layer );
			objIdList = Soundings.SCad.aci.Utility.GetFilterSelectionSet( filter,
																		 false,
																		 prompt );

			List<string> ProSnrSymid_string = new List<string>();
			List<string []> ProSnrSymid = new List<string []>();
	
			foreach (ObjectId symId in objIdList)
			{
				RenderSettings rs = Soundings.SCad.aci.Utility.GetRenderSettings(symId);
				List<Xdata> alo = Soundings.SCad.aci.Utility.GetXdataByAppName( "SolteVel", symId );
				
                // Slot order is layer, PROJEKTI, SNR, LAJI. EraseLaProSnrSymid and
                // ChLayerToSoIdSnr read the slots in this order.
                string[] symbol = new string[4];
				symbol[0] = rs.Layer;
				
				for (int i = 0; i < alo.Count; i++)
				{
					if (alo[i].Name == "PROJEKTI")
						symbol[1] = alo[i].Value.ToString();
					else if (alo[i].Name == "SNR")
						symbol[2] = alo[i].Value.ToString();
					else if (alo[i].Name == "LAJI")
						symbol[3] = alo[i].Value.ToString();
				}

				// Dedup key joined with '|', for example layer L, project P1, SNR 12 and LAJI 3
				// give "L|P1|12|3". Null slots concatenate as empty text.
				string combination = symbol[0] + "|" + symbol[1] + "|" + symbol[2] + "|" + symbol[3];

				// The linear Contains check keeps only the first entity for each key. Later
				// duplicates are skipped.
				if ( ! ProSnrSymid_string.Contains( combination ) )
				{
					ProSnrSymid.Add(symbol);
					ProSnrSymid_string.Add(combination);
				}
			}

			return ProSnrSymid;
		}

		/// <summary>
		/// Same selection as GetLaProSnrSymid without the layer slot. The arrays hold PROJEKTI, SNR
		/// and LAJI at indexes 0 to 2, which is the order SelectSoundings parses.
		/// </summary>
		public List<string []> GetProSnrSymid(string prompt, string layer)
		{
			List<ObjectId> objIdList;

			SelectionFilter filter = new SelectionFilter();
			filter.XdataAppNames.Add( "SolteVel" );
			filter.Layers.Add( layer );
			objIdList = Soundings.SCad.aci.Utility.GetFilterSelectionSet( filter,
																		 false,
																		 prompt );

			List<string> ProSnrSymid_string = new List<string>();
			List<string []> ProSnrSymid = new List<string []>();
	
			foreach (ObjectId symId in objIdList)
			{
				RenderSettings rs = Soundings.SCad.aci.Utility.GetRenderSettings(symId);
				List<Xdata> alo = Soundings.SCad.aci.Utility.GetXdataByAppName( "SolteVel", symId );
				
                string[] symbol = new string[3];
				
				for (int i = 0; i < alo.Count; i++)
				{
					if (alo[i].Name == "PROJEKTI")
						symbol[0] = alo[i].Value.ToString();
					else if (alo[i].Name == "SNR")
						symbol[1] = alo[i].Value.ToString();
					else if (alo[i].Name == "LAJI")
						symbol[2] = alo[i].Value.ToString();
				}

				// Key is project, SNR and type joined with '|'. Symbols on different layers with
				// the same three values therefore collapse to one entry.
				string combination = symbol[0] + "|" + symbol[1] + "|" + symbol[2];

				if ( ! ProSnrSymid_string.Contains( combination ) )
				{
					ProSnrSymid.Add(symbol);
					ProSnrSymid_string.Add(combination);
				}
			}

			return ProSnrSymid;
		}
		
		/// <summary>
		/// For each layer, project, SNR and LAJI array, erases every SolteVel entity on that layer
		/// whose three xdata fields all equal the array values.
		/// </summary>
		public void EraseLaProSnrSymid(List<string []> combinations)
			{
			foreach (string[] combination in combinations)
			{
				List<ObjectId> objIdList;

				SelectionFilter filter = new SelectionFilter();
				filter.XdataAppNames.Add( "SolteVel" );
				filter.Layers.Add( combination[0] );
				// Called with true and an empty prompt, unlike the collecting methods, which pass
				// false with the caller's prompt.
				objIdList = Soundings.SCad.aci.Utility.GetFilterSelectionSet( filter,
																			 true,
																			 "" );

				int correct;
			
				foreach (ObjectId symId in objIdList)
				{
					List<Xdata> alo = Soundings.SCad.aci.Utility.GetXdataByAppName( "SolteVel", symId );
					
					// correct counts matching fields. The loop breaks at the first mismatch. For
					// example, matching PROJEKTI and SNR with a different LAJI leaves 2, so the
					// entity is kept.
					correct = 0;

					for (int i = 0; i < alo.Count; i++)
					{
						if (alo[i].Name == "PROJEKTI")
							if (alo[i].Value.ToString() != combination[1])
								break;
							else
								correct++;
                        else if (alo[i].Name == "SNR")
							if (alo[i].Value.ToString() != combination[2])
								break;
							else
								correct++;
						else if (alo[i].Name == "LAJI")
							if (alo[i].Value.ToString() != combination[3])
								break;
							else
								correct++;
					}
				
					if (correct == 3)
						Soundings.SCad.aci.Utility.EraseEntity(symId);
                }
			}

		}

		/// <summary>
		/// Reloads the cache from SO_SYMBOL. Dictionary.Add throws ArgumentException if one
		/// symbol_name comes back twice with different types. Substring(0, 2) throws if a
		/// symbol_type has fewer than two characters.
		/// </summary>
		private void doSoNroLaji()
		{
		SoNroLaji.Clear();

		DataSet ds = general.getDataFromDb.Select( "Select distinct(symbol_name), symbol_type from SO_SYMBOL", "NAMES" );
		DataTable dt = ds.Tables[ "NAMES" ];

		for ( int i = 0; i < dt.Rows.Count; i++ )
			SoNroLaji.Add( dt.Rows[ i ][ 0 ].ToString(), dt.Rows[ i ][ 1 ].ToString().Substring( 0, 2 ) );
		}
	
		/// <summary>
		/// For each layer, project, SNR and LAJI array, looks up an id column value in SO_WLOCATION
		/// and moves the matching symbols to a new layer named from it.
		/// </summary>
		public void ChLayerToSoIdSnr(List<string []> combinations)
			{

			// Lazy load. If SO_SYMBOL returns no rows, the cache stays empty and is queried again
			// on the next call.
			if ( SoNroLaji.Count < 1 )
				doSoNroLaji();

			foreach (string[] combination in combinations)
			{
				// The LAJI value selects the column name to read. A LAJI value missing from the
				// cache throws KeyNotFoundException.
				string name = SoNroLaji[ combination[ 3 ] ];

				long snr;
				// A non-numeric SNR skips the combination, because the SNR is written into the SQL
				// as a number.
				if ( !long.TryParse( combination[ 2 ], out snr ) )
					continue;

				DataTable dt = general.getDataFromDb.SelectDataTable( "Select "
					+ name
					+ " from SO_WLOCATION where PROJEKTI = '"
					+ SqlText( combination[ 1 ] )
					+ "' and SNR = "
					+ snr.ToString() );

				// When SO_WLOCATION has no row for the project and SNR, nothing is relayered for
				// this combination.
				if ( dt.Rows.Count >= 1 )
				{
					string soid = dt.Rows[ 0 ][ 0 ].ToString();

					// New layer is the old layer name, the looked-up id, "$" and the SNR. For
					// example, layer X, id 77 and SNR 12 give X77$12.
					string new_layer = combination[ 0 ] + soid + "$" + combination[ 2 ];

					List<ObjectId> objIdList;

					SelectionFilter filter = new SelectionFilter();
					filter.XdataAppNames.Add( "SolteVel" );
					filter.Layers.Add( combination[ 0 ] );
					objIdList = Soundings.SCad.aci.Utility.GetFilterSelectionSet( filter,
																				   true,
																				   "" );

				int correct;
			
					foreach (ObjectId symId in objIdList)
					{
						List<Xdata> alo = Soundings.SCad.aci.Utility.GetXdataByAppName( "SolteVel", symId );

						correct = 0;

						for (int i = 0; i < alo.Count; i++)
						{
							if (alo[i].Name == "PROJEKTI")
								if (alo[i].Value.ToString() != combination[1])
									break;
								else
									correct++;
                            else if (alo[i].Name == "SNR")
                                if ( alo[i].Value.ToString() != combination[2] )
									break;
								else
									correct++;
							else if (alo[i].Name == "LAJI")
								if ( alo[i].Value.ToString() != combination[3] )
									break;
								else
									correct++;
						}
				
						// Only entities whose PROJEKTI, SNR and LAJI all matched are moved.
						// Matching follows the same rule as EraseLaProSnrSymid.
						if (correct == 3)
							ChLayer(symId, new_layer);
					}

				}

			}
		}
	
		/// <summary>
		/// Ids that are not AutocadObjectId are ignored. Otherwise the entity is opened for write
		/// and moved to the layer inside one committed transaction.
		/// </summary>
		private void ChLayer(ObjectId objId, string layer)
		{

			AutocadObjectId acadObjId = objId as AutocadObjectId;
			if (acadObjId == null)
				return;

			using ( TransactionHelper tr = new TransactionHelper() )
			{
				Entity ent = tr.CurTransaction.GetObject(acadObjId.AcadObjId,
														 OpenMode.ForWrite) as Entity;
				string oldLayer = ent.Layer;
            
				// The layer must exist before Entity.Layer is assigned, because AutoCAD rejects an
				// unknown layer name. It is created in the same transaction, with the entity's
				// current color.
				CreateLayer(layer,
							ent.Color,
							tr.CurTransaction);
			
				ent.Layer = layer;
				tr.Commit();
			}
		}

		/// <summary>
		/// Creates the layer only when the table lacks it. An existing layer keeps its own color.
		/// The table is opened for read first and upgraded only when a record is added.
		/// </summary>
		private void CreateLayer(string layer,
								 Color c,
								 Transaction tr)
		{
			Document Document = Application.DocumentManager.MdiActiveDocument;
			LayerTable lt = tr.GetObject(Document.Database.LayerTableId,
										 OpenMode.ForRead) as LayerTable;
			if (lt.Has(layer))
				return;

			lt.UpgradeOpen();
			LayerTableRecord ltr = new LayerTableRecord();
			ltr.Name = layer;
			ltr.Color = c;
			lt.Add(ltr);
			// The new record must be registered with the transaction so it is committed, or
			// discarded together with the caller's changes.
			tr.AddNewlyCreatedDBObject(ltr, true);
		}

		/// <summary>
		/// Maps the sample column index 0 to 4 of an analysis page to a linetype name. Each grading
		/// curve and its legend line on a page then differ in style. Any other index falls back to
		/// CONTINUOUS.
		/// </summary>
		private string GetSheetViaLineType(int i)
		{
			switch (i)
			{
				case 0:
					return "CONTINUOUS";

				case 1:
					return "VIA2";

				case 2:
					return "VIA10";

				case 3:
					return "VIA27";

				case 4:
					return "VIA14";

				default:
					return "CONTINUOUS";
			}
		}

		/// <summary>
		/// Parses fixed positions of a DD.MM.YYYY string: characters 0-1 give the day, 3-4 the
		/// month and 6-9 the year. The sentinel 00.00.0000 would throw in the DateTime constructor,
		/// so callers filter it out first.
		/// </summary>
		private DateTime TimeString2Date(string date)
        {
            int day   = int.Parse(date.Substring(0, 2));
            int month = int.Parse(date.Substring(3, 2));
            int year  = int.Parse(date.Substring(6, 4));

            return new DateTime(year, month, day);
        }
    
		/// <summary>
		///  Creates the Booklet
		/// </summary>
		/// <param name="soundingsRows"></param>
		/// <param name="GBL"></param>
		/// <param name="soptDs"></param>
		public void SheetActions(List<SoundingsRow> soundingsRows,
								 ref Globals GBL,
								 NpSOptionsDs soptDs)
		{
			// Passed by reference into the start-depth lookup and shared by every row of every
			// group in this call.
			StartTypes cc = default(StartTypes);
			DataDrawHandler DDH = new DataDrawHandler();
			// Block files for the front page, the analysis back page, the per-sample column and
			// the ground water sheet. Each is resolved from the symbol path and extension in
			// Soundings.GBL.
			string frontPageName = System.IO.Path.Combine(Soundings.GBL.SymbolPath, "lomakeb." + Soundings.GBL.SymbolExtension);
			string backPageName1 = System.IO.Path.Combine(Soundings.GBL.SymbolPath, "lomake3b." + Soundings.GBL.SymbolExtension);
			string backPageName2 = System.IO.Path.Combine(Soundings.GBL.SymbolPath, "lomake4." + Soundings.GBL.SymbolExtension);
			string postSheetName = System.IO.Path.Combine(Soundings.GBL.SymbolPath, "pohjavesib." + Soundings.GBL.SymbolExtension);
			// sheetLayerName takes the front and ground water page blocks and the depth scale.
			// airGapLayerName takes analysis pages and graph linework.
			string sheetLayerName = "G01762S";
			string airGapLayerName = "G01763S";

			// Analysis rows reassign LineType on this object for each sample. Later draws with
			// airGapRs in the same call, such as the graph frame, keep the last linetype set.
			RenderSettings airGapRs = new RenderSettings();
			airGapRs.Layer = airGapLayerName;
			airGapRs.LineTypeScale = 1.0;
			airGapRs.AcadLinetypeGeneration = true;

			//Sounding operation details
			DateTime today = DateTime.Now;

			// Day and month are not zero-padded here, unlike the dates drawn on graphs.
			string todayTxt = today.Day + "." + today.Month + "." + today.Year;

			//navigation starts from here
			Point3d sheetStartPoint = new Point3d(GBL.SheetCornerX, GBL.SheetCornerY, 0);
			// Each page advances the next sheet 220 units to the right. pageExtract adds the width
			// taken by analysis back pages of the current group.
			double pageOffset = 220.0;
			double pageExtract = 0.0;

			List<SoundingsRow> srList = new List<SoundingsRow>();
			
			// Removes crushing-type rows from the caller's own list. The i-- makes the loop test
			// the element that shifted into position i.
			for (int i = 0; i < soundingsRows.Count; i++)
			{
				SoundingsRow sr2 = soundingsRows[i];
				if (sr2.SymId == (int)Soundings.Symbols.TankoMurskaus)
				{
					soundingsRows.RemoveAt(i);
					i--;
				}
			}
			Soundings.SymidSorterClass SSC = new Soundings.SymidSorterClass();

			// Rows accumulate in srList until the group closes. A group closes on the last row, or
			// when the next row has a different Snr. Only adjacent rows merge, so input should
			// already be ordered by point.
			for (int rowIndex = 0; rowIndex < soundingsRows.Count; rowIndex++)
			{
				SoundingsRow currentRow = soundingsRows[rowIndex];
				srList.Add(currentRow);

				if (rowIndex < soundingsRows.Count - 1 && GBL.SheetSamePointToOne)
				{
					// With the ground water graph option on, a piezometer or discharge pipe row
					// always closes its group at once. That way a pipe graph gets a sheet of its
					// own.
					if ((currentRow.SymId != (int)Soundings.Symbols.LateralPiezometer || !soptDs.Section[0].GroundWaterGraph) &&
						(currentRow.SymId != (int)Soundings.Symbols.DischargePipe || !soptDs.Section[0].GroundWaterGraph))
					{
						//if row-snr == row+1 snr then continue
						SoundingsRow sr2 = soundingsRows[rowIndex + 1];
						if (sr2.Snr == currentRow.Snr)
							continue;
					}
				}

				//Operations to Sounding data
				if (srList.Count > 0)
				{
					// srList always holds at least the current row here. Sorting by symbol id
					// decides which row is srList[0], which later chooses between the graph and
					// the front page.
					srList.Sort( SSC );
				}
				
				string projectName = string.Empty;
				string siteName = string.Empty;
				string taskName = string.Empty;
				string inspectorName = string.Empty;
				string inspectorCode = string.Empty;
				int sampleType = -1;
				string sampleCodes = string.Empty;
				string sampleEquipment = string.Empty;
				string date = string.Empty;
				string combinedTaskAndOtherCodes = string.Empty;
				// -999.9 means no ground water level yet, and terminationType 0 means no
				// termination yet. The first row that supplies a real value sets them.
				double groundWaterLevel = -999.9;
				double manualMeasuringStartHoleDepth = 0.0;
				int terminationType = 0;

				double heightLevelDifference = 0.0;
				double heightLevelExtremeTop = 0.0;
				double heightLevelExtremeBottom = 0.0;

				string strHeight1 = string.Empty;
				string strHeight2 = string.Empty;
				string strHeight3 = string.Empty;

				//TIMELIMIT
				DateTime BeginDate = new DateTime(1950,01,01);
				DateTime EndDate = DateTime.Now;
				double minMeterLevel = 0.0;
				double maxMeterLevel = 1.0;

				// Attribute set for the front page block, filled while the rows of the group are
				// scanned.
				Attributes attribs = new Attributes();
				for (int rowCount = 0; rowCount < srList.Count; rowCount++)
				{
					SoundingsRow sr = srList[rowCount];

					string tmpQuery = "Select * from " +
									sr.SoundingsTable +
									" where projekti = '" +
									SqlText(sr.Project) +
									"' and snr = " +
									sr.Snr;
					// Each lookup below reads Rows[0] of this table, so the sounding table must
					// contain the point's row.
					DataSet ds = general.getDataFromDb.Select(tmpQuery, sr.SoundingsTable);

					DataTable dataTable = ds.Tables[sr.SoundingsTable];
					// The first row supplies the header texts and starts both height extremes at
					// its ground level Z.
					if (rowCount == 0)
					{
						heightLevelDifference = 0.0;
						heightLevelExtremeTop = sr.Z;
						heightLevelExtremeBottom = sr.Z;

						projectName = DataBaseOperations.CheckStringColumn(dataTable, "lahdetyo", 0, "");
						siteName = DataBaseOperations.CheckStringColumn(dataTable, "ptunnus", 0, "");
                        // The TTKEYID of the sounding row links it to its shared task record in
                        // SO_ALLCOMMON. When no record exists, the header fields fall back to
                        // empty values.
                        DataTable dtTT = general.getDataFromDb.SelectDataTable("Select * from SO_ALLCOMMON where PROJEKTI = '" + SqlText(sr.Project) + "' and KEYID = " + dataTable.Rows[0]["TTKEYID"].ToString());
						if (dtTT != null && dtTT.Rows.Count > 0)
						{
							taskName = DataBaseOperations.CheckStringColumn(dtTT, "ty_nimi", 0, "");
							inspectorCode = DataBaseOperations.CheckStringColumn(dtTT, "pk_kairaaja", 0, "");
							sampleType = DataBaseOperations.CheckIntColumn(dtTT, 0, "la_nro", -1);
							sampleEquipment = DataBaseOperations.CheckStringColumn(dtTT, "la_selitys", 0, "");
						}
						else
						{
							taskName = "";
							inspectorCode = "";
							sampleType = -1;
							sampleEquipment = "";
						}

						attribs.Add("D1VAL", projectName);
						attribs.Add("A3VAL", siteName);
						attribs.Add("A2VAL", taskName);
						attribs.Add("B2VAL", sr.X.ToString("F3"));
						attribs.Add("B3VAL", sr.Y.ToString("F3"));
						attribs.Add("B4VAL", sr.Z.ToString("F3"));
					}

					if (sr.SymId == (int)Soundings.Symbols.LateralPiezometer || sr.SymId == (int)Soundings.Symbols.DischargePipe)
					{
						if (soptDs.Section[0].GroundWaterGraph)
						{
							double pipeTop = DataBaseOperations.CheckDoubleAndConvert(dataTable.Rows[0]["putkenylapkorko"], 0.0);
							double pipeFilterLenght = DataBaseOperations.CheckDoubleAndConvert(dataTable.Rows[0]["siivilaosanpit"], 0.0);
							double pipeBottom = DataBaseOperations.CheckDoubleAndConvert(dataTable.Rows[0]["putkenalapkorko"], 0.0);

							// A zero pipe height is treated as missing, so the matching attribute
							// stays empty.
							if (pipeTop != 0.0)
								strHeight1 = pipeTop.ToString( "F2" );

							if (pipeFilterLenght > 0.0)
								strHeight2 = pipeFilterLenght.ToString( "F2" );

							if (pipeBottom != 0.0)
								strHeight3 = pipeBottom.ToString( "F2" );

							// Reads the level range and the first and last measurement dates. taso
							// > -9999.0 excludes missing-value markers.
							string levelQueryMin = "Select min(taso), max(taso), substr(to_char(min(pvm),'DD.MM.YYYY'),1,10),substr(to_char(max(pvm),'DD.MM.YYYY'),1,10) from " +
													sr.MeteringsTable + " where projekti = '" + SqlText(sr.Project) + "' and snr = " +
													sr.Snr + " and taso > -9999.0";

							string levelQueryMax = "Select min(taso), max(taso), substr(to_char(min(pvm),'DD.MM.YYYY'),1,10),substr(to_char(max(pvm),'DD.MM.YYYY'),1,10) from " +
													sr.MeteringsTable + " where projekti = '" + SqlText(sr.Project) + "' and snr = " +
													sr.Snr + " and taso > -9999.0";

							string timeLimitClause = string.Empty;

							// A reversed date range is swapped and written back into soptDs. Later
							// rows, groups and the graph query therefore all see the corrected
							// order.
							if ( soptDs.Section[ 0 ].GWGraphTimeLimit )
							{
								DateTime b = soptDs.Section[ 0 ].BeginDate;
								DateTime e = soptDs.Section[ 0 ].EndDate;

								if ( b > e )
								{
									soptDs.Section[ 0 ].BeginDate = e;
									soptDs.Section[ 0 ].EndDate = b;
								}

								// The date clause is added only when the range spans at least one
								// whole day.
								if ( ( soptDs.Section[ 0 ].EndDate - soptDs.Section[ 0 ].BeginDate ).Days >= 1 )
								{
									b = soptDs.Section[ 0 ].BeginDate;
									e = soptDs.Section[ 0 ].EndDate;

									timeLimitClause = " and pvm between to_date('"
														  + b.Day.ToString().PadLeft( 2, '0' )
														  + "."
														  + b.Month.ToString().PadLeft( 2, '0' )
														  + "."
														  + b.Year
														  + "','DD.MM.YYYY') and to_date('"
														  + e.Day.ToString().PadLeft( 2, '0' )
														  + "."
														  + e.Month.ToString().PadLeft( 2, '0' )
														  + "."
														  + e.Year
														  + "','DD.MM.YYYY') ";

									levelQueryMin += timeLimitClause;
								}
							}

							DataTable levelTableMin = general.getDataFromDb.SelectDataTable(levelQueryMin);
							if (levelTableMin != null && levelTableMin.Rows.Count > 0)
							{
								minMeterLevel = DataBaseOperations.CheckDoubleAndConvert(levelTableMin.Rows[0][0], 0.0);
								// When the minimum still reads below -9999.0, a second query with
								// the time clause appended supplies it, or 0.0 if that query
								// returns no row.
								if (minMeterLevel < -9999.0)
								{
									DataTable levelTableMax = general.getDataFromDb.SelectDataTable(levelQueryMax + timeLimitClause);
									if (levelTableMax != null && levelTableMax.Rows.Count > 0)
										minMeterLevel = DataBaseOperations.CheckDoubleAndConvert(levelTableMax.Rows[0][0], 0);
									else
										minMeterLevel = 0.0;
								}
								maxMeterLevel = DataBaseOperations.CheckDoubleAndConvert(levelTableMin.Rows[0][1], 0.0);
								// Rounds the level axis out to whole metres with at least 2.1 m
								// span. For example, min 12.5 and max 13.2 become 12 and 14, then
								// min drops to 11 to give 3 m.
								if (maxMeterLevel < minMeterLevel)
									maxMeterLevel = minMeterLevel + 1.0;
								maxMeterLevel = Math.Ceiling( maxMeterLevel );
								minMeterLevel = Math.Floor( minMeterLevel - 0.1 );
								if ( maxMeterLevel - minMeterLevel < 2.1 )
								{
									minMeterLevel--;
								}
								string minDateStr = DataBaseOperations.CheckStringAndConvert( levelTableMin.Rows[ 0 ][ 2 ], "00.00.0000" );
								string maxDateStr = DataBaseOperations.CheckStringAndConvert( levelTableMin.Rows[ 0 ][ 3 ], "00.00.0000" );

								// Without a time limit, the axis spans the measured dates. Missing
								// dates use the whole current year, and a span under 30 days is
								// stretched to 30. A 10-day span gains 20 days at the end.
								if ( ! soptDs.Section[ 0 ].GWGraphTimeLimit )
								{
									if ( minDateStr == "00.00.0000" || maxDateStr == "00.00.0000" )
									{
										string year = DateTime.Now.Year.ToString();
										minDateStr = "01.01." + year;
										maxDateStr = "31.12." + year;
									}
									BeginDate = TimeString2Date( minDateStr );
									EndDate = TimeString2Date( maxDateStr );
									TimeSpan timeSpan = EndDate - BeginDate;

									if ( timeSpan.Days < 30 )
									{
										EndDate = EndDate.AddDays( 30 - timeSpan.Days );
									}
								}
								else
								{
									BeginDate = soptDs.Section[ 0 ].BeginDate;
									EndDate = soptDs.Section[ 0 ].EndDate;
								}
							}
							else
							{
								// No level row: the level axis defaults to 0..1 m and the dates to
								// the option range, or to 1950 through now.
								minMeterLevel = 0.0;
								maxMeterLevel = 1.0;

								if (!soptDs.Section[0].GWGraphTimeLimit)
								{
									BeginDate = new DateTime(1950,01,01);
									EndDate = DateTime.Now;
								}
								else
								{
									BeginDate = soptDs.Section[0].BeginDate;
									EndDate = soptDs.Section[0].EndDate;
								}
							}
						}
					}

					if (sr.SymId == (int)Soundings.Symbols.LateralPiezometer || sr.SymId == (int)Soundings.Symbols.DischargePipe)
					{
						// For pipes without the graph, the top extreme comes from the pipe top
						// (default Z). The bottom extreme is the lowest of the pipe bottom
						// (default Z - 1) and the lowest measured level.
						if (!soptDs.Section[0].GroundWaterGraph)
						{
							double sheetMaxHoleHeight = DataBaseOperations.CheckDoubleAndConvert(dataTable.Rows[0]["putkenylapkorko"], sr.Z);
							double sheetMinHoleHeight = DataBaseOperations.CheckDoubleAndConvert(dataTable.Rows[0]["putkenalapkorko"], sr.Z - 1.0);

							heightLevelExtremeTop = Math.Max(heightLevelExtremeTop, sheetMaxHoleHeight);
							
							DataTable levelTable = general.getDataFromDb.SelectDataTable("Select min(taso) from " +
													sr.MeteringsTable + " where projekti = '" + SqlText(sr.Project) + "' and snr = " +
								sr.Snr + " and taso > -9999.0");

							if (levelTable != null && levelTable.Rows.Count > 0)
							{
								double sheetMinPipeHeight = DataBaseOperations.CheckDoubleAndConvert(levelTable.Rows[0][0], sheetMinHoleHeight);
								sheetMinHoleHeight = Math.Min(sheetMinHoleHeight, sheetMinPipeHeight);
							}
                            heightLevelExtremeBottom = Math.Min( heightLevelExtremeBottom, sheetMinHoleHeight );
						}
					}
					else if (sr.SymId == (int)Soundings.Symbols.SoilTrial || sr.SymId == (int)Soundings.Symbols.Trench)
					{
						double sheetMinHoleHeight;
						double sheetMaxErrorHoleHeight = 0.0;
						double sheetMinErrorHoleHeight = 0.0;

						//get max error depth
						DataTable errorTable = general.getDataFromDb.SelectDataTable(
							"Select max(syvyys) from " +
										sr.MeteringsTable + " where projekti = '" + SqlText(sr.Project) + "' and snr = " +
								sr.Snr);
						if (errorTable != null && errorTable.Rows.Count > 0)
						{
							sheetMaxErrorHoleHeight = DataBaseOperations.CheckDoubleAndConvert(errorTable.Rows[0][0], sheetMaxErrorHoleHeight);
						}

						errorTable = general.getDataFromDb.SelectDataTable(
							"Select max(syvyys2) from " +
										sr.MeteringsTable + " where projekti = '" + SqlText(sr.Project) + "' and snr = " +
								sr.Snr);
						
						if (errorTable != null && errorTable.Rows.Count > 0)
						{
							// A null max(syvyys2) falls back to the syvyys maximum, so the
							// Math.Max below does not lose it.
							sheetMinErrorHoleHeight = DataBaseOperations.CheckDoubleAndConvert(errorTable.Rows[0][0], sheetMaxErrorHoleHeight);
						}
						
						sheetMaxErrorHoleHeight = Math.Max(sheetMaxErrorHoleHeight, sheetMinErrorHoleHeight);

						sheetMinHoleHeight = sr.Z - sheetMaxErrorHoleHeight;
						heightLevelExtremeBottom = Math.Min(heightLevelExtremeBottom, sheetMinHoleHeight);
					}
					else
					{
						//just take the absolute minimum possible
						double sheetHeightDiff = 0.1;
						// Other types use their end depth, or 0.1 when the column is empty, so the
						// bottom always lies at least slightly below Z.
						sheetHeightDiff = DataBaseOperations.CheckDoubleAndConvert(dataTable.Rows[0]["paattymissyv"], sheetHeightDiff);
							
						if ( sr.SymId == (int)Soundings.Symbols.ScrewingSounding)
						{
							double  sheetHoleAngleRad = DataBaseOperations.CheckDoubleAndConvert(dataTable.Rows[0]["pystykulma"], 100.0);

							// Converts the stored angle in degrees to radians. Only the vertical
							// part, depth times sin(angle), lowers the bottom: depth 10 at 30
							// degrees reaches 5 below Z.
							sheetHoleAngleRad = (sheetHoleAngleRad / 180) * Math.PI;

							heightLevelExtremeBottom = Math.Min(heightLevelExtremeBottom, sr.Z - sheetHeightDiff * Math.Sin(sheetHoleAngleRad));
						}
						else
						{
							//trace the lowest
							heightLevelExtremeBottom = Math.Min(heightLevelExtremeBottom, sr.Z - sheetHeightDiff);
						}
					}

					// The first row with a non-empty tutkpvm sets the date. Anything after the
					// first space is cut off, and the attribute is added only once.
					if (date == string.Empty)
					if (string.Empty != DataBaseOperations.CheckStringColumn(dataTable, "tutkpvm", 0, ""))
					{
						date = DataBaseOperations.CheckStringAndConvert( dataTable.Rows[ 0 ][ "tutkpvm" ], "" );
						if (date != string.Empty)
						{
							int hour = date.IndexOf(" ");
							if (hour > 1) date = date.Substring(0, hour); //Remove the timestamp
						}
						attribs.Add("D3VAL", date);
					}

					// Looks the inspector up once by code. A missing or blank name falls back to
					// the code itself. The code is only set from the group's first row.
					if (inspectorName == string.Empty && inspectorCode != string.Empty)
					{
						DataTable perTable = general.getDataFromDb.SelectDataTable("Select nimi from so_personnel where henkilo = '" + SqlText(inspectorCode) + "'");
						if (perTable != null && perTable.Rows.Count > 0)
						{
							string tmpStr = DataBaseOperations.CheckStringColumn(perTable, "nimi", 0, "");
							if (tmpStr != string.Empty)
								inspectorName = tmpStr;
							else
								inspectorName = inspectorCode;
						}
						else
							inspectorName = inspectorCode;
						attribs.Add("F1VAL", inspectorName);
					}

					if (sampleCodes == string.Empty)
					{
						// Builds the sample text as the type number, a space and the equipment.
						// For example, type 3 with equipment abc gives "3 abc". Either part may be
						// absent.
						if (sampleType >= 0 || sampleEquipment != string.Empty)
						{
							if (sampleType >= 0)
							{
								sampleCodes = sampleType.ToString() + " ";
							}

							sampleCodes += sampleEquipment;
							attribs.Add("F3VAL", sampleCodes);
						}
					}

					if (manualMeasuringStartHoleDepth < 0.001)
					{
						// Only sounding types (ids below FirstSample), sample collection and tube
						// samples supply a start depth. The first value of at least 0.001 wins for
						// the group.
						if (   sr.SymId < (int)Soundings.Symbols.FirstSample
							|| sr.SymId == (int)Soundings.Symbols.SampleCollect
							|| sr.SymId == (int)Soundings.Symbols.TubeSample)
						{
							DataTable depthTable = general.getDataFromDb.SelectDataTable("Select * from " +
								sr.SoundingsTable + " where projekti = '" +
								SqlText(sr.Project) +
								"' and snr = " +
								sr.Snr);
							string tmp = string.Empty;

							manualMeasuringStartHoleDepth = GeoImageHandler.GetStartHoleDepthAndPossibleStartSoilType(depthTable.Rows[0],
																														   ref tmp,
																														   ref cc,
																														   SoilTypeHandler.SoilTypeClass.MORAINE);
						}
					}

					// The first row with a real ground water level wins. Later rows are not
					// consulted.
					if (groundWaterLevel < -999.0)
						groundWaterLevel = DataBaseOperations.CheckDoubleColumn(dataTable, "pohjavpinta", 0, -999.9);

					if (terminationType < 1)
						terminationType = DataBaseOperations.CheckIntColumn( dataTable, 0, "paattymistapa", 0 );

					// Joins the type labels of all rows with ", ". For example, two rows give "A,
					// B".
					if (combinedTaskAndOtherCodes != string.Empty)
						combinedTaskAndOtherCodes += ", ";
					combinedTaskAndOtherCodes += (general.soundingTypes.Labels[sr.ID]);

					// Analysis back pages are drawn only for soil trial and trench rows, one page
					// per five samples, starting one page width right of the sheet start.
					if (soptDs.Section[0].AnalysisReport)
					{
						if (sr.SymId == (int)Soundings.Symbols.SoilTrial || sr.SymId == (int)Soundings.Symbols.Trench)
						{
							DataTable analysisTable = general.getDataFromDb.SelectDataTable("Select * from " +
								sr.MeteringsTable + " where projekti = '" +
								SqlText(sr.Project) +
								"' and snr = " +
								sr.Snr + " order by syvyys");

							Attributes tmpAttribs = new Attributes();

							pageExtract = pageOffset;

							tmpAttribs.Add("D1VAL", DataBaseOperations.CheckStringColumn(dataTable, "lahdetyo", 0, ""));
							tmpAttribs.Add("A3VAL", siteName);
							tmpAttribs.Add("A2VAL", taskName);
							tmpAttribs.Add("B2VAL", sr.X.ToString("F3"));
							tmpAttribs.Add("B3VAL", sr.Y.ToString("F3"));
							tmpAttribs.Add("B4VAL", sr.Z.ToString("F3"));

							int sheetCounter = 1;
							tmpAttribs.Add("A1VAL", sheetCounter.ToString());
							tmpAttribs.Add("PVM", todayTxt);

							Point3d tmpSheetStartPoint = new Point3d(sheetStartPoint.X + pageExtract, sheetStartPoint.Y, 0);
							aci.Utility.InsertBlock(tmpSheetStartPoint, backPageName1, 1.0, 1.0, 0, airGapLayerName, tmpAttribs);

							//Add sheet frame
							drawNpMultiPlotFrame(tmpSheetStartPoint);
							
							// Samples fill five columns per page, labelled by sampleStr.
							// sampleIndex returns to 0 when a new page starts.
							int sampleIndex = 0;

                            string[] sampleStr = new string[] { "a", "b", "c", "d", "e" };
							
							for (int i = 0; i < analysisTable.Rows.Count; i++)
							{
								DataRow row = analysisTable.Rows[i];

								Attributes tmpAttribs2 = new Attributes();

								tmpAttribs2.Add("N1", sampleStr[sampleIndex]);

								string sampleNr = DataBaseOperations.CheckStringAndConvert(row["naytenr"], "0").ToString();
								string labor = DataBaseOperations.CheckStringAndConvert(row["labor"], "");

								tmpAttribs2.Add("N2", sampleNr + "/" + labor);

								double depth = DataBaseOperations.CheckDoubleAndConvert(row["syvyys"], 0.0);
								double depth2 = DataBaseOperations.CheckDoubleAndConvert(row["syvyys2"], 0.0);

								// A sample taken over an interval is reported at its midpoint. For
								// example, depths 1.0 and 1.6 give 1.30. The height is Z minus
								// that depth.
								if (depth2 > depth)
								{
									depth = (depth + depth2) / 2.0;
								}

								tmpAttribs2.Add("N4", depth.ToString("F2"));

								double height = sr.Z - depth;
								tmpAttribs2.Add("N5", height.ToString("F2"));

								if (string.Empty != DataBaseOperations.CheckStringColumn(dataTable,
																						   "tutkpvm",
																						   0,
																						   ""))
								{
									string tutkpm = DataBaseOperations.CheckStringAndConvert( dataTable.Rows[ 0 ][ "tutkpvm" ], "" );
									if (tutkpm != string.Empty)
									{
										int hour = tutkpm.IndexOf(" ");
										if (hour > 1) tutkpm = tutkpm.Substring(0, hour);//Remove the timestamp
									}
									tmpAttribs2.Add( "N6", tutkpm );
								}

								double VG_LB = DataBaseOperations.CheckDoubleAndConvert(row["VG_LB"], -1.0);
								double VGM_LB = DataBaseOperations.CheckDoubleAndConvert(row["VGM_LB"], -1.0);

								string VG_VGM = string.Empty;
								// VG is right-aligned to 5 characters plus a space, or 6 spaces
								// when missing, so VGM always starts in the same column: 12.3
								// becomes " 12.3 ".
								if (VG_LB > 0)
								{
									VG_VGM = VG_LB.ToString( "F1" ).PadLeft( 5 ) + " ";
								}
								else
								{
									VG_VGM = "      ";
								}
							
								if (VGM_LB > 0)
								{
									VG_VGM += VGM_LB.ToString( "F1" );
								}

								tmpAttribs2.Add("N7", VG_VGM);

								// The -1.0 defaults mark missing lab values. N8 needs a positive
								// value, while N9 and N10 accept zero.
								double RS_LB = DataBaseOperations.CheckDoubleAndConvert(row["RS_LB"], -1.0);
								if (RS_LB > 0)
								{
									tmpAttribs2.Add("N8", RS_LB.ToString("F2"));
								}

								double W_LB = DataBaseOperations.CheckDoubleAndConvert(row["W_LB"], -1.0);
								if (W_LB >= 0)
								{
									tmpAttribs2.Add("N9", W_LB.ToString("F1"));
								}

								double HU_LB = DataBaseOperations.CheckDoubleAndConvert(row["HU_LB"], -1.0);
								if (HU_LB >= 0)
								{
									tmpAttribs2.Add("N10", HU_LB.ToString("F1"));
								}
							
								string routStr = DataBaseOperations.CheckStringAndConvert(row["ROUT_LB"], "");
								routStr = routStr.ToUpper();
								// Frost flags K or 1 and E or 0 map to the two fixed texts. Any
								// other value adds no N11 attribute.
								if ( routStr == "K" || routStr == "1" )
								{
									tmpAttribs2.Add("N11", "ROUTIVA");
								}
								else if ( routStr == "E" || routStr == "0" )
								{
									tmpAttribs2.Add("N11", "ROUTIMATON");
								}
							
								string KL_LB = DataBaseOperations.CheckStringAndConvert(row["KL_LB"], "");
								tmpAttribs2.Add("N12", KL_LB);

								string soilType = DataBaseOperations.CheckStringAndConvert(row["maalaji"], "");

								tmpAttribs2.Add("N14", soilType);


								// Sample columns sit 25 units apart, starting 60 units right of
								// the page corner and 211.5 units up.
								Point3d insPoint = new Point3d(tmpSheetStartPoint.X + 60 + sampleIndex * 25,
									tmpSheetStartPoint.Y + 211.5, 0);

								aci.Utility.InsertBlock(insPoint, backPageName2, 1, 1, 0, airGapLayerName, tmpAttribs2);

								DataTable graDs = general.getDataFromDb.SelectDataTable(("Select seulakoko, lapaisy " +
								"from SO_GRANULARITY where projekti = '" + SqlText(sr.Project) +
								"' and labor = '" + SqlText(labor) + "' and seulakoko > 0.0006 order by seulakoko"));

								// A grading curve needs at least two sieve rows. The SQL drops
								// meshes of 0.0006 or less, and the loop below also skips anything
								// under 0.0007.
								if (graDs != null && graDs.Rows.Count > 1)
								{
									double offSet = 27.5;
									PolyLine pl = new PolyLine();

									for (int graRowCount = 0; graRowCount < graDs.Rows.Count; graRowCount++)
									{
										double	mesh = DataBaseOperations.CheckDoubleAndConvert(graDs.Rows[graRowCount]["seulakoko"], 0.0);
										if (mesh < 0.0007)
											continue;

										double pass = DataBaseOperations.CheckDoubleAndConvert(graDs.Rows[graRowCount]["lapaisy"], -1.0);
										if (pass < 0.0)
											continue;

										// Log scale for the mesh axis: x = (log10(mesh) + 3.222) *
										// 27.5 + 21.6926, so mesh 1 maps to about 110.3. Passing 0
										// to 100 percent maps y from 49.04 to 105.29.
										double logMesh = ((Math.Log10(mesh) + 3.222) * offSet) + 27.72 - 6.0274;
										double logPass = pass * 56.25 / 100.0 + 49.04;
										pl.Append(new Point3d(tmpSheetStartPoint.X + logMesh,
											tmpSheetStartPoint.Y + logPass, 0));
										
									}

									if (pl.Count > 1)
									{
										// Short legend line in the sample's column, drawn with the
										// same linetype as its curve.
										Line line = new Line(new Point3d(insPoint.X + 2.5, insPoint.Y + 1.0, 0.0),
															 new Point3d(insPoint.X + 22.0, insPoint.Y + 1.0, 0.0));
									
										airGapRs.LineType = new LineType(GetSheetViaLineType(sampleIndex));
										aci.Renderer.Draw(line, airGapRs);
										aci.Renderer.Draw(pl, airGapRs);
									}
								}

								sampleIndex++;

								// After five samples a new back page is started, with the counter
								// incremented, but only if more sample rows remain. This avoids an
								// empty trailing page.
								if (sampleIndex == 5 && i < analysisTable.Rows.Count - 1)
								{
									pageExtract += pageOffset;
									sheetCounter++;

									tmpSheetStartPoint = new Point3d(sheetStartPoint.X + pageExtract, sheetStartPoint.Y, 0);
									tmpAttribs.Add("A1VAL", sheetCounter.ToString());
									aci.Utility.InsertBlock(tmpSheetStartPoint, backPageName1, 1.0, 1.0, 0, airGapLayerName, tmpAttribs);
									
									//Add sheet frame
									drawNpMultiPlotFrame(tmpSheetStartPoint);
									sampleIndex = 0;
								}
							}
						}
					}
				}
				
				//pipes are different graphs
				if ((srList[0].SymId == (int)Soundings.Symbols.LateralPiezometer
					|| srList[0].SymId == (int)Soundings.Symbols.DischargePipe)
					&& soptDs.Section[0].GroundWaterGraph)
				{
					Attributes tmpAttribs = new Attributes();

					tmpAttribs.Add("D1VAL", projectName);
					tmpAttribs.Add("A3VAL", siteName);
					tmpAttribs.Add("A2VAL", taskName);
					tmpAttribs.Add("B2VAL", srList[0].X.ToString("F3"));
					tmpAttribs.Add("B3VAL", srList[0].Y.ToString("F3"));
					tmpAttribs.Add("B4VAL", srList[0].Z.ToString("F3"));
					tmpAttribs.Add("E1VAL", strHeight1);
					tmpAttribs.Add("E2VAL", strHeight3);
					tmpAttribs.Add("E3VAL", strHeight2);
					tmpAttribs.Add("PVM", todayTxt);
					if (srList[0].SymId == (int)Soundings.Symbols.DischargePipe)
						tmpAttribs.Add( "TUTKIMUSTYYPPI", "Orsivesimittaus" );
					else
						tmpAttribs.Add( "TUTKIMUSTYYPPI", "Pohjavesimittaus" );

					// The ground water block is inserted 15 units left of the sheet start, while
					// the frame uses the unshifted start.
					Point3d tmpSheetStartPoint = new Point3d(sheetStartPoint.X - 15, sheetStartPoint.Y, 0);
					aci.Utility.InsertBlock(tmpSheetStartPoint, postSheetName, 1.0, 1.0, 0, sheetLayerName, tmpAttribs);

					//Add sheet frame
					drawNpMultiPlotFrame(sheetStartPoint);

					// Plot frame of 105 by 231.953 units. Time runs upward from graphStartPoint,
					// and a higher level lies further left along X.
					Point3d graphStartPoint = new Point3d(tmpSheetStartPoint.X + 145, tmpSheetStartPoint.Y + 25, 0);
					PolyLine bounds = new PolyLine();

					double xMax = 105;
					double yMax = 231.953;

					bounds.Append(new Point3d(graphStartPoint.X - xMax, graphStartPoint.Y, 0));
					bounds.Append(new Point3d(graphStartPoint.X, graphStartPoint.Y, 0));
					bounds.Append(new Point3d(graphStartPoint.X, graphStartPoint.Y + yMax, 0));
					bounds.Append(new Point3d(graphStartPoint.X - xMax, graphStartPoint.Y + yMax, 0));
					bounds.MakeClosed();
					aci.Renderer.Draw(bounds, airGapRs);

					// Both axes are inset 5 units from the frame at each end. That leaves 95 units
					// for levels and 221.953 for dates.
					Point3d startPoint2 = new Point3d(graphStartPoint.X, graphStartPoint.Y + 5, 0);
					Point3d endPoint2 = new Point3d(graphStartPoint.X, graphStartPoint.Y + yMax - 5, 0);
					Point3d startLine2 = new Point3d(graphStartPoint.X - 5, graphStartPoint.Y, 0);
					Point3d stopLine2 = new Point3d(graphStartPoint.X - xMax + 5, graphStartPoint.Y, 0);

					TimeSpan ts = EndDate - BeginDate;
					// Drawing units per day and per metre. A 3 m level range gives 95 / 3, about
					// 31.7 units per metre.
					double ratio1 = (yMax - 10) / ts.TotalDays;
					double ratio2 = (xMax - 10) / (maxMeterLevel - minMeterLevel);

					string xtraTimeExpression = "";
					// Uses the option dates, already swapped into order earlier in this call, so
					// the plotted rows match the axis range.
					if ( soptDs.Section[ 0 ].GWGraphTimeLimit )
					{
						DateTime begin = soptDs.Section[ 0 ].BeginDate;
						DateTime end = soptDs.Section[ 0 ].EndDate;

						xtraTimeExpression = " and pvm between to_date('"
											 + begin.Day.ToString().PadLeft( 2, '0' )
											 + "."
											 + begin.Month.ToString().PadLeft( 2, '0' )
											 + "."
											 + begin.Year
											 + "','DD.MM.YYYY') and to_date('"
											 + end.Day.ToString().PadLeft( 2, '0' )
											 + "."
											 + end.Month.ToString().PadLeft( 2, '0' )
											 + "."
											 + end.Year
											 + "','DD.MM.YYYY')";
					}

					string levelQuery = "Select taso,substr(to_char(pvm,'DD.MM.YYYY'),1,10), kommentti from " +
										 srList[0].MeteringsTable + " where projekti = '" +
										 SqlText(srList[0].Project) + "' and snr = " + srList[0].Snr +
											xtraTimeExpression +
										 " order by pvm";

					DataTable levelTable = general.getDataFromDb.SelectDataTable(levelQuery);

					Line line = new Line(new Point3d(startPoint2.X - 1, startPoint2.Y, 0),
										 new Point3d(startPoint2.X + 1, startPoint2.Y, 0));
					aci.Renderer.Draw(line, airGapRs);
						
					Text text = new Text(BeginDate.Day.ToString().PadLeft(2, '0') + "." +
										 BeginDate.Month.ToString().PadLeft(2, '0') + "." +
										 BeginDate.Year.ToString(),
										 new Point3d(startPoint2.X + 2, startPoint2.Y, 0), 2.5);
					text.Justify = Text.JustifyType.MiddleLeft;
					aci.Renderer.Draw(text, airGapRs);

					line = new Line(new Point3d(endPoint2.X - 1, endPoint2.Y, 0),
									new Point3d(endPoint2.X + 1, endPoint2.Y, 0));
					aci.Renderer.Draw(line, airGapRs);
						
					text = new Text(EndDate.Day.ToString().PadLeft(2, '0') + "." +
									EndDate.Month.ToString().PadLeft(2, '0') + "." +
									EndDate.Year.ToString(),
									new Point3d(endPoint2.X + 2, endPoint2.Y, 0), 2.5);
					text.Justify = Text.JustifyType.MiddleLeft;
					aci.Renderer.Draw(text, airGapRs);

					if (levelTable != null && levelTable.Rows.Count > 0)
					{
						Line line1 = new Line(new Point3d(startLine2.X, startLine2.Y + 1, 0),
											  new Point3d(startLine2.X, startLine2.Y - 1, 0));
						Text text1 = new Text(minMeterLevel.ToString("F2"),
											  new Point3d(startLine2.X, startLine2.Y - 2, 0), 2.5);
						text1.Rotation = Math.PI / 2.0;
						text1.Justify = Text.JustifyType.MiddleRight;

						aci.Renderer.Draw(line1, airGapRs);
						aci.Renderer.Draw(text1, airGapRs);
						// Eight level ticks by default. A range between 2.5 and 3.5 m uses six
						// ticks, so 3 m gets 0.5 m steps.
						int windowAmount = 8;
						double meterDif = maxMeterLevel - minMeterLevel;

						if (meterDif > 2.5 && meterDif < 3.5)
							windowAmount = 6;
                            
						double winWidth = (xMax - 10) / windowAmount;
						meterDif = meterDif / windowAmount;

						for (int window = 1; window <= windowAmount; window++)
						{
                            double winX = startLine2.X - window * winWidth;
							double metLevel = minMeterLevel + window * meterDif;

							line1 = new Line(new Point3d(winX, stopLine2.Y + 1, 0),
											 new Point3d(winX, stopLine2.Y - 1, 0));
							text1 = new Text(metLevel.ToString("F2"),
											 new Point3d(winX, stopLine2.Y - 2, 0), 2.5);
							text1.Justify = Text.JustifyType.MiddleRight;
							text1.Rotation = Math.PI / 2.0;

							aci.Renderer.Draw(line1, airGapRs);
							aci.Renderer.Draw(text1, airGapRs);
						}

						RenderSettings dashedRs = new RenderSettings();
						dashedRs.Layer = "G01763D";
						PolyLine pl1 = new PolyLine();

						List<PolyLine> pls = new List<PolyLine>();
						// previousPoint holds the last labelled position. It starts 7.6 below the
						// axis start so a measurement on the start line still passes the 7.5
						// spacing test. lowLimitYPos then keeps it clear of the start date label.
						Point3d previousPoint = new Point3d(startLine2.X, startPoint2.Y, 0);
						double lowLimitYPos = previousPoint.Y;
						double highLimitYPos = endPoint2.Y;
						previousPoint.Y -= 7.6;
						// Raising endPoint2 by 7.51 lets labels come up to about 0.01 below the
						// end date line.
						endPoint2.Y += 7.51;

						for (int rowCount = 0; rowCount < levelTable.Rows.Count; rowCount++)
						{
							bool commentChanged = false;
							DataRow row = levelTable.Rows[rowCount];
								
							string measureDateStr = DataBaseOperations.CheckStringAndConvert(row[1], "00.00.0000");
							if (measureDateStr == "00.00.0000")
								continue;
							DateTime measureDate = TimeString2Date(measureDateStr);
							double metLevel = DataBaseOperations.CheckDoubleAndConvert(row[0], 0.0);

							// A level below -9999.0 counts as missing. The current polyline is
							// closed at that point, so no segment bridges the gap, and only a
							// comment is written.
							if (metLevel < -9999.0)
							{
								commentChanged = true;
							}

							string comment = DataBaseOperations.CheckStringAndConvert(row["KOMMENTTI"], "");
							if (comment != string.Empty)
								comment = " (" + comment + ") ";

							TimeSpan timeGoneFromStart = measureDate - BeginDate;

							double YPos = startPoint2.Y + timeGoneFromStart.TotalDays * ratio1;
							double XPos = startLine2.X - (metLevel - minMeterLevel) * ratio2;

							if (commentChanged)
							{
								if (comment == string.Empty)
									comment = " (tieto puuttuu) ";
							}

							if (commentChanged)
							{
								pls.Add(pl1);
								pl1 = new PolyLine();

                                // Comments for missing values are centred horizontally, because
                                // the level gives no position.
                                XPos = ( stopLine2.X + startLine2.X ) / 2.0;
								Point3d startPoint = new Point3d(XPos + 5, YPos, 0);
								Text text2 = new Text(comment, startPoint, 2);
								text2.Justify = Text.JustifyType.MiddleLeft;
								aci.Renderer.Draw(text2, dashedRs);

								if (YPos - previousPoint.Y > 7.5)
								{
									if ((endPoint2.Y - YPos) > 7.5)
									{
										text = new Text(measureDate.Day.ToString().PadLeft(2, '0') + "." +
														measureDate.Month.ToString().PadLeft(2, '0') + "." +
														measureDate.Year.ToString(),
														new Point3d(startPoint2.X + 2, YPos, 0),
														2.5);
										text.Justify = Text.JustifyType.MiddleLeft;
										if (YPos - lowLimitYPos > 7.5 && highLimitYPos - YPos >3.5 )
										{
											aci.Renderer.Draw(text, airGapRs);
											line = new Line(new Point3d(endPoint2.X - 1, YPos, 0),
															new Point3d(endPoint2.X + 1, YPos, 0));
											aci.Renderer.Draw(line, airGapRs);
										}
										previousPoint.Y = YPos;
										previousPoint.X = XPos;
									}
								}
							}
							else
							{
                                Point3d pt = new Point3d( XPos, YPos, 0 );
								pl1.Append(pt);

								aci.Renderer.Draw(pt, airGapRs);

								// A date and value label is written only when it is over 7.5 units
								// above the previous labelled point and below the top. Points in
								// between still get their marker and their comment.
								if (YPos - previousPoint.Y > 7.5 && (endPoint2.Y - YPos) > 7.5)
								{
									text = new Text(measureDate.Day.ToString().PadLeft(2, '0') + "." +
													measureDate.Month.ToString().PadLeft(2, '0') + "." +
													measureDate.Year.ToString(),
													new Point3d(startPoint2.X + 2, YPos, 0),
													2.5);
									text.Justify = Text.JustifyType.MiddleLeft;

									if (YPos - lowLimitYPos > 7.5 && highLimitYPos - YPos > 3.5)
									{
										aci.Renderer.Draw(text, airGapRs);

										line = new Line(new Point3d(endPoint2.X - 1, YPos, 0),
														new Point3d(endPoint2.X + 1, YPos, 0));
										aci.Renderer.Draw(line, airGapRs);
									}

									drawSheetCircle(pt, 0.5, dashedRs);

									//add stripe and meter text
									Point3d startPoint = new Point3d( XPos + 5, YPos, 0 );
									Text text2 = new Text(metLevel.ToString("F2") + comment, startPoint, 2);
									text2.Justify = Text.JustifyType.MiddleLeft;
									//text to be written left
									if ( ( startLine2.X - XPos ) < 40 )
									{
										startPoint.X = XPos - 5;
										text2 = new Text( comment + metLevel.ToString( "F2" ), startPoint, 2 );
										text2.Justify = Text.JustifyType.MiddleRight;
									}

									aci.Renderer.Draw(text2, dashedRs);
                                        
									previousPoint.Y = YPos;
									previousPoint.X = XPos;
								}
								else if ( comment != string.Empty )
								{
                                    Point3d startPoint = new Point3d( XPos + 5, YPos, 0 );
									Text text2 = new Text(comment, startPoint, 2);
									text2.Justify = Text.JustifyType.MiddleLeft;
									//text to be written left
									if ( ( startLine2.X - XPos ) < 40 )
									{
										startPoint.X = XPos - 5;
										text2 = new Text( comment, startPoint, 2 );
										text2.Justify = Text.JustifyType.MiddleRight;
									}
										
									aci.Renderer.Draw(text2, dashedRs);
								}
							}
						}

						// The last segment is added after the loop. Segments with fewer than two
						// points, such as a single reading between two gaps, are not drawn as
						// lines.
						pls.Add(pl1);
						foreach (PolyLine pls1 in pls)
						{
							if (pls1.Count > 1)
								aci.Renderer.Draw(pls1, airGapRs);
						}
					}
				}
				else
				{
					// Front page branch for ordinary soundings. The attributes gathered from every
					// row of the group are filled in here.
					if (groundWaterLevel > -999.0)
					{
						attribs.Add("D2VAL", groundWaterLevel.ToString("F2"));
					}
					attribs.Add("E4VAL", terminationText[terminationType]);
					attribs.Add("F2VAL", combinedTaskAndOtherCodes);

					if (manualMeasuringStartHoleDepth > 0.0)
					{
						attribs.Add("D4VAL", manualMeasuringStartHoleDepth.ToString("F2"));
					}

					// Automatic scale picks the smallest multiple of 50 that fits the height span
					// into 160 units. A 12.3 m span gives 246 at 1:50 but 123 at 1:100, so 1:100
					// is used.
					heightLevelDifference = heightLevelExtremeTop - heightLevelExtremeBottom;
					int tmpScale = GBL.SheetScaleY;
					if (GBL.SheetAutomaticScaleY)
					{
						int ind = 50;
						while (heightLevelDifference * 1000 / ind > 160)
							ind += 50;

						GBL.SheetScaleY = ind;
					}

					attribs.Add("MITTAKAAVA", (" 1:" + GBL.SheetScaleY.ToString()));
					attribs.Add("PVM", todayTxt);

					// The ground surface of the first row sits 190 units above the sheet corner,
					// lowered by how far the top extreme rises above it. 1.5 m at 1:100 moves it
					// 15 units down.
					double	modifiedYPos = sheetStartPoint.Y + 190;
					modifiedYPos -= (heightLevelExtremeTop - srList[0].Z) * 1000 / GBL.SheetScaleY;

					aci.Utility.InsertBlock(sheetStartPoint, frontPageName, 1.0, 1.0, 0, sheetLayerName, attribs);
					//Add sheet frame
					drawNpMultiPlotFrame(sheetStartPoint);

					DDH.DrawSheetDiagrams(srList, new Point3d(sheetStartPoint.X + 85, modifiedYPos, 0), ref GBL, soptDs);

					Point3d sheetZeroPoint = new Point3d(sheetStartPoint.X + 85, modifiedYPos, 0);

					//Add icons to sheet
					int depthRefPoint = ( int ) Math.Ceiling( heightLevelExtremeTop ) / 5;
					double depthValue = depthRefPoint * 5.0;
					double height;
					RenderSettings rs = new RenderSettings();
					rs.Layer = sheetLayerName;
					rs.LineType = new LineType(LineTypeName.Continuous);

					for ( ; depthValue > heightLevelExtremeBottom ; depthValue -= 5.0 )
					{
						if (depthValue < srList[0].Z)
						{
							height = (srList[0].Z - depthValue) * 1000 / GBL.SheetScaleY;
							Line line = new Line(new Point3d(sheetZeroPoint.X - 40, sheetZeroPoint.Y - height, 0),
												 new Point3d(sheetZeroPoint.X + 40, sheetZeroPoint.Y - height, 0));
							aci.Renderer.Draw(line, rs);
							Text text = new Text(depthValue.ToString("F0"),
												 new Point3d(sheetZeroPoint.X - 40, sheetZeroPoint.Y - height + 1.0, 0),
												 2.5);
						
							aci.Renderer.Draw(text, rs);
						}
					}

					// Restores the caller's scale, so an automatic scale applies only to this
					// sheet even though GBL is passed by reference.
					GBL.SheetScaleY = tmpScale;
				}

				aci.Utility.Redraw();
				// A new list starts the next group. The next sheet moves right by one page plus
				// any analysis pages this group used.
				srList = new List<SoundingsRow>();
				sheetStartPoint.X += pageOffset + pageExtract;
				pageExtract = 0.0;
			}

			aci.Utility.Redraw();
        }

        /// <summary>
        /// Draws the 180 by 270.5 unit frame of one page on layer G01770S. The frame is tagged with
        /// a string id of "L" and the zero-padded counter, for example L00001.
        /// </summary>
        private void drawNpMultiPlotFrame(Point3d pt)
        {
			PolyLine pl = new PolyLine();
			pl.Append(new Point3d(pt.X + 7.0, pt.Y + 1.5, 0));
			pl.Append(new Point3d(pt.X + 187.0, pt.Y + 1.5, 0));
			pl.Append(new Point3d(pt.X + 187.0, pt.Y + 272.0, 0));
			pl.Append(new Point3d(pt.X + 7.0, pt.Y + 272.0, 0));
			pl.MakeClosed();

			RenderSettings rs = new RenderSettings();
			rs.Layer = "G01770S";

            sheetNo++;
			string id = "L" + sheetNo.ToString().PadLeft(5, '0');

			ObjectId plObj = aci.Renderer.Draw(pl, rs);
			AddXdata2(new Xdata("MILEREX_Multiplot", "Lomakkeet", Xdata.Types.String, id), plObj);
		}

		/// <summary>
		/// Builds a full circle from two half arcs between the left and right points, merged into
		/// one PolyArc, and draws it through the shared Soundings.SCad renderer.
		/// </summary>
		private void drawSheetCircle(Point3d p, double radius, RenderSettings rs)
        {
			Point3d p3 = new Point3d(p.X - radius, p.Y, 0);
			Point3d p4 = new Point3d(p.X + radius, p.Y, 0);
			Arc a3 = new Arc(radius, new Line(p3, p4));
			Arc a4 = new Arc(radius, new Line(p4, p3));
			PolyArc pa2 = new PolyArc(a3);
			pa2.Merge(a4, true);
			Soundings.SCad.aci.Renderer.Draw(pa2, rs);
		}

		//PRIVATE
		private string DateTimeForUs(DateTime zeit)
		{
			return zeit.Date.ToString().PadLeft(2, '0') +
					  zeit.Month.ToString().PadLeft(2, '0') +
					  zeit.Year.ToString();
		}

        /// <summary>
        /// Returns false when the id is not an AutocadObjectId or the object is not an Entity.
        /// Otherwise it attaches one named xdata value inside a committed transaction and returns
        /// true.
        /// </summary>
        private bool AddXdata2(Xdata xdata, ObjectId objId)
		{
			AutocadObjectId acadObjId = objId as AutocadObjectId;
			if (acadObjId == null)
				return false;

			using ( TransactionHelper tr = new TransactionHelper() )
			{
				Entity ent = tr.CurTransaction.GetObject(acadObjId.AcadObjId,
														 OpenMode.ForWrite) as Entity;
				if (ent == null)
					return false;

				// add xdata to object
				ResultBuffer rb = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName,
																  xdata.AppName),
												   new TypedValue((int)DxfCode.ExtendedDataControlString, "{"),
												   new TypedValue((int)DxfCode.ExtendedDataAsciiString, xdata.Name.ToString()),
												   new TypedValue((int)xdata.Type, xdata.Value),
												   new TypedValue((int)DxfCode.ExtendedDataControlString, "}"));

				WriteXData(xdata.AppName, ent, rb, tr.CurTransaction);
				tr.Commit();
			}

			return true;
		}

		/// <summary>
		/// The application must be registered in the RegApp table before its xdata can be attached.
		/// Registration happens in the caller's transaction.
		/// </summary>
		private void WriteXData(string xdataAppName,
								DBObject obj,
								ResultBuffer rb,
								Transaction tr)
		{
			Document Document = Application.DocumentManager.MdiActiveDocument;
			
			RegAppTable appTable = (RegAppTable)tr.GetObject(Document.Database.RegAppTableId,
															 OpenMode.ForRead);
			if ( !appTable.Has( xdataAppName ) )
			{
				RegAppTableRecord ratr = new RegAppTableRecord();
				ratr.Name = xdataAppName;
				
				appTable.UpgradeOpen();
				
				appTable.Add(ratr);
				tr.TransactionManager.AddNewlyCreatedDBObject(ratr,
															  true);
			}
			
			// Without existing xdata for this application, the whole buffer is assigned. Otherwise
			// every item but the leading application name is appended, so earlier groups stay on
			// the object.
			ResultBuffer arb = obj.GetXDataForApplication(xdataAppName);
			if (arb == null)
			{
				obj.XData = rb;
				return;
			}

			ResultBufferEnumerator e = rb.GetEnumerator();

			bool shouldSkip = true;
			while (e.MoveNext())
			{
				if (shouldSkip)
				{
					shouldSkip = false;
					continue;
				}

				arb.Add(e.Current);
			}
			obj.XData = arb;
        }

        /// <summary>
        /// Turns a user selection of symbols into SoundingsRow objects. Each one carries
        /// coordinates from so_location and its sounding and measurement table names. A row is kept
        /// only if its sounding table has the point under a project matching the LIKE pattern proj.
        /// </summary>
        public List<SoundingsRow> SelectSoundings(string prompt, string proj, string layer)
        {
            var srList = new List<SoundingsRow>();
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            var proSnrSymid = Soundings.SCad.GetProSnrSymid(prompt, layer);
            if (proSnrSymid.Count > 0)
            {
                // Status text shown while the per-symbol queries run. The newline at the end of
                // the method closes this line.
                ed.WriteMessage("\nHetkinen..");
                
                foreach (string[] symbol in proSnrSymid)
                {
                    string dbProject = symbol[0];
                    // SNR and type come from xdata text. long.Parse and int.Parse throw on a
                    // missing or non-numeric value.
                    long dbSnr = long.Parse(symbol[1]);
                    int symType = int.Parse(symbol[2]);
                    int symId = symType;
                    // An extensible sounding is read first as a discharge pipe. A second row for
                    // the same point is then added below as a lateral piezometer.
                    if (symType == (int)Soundings.Symbols.ExtensibleSounding)
                        symId = (int)Soundings.Symbols.DischargePipe;
                    string symbolID = general.soundingTypes.SymbolsReverse[symId.ToString()];
                    var SR = new SoundingsRow(symbolID);
                    string tmpQuery = "Select xkoord, ykoord, zkoord from so_location where " +
                                      "projekti = '" + SqlText(dbProject) + "' and snr = " + dbSnr.ToString();

                    DataTable coordTable = general.getDataFromDb.SelectDataTable(tmpQuery);

                    // A point without a so_location row is skipped entirely, including its second
                    // row.
                    if (coordTable != null && coordTable.Rows.Count > 0)
                    {
                        SR.Alength = 0.0;
                        SR.Blength = 0.0;
                        SR.Project = dbProject;
                        SR.Snr = dbSnr;
                        SR.SoundingsTable = general.soundingTypes.Soundings[ symbolID ];
                        SR.MeteringsTable = general.soundingTypes.Measurements[symbolID];
                        SR.SymId = symId;
                        SR.X = double.Parse(coordTable.Rows[0]["xkoord"].ToString());
                        SR.Y = double.Parse(coordTable.Rows[0]["ykoord"].ToString());
                        SR.Z = double.Parse(coordTable.Rows[0]["zkoord"].ToString());

                        string tmpQuery1 = "Select projekti from " + SR.SoundingsTable + " where projekti = '" +
                                           SqlText(dbProject) + "' and projekti like '" + SqlText(proj) + "' and snr = " + dbSnr.ToString();

                        DataTable exeTable = general.getDataFromDb.SelectDataTable(tmpQuery1);
                        if (exeTable != null && exeTable.Rows.Count > 0)
                            srList.Add(SR);

						if (symType == (int)Soundings.Symbols.ExtensibleSounding)
						{
							symId = (int)Soundings.Symbols.LateralPiezometer;
							symbolID = general.soundingTypes.SymbolsReverse[symId.ToString()];
							var SR2 = new SoundingsRow(symbolID);
							SR2.Alength = SR.Alength;
							SR2.Blength = SR.Blength;
							SR2.Project = SR.Project;
							SR2.Snr = SR.Snr;
							SR2.X = SR.X;
							SR2.Y = SR.Y;
							SR2.Z = SR.Z;
							SR2.SymId = symId;
							SR2.SoundingsTable = general.soundingTypes.Soundings[symbolID];
							SR2.MeteringsTable = general.soundingTypes.Measurements[symbolID];
							
							// The second row's existence check uses a table name built from SR.ID
							// and "_SOUNDING". It is not looked up in general.soundingTypes.
							string tmpQuery2 = "Select projekti from " + SR.ID + "_SOUNDING where projekti = '" +
												  SqlText(dbProject) + "' and projekti like '" + SqlText(proj) + "' and snr = " + dbSnr.ToString();

							DataTable exeTable2 = general.getDataFromDb.SelectDataTable(tmpQuery2);

							if (exeTable2 != null && exeTable2.Rows.Count > 0)
								srList.Add(SR2);
						}
					}
				}
			}
			
			ed.WriteMessage("\n");

			return srList;
        }
	}
}

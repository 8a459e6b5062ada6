/*
 * Lets an AutoCAD user pick sounding symbols tagged with "SolteVel" extended data, reads the
 * project, SNR and type combinations stored on them, and uses those combinations to erase
 * entities, move them to new layers, or load matching SoundingsRow objects from the database.
 * SheetActions then turns a list of such rows into drawn sheets: it groups rows per sounding
 * point, reads each row's tables for header values and vertical extent, and inserts either a
 * groundwater time–depth graph sheet or a standard form with diagrams and depth reference lines,
 * plus optional lab sample sheets. Each sheet is shifted right along X from the configured corner,
 * and every frame gets a running sheet number stored as xdata through the instance's sheetNo
 * counter. Many methods reach the shared instance through Soundings.SCad and query through
 * general.getDataFromDb, so both must be set up before these methods run.
 */
using System;
using System.Data;
using Cyvovo.Beldalio.SolteVel.Common;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using GARNOTRO.Base;
using GARNOTRO.Base.Drawing;
using GARNOTRO.Base.Drawing.AutocadSpecific;
using Autodesk.AutoCAD.Colors;
using DataTable = System.Data.DataTable;
using DataSet = System.Data.DataSet;
using DataRow = System.Data.DataRow;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;
using ObjectId = GARNOTRO.Base.Drawing.ObjectId;
using SelectionFilter = GARNOTRO.Base.Drawing.SelectionFilter;
using LineType = GARNOTRO.Base.Drawing.LineType;
using Point3d = LanvoVioNet.Point3d;
using PolyLine = LanvoVioNet.PolyLine;
using PolyArc = LanvoVioNet.PolyArc;
using Text = GARNOTRO.Base.Drawing.Entity.Text;

namespace Cyvovo.Beldalio.SolteVel
{
    /// <summary>
    /// Holds the AutoCAD interface and a default RenderSettings created in the constructor; sheetNo
    /// lives as long as the instance, so frame numbering keeps rising across separate SheetActions
    /// calls.
    /// </summary>
    public class NpSCad
    {
        /// <summary>
        /// Used directly by SheetActions and the frame helper; other methods go through
        /// Soundings.SCad.aci instead, which is this same object only when this instance is the one
        /// stored in Soundings.SCad.
        /// </summary>
        public AutocadInterface aci;
        public RenderSettings rs;
        /// <summary>
        /// Only incremented, once per frame drawn in drawNpMultiPlotFrame and never reset inside
        /// this class, so sheet numbers continue from one sheet and one call to the next.
        /// </summary>
        private int sheetNo;

        public NpSCad()
        {
            this.aci = new AutocadInterface();
            this.rs = new RenderSettings();
        }

        /// <summary>
        /// Reads an AutoCAD variable through VID.AcadGetSym and returns only the first value of the
        /// result buffer, and only when that value's type code is 5005, the code this method casts
        /// to string. A null buffer, an empty buffer or a first value of any other type code all
        /// give an empty string, so callers cannot tell "unset" from "not text".
        /// </summary>
        public static string AcadStringVariable(string variable)
        {
            // Passed by reference to AcadGetSym; the value it comes back with is not read here.
            int resbuf = 0;
            string returnval = string.Empty;
            ResultBuffer rb = VID.AcadGetSym(variable, ref resbuf);
            if (rb != null)
            {
                ResultBufferEnumerator rbEnum = rb.GetEnumerator();
                if (rbEnum.MoveNext())
                {
                    TypedValue tv = rbEnum.Current;
                    if (tv.TypeCode == 5005)
                        returnval = (string)tv.Value;
                }
            }
            return returnval;
        }


        /// <summary>
        /// Builds a fresh RenderSettings with only the layer set and every other setting at its
        /// default; the instance field rs is left untouched.
        /// </summary>
        public RenderSettings RS(string layer)
        {
            RenderSettings rs = new RenderSettings();
            rs.Layer = layer;
            return rs;
        }

        /// <summary>
        /// Asks the user to pick one entity and returns it converted to a PolyArc, together with
        /// the picked point flattened to Z = 0. A cancel or any other non-OK status returns null
        /// with pt left at the origin; a picked entity that the conversion does not produce as a
        /// PolyArc also returns null because of the "as" cast.
        /// </summary>
        public PolyArc GetPolyArc(string prompt, out Point3d pt)
        {
            Editor AcEd = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;

            PromptEntityOptions AcPromEntOpt3 = new Autodesk.AutoCAD.EditorInput.PromptEntityOptions(prompt);
            AcPromEntOpt3.AllowNone = true;
            PromptEntityResult AcPromEntRes3 = AcEd.GetEntity(prompt);

            // pt is an out parameter, so it must be assigned before the early return; callers get
            // the origin when nothing was picked.
            pt = new Point3d(0, 0, 0);

            if (AcPromEntRes3.Status != PromptStatus.OK)
                return null;

            pt = new Point3d(AcPromEntRes3.PickedPoint.X, AcPromEntRes3.PickedPoint.Y, 0);

            // Conversion goes through the shared Soundings.SCad instance with the default polyline
            // conversion preference, wrapping the AutoCAD id in an AutocadObjectId first.
            return (Soundings.SCad.aci.Utility.GetObjectFromId(new AutocadObjectId(AcPromEntRes3.ObjectId), PolyLineConvPreference.Default) as PolyArc);
        }
        /// <summary>
        /// Returns the raw pick result from the active document's editor, so the caller must check
        /// Status before using ObjectId or PickedPoint.
        /// </summary>
        public PromptEntityResult GetEntity(string prompt)
        {
            Editor AcEd = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
            PromptEntityOptions AcPromEntOpt3 = new Autodesk.AutoCAD.EditorInput.PromptEntityOptions(prompt);
            AcPromEntOpt3.AllowNone = true;
            return AcEd.GetEntity(prompt);
        }
        /// <summary>
        /// Passes the caller's options unchanged to the active document's editor; all prompt
        /// behaviour comes from ptopts.
        /// </summary>
        public PromptPointResult GetPoint(PromptPointOptions ptopts)
        {
            Editor AcEd = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
            return AcEd.GetPoint(ptopts);
        }
        /// <summary>
        /// Prompts for a point with a rubber-band line from basepoint. AllowNone lets the user
        /// press Enter, which comes back as PromptStatus.None instead of OK, so callers must handle
        /// both statuses.
        /// </summary>
        public PromptPointResult GetPoint(string prompt, Autodesk.AutoCAD.Geometry.Point3d basepoint)
        {
            Editor AcEd = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;

            PromptPointOptions AcPromEntOpt3 = new Autodesk.AutoCAD.EditorInput.PromptPointOptions(prompt);
            AcPromEntOpt3.UseBasePoint = true;
            AcPromEntOpt3.BasePoint = basepoint;
            AcPromEntOpt3.AllowNone = true;

            return AcEd.GetPoint(AcPromEntOpt3);
        }
        /// <summary>
        /// Prompts for the opposite corner of a rectangle; the base corner and prompt text come
        /// from pcopts.
        /// </summary>
        public PromptPointResult GetCorner(PromptCornerOptions pcopts)
        {
            Editor AcEd = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
            return AcEd.GetCorner(pcopts);
        }

        /// <summary>
        /// Runs one query through Soundings.db.ExecuteManyQueries and returns the first result
        /// table. errorText is cleared first so the message box shows only an error raised by this
        /// call; when the data set comes back without tables the message is shown and null is
        /// returned.
        /// </summary>
        private DataTable Select(string query, string connStr)
        {
            System.Collections.ArrayList arrList = new System.Collections.ArrayList();
            arrList.Add(query);
            Soundings.db.errorText = string.Empty;
            DataSet dsSelect = Soundings.db.ExecuteManyQueries(connStr, arrList);
            if (dsSelect.Tables.Count < 1)
            {
                System.Windows.Forms.MessageBox.Show(Soundings.db.errorText);
                return null;
            }
            if (dsSelect == null)
                return null;
            return dsSelect.Tables[0];
        }

        /// <summary>
        /// Doubles every single quote so the value can be placed inside a quoted SQL literal, for
        /// example ab'c becomes ab''c. Null is passed through, and when concatenated into a query
        /// string a null contributes no text.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Prompts for a selection limited to entities on the given layer that carry "SolteVel"
        /// xdata, and for each one builds a four-slot array: the entity's layer, then the PROJEKTI,
        /// SNR and LAJI xdata values. An xdata name that is absent leaves its slot null. Arrays are
        /// kept in selection order, one per distinct combination, and EraseLaProSnrSymid and
        /// ChLayerToSoIdSnr rely on exactly this slot layout.
        /// </summary>
        public System.Collections.Generic.List<string[]> GetLaProSnrSymid(string prompt, string layer)
        {
            SelectionFilter filter = new SelectionFilter();
            filter.XdataAppNames.Add("SolteVel");
            filter.Layers.Add(layer);
            System.Collections.Generic.List<ObjectId> objIds = Soundings.SCad.aci.Utility.GetFilterSelectionSet(filter, false, prompt);
            System.Collections.Generic.List<string> procomb = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<string[]> foundedstuff = new System.Collections.Generic.List<string[]>();
            foreach (ObjectId oid in objIds)
            {
                RenderSettings r = Soundings.SCad.aci.Utility.GetRenderSettings(oid);
                System.Collections.Generic.List<Xdata> xdOL = Soundings.SCad.aci.Utility.GetXdataByAppName("SolteVel", oid);
                string[] result = new string[4];
                result[0] = r.Layer;
                for (int i = 0; i < xdOL.Count; i++)
                {
                    if (xdOL[i].Name == "PROJEKTI")
                        result[1] = xdOL[i].Value.ToString();
                    else if (xdOL[i].Name == "SNR")
                        result[2] = xdOL[i].Value.ToString();
                    else if (xdOL[i].Name == "LAJI")
                        result[3] = xdOL[i].Value.ToString();
                }
                // The duplicate key joins the four slots with "|", e.g. layer G1, project P1, SNR
                // 12, type 1702 gives "G1|P1|12|1702". A null slot adds no text, so a missing
                // value and an empty value produce the same key and only the first such entity is
                // kept.
                string procrosym = result[0] + "|" + result[1] + "|" + result[2] + "|" + result[3];
                if (!procomb.Contains(procrosym))
                {
                    foundedstuff.Add(result);
                    procomb.Add(procrosym);
                }
            }
            return foundedstuff;
        }

        /// <summary>
        /// Same selection and deduplication as GetLaProSnrSymid but without the layer, giving
        /// three-slot arrays [project, snr, type]. SelectSoundings parses slot 1 as a long and slot
        /// 2 as an int, so non-numeric xdata there makes that caller throw.
        /// </summary>
        public System.Collections.Generic.List<string[]> GetProSnrSymid(string prompt, string layer)
        {
            SelectionFilter filter = new SelectionFilter();
            filter.XdataAppNames.Add("SolteVel");
            filter.Layers.Add(layer);
            System.Collections.Generic.List<ObjectId> objIds = Soundings.SCad.aci.Utility.GetFilterSelectionSet(filter,false,prompt);
            System.Collections.Generic.List<string> procomb = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<string[]> foundedstuff = new System.Collections.Generic.List<string[]>();
            foreach (ObjectId oid in objIds)
            {
                Soundings.SCad.aci.Utility.GetRenderSettings(oid);
                System.Collections.Generic.List<Xdata> xdOL = Soundings.SCad.aci.Utility.GetXdataByAppName("SolteVel", oid);
                string[] result = new string[3];
                for (int i = 0; i < xdOL.Count; i++)
                {
                    if (xdOL[i].Name == "PROJEKTI")
                        result[0] = xdOL[i].Value.ToString();
                    else if (xdOL[i].Name == "SNR")
                        result[1] = xdOL[i].Value.ToString();
                    else if (xdOL[i].Name == "LAJI")
                        result[2] = xdOL[i].Value.ToString();
                }
                // Key example: project P1, SNR 12, type 1702 gives "P1|12|1702"; several symbols
                // of the same point and type on the layer collapse to one array.
                string procrosym = result[0] + "|" + result[1] + "|" + result[2];
                if (!procomb.Contains(procrosym))
                {
                    foundedstuff.Add(result);
                    procomb.Add(procrosym);
                }
            }
            return foundedstuff;
        }
        /// <summary>
        /// For each four-slot combination, runs the filtered selection on the combination's layer
        /// with the true flag and an empty prompt, then erases the entities whose PROJEKTI, SNR and
        /// LAJI xdata values equal slots 1, 2 and 3. Values are compared as text from ToString, so
        /// "12" and "012" do not match.
        /// </summary>
        public void EraseLaProSnrSymid(System.Collections.Generic.List<string[]> combinations)
        {
            foreach (string[] combo in combinations)
            {
                SelectionFilter filter = new SelectionFilter();
                filter.XdataAppNames.Add("SolteVel");
                filter.Layers.Add(combo[0]);
                System.Collections.Generic.List<ObjectId> objIds = Soundings.SCad.aci.Utility.GetFilterSelectionSet(filter, true, "");
                foreach (ObjectId oid in objIds)
                {
                    System.Collections.Generic.List<Xdata> xdOL = Soundings.SCad.aci.Utility.GetXdataByAppName("SolteVel", oid);
                    // org counts matching named values; the first mismatch breaks out of the scan,
                    // and an entity is erased only when org ends exactly at 3.
                    int org = 0;
                    for (int i = 0; i < xdOL.Count; i++)
                    {
                        if (xdOL[i].Name == "PROJEKTI")
                            if (xdOL[i].Value.ToString() != combo[1]) break; else org++;
                        else if (xdOL[i].Name == "SNR")
                            if (xdOL[i].Value.ToString() != combo[2]) break; else org++;
                        else if (xdOL[i].Name == "LAJI")
                            if (xdOL[i].Value.ToString() != combo[3]) break; else org++;
                    }
                    if (org == 3)
                        Soundings.SCad.aci.Utility.EraseEntity(oid);
                }
            }
        }
        /// <summary>
        /// For each four-slot combination, builds a new layer name and moves every matching entity
        /// onto it. InspectionType, built from the type code in slot 3, supplies the column name
        /// tun1, whose value is read from WSIJA for the project and SNR. Example: layer G1,
        /// looked-up value A7 and SNR 12 give "G1A7$12"; a DBNull value gives "G1_$12". When WSIJA
        /// has no row the combination is skipped. int.Parse and long.Parse throw on non-numeric
        /// slots, which stops the remaining combinations as well.
        /// </summary>
        public void ChLayerToSoIdSnr(System.Collections.Generic.List<string[]> combinations)
        {
            foreach (string[] combo in combinations)
            {
                Cyvovo.Beldalio.SolteVel.Common.InspectionType nptype = new Cyvovo.Beldalio.SolteVel.Common.InspectionType(int.Parse(combo[3]));
                string tun1 = nptype.tun1;
                long snr = long.Parse(combo[2]);
                DataTable tunn = general.getDataFromDb.SelectDataTable("Select " + tun1 + " from WSIJA where PROJEKTI = '" + SqlText(combo[1]) + "' and SNR = " + snr.ToString());
                if (tunn.Rows.Count >= 1)
                {
                    string sss = "_";
                    if (tunn.Rows[0][0] != System.DBNull.Value)
                        sss = tunn.Rows[0][0].ToString();
                    string layerName = combo[0] + sss + "$" + combo[2];
                    SelectionFilter filter = new SelectionFilter();
                    filter.XdataAppNames.Add("SolteVel");
                    filter.Layers.Add(combo[0]);
                    // Entities are matched the same way as in EraseLaProSnrSymid: the scan stops
                    // at the first differing value and only a count of exactly 3 moves the entity.
                    System.Collections.Generic.List<ObjectId> objIds = Soundings.SCad.aci.Utility.GetFilterSelectionSet(filter, true, "");
                    foreach (ObjectId oid in objIds)
                    {
                        System.Collections.Generic.List<Xdata> xdOL = Soundings.SCad.aci.Utility.GetXdataByAppName("SolteVel", oid);
                        int org = 0;
                        for (int i = 0; i < xdOL.Count; i++)
                        {
                            if (xdOL[i].Name == "PROJEKTI")
                                if (xdOL[i].Value.ToString() != combo[1]) break; else org++;
                            else if (xdOL[i].Name == "SNR")
                                if (xdOL[i].Value.ToString() != combo[2]) break; else org++;
                            else if (xdOL[i].Name == "LAJI")
                                if (xdOL[i].Value.ToString() != combo[3]) break; else org++;
                        }
                        if (org == 3)
                            ChLayer(oid, layerName);
                    }
                }
            }
        }
        /// <summary>
        /// Moves one entity to the given layer in its own transaction, creating the layer first
        /// with the entity's current colour; ids that are not AutocadObjectId are ignored. The
        /// layer must exist before the assignment because AutoCAD rejects a layer name that is not
        /// in the layer table.
        /// </summary>
        private void ChLayer(ObjectId objId, string layer)
        {
            AutocadObjectId acadObjId = objId as AutocadObjectId;
            if (acadObjId == null)
                return;
            using (TransactionHelper th = new TransactionHelper())
            {
                Entity ent = th.CurTransaction.GetObject(acadObjId.AcadObjId, OpenMode.ForWrite) as Entity;
                string oldLayer = ent.Layer;
                CreateLayer(layer,ent.Color,th.CurTransaction);
                ent.Layer = layer;
                th.Commit();
            }
        }
        /// <summary>
        /// Leaves the table untouched when the layer already exists, so the colour comes from the
        /// first entity moved onto a new layer. Otherwise the table is upgraded to write, a record
        /// with the name and colour is added, and it is registered with the caller's transaction so
        /// it commits or rolls back together with the layer change.
        /// </summary>
        private void CreateLayer(string layer,Color c,Transaction tr)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            LayerTable layerTab = tr.GetObject(doc.Database.LayerTableId, OpenMode.ForRead) as LayerTable;
            if (layerTab.Has(layer))
                return;
            layerTab.UpgradeOpen();
            LayerTableRecord ltr = new LayerTableRecord();
            ltr.Name = layer;
            ltr.Color = c;
            layerTab.Add(ltr);
            tr.AddNewlyCreatedDBObject(ltr, true);
        }
        #region symSorterPart

        /// <summary>
        /// Indexed directly by the termination type read in SheetActions; index 0 is the empty text
        /// used when no type was found, and the array holds eight entries, so only types 0 to 7 can
        /// be looked up.
        /// </summary>
        public string[] terminationText = new string[] {"",
			"Määräsyvyys","Tiivis maakerros","Kivi tai lohkare","Kivi, lohkare tai kallio",
			"Kallio","Varmistettu kallio","Tanko juuttui kiviin"};

        /// <summary>
        /// Maps a lab sample slot 0–4 to a line type name so each grain curve and its legend line
        /// on a lab sheet are told apart; slot 0 and any value outside 1–4 give CONTINUOUS.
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
        /// Indexed by SymId - 1700 to build the list of investigations written on a sheet, e.g.
        /// SymId 1702 gives "Paino"; entries that are plain numbers have no name of their own. The
        /// twenty entries cover SymId 1700 to 1719 only.
        /// </summary>
        public string[] serie17 = new string[] {"Tulkinta","Täry","Paino","1703","Heijari","Siipi","Putki",
			"Kallionäyte","Koekuoppa", "Purheijari","Cptu","Porakone","1712","1713","1714","Häiriintynyt",
			"Häiriintymätön","1717","Orsivesi","Pohjavesi"};
        
        /// <summary>
        /// Reads a date by fixed positions in DD.MM.YYYY form: day from characters 0–1, month from
        /// 3–4 and year from 6–9, without checking the separators. The "00.00.0000" default that
        /// callers pass for missing values gives day, month and year 0, which the DateTime
        /// constructor rejects with an exception.
        /// </summary>
        System.DateTime TimeString2Date(string date)
        {
            int day = int.Parse(date.Substring(0, 2));
            int mon = int.Parse(date.Substring(3, 2));
            int year = int.Parse(date.Substring(6, 4));
            return new System.DateTime(year, mon, day);
        }
        /// <summary>
        /// Draws one sheet per group of rows. Rows with SymId 1700 are removed from the caller's
        /// list itself, then the remaining rows are walked in order and collected into diaRows; the
        /// group is drawn when the point changes or the row closes it. Each group is sorted, each
        /// row's soundings table is read for header attributes and for the vertical extent, and
        /// then either a groundwater graph sheet or a standard form with diagrams and reference
        /// lines is drawn, plus lab sheets when enabled. After every group, successful or failed,
        /// sheetCorner moves right so the next sheet never overlaps. soptDs dates may be reordered
        /// in place.
        /// </summary>
        public void SheetActions(System.Collections.Generic.List<SoundingsRow> soundingsRows, ref Globals GBL, NpSOptionsDs soptDs)
        {
            Editor AcEd = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
            DataDrawHandler drawHandler = new DataDrawHandler();
            // Block file paths come from the static Soundings.GBL, not from the GBL parameter, so
            // both must describe the same setup.
            string npphdrawing = System.IO.Path.Combine(Soundings.GBL.SymbolPath, "lomakeb." + Soundings.GBL.SymbolExtension);
            string npphdrawingmulti = System.IO.Path.Combine(Soundings.GBL.SymbolPath, "lomake3b." + Soundings.GBL.SymbolExtension);
            string npphdrawingraku = System.IO.Path.Combine(Soundings.GBL.SymbolPath, "lomake4." + Soundings.GBL.SymbolExtension);
            string npgwdrawing = System.IO.Path.Combine(Soundings.GBL.SymbolPath, "pohjavesib." + Soundings.GBL.SymbolExtension);
            // Standard and groundwater form blocks and the depth reference lines go on
            // ATKSheetLayer, while lab blocks and everything drawn with ATKsh go on
            // ATKSheetLayerOrG.
            string ATKSheetLayer = "G01762S";
            string ATKSheetLayerOrG = "G01763S"; //erityislayer, jolle on eri värit
            // Shared by all drawing in the method; the grain-curve code changes its LineType per
            // sample slot, and the last type set stays in effect for later draws with ATKsh,
            // including groundwater graph lines on later sheets.
            RenderSettings ATKsh = new RenderSettings();
            ATKsh.Layer = ATKSheetLayerOrG;
            ATKsh.LineTypeScale = 1;
            ATKsh.AcadLinetypeGeneration = true;

            DateTime dt = DateTime.Now;
            // Date written on every sheet, without zero padding, e.g. day 5 of month 3 becomes
            // "5.3." followed by the four-digit year.
            string ndt = dt.Day.ToString() + "." + dt.Month.ToString() + "." + dt.Year.ToString();

            Point3d sheetCorner = new Point3d(GBL.SheetCornerX, GBL.SheetCornerY, 0);
            // Width of one sheet step along X; addx collects the extra steps taken by lab sheets
            // of the current group and is added to the move after the group.
            double x = 220; //breidd
            double addx = 0;
            System.Collections.Generic.List<SoundingsRow> diaRows = new System.Collections.Generic.List<SoundingsRow>();


            Soundings.SymidSorterClass sySorter = new Soundings.SymidSorterClass();
            // Removes SymId 1700 rows from the caller's list in place, so the caller sees the
            // shortened list afterwards.
            for (int i = 0; i < soundingsRows.Count; i++)
            {
                SoundingsRow one = soundingsRows[i];
                if (one.SymId == 1700)
                {
                    soundingsRows.RemoveAt(i);
                    if (i > 0)
                        i--;
                }
            }
            for (int i = 0; i < soundingsRows.Count; i++)
            {
                SoundingsRow row = soundingsRows[i];
                try
                {
                    diaRows.Add(row);

                    // With SheetSamePointToOne on, a row is held back while the next row has the
                    // same Snr, so consecutive rows of one point build up in diaRows and the sheet
                    // is drawn at the last of them; e.g. Snr sequence 5, 5, 7 gives one sheet for
                    // the two 5 rows and one for 7. With GroundWaterGraph on, a 1718 or 1719 row
                    // closes the group at once. Grouping depends on rows of one point being
                    // adjacent, and the last row in the list always closes its group.
                    if (i < soundingsRows.Count - 1 && GBL.SheetSamePointToOne)
                    {
                        if ((row.SymId != 1719 || !soptDs.Section[0].GroundWaterGraph) &&
                          (row.SymId != 1718 || !soptDs.Section[0].GroundWaterGraph))
                        {
                            SoundingsRow next = soundingsRows[i + 1];
                            if (next.Snr == row.Snr)
                                continue;
                        }
                    }

                    // sySorter decides the order inside a sheet; after sorting, diaRows[0]
                    // supplies the sheet's coordinates and decides between the groundwater graph
                    // and the standard form.
                    if (diaRows.Count > 0)
                        diaRows.Sort(sySorter);
                    //	Local helper string variables.
                    string project = String.Empty;
                    string procTypOper = String.Empty;
                    string rigType = String.Empty;
                    string equipment = String.Empty;
                    string measClass = String.Empty;
                    string status17 = String.Empty;
                    string drilledInts = String.Empty;
                    // -999.9 marks "no groundwater level yet"; the checks below compare against
                    // -999.0 so a real value replaces it exactly once.
                    double gwDept = -999.9;				//	Pohjaveden pinta
                    double endDepth = 0.0;			//	Loppusyvyys
                    int terminationType = 0;		//	Päättymistapa

                    //	Length variables used in the calculation of sheetcorners for the next sounding.
                    double extraLengthI = 0;
                    double sheetLengthEndCoord = 0; //Zed kirjataan selväsydeksi juuri tässä, mutta sama kaikille diapisteille
                    // Bottom of the drawn range; starts at the first row's Z and is only ever
                    // lowered by each row's end depth or pipe bottom.
                    double sheetOrigoHeightCoord = 0;

                    string graphPipeHigh = string.Empty;
                    string graphCableHigh = string.Empty;
                    string graphPipeLow = string.Empty;
                    // Defaults for the groundwater graph's time axis; the graph code below
                    // overwrites them from measurements or from the option dates.
                    DateTime gwgStart = new DateTime(1950, 1, 1);
                    DateTime gwgEnd = DateTime.Now;
                    double gwMin = 0;
                    double gwMaxGive = 1;

                    Attributes attr = new Attributes();
                    // Every row of the group reads its own soundings table; Rows[0] is read
                    // directly in several places, so a table with no row for the point throws and
                    // sends the whole group to the catch below.
                    for (int j = 0; j < diaRows.Count; j++)
                    {
                        SoundingsRow dRow = diaRows[j];
                        DataSet ds = general.getDataFromDb.Select("Select * from " + dRow.SoundingsTable + " where projekti = '" + SqlText(dRow.Project) + "' and snr = " + dRow.Snr.ToString(), dRow.SoundingsTable);
                        DataTable table = ds.Tables[dRow.SoundingsTable];
                        // Header values and coordinates come from the first row after sorting
                        // only; sheet top and bottom start at its Z.
                        if (j == 0)
                        {
                            sheetOrigoHeightCoord = dRow.Z;
                            sheetLengthEndCoord = dRow.Z;
                            procTypOper = DataBaseOperations.CheckStringColumn(table, "lahdetyo", 0, string.Empty);
                            project = DataBaseOperations.CheckStringColumn(table, "ptunnus", 0, string.Empty);
                            // The work name is looked up only when both lahdetyo and ptunnus are
                            // non-empty; otherwise A2VAL is written as empty text.
                            if (procTypOper != String.Empty && project != string.Empty) //TIEDOT varsinaiseksi työ nimeksi
                            {
                                DataTable hrti = general.getDataFromDb.SelectDataTable("Select tyonimi from vidtyonimi where lahdetyo = '" + SqlText(procTypOper) + "' and ptunnus = '" + SqlText(project) + "'");
                                if (hrti != null && hrti.Rows.Count > 0)
                                {
                                    rigType = DataBaseOperations.CheckStringColumn(hrti, "tyonimi", 0, string.Empty);
                                }
                            }
                            attr.Add("D1VAL", procTypOper);
                            attr.Add("A3VAL", project);
                            attr.Add("A2VAL", rigType);

                            attr.Add("B2VAL", dRow.X.ToString("F3"));
                            attr.Add("B3VAL", dRow.Y.ToString("F3"));
                            attr.Add("B4VAL", dRow.Z.ToString("F3"));
                        }
                        // Rows of type 1718 or 1719 either collect data for a separate groundwater
                        // graph or, in the normal case, widen the form's vertical range by the
                        // pipe top and bottom.
                        if (dRow.SymId == 1719 || dRow.SymId == 1718)
                        {
                            //orsisondin, yleensa ihan sama metodi, poislukien ihan lopetukset, ja niiden tayden laskentaan
                            if (soptDs.Section[0].GroundWaterGraph) //laitetaan pohjavesi erilliselle
                            {
                                double dPipeH = DataBaseOperations.CheckDoubleAndConvert(table.Rows[0]["putkenylapkorko"], 0);
                                double dGwH = DataBaseOperations.CheckDoubleAndConvert(table.Rows[0]["siivilaosanpit"], 0);
                                double dPipeL = DataBaseOperations.CheckDoubleAndConvert(table.Rows[0]["putkenalapkorko"], 0);
                                // A value of 0 counts as missing for pipe top and pipe bottom, and
                                // the screen value must be positive to be shown, so those
                                // attributes stay empty.
                                if (dPipeH != 0)
                                    graphPipeHigh = dPipeH.ToString("F2");
                                if (dGwH > 0)
                                    graphCableHigh = dGwH.ToString("F2");
                                if (dPipeL != 0)
                                    graphPipeLow = dPipeL.ToString("F2");


                                //muutoksen korkeus ja syvyys
                                string qMuK = "Select min(syvyys), max(syvyys), substr(to_char(min(pvm),'DD.MM.YYYY'),1,10),substr(to_char(max(pvm),'DD.MM.YYYY'),1,10) from " +
                                    dRow.MeteringsTable + " where projekti = '" + SqlText(dRow.Project) + "' and snr = " + dRow.Snr.ToString();
                                // When the time limit is on, reversed option dates are swapped in
                                // soptDs itself, so every later use sees them ordered. The date
                                // filter is appended only when the range spans at least one whole
                                // day.
                                if (soptDs.Section[0].GWGraphTimeLimit)
                                {
                                    DateTime ak = soptDs.Section[0].BeginDate;
                                    DateTime al = soptDs.Section[0].EndDate;
                                    if (ak > al)
                                    {
                                        soptDs.Section[0].BeginDate = al;
                                        soptDs.Section[0].EndDate = ak;
                                    }
                                    TimeSpan tsps = soptDs.Section[0].EndDate - soptDs.Section[0].BeginDate;
                                    if (tsps.Days >= 1)
                                    {
                                        ak = soptDs.Section[0].BeginDate;
                                        al = soptDs.Section[0].EndDate;
                                        string qwlimit = " and pvm between to_date('" + ak.Day.ToString().PadLeft(2, '0') + "." + ak.Month.ToString().PadLeft(2, '0') + "." + ak.Year.ToString() +
                                          "','DD.MM.YYYY') and to_date('" + al.Day.ToString().PadLeft(2, '0') + "." + al.Month.ToString().PadLeft(2, '0') + "." +
                                          al.Year.ToString() + "','DD.MM.YYYY') ";
                                        qMuK += qwlimit;
                                    }
                                }

                                DataTable ptable = general.getDataFromDb.SelectDataTable(qMuK);

                                // A DBNull in the min date column means the query matched no
                                // measurement rows, which sends the code to the default scale and
                                // time range below.
                                if (ptable != null && ptable.Rows.Count > 0 && ptable.Rows[0][2] != System.DBNull.Value)
                                {
                                    // Depth axis: max is rounded up and min lowered by 0.1 then
                                    // floored; a span under 2.1 is widened by lowering min one
                                    // more unit. Example: depths 1.35 to 2.6 give max 3 and min
                                    // floor(1.25) = 1; span 2 < 2.1 so min becomes 0 and the axis
                                    // covers 0 to 3.
                                    gwMin = DataBaseOperations.CheckDoubleAndConvert(ptable.Rows[0][0], 0);
                                    gwMaxGive = DataBaseOperations.CheckDoubleAndConvert(ptable.Rows[0][1], 0);
                                    //ceil
                                    gwMaxGive = System.Math.Ceiling(gwMaxGive);
                                    gwMin = System.Math.Floor(gwMin - 0.1); //ei ole milleja tehty vielä
                                    if (gwMaxGive - gwMin < 2.1)
                                    {
                                        //si pikkaisen suurempi asteikko kaks metriä et ei oo rumaa
                                        gwMin--;
                                    }

                                    // Dates come back as DD.MM.YYYY text from the query, which
                                    // TimeString2Date reads by fixed positions.
                                    string mpvm = DataBaseOperations.CheckStringAndConvert(ptable.Rows[0][2], "00.00.0000");
                                    string maxpvm = DataBaseOperations.CheckStringAndConvert(ptable.Rows[0][3], "00.00.0000");
                                    //si max ja min ajasta laitetaan, kai eki
                                    //mutta no javitus että kuukauden mitta
                                    if (!soptDs.Section[0].GWGraphTimeLimit)
                                    {
                                        gwgStart = TimeString2Date(mpvm);
                                        gwgEnd = TimeString2Date(maxpvm);
                                        TimeSpan ts = gwgEnd - gwgStart;
                                        if (ts.Days < 30) //30 päivän tarkastelujakso
                                            gwgEnd = gwgEnd.AddDays(30 - ts.Days);
                                    }
                                    else
                                    {
                                        gwgStart = soptDs.Section[0].BeginDate;
                                        gwgEnd = soptDs.Section[0].EndDate;
                                    }
                                }
                                else
                                {
                                    // No measurements: a unit depth axis from 0 to 1, and the
                                    // default or option time range.
                                    gwMin = 0;
                                    gwMaxGive = 1;
                                    if (!soptDs.Section[0].GWGraphTimeLimit)
                                    {
                                        gwgStart = new DateTime(1950, 1, 1);
                                        gwgEnd = DateTime.Now;
                                    }
                                    else
                                    {
                                        gwgStart = soptDs.Section[0].BeginDate;
                                        gwgEnd = soptDs.Section[0].EndDate;
                                    }
                                }
                            }
                            else //normaali tilanne
                            {
                                // Pipe top defaults to the point's Z and pipe bottom to Z - 1 when
                                // the columns are empty; the top can raise the sheet's upper end.
                                double tPipeH = DataBaseOperations.CheckDoubleAndConvert(table.Rows[0]["putkenylapkorko"], dRow.Z);
                                double tPipeL = DataBaseOperations.CheckDoubleAndConvert(table.Rows[0]["putkenalapkorko"], dRow.Z - 1);

                                sheetLengthEndCoord = Math.Max(sheetLengthEndCoord, tPipeH);

                                DataTable ptable = general.getDataFromDb.SelectDataTable("Select min(syvyys) from " + dRow.MeteringsTable + " where projekti = '" + SqlText(dRow.Project) + "' and snr = " + dRow.Snr.ToString());

                                if (ptable != null)
                                {
                                    if (ptable.Rows.Count > 0)
                                    {
                                        // The smallest syvyys value, when present, replaces tPipeL
                                        // if smaller, and the result can only lower the sheet
                                        // bottom; a null value falls back to tPipeL and changes
                                        // nothing.
                                        double _dpt = DataBaseOperations.CheckDoubleAndConvert(ptable.Rows[0][0], tPipeL);
                                        tPipeL = Math.Min(tPipeL, _dpt);
                                    }
                                }
                                sheetOrigoHeightCoord = Math.Min(sheetOrigoHeightCoord, tPipeL);
                            }
                        }
                        else if (dRow.SymId == 1715 || dRow.SymId == 1716 || dRow.SymId == 1708)
                        {
                            // For 1715, 1716 and 1708 the bottom is Z minus the larger of max
                            // syvyys and max syvyys2, each 0 when absent. Example: Z 10, maxima
                            // 3.2 and 4.0 give a bottom candidate of 6.0.
                            double maxSyva = 0;
                            double maxSyvb = 0;

                            DataTable ptable = general.getDataFromDb.SelectDataTable("Select max(syvyys) from " + dRow.MeteringsTable + " where projekti = '" + SqlText(dRow.Project) + "' and snr = " + dRow.Snr.ToString());
                            if (ptable != null)
                            {
                                if (ptable.Rows.Count > 0)
                                {
                                    maxSyva = DataBaseOperations.CheckDoubleAndConvert(ptable.Rows[0][0], maxSyva);
                                }
                            }
                            DataTable ptable2 = general.getDataFromDb.SelectDataTable("Select max(syvyys2) from " + dRow.MeteringsTable + " where projekti = '" + SqlText(dRow.Project) + "' and snr = " + dRow.Snr.ToString());
                            if (ptable2 != null)
                            {
                                if (ptable2.Rows.Count > 0)
                                {
                                    maxSyvb = DataBaseOperations.CheckDoubleAndConvert(ptable2.Rows[0][0], maxSyvb);
                                }
                            }
                            maxSyva = Math.Max(maxSyva, maxSyvb);
                            sheetOrigoHeightCoord = System.Math.Min(sheetOrigoHeightCoord, dRow.Z - maxSyva);
                        }
                        else
                        {
                            // Every other type uses paattymissyv, 0.1 when empty. For 1707 the
                            // depth is scaled by the sine of poraussuunta read on a 400-per-turn
                            // scale: 100 gives π/2 and the full depth, 50 gives π/4 and about
                            // 0.707 of it.
                            double ssyvya = 0.1;
                            ssyvya = DataBaseOperations.CheckDoubleAndConvert(table.Rows[0]["paattymissyv"], ssyvya);
                            if (dRow.SymId == 1707)
                            {
                                double poria = DataBaseOperations.CheckDoubleAndConvert(table.Rows[0]["poraussuunta"], 100);
                                poria = poria / 200 * Math.PI;
                                sheetOrigoHeightCoord = System.Math.Min(sheetOrigoHeightCoord, dRow.Z - ssyvya * System.Math.Sin(poria));//ennenpitkaa paperimittaisena
                            }
                            else
                                sheetOrigoHeightCoord = System.Math.Min(sheetOrigoHeightCoord, dRow.Z - ssyvya);
                        }

                        // The first row with a non-empty tutkpvm sets D3VAL; text is cut at the
                        // first space found beyond index 1, so a date followed by a time keeps
                        // only the date part.
                        if (status17 == string.Empty && string.Empty != DataBaseOperations.CheckStringColumn(table, "tutkpvm", 0, ""))
                        {
                            status17 = DataBaseOperations.CheckStringAndConvert(table.Rows[0]["tutkpvm"], string.Empty);
                            if (status17 != string.Empty)
                            {
                                int pp = status17.IndexOf(" ");
                                if (pp > 1)
                                    status17 = status17.Substring(0, pp);
                            }
                            attr.Add("D3VAL", status17);
                        }

                        // The first row with a non-empty henkilo sets F1VAL, shown as the name
                        // from henkilot when one is found; once set, later rows skip this block,
                        // so the attribute is added only once. The equipment block below follows
                        // the same rule with kalusto and kalustot.
                        if (measClass == string.Empty)
                        {
                            measClass = DataBaseOperations.CheckStringColumn(table, "henkilo", 0, string.Empty);
                            if (measClass != string.Empty)
                            {
                                DataTable henhrti = general.getDataFromDb.SelectDataTable("Select nimi from henkilot where henkilo = '" + SqlText(measClass) + "'");
                                if (henhrti != null && henhrti.Rows.Count > 0)
                                {
                                    string __name = DataBaseOperations.CheckStringColumn(henhrti, "nimi", 0, string.Empty);
                                    if (__name != string.Empty)
                                        measClass = __name;
                                }
                                attr.Add("F1VAL", measClass);
                            }
                        }
                        if (equipment == string.Empty)
                        {
                            equipment = DataBaseOperations.CheckStringColumn(table, "kalusto", 0, string.Empty);
                            if (equipment != string.Empty)
                            {
                                DataTable kalhrti = general.getDataFromDb.SelectDataTable("Select nimi from kalustot where kalusto = '" + SqlText(equipment) + "'");
                                if (kalhrti != null && kalhrti.Rows.Count > 0)
                                {
                                    string __name = DataBaseOperations.CheckStringColumn(kalhrti, "nimi", 0, string.Empty);
                                    if (__name != string.Empty)
                                        equipment = __name;
                                }
                                attr.Add("F3VAL", equipment);
                            }
                        }
                        // End depth comes from the first row with SymId below 1712 whose ordered
                        // meterings yield at least 0.001; the soil type returned through lsot is
                        // not used here.
                        if (endDepth < 0.001)
                        {
                            if (dRow.SymId < 1712)
                            {
                                DataTable ptable = general.getDataFromDb.SelectDataTable("Select * from " + dRow.MeteringsTable + " where projekti = '" + SqlText(dRow.Project) + "' and snr = " + dRow.Snr.ToString() + " order by syvyys");
                                string lsot = string.Empty;
                                endDepth = Mining.GetStartHoleDepthAndPossibleStartSoilType(ptable, ref lsot);
                            }
                        }
                        // The first row with a real pohjavpinta value supplies the groundwater
                        // level; later rows do not overwrite it.
                        if (gwDept < -999.0)
                        {
                            gwDept = DataBaseOperations.CheckDoubleColumn(table, "pohjavpinta", 0, -999.9);
                        }
                        // The first row with a termination type of 1 or more supplies it; this
                        // value indexes terminationText below.
                        if (terminationType < 1)
                        {
                            terminationType = DataBaseOperations.CheckIntColumn(table, 0, "paattymistapa", 0);
                        }
                        // Investigation names are joined with ", " in sorted row order, e.g.
                        // "Paino, Heijari".
                        if (drilledInts != string.Empty)
                            drilledInts += ", ";
                        drilledInts += serie17[dRow.SymId - 1700];

                        // With AnalysisReport on, each 1715 or 1716 row gets its own lab sheet(s)
                        // placed right of the group's main sheet. Each lab sheet holds up to five
                        // samples in slots a–e, 25 units apart, and addx grows by 220 per lab
                        // sheet so the next group starts past them.
                        if (soptDs.Section[0].AnalysisReport)
                        {
                            if (dRow.SymId == 1715 || dRow.SymId == 1716)
                            {
                                DataTable labTable = general.getDataFromDb.SelectDataTable("Select * from " + dRow.MeteringsTable +
                                    " where projekti = '" + SqlText(dRow.Project) + "' and snr = " + dRow.Snr.ToString() + " order by syvyys");
                                Attributes labattr = new Attributes();
                                // addx grows before placement, so the first lab sheet lands one
                                // full step right of the main sheet's corner.
                                addx += x;
                                labattr.Add("D1VAL", DataBaseOperations.CheckStringColumn(table, "lahdetyo", 0, string.Empty));
                                labattr.Add("A3VAL", project);
                                labattr.Add("A2VAL", rigType);

                                labattr.Add("B2VAL", dRow.X.ToString("F3"));
                                labattr.Add("B3VAL", dRow.Y.ToString("F3"));
                                labattr.Add("B4VAL", dRow.Z.ToString("F3"));

                                int pagebreak = 1;
                                labattr.Add("A1VAL", pagebreak.ToString());
                                labattr.Add("PVM", ndt);

                                Point3d hspt = new Point3d(sheetCorner.X + addx, sheetCorner.Y, 0);
                                aci.Utility.InsertBlock(hspt,
                                            npphdrawingmulti, 1, 1, 0 /*orto*/,
                                            ATKSheetLayerOrG, labattr);
                                drawNpMultiPlotFrame(hspt);

                                int multipla = 0;
                                string[] letters = { "a", "b", "c", "d", "e" };
                                for (int lin = 0; lin < labTable.Rows.Count; lin++) //rowProsessing
                                {
                                    DataRow drr = labTable.Rows[lin];
                                    Attributes mutiattr = new Attributes();
                                    mutiattr.Add("N1", letters[multipla]);
                                    string numbper = DataBaseOperations.CheckIntAndConvert(drr["naytenr"], 0).ToString();
                                    string labo = DataBaseOperations.CheckStringAndConvert(drr["labor"], string.Empty);
                                    mutiattr.Add("N2", numbper + "/" + labo);
                                    double syb = DataBaseOperations.CheckDoubleAndConvert(drr["syvyys"], 0);
                                    double syb2 = DataBaseOperations.CheckDoubleAndConvert(drr["syvyys2"], 0);
                                    // When syvyys2 is greater, the sample depth is the midpoint,
                                    // e.g. 2.0 and 3.0 give 2.5; N5 is the level Z minus that
                                    // depth.
                                    if (syb2 > syb)
                                        syb = (syb + syb2) / 2;
                                    mutiattr.Add("N4", syb.ToString("F2"));
                                    double koro = dRow.Z - syb;
                                    mutiattr.Add("N5", koro.ToString("F2"));
                                    if (string.Empty != DataBaseOperations.CheckStringColumn(table, "tutkpvm", 0, ""))
                                    {
                                        string aa = DataBaseOperations.CheckStringAndConvert(table.Rows[0]["tutkpvm"], string.Empty);
                                        if (aa != string.Empty)
                                        {
                                            int pp = aa.IndexOf(" ");
                                            if (pp > 1)
                                                aa = aa.Substring(0, pp);
                                        }
                                        mutiattr.Add("N6", aa);
                                    }
                                    // N7 holds two values in fixed columns: the first
                                    // right-aligned to width 5 plus a space, or six spaces when
                                    // missing. Example: 18.5 and 19.2 give " 18.5 19.2"; a missing
                                    // first value still leaves the second in the same column.
                                    double qq = DataBaseOperations.CheckDoubleAndConvert(drr["tilavpainok"], -1);
                                    double qw = DataBaseOperations.CheckDoubleAndConvert(drr["tilavpainom"], -1);
                                    string qe = string.Empty;
                                    if (qq > 0)
                                        qe = qq.ToString("F1").PadLeft(5) + " ";
                                    else
                                        qe = "      ";
                                    if (qw > 0)
                                        qe += qw.ToString("F1");
                                    mutiattr.Add("N7", qe);
                                    double ominpai = DataBaseOperations.CheckDoubleAndConvert(drr["ominaispaino"], -1);
                                    if (ominpai > 0)
                                        mutiattr.Add("N8", ominpai.ToString("F2"));
                                    // Water and humus contents accept 0, while density and
                                    // specific weight need a positive value to be written.
                                    double water = DataBaseOperations.CheckDoubleAndConvert(drr["vesipit"], -1);
                                    if (water >= 0)
                                        mutiattr.Add("N9", water.ToString("F1"));
                                    double humid = DataBaseOperations.CheckDoubleAndConvert(drr["humuspit"], -1);
                                    if (humid >= 0)
                                        mutiattr.Add("N10", humid.ToString("F1"));
                                    // routivuus "K" or "1" and "E" or "0" map to the two N11
                                    // texts, compared after upper-casing; any other value leaves
                                    // N11 unset.
                                    string qr = DataBaseOperations.CheckStringAndConvert(drr["routivuus"], string.Empty);
                                    qr = qr.ToUpper();
                                    if (qr == "K" || qr == "1")
                                        mutiattr.Add("N11", "ROUTIVA");
                                    else if (qr == "E" || qr == "0")
                                        mutiattr.Add("N11", "ROUTIMATON");
                                    string qt = DataBaseOperations.CheckStringAndConvert(drr["kantavuusl"], string.Empty);
                                    mutiattr.Add("N12", qt);
                                    string qy = DataBaseOperations.CheckStringAndConvert(drr["maalaji"], string.Empty);
                                    mutiattr.Add("N14", qy);

                                    // The sample block for slot n sits 60 + 25·n units right and
                                    // 211.5 units up from the lab sheet corner.
                                    Point3d pt = new Point3d(hspt.X + 60 + multipla * 25, hspt.Y + 211 + 0.5, 0);
                                    aci.Utility.InsertBlock(pt,
                                                npphdrawingraku, 1, 1, 0 /*orto*/,
                                                ATKSheetLayerOrG, mutiattr);
                                    // Grain rows are limited by the query to seulakoko above
                                    // 0.0006 and by the loop to 0.0007 or more; a curve needs more
                                    // than one row and then at least two usable points.
                                    DataTable raks = general.getDataFromDb.SelectDataTable("Select seulakoko, lapaisy from rakeisuus where projekti = '" +
                                        SqlText(dRow.Project) + "' and labor = '" + SqlText(labo) + "' and seulakoko > 0.0006 order by seulakoko");
                                    if (raks != null && raks.Rows.Count > 1)
                                    {
                                        PolyLine pl2 = new PolyLine();

                                        for (int ggg = 0; ggg < raks.Rows.Count; ggg++)
                                        {
                                            double seul = DataBaseOperations.CheckDoubleAndConvert(raks.Rows[ggg]["seulakoko"], 0);
                                            if (seul < 0.0007)
                                                continue;
                                            double lap = DataBaseOperations.CheckDoubleAndConvert(raks.Rows[ggg]["lapaisy"], -1);
                                            if (lap < 0)
                                                continue;

                                            // Sieve size is placed on a log scale, 27.5 units per
                                            // decade: x = (log10(size) + 3.222)·27.5 + 21.6926, so
                                            // size 1 lands at about 110.30. Passing percent maps
                                            // linearly: 0 % at 49.04 and 100 % at 105.29 units
                                            // above the sheet corner.
                                            double funnyX = (System.Math.Log10(seul) + 3.222) * 27.5 + 27.72 - 6.0274;
                                            double funnyY = lap * 56.25 / 100 + 49.04;
                                            pl2.Append(new Point3d(hspt.X + funnyX, hspt.Y + funnyY, 0));
                                        }
                                        if (pl2.Count > 1)
                                        {
                                            // A 19.5-unit legend line under the sample block,
                                            // drawn with the slot's line type so it matches the
                                            // curve drawn right after it.
                                            LanvoVioNet.Line vl = new LanvoVioNet.Line(new Point3d(pt.X + 2.5, pt.Y + 1, 0), new Point3d(pt.X + 22, pt.Y + 1, 0));
                                            ATKsh.LineType = new LineType(GetSheetViaLineType(multipla));
                                            aci.Renderer.Draw(vl, ATKsh);
                                            aci.Renderer.Draw(pl2, ATKsh);
                                        }
                                    }
                                    multipla++;
                                    // After the fifth sample, a new lab sheet starts only if more
                                    // samples remain: 7 samples give one sheet with slots a–e and
                                    // a second with a–b, adding 440 to addx in all; exactly 5
                                    // samples give one sheet.
                                    if (multipla == 5 && lin < labTable.Rows.Count - 1)
                                    {
                                        addx += x;
                                        pagebreak++;
                                        hspt = new Point3d(sheetCorner.X + addx, sheetCorner.Y, 0);
                                        labattr.Add("A1VAL", pagebreak.ToString());
                                        aci.Utility.InsertBlock(hspt,
                                            npphdrawingmulti, 1, 1, 0 /*orto*/,
                                            ATKSheetLayerOrG, labattr);
                                        drawNpMultiPlotFrame(hspt);
                                        multipla = 0;
                                    }
                                }


                            }
                        }
                    }

                    // The graph sheet replaces the standard form when the group's first sorted row
                    // is 1718 or 1719 and GroundWaterGraph is on; the form attributes collected in
                    // attr are not used in this branch.
                    if ((diaRows[0].SymId == 1719 || diaRows[0].SymId == 1718) && soptDs.Section[0].GroundWaterGraph)
                    {
                        Attributes gwattr = new Attributes();
                        gwattr.Add("D1VAL", procTypOper);
                        gwattr.Add("A3VAL", project);
                        gwattr.Add("A2VAL", rigType);

                        gwattr.Add("B2VAL", diaRows[0].X.ToString("F3"));
                        gwattr.Add("B3VAL", diaRows[0].Y.ToString("F3"));
                        gwattr.Add("B4VAL", diaRows[0].Z.ToString("F3"));

                        gwattr.Add("E1VAL", graphPipeHigh);
                        gwattr.Add("E2VAL", graphPipeLow);
                        gwattr.Add("E3VAL", graphCableHigh);

                        gwattr.Add("PVM", ndt);
                        if (diaRows[0].SymId == 1718)
                            gwattr.Add("TUTKIMUSTYYPPI", "Orsivesimittaus");
                        else
                            gwattr.Add("TUTKIMUSTYYPPI", "Pohjavesimittaus");

                        // The groundwater block is inserted 15 units left of the corner while its
                        // frame is drawn at the corner itself.
                        Point3d hspt = new Point3d(sheetCorner.X - 15, sheetCorner.Y, 0);
                        aci.Utility.InsertBlock(hspt,
                                    npgwdrawing, 1, 1, 0 /*orto*/,
                                    ATKSheetLayer, gwattr);
                        drawNpMultiPlotFrame(sheetCorner);

                        // The graph's lower-right corner sits 145 right and 25 up from the block
                        // point; the box extends 105 units left and 231.953 up. Time runs upward
                        // on the vertical axis and depth runs leftward from the right edge.
                        Point3d gwtapax = new Point3d(hspt.X + 145, hspt.Y + 25, 0);


                        //kaavio ja sen maaritys
                        PolyLine pl = new PolyLine();
                        double sheetCircleMarginX = 105;
                        double sheetCircleMarginY = 231.953;
                        pl.Append(new Point3d(gwtapax.X - sheetCircleMarginX, gwtapax.Y, 0));
                        pl.Append(new Point3d(gwtapax.X, gwtapax.Y, 0));
                        pl.Append(new Point3d(gwtapax.X, gwtapax.Y + sheetCircleMarginY, 0));
                        pl.Append(new Point3d(gwtapax.X - sheetCircleMarginX, gwtapax.Y + sheetCircleMarginY, 0));
                        pl.MakeClosed();
                        aci.Renderer.Draw(pl, ATKsh);

                        // Both axes keep a 5-unit margin inside the box: time from 5 above the
                        // bottom to 5 below the top, depth from 5 left of the right edge to 5
                        // right of the left edge.
                        Point3d xsymma = new Point3d(gwtapax.X, gwtapax.Y + 5, 0);
                        Point3d xaskMax = new Point3d(gwtapax.X, gwtapax.Y + sheetCircleMarginY - 5, 0);
                        Point3d ysymma = new Point3d(gwtapax.X - 5, gwtapax.Y, 0);
                        Point3d yaskMax = new Point3d(gwtapax.X - sheetCircleMarginX + 5, gwtapax.Y, 0);

                        // heyRatio spreads the time range over 221.953 units and yRatio the depth
                        // range over 95 units. Example: 30 days give about 7.398 units per day; a
                        // depth span of 3 gives about 31.667 units per metre.
                        TimeSpan timd = gwgEnd - gwgStart;
                        double heyRatio = (sheetCircleMarginY - 10) / timd.TotalDays;
                        double yRatio = (sheetCircleMarginX - 10) / (gwMaxGive - gwMin);

                        string addMaxLim = "";
                        // The same date filter as above, but appended whenever the time limit is
                        // on, without the one-day check.
                        if (soptDs.Section[0].GWGraphTimeLimit)
                        {
                            DateTime ak = soptDs.Section[0].BeginDate;
                            DateTime al = soptDs.Section[0].EndDate;
                            string qwlimit = " and pvm between to_date('" + ak.Day.ToString().PadLeft(2, '0') + "." + ak.Month.ToString().PadLeft(2, '0') + "." + ak.Year.ToString() +
                              "','DD.MM.YYYY') and to_date('" + al.Day.ToString().PadLeft(2, '0') + "." + al.Month.ToString().PadLeft(2, '0') + "." + al.Year.ToString() +
                              "','DD.MM.YYYY')";
                            addMaxLim = qwlimit;
                        }

                        // Measurements are read in date order so the connecting polyline follows
                        // time.
                        string qMuK = "Select syvyys,substr(to_char(pvm,'DD.MM.YYYY'),1,10), kommentti from " +
                                diaRows[0].MeteringsTable + " where projekti = '" + SqlText(diaRows[0].Project) + "' and snr = " + diaRows[0].Snr.ToString() + addMaxLim + " order by pvm";
                        DataTable ptable = general.getDataFromDb.SelectDataTable(qMuK);

                        //center of the value
                        LanvoVioNet.Line sd = new LanvoVioNet.Line(new Point3d(xsymma.X - 1, xsymma.Y, 0), new Point3d(xsymma.X + 1, xsymma.Y, 0));
                        aci.Renderer.Draw(sd, ATKsh);
                        //draw the start datetext
                        GARNOTRO.Base.Drawing.Entity.Text tx = new GARNOTRO.Base.Drawing.Entity.Text(gwgStart.Day.ToString().PadLeft(2, '0') + "." + gwgStart.Month.ToString().PadLeft(2, '0') + "." + gwgStart.Year.ToString(),
                            new Point3d(xsymma.X + 2, xsymma.Y, 0), 2.5);
                        tx.Justify = Text.JustifyType.BaseLeft;
                        aci.Renderer.Draw(tx, ATKsh);


                        sd = new LanvoVioNet.Line(new Point3d(xaskMax.X - 1, xaskMax.Y, 0), new Point3d(xaskMax.X + 1, xaskMax.Y, 0));
                        aci.Renderer.Draw(sd, ATKsh);
                        tx = new GARNOTRO.Base.Drawing.Entity.Text(gwgEnd.Day.ToString().PadLeft(2, '0') + "." + gwgEnd.Month.ToString().PadLeft(2, '0') + "." + gwgEnd.Year.ToString(),
                            new Point3d(xaskMax.X + 2, xaskMax.Y, 0), 2.5);
                        tx.Justify = Text.JustifyType.BaseLeft;
                        aci.Renderer.Draw(tx, ATKsh);

                        // Depth ticks and points are drawn only when measurements exist; the two
                        // date labels above are drawn regardless.
                        if (ptable != null && ptable.Rows.Count > 0)
                        {
                            //astemerkki Min

                            LanvoVioNet.Line ysd = new LanvoVioNet.Line(new Point3d(ysymma.X, ysymma.Y + 1, 0), new Point3d(ysymma.X, ysymma.Y - 1, 0));
                            GARNOTRO.Base.Drawing.Entity.Text tx2 = new GARNOTRO.Base.Drawing.Entity.Text(gwMin.ToString("F2"), new Point3d(ysymma.X, ysymma.Y - 2, 0), 2.5);
                            tx2.Rotation = System.Math.PI / 2;
                            tx2.Justify = Text.JustifyType.BaseRight;
                            aci.Renderer.Draw(ysd, ATKsh);
                            aci.Renderer.Draw(tx2, ATKsh);

                            // Depth ticks use 8 divisions, or 6 when the span is between 2.5 and
                            // 3.5 so steps stay round: a span of 3 gives 0.5 per tick, a span of 2
                            // gives 0.25, each tick 95/divisions units apart.
                            int dismx = 8; //8 mittasuoraa//Max pitää olla kokonaisluku
                            double chcky = gwMaxGive - gwMin;
                            if (chcky > 2.5 && chcky < 3.5)
                                dismx = 6;
                            double jumpsY = (sheetCircleMarginX - 10) / dismx;
                            chcky = chcky / dismx;
                            for (int aaa = 1; aaa <= dismx; aaa++)
                            {

                                double yir = ysymma.X - aaa * jumpsY;
                                double valiY = gwMin + aaa * chcky;

                                LanvoVioNet.Line yi = new LanvoVioNet.Line(new Point3d(yir, yaskMax.Y + 1, 0), new Point3d(yir, yaskMax.Y - 1, 0));
                                tx2 = new GARNOTRO.Base.Drawing.Entity.Text(valiY.ToString("F2"), new Point3d(yir, yaskMax.Y - 2, 0), 2.5);
                                tx2.Justify = Text.JustifyType.BaseRight;
                                tx2.Rotation = System.Math.PI / 2;
                                aci.Renderer.Draw(yi, ATKsh);
                                aci.Renderer.Draw(tx2, ATKsh);
                            }

                            //aktual print
                            RenderSettings lut = new RenderSettings();
                            lut.Layer = "G01763D";

                            PolyLine lak = new PolyLine();

                            // yaxis holds the position of the last labelled point; it starts 7.6
                            // below the first time tick so a point right at the start can be
                            // labelled. xaskMax is raised by 7.51 so points up to the end tick
                            // still pass the 7.5 top clearance, while yaxE and yaxI keep the
                            // original tick heights for the date-label check.
                            Point3d yaxis = new Point3d(ysymma.X, xsymma.Y, 0);
                            double yaxE = yaxis.Y;
                            double yaxI = xaskMax.Y;
                            yaxis.Y -= 7.6;
                            xaskMax.Y += 7.51;

                            for (int rowIndex = 0; rowIndex < ptable.Rows.Count; rowIndex++)
                            {
                                DataRow drr = ptable.Rows[rowIndex];
                                // Each measurement's date sets its height above the first tick and
                                // its depth sets x = right axis - (depth - gwMin)·yRatio. Example:
                                // gwMin 0, depth 1.5 and yRatio 31.667 place the point 47.5 units
                                // left of the axis.
                                DateTime arvo = TimeString2Date(DataBaseOperations.CheckStringAndConvert(drr[1], "00.00.0000"));
                                double depth = DataBaseOperations.CheckDoubleAndConvert(drr[0], 0);
                                string commeb = DataBaseOperations.CheckStringAndConvert(drr["KOMMENTTI"], string.Empty);
                                if (commeb != string.Empty)
                                    commeb = " (" + commeb + ") ";
                                //aikajulkaisu
                                TimeSpan tmsp = arvo - gwgStart;
                                double currHeaY = xsymma.Y + tmsp.TotalDays * heyRatio;

                                double currYCoo = ysymma.X - (depth - gwMin) * yRatio;
                                Point3d kk = new Point3d(currYCoo, currHeaY, 0);
                                lak.Append(kk);
                                aci.Renderer.Draw(kk, ATKsh);

                                // A point gets a circle and depth label only when it lies more
                                // than 7.5 units above the previously labelled point and below the
                                // raised top; e.g. a point 5 units above the last label is only
                                // marked, plus its comment if any. Its date text and tick also
                                // need 7.5 units above the start tick and 3.5 below the end tick
                                // so they do not collide with those labels.
                                if (currHeaY - yaxis.Y > 7.5 && xaskMax.Y - currHeaY > 7.5)
                                {
                                    tx = new GARNOTRO.Base.Drawing.Entity.Text(arvo.Day.ToString().PadLeft(2, '0') + "." + arvo.Month.ToString().PadLeft(2, '0') + "." + arvo.Year.ToString(),
                                            new Point3d(xsymma.X + 2, currHeaY, 0), 2.5);
                                    tx.Justify = Text.JustifyType.BaseLeft;
                                    if (currHeaY - yaxE > 7.5 && yaxI - currHeaY > 3.5)
                                    {
                                        aci.Renderer.Draw(tx, ATKsh);
                                        LanvoVioNet.Line xsd = new LanvoVioNet.Line(new Point3d(xaskMax.X - 1, currHeaY, 0), new Point3d(xaskMax.X + 1, currHeaY, 0));
                                        aci.Renderer.Draw(xsd, ATKsh);
                                    }
                                    drawSheetCircle(kk, 0.5, lut);

                                    Point3d dmt = new Point3d(currYCoo + 5, currHeaY, 0);
                                    GARNOTRO.Base.Drawing.Entity.Text tuks = new GARNOTRO.Base.Drawing.Entity.Text(depth.ToString("F2") + commeb, dmt, 2);
                                    tuks.Justify = Text.JustifyType.BaseLeft;
                                    // Points within 40 units of the right axis get their text on
                                    // the left, right-justified, so it stays inside the box.
                                    if (ysymma.X - currYCoo < 40)
                                    {
                                        dmt.X = currYCoo - 5;
                                        tuks = new GARNOTRO.Base.Drawing.Entity.Text(commeb + depth.ToString("F2"), dmt, 2);
                                        tuks.Justify = Text.JustifyType.BaseRight;
                                    }
                                    aci.Renderer.Draw(tuks, lut);
                                    yaxis.Y = currHeaY;
                                    yaxis.X = currYCoo;
                                }
                                else if (commeb != string.Empty)
                                {
                                    Point3d dmt = new Point3d(currYCoo + 5, currHeaY, 0);
                                    GARNOTRO.Base.Drawing.Entity.Text tuks = new GARNOTRO.Base.Drawing.Entity.Text(commeb, dmt, 2);
                                    tuks.Justify = Text.JustifyType.BaseLeft;
                                    if (ysymma.X - currYCoo < 40)
                                    {
                                        dmt.X = currYCoo - 5;
                                        tuks = new GARNOTRO.Base.Drawing.Entity.Text(commeb, dmt, 2);
                                        tuks.Justify = Text.JustifyType.BaseRight;
                                    }
                                    aci.Renderer.Draw(tuks, lut);
                                }
                            }
                            // The connecting polyline runs through every point, labelled or not,
                            // and needs at least two.
                            if (lak.Count > 1)
                                aci.Renderer.Draw(lak, ATKsh);
                        }
                    }
                    else
                    {
                        // Standard form: groundwater level, end depth and the investigation list
                        // go into the form attributes before the block is inserted.
                        if (gwDept > -999.0)
                            attr.Add("D2VAL", gwDept.ToString("F2"));

                        attr.Add("E4VAL", terminationText[terminationType]);
                        attr.Add("F2VAL", drilledInts);
                        if (endDepth > 0.0)
                            attr.Add("D4VAL", endDepth.ToString("F2"));

                        // With automatic scale on, the scale is the smallest multiple of 50 that
                        // keeps the span within 160 drawing units: a 9.3 m span gives 9300/50 =
                        // 186 > 160, then 9300/100 = 93, so 1:100. The value is written into GBL
                        // so the diagrams see it and is restored from scay at the end of this
                        // branch.
                        extraLengthI = (sheetLengthEndCoord - sheetOrigoHeightCoord);
                        int scay = GBL.SheetScaleY;
                        if (GBL.SheetAutomaticScaleY)
                        {
                            int roundk = 50; //x50 pykälää 
                            while (extraLengthI * 1000 / roundk > 160)
                                roundk += 50;
                            GBL.SheetScaleY = roundk;
                        }
                        attr.Add("MITTAKAAVA", " 1:" + GBL.SheetScaleY.ToString());
                        attr.Add("PVM", ndt);

                        // The diagram origin, at ground level Z, sits 190 units above the corner
                        // minus the part of the range above Z: top 12, Z 10 and scale 100 give 190
                        // - 20 = 170.
                        double yCenter = sheetCorner.Y + 190;
                        yCenter -= (sheetLengthEndCoord - diaRows[0].Z) * 1000 / GBL.SheetScaleY;

                        aci.Utility.InsertBlock(sheetCorner, npphdrawing, 1, 1, 0 /*orto*/,
                                                    ATKSheetLayer, attr);
                        //draw the filler
                        drawNpMultiPlotFrame(sheetCorner);

                        //Tämä ilmeisesti diakaaviot varten, eli 85mm oikealle (moa)
                        try
                        {
                            // A failure in the diagrams is reported on the command line and the
                            // rest of the sheet is still drawn; GBL goes by reference so the
                            // temporary scale applies.
                            drawHandler.DrawSheetDiagrams(diaRows, new Point3d(sheetCorner.X + 85, yCenter, 0), ref GBL, soptDs);
                        }
                        catch(Exception re)
                        {
                            // The message lists the first two letters of each row's table name in
                            // upper case, so every table name must have at least two characters.
                            string munra =  "Lomakkeelle tulevissa diagrammeissa ongelmia puutteita (";
                            for(int diaIndex = 0;diaIndex<diaRows.Count;diaIndex++)
                                munra += diaRows[diaIndex].SoundingsTable.Substring(0,2).ToUpper() + " ";
                            munra += ")\n";
                            AcEd.WriteMessage("\n" + munra  + "  Virhe: " + re.Message + ".\n  Virhe voi vaikuttaa kaikkiin kyseiselle lomakkeelle tuleviin tietoihin.\n  Projekti: " +
                               row.Project + ", snr: " + row.Snr.ToString() + "(x:" + row.X.ToString("F3", Soundings.NfiAcad) + ", y:" +
                                row.Y.ToString("F3", Soundings.NfiAcad) + ", z:" + row.Z.ToString("F3", Soundings.NfiAcad) + ")");

                        }

                        //draw
                        //drawing a reference line and text to Point3d pt for DiaSheet look at GET DEPTH NAXI
                        Point3d refl = new Point3d(sheetCorner.X + 85, yCenter, 0);

                        // (int)Ceiling(top) / 5 is integer division, so top 12.3 gives 13 / 5 = 2
                        // and the first line at 10. Lines then step down by 5 while above the
                        // bottom, and only levels below Z are drawn. Example: Z 10.4, bottom 1.2
                        // and scale 100 give lines at 10 (4 units below the origin) and 5, each
                        // labelled with its level.
                        int topm = (int)System.Math.Ceiling(sheetLengthEndCoord) / 5; //ylöspäin pyöristys
                        double ycoor = topm * 5.0;

                        RenderSettings refra = new RenderSettings();
                        refra.Layer = ATKSheetLayer;
                        refra.LineType = new LineType(LineTypeName.Center2);
                        for (; ycoor > sheetOrigoHeightCoord; ycoor -= 5.0)
                        {
                            if (ycoor < diaRows[0].Z) //vältetään turhat taakan viemiset gripoitten kans
                            {
                                double aline = (diaRows[0].Z - ycoor) * 1000 / GBL.SheetScaleY;
                                LanvoVioNet.Line l = new LanvoVioNet.Line(new Point3d(refl.X - 40, refl.Y - aline, 0),
                                    new Point3d(refl.X + 40, refl.Y - aline, 0));
                                aci.Renderer.Draw(l, refra);
                                GARNOTRO.Base.Drawing.Entity.Text t = new GARNOTRO.Base.Drawing.Entity.Text(ycoor.ToString("F0"),
                                    new Point3d(refl.X - 40, refl.Y - aline + 1, 0), 2.5);
                                aci.Renderer.Draw(t, refra);
                            }
                        }
                        GBL.SheetScaleY = scay;
                    }
                    // After every sheet the drawing is redrawn, the group is emptied and the
                    // corner moves by one step plus any lab sheet steps.
                    aci.Utility.Redraw();
                    diaRows = new System.Collections.Generic.List<SoundingsRow>();
                    sheetCorner.X += x + addx;
                    addx = 0;
                }
                catch(Exception je)
                {
                    // A failure anywhere in the group is reported with the point's project, SNR
                    // and coordinates, and the same reset and move as a success keep later sheets
                    // in their places.
                    AcEd.WriteMessage("\n" + row.SoundingsTable.Substring(0, 2).ToUpper() + "-diagrammi tietoineen puutteellinen. Virhe: " + je.Message + ".\n" +
                    "  Virhe vaikuttaa myös kyseiselle lomakkeelle tuleviin muihin tietoihin.\n" + "  Projekti: " + 
                    row.Project + ", snr: " + row.Snr.ToString() + "(x:" + row.X.ToString("F3", Soundings.NfiAcad) + ", y:" +
                    row.Y.ToString("F3", Soundings.NfiAcad) + ", z:" + row.Z.ToString("F3", Soundings.NfiAcad) + ")");
                    diaRows = new System.Collections.Generic.List<SoundingsRow>();
                    sheetCorner.X += x + addx;
                    addx = 0;
                }
            }


            // Final redraw once all groups have been drawn.
            aci.Utility.Redraw();
        }

        /// <summary>
        /// Draws the closed sheet frame, 180 by 270.5 units starting 7 right and 1.5 up from pt, on
        /// layer G01770S, and tags it with xdata under app MILEREX_Multiplot named Lomakkeet. The
        /// value is "L" plus the incremented counter padded to five digits, e.g. sheetNo 12 gives
        /// "L00012".
        /// </summary>
        private void drawNpMultiPlotFrame(Point3d pt)
        {
            PolyLine pl = new PolyLine();
            pl.Append(new Point3d(pt.X + 7, pt.Y + 1.5, 0));
            pl.Append(new Point3d(pt.X + 187, pt.Y + 1.5, 0));
            pl.Append(new Point3d(pt.X + 187, pt.Y + 272, 0));//272 korkeus
            pl.Append(new Point3d(pt.X + 7, pt.Y + 272, 0));

            pl.MakeClosed();

            RenderSettings rs = new RenderSettings();
            rs.Layer = "G01770S";
            sheetNo++;
            string sheetNumber = "L" + sheetNo.ToString().PadLeft(5,'0');
            ObjectId sobI = aci.Renderer.Draw(pl, rs); //frame
            AddXdata2(new Xdata("MILEREX_Multiplot", "Lomakkeet", Xdata.Types.String, sheetNumber), sobI);
        }
        /// <summary>
        /// Draws a small circle as one PolyArc made from two arcs of the given radius on the same
        /// horizontal chord through p, one per direction; drawing goes through the shared
        /// Soundings.SCad instance.
        /// </summary>
        private void drawSheetCircle(Point3d p, double radius, RenderSettings rs)
        {
            Point3d s = new Point3d(p.X - radius, p.Y, 0);
            Point3d e = new Point3d(p.X + radius, p.Y, 0);
            LanvoVioNet.Line l1 = new LanvoVioNet.Line(s, e);
            LanvoVioNet.Line l2 = new LanvoVioNet.Line(e, s);
            LanvoVioNet.Arc a1 = new LanvoVioNet.Arc(radius, l1);
            LanvoVioNet.Arc a2 = new LanvoVioNet.Arc(radius, l2);
            LanvoVioNet.PolyArc pa = new PolyArc(a1);
            pa.Merge(a2, true);
            Soundings.SCad.aci.Renderer.Draw(pa, rs);
        }
        private string DateTimeForUs(DateTime zeit)
        {
            return zeit.Date.ToString().PadLeft(2,'0') + zeit.Month.ToString().PadLeft(2, '0') + zeit.Year.ToString();
        }
        /// <summary>
        /// Attaches one named value to an entity in its own transaction: the buffer holds the app
        /// name, an opening brace, the name as text, the value with the type code from xdata.Type,
        /// and a closing brace, so each call adds one brace-wrapped pair. Returns false for ids
        /// that are not AutocadObjectId or objects that are not entities, leaving the transaction
        /// uncommitted; returns true after commit.
        /// </summary>
        private bool AddXdata2(Xdata xdata, ObjectId objId)
        {
            AutocadObjectId acadObjId = objId as AutocadObjectId;
            if (acadObjId == null)
                return false;

            using (TransactionHelper th = new TransactionHelper())
            {
                Entity ent = th.CurTransaction.GetObject(acadObjId.AcadObjId, OpenMode.ForWrite) as Entity;
                if (ent == null)
                    return false;

                ResultBuffer rb = new ResultBuffer(
                    new TypedValue((int)DxfCode.ExtendedDataRegAppName, xdata.AppName),
                    new TypedValue((int)DxfCode.ExtendedDataControlString, "{"),
                    new TypedValue((int)DxfCode.ExtendedDataAsciiString, xdata.Name.ToString()),
                    new TypedValue((int)xdata.Type, xdata.Value),
                    new TypedValue((int)DxfCode.ExtendedDataControlString, "}"));

                WriteXData(xdata.AppName, ent, rb, th.CurTransaction);
                th.Commit();

            }
            return true;
        }
        /// <summary>
        /// AutoCAD accepts xdata only for an application name registered in the RegApp table, so
        /// the name is added there first when missing, inside the caller's transaction.
        /// </summary>
        private void WriteXData(string xdataAppName, DBObject obj, ResultBuffer rb, Transaction tr)
        {
            // Add the registered application name to the database if
            // it doesn't already exist.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            RegAppTable regTable = tr.GetObject(doc.Database.RegAppTableId, OpenMode.ForRead) as RegAppTable;
            RegAppTableRecord regRecord;

            // Add it if it doesn't exist.
            if (regTable.Has(xdataAppName) == false)
            {
                regRecord = new RegAppTableRecord();
                regRecord.Name = xdataAppName;
                regTable.UpgradeOpen();
                regTable.Add(regRecord);
                tr.TransactionManager.AddNewlyCreatedDBObject(regRecord, true);
            }

            // Add the xdata to the selected entity.
            ResultBuffer rbOld = obj.GetXDataForApplication(xdataAppName);

            // With no xdata yet for this app, the new buffer becomes the object's xdata; otherwise
            // its items are appended to the existing buffer so earlier brace groups for the same
            // app are kept.
            if (rbOld == null)
            {
                obj.XData = rb;
                return;
            }
            // Skip the first value in the new result buffer because we already
            // have and AppName and it is not needed in the call to obj.XData function.
            ResultBufferEnumerator rbEnum = rb.GetEnumerator();
            bool isFirst = true;
            while (rbEnum.MoveNext())
            {
                if (isFirst)
                {
                    isFirst = false;
                    continue;
                }
                rbOld.Add(rbEnum.Current);
            }
            obj.XData = rbOld;
        }
        /// <summary>
        /// Prompts for SolteVel entities on the layer, then for each distinct [project, snr, type]
        /// reads coordinates from sijainti and keeps a row only if the type's soundings table has a
        /// row for that project and SNR whose project also matches the LIKE pattern proj. Points
        /// missing from sijainti are skipped; non-numeric SNR or type text makes the parse throw.
        /// </summary>
        public System.Collections.Generic.List<SoundingsRow> SelectSoundings(string prompt, string proj, string layer)
        {
            //returns all soundings matching given project string
            System.Collections.Generic.List<SoundingsRow> soundingsRows = new System.Collections.Generic.List<SoundingsRow>();

            Editor AcEd = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
            System.Collections.Generic.List<string[]> objsAndCombos = Soundings.SCad.GetProSnrSymid(prompt, layer);
            if (objsAndCombos.Count > 0)
            {
                AcEd.WriteMessage("\nHetkinen..");
                string ppr; long pps; int ppf; int ofk;
                
                foreach (string[] saa in objsAndCombos)
                {
                    ppr = saa[0];
                    pps = long.Parse(saa[1]);
                    ppf = int.Parse(saa[2]);
                    ofk = ppf;
                    // Type 1720 is handled as two rows: first as 1718, and below as 1719, each
                    // kept only if its own table has the point.
                    if (ppf == 1720)
                        ofk = 1718;
                    SoundingsRow valmy = new SoundingsRow(ofk);
                    string getSRowString = "Select xkoord, ykoord, zkoord from sijainti where projekti = '" + SqlText(ppr) + "' and snr = " + pps.ToString();
                    DataTable dt = general.getDataFromDb.SelectDataTable(getSRowString);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        valmy.Alength = 0;
                        valmy.Blength = 0;
                        valmy.Project = ppr;
                        valmy.Snr = pps;
                        // Coordinates are converted by ToString and double.Parse under the current
                        // culture, so the database value's text form must parse in that culture.
                        valmy.X = double.Parse(dt.Rows[0]["xkoord"].ToString());
                        valmy.Y = double.Parse(dt.Rows[0]["ykoord"].ToString());
                        valmy.Z = double.Parse(dt.Rows[0]["zkoord"].ToString());
                        // proj is used as a LIKE pattern, so "%" in it matches any text, while the
                        // equality on projekti still ties the row to this point's project.
                        string getSrowss = "Select projekti from " + valmy.SoundingsTable + " where projekti = '" + SqlText(ppr) + "' and projekti like '" + SqlText(proj) + "' and snr = " + pps.ToString();
                        DataTable sss = general.getDataFromDb.SelectDataTable(getSrowss);

                        //parempi et turhia sis ku missaa muuta mukaan tietokannalla ku kaikiki eri sondeeraustyypeistä listoja
                        if (sss != null && sss.Rows.Count > 0)
                        {
                            soundingsRows.Add(valmy);
                        }

                        if (ppf == 1720)
                        {
                            ofk = 1719;
                            SoundingsRow valmy1 = new SoundingsRow(ofk);
                            valmy1.Alength = valmy.Alength;
                            valmy1.Blength = valmy.Blength;
                            valmy1.Project = valmy.Project;
                            valmy1.Snr = valmy.Snr;
                            valmy1.X = valmy.X;
                            valmy1.Y = valmy.Y;
                            valmy1.Z = valmy.Z;
                            string getSrowsx = "Select projekti from " + valmy1.SoundingsTable + " where projekti = '" + SqlText(ppr) + "' and projekti like '" + SqlText(proj) + "' and snr = " + pps.ToString();
                            DataTable sssfs = general.getDataFromDb.SelectDataTable(getSrowsx);

                            //parempi et turhia sis ku missaa muuta mukaan tietokannalla ku kaikiki eri sondeeraustyypeistä listoja
                            if (sssfs != null && sssfs.Rows.Count > 0)
                            {
                                soundingsRows.Add(valmy1);
                            }
                            
                        }
                    }
                }
            }
            // Ends the progress message's line; written even when the selection found nothing.
            AcEd.WriteMessage("\n");
            return soundingsRows;
        }
        #endregion symSorterPart
    }
}

/*
 * Draws sounding map symbols into a CAD drawing. For each sounding it can place a symbol block, a
 * termination-code block, an attribute block with coordinates, ids, ground level and layer
 * elevations, and a year text. DrawSoundingsMapSymbols walks a list sorted by symbol id and
 * project, groups the soundings into batches that share both values, and loads each batch's
 * control data with one database query. It then draws each sounding of the batch from its matching
 * control row. The Insert* helpers build block file paths from the symbol folder and extension in
 * dbOps.gbl and put entities on layers named "G0" + code + "T". Each drawn entity gets the
 * sounding's data attached through CadOperation.InsertSoundingsXdata.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LanvoVioNet;
using GARNOTRO.Base.Drawing;
using GARNOTRO.Base.Drawing.Entity;
using System.Globalization;
using System.IO;
using System.Windows.Forms;


namespace Cyvovo.Beldalio.SolteVel.Common
{
    /// <summary>
    /// CAD draw things for data/soundings.
    /// Symbols and texts. Also workarea boundaries, etc.
    /// </summary>
    public class DataDrawOperations
    {
        /// <summary>
        /// Symbol ids double as block file names and layer codes, so 1705 becomes block
        /// "1705.&lt;extension&gt;" on layer "G01705T". The values are compared against
        /// SoundingsRow.SymId throughout the drawing loop.
        /// </summary>
        private const int SymbolReferencePoint = 1700;
        private const int SymbolSample = 1705;
        private const int SymbolRockSample = 1707;
        private const int SymbolTrialPitKK = 1708;
        private const int SymbolTrialPitKO = 1715;
        private const int SymbolTrialPitKA = 1716;
        /// <summary>
        /// A water-level row whose sounding also has a ground-water row is not drawn on its own. It
        /// makes that ground-water row use the combined symbol below instead.
        /// </summary>
        private const int SymbolWaterLevel = 1718;
        private const int SymbolGroundWater = 1719;
        /// <summary>
        /// This id has no rows of its own. It is substituted for SymbolGroundWater when a water
        /// level exists for the same Snr.
        /// </summary>
        private const int SymbolWaterCombined = 1720;

        /// <summary>
        /// Supplies the database queries, the global settings (gbl: scale, symbol path, work
        /// number) and the drawing interface (di) used by every method here.
        /// </summary>
        private DataBaseOperations dbOps;

        /// <summary>
        /// Invariant formatting keeps '.' as the decimal separator in every coordinate and level
        /// text, whatever the current culture is.
        /// </summary>
        private NumberFormatInfo nfi = NumberFormatInfo.InvariantInfo;

        public DataDrawOperations(DataBaseOperations dbOps)
        {
            this.dbOps = dbOps;
        }

        /// <summary>
        /// Draw soundings map symbols.
        /// NOTE! The soundings must be ordered by symbol id and project!
        /// </summary>
        /// <param name="srs"></param>
        /// <param name="optDs"></param>
        public void DrawSoundingsMapSymbols(List<SoundingsRow> srs, NpSOptionsDs optDs)
        {
            // Collects the Snr of each water-level row that will be merged into a later
            // ground-water row of the same sounding. Ground-water rows are checked against this
            // list before their symbol is chosen.
            List<long> otherWaterExists = new List<long>();

            // Only the first row of the options Map table is read, here and for every other option
            // in this method.
            bool workAbove = optDs.Map[0].WorkAbove;

            // Converts the map scale denominator to a block and text scale factor, so 1:2000 gives
            // 2.0 and 1:500 gives 0.5. The cast keeps the division in floating point.
            double scale = (double)dbOps.gbl.MapScale / 1000.0;

            // srs[0] is read before the loop, so the list must not be empty.
            string pro = srs[0].Project;
            int symID = srs[0].SymId;

            List<SoundingsRow> subSrs = new List<SoundingsRow>();

            // The first batch's list is seeded with the first row's symbol id. After each reset it
            // starts empty, so later lists hold only Snr values.
            string query = srs[0].SymId.ToString();

            // Caps a batch so the comma list in the query stays bounded. testCounter starts at 1
            // and is reset to 0, so the first batch flushes after 49 added rows and later ones
            // after 50.
            int testCount = 50;
            int testCounter = 1;

            for (int i = 0; i < srs.Count; i++)
            {
                pro = srs[i].Project;

                // Because the list is sorted by symbol id, a ground-water row (1719) follows the
                // water-level row (1718) of the same sounding. The forward search in
                // IsOtherWaterPresent can therefore find it.
                if (srs[i].SymId == SymbolWaterLevel && IsOtherWaterPresent(i, srs) == true)
                {
                    otherWaterExists.Add(srs[i].Snr);
                }
                else
                {
                    // Builds the comma-separated Snr list, e.g. "12,15,18", that
                    // GetMapSymbolsDataTable receives.
                    if (query != string.Empty) query += ",";
                    query += srs[i].Snr.ToString();

                    subSrs.Add(srs[i]);

                    testCounter++;
                }
                {
                    // Flushes the batch when the next row has another symbol id or project, when
                    // the cap is reached, or on the last row. A skipped water-level row still
                    // reaches this check, so a batch can end on it.
                    if (subSrs.Count > 0 && ((i < srs.Count - 1
                        && (srs[i].SymId != srs[i + 1].SymId || srs[i].Project != srs[i + 1].Project || testCounter == testCount))
                        || i == srs.Count - 1))
                    {
                        //now we have a query and subSrs for symbol drawing
                        //query for all control data at once
                        
                        DataTable controlTable = dbOps.GetMapSymbolsDataTable(srs[i], pro, query);

                        // The reset statements at the end of this loop body run after each
                        // sounding. Because foreach keeps enumerating the list it started with,
                        // replacing subSrs does not cut the current batch short, and the next
                        // batch starts empty.
                        foreach (SoundingsRow sr in subSrs)
                        {
                            // Control data for the sounding is matched by SNR. With no matching
                            // row the symbol may still be drawn, but all attribute texts below are
                            // skipped.
                            DataRow[] rows = controlTable.Select("SNR=" + sr.Snr.ToString());

                            //parameter workAbove doesn't have more info on more than one samples in hole here.
                            //Just get the work number from control data (like poraus)
                            bool workAboveOK = true;
                            // An empty MapWorkNumber turns off the work filter. Otherwise only
                            // soundings whose lahdetyo equals it are drawn, and one with no
                            // control row is not drawn at all.
                            if (dbOps.gbl.MapWorkNumber != string.Empty)
                            {
                                if (rows.Length > 0)
                                {
                                    if (dbOps.gbl.MapWorkNumber != DataBaseOperations.CheckStringColumn(controlTable, "lahdetyo", rows[0]))
                                    {
                                        //if this is not the same as selected we don't draw any basic symbol
                                        workAboveOK = false;
                                    }
                                }
                                else
                                {
                                    workAboveOK = false; //don't draw if there is no row in controlTable
                                }
                            }

                            #region draw basic symbols

                            // symbolID picks the block file, while sr.SymId still decides the
                            // layer and the later branches. The two differ for combined water and
                            // for trial pits.
                            int symbolID = sr.SymId;

                            // For example, a ground-water row with Snr 42 whose water-level row
                            // was recorded above is drawn with block 1720 instead of 1719.
                            if (symbolID == SymbolGroundWater && otherWaterExists.Contains(sr.Snr))
                            {
                                symbolID = SymbolWaterCombined;
                            }

                            //trial pits make difference between kairakaivo (51708) and koekaivo (51715)
                            //which logically belong to the same snr
                            //this if is used to draw right kind of symbol when request was for both types
                            //and kk symbol comes first in the table.
                            //if korvausmaasto is selected then only kk symbol is drawn and no need for this
                            if (sr.SymId == SymbolTrialPitKK && optDs.Map[0].TrialPitKK == true)
                            {
                                // When ottotapa is anything other than "KK" (case-insensitive),
                                // the 1708 row is drawn with block 1715. It stays on the 1708
                                // layer because InsertSoundingsMapBlock below takes sr.SymId as
                                // its layer code.
                                if (rows.Length > 0 && "KK" != DataBaseOperations.CheckStringColumn(controlTable, "ottotapa", rows[0]).ToUpper())
                                {
                                    symbolID = SymbolTrialPitKO;
                                }
                            }

                            // X and Y are swapped into the drawing point, so the drawing's X axis
                            // carries the row's Y coordinate and the drawing's Y axis its X. All
                            // offsets below are computed in drawing axes.
                            Point3d pt = new Point3d(sr.Y, sr.X, sr.Z);

                            ObjectId symbol;

                            if (workAboveOK == true)
                            {
                                if (sr.SymId != SymbolRockSample)
                                {
                                    if (symbolID == SymbolWaterCombined)
                                    {
                                        // Both block and layer use 1720 here, unlike the trial-pit
                                        // case where the layer keeps the row's own id.
                                        symbol = InsertSoundingsMapBlock(symbolID, symbolID, pt, scale);

                                        int tmpS = sr.SymId;
                                        // SymId is switched to 1720 only while the xdata is
                                        // written, so the data attached to the block names the
                                        // combined symbol. It is restored right after, so the
                                        // attribute code below still treats the row as ground
                                        // water.
                                        sr.SymId = SymbolWaterCombined;

                                        //insert environment data to block
                                        CadOperation.InsertSoundingsXdata(sr, dbOps.di, symbol);

                                        sr.SymId = tmpS;
                                    }
                                    else
                                    {
                                        symbol = InsertSoundingsMapBlock(symbolID, sr.SymId, pt, scale);

                                        //insert environment data to block
                                        CadOperation.InsertSoundingsXdata(sr, dbOps.di, symbol);
                                    }
                                }
                                else //B
                                {
                                    // Rock samples use the named block "kalnayte" on the 1707
                                    // layer, whatever symbolID holds.
                                    ObjectId k = InsertSoundingsMapBlock("kalnayte", SymbolRockSample, pt, scale);
                                    //insert environment data to block
                                    CadOperation.InsertSoundingsXdata(sr, dbOps.di, k);

                                    //B-hole has a directional heading line
                                    //idea is similar to trial pits in DataInsert.cs

                                    //check for missing trend directions.
                                    // => no direction drawn

                                    double porausArvo = rows.Length > 0 ? DataBaseOperations.CheckDoubleColumn(controlTable, "poraussuunta", rows[0]) : 0.0;
                                    // Angles are in gon (400 per full circle), so dividing by 200
                                    // and multiplying by pi gives radians. A missing control row
                                    // gives 0 for both directions.
                                    double karttaArvo = rows.Length > 0 ? DataBaseOperations.CheckDoubleColumn(controlTable, "karttasuunta", rows[0]) : 0.0;

                                    // suunta is the drilling angle from poraussuunta. Its cosine
                                    // scales the hole length down to the horizontal length of the
                                    // map line.
                                    double suunta = (porausArvo / 200) * Math.PI;

                                    //map direction is where to drill a hole
                                    //our calculation is "everything is in 0 (400) direction" so we need revert.
                                    karttaArvo = 500 - karttaArvo;
                                    // Turns a map bearing into the drawing's angle measured from
                                    // +X: 500 - a, wrapped below 400, equals 100 - a. For example,
                                    // bearing 0 gives 100 gon (pointing +Y) and bearing 100 gives
                                    // 0 gon (pointing +X).
                                    if (karttaArvo >= 400) karttaArvo -= 400;


                                    //this is actually suunnan keskikulmadirection
                                    double trend = (karttaArvo / 200) * Math.PI;

                                    // -999.9 marks a missing termination depth, so no direction
                                    // line is drawn for it or for a missing control row.
                                    double paatVaSyvyys =
                                        rows.Length > 0 ? DataBaseOperations.CheckDoubleColumn(controlTable, "paattymissyv", rows[0],-999.9) : -999.9;


                                    if (paatVaSyvyys > 0)
                                    {
                                        RenderSettings rsb = new RenderSettings();
                                        // The layer name matches the "G0" + code + "T" pattern for
                                        // SymbolRockSample.
                                        rsb.Layer = "G01707T";

                                        #region behold
                                        //beholden suuntaviiva 12.5 m (paattymissyvyys)

                                        double l1 = paatVaSyvyys * Math.Cos(suunta);
                                        // The horizontal length is taken as absolute so the line
                                        // always points along the trend. For example, depth 12.5
                                        // at poraussuunta 50 gives 12.5 * cos(pi/4) = 8.84.
                                        double l = Math.Abs(l1);

                                        //Laske yksikkövektorin pituutta trendi kulmalla
                                        l1 = l * Math.Cos(trend);
                                        double l2 = l * Math.Sin(trend);

                                        // The end point is pt moved by the horizontal length along
                                        // the trend. Its Z is 0, unlike pt, which keeps the
                                        // sounding's Z.
                                        Point3d pt2 = new Point3d(pt.X + l1, pt.Y + l2, 0);

                                        PolyLine plRef = new PolyLine();
                                        plRef.AddLine(new Line(pt, pt2));

                                        // The line is drawn directly with the renderer, not as a
                                        // block, so its size does not follow the map scale factor.
                                        ObjectId linRef = dbOps.di.Renderer.Draw(plRef, rsb);

                                        //insert environment data to block
                                        CadOperation.InsertSoundingsXdata(sr, dbOps.di, linRef);

                                        // At poraussuunta 100 the cosine is zero and the line has
                                        // no length, so the arrowhead is drawn only when the angle
                                        // differs from 100 by more than 0.09 gon.
                                        if (Math.Abs(porausArvo - 100.0) > 0.09)
                                        {
                                            // => piirennetään suunnan viimeistelyviiva = nuoli
                                            double pituus = 1;
                                            // The two barbs start at the line's end, one unit long
                                            // at trend + 225 degrees and trend - 225 degrees. That
                                            // places them 45 degrees either side of the line,
                                            // pointing back toward the sounding.
                                            double ax = pt2.X + pituus * Math.Cos(trend + 5.0 * Math.PI / 4.0);
                                            double ay = pt2.Y + pituus * Math.Sin(trend + 5.0 * Math.PI / 4.0);
                                            double bx = pt2.X + pituus * Math.Cos(trend - 5.0 * Math.PI / 4.0);
                                            double by = pt2.Y + pituus * Math.Sin(trend - 5.0 * Math.PI / 4.0);

                                            // The barbs form one open polyline: barb end, tip,
                                            // barb end.
                                            PolyLine p1 = new PolyLine();
                                            p1.Append(new Point3d(ax, ay, 0));
                                            p1.Append(pt2);
                                            p1.Append(new Point3d(bx, by, 0));

                                            ObjectId linRef2 = dbOps.di.Renderer.Draw(p1, rsb);

                                            //insert environment data to block
                                            CadOperation.InsertSoundingsXdata(sr, dbOps.di, linRef2);

                                        }
                                        #endregion
                                    }

                                }
                            }

                            #endregion

                            #region draw code/symbol/area info

                            // The code blocks and texts need a control row and pass the same work
                            // filter as the basic symbol.
                            if (rows.Length > 0 && workAboveOK == true)
                            {
                                //this fetching of data should be optimized from here...

                                #region adding code symbols
                                if (optDs.Map[0].Termination)
                                {
                                    // Only termination codes 1 to 7 get a symbol, and 6 reuses 5.
                                    // For example, code 3 inserts block "1733" on the sounding's
                                    // own layer, and code 6 inserts "1735".
                                    int termination = DataBaseOperations.CheckIntColumn(controlTable,
                                                               rows[0], "paattymistapa");
                                    if (termination > 0 && termination < 8)
                                    {
                                        //codes 5 and 6 share the same symbol
                                        if (termination == 6) termination = 5;

                                        ObjectId ter = InsertMapBlock(sr.SymId, "173" + termination.ToString(), pt, null, scale);

                                        //insert environment data to block
                                        CadOperation.InsertSoundingsXdata(sr, dbOps.di, ter);
                                    }
                                }
                                #endregion

                                #region Area texts and attributes

                                // planarCoord selects the wider prtun3 or prtun4 block when a
                                // coordinate text is longer than five characters.
                                bool planarCoord = false;
                                bool huge = false;

                                // For these eight symbol types the coordinate, point-id and
                                // project texts appear only when the Samples option is on, and the
                                // termination-level texts never appear.
                                if (sr.SymId == SymbolWaterLevel
                                    || sr.SymId == SymbolGroundWater
                                    || sr.SymId == SymbolRockSample
                                    || sr.SymId == SymbolTrialPitKK
                                    || sr.SymId == SymbolTrialPitKO
                                    || sr.SymId == SymbolTrialPitKA
                                    || sr.SymId == SymbolSample
                                    || sr.SymId == SymbolReferencePoint)
                                {
                                    huge = true;
                                }

                                // Keys collected here fill the attributes of the prtun* block
                                // inserted after this section. Each key is added at most once per
                                // sounding.
                                Attributes attr = new Attributes();

                                #region coordinates and point id

                                if (optDs.Map[0].Coordinates || optDs.Map[0].PointId)
                                {
                                    if (!huge || optDs.Map[0].Samples == true)
                                    {
                                        if (sr.SymId != SymbolReferencePoint)
                                        {
                                            if (optDs.Map[0].Coordinates)
                                            {
                                                // Coordinates are rounded to whole units. For
                                                // example, 6712345.4 becomes "6712345", which is
                                                // seven characters and so sets planarCoord.
                                                string xCoor = sr.X.ToString("F0",nfi);
                                                string yCoor = sr.Y.ToString("F0", nfi);

                                                if (xCoor.Length > 5) planarCoord = true;
                                                if (yCoor.Length > 5) planarCoord = true;

                                                attr.Add("xk", xCoor);
                                                attr.Add("yk", yCoor);

                                                // With coordinates shown, the point id goes to tun1.
                                                // Without them it goes to tun2.
                                                if (optDs.Map[0].PointId)
                                                {
                                                    attr.Add("tun1",
                                                        DataBaseOperations.CheckStringColumn(controlTable,
                                                        "ptunnus", rows[0]));
                                                }
                                            }
                                            else
                                            {
                                                // Reached when PointId is set without Coordinates,
                                                // because the enclosing if requires one of the two.
                                                attr.Add("tun2",
                                                    DataBaseOperations.CheckStringColumn(controlTable,
                                                    "ptunnus", rows[0]));
                                            }
                                        }
                                    }
                                }
                                #endregion

                                #region workNumber or project

                                if (!huge || optDs.Map[0].Samples == true)
                                {
                                    if (sr.SymId != SymbolReferencePoint)
                                    {
                                        // ProjOrWork 1 shows the project and 2 shows the work
                                        // number from lahdetyo. Any value above 0 also selects
                                        // prtun2 or prtun4 below.
                                        if (optDs.Map[0].ProjOrWork == 1)
                                        {
                                            attr.Add("tun0", sr.Project);
                                        }
                                        else if (optDs.Map[0].ProjOrWork == 2)
                                        {
                                            // The work number goes to tun0 unless workAbove is
                                            // set, in which case it is placed in tun4.
                                            if (! workAbove)
                                            {

                                                attr.Add("tun0",
                                                    DataBaseOperations.CheckStringColumn(controlTable,
                                                    "lahdetyo", rows[0]));
                                            }
                                            else
                                            {
                                                attr.Add("tun4",
                                                    DataBaseOperations.CheckStringColumn(controlTable,
                                                    "lahdetyo", rows[0]));
                                            }
                                        }
                                    }
                                }
                                #endregion

                                #region ground level

                                // Ground level is given two decimals and a "+" when zero or above,
                                // e.g. 12.3 gives "+12.30" and -1.5 gives "-1.50". Every level
                                // text below follows the same sign rule.
                                string sign = sr.Z.ToString("F2", nfi);
                                if (sr.Z >= 0.0) sign = "+" + sign;

                                if (optDs.Map[0].GroundLevel || optDs.Map[0].TerminationLevel) attr.Add("mp", sign);

                                #endregion

                                #region termination levels

                                // lopsign keeps the "+" or empty sign of the level text currently
                                // being built. year stays empty unless it is filled below, and an
                                // empty year suppresses the year text.
                                string lopsign = string.Empty;
                                string year = string.Empty;

                                // Termination and layer texts fill the paired attributes lopN
                                // (elevation text) and syvN (depth). At most five pairs are
                                // written because the block holds lop1..lop5.
                                if (!huge)
                                {
                                    //if Samples included then add all layers and depths

                                    double lopArvo = DataBaseOperations.CheckDoubleColumn(controlTable,
                                                       "paattymissyv", rows[0], 0);

                                    // A missing termination depth reads as 0, and a missing rock
                                    // surface reads as -999.0. Every later check treats a negative
                                    // kallioArvo as "no rock surface".
                                    double kallioArvo = DataBaseOperations.CheckDoubleColumn(controlTable,
                                                        "kalliopinta", rows[0], -999.0);

                                    year = DataBaseOperations.CheckYearFromDateColumn(controlTable,
                                                "TUTKPVM", rows[0]);

                                    DataTable dt = new DataTable();

                                    int layerCount = 0;
                                    int kallioTest = 0;
                                    // With estimated soil types, the metering rows are merged into
                                    // soil layers. Otherwise only rock surface and termination are
                                    // listed.
                                    if (optDs.Map[0].TerminationLevel && optDs.Map[0].EstimatedSoilType)
                                    {
                                        List<string> soils = new List<string>();
                                        List<double> depths = new List<double>();

                                        dt = dbOps.GetSoilTypesDataTable(sr.MeteringsTable, sr.Project, sr.Snr.ToString());
                                        if (dt != null && dt.Rows.Count > 0)
                                        {
                                            string prevSoil = string.Empty;
                                            double prevDepth = 0.0;

                                            // Collapses consecutive rows into layers. Leading rows
                                            // with no soil are skipped, a row with no soil extends
                                            // the current layer, and a change of soil closes it.
                                            // Each layer's depth is the depth of the last row in
                                            // its run.
                                            for (int i1 = 0; i1 < dt.Rows.Count; i1++)
                                            {
                                                string soil = DataBaseOperations.CheckStringColumn(dt, "maalaji", i1);

                                                // Rows with no soil before the first named soil add
                                                // nothing, not even depth.
                                                if (prevSoil == string.Empty && soil == string.Empty) continue;

                                                if (prevSoil == string.Empty)
                                                {
                                                    prevSoil = soil;
                                                    prevDepth = DataBaseOperations.CheckDoubleColumn(dt, "syvyys", i1);

                                                    // Every branch appends the open layer on the last
                                                    // row, so the final layer is never lost.
                                                    if (i1 == dt.Rows.Count - 1)
                                                    {
                                                        soils.Add(prevSoil);
                                                        depths.Add(prevDepth);
                                                    }
                                                }
                                                else
                                                {
                                                    if (soil == string.Empty)
                                                    {
                                                        //skip this row
                                                        prevDepth = DataBaseOperations.CheckDoubleColumn(dt, "syvyys", i1);

                                                        if (i1 == dt.Rows.Count - 1)
                                                        {
                                                            soils.Add(prevSoil);
                                                            depths.Add(prevDepth);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // For example, rows (1.0 Sa), (2.0 Sa), (3.0 no
                                                        // soil), (4.0 Mr) give soils [Sa, Mr] with depths
                                                        // [3.0, 4.0].
                                                        if (soil != prevSoil)
                                                        {
                                                            soils.Add(prevSoil);
                                                            depths.Add(prevDepth);

                                                            prevSoil = soil;
                                                            prevDepth = DataBaseOperations.CheckDoubleColumn(dt, "syvyys", i1);
                                                        }
                                                        else
                                                        {
                                                            //in practice the sounging was from previous to next
                                                            //but the soil was still same
                                                            //=> skip this row, just update depth
                                                            prevDepth = DataBaseOperations.CheckDoubleColumn(dt, "syvyys", i1);
                                                        }

                                                        if (i1 == dt.Rows.Count - 1)
                                                        {
                                                            soils.Add(prevSoil);
                                                            depths.Add(prevDepth);
                                                        }
                                                    }
                                                }
                                            }

                                            // layerCount can be 0 here when every row lacks a
                                            // soil.
                                            layerCount = soils.Count;

                                            double lop = 0.0;
                                            double syv = 0.0;

                                            // kallioTest = 1 reserves the last text pair for a
                                            // termination row. That happens when the deepest layer
                                            // does not end within 0.01 of the termination depth,
                                            // or when it does and a rock surface is recorded.
                                            if (layerCount > 0)
                                            {
                                                //add a kallio 5. layer at the end
                                                if (Math.Abs(depths[depths.Count - 1] - lopArvo) > 0.01)
                                                {
                                                    kallioTest = 1;
                                                }
                                                else
                                                {
                                                    if (kallioArvo >= 0.0)
                                                        kallioTest = 1;
                                                }
                                            }

                                            // When the layers do not fit into the five pairs, only
                                            // the deepest ones are shown. For example, 7 layers
                                            // with kallioTest 1 show layers 3..6 as lop1..lop4 and
                                            // the termination as lop5.
                                            if (layerCount > (5 - kallioTest))
                                            {
                                                int lopintoCount = 1;

                                                // The first shown layer is marked with " ** "
                                                // because shallower layers were left out. Elevation
                                                // is ground level minus layer depth, e.g. Z 10.00
                                                // and depth 2.50 give "+7.50".
                                                lop = sr.Z - depths[layerCount - 5 + kallioTest];
                                                if (lop >= 0.0)
                                                {
                                                    lopsign = "+";
                                                }
                                                else
                                                {
                                                    lopsign = "";
                                                }
                                                syv = depths[layerCount - 5 + kallioTest];

                                                attr.Add("lop" + lopintoCount.ToString(),
                                                    lopsign + lop.ToString("F2", nfi) + " "
                                                    + soils[layerCount - 5 + kallioTest] + " ** ");

                                                attr.Add("syv" + lopintoCount.ToString(),
                                                    syv.ToString("F2", nfi));

                                                // The loop starts one past the first shown layer, so
                                                // lopintoCount runs 2, 3, 4 (and 5 when kallioTest
                                                // is 0).
                                                for (int i1 = layerCount - 4 + kallioTest; i1 < layerCount; i1++)
                                                {
                                                    lopintoCount++;

                                                    lop = sr.Z - depths[i1];
                                                    syv = depths[i1];

                                                    // A rock layer ("Ka") takes its depth and elevation
                                                    // from the recorded rock surface instead of the
                                                    // merged layer depth.
                                                    if (kallioArvo >= 0.0 && soils[i1] == "Ka")
                                                    {
                                                        lop = sr.Z - kallioArvo;
                                                        if (lop >= 0.0)
                                                        {
                                                            lopsign = "+";
                                                        }
                                                        else
                                                        {
                                                            lopsign = "";
                                                        }
                                                        syv = kallioArvo;

                                                        attr.Add("lop" + lopintoCount.ToString(),
                                                        lopsign + lop.ToString("F2", nfi) + " " + soils[i1]);

                                                        attr.Add("syv" + lopintoCount.ToString(),
                                                        syv.ToString("F2", nfi));
                                                    }
                                                    else
                                                    {
                                                        if (lop >= 0.0)
                                                        {
                                                            lopsign = "+";
                                                        }
                                                        else
                                                        {
                                                            lopsign = "";
                                                        }
                                                        attr.Add("lop" + lopintoCount.ToString(),
                                                            lopsign + lop.ToString("F2", nfi) + " " + soils[i1]);

                                                        attr.Add("syv" + lopintoCount.ToString(),
                                                            syv.ToString("F2", nfi));
                                                    }
                                                }

                                                // The termination row always lands in lop5 here,
                                                // because the shown layers then fill lop1..lop4
                                                // exactly.
                                                if (kallioTest == 1)
                                                {
                                                    //final row in table = 1
                                                    lop = sr.Z - lopArvo;
                                                    if (lop >= 0.0)
                                                    {
                                                        lopsign = "+";
                                                    }
                                                    else
                                                    {
                                                        lopsign = "";
                                                    }
                                                    syv = lopArvo;
                                                    // The termination row has no soil name, only the
                                                    // elevation.
                                                    attr.Add("lop5", lopsign + lop.ToString("F2", nfi));
                                                    attr.Add("syv5", syv.ToString("F2", nfi));
                                                }
                                            }
                                            else
                                            {
                                                // When all layers fit, they are numbered from lop1
                                                // in depth order.
                                                int lopintoCount2 = 0;
                                                for (int i1 = 0; i1 < layerCount; i1++)
                                                {
                                                    lopintoCount2++;
                                                    lop = sr.Z - depths[i1];
                                                    syv = depths[i1];

                                                    if (kallioArvo >= 0.0 && soils[i1] == "Ka")
                                                    {
                                                        lop = sr.Z - kallioArvo;
                                                        if (lop >= 0.0)
                                                        {
                                                            lopsign = "+";
                                                        }
                                                        else
                                                        {
                                                            lopsign = "";
                                                        }
                                                        syv = kallioArvo;

                                                        attr.Add("lop" + lopintoCount2.ToString(),
                                                        lopsign + lop.ToString("F2", nfi) + " " + soils[i1]);

                                                        attr.Add("syv" + lopintoCount2.ToString(),
                                                        syv.ToString("F2", nfi));
                                                    }
                                                    else
                                                    {
                                                        if (lop >= 0.0)
                                                        {
                                                            lopsign = "+";
                                                        }
                                                        else
                                                        {
                                                            lopsign = "";
                                                        }

                                                        attr.Add("lop" + lopintoCount2.ToString(),
                                                            lopsign + lop.ToString("F2", nfi) + " " + soils[i1]);

                                                        attr.Add("syv" + lopintoCount2.ToString(),
                                                            syv.ToString("F2", nfi));
                                                    }
                                                }

                                                // The termination row is added after the layers. It
                                                // also serves as the only row when the metering rows
                                                // held no soil names.
                                                if (kallioTest == 1 || layerCount == 0)
                                                {
                                                    //final row in table = 1
                                                    lopintoCount2++;

                                                    lop = sr.Z - lopArvo;
                                                    syv = lopArvo;

                                                    if (lop >= 0.0)
                                                    {
                                                        lopsign = "+";
                                                    }
                                                    else
                                                    {
                                                        lopsign = "";
                                                    }

                                                    attr.Add("lop" + lopintoCount2.ToString(), lopsign + lop.ToString("F2", nfi));
                                                    attr.Add("syv" + lopintoCount2.ToString(), syv.ToString("F2", nfi));
                                                }
                                            }
                                        }
                                        else //no soil types
                                        {
                                            //only termination row
                                            double lop = sr.Z - lopArvo;
                                            // Without metering rows only the termination row is
                                            // written, as lop1 and syv1.
                                            double syv = lopArvo;

                                            if (lop >= 0.0)
                                            {
                                                lopsign = "+";
                                            }
                                            else
                                            {
                                                lopsign = "";
                                            }

                                            attr.Add("lop1", lopsign + lop.ToString("F2", nfi));
                                            attr.Add("syv1", syv.ToString("F2", nfi));
                                        }
                                    }
                                    else if (optDs.Map[0].TerminationLevel)
                                    {
                                        lopsign = "";
                                        double lop = 0.0;
                                        double syv = 0.0;
                                        int lopintoCount = 1;

                                        // The rock surface, when recorded, takes lop1 with a " Ka"
                                        // suffix and pushes the termination row to lop2.
                                        if (kallioArvo >= 0.0)
                                        {
                                            lop = sr.Z - kallioArvo;
                                            syv = kallioArvo;
                                            if (lop >= 0.0)
                                            {
                                                lopsign = "+";
                                            }
                                            else
                                            {
                                                lopsign = "";
                                            }

                                            attr.Add("lop" + lopintoCount.ToString(),
                                                lopsign + lop.ToString("F2", nfi) + " Ka");

                                            attr.Add("syv" + lopintoCount.ToString(),
                                                syv.ToString("F2", nfi));

                                            lopintoCount++;
                                        }

                                        lop = sr.Z - lopArvo;
                                        syv = lopArvo;
                                        if (lop >= 0.0)
                                        {
                                            lopsign = "+";
                                        }
                                        else
                                        {
                                            lopsign = "";
                                        }

                                        attr.Add("lop" + lopintoCount.ToString(),
                                            lopsign + lop.ToString("F2", nfi));

                                        attr.Add("syv" + lopintoCount.ToString(),
                                            syv.ToString("F2", nfi));
                                    }
                                }
                                else if (sr.SymId == SymbolGroundWater)
                                {
                                    // For ground-water points, the first row's columns 0 to 3 are
                                    // read as upper level, lower level, start date and end date.
                                    DataTable dt = dbOps.GetMinMaxDepthsAndDates(sr.MeteringsTable, sr.Project, sr.Snr.ToString());
                                    if (dt != null && dt.Rows.Count > 0 && optDs.Map[0].PointId)
                                    {
                                        //GW = ground water
                                        double upper = DataBaseOperations.CheckDoubleAndConvert(dt.Rows[0][0], -999.9);
                                        // An upper value that cannot be read defaults to -999.9,
                                        // which the check below shows as the no-observations text.
                                        double lower = DataBaseOperations.CheckDoubleAndConvert(dt.Rows[0][1], 0.0);

                                        string startDate = DataBaseOperations.CheckStringAndConvert(dt.Rows[0][2], "00.00.0000");
                                        // "00.00.0000" is the default for a missing date. It is
                                        // compared below to drop the date text.
                                        string endDate = DataBaseOperations.CheckStringAndConvert(dt.Rows[0][3], "00.00.0000");

                                        string depths = "GW ";
                                        string dates = startDate + " - " + endDate;
                                        // For example, upper -1.2 and lower 0.5 give "GW
                                        // -1.2...+0.5".
                                        if (upper < -999.0)
                                        {
                                            depths = "GW (ei havaintoja)";
                                        }
                                        else
                                        {
                                            if (upper >= 0.0) depths += "+";
                                            depths += upper.ToString("F1", nfi) + "...";
                                            if (lower >= 0.0) depths += "+";
                                            depths += lower.ToString("F1", nfi);
                                        }

                                        //check if there's even a date:
                                        if (startDate == "00.00.0000") dates = "";

                                        attr.Add("wp", depths);
                                        attr.Add("wa", dates);

                                        // Clearing year stops the year text being drawn for
                                        // ground-water points.
                                        year = ""; //no need for years.
                                    }
                                }
                                #endregion

                                // The attribute block is inserted even when attr is empty, so
                                // every sounding that reaches this point gets a prtun* block on
                                // its own layer.
                                ObjectId prtun = new ObjectId();

                                if (optDs.Map[0].ProjOrWork > 0)
                                {
                                    if (planarCoord)
                                    {
                                        prtun = InsertMapBlock(sr.SymId, "prtun4", pt, attr, scale);
                                    }
                                    else
                                    {
                                        prtun = InsertMapBlock(sr.SymId, "prtun2", pt, attr, scale);
                                    }
                                }
                                else
                                {
                                    if (planarCoord)
                                    {
                                        prtun = InsertMapBlock(sr.SymId, "prtun3", pt, attr, scale);
                                    }
                                    else
                                    {
                                        prtun = InsertMapBlock(sr.SymId, "prtun", pt, attr, scale);
                                    }
                                }

                                //insert environment data to block
                                CadOperation.InsertSoundingsXdata(sr, dbOps.di, prtun);

                                #region draw year:

                                // The year text sits higher when coordinates are shown, so the two
                                // texts do not share a position.
                                if (optDs.Map[0].YearText && year != string.Empty)
                                {
                                    ObjectId yr = InsertYearText(sr.SymId, year, pt,
                                                                    optDs.Map[0].Coordinates, scale);
                                    //insert environment data to block
                                    CadOperation.InsertSoundingsXdata(sr, dbOps.di, yr);
                                }
                                #endregion
                                #endregion
                            }

                        #endregion

                            // These resets run after each sounding of the batch, so the next batch
                            // starts from an empty query and list with testCounter at 0.
                            query = string.Empty;
                            subSrs = new List<SoundingsRow>();
                            testCounter = 0;

                            // Refreshes the drawing display after each sounding is drawn.
                            dbOps.di.Utility.Redraw();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches only forward from index for a ground-water row with the same project and Snr.
        /// The symbol-id ordering puts that row after the water-level row.
        /// </summary>
        private bool IsOtherWaterPresent(int index, List<SoundingsRow> srs)
        {
            string pro = srs[index].Project;
            long snr = srs[index].Snr;

            for (int i = index + 1; i < srs.Count; i++)
            {
                if (srs[i].SymId == SymbolGroundWater
                    && srs[i].Project == pro
                    && srs[i].Snr == snr)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Unscaled variant: inserts the block at scale factor 1.0.
        /// </summary>
        public ObjectId InsertSoundingsMapBlock(int code, Point3d pt)
        {
            return InsertSoundingsMapBlock(code, pt, 1.0);
        }

        /// <summary>
        /// The code names both the block file and the layer. For example, 1705 loads
        /// "1705.&lt;SymbolExtension&gt;" from SymbolPath onto layer "G01705T", with zero rotation
        /// and no attributes.
        /// </summary>
        public ObjectId InsertSoundingsMapBlock(int code, Point3d pt, double scale)
        {
            string fileName = Path.Combine(dbOps.gbl.SymbolPath, code.ToString() + "." + dbOps.gbl.SymbolExtension);
            string layer = "G0" + code.ToString() + "T";

            return dbOps.di.Utility.InsertBlock(pt, fileName, scale, scale, 0.0, layer, null);
        }

        /// <summary>
        /// Separates block file and layer, so one block can be drawn on another symbol's layer, as
        /// trial pits do.
        /// </summary>
        public ObjectId InsertSoundingsMapBlock(int code, int layerCode, Point3d pt, double scale)
        {
            string fileName = Path.Combine(dbOps.gbl.SymbolPath, code.ToString() + "." + dbOps.gbl.SymbolExtension);
            string layer = "G0" + layerCode.ToString() + "T";

            return dbOps.di.Utility.InsertBlock(pt, fileName, scale, scale, 0.0, layer, null);
        }

        /// <summary>
        /// Takes a named block file instead of a numeric code. The layer still comes from the
        /// numeric code.
        /// </summary>
        public ObjectId InsertSoundingsMapBlock(string symb, int layerCode, Point3d pt, double scale)
        {
            string fileName = Path.Combine(dbOps.gbl.SymbolPath, symb + "." + dbOps.gbl.SymbolExtension);
            string layer = "G0" + layerCode.ToString() + "T";

            return dbOps.di.Utility.InsertBlock(pt, fileName, scale, scale, 0.0, layer, null);
        }

        /// <summary>
        /// The layer comes from code while the block comes from symb. attr fills the block's
        /// attribute tags and may be null.
        /// </summary>
        public ObjectId InsertMapBlock(int code, string symb, Point3d pt, Attributes attr, double scale)
        {
            string fileName = Path.Combine(dbOps.gbl.SymbolPath, symb + "." + dbOps.gbl.SymbolExtension);
            string layer = "G0" + code.ToString() + "T";

            return dbOps.di.Utility.InsertBlock(pt, fileName, scale, scale, 0.0, layer, attr);
        }

        /// <summary>
        /// Places the year centred above the sounding point. The offset and text height are in
        /// drawing units at scale 1.
        /// </summary>
        public ObjectId InsertYearText(int code, string text, Point3d pt, bool coordinates, double scale)
        {
            double dy = 3.5;
            double dx = 0.0;

            double thei = 2.0;

            // With coordinates shown, the text moves up to 6.5 units; dx stays 0 in both cases.
            if (coordinates)
            {
                dy = 6.5;
                dx = 0.0;
            }

            // For example, scale 2.0 gives an offset of 7.0 (13.0 with coordinates) and a text
            // height of 4.0.
            dy = dy * scale;
            dx = dx * scale;
            thei = thei * scale;

            pt = new Point3d(pt.X + dx, pt.Y + dy, pt.Z);

            var rs = new RenderSettings();
            rs.Layer = "G0" + code.ToString() + "T";

            Text t = new Text(text, pt, thei);
            // Middle justification on both axes centres the text on the offset point.
            t.VerJustify = Text.VerJustifyType.Middle;
            t.HorJustify = Text.HorJustifyType.Middle;
            
            return dbOps.di.Renderer.Draw(t, rs);
        }
    }
}

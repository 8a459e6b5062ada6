/*
 * Static helpers that read geotechnical sounding and sample DataTables and translate between
 * integer symbol ids, table names, layer strings, drilling types and short codes. The start-depth
 * and height readers look only at the first row, while GetMaxDepth looks at the last row.
 * GetSampleNrToLaborMap builds the sample-number-to-laboratory map that SortGrainityDataTable then
 * uses to pair tables with samples. GetStartHoleDepthAndPossibleStartSoilType calls GetStartType
 * and uses only its found flag, not the returned type. SoundingsTable, MeteringsTable,
 * SoundingsSymId, TranslateToDrillingType and ShortInspectionTypeDictionary all key on the same
 * fifteen symbol ids in the 1700–1719 range.
 */
using System.Collections.Generic;
using System.Data;

namespace Cyvovo.Beldalio.SolteVel.Common
{
    /// <summary>
    /// Class contains mining methods.
    /// </summary>
    public class Mining
    {
        /// <summary>
        /// Gets start hole depth and possible start soil type. 
        /// </summary>
        /// <param name="dt">The DataTable.</param>
        /// <param name="soilType">Possible start soil type, if existing, otherwise EMPTY.</param>
        /// <returns>Start hole depth. If existing start soil type ZERO, otherwise POSITIVE value.</returns>
        public static double GetStartHoleDepthAndPossibleStartSoilType(DataTable dt, ref string soilType)
        {
            // startHoleDepth stays 0 unless a branch assigns it, so 0 comes back when SYVYYS is
            // missing, when the table has no rows, or when the first row carries no recognised
            // start marker.
            double startHoleDepth = 0;
            const string depthColumnName = "SYVYYS";
            const string kommenttiColumnName = "KOMMENTTI";
            const string kuormaColumnName = "KUORMA";
            const string lyontiColumnName = "LYONTI";
            const string maalajiColumnName = "MAALAJI";

            // Without a SYVYYS column the method returns 0 and leaves soilType exactly as the
            // caller passed it in, because the parameter is ref and is never assigned here.
            if (dt.Columns.Contains(depthColumnName))
            {
                // The checks run in a fixed order: the KOMMENTTI prefix first, then KUORMA, then
                // LYONTI, and finally MAALAJI as a fallback. Only the first match is used. Each
                // condition repeats the row-count test, so an empty table skips every branch.
                if (dt.Rows.Count > 0 && dt.Columns.Contains(kommenttiColumnName) && dt.Rows[0][kommenttiColumnName].ToString().StartsWith("AL_"))
                {
                    startHoleDepth = NpConverter.StringToDouble(dt.Rows[0][depthColumnName].ToString());
                    // Substring(3) strips the three-character prefix, so a comment of "AL_Sa"
                    // yields the soil type "Sa".
                    soilType = dt.Rows[0][kommenttiColumnName].ToString().Substring(3);
                }
                else if (dt.Rows.Count > 0 && dt.Columns.Contains(kuormaColumnName) && dt.Rows[0][kuormaColumnName].ToString() == "-6")
                {
                    startHoleDepth = NpConverter.StringToDouble(dt.Rows[0][depthColumnName].ToString());
                    // In this branch, and in the LYONTI branch below, the depth is returned
                    // unconditionally and the soil type comes from the MAALAJI cell of the first
                    // row.
                    soilType = dt.Rows[0][maalajiColumnName].ToString();
                }
                else if (dt.Rows.Count > 0 && dt.Columns.Contains(lyontiColumnName) && dt.Rows[0][lyontiColumnName].ToString() == "-6")
                {
                    startHoleDepth = NpConverter.StringToDouble(dt.Rows[0][depthColumnName].ToString());
                    soilType = dt.Rows[0][maalajiColumnName].ToString();
                }
                else if (dt.Rows.Count > 0 && dt.Columns.Contains(maalajiColumnName))
                {
                    // Fallback branch: the first row's depth is returned only when GetStartType
                    // recognises the soil code, but soilType is set either way. For example, "Va"
                    // gives the depth, while an unlisted code such as "Sa" gives 0 with soilType
                    // "Sa".
                    double depth = NpConverter.StringToDouble(dt.Rows[0][depthColumnName].ToString());
                    string soil = dt.Rows[0][maalajiColumnName].ToString();
                    bool found = false;
                    // The returned StartTypes value is discarded. Only the found flag decides
                    // whether the depth is kept.
                    GetStartType(soil, ref found);
                    if (found)
                    {
                        startHoleDepth = depth;
                    }
                    soilType = soil;
                }
            }
            return startHoleDepth;
        }

        /// <summary>
        /// Gets the snr height.
        /// </summary>
        public static double GetSnrHeight(DataTable dt)
        {
            // Returns 0 when the ZKOORD column is missing or the table has no rows. Otherwise the
            // first row's value is converted.
            double z = 0;
            const string heightColumnName = "ZKOORD";

            if (dt.Columns.Contains(heightColumnName) && dt.Rows.Count > 0)
            {
                z = NpConverter.StringToDouble(dt.Rows[0][heightColumnName].ToString());
            }
            return z;
        }

        /// <summary>
        /// Gets the max depth.
        /// </summary>
        /// <remarks>
        /// As a convention, on table loading only first found depth column is used: 
        /// (troublesome) T_SYVYYS, (undisturbed sample) SYVYYS, (disturbed sample)
        ///  SYVYYS from (xx_maanaytetaulu), others SYVYYS. For now, one can't find
        /// troublesome and disturbed/undisturbed sample on same selected layer
        /// but it is possible if we in the future change the related loading logic.
        /// </remarks>
        public static double GetMaxDepth(DataTable dt)
        {
            const string depthColumnName = "SYVYYS";
            const string depthColumnName2 = "SYVYYS2";
            // The last row's SYVYYS is read before any checks, so the table must have at least one
            // row and a SYVYYS column. The Rows.Count test on the SYVYYS2 condition below does not
            // guard this line.
            double d0 = NpConverter.StringToDouble(dt.Rows[dt.Rows.Count - 1][depthColumnName].ToString(), true);
            // When SYVYYS2 exists and is non-empty on the last row, the larger of the two depths
            // wins. For example, SYVYYS 4.5 and SYVYYS2 5.2 return 5.2, while SYVYYS 6.0 and
            // SYVYYS2 5.2 return 6.0.
            if (dt.Columns.Contains(depthColumnName2) 
                && dt.Rows.Count > 0 
                && dt.Rows[dt.Rows.Count - 1][depthColumnName2].ToString() != "")
            {
                double d1 = NpConverter.StringToDouble(
                    dt.Rows[dt.Rows.Count - 1][depthColumnName2].ToString(), true);
                if (d1 > d0) { return d1; }
            }
            return d0;
        }

        /// <summary>
        /// Gets the possible mapping between sample numbers and laboratories.
        /// </summary>
        public static SortedList<int, string> GetSampleNrToLaborMap(DataTable dt)
        {
            // A SortedList keeps the map ordered by ascending sample number, and
            // SortGrainityDataTable relies on that order.
            SortedList<int, string> map = new SortedList<int, string>();

            // if dt is not undisturbed (hairiintymaton_mittaus) or disturbed (hairiintynyt_mittaus) sample,
            // return empty map.
            if (dt.Rows.Count < 1) { return map; }

            // The table name comparison is case-sensitive, unlike GetTypeCode, so a name that
            // differs only in letter case yields an empty map.
            if (dt.TableName != "hairiintynyt_mittaus" && dt.TableName != "hairiintymaton_mittaus")
            {
                return map;
            }

            // take out unique sample nr-labor combinations to the map
            if (!dt.Columns.Contains("naytenr") || !dt.Columns.Contains("labor")) { return map; }
            int sampleNr;
            string laborId;
            foreach (DataRow row in dt.Rows)
            {
                sampleNr = NpConverter.StringToInt(row["naytenr"].ToString());
                laborId = row["labor"].ToString();
                // On a repeated sample number only the first row's laboratory is kept. For
                // example, rows (3, "L1") and (3, "L2") map 3 to "L1".
                if (!map.ContainsKey(sampleNr))
                {
                    map.Add(sampleNr, laborId);
                }
            }
            return map;
        }

        /// <summary>
        /// Sorts the grainity data table.
        /// </summary>
        public static List<KeyValuePair<int, DataTable>> SortGrainityDataTable(
            List<DataTable> dtList, SortedList<int, string> sampleOrder)
        {           
            // The output is ordered by sampleOrder's ascending keys first and by dtList order
            // within each key. The work grows as samples times tables.
            List<KeyValuePair<int, DataTable>> sortedList = new List<KeyValuePair<int, DataTable>>();
            string lab = "";

            foreach (int sampleNr in sampleOrder.Keys)
            {
                foreach (DataTable dt in dtList)
                {
                    // Tables without a labor column or without rows are skipped, so they never
                    // appear in the result.
                    if (!dt.Columns.Contains("labor") || dt.Rows.Count < 1) { continue; }

                    lab = "";
                    // TryGetValue always succeeds because sampleNr comes from sampleOrder.Keys.
                    // The real test is whether the table's first-row laboratory equals that
                    // sample's laboratory. A table whose lab matches several samples is added once
                    // per sample. For example, samples 1 and 2 both in lab "L1" add the same table
                    // twice.
                    if (sampleOrder.TryGetValue(sampleNr, out lab)
                        && dt.Rows[0]["labor"].ToString() == lab)
                    {
                        sortedList.Add(new KeyValuePair<int, DataTable>(sampleNr, dt));                        
                    }
                }
            }

            return sortedList;
        }

        /// <summary>
        /// Gets the type of the start it handles acronyms used both in drilling log and Insitu test.
        /// </summary>
        public static StartTypes GetStartType(string firstSoilType)
        {
            // This overload is for callers that only need the type. It gives the default Shovel
            // for unrecognised codes without telling them apart from real matches.
            bool found = false; 
            return GetStartType(firstSoilType, ref found);
        }

        /// <summary>
        /// Gets the type of the start.
        /// </summary>
        public static StartTypes GetStartType(string firstSoilType, ref bool found)
        {
            StartTypes startType;
            bool notFound = false;
            // Matching is exact and case-sensitive. Both "Ly" and "LY" are listed, but any other
            // casing falls to the default.
            switch (firstSoilType)
            {
                case "Va":
                    startType = StartTypes.Water;
                    break;
                case "VESI":
                    startType = StartTypes.Water;
                    break;
                case "VE":
                    startType = StartTypes.Water;
                    break;
                case "Sl":
                    startType = StartTypes.ThruPipe;
                    break;
                case "PU":
                    startType = StartTypes.ThruPipe;
                    break;
                case "Lk":
                    startType = StartTypes.Shovel;
                    break;
                case "0":
                    startType = StartTypes.Shovel;
                    break;
                case "Ap":
                    startType = StartTypes.Percussion;
                    break;
                case "PO":
                    startType = StartTypes.Percussion;
                    break;
                case "Ly":
                    startType = StartTypes.Blown;
                    break;
                case "LY":
                    startType = StartTypes.Blown;
                    break;
                // Unrecognised codes also map to Shovel, and notFound is the only difference.
                // Callers must check found to tell a real "Lk" or "0" from a fallback;
                // GetStartHoleDepthAndPossibleStartSoilType does this.
                default:
                    startType = StartTypes.Shovel;
                    notFound = true;
                    break;
            }
            found = !notFound;
            return startType;
        }

        /// <summary>
        /// Gets the type of the end.
        /// </summary>
        public static EndTypes GetEndType(string endType)
        {
            EndTypes type;
            // Codes "5" and "6" both give VerifiedBedrock. Any unlisted code, including null,
            // falls to DenseSoilLayer, the same result as "2", so the result alone cannot show
            // whether the code was recognised.
            switch (endType)
            {
                case "1":
                    type = EndTypes.GivenDepth;
                    break;
                case "2":
                    type = EndTypes.DenseSoilLayer;
                    break;
                case "3":
                    type = EndTypes.Boulder;
                    break;
                case "7":
                    type = EndTypes.Wedging;
                    break;
                case "4":
                    type = EndTypes.BoulderOrBedrock;
                    break;
                case "6":
                    type = EndTypes.VerifiedBedrock;
                    break;
                case "5":
                    type = EndTypes.VerifiedBedrock;
                    break;
                default:
                    type = EndTypes.DenseSoilLayer;
                    break;
            }
            return type;
        }

        /// <summary>
        /// Translates to layer string based on the <see cref="GeoImage.DrillingTypes"/>.
        /// </summary>
        /// <returns>The Layer string.</returns>
        public static string TranslateToLayerString(GeoImage.DrillingTypes dType)
        {
            // Each listed string is "G017", then the last two digits of the type's symbol id from
            // TranslateToDrillingType, then "X". For example, WeightDrilling, which is 1702, gives
            // "G01702X". Interpretation and Undefined have no case and fall through to "G01000X".
            switch (dType)
            {
                case GeoImage.DrillingTypes.WeightDrilling:
                    return "G01702X";
                case GeoImage.DrillingTypes.DynamicProbing:
                    return "G01704X";
                case GeoImage.DrillingTypes.CptuDrilling:
                    return "G01710X";
                case GeoImage.DrillingTypes.SdPenetration:
                    return "G01709X";
                case GeoImage.DrillingTypes.CoreDrilling:
                    return "G01707X";
                case GeoImage.DrillingTypes.GroundWater:
                    return "G01719X";
                case GeoImage.DrillingTypes.PerchedWater:
                    return "G01718X";
                case GeoImage.DrillingTypes.Vane:
                    return "G01705X";
                case GeoImage.DrillingTypes.CasingDrilling:
                    return "G01706X";
                case GeoImage.DrillingTypes.UndisturbedSample:
                   return "G01716X";
                case GeoImage.DrillingTypes.DisturbedSample:
                    return "G01715X";
                case GeoImage.DrillingTypes.PercussionDrilling:
                   return "G01711X";
                case GeoImage.DrillingTypes.TrialPit:
                    return "G01708X";
                case GeoImage.DrillingTypes.ExploratoryDrilling:
                    return "G01701X";
            }
            return "G01000X";       
        }

        /// <summary>
        /// Translates to drilling type based on the symbol id.
        /// </summary>
        /// <returns>The drilling type.</returns>
        public static GeoImage.DrillingTypes TranslateToDrillingType(int symbolId)
        {
            // Ids 1703, 1712–1714, 1717 and any other value map to Undefined.
            switch (symbolId)
            {
                case 1700: // tulkinta
                    return GeoImage.DrillingTypes.Interpretation;
                case 1701: // tarykairaus
                    return GeoImage.DrillingTypes.ExploratoryDrilling;
                case 1702: // painokairaus
                    return GeoImage.DrillingTypes.WeightDrilling;
                case 1704: // heijarikairaus
                    return GeoImage.DrillingTypes.DynamicProbing;
                case 1705: // siipikairaus
                    return GeoImage.DrillingTypes.Vane;
                case 1706: // putkikairaus
                    return GeoImage.DrillingTypes.CasingDrilling;
                case 1707: // kallionaytekairaus
                    return GeoImage.DrillingTypes.CoreDrilling;
                case 1708: // koekuoppa
                    return GeoImage.DrillingTypes.TrialPit;
                case 1709: // purheijarikairaus
                    return GeoImage.DrillingTypes.SdPenetration;
                case 1710: // cptukairaus
                    return GeoImage.DrillingTypes.CptuDrilling;
                case 1711: // porakonekairaus
                    return GeoImage.DrillingTypes.PercussionDrilling;
                case 1715: // hairiintynyt_nayte
                    return GeoImage.DrillingTypes.DisturbedSample;
                case 1716: // hairiintymaton_nayte
                    return GeoImage.DrillingTypes.UndisturbedSample;
                case 1718:
                    return GeoImage.DrillingTypes.PerchedWater;
                case 1719:
                    return GeoImage.DrillingTypes.GroundWater;
                default:
                    return GeoImage.DrillingTypes.Undefined;
            }
        }

        /// <summary>
        /// Gets the soundings table.
        /// </summary>
        public static string SoundingsTable(int SymbolId)
        {
            // Unlisted ids return the sentinel "Unknown" rather than throwing.
            // SoundingsTableNoUnknown turns that into an empty string.
            switch (SymbolId)
            {
                case 1700:
                    return "tulkinta";
                case 1701: // TARYKAIRAUS
                    return "tarykairaus";
                case 1702: // PAINOKAIRAUS
                    return "painokairaus";
                case 1704: // HEIJARIKAIRAUS
                    return "heijarikairaus";
                case 1705: // SIIPIKAIRAUS
                    return "siipikairaus";
                case 1706: // PUTKIKAIRAUS
                    return "putkikairaus";
                case 1707: // KALLIONAYTEKAIRAUS
                    return "kallionaytekairaus";
                case 1708: // KOEKUOPPA
                    return "koekuoppa";
                case 1709: // PURHEIJARIKAIRAUS
                    return "purheijarikairaus";
                case 1710: // CPTUKAIRAUS
                    return "cptukairaus";
                case 1711: // PORAKONEKAIRAUS
                    return "porakonekairaus";
                case 1715: // hairiintynyt naytteenotto
                    return "hairiintynyt_nayte";
                case 1716: // hairiintymaton naytteenotto
                    return "hairiintymaton_nayte";
                case 1718: // Perched water
                    return "orsivesi";
                case 1719: // Ground water
                    return "pohjavesi";
                default:
                    break;
            }
            return "Unknown";
        }

        /// <summary>
        /// Gets the name of the soundings table.
        /// </summary>
        /// <remarks>The Empty string is returned if the name cannot be determined.</remarks>
        public static string SoundingsTableNoUnknown(int SymbolId)
        {
            string t = SoundingsTable(SymbolId);
            // The check depends on SoundingsTable returning exactly "Unknown". Changing the
            // sentinel there would make this method pass it through.
            if (t == "Unknown") { return ""; }
            return t;
        }


        /// <summary>
        /// Gets the meterings table.
        /// </summary>
        public static string MeteringsTable(int SymbolId)
        {
            // Each id maps to the metering table that pairs with the SoundingsTable name for the
            // same id. The names returned for 1715 and 1716 are the ones GetSampleNrToLaborMap
            // accepts, and together with 1708 they are the ones GetTypeCode recognises.
            switch (SymbolId)
            {
                case 1700:
                    return "tulkintamittaus";
                case 1701: // TARYKAIRAUS
                    return "tarymittaus";
                case 1702: // PAINOKAIRAUS
                    return "painomittaus";
                case 1704: // HEIJARIKAIRAUS
                    return "heijarimittaus";
                case 1705: // SIIPIKAIRAUS
                    return "siipimittaus";
                case 1706: // PUTKIKAIRAUS
                    return "putkimittaus";
                case 1707: // KALLIONAYTEKAIRAUS
                    return "kallionaytemittaus";
                case 1708: // KOEKUOPPA
                    return "koekuoppa_mittaus";
                case 1709: // PURHEIJARIKAIRAUS
                    return "purheijarimittaus";
                case 1710: // CPTUKAIRAUS
                    return "cptumittaus";
                case 1711: // PORAKONEKAIRAUS
                    return "porakonemittaus";
                case 1715: // hairiintynyt naytteenotto
                    return "hairiintynyt_mittaus";
                case 1716: // hairiintymaton naytteenotto
                    return "hairiintymaton_mittaus";
                case 1718: // Orsivesimittaus
                    return "orsivesimittaus";
                case 1719: // Pohjavesimittaus
                    return "pohjavesimittaus";
                default:
                    break;
            }
            return "Unknown";
        }

        /// <summary>
        /// Gets the meterings table.
        /// </summary>
        /// <remarks>The Empty string is returned if the name cannot be determined.</remarks>
        public static string MeteringsTableNoUnknown(int SymbolId)
        {
            // As with SoundingsTableNoUnknown, this relies on the exact "Unknown" sentinel from
            // MeteringsTable.
            string t = MeteringsTable(SymbolId);
            if (t == "Unknown") { return ""; }
            return t;
        }

        /// <summary>
        /// Gets the Drilling Symbol Id from the given SoundingsTable.
        /// </summary>
        public static int SoundingsSymId(string SoundingsTable)
        {
            // This reverses SoundingsTable for its fifteen names, so
            // SoundingsSymId(SoundingsTable(1705)) is 1705. Matching is case-sensitive. Unmatched
            // names, including "Unknown", return 1000, which is not an id SoundingsTable knows.
            switch (SoundingsTable)
            {
                case "tulkinta":
                    return 1700;
                case "tarykairaus":
                    return 1701;
                case "painokairaus":
                    return 1702;
                case "heijarikairaus":
                    return 1704;
                case "siipikairaus":
                    return 1705;
                case "putkikairaus":
                    return 1706;
                case "kallionaytekairaus":
                    return 1707;
                case "koekuoppa":
                    return 1708;
                case "purheijarikairaus":
                    return 1709;
                case "cptukairaus":
                    return 1710;
                case "porakonekairaus":
                    return 1711;
                case "hairiintynyt_nayte":
                    return 1715;
                case "hairiintymaton_nayte":
                    return 1716;
                case "orsivesi":
                    return 1718;
                case "pohjavesi":
                    return 1719;
                default:
                    break;
            }
            return 1000;
        }

        /// <summary>
        /// Gets the short inspection type dictionary.
        /// </summary>
        public static Dictionary<int, string> ShortInspectionTypeDictionary
        {
            get
            {
                // A new dictionary is built on every get, so callers may modify the result without
                // affecting others, but each access allocates and fills it again.
                Dictionary<int, string> sid = new Dictionary<int, string>();
                sid.Add(1700, "TU");
                sid.Add(1701, "TR");
                sid.Add(1702, "PA");
                sid.Add(1704, "HE");
                sid.Add(1705, "SI");
                sid.Add(1706, "PU");
                sid.Add(1707, "KN");
                sid.Add(1708, "KK");
                sid.Add(1709, "HP");
                sid.Add(1710, "CP");
                sid.Add(1711, "PO");
                sid.Add(1715, "NO");
                sid.Add(1716, "NE");
                sid.Add(1718, "VO");
                sid.Add(1719, "VP");
                return sid;
            }
        }

        /// <summary>
        /// Gets all inspection types.
        /// </summary>
        public static List<InspectionType> GetAllInspectionTypes()
        {
            List<InspectionType> types = new List<InspectionType>();
            // One InspectionType is created per key, giving fifteen. The short code strings are
            // not used here.
            foreach (KeyValuePair<int, string> kvp in ShortInspectionTypeDictionary)
            {
                types.Add(new InspectionType(kvp.Key));
            }
            return types;
        }

        /// <summary>
        /// Gets the laboratory id for the given snr and meteringTable-type.
        /// </summary>
        /// <remarks>
        /// Id is created in simple format: Q + snr + typeCode + number
        /// For each sample we must know it's type (undisturbed/disturbed/core/other)
        /// See more types GetTypeCode so ide.
        /// </remarks>
        public static string GetLaboratoryId(string snr, long number, string meteringTable)
        {
            // The id is built by plain concatenation. For example, snr "123", number 7 and
            // "hairiintymaton_mittaus" give "Q123A7". An unrecognised table adds no letter, giving
            // "Q1237".
            string id = "Q" + snr + GetTypeCode(meteringTable) + number.ToString();
            return id;
        }

        /// <summary>
        /// Gets the type code by the columns table name.
        /// </summary>
        public static string GetTypeCode(string typeTableName)
        {
            // The comparison uppercases the input, so any casing of the three table names matches.
            // Any other name returns an empty code.
            if (typeTableName.ToUpper() == "HAIRIINTYMATON_MITTAUS")
            {
                return "A";
            }
            else if (typeTableName.ToUpper() == "HAIRIINTYNYT_MITTAUS")
            {
                return "B";
            }
            else if (typeTableName.ToUpper() == "KOEKUOPPA_MITTAUS")
            {
                return "C";
            }
            return "";
        }
    }
}

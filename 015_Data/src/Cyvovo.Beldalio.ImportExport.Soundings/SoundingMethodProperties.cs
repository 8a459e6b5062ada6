/*
 * Describes how one sounding method code from an Infra file maps onto Beldalio feature types and
 * attributes. Static dictionaries turn the method code into a Quadri code and a display name, and
 * turn the Quadri code into a FeatureCatalog type id. Two more dictionaries turn termination and
 * water-tube texts into integer codes. The constructor runs one branch per feature type, which
 * fills the column-to-attribute maps and unit factors for the data list. It then derives the
 * column count and the soil-code column from the highest mapped column key. Callers read the maps
 * after construction and pass numeric column values through ConvertUnits; the static helpers need
 * no instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyvovo.Beldalio.ImportExport.Soundings
{
    /// <summary>
    /// One instance describes one method code. An unknown code leaves QuadriCode and TypeRegistryId
    /// at 0 and skips the column-count step, so NumDataListColumns stays 0.
    /// </summary>
    public class SoundingMethodProperties
    {
        /// <summary>
        /// Display names keyed by method code. Several codes are aliases that share a name, such as
        /// "PA" and "WST". Keys are compared case-sensitively with the default comparer, so "pa" is
        /// not found.
        /// </summary>
        private static Dictionary<string, string> methodNames_ = new Dictionary<string, string>
        {
            { "PA", "Painokairaus" },
            { "WST", "Painokairaus" },
            { "PI", "Pistokairaus" },
            { "LY", "Lyöntikairaus" },
            { "SI", "Siipikairaus" },
            { "FVT", "Siipikairaus" },
            { "HE", "Heijarikairaus" },
            { "DP", "Heijarikairaus" },
            { "HK", "Heijarikairaus vääntömomentilla" },
            { "PT", "Putkikairaus" },
            { "TR", "Tärykairaus" },
            { "PR", "Puristinkairaus" },
            { "CP", "Puristinkairaus(CPT)" },
            { "CPT", "Puristinkairaus(CPT)" },
            { "CU", "Huokospainekairaus(CPTU)" },
            { "CPTU", "Huokospainekairaus(CPTU)" },
            { "HP", "Puristin-heijari -kairaus" },
            { "PO", "Porakonekairaus" },
            { "MW", "MWD-kairaus" },
            { "VP", "Pohjaveden mittausputki" },
            { "VO", "Orsiveden mittausputki" },
            { "VK", "Vedenpinnan mittaus kaivosta" },
            { "VPK", "Kalliopohjavesiputki" },
            { "HV", "Huokosvedenpaineen mittaus" },
            { "HU", "Huokosilmaputki" },
            { "PS", "Pressometrikoe" },
            { "PMT", "Pressometrikoe" },
            { "PM", "Painumamittaus" },
            { "KO", "Koekuoppa" },
            { "KE", "Kallionäytekairaus laajennettu" },
            { "KR", "Kallionäytekairaus videoitu" },
            { "NO", "Näytteenotto häiritty" },
            { "NE", "Näytteenotto häiriintymätön" }
        };

        /// <summary>
        /// Quadri code for each method code. This dictionary alone decides what IsMethodSupported
        /// accepts. Aliases share a value (CP and CPT both give 7), so they reach the same
        /// constructor branch, where later checks on the raw code tell them apart.
        /// </summary>
        private static Dictionary<string, int> methodQuadriCodes_ = new Dictionary<string, int>
        {
            { "PA", 1 },
            { "WST", 1 },
            { "PI", 11 },
            { "LY", 64 },
            { "SI", 13 },
            { "FVT", 13 },
            { "HE", 8 },
            { "DP", 8 },
            { "HK", 9 },
            { "PT", 65 },
            { "TR", 66 },
            { "PR", 21 },
            { "CP", 7 },
            { "CPT", 7 },
            { "CU", 41 },
            { "CPTU", 41 },
            { "HP", 17 },
            { "PO", 12 },
            { "MW", 24 },
            { "VP", 18 },
            { "VO", 67 },
            { "VK", 68 },
            { "VPK", 69 },
            { "HV", 5 },
            { "HU", 6 },
            { "PS", 16 },
            { "PMT", 16 },
            { "PM", 61 },
            { "KO", 35 },
            { "KE", 15 },
            { "KR", 22 },
            { "NO", 70 },
            { "NE", 71 }
        };

        /// <summary>
        /// The constructor branches on the type id taken from this map, keyed by Quadri code.
        /// Several codes collapse onto one type: 8, 9 and 17 all give RamSoundingTypeID. A Quadri
        /// code that is missing here gives type id 0.
        /// </summary>
        private static Dictionary<int, int> typeRegistryTypes_ = new Dictionary<int, int>
        {
            { 1, FeatureCatalog.WeightSoundingTypeID }, // Painokairaus
            { 5, FeatureCatalog.PorePressureSoundingTypeID }, // Huokosvedenpaineen mittaus
            { 6, FeatureCatalog.GroundwaterMeasurementTypeID }, // Huokosilmaputki
            { 7, FeatureCatalog.ConePenetrationTestTypeID }, // Puristinkairaus
            { 8, FeatureCatalog.RamSoundingTypeID }, // Heijarikairaus
            { 9, FeatureCatalog.RamSoundingTypeID }, // Heijarikairaus
            { 10, FeatureCatalog.SoilRockDrillingTypeID },
            { 11, FeatureCatalog.StaticSoundingTypeID }, // Pistokairaus
            { 12, FeatureCatalog.SoilRockDrillingTypeID }, // Porakonekairaus
            { 13, FeatureCatalog.VaneTestTypeID }, // Siipikairaus
            { 15, FeatureCatalog.CoreDrillingTypeID }, // Kallionäytekairaus
            { 16, FeatureCatalog.PressometerTest }, // Pressometrikoe
            { 17, FeatureCatalog.RamSoundingTypeID }, // Heijarikairaus
            { 18, FeatureCatalog.GroundwaterMeasurementTypeID }, // Pohjaveden mittausputki
            { 21, FeatureCatalog.ConePenetrationTestTypeID }, // Puristinkairaus
            { 22, FeatureCatalog.CoreDrillingTypeID }, // Kallionäytekairaus videoitu
            { 24, FeatureCatalog.SoilRockDrillingTypeID }, // MWD-kairaus
            { 35, FeatureCatalog.TestPit }, // Koekuoppa
            { 41, FeatureCatalog.ConePenetrationTestTypeID },
            { 61, FeatureCatalog.SettlementMeasurementTypeID },
            { 64, FeatureCatalog.WeightSoundingTypeID }, // Lyöntikairaus
            { 65, FeatureCatalog.StaticSoundingTypeID }, // Putkikairaus
            { 66, FeatureCatalog.PercussionSoundingTypeID }, // Tärykairaus
            { 67, FeatureCatalog.GroundwaterMeasurementTypeID }, // Orsiveden mittaus
            { 68, FeatureCatalog.GroundwaterMeasurementTypeID }, // Vedenpinnan mittaus
            { 69, FeatureCatalog.GroundwaterMeasurementTypeID }, // Kalliopohjavesiputki
            { 70, FeatureCatalog.SoilTestTypeID }, // Näytteenotto häiritty
            { 71, FeatureCatalog.SoilTestTypeID } // Näytteenotto häiriintymätön
        };

        /// <summary>
        /// Termination texts mapped to the integers returned by GetTerminationCode; lookups are
        /// exact and case-sensitive.
        /// </summary>
        private static Dictionary<string, int> terminationCodes_ = new Dictionary<string, int>
        {
            { "TM", 13 },
            { "KI", 3 },
            { "KL", 10 },
            { "KA", 14 },
            { "KK", 15 },
            { "MS", 16 },
            { "KN", 17 },
            { "JA", 18 }
        };

        /// <summary>
        /// Keys are lower case and matched exactly, so "Putki" is not found, and
        /// GetWaterTubeTopStructure returns 0 for it.
        /// </summary>
        private static Dictionary<string, int> waterTubeTopStructures_ = new Dictionary<string, int>
        {
            { "putki", 1 },
            { "suojap", 2 },
            { "kaivo", 3 }
        };

        public string InfraFileCode { get; private set; }
        public int QuadriCode { get; private set; }
        public string Name { get; private set; }
        public int ObservationRemarkAttributeId { get; private set; }
        /// <summary>
        /// The constructor always sets this to FeatureCatalog.BoringLength, whatever the branch.
        /// </summary>
        public int DepthAttributeId { get; private set; }
        public int? StartDepthColumnNr { get; private set; }
        public int SoilTypeAttributeId { get; private set; }
        /// <summary>
        /// Set to true only in the settlement and groundwater branches; it stays false everywhere
        /// else.
        /// </summary>
        public bool HasAbsoluteHeights { get; private set; }

        public static bool IsMethodSupported(string methodCode)
        {
            // A null code throws ArgumentNullException from the dictionary, and aliases such as
            // "WST" count as supported.
            return methodQuadriCodes_.ContainsKey(methodCode);
        }

        public static int GetTerminationCode(string infraFileTerminationCode)
        {
            // Null, empty and whitespace-only input all return 0, the same value an unrecognized
            // code gets, so callers cannot tell the two cases apart.
            if (string.IsNullOrWhiteSpace(infraFileTerminationCode))
            {
                return 0;
            }

            int qdsuntoCode = 0;
            // TryGetValue writes 0 to the out variable on a miss, so an unknown text such as "XX"
            // returns 0 instead of throwing.
            terminationCodes_.TryGetValue(infraFileTerminationCode, out qdsuntoCode);
            return qdsuntoCode;
        }

        /// <summary>
        /// Has three outcomes: null for blank input, the mapped value for an exact key match, and 0
        /// for any other text. For example, "kaivo" gives 3 but "Kaivo" gives 0.
        /// </summary>
        public static int? GetWaterTubeTopStructure(string infraFileStructureText)
        {
            if (string.IsNullOrWhiteSpace(infraFileStructureText))
            {
                return null;
            }

            int topStructureValue = 0;
            if (waterTubeTopStructures_.TryGetValue(infraFileStructureText, out topStructureValue))
            {
                return topStructureValue;
            }

            return 0;
        }

        /// <summary>
        /// Registry ids set by the constructor branch; any id a branch leaves alone stays 0. Only
        /// the soil test branch sets the part-list and sub-list ids, and only it sets
        /// GranularityListRegistryId.
        /// </summary>
        public int TypeRegistryId { get; private set; }
        public int TypePartListRegistryId { get; private set; }
        public int TypePartListItemRegistryId { get; private set; }
        public int DataSubListItemTypeRegistryId { get; private set; }
        public int DataSubListTypeRegistryId { get; private set; }
        public int DataListTypeRegistryId { get; private set; }
        public int GranularityListRegistryId { get; private set; }
        public int LabRemarkTyperegistryId { get; private set; }

        /// <summary>
        /// Computed at the end of the constructor; the internal setters let other code in the
        /// assembly change these values later.
        /// </summary>
        public int NumDataListColumns { get; internal set; }
        public int SoilCodeColumnNr { get; internal set; }

        /// <summary>
        /// Each list map is keyed by a column index in an Infra data-list row and holds a
        /// FeatureCatalog attribute id. BoolListAttributeColumns pairs that id with a text, which
        /// is "P" for HP.
        /// </summary>
        public Dictionary<int, int> DoubleListAttributeColumns = new Dictionary<int, int>();
        public Dictionary<int, int> IntListAttributeColumns = new Dictionary<int, int>();
        public Dictionary<int, int> TextListAttributeColumns = new Dictionary<int, int>();
        public Dictionary<int, int> DateListAttributeColumns = new Dictionary<int, int>();
        public Dictionary<int, Tuple<int, string>> BoolListAttributeColumns = new Dictionary<int, Tuple<int, string>>();
        /// <summary>
        /// Keyed by column index like the list maps but kept apart from them. Both maps still count
        /// toward NumDataListColumns.
        /// </summary>
        public Dictionary<int, int> DoubleAttributeColumns = new Dictionary<int, int>();
        public Dictionary<int, int> TextAttributeColumns = new Dictionary<int, int>();
        /// <summary>
        /// Keyed by attribute id and holding a text. Only the soil test branch fills them, pairing
        /// SoilTestIsDisturbed with "NO".
        /// </summary>
        public Dictionary<int, string> BoolTypeAttributes = new Dictionary<int, string>();
        public Dictionary<int, string> BoolTypeSubListAttributes = new Dictionary<int, string>();
        /// <summary>
        /// Keyed by a lab value label ("w" in the soil test branch) and holding the attribute id.
        /// </summary>
        public Dictionary<string, int> LabValueAttributes = new Dictionary<string, int>();

        /// <summary>
        /// Column index to attribute id for the granularity list. This map is not counted in
        /// NumDataListColumns.
        /// </summary>
        public Dictionary<int, int> GranularityColumns = new Dictionary<int, int>();

        /// <summary>
        /// Key: Infra data list column, Value: Factor to convert value to Beldalio value
        /// </summary>
        public Dictionary<int, double> DoubleListValueUnitConversionFactors = new Dictionary<int, double>();

        /// <summary>
        /// Multiplies the value by the factor registered for its column. A null value returns null,
        /// and a column with no factor returns the value unchanged. For HK, column 2 has factor
        /// 0.001, so 2500 becomes 2.5, while 7 in column 1 stays 7.
        /// </summary>
        public double? ConvertUnits(int columnIndex, double? value)
        {
            if (!value.HasValue)
            {
                return null;
            }

            double conversionFactor;
            if (this.DoubleListValueUnitConversionFactors.TryGetValue(columnIndex, out conversionFactor))
            {
                value = value * conversionFactor;
            }

            return value;
        }

        /// <summary>
        /// Three lookups run in order: method code to Quadri code, method code to name, then Quadri
        /// code to type id. The type id then selects at most one branch below. A null code throws
        /// from the first lookup.
        /// </summary>
        public SoundingMethodProperties(string infraFileCode)
        {
            InfraFileCode = infraFileCode;

            int qCode = 0;
            methodQuadriCodes_.TryGetValue(infraFileCode, out qCode);
            QuadriCode = qCode;

            string methodName = string.Empty;
            // A failed TryGetValue resets the out variable to null, so Name is null, not empty,
            // for a code missing from methodNames_.
            methodNames_.TryGetValue(infraFileCode, out methodName);
            Name = methodName;

            int typeRegistryTypeId = 0;
            // The lookup uses qCode, not the raw code, so aliases reach the same branch. An
            // unknown code passes 0 and gets type id 0.
            typeRegistryTypes_.TryGetValue(qCode, out typeRegistryTypeId);
            this.TypeRegistryId = typeRegistryTypeId;
            // These defaults are set before branching and the branches override them. The test pit
            // branch clears LabRemarkTyperegistryId, and the VK path reads
            // ObservationRemarkAttributeId, so it must already be assigned here.
            this.LabRemarkTyperegistryId = FeatureCatalog.LabRemark;
            this.DepthAttributeId = FeatureCatalog.BoringLength;
            this.ObservationRemarkAttributeId = FeatureCatalog.ObservationRemark;
            // Whether a branch sets this decides whether a trailing soil-code column is counted at
            // the end.
            this.SoilTypeAttributeId = 0;

            if (typeRegistryTypeId == FeatureCatalog.WeightSoundingTypeID)
            {
                // Reached by PA, WST and LY (Quadri 1 and 64). Column 1 holds applied load, and
                // column 2 holds an integer whose attribute depends on the code.
                this.DataListTypeRegistryId = FeatureCatalog.WeightSoundingWeightSoundingDataList;
                this.SoilTypeAttributeId = FeatureCatalog.RemarkCodes;
                this.ObservationRemarkAttributeId = FeatureCatalog.ObservationRemark;

                // Applied load
                this.DoubleListAttributeColumns[1] = FeatureCatalog.AppliedLoad;

                // Penetration rate
                if (infraFileCode == "LY")
                {
                    this.IntListAttributeColumns[2] = FeatureCatalog.RateOfPiling;
                }
                else
                {
                    // Number of Half Turns
                    this.IntListAttributeColumns[2] = FeatureCatalog.WeightSoundingWeightSoundingDataHalfTurns;
                }
            }
            else if (typeRegistryTypeId == FeatureCatalog.ConePenetrationTestTypeID)
            {
                // Reached by PR, CP, CPT, CU and CPTU (Quadri 21, 7 and 41). Columns grow by code.
                // With the soil column, PR has 4 columns, CP and CPT have 5, and CU and CPTU have
                // 6.
                this.DataListTypeRegistryId = FeatureCatalog.ConePenetrationTestConePenetrationDataList;
                this.SoilTypeAttributeId = FeatureCatalog.RemarkCodes;

                // Point pressure
                this.DoubleListAttributeColumns[1] = FeatureCatalog.ConePenetrationTestConePenetrationDataPointPressure;
                this.DoubleListAttributeColumns[2] = FeatureCatalog.ConePenetrationTestConePenetrationDataSidePressure;

                // PR is the only code in this branch that does not start with "C", so it alone
                // lacks column 3.
                if (infraFileCode.StartsWith("C"))
                {
                    this.DoubleListAttributeColumns[3] = FeatureCatalog.ConePenetrationTestConePenetrationDataCorrectedPointPressure;                    
                }

                // Pore pressure
                if (infraFileCode == "CU" || infraFileCode == "CPTU")
                {
                    this.DoubleListAttributeColumns[4] = FeatureCatalog.PorePressure;
                }
            }
            else if (typeRegistryTypeId == FeatureCatalog.RamSoundingTypeID)
            {
                // Reached by HE, DP, HK and HP, and each of them gets an integer penetration rate
                // in column 1.
                this.DataListTypeRegistryId = FeatureCatalog.RamSoundingRamSoundingDataList;
                this.SoilTypeAttributeId = FeatureCatalog.RemarkCodes;

                // Penetration rate
                this.IntListAttributeColumns[1] = FeatureCatalog.RateOfPiling;
                
                // HK and HP add torsion moment in column 2, and ConvertUnits scales it by 0.001.
                if (infraFileCode == "HK" || infraFileCode == "HP")
                {
                    this.DoubleListAttributeColumns[2] = FeatureCatalog.TorsionMoment;
                    this.DoubleListValueUnitConversionFactors[2] = 0.001;
                }

                // Only HP gets a boolean column 3 paired with "P" and a factor of 1000 on column
                // 1. For example, 0.25 read from column 1 becomes 250. Its highest key of 3 gives
                // 5 columns.
                if (infraFileCode == "HP")
                {
                    this.BoolListAttributeColumns[3] = new Tuple<int, string>(FeatureCatalog.RamSoundingRamSoundingDataPressurePhasePressure, "P");
                    this.DoubleListValueUnitConversionFactors[1] = 1000;
                }
            }
            else if (typeRegistryTypeId == FeatureCatalog.PercussionSoundingTypeID)
            {
                // Reached by TR only. No value columns are mapped, so the count at the end is 0 +
                // 2 = 2, with the soil code in column 1.
                this.DataListTypeRegistryId = FeatureCatalog.PercussionSoundingPercussionSoundingDataList;
                this.SoilTypeAttributeId = FeatureCatalog.RemarkCodes;
            }
            else if (typeRegistryTypeId == FeatureCatalog.VaneTestTypeID)
            {
                // Reached by SI and FVT. Column 3 maps to attribute id 0 but still counts toward
                // the column range. SoilTypeAttributeId stays 0, so the total is 4 + 2 − 1 = 5.
                // Column 4 is scaled by 1000.
                this.DataListTypeRegistryId = FeatureCatalog.VaneTestVaneTestDataList;
                this.DoubleListAttributeColumns[1] = FeatureCatalog.VaneTestVaneTestDataUndisturbedShearStrength;
                this.DoubleListAttributeColumns[2] = FeatureCatalog.VaneTestVaneTestDataDisturbedShearStrength;
                this.DoubleListAttributeColumns[3] = 0; // Lisää sydämen siipien korjauskertoimen muutosten suhde
                this.DoubleListAttributeColumns[4] = FeatureCatalog.VaneTestVaneTestDataEffectiveDensity;
                this.DoubleListValueUnitConversionFactors[4] = 1000;
            }
            else if (typeRegistryTypeId == FeatureCatalog.CoreDrillingTypeID)
            {
                // Reached by KE and KR (Quadri 15 and 22). One double column and no soil type give
                // 1 + 2 − 1 = 2 columns.
                this.DataListTypeRegistryId = FeatureCatalog.CoreDrillingCoreDrillingDataList;
                this.DoubleListAttributeColumns[1] = FeatureCatalog.CoreDrillingCoreDrillingDataBoringLengthEnd;
            }
            else if (typeRegistryTypeId == FeatureCatalog.PorePressureSoundingTypeID)
            {
                // Reached by HV only. Pore pressure, date and observer fill columns 1–3; with no
                // soil type that makes 4 columns.
                this.DataListTypeRegistryId = FeatureCatalog.PorePressureSoundingPorePressureSoundingDataList;                
                this.DoubleListAttributeColumns[1] = FeatureCatalog.PorePressure;
                this.DateListAttributeColumns[2] = FeatureCatalog.ObservationDate;
                this.TextListAttributeColumns[3] = FeatureCatalog.Observer;
            }
            else if (typeRegistryTypeId == FeatureCatalog.StaticSoundingTypeID)
            {
                // Reached by PI and PT. As with TR, no value columns are mapped, which gives 2
                // columns.
                this.DataListTypeRegistryId = FeatureCatalog.StaticSoundingStaticSoundingDataList;
                this.SoilTypeAttributeId = FeatureCatalog.RemarkCodes;
            }
            else if (typeRegistryTypeId == FeatureCatalog.SettlementMeasurementTypeID)
            {
                // Reached by PM only. Date and observer fill columns 1 and 2, giving 3 columns.
                this.DataListTypeRegistryId = FeatureCatalog.SettlementMeasurementSettlementDataList;
                this.DateListAttributeColumns[1] = FeatureCatalog.ObservationDate;
                this.TextListAttributeColumns[2] = FeatureCatalog.Observer;
                this.HasAbsoluteHeights = true;
            }
            else if (typeRegistryTypeId == FeatureCatalog.SoilTestTypeID)
            {
                // Reached by NO and NE. This is the only branch that uses a part list with a sub
                // list, and DataListTypeRegistryId equals the part-list id here. Its columns start
                // at 0: stop depth, code, then start depth. The three keys give 2 + 2 = 4 columns,
                // with the soil code in column 3.
                this.TypePartListRegistryId = FeatureCatalog.SoilTestSoilTestPartList;
                this.TypePartListItemRegistryId = FeatureCatalog.SoilTestPartTypeID;
                this.DataListTypeRegistryId = FeatureCatalog.SoilTestSoilTestPartList;
                this.SoilTypeAttributeId = FeatureCatalog.RemarkCodes;
                // SubList:
                this.DataSubListTypeRegistryId = FeatureCatalog.SoilTestPartSoilTestPartDataList;
                this.DataSubListItemTypeRegistryId = FeatureCatalog.SoilTestPartSoilTestPartDataTypeID;

                // Stop depth: NL_00020042
                // 8883/8885 Loppusyvyys
                this.DoubleListAttributeColumns[0] = FeatureCatalog.SoilTestPartStopLength;

                // Code: NL_00011337
                // 8884 Luokittelukoodi
                this.TextListAttributeColumns[1] = FeatureCatalog.Name;

                // Start depth: NL_00020041
                // 8882/8886 Alkusyvyys
                this.DoubleListAttributeColumns[2] = FeatureCatalog.SoilTestPartStartLength;

                // The same attribute id gets the text "NO" in both the type-level map and the
                // sub-list map.
                this.BoolTypeAttributes[FeatureCatalog.SoilTestIsDisturbed] = "NO";
                this.BoolTypeSubListAttributes[FeatureCatalog.SoilTestIsDisturbed] = "NO";

                // Water content
                // 8894
                this.LabValueAttributes["w"] = FeatureCatalog.SoilTestPartSoilTestPartDataWaterContent;

                // Granularity uses its own list with columns 1 and 2, outside the data-list column
                // count.
                this.GranularityListRegistryId = FeatureCatalog.SoilTestPartGranularityDataList;
                this.GranularityColumns[1] = FeatureCatalog.SoilTestPartGranularityDataScreenSize;
                this.GranularityColumns[2] = FeatureCatalog.SoilTestPartGranularityDataPenetration;
            }
            else if (typeRegistryTypeId == FeatureCatalog.GroundwaterMeasurementTypeID)
            {
                // Reached by HU, VP, VO, VK and VPK. Each gets a date in column 1. VPK gets
                // nothing more, so it has 1 + 2 − 1 = 2 columns and SoilCodeColumnNr 1.
                this.DataListTypeRegistryId = FeatureCatalog.GroundwaterMeasurementGroundWaterDataList;
                this.DateListAttributeColumns[1] = FeatureCatalog.ObservationDate;

                if (infraFileCode == "VK")
                {
                    // Reuses the observation remark id set before branching, which is why that
                    // assignment must come first.
                    this.TextListAttributeColumns[2] = this.ObservationRemarkAttributeId;
                }
                // Pohjaveden mittausputki, Orsiveden mittausputki, Huokosilmaputki
                else if (infraFileCode == "VP" || infraFileCode == "VO" || infraFileCode == "HU")
                {
                    // Tube top, bottom and filter length go into the non-list double map at
                    // columns 2–4, with observer text in column 5.
                    this.DoubleAttributeColumns[2] = FeatureCatalog.GroundwaterMeasurementTopOfTube;
                    this.DoubleAttributeColumns[3] = FeatureCatalog.GroundwaterMeasurementBottomOfTube;
                    this.DoubleAttributeColumns[4] = FeatureCatalog.GroundwaterMeasurementFilterLength;
                    this.TextListAttributeColumns[5] = FeatureCatalog.Observer;
                }

                this.HasAbsoluteHeights = true;
            }
            else if (typeRegistryTypeId == FeatureCatalog.SoilRockDrillingTypeID)
            {
                // Reached by PO, MW and Quadri 10. PO maps only column 1, giving 3 columns. MW
                // maps columns 1–7, giving 9 columns with the soil code in column 8.
                this.DataListTypeRegistryId = FeatureCatalog.SoilRockDrillingSoilRockDrillingDataList; ;
                this.SoilTypeAttributeId = FeatureCatalog.RemarkCodes;

                if (infraFileCode == "PO")
                {
                    // Penetration time per 0.1 m
                    this.DoubleListAttributeColumns[1] = FeatureCatalog.SoilRockDrillingSoilRockDrillingDataPenetrationTime;
                }
                else if (infraFileCode == "MW")
                {
                    // MW scales three columns: column 1 by 0.01, column 3 by 0.1 and column 5 by
                    // 0.001. For example, 120 in column 1 becomes 1.2.
                    this.DoubleListAttributeColumns[1] = FeatureCatalog.SoilRockDrillingSoilRockDrillingDataRateOfPenetration;
                    this.DoubleListValueUnitConversionFactors[1] = 0.01;

                    this.DoubleListAttributeColumns[2] = FeatureCatalog.AppliedLoad;

                    this.DoubleListAttributeColumns[3] = FeatureCatalog.SoilRockDrillingSoilRockDrillingDataFlushingMediaPressure;
                    this.DoubleListValueUnitConversionFactors[3] = 0.1;
                    this.DoubleListAttributeColumns[4] = FeatureCatalog.SoilRockDrillingSoilRockDrillingDataFlushingMediaFlow;

                    this.DoubleListAttributeColumns[5] = FeatureCatalog.TorsionMoment;
                    this.DoubleListValueUnitConversionFactors[5] = 0.001;

                    this.DoubleListAttributeColumns[6] = FeatureCatalog.SoilRockDrillingSoilRockDrillingDataRateOfTurning;

                    this.IntListAttributeColumns[7] = FeatureCatalog.SoilRockDrillingSoilRockDrillingDataUsingHammer;
                }
            }
            else if (typeRegistryTypeId == FeatureCatalog.PressometerTest)
            {
                // Reached by PS and PMT. Module and fracture pressure fill columns 1 and 2, and no
                // soil type is set.
                this.DataListTypeRegistryId = FeatureCatalog.PressometerTestDataList;
                this.DoubleListAttributeColumns[1] = FeatureCatalog.PressometerTestModulePressure;
                this.DoubleListAttributeColumns[2] = FeatureCatalog.PressometerTestFracturePressure;
            }
            else if (typeRegistryTypeId == FeatureCatalog.TestPit)
            {
                // Reached by KO only. Column 1 is left unmapped here, and the lab remark id is
                // cleared to 0.
                this.DataListTypeRegistryId = FeatureCatalog.TestPitDataList;
                this.SoilTypeAttributeId = FeatureCatalog.RemarkCodes;
                this.DoubleListAttributeColumns[2] = FeatureCatalog.TestPitStoneContent;
                this.IntListAttributeColumns[3] = FeatureCatalog.TestPitBoulderContent;
                this.DoubleListAttributeColumns[4] = FeatureCatalog.TestPitMaxWidth;
                this.DoubleListAttributeColumns[5] = FeatureCatalog.TestPitMinWidth;
                this.LabRemarkTyperegistryId = 0;
            }

            // Skipped for unknown codes, which leaves NumDataListColumns and SoilCodeColumnNr at
            // 0.
            if (typeRegistryTypeId != 0)
            {
                // Takes the highest key of each column map, or 0 for an empty map, since Max
                // throws on an empty sequence. The granularity, bool-type and lab maps are not
                // included.
                List<int> maxKeys = new List<int>()
                {
                    this.DoubleListAttributeColumns.Count == 0 ? 0 : this.DoubleListAttributeColumns.Keys.Max(),
                    this.IntListAttributeColumns.Count == 0 ? 0 : this.IntListAttributeColumns.Keys.Max(),
                    this.TextListAttributeColumns.Count == 0 ? 0 : this.TextListAttributeColumns.Keys.Max(),
                    this.DateListAttributeColumns.Count == 0 ? 0 : this.DateListAttributeColumns.Keys.Max(),
                    this.BoolListAttributeColumns.Count == 0 ? 0 : this.BoolListAttributeColumns.Keys.Max(),
                    this.DoubleAttributeColumns.Count == 0 ? 0 : this.DoubleAttributeColumns.Keys.Max(),
                    this.TextAttributeColumns.Count == 0 ? 0 : this.TextAttributeColumns.Keys.Max()
                };

                // The highest key plus 1 covers columns 0 to max, and one more reserves a trailing
                // soil-code column. For PA, keys 1 and 2 give 4 columns when SoilTypeAttributeId
                // is non-zero.
                this.NumDataListColumns = maxKeys.Max() + 2;

                // Without a soil-type attribute the trailing column is dropped. The pressometer
                // keys 1 and 2 therefore give 4 − 1 = 3 columns.
                if (this.SoilTypeAttributeId == 0)
                {
                    this.NumDataListColumns--;
                }

                // The soil-code column is always the last one, taken after any decrement. For PA
                // that is column 3, and for the pressometer it is column 2.
                this.SoilCodeColumnNr = this.NumDataListColumns - 1;

                // KO replaces the derived values. Its keys 2–5 would give 7 columns with the soil
                // code in column 6; instead it gets 6 columns, with the soil code in column 1, the
                // column its branch leaves unmapped.
                if (infraFileCode == "KO")
                {
                    this.NumDataListColumns = 6;
                    this.SoilCodeColumnNr = 1;
                }
            }
        }
    }
}

/*
 * Takes drilling and sample data held in a DataSet and writes it into an Oracle database by
 * building SQL text. The DataSet has a LOCATION table of sites, plus one child table per
 * two-letter drilling-type code, and the two are joined by RowId. CreateDataSetOfNewPoints splits
 * the incoming sites into rows still to be inserted and rows that are skipped. It decides this
 * with delegate checks, which by default query the database. InsertDrillingsToSolteVelDataBase
 * then handles each LOCATION row in its own transaction: it finds or creates a site number,
 * inserts one main drilling row and one metering row per child row, runs stored procedures, and
 * records the outcome in TransferStats. Static string maps translate codes and column names into
 * database table and column names, and the field laborNr numbers lab samples within one drilling.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OracleClient;
using System.Globalization;
using System.Windows.Forms;

namespace Cyvovo.Beldalio.SolteVel.Common
{
    public partial class TransferFileDataLink
    {
        #region Transfer stats

        /// <summary>
        /// Collects one TransferStat per attempted LOCATION row and keeps running success and
        /// failure counts beside the list, so the counts need no recount.
        /// </summary>
        public class TransferStats
        {
            /// <summary>
            /// Kept in insertion order, so ErrorTable lists failures in the order the rows were
            /// processed.
            /// </summary>
            private ArrayList transferStats = new ArrayList();
            private int nrErrors;
            private int nrOk;

            /// <summary>
            /// Each call bumps exactly one counter, so NrOk plus NrErrors always equals the number
            /// of entries added.
            /// </summary>
            public void Add(TransferStat ts)
            {
                transferStats.Add(ts);
                if (ts.ok)
                    nrOk++;
                else
                    nrErrors++;
            }

            public DataSet AsDataSet
            {
                get
                {
                    DataSet ds = new DataSet();

                    return ds;
                }
            }

            public int NrErrors
            {
                get { return nrErrors; }
            }

            public int NrOk
            {
                get { return nrOk; }
            }

            /// <summary>
            /// Builds a table of the failed rows with an extra DetailedError column, or returns
            /// null when no entry failed. The schema is cloned from the first failed row's table,
            /// so every failed row is expected to share it; in the insert loop they all come from
            /// LOCATION.
            /// </summary>
            public DataTable ErrorTable
            {
                get
                {
                    DataTable dt = null;
                    foreach (TransferStat ts in transferStats)
                    {
                        if (!ts.ok)
                        {
                            if (dt == null)
                            {
                                // Clone copies only the columns, not the rows. DetailedError is
                                // added once, when the first failure creates the table.
                                dt = ts.row.Table.Clone();
                                dt.Columns.Add("DetailedError");
                            }
			    // ImportRow appends a copy as the last row, which is why the next lines address it
			    // with Rows.Count - 1.
			    dt.ImportRow(ts.row);
                            // The text is the exception message, then a fixed header line and one
                            // line per Oracle error when there are any. For example, message "M"
                            // with errors "A" and "B" gives "M\n", the header, then "A\nB\n".
                            String errorString = ts.ex.Message + "\n";
                            if (ts.HasOracleErrors)
                            {
                                errorString = errorString + "Oracle-virhe:\n";
                                foreach (string s in ts.oracleErrors)
                                {
                                    errorString = errorString + s + "\n";
                                }
                            }
                            // The text is stored twice: as the column error, which bound controls
                            // can show, and as the cell value itself.
                            dt.Rows[dt.Rows.Count - 1].SetColumnError("DetailedError", errorString);                          
                            dt.Rows[dt.Rows.Count - 1]["DetailedError"] = errorString;
                        }
                    }
                    return dt;
                }
            }
        }

        /// <summary>
        /// Outcome of one LOCATION row. When the insert loop records a success, ex is null.
        /// oracleErrors holds the transaction object's SilentErrors at the moment the stat was
        /// recorded.
        /// </summary>
        public class TransferStat
        {
            public bool ok;
            public Exception ex;
            public DataRow row;
            public string[] oracleErrors;

            public TransferStat(bool ok, Exception ex, DataRow row, string[] oracleErrors)
            {
                this.ok = ok;
                this.ex = ex;
                this.row = row;
                this.oracleErrors = oracleErrors;
            }

            /// <summary>
            /// True only when the array exists and has at least one entry, so both null and empty
            /// mean no Oracle detail.
            /// </summary>
            public bool HasOracleErrors
            {
                get
                {
                    return ((oracleErrors != null) && (oracleErrors.Length > 0));
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns whether the project already exists; when false, CreateDataSetOfNewPoints treats
        /// every site as new.
        /// </summary>
        public delegate bool ProjectCheckDelegate(string project);
        /// <summary>
        /// Returns the site number for a LOCATION row. The string "-1" is taken as no matching
        /// site.
        /// </summary>
        public delegate string SnrCheckDelegate(string project, DataRow dr);
        /// <summary>
        /// Callers treat true as the site already holding this drilling type, or the type having no
        /// check. Such a row is skipped during splitting and rejected during insert.
        /// </summary>
        public delegate bool DrillingCheckDelegate(string project, string snr, DataRow dr);
        /// <summary>
        /// Inserts one metering row of one drilling. firstMetering is true only on the first call
        /// for a LOCATION row, and returning false aborts and rolls back that drilling.
        /// </summary>
        public delegate bool InsertDataDelegate(string project, string metaData, DataRow parentRow, DataRow meteringRow, DataSet ds, bool firstMetering, object dataBaseConnectionObject);

        /// <summary>
        /// Doubles single quotes so the result can sit inside a quoted SQL literal, and turns null
        /// into an empty string. For example, a'b becomes a''b.
        /// </summary>
        private static string SqlText(object value)
        {
            return (value == null) ? "" : value.ToString().Replace("'", "''");
        }

        private static StringMap teklaToSolteVelTableCheckMap = null;
        /// <summary>
        /// Maps a drilling code to the name of a database function that
        /// DrillingCheckSolteVelDataBase calls as select NAME(project, snr) from dual. Several
        /// codes share one function, and UNSUPPORTED marks codes with no check.
        /// </summary>
        private static StringMap TeklaToSolteVelTableCheckMap()
        {
            // Built on the first call and then reused, so every instance shares one map for the
            // life of the process.
            if (teklaToSolteVelTableCheckMap != null)
                return teklaToSolteVelTableCheckMap;

            StringMap m = new StringMap();
            m.Add("PA", "INS_PAINO");
            m.Add("SI", "INS_SIIPI");
            m.Add("HE", "INS_HEIJARI");
            m.Add("PT", "INS_TARY");
            m.Add("TR", "INS_TARY");
            m.Add("PR", "INS_CPTU");
            m.Add("CP", "INS_CPTU");
            m.Add("CU", "INS_CPTU");
            m.Add("HP", "INS_PURHEIJARI");
            m.Add("PO", "INS_PORAKONE");
            m.Add("PU", "INS_PUTKI");
            m.Add("VP", "INS_POHJAV");
            m.Add("VO", "INS_ORSIV");
            m.Add("HV", "UNSUPPORTED");
            m.Add("PS", "UNSUPPORTED");
            m.Add("PM", "UNSUPPORTED");
            m.Add("KL", "UNSUPPORTED");
            m.Add("ST", "UNSUPPORTED");
            m.Add("KO", "UNSUPPORTED");
            m.Add("KN", "INS_KALLIONAYTE");
            m.Add("KV", "UNSUPPORTED");
            m.Add("NO", "INS_HAIRIINTYNYT");
            m.Add("NE", "INS_HAIRIINTYMATON");
			m.Add("KK", "INS_KOEK");
			m.Add("LB", "UNSUPPORTED");
            m.Add("RK", "RAKEISUUS");

            teklaToSolteVelTableCheckMap = m;
            return m;
        }

        private static StringMap teklaToSolteVelMainTableMap = null;
        /// <summary>
        /// Maps a drilling code to its main drilling table, with LOCATION mapped to the site table.
        /// It feeds the table half of the (code, code) entries in TeklaToSolteVelDataBaseMap and
        /// the type filter in AddPohjavpinta.
        /// </summary>
        private static StringMap TeklaToSolteVelMainTableMap()
        {
            if (teklaToSolteVelMainTableMap != null)
                return teklaToSolteVelMainTableMap;

            StringMap m = new StringMap();
            m.Add("LOCATION", "SIJAINTI");
            m.Add("PA", "PAINOKAIRAUS");
            m.Add("SI", "SIIPIKAIRAUS");
            m.Add("HE", "HEIJARIKAIRAUS");
            m.Add("PT", "TARYKAIRAUS");
            m.Add("TR", "TARYKAIRAUS");
            m.Add("PR", "CPTUKAIRAUS");
            m.Add("CP", "CPTUKAIRAUS");
            m.Add("CU", "CPTUKAIRAUS");
            m.Add("HP", "PURHEIJARIKAIRAUS");
            m.Add("PO", "PORAKONEKAIRAUS");
            m.Add("PU", "PUTKIKAIRAUS");
            m.Add("VP", "POHJAVESI");
            m.Add("VO", "ORSIVESI");
            m.Add("HV", "UNSUPPORTED");
            m.Add("PS", "UNSUPPORTED");
            m.Add("PM", "UNSUPPORTED");
            m.Add("ST", "UNSUPPORTED");
            m.Add("KO", "UNSUPPORTED");
			m.Add("KK", "KOEKUOPPA");
            m.Add("KL", "UNSUPPORTED");
            m.Add("KN", "KALLIONAYTEKAIRAUS");
            m.Add("KV", "UNSUPPORTED");
            m.Add("NO", "HAIRIINTYNYT_NAYTE");
            m.Add("NE", "HAIRIINTYMATON_NAYTE");
			m.Add("LB", "UNSUPPORTED");
            m.Add("RK", "RAKEISUUS");

            teklaToSolteVelMainTableMap = m;
            return m;
        }

        private static StringMap teklaToSolteVelMainTableMapReverse = null;
        /// <summary>
        /// Inverse direction: main table name back to a drilling code, used only to seed
        /// TeklaToSolteVelDataBaseMapReverse.
        /// </summary>
        private static StringMap TeklaToSolteVelMainTableMapReverse()
        {
            if (teklaToSolteVelMainTableMapReverse != null)
                return teklaToSolteVelMainTableMapReverse;

            StringMap m = new StringMap();
            m.Add("PAINOKAIRAUS", "PA");
            m.Add("HEIJARIKAIRAUS", "HE");
            m.Add("TARYKAIRAUS", "TR");
            m.Add("PUTKIKAIRAUS", "PT");
            m.Add("SIIPIKAIRAUS", "SI");
            m.Add("PORAKONEKAIRAUS", "PO");
            m.Add("PUTKIKAIRAUS", "PU");
            m.Add("CPTUKAIRAUS", "CU");
            m.Add("PURHEIJARIKAIRAUS", "HP");
            m.Add("KALLIONAYTEKAIRAUS", "KN");
            m.Add("HAIRIINTYNYT_NAYTE", "NO");
            m.Add("HAIRIINTYMATON_NAYTE", "NE");
            m.Add("ORSIVESI", "VO");
            m.Add("POHJAVESI", "VP");
			m.Add("KOEKUOPPA", "KK");
      m.Add("RAKEISUUS", "RK"); 


            teklaToSolteVelMainTableMapReverse = m;
            return m;
        }

        private static StringMap teklaToSolteVelMeteringTableMap = null;
        /// <summary>
        /// Maps a drilling code to its metering table. It feeds the field half of the (code, code)
        /// entries and the table of every per-column entry in TeklaToSolteVelDataBaseMap. RK maps
        /// to the same name here as in the main-table map.
        /// </summary>
        private static StringMap TeklaToSolteVelMeteringTableMap()
        {
            if (teklaToSolteVelMeteringTableMap != null)
                return teklaToSolteVelMeteringTableMap;

            StringMap m = new StringMap();
            m.Add("PA", "PAINOMITTAUS");
            m.Add("SI", "SIIPIMITTAUS");
            m.Add("HE", "HEIJARIMITTAUS");
            m.Add("PT", "TARYMITTAUS");
            m.Add("TR", "TARYMITTAUS");
            m.Add("PR", "CPTUMITTAUS");
            m.Add("CP", "CPTUMITTAUS");
            m.Add("CU", "CPTUMITTAUS");
            m.Add("HP", "PURHEIJARIMITTAUS");
            m.Add("PO", "PORAKONEMITTAUS");
            m.Add("PU", "PUTKIMITTAUS");
            m.Add("VP", "POHJAVESIMITTAUS");
            m.Add("VO", "ORSIVESIMITTAUS");
            m.Add("HV", "UNSUPPORTED");
            m.Add("PS", "UNSUPPORTED");
            m.Add("PM", "UNSUPPORTED");
            m.Add("ST", "UNSUPPORTED");
            m.Add("KO", "UNSUPPORTED");
			m.Add("KK", "KOEKUOPPA_MITTAUS");
            m.Add("KL", "UNSUPPORTED");
            m.Add("KN", "KALLIONAYTEMITTAUS");
            m.Add("KV", "UNSUPPORTED");
            m.Add("NO", "HAIRIINTYNYT_MITTAUS");
            m.Add("NE", "HAIRIINTYMATON_MITTAUS");
			m.Add("LB", "UNSUPPORTED");
			m.Add("RK", "RAKEISUUS");

            teklaToSolteVelMeteringTableMap = m;
            return m;
        }

        private static StringMap teklaToSolteVelMeteringTableMapReverse = null;
        /// <summary>
        /// Inverse direction: metering table name back to a drilling code, used by
        /// TeklaToSolteVelDataBaseMapReverse.
        /// </summary>
        private static StringMap TeklaToSolteVelMeteringTableMapReverse()
        {
            if (teklaToSolteVelMeteringTableMapReverse != null)
                return teklaToSolteVelMeteringTableMapReverse;

            StringMap m = new StringMap();
            m.Add("PAINOMITTAUS", "PA");
            m.Add("HEIJARIMITTAUS", "HE");
            m.Add("TARYMITTAUS", "TR");
            m.Add("SIIPIMITTAUS", "SI");
            m.Add("PORAKONEMITTAUS", "PO");
            m.Add("PUTKIMITTAUS", "PU");
            m.Add("CPTUMITTAUS", "CU");
            m.Add("PURHEIJARIMITTAUS", "HP");
            m.Add("KALLIONAYTEMITTAUS", "KN");
            m.Add("HAIRIINTYNYT_MITTAUS", "NO");
            m.Add("HAIRIINTYMATON_MITTAUS", "NE");
            m.Add("ORSIVESIMITTAUS", "VO");
            m.Add("POHJAVESIMITTAUS", "VP");
			m.Add("KOEKUOPPA_MITTAUS", "KK");
      m.Add("RAKEISUUS", "RK");


            teklaToSolteVelMeteringTableMapReverse = m;
            return m;
        }

        /// <summary>
        /// Maps an end-type code to the numeric code that AddCommon writes unquoted into
        /// paattymistapa. It is rebuilt on every call, and KA and KK both give 5.
        /// </summary>
        private static StringMap TeklaToSolteVelEndTypeMap()
        {
            StringMap m = new StringMap();
            m.Add("MS", "1");
            m.Add("TM", "2");
            m.Add("KI", "3");
            m.Add("KL", "4");
			m.Add("KA", "5");
			m.Add("KK", "5");
            m.Add("KN", "7");
            return m;
        }

        /// <summary>
        /// Numeric end-type code back to a letter code. Both 5 and 6 give KA, so KK does not
        /// survive a round trip: KK becomes 5, which becomes KA.
        /// </summary>
        public static StringMap TeklaToSolteVelEndTypeMapReverse()
        {
            StringMap m = new StringMap();
            m.Add("1", "MS");
            m.Add("2", "TM");
            m.Add("3", "KI");
            m.Add("4", "KL");
			m.Add("5", "KA");
			m.Add("6", "KA");
            m.Add("7", "KN");
            return m;
        }

		/// <summary>
		/// Maps the LabType of an LB row to the metering column it is written to. AddLbMetering
		/// uses it, and D1 to D9 go to DATA1 to DATA9.
		/// </summary>
		public static StringMap TeklaToSolteVelLbMap()
		{
			StringMap m = new StringMap();
			// na&yte LABol
			m.Add("w", "VESIPIT");
			m.Add("Hu", "HUMUSPIT");
			m.Add("VG", "TILAVPAINOK");
			m.Add("Rs", "OMINAISPAINO");
			m.Add("Wp", "KIERITYSR");
			m.Add("Wl", "JUOKSUR");
			m.Add("k", "VEDENLAP");
			m.Add("sk", "LEIKKLUJ");
			m.Add("F", "HIENOUSL");
			m.Add("St", "SENSIT");
			m.Add("sp", "LEIKKLUJH");
			m.Add("kl", "KANTAVUUSL");
			m.Add("RO", "ROUTIVUUS");
			m.Add("D1", "DATA1");
			m.Add("D2", "DATA2");
			m.Add("D3", "DATA3");
			m.Add("D4", "DATA4");
			m.Add("D5", "DATA5");
			m.Add("D6", "DATA6");
			m.Add("D7", "DATA7");
			m.Add("D8", "DATA8");
			m.Add("D9", "DATA9");

			return m;
		}


        /// <summary>
        /// Caches one StringPairMap per drilling type. The cache is needed because the LOCATION
        /// entries for JournalPerson, Data, Id and EndType depend on the type passed in.
        /// </summary>
        private static Hashtable databaseMapCache = new Hashtable();
        /// <summary>
        /// Tämä on payloadien tietokantaMäppäys
        /// </summary>
        /// <param name="drillingType"></param>
        /// <returns></returns>
        private static StringPairMap TeklaToSolteVelDataBaseMap(string drillingType)
        {
            // The Hashtable indexer gives null for an unknown key, so only types already built are
            // served from the cache.
            if (databaseMapCache[drillingType] != null)
                return databaseMapCache[drillingType] as StringPairMap;

            StringPairMap m = new StringPairMap();
            StringMap basicMainTableMap = TeklaToSolteVelMainTableMap();
            StringMap basicMeteringTableMap = TeklaToSolteVelMeteringTableMap();


            // Adds the (code, code) entry for every key of the main-table map, pairing its main
            // table with its metering table.
            foreach (string s in basicMainTableMap.Keys)
            {
                m.Add(new StringPair(s, s),new StringPair(basicMainTableMap[s], basicMeteringTableMap[s]));
            }

            // Site-level columns of LOCATION. Some point at the main table of the requested type:
            // for HE, Id maps to (HEIJARIKAIRAUS, PTUNNUS).
            m.Add(new StringPair("LOCATION", "WorkNumber"), new StringPair("VIDTYONIMI", "LAHDETYO"));
            m.Add(new StringPair("LOCATION", "WorkName"), new StringPair("VIDTYONIMI", "TYONIMI"));
            m.Add(new StringPair("LOCATION", "JournalNumber"), new StringPair("UNSUPPORTED", "UNSUPPORTED"));
            m.Add(new StringPair("LOCATION", "JournalPerson"), new StringPair(basicMainTableMap[drillingType], "HENKILO"));
            m.Add(new StringPair("LOCATION", "JournalChecker"), new StringPair("UNSUPPORTED", "UNSUPPORTED"));
            m.Add(new StringPair("LOCATION", "JournalHandler"), new StringPair("UNSUPPORTED", "UNSUPPORTED"));
            m.Add(new StringPair("LOCATION", "MachineId"), new StringPair("UNSUPPORTED", "UNSUPPORTED"));
            m.Add(new StringPair("LOCATION", "MachineExplanation"), new StringPair("UNSUPPORTED", "UNSUPPORTED"));
            m.Add(new StringPair("LOCATION", "DrillingType"), new StringPair("UNSUPPORTED", "UNSUPPORTED"));
            m.Add(new StringPair("LOCATION", "DrillingClass"), new StringPair("UNSUPPORTED", "UNSUPPORTED"));
            m.Add(new StringPair("LOCATION", "DrillingId"), new StringPair("UNSUPPORTED", "UNSUPPORTED"));
            m.Add(new StringPair("LOCATION", "X"), new StringPair("SIJAINTI", "XKOORD"));
            m.Add(new StringPair("LOCATION", "Y"), new StringPair("SIJAINTI", "YKOORD"));
            m.Add(new StringPair("LOCATION", "Z"), new StringPair("SIJAINTI", "ZKOORD"));
            m.Add(new StringPair("LOCATION", "Data"), new StringPair(basicMainTableMap[drillingType], "TUTKPVM"));
            m.Add(new StringPair("LOCATION", "Id"), new StringPair(basicMainTableMap[drillingType], "PTUNNUS"));
            m.Add(new StringPair("LOCATION", "EndType"), new StringPair(basicMainTableMap[drillingType], "PAATTYMISTAPA"));

            // Every metering table gets the same six generic column entries. BeginStartType, VH
            // and RowId map to UNSUPPORTED, so AddCommonMeteringWithOutId never writes them as
            // columns.
            foreach (string s in basicMeteringTableMap.Keys)
            {
                m.Add(new StringPair(s, "Depth"), new StringPair(basicMeteringTableMap[s], "SYVYYS"));
                m.Add(new StringPair(s, "Attention"), new StringPair(basicMeteringTableMap[s], "KOMMENTTI"));
                m.Add(new StringPair(s, "SoilType"), new StringPair(basicMeteringTableMap[s], "MAALAJI"));
                m.Add(new StringPair(s, "BeginStartType"), new StringPair(basicMeteringTableMap[s], "UNSUPPORTED"));
                m.Add(new StringPair(s, "VH"), new StringPair(basicMeteringTableMap[s], "UNSUPPORTED"));
                m.Add(new StringPair(s, "RowId"), new StringPair(basicMeteringTableMap[s], "UNSUPPORTED"));
            }

            // Per-type columns follow. Each entry names the source column as it appears in the
            // child table and the database column it is written to.
            String st = "PA";
            m.Add(new StringPair(st, "Weight"), new StringPair(basicMeteringTableMap[st], "KUORMA"));
            m.Add(new StringPair(st, "HalfTurns"), new StringPair(basicMeteringTableMap[st], "PUOLIK"));
            st = "SI";
            m.Add(new StringPair(st, "CutHardness"), new StringPair(basicMeteringTableMap[st], "LEIKKLUJ"));
            m.Add(new StringPair(st, "DisturbedCutHardness"), new StringPair(basicMeteringTableMap[st], "LEIKKLUJH"));
            m.Add(new StringPair(st, "Sensitivity"), new StringPair(basicMeteringTableMap[st], "SENSIT"));
            m.Add(new StringPair(st, "ResidualHardness"), new StringPair(basicMeteringTableMap[st], "JAANNOSL"));
            st = "HE";
            m.Add(new StringPair(st, "Strikes"), new StringPair(basicMeteringTableMap[st], "LYONTI"));
            st = "PR";
            m.Add(new StringPair(st, "TotalResistance"), new StringPair(basicMeteringTableMap[st], "KOKVASTUS"));
            m.Add(new StringPair(st, "MantleResistance"), new StringPair(basicMeteringTableMap[st], "VAIPPAVASTUS"));
            st = "CP";
			m.Add(new StringPair(st, "TotalResistance"), new StringPair(basicMeteringTableMap[st], "KOKVASTUS"));
			m.Add(new StringPair(st, "MantleResistance"), new StringPair(basicMeteringTableMap[st], "VAIPPAVASTUS"));
			m.Add(new StringPair(st, "TipResistance"), new StringPair(basicMeteringTableMap[st], "KARKIVASTUS"));
			st = "CU";
			m.Add(new StringPair(st, "TotalResistance"), new StringPair(basicMeteringTableMap[st], "KOKVASTUS"));
			m.Add(new StringPair(st, "MantleResistance"), new StringPair(basicMeteringTableMap[st], "VAIPPAVASTUS"));
			m.Add(new StringPair(st, "TipResistance"), new StringPair(basicMeteringTableMap[st], "KARKIVASTUS"));
			m.Add(new StringPair(st, "Pressure"), new StringPair(basicMeteringTableMap[st], "HUOKOSP"));
            st = "HP";
            m.Add(new StringPair(st, "StrikesORPressure"), new StringPair(basicMeteringTableMap[st], "PURISTUSVOIMA"));
            m.Add(new StringPair(st, "Moment"), new StringPair(basicMeteringTableMap[st], "VAANTOMOMENTTI"));
            m.Add(new StringPair(st, "Constant"), new StringPair(basicMeteringTableMap[st], "KTAPA"));
            st = "PO";
            m.Add(new StringPair(st, "Time"), new StringPair(basicMeteringTableMap[st], "AIKA"));
            st = "PU";
            m.Add(new StringPair(st, "Time"), new StringPair(basicMeteringTableMap[st], "AIKA"));
            st = "VP";
            m.Add(new StringPair(st, "Date"), new StringPair(basicMeteringTableMap[st], "PVM"));
            // The pipe columns of water readings point at the main table with an UNSUPPORTED
            // field, so the metering insert skips them. AddPipeLevels writes them into the main
            // row instead.
            m.Add(new StringPair(st, "PipeTop"), new StringPair(basicMainTableMap[st], "UNSUPPORTED"));
            m.Add(new StringPair(st, "PipeBottom"), new StringPair(basicMainTableMap[st], "UNSUPPORTED"));
            m.Add(new StringPair(st, "Mesh"), new StringPair(basicMainTableMap[st], "UNSUPPORTED"));
            m.Add(new StringPair(st, "Person"), new StringPair(basicMainTableMap[st], "UNSUPPORTED"));
            st = "VO";
            m.Add(new StringPair(st, "Date"), new StringPair(basicMeteringTableMap[st], "PVM"));
            m.Add(new StringPair(st, "PipeTop"), new StringPair(basicMainTableMap[st], "UNSUPPORTED"));
            m.Add(new StringPair(st, "PipeBottom"), new StringPair(basicMainTableMap[st], "UNSUPPORTED"));
            m.Add(new StringPair(st, "Mesh"), new StringPair(basicMainTableMap[st], "UNSUPPORTED"));
            m.Add(new StringPair(st, "Person"), new StringPair(basicMainTableMap[st], "UNSUPPORTED"));
            st = "KL";
            m.Add(new StringPair(st, "Depth2"), new StringPair(basicMeteringTableMap[st], "UNSUPPORTED"));
            m.Add(new StringPair(st, "Erosion"), new StringPair(basicMeteringTableMap[st], "UNSUPPORTED"));
            m.Add(new StringPair(st, "GrainSize"), new StringPair(basicMeteringTableMap[st], "UNSUPPORTED"));
            m.Add(new StringPair(st, "Hardness"), new StringPair(basicMeteringTableMap[st], "UNSUPPORTED"));
            m.Add(new StringPair(st, "Orderness"), new StringPair(basicMeteringTableMap[st], "UNSUPPORTED"));
            st = "KN";
            m.Add(new StringPair(st, "FractureFrequency"), new StringPair(basicMeteringTableMap[st], "RAKOL"));
            m.Add(new StringPair(st, "SlatyCleavage"), new StringPair(basicMeteringTableMap[st], "LIUSK"));
            m.Add(new StringPair(st, "Brokenness"), new StringPair(basicMeteringTableMap[st], "RIKKO"));
            m.Add(new StringPair(st, "RQD"), new StringPair(basicMeteringTableMap[st], "RQD"));
            m.Add(new StringPair(st, "WaterConsumption"), new StringPair(basicMeteringTableMap[st], "VESIMEN"));
            st = "NO";
            m.Add(new StringPair(st, "SampleNumber"), new StringPair(basicMeteringTableMap[st], "UNSUPPORTED"));
            m.Add(new StringPair(st, "SampleDepth"), new StringPair(basicMeteringTableMap[st], "SYVYYS2"));
            st = "NE";
            m.Add(new StringPair(st, "SampleNumber"), new StringPair(basicMeteringTableMap[st], "UNSUPPORTED"));
            m.Add(new StringPair(st, "SampleDepth"), new StringPair(basicMeteringTableMap[st], "SYVYYS2"));

			// All LB entries are UNSUPPORTED, because LB rows are written through AddLbMetering
			// and AddKoekuoppaData rather than by column mapping.
			st = "LB";
			m.Add(new StringPair(st, "LabType"), new StringPair(basicMeteringTableMap[st], "UNSUPPORTED"));
			m.Add(new StringPair(st, "Result"), new StringPair(basicMeteringTableMap[st], "UNSUPPORTED"));
            m.Add(new StringPair(st, "Unit"), new StringPair(basicMeteringTableMap[st], "UNSUPPORTED"));

            st = "RK";
            m.Add(new StringPair(st, "MeshSize"), new StringPair(basicMeteringTableMap[st], "SEULAKOKO"));
            m.Add(new StringPair(st, "PenetrationPercent"), new StringPair(basicMeteringTableMap[st], "LAPAISY"));

			// Test-pit meterings map SampleDepth to SYVYYS2 and pass the DATA1 to DATA9 columns
			// through under the same names.
			st = "KK";
			m.Add(new StringPair(st, "SampleNumber"), new StringPair(basicMeteringTableMap[st], "UNSUPPORTED"));
			m.Add(new StringPair(st, "SampleDepth"), new StringPair(basicMeteringTableMap[st], "SYVYYS2"));
			m.Add(new StringPair(st, "DATA1"), new StringPair(basicMeteringTableMap[st], "DATA1"));
			m.Add(new StringPair(st, "DATA2"), new StringPair(basicMeteringTableMap[st], "DATA2"));
			m.Add(new StringPair(st, "DATA3"), new StringPair(basicMeteringTableMap[st], "DATA3"));
			m.Add(new StringPair(st, "DATA4"), new StringPair(basicMeteringTableMap[st], "DATA4"));
			m.Add(new StringPair(st, "DATA5"), new StringPair(basicMeteringTableMap[st], "DATA5"));
			m.Add(new StringPair(st, "DATA6"), new StringPair(basicMeteringTableMap[st], "DATA6"));
			m.Add(new StringPair(st, "DATA7"), new StringPair(basicMeteringTableMap[st], "DATA7"));
			m.Add(new StringPair(st, "DATA8"), new StringPair(basicMeteringTableMap[st], "DATA8"));
			m.Add(new StringPair(st, "DATA9"), new StringPair(basicMeteringTableMap[st], "DATA9"));
			
			



            databaseMapCache[drillingType] = m;
            return m;
        }

        /// <summary>
        /// Reverse lookup from a (database table, database column) pair to a (code, source column)
        /// pair. It is built fresh on each call and holds specific columns only for PAINOMITTAUS
        /// and HEIJARIMITTAUS.
        /// </summary>
        private StringPairMap TeklaToSolteVelDataBaseMapReverse(string drillingType)
        {
            StringPairMap m = new StringPairMap();
            StringMap basicMainTableMap = TeklaToSolteVelMainTableMapReverse();
            StringMap basicMeteringTableMap = TeklaToSolteVelMeteringTableMapReverse();

            foreach (string s in basicMainTableMap.Keys)
            {
                m.Add(new StringPair(s, s), new StringPair(basicMainTableMap[s], basicMeteringTableMap[s]));
            }

            foreach (string s in basicMeteringTableMap.Keys)
            {
                m.Add(new StringPair(s, "SYVYYS"), new StringPair(basicMeteringTableMap[s], "Depth"));
                m.Add(new StringPair(s, "KOMMENTTI"), new StringPair(basicMeteringTableMap[s], "Attention"));
                m.Add(new StringPair(s, "MAALAJI"), new StringPair(basicMeteringTableMap[s], "SoilType"));
            }

            String st = "PAINOMITTAUS";
            m.Add(new StringPair(st, "KUORMA"), new StringPair(basicMeteringTableMap[st], "Weight"));
            m.Add(new StringPair(st, "PUOLIK"), new StringPair(basicMeteringTableMap[st], "HalfTurns"));
            st = "HEIJARIMITTAUS";
            m.Add(new StringPair(st, "LYONTI"), new StringPair(basicMeteringTableMap[st], "Strikes"));

            return m;
        }

        /// <summary>
        /// May be null; CreateProjectSolteVelDataBase checks it before showing a message, and it is
        /// also passed to each OracleLinkSingleTransactionObject.
        /// </summary>
        private IErrorHandler errorHandler;
        public IErrorHandler ErrorHandler { set { errorHandler = value; } get { return errorHandler; } }

        private OracleLink ol;
        /// <summary>
        /// Pasted unquoted as the last argument of the givesnr and inssnr calls, so it has to be
        /// SQL numeric text.
        /// </summary>
        private string tolerance;
        private NumberFormatInfo nfi = NumberFormatInfo.InvariantInfo;

        /// <summary>
        /// ol is taken by ref but is only stored; later changes to the caller's variable do not
        /// reach this instance.
        /// </summary>
        public TransferFileDataLink(ref OracleLink ol, IErrorHandler errorHandler, string tolerance)
        {
            this.ol = ol;
            this.tolerance = tolerance;
            this.errorHandler = errorHandler;
        }

        /// <summary>
        /// Default overload that uses the database-backed project, site-number and drilling checks.
        /// </summary>
        public DataSet CreateDataSetOfNewPoints(DataSet ds, string project)
        {
            return CreateDataSetOfNewPoints(ds, project, new ProjectCheckDelegate(this.ProjectCheckSolteVelDataBase), new SnrCheckDelegate(this.SnrCheckSolteVelDataBase), new DrillingCheckDelegate(this.DrillingCheckSolteVelDataBase));
        }
        /// <summary>
        /// Receives the 1-based row number and the row total. Returning true cancels, and
        /// CreateDataSetOfNewPoints then returns null.
        /// </summary>
        public delegate bool SnrCheckProgressEventHandler(int cur, int total);

        private event SnrCheckProgressEventHandler snrCheckProgress;
        public event SnrCheckProgressEventHandler SnrCheckProgressEvent { add { snrCheckProgress += value; } remove { snrCheckProgress -= value; } }


        /// <summary>
        /// Returns null when LOCATION or any of its X, Y or Z columns is missing. Otherwise it
        /// returns a DataSet whose LOCATION holds the sites to insert and whose EXISTING OR
        /// UNSUPPORTED table holds the sites to skip. Child rows with the same RowId are copied
        /// only for sites to insert.
        /// </summary>
        public DataSet CreateDataSetOfNewPoints(DataSet ds, string project, ProjectCheckDelegate ProjectCheck, SnrCheckDelegate SnrCheck, DrillingCheckDelegate DrillingCheck)
        {
            string mainTable = "LOCATION";
            string newSitesTable = "EXISTING OR UNSUPPORTED";

            if (!ds.Tables.Contains(mainTable))
                return null;
            if (!ds.Tables[mainTable].Columns.Contains("X") || !ds.Tables[mainTable].Columns.Contains("Y") || !ds.Tables[mainTable].Columns.Contains("Z"))
                return null;

            DataSet newDs = new DataSet();
            newDs.Tables.Add(mainTable);
            newDs.Tables.Add(newSitesTable);

            // SNR is added before the source columns are copied, so it is column 0. This matches
            // GetItemArrayWithSnr, which prepends the number.
            if (!ds.Tables[mainTable].Columns.Contains("SNR"))
            {
                newDs.Tables[mainTable].Columns.Add("SNR", Type.GetType("System.String"));
                newDs.Tables[newSitesTable].Columns.Add("SNR", Type.GetType("System.String"));
            }

            foreach (DataColumn dc in ds.Tables[mainTable].Columns)
            {
                newDs.Tables[mainTable].Columns.Add(dc.ColumnName, dc.DataType);
                newDs.Tables[newSitesTable].Columns.Add(dc.ColumnName, dc.DataType);
            }

            // LOCATION already exists in newDs, so this loop only adds empty copies of the other
            // tables. Every child table, including LB and RK, is therefore present for the row
            // copies below.
            foreach (DataTable dt in ds.Tables)
            {
                if (!newDs.Tables.Contains(dt.TableName))
                {
                    DataTable newDt = newDs.Tables.Add(dt.TableName);
                    foreach (DataColumn dc in dt.Columns)
                    {
                        newDt.Columns.Add(dc.ColumnName, dc.DataType);
                    }
                }
            }


            // When the project is missing, every site is new. The schema built above is discarded
            // and CopyDataSetForNewProject copies all rows instead.
            if (!ProjectCheck(project))
                return CopyDataSetForNewProject(ds);

            int total = ds.Tables[mainTable].Rows.Count;
            for (int i = 0; i < total; i++)
            {
                // Checked before each row, so a cancel returns null even when some rows have
                // already been sorted.
                if ((snrCheckProgress != null) && snrCheckProgress(i + 1, total))
                    return null;

                DataRow dr = ds.Tables[mainTable].Rows[i];

                string snr = SnrCheck(project, dr);

                // The drilling-type code also names the child table that holds this site's
                // meterings.
                string dt = dr["DrillingType"].ToString();

                // DrillingCheck runs only when a site was found, so a site with snr "-1" always
                // lands in the insert table.
                if ((snr != "-1") && DrillingCheck(project, snr, dr))
                {
                    // When the source already has SNR, its row is copied as is. Otherwise the
                    // found number is prepended: X, Y, Z, ... becomes snr, X, Y, Z, ...
                    newDs.Tables[newSitesTable].Rows.Add(ds.Tables[mainTable].Columns.Contains("SNR") ? dr.ItemArray : GetItemArrayWithSnr(snr, dr.ItemArray));
                }
                else
                {
                    newDs.Tables[mainTable].Rows.Add(ds.Tables[mainTable].Columns.Contains("SNR") ? dr.ItemArray : GetItemArrayWithSnr(snr, dr.ItemArray));
                    // Child rows are matched by comparing RowId as strings, with a full scan of
                    // the child table for each site.
                    if (ds.Tables.Contains(dt))
                    {
                        foreach (DataRow dr2 in ds.Tables[dt].Rows)
                        {
                            if (dr["RowId"].ToString() == dr2["RowId"].ToString())
                            {
                                newDs.Tables[dt].Rows.Add(dr2.ItemArray);
                            }
                        }
                    }
					// Sample and test-pit types also bring their LB lab rows and RK grain-size
					// rows with the same RowId. Insertion reads them later from the same DataSet.
					if ((dt == "NO") || (dt == "NE") || (dt == "KK"))
					{
						if (ds.Tables.Contains("LB"))
						{
							foreach (DataRow dr2 in ds.Tables["LB"].Rows)
							{	
								if (dr["RowId"].ToString() == dr2["RowId"].ToString())
								{
									newDs.Tables["LB"].Rows.Add(dr2.ItemArray);
								}
							}
						}
						
						if (ds.Tables.Contains("RK"))
						{
							foreach (DataRow dr2 in ds.Tables["RK"].Rows)
							{	
								if (dr["RowId"].ToString() == dr2["RowId"].ToString())
								{
									newDs.Tables["RK"].Rows.Add(dr2.ItemArray);
								}
							}
						}
					}
                }
            }

            Common.RemoveEmptyTables(ref newDs);
            return newDs;
        }


        /// <summary>
        /// Copies every table and row. A LOCATION without SNR gets a leading SNR column filled with
        /// "-1", which marks that no site number is known yet.
        /// </summary>
        public DataSet CopyDataSetForNewProject(DataSet source)
        {
            DataSet newDs = new DataSet();

            foreach (DataTable dt in source.Tables)
            {
                DataTable newDt = newDs.Tables.Add(dt.TableName);
                if ((dt.TableName == "LOCATION") && !dt.Columns.Contains("SNR"))
                    newDt.Columns.Add("SNR", Type.GetType("System.String"));
                foreach (DataColumn dc in dt.Columns)
                    newDt.Columns.Add(dc.ColumnName, dc.DataType);

                foreach (DataRow dr in dt.Rows)
                {
                    if ((dt.TableName == "LOCATION") &&
                        newDs.Tables[dt.TableName].Columns.Contains("SNR"))
                        newDs.Tables[dt.TableName].Rows.Add(GetItemArrayWithSnr("-1", dr.ItemArray));
                    else
                        newDs.Tables[dt.TableName].Rows.Add(dr.ItemArray);
                }
            }

            if (newDs.Tables.Contains("LOCATION") && newDs.Tables["LOCATION"].Columns.Contains("SNR"))
                Common.RemoveEmptyTables(ref newDs);

            return newDs;
        }

        /// <summary>
        /// Receives the 0-based row index and the row count. Returning true stops the insert loop,
        /// which then returns the stats gathered so far.
        /// </summary>
        public delegate bool DrillingInsertedEventHandler(int cur, int total);

        private event DrillingInsertedEventHandler drillingInserted;
        public event DrillingInsertedEventHandler DrillingInsertEvent { add { drillingInserted += value; } remove { drillingInserted -= value; } }

        /// <summary>
        /// Default entry point that uses InsertDrillingsSolteVelDataBase as the per-metering
        /// insert.
        /// </summary>
        public TransferStats InsertDrillingsToDataBase(string project, string metaData, DataSet ds)
        {
            return InsertDrillingsToSolteVelDataBase(project, metaData, ds, new InsertDataDelegate(this.InsertDrillingsSolteVelDataBase));
        }


        /// <summary>
        /// Check for new project
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        private bool ProjectCheckSolteVelDataBase(string project) { return ProjectCheckSolteVelDataBase(project, null); }
        /// <summary>
        /// True only when the selected value equals the project string exactly. The query runs on
        /// the given transaction object when one is passed, and on ol otherwise.
        /// </summary>
        private bool ProjectCheckSolteVelDataBase(string project, object o)
        {
            string projectSelectString = "select projtunnus from projekti where projtunnus = '" + SqlText(project) + "'";

            if ((o != null) && (o is OracleLinkSingleTransactionObject))
            {
                OracleLinkSingleTransactionObject ols = (OracleLinkSingleTransactionObject)o;
                if (ols.SelectSingleValue(projectSelectString) == project)
                    return true;
                else
                    return false;
            }
            else
            {
                if (ol.SelectSingleValue(projectSelectString) == project)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Select snr by coordinates
        /// </summary>
        /// <param name="project"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string SnrCheckSolteVelDataBase(string project, DataRow dr) { return SnrCheckSolteVelDataBase(project, dr, null); }
        /// <summary>
        /// Builds select givesnr(project, X, Y, Z, tolerance) from dual, with the coordinates
        /// converted by NpConverter. It returns the raw value, which callers compare with "-1".
        /// </summary>
        private string SnrCheckSolteVelDataBase(string project, DataRow dr, object o)
        {
            string snrSelectString = "select givesnr('" + SqlText(project) + "',"
                + NpConverter.UserStringToOracleString(dr["X"].ToString()) + ","
                + NpConverter.UserStringToOracleString(dr["Y"].ToString()) + ","
                + NpConverter.UserStringToOracleString(dr["Z"].ToString()) + ","
                + tolerance + ") from dual";

            if ((o != null) && (o is OracleLinkSingleTransactionObject))
            {
                OracleLinkSingleTransactionObject ols = (OracleLinkSingleTransactionObject)o;
                return ols.SelectSingleValue(snrSelectString);
            }
            else
            {
                return ol.SelectSingleValue(snrSelectString);
            }
        }


		/// <summary>
		/// DrillingInsertSolteVelDataBase sets it to 0 for each drilling, and each
		/// AddLaborNrToMetering call increments it. The sample meterings of one drilling are
		/// therefore numbered 1, 2, 3 in insert order.
		/// </summary>
		private int laborNr = 0;

		/// <summary>
		/// Increments the counter first, then asks Mining.GetLaboratoryId for an id, appends the
		/// labor and naytenr columns, and returns the id. On the third call after a reset it
		/// appends ",labor,naytenr" and ",'id',3".
		/// </summary>
		private string AddLaborNrToMetering(ref string aFields, ref string aValues, string meteringTable, string snr)
		{
			laborNr++;
			string retString = Mining.GetLaboratoryId(snr, laborNr, meteringTable);

			aFields = aFields + ",labor,naytenr";
			aValues = aValues + ",'" + retString + "'," + laborNr;

			return retString;
		}




		/// <summary>
		/// Always reserves a lab number, even when no RK rows match. It then inserts one rakeisuus
		/// row for each RK row whose RowId and Depth text equal the metering row's, all under that
		/// lab id. These inserts run before the metering insert, inside the same transaction.
		/// </summary>
		private void AddGrainityMetering(ref string aFields, ref string aValues, string project, string snr, string meteringTable, DataRow meteringRow, ref DataSet ds, ref OracleLinkSingleTransactionObject ols)
		{
			string labno = AddLaborNrToMetering(ref aFields, ref aValues, meteringTable, snr);
			
			if (ds.Tables.Contains("RK")) 
			{

				foreach (DataRow rkrow in ds.Tables["RK"].Rows) 
				{
					if ( (rkrow["RowId"].ToString() == meteringRow["RowId"].ToString()) &&
						(rkrow["Depth"].ToString() == meteringRow["Depth"].ToString()) )
					{
						// The statement lists no columns, so its four values rely on the rakeisuus
						// column order: project, lab id, mesh size, penetration.
						string insert2String = 
							"insert into rakeisuus values ('" +
							SqlText(project) + "','" +
							labno + "'," +
							NpConverter.UserStringToOracleString(rkrow["MeshSize"].ToString()) + "," +
							NpConverter.UserStringToOracleString(rkrow["PenetrationPercentage"].ToString()) + ")";

						ols.ExecuteNonQuery(insert2String);
					}
				}
			}
		}

		/// <summary>
		/// For each LB row with the same RowId and Depth text as the metering row, appends the
		/// column mapped from LabType and a quoted value. RO and kl send the raw Result text, D1 to
		/// D9 send the Unit text, and other types send Result converted by NpConverter. Two LB rows
		/// of one type at one depth append the same column name twice.
		/// </summary>
		private void AddLbMetering(ref string aFields, ref string aValues, DataRow meteringRow, ref DataSet ds) 
		{

			StringMap lbMap = TeklaToSolteVelLbMap();
			
			if (ds.Tables.Contains("LB")) 
			{
				foreach (DataRow lbrow in ds.Tables["LB"].Rows) 
				{
					if ((lbrow["RowId"].ToString() == meteringRow["RowId"].ToString()) &&
						(lbrow["Depth"].ToString() == meteringRow["Depth"].ToString()) )
					{
						string type = lbrow["LabType"].ToString();
						string dest = lbMap[type];
						aFields = aFields + "," + dest;
						if (type == "RO" || type == "kl")
							aValues = aValues + ",'" + SqlText(lbrow["Result"]) + "'";
						else if (type == "D1" || type == "D2" || type == "D3" || type == "D4" || type == "D5" || type == "D6" || type == "D7" || type == "D8" || type == "D9")
							aValues = aValues + ",'" + SqlText(lbrow["Unit"]) + "'";
						else
							aValues = aValues + ",'" + NpConverter.UserStringToOracleString(lbrow["Result"].ToString()) + "'";
					}
				}
			}
		}

		/// <summary>
		/// True only when the row exists, has the column and holds a value other than null or
		/// DBNull. The Add helpers use it to leave optional columns out of the statement.
		/// </summary>
		private bool CheckColumnOk(string columnName, DataRow row)
		{
			if (row == null)
				return false;
			if (!row.Table.Columns.Contains(columnName))
				return false;
			if ((row[columnName] == null) || (row[columnName] is DBNull))
				return false;

			return true;
		}

        /// <summary>
        /// Leaves ptunnus out entirely when Id is absent, rather than inserting an empty string.
        /// </summary>
        private void AddId(ref string aFields, ref string aValues, DataRow parentRow)
        {
            if (!CheckColumnOk("Id", parentRow))
                return;
            aFields = aFields + ",ptunnus";
            aValues = aValues + ",'" + SqlText(parentRow["Id"]) + "'";
        }

        private void AddPerson(ref string aFields, ref string aValues, DataRow parentRow)
        {
            if (!CheckColumnOk("JournalPerson", parentRow))
                return;

            aFields = aFields + ",henkilo";
            aValues = aValues + ",'" + SqlText(parentRow["JournalPerson"]) + "'";
        }

        /// <summary>
        /// Computes pohjavpinta as the site Z minus the depth of the shallowest VH-flagged
        /// metering. For example, Z = 12.5 and a shallowest VH depth of 2.0 give 10.5. DrillingType
        /// must be a string column, and Z and Depth must be double columns, because of the casts.
        /// </summary>
        private void AddPohjavpinta(ref string aFields, ref string aValues, DataRow parentRow)
        {
            if (parentRow == null)
                return;
            String drillingType = (string)parentRow["DrillingType"];
            StringMap sm = TeklaToSolteVelMainTableMap();
            string dest = sm[drillingType];
            // Only the listed drilling tables get pohjavpinta, along with a code missing from the
            // map when the lookup gives null. Water, sample and test-pit tables return here.
            if ((dest != null) &&
                (dest != "PAINOKAIRAUS") && (dest != "PUTKIKAIRAUS")  && (dest != "TARYKAIRAUS") && (dest != "SIIPIKAIRAUS") &&
                (dest != "HEIJARIKAIRAUS") && (dest != "CPTUKAIRAUS") &&
                (dest != "PURHEIJARIKAIRAUS") && (dest != "PORAKONEKAIRAUS")&&
				(dest != "KALLIONAYTEKAIRAUS"))
            {
                return;
            }           
            
            // The rows come sorted by Depth ascending, so dr[0] is the shallowest. With no VH rows
            // the column is omitted.
            DataRow[] dr = GetNpVHMeteringRows(parentRow);
            if (dr.Length == 0)
                return;

            double watertop = (double)dr[0]["Depth"];
            double sitetop = (double)parentRow["Z"];
			double pohjavpinta = sitetop - watertop;

            aFields = aFields + ",pohjavpinta";
            aValues = aValues + "," + NpConverter.DoubleToOracleString(pohjavpinta);
        }



        /// <summary>
        /// Always appends the fixed value -9999 for kalliopinta; parentRow is not read.
        /// </summary>
        private void AddRockFace(ref string aFields, ref string aValues, DataRow parentRow)
        {
            aFields = aFields + ",kalliopinta";
            aValues = aValues + ",-9999";
        }

        /// <summary>
        /// Both directions are written only when both columns hold values. If either is missing,
        /// both are written as 0.
        /// </summary>
        private void AddMapDirections(ref string aFields, ref string aValues, DataRow parentRow)
        {
            if (CheckColumnOk("MapDirection", parentRow) && CheckColumnOk("DrillingDirection", parentRow))
            {
                aFields = aFields + ",karttasuunta,poraussuunta";
                aValues = aValues + ","+NpConverter.UserStringToOracleString(parentRow["MapDirection"].ToString());
                aValues = aValues + "," + NpConverter.UserStringToOracleString(parentRow["DrillingDirection"].ToString());
            }
            else
            {
                aFields = aFields + ",karttasuunta,poraussuunta";
                aValues = aValues + ",0,0";
            }
        }

        /// <summary>
        /// Each pipe column is optional on its own. The caller passes the first metering row of the
        /// drilling, because the main row is inserted only on the first metering.
        /// </summary>
        private void AddPipeLevels(ref string aFields, ref string aValues, DataRow meteringRow)
        {
            if (meteringRow == null)
                return;

            if (CheckColumnOk("PipeTop", meteringRow))
            {
                aFields = aFields + ",putkenylapkorko";
                aValues = aValues + "," + NpConverter.UserStringToOracleString(meteringRow["PipeTop"].ToString());
            }
            if (CheckColumnOk("PipeBottom", meteringRow))
            {
                aFields = aFields + ",putkenalapkorko";
                aValues = aValues + "," + NpConverter.UserStringToOracleString(meteringRow["PipeBottom"].ToString());
            }
            if (CheckColumnOk("Mesh", meteringRow))
            {
                aFields = aFields + ",siivilaosanpit";
                aValues = aValues + "," + NpConverter.UserStringToOracleString(meteringRow["Mesh"].ToString());
            }
        }

        /// <summary>
        /// Appends paattymissyv as -9999 and the end type mapped through TeklaToSolteVelEndTypeMap,
        /// unquoted. It then adds the optional id, person and groundwater columns, in that order.
        /// </summary>
        private void AddCommon(ref string aFields, ref string aValues, DataRow parentRow)
        {
            StringMap sm = TeklaToSolteVelEndTypeMap();
            aFields = aFields + ",paattymissyv,paattymistapa";
            aValues = aValues + ",-9999," + sm[parentRow["EndType"].ToString()];

            AddId(ref aFields, ref aValues, parentRow);
            AddPerson(ref aFields, ref aValues, parentRow);
            AddPohjavpinta(ref aFields, ref aValues, parentRow);
        }

		/// <summary>
		/// Collects the LB rows of this site whose LabType is D followed by one character and that
		/// have a Result, then appends one datasN column per number. LabType D3 with Result x adds
		/// ",datas3" and ",'x'". A non-numeric second character such as DX is skipped.
		/// </summary>
		private void AddKoekuoppaData(ref string aFields, ref string aValues, DataRow parentRow)
		{
			DataRow[] dr = GetNpLbMeteringRows(parentRow);

			Hashtable dataIds = new Hashtable();

			foreach (DataRow row in dr) 
			{
				if (CheckColumnOk("LabType", row) && CheckColumnOk("Result", row)) 
				{
					string labType = row["LabType"] as string;

					if ((labType.Length == 2) && (labType.StartsWith("D"))) 
					{
						string restOfLabType = labType.Substring(1);
						int dataId;
						try 
						{
							dataId = Int32.Parse(restOfLabType);
						} 
						catch 
						{
							continue;
						}
						// The first Result for a number wins, so later rows with the same D number
						// are ignored. The boxed int keys compare by value.
						if (!dataIds.Contains(dataId))
							dataIds[dataId] = row["Result"];
					}
				}
			}

			// Hashtable order is unspecified, but each field and its value are appended in the
			// same iteration, so they stay paired.
			foreach (int key in dataIds.Keys) 
			{
				aFields += ",datas" + key;
				aValues += ",'" + SqlText(dataIds[key]) + "'";
			}
		}

		/// <summary>
		/// The child table is named by the drilling-type code. An empty array comes back when it
		/// does not exist, and rows are filtered by RowId as a quoted literal in the
		/// DataTable.Select expression.
		/// </summary>
		private DataRow[] GetNpMeteringRows(DataRow parentRow)
		{
			DataTable subT = parentRow.Table.DataSet.Tables[parentRow["DrillingType"].ToString()];
			if (subT == null) 
			{
				return new DataRow[0];
			}
			return subT.Select("RowId = '" + parentRow["RowId"].ToString() + "'");
		}

		/// <summary>
		/// LB rows with the same RowId as the site, or an empty array when the DataSet has no LB
		/// table.
		/// </summary>
		private DataRow[] GetNpLbMeteringRows(DataRow parentRow)
		{
			if (!parentRow.Table.DataSet.Tables.Contains("LB")) 
			{
				return new DataRow[0];
			}
			DataTable subT = parentRow.Table.DataSet.Tables["LB"];
			return subT.Select("RowId = '" + parentRow["RowId"].ToString() + "'");
		}
			
		/// <summary>
		/// VH-flagged rows of the site, sorted by Depth ascending, or an empty array when the child
		/// table has no VH column. The child table must exist, which holds when the insert loop
		/// reaches this point, since it skips sites without metering rows.
		/// </summary>
		private DataRow[] GetNpVHMeteringRows(DataRow parentRow)
		{
			DataTable subT = parentRow.Table.DataSet.Tables[parentRow["DrillingType"].ToString()];
			if (!subT.Columns.Contains("VH")) 
			{
				return new DataRow[0];
			}
			return subT.Select("RowId = '" + parentRow["RowId"].ToString() + "' and VH = true", "Depth ASC");
		}

        /// <summary>
        /// True only when DrillingType is a string and its (code, code) entry names both a main
        /// table and a metering table other than UNSUPPORTED. For example, HE gives HEIJARIKAIRAUS
        /// and HEIJARIMITTAUS, so true; HV gives UNSUPPORTED, so false.
        /// </summary>
        public static bool IsDrillingTypeSupported(DataRow parentRow)
        {
            if (parentRow == null)
                return false;
            if (!parentRow.Table.Columns.Contains("DrillingType"))
                return false;

            // The as cast yields null for DBNull or a non-string value, which counts as
            // unsupported.
            string drillingType = parentRow["DrillingType"] as string;
            if (drillingType == null)
                return false;

            StringPairMap spm = TeklaToSolteVelDataBaseMap(drillingType);

            if (spm == null)
                return false;

            StringPair sp = new StringPair(drillingType, drillingType);

            if (spm[sp] == null)
                return false;

            string npTable = spm[sp].table;

            if ((npTable == null) || (npTable == "UNSUPPORTED"))
                return false;

            string npField = spm[sp].field;
            if ((npField == null) || (npField == "UNSUPPORTED"))
                return false;

            return true;
        }


        /// <summary>
        /// Called once per metering row. On the first call for a site it finds or creates the site
        /// number, writes it into parentRow["SNR"] and rejects a type already present. It then
        /// inserts the main row and adds the work name when missing. Every call, the first
        /// included, then inserts its metering row using the SNR stored on parentRow.
        /// </summary>
        private bool InsertDrillingsSolteVelDataBase(string project, string metaData, DataRow parentRow, DataRow meteringRow, DataSet ds, bool firstMetering, object oracleLinkSingleTransactionObject)
        {
            String drillingType = parentRow["DrillingType"].ToString();
            StringPairMap spm = TeklaToSolteVelDataBaseMap(drillingType);

            StringPair sp = new StringPair(drillingType, drillingType);

            string mainTable = spm[sp].table;
            string meteringTable = spm[sp].field;

            // Without a transaction object nothing is inserted and the drilling counts as failed.
            OracleLinkSingleTransactionObject ols = oracleLinkSingleTransactionObject as OracleLinkSingleTransactionObject;
            if (ols == null)
                return false;

            if (firstMetering)
            {
                string snr = SnrCheckSolteVelDataBase(project, parentRow, ols);
                // No site at these coordinates: inssnr creates one and the lookup is repeated. A
                // second "-1" fails the drilling.
                if (snr == "-1")
                {
                    if (!SnrInsertSolteVelDataBase(project, metaData, parentRow, ols))
                        return false;
                    snr = SnrCheckSolteVelDataBase(project, parentRow, ols);
                    if (snr == "-1")
                        return false;
                }
                // Written back into the caller's DataSet, so LOCATION needs an SNR column, which
                // both DataSet builders above add. Later metering calls read the number from here.
                parentRow["SNR"] = snr;

                // Thrown rather than returned, so the caller's catch records this message as the
                // failure and rolls back.
                if (DrillingCheckSolteVelDataBase(project, snr, parentRow, ols))
                {
                    throw new Exception("Sijainnissa on ennestään sama tutkimuslaji.");
                }

                if (!DrillingInsertSolteVelDataBase(mainTable, project, snr, parentRow, meteringRow, ols, spm))
                    return false;

                // The result of the insert is not used, and an empty WorkName makes it insert
                // nothing.
                if (!WorkNameCheckSolteVelDataBase(parentRow, meteringRow, ols))
                {
                    WorkNameInsertSolteVelDataBase(parentRow, meteringRow, ols);
                }
            }

            // The cast needs SNR to be a string column. An empty or "-1" number stops the metering
            // insert.
            string curSnr = (string)parentRow["SNR"];
            if ((curSnr == "-1") || (curSnr == ""))
                return false;

            return MeteringInsertSolteVelDataBase(meteringTable, project, curSnr, parentRow, meteringRow, ds, ols, spm);
        }

        /// <summary>
        /// A work-name row counts as present when the select on WorkNumber and Id returns a
        /// non-empty value.
        /// </summary>
        private bool WorkNameCheckSolteVelDataBase(DataRow parentRow, DataRow meteringRow, OracleLinkSingleTransactionObject ols)
        {
            string projectSelectString = "select lahdetyo from vidtyonimi where lahdetyo = '" + SqlText(parentRow["WorkNumber"]) + "' and ptunnus = '" + SqlText(parentRow["Id"]) + "'";
            string result = ols.SelectSingleValue(projectSelectString);
            if (result == "")
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Positional insert of WorkNumber, Id and WorkName, so it relies on the vidtyonimi column
        /// order.
        /// </summary>
        private bool WorkNameInsertSolteVelDataBase(DataRow parentRow, DataRow meteringRow, OracleLinkSingleTransactionObject ols)
        {
            if (parentRow["WorkName"].ToString() != "")
            {
                string cmdString = "insert into vidtyonimi values('" + SqlText(parentRow["WorkNumber"]) + "','" + SqlText(parentRow["Id"]) + "','" + SqlText(parentRow["WorkName"]) + "')";

                return ols.ExecuteNonQuery(cmdString);
            }
            else
                return false;
        }

        /// <summary>
        /// Insert project
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        private bool CreateProjectSolteVelDataBase(string project) { return CreateProjectSolteVelDataBase(project, null); }
        /// <summary>
        /// Inserts the project with its code also used as the name. With a transaction object it
        /// uses ExecuteNonQuery; otherwise it uses ol.ExecuteUpdateQuery. A failure shows a fixed
        /// message when errorHandler is set.
        /// </summary>
        private bool CreateProjectSolteVelDataBase(string project, object o)
        {
            string projectString = "insert into projekti (projtunnus, nimi) values ('" + SqlText(project) + "','" + SqlText(project) + "')";

            if ((o != null) && (o is OracleLinkSingleTransactionObject))
            {
                OracleLinkSingleTransactionObject ols = (OracleLinkSingleTransactionObject)o;
                if (!ols.ExecuteNonQuery(projectString))
                {
                    if (errorHandler != null)
                        errorHandler.ShowMessage("Projektin lisäys tietokantaan epäonnistui");
                    return false;
                }
            }
            else
            {
                if (!ol.ExecuteUpdateQuery(projectString))
                {
                    if (errorHandler != null)
                        errorHandler.ShowMessage("Projektin lisäys tietokantaan epäonnistui");
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Writes the whole DataSet one LOCATION row at a time and returns one TransferStat per row
        /// processed. A failed row rolls back only its own work, and later rows still run.
        /// </summary>
        public TransferStats InsertDrillingsToSolteVelDataBase(string project, string metaData, DataSet ds, InsertDataDelegate InsertData)
        {
            OracleLinkSingleTransactionObject ols = new OracleLinkSingleTransactionObject(ref ol, errorHandler);
            TransferStats stats = new TransferStats();

            ols.Start();

            // Creation is attempted only when the check fails. On failure the single stat is
            // recorded against LOCATION row 0, so this path needs at least one row.
            if (!ProjectCheckSolteVelDataBase(project, ols) && !CreateProjectSolteVelDataBase(project, ols))
            {
                ols.Rollback();
                stats.Add(new TransferStat(false, new Exception("Projektin luominen ei onnistunut"), ds.Tables["LOCATION"].Rows[0], ols.SilentErrors));
                return stats;
            }

            // The project is committed on its own, so it stays in the database even when every
            // site later fails.
            ols.Commit();

            int DrillingCount = ds.Tables["LOCATION"].Rows.Count;
            for (int i = 0; i < DrillingCount; i++)
            {
                DataRow parentRow = ds.Tables["LOCATION"].Rows[i];
                try
                {
                    // Checked before Start, so cancelling never leaves this row's transaction
                    // open.
                    if ((drillingInserted != null) && drillingInserted(i, DrillingCount))
                        return stats;

                    ols.Start();

                    // Thrown so that the catch below records and rolls back the row.
                    if (!IsDrillingTypeSupported(parentRow))
                        throw new Exception("Tutkimuslaji ei ole tuettu.");

                    bool firstMetering = true;
                    bool dataok = false;
                    DataRow[] rows = GetNpMeteringRows(parentRow);
                    // A site without metering rows is recorded as failed and rolled back, and the
                    // loop moves to the next site.
                    if ((rows == null) || (rows.Length == 0))
                    {
                        stats.Add(new TransferStat(false, new Exception("Ei mittaustietoja"), parentRow, ols.SilentErrors));
                        ols.Rollback();
                        continue;
                    }
                    // firstMetering is true only for the first row, so the site and main drilling
                    // are inserted once. On the first false result the depth is reported, or a
                    // fixed text when Depth is null, and the drilling is rolled back; dataok stays
                    // false, so nothing is committed.
                    foreach (DataRow meteringRow in rows)
                    {
                        dataok = InsertData(project, metaData, parentRow, meteringRow, ds, firstMetering, ols);
                        firstMetering = false;
                        //Aborts metering cycle if insert returns false
                        if (!dataok)
                        {
                            string errString = meteringRow.IsNull("Depth") ? "ei tiedossa" : meteringRow["Depth"].ToString();
                            stats.Add(new TransferStat(false, new Exception("Virhe mittauksen viennissä (syvyys = " + errString + ")"), parentRow, ols.SilentErrors));
                            ols.Rollback();
                            break;
                        }
                    }
                    // The procedures run in the same transaction before Commit, so if one throws,
                    // the catch rolls back the drilling together with its meterings.
                    if (dataok)
                    {
                        CallNpDbProcedures(ols, parentRow, project);
                        stats.Add(new TransferStat(true, null, parentRow, ols.SilentErrors));
                        ols.Commit();
                    }
                }
                catch (Exception ex)
                {
                    // SilentErrors is read before Rollback, so the stat keeps the errors of the
                    // failed attempt.
                    stats.Add(new TransferStat(false, ex, parentRow, ols.SilentErrors));
                    ols.Rollback();
                }
            }
            return stats;
        }

        /// <summary>
        /// Always calls checkdepth(type, project, snr). It then calls one more RF_ procedure only
        /// for PU, PO and KN, and returns after checkdepth for every other type. Either failure
        /// throws with the statement text.
        /// </summary>
        private void CallNpDbProcedures(OracleLinkSingleTransactionObject oLink, DataRow parentRow, string project)
        {
            string drillingType = (string)parentRow["DrillingType"];
            string snr = (string)parentRow["SNR"];
            // snr is pasted unquoted, so it has to be numeric text such as the value stored by the
            // insert step.
            string procedure = "call checkdepth('" + SqlText(drillingType) + "','" + SqlText(project) + "'," + snr + ")";

            if (!oLink.ExecuteNonQuery(procedure))
            {
                throw new Exception(procedure + " epäonnistui.");
            }

            switch (drillingType)
            {
                case ("PU"):
                    procedure = "call RF_PUTKIKAIRAUS('" + SqlText(project) + "'," + snr + ")";
                    break;
                case ("PO"):
                    procedure = "call RF_PORAKONEKAIRAUS('" + SqlText(project) + "'," + snr + ")";
                    break;
				case ("KN"):
					procedure = "call RF_KALLIONAYTEKAIRAUS('" + SqlText(project) + "'," + snr + ")";
					break;
				default:
					return;
			}
            if (!oLink.ExecuteNonQuery(procedure))
            {
                throw new Exception(procedure + " epäonnistui.");
            }
        }


        /// <summary>
        /// Select drilling by drilling type and snr
        /// </summary>
        /// <param name="project"></param>
        /// <param name="snr"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        private bool DrillingCheckSolteVelDataBase(string project, string snr, DataRow dr) { return DrillingCheckSolteVelDataBase(project, snr, dr, null); }
        /// <summary>
        /// Calls the type's check function and returns true when it yields "-1". A code mapped to
        /// UNSUPPORTED never queries and also returns true, so callers treat it like an existing
        /// drilling.
        /// </summary>
        private bool DrillingCheckSolteVelDataBase(string project, string snr, DataRow dr, object o)
        {
            StringMap sm = TeklaToSolteVelTableCheckMap();

            string mainTable = sm[dr["DrillingType"].ToString()];
            string meteringResult = "-1";
            if (mainTable != "UNSUPPORTED")
            {
                // For HE, project P1 and snr 42 this gives select INS_HEIJARI('P1',42) from dual.
                string selectDrillingIdByNoString = "select " + mainTable + "('" + SqlText(project) + "'," + snr + ") from dual";

                if ((o != null) && (o is OracleLinkSingleTransactionObject))
                {
                    OracleLinkSingleTransactionObject ols = (OracleLinkSingleTransactionObject)o;
                    meteringResult = ols.SelectSingleValue(selectDrillingIdByNoString);
                }
                else
                {
                    meteringResult = ol.SelectSingleValue(selectDrillingIdByNoString);
                }
            }
            if (meteringResult == "-1")
                return true;
            else
                return false;
        }


        /// <summary>
        /// Returns a new array with snr first and the original items after it: [x, y, z] becomes
        /// [snr, x, y, z], matching a LOCATION whose SNR is column 0.
        /// </summary>
        private object[] GetItemArrayWithSnr(string snr, object[] o)
        {
            System.Collections.Generic.List<object> bal = new System.Collections.Generic.List<object>();
            bal.Add(snr);
            foreach (object o2 in o)
            {
                bal.Add(o2);
            }
            return bal.ToArray();
        }

        /// <summary>
        /// Insert snr
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        private bool SnrInsertSolteVelDataBase(string project, string metadata, DataRow dr, OracleLinkSingleTransactionObject ols)
        {

            string snrInsertString = "call inssnr('" + SqlText(project) + "',";
            snrInsertString = snrInsertString + metadata + ",'" + NpConverter.GetLocationIdFromCoordinates(Convert.ToDouble(dr["X"]), Convert.ToDouble(dr["Y"])) + "',";
            snrInsertString = snrInsertString + NpConverter.UserStringToOracleString(dr["X"].ToString()) + ",";
            snrInsertString = snrInsertString + NpConverter.UserStringToOracleString(dr["Y"].ToString()) + ",";
            snrInsertString = snrInsertString + NpConverter.UserStringToOracleString(dr["Z"].ToString()) + ",";
            snrInsertString = snrInsertString + tolerance + ")";

            return ols.ExecuteNonQuery(snrInsertString);
        }

        /// <summary>
        /// Insert drilling
        /// </summary>
        /// <param name="table"></param>
        /// <param name="project"></param>
        /// <param name="snr"></param>
        /// <returns></returns>
        private bool DrillingInsertSolteVelDataBase(string table, string project, string snr, DataRow parentRow, DataRow meteringRow, OracleLinkSingleTransactionObject ols, StringPairMap tableMap)
        {
            // Builds the extra columns of the main drilling insert for the given main table.
            // Drilling tables get the common columns, with rock face or map directions for some;
            // water tables get id and pipe levels; samples get id; the test pit gets id and data
            // columns.
            string aFields = "";
            string aValues = "";

            // Restarts sample numbering for this drilling, because this runs once per site before
            // its meterings.
            laborNr = 0;
            switch (table)
            {
                case ("PAINOKAIRAUS"):
                    AddCommon(ref aFields, ref aValues, parentRow);
                    break;
                case ("SIIPIKAIRAUS"):
                    AddCommon(ref aFields, ref aValues, parentRow);
                    break;
                case ("HEIJARIKAIRAUS"):
                    AddCommon(ref aFields, ref aValues, parentRow);
                    break;
                case ("TARYKAIRAUS"):
                    AddCommon(ref aFields, ref aValues, parentRow);
                    break;
				case ("CPTUKAIRAUS"):
					AddCommon(ref aFields, ref aValues, parentRow);
					break;
                case ("PURHEIJARIKAIRAUS"):
                    AddCommon(ref aFields, ref aValues, parentRow);
                    break;
                case ("PORAKONEKAIRAUS"):
                    AddCommon(ref aFields, ref aValues, parentRow);
                    AddRockFace(ref aFields, ref aValues, parentRow);
                    break;
                case ("PUTKIKAIRAUS"):
                    AddCommon(ref aFields, ref aValues, parentRow);
                    AddRockFace(ref aFields, ref aValues, parentRow);
                    break;
                case ("POHJAVESI"):
                    AddId(ref aFields, ref aValues, parentRow);
                    AddPipeLevels(ref aFields, ref aValues, meteringRow);
                    break;
                case ("ORSIVESI"):
                    AddId(ref aFields, ref aValues, parentRow);
                    AddPipeLevels(ref aFields, ref aValues, meteringRow);
                    break;
				case ("KOEKUOPPA"):
						AddId(ref aFields, ref aValues, parentRow);
						AddKoekuoppaData(ref aFields, ref aValues, parentRow);
					 break;
				case ("KALLIONAYTEKAIRAUS"):
					AddCommon(ref aFields, ref aValues, parentRow);
					AddMapDirections(ref aFields, ref aValues, parentRow);
					break;
				case ("HAIRIINTYNYT_NAYTE"):
					AddId(ref aFields, ref aValues, parentRow);
					break;
				case ("HAIRIINTYMATON_NAYTE"):
					AddId(ref aFields, ref aValues, parentRow);
					break;
				// Any table not handled above, including UNSUPPORTED, returns false and fails the
				// drilling.
				case ("UNSUPPORTED"):
					return false;
				default:
                    return false;
            }


            // Date is cast to DateTime, so LOCATION must hold a non-null DateTime there.
            return DrillingInsertGeneralSolteVelDataBase(table, project, snr, parentRow["WorkNumber"].ToString(), (DateTime)parentRow["Date"], aFields, aValues, ols);
        }

        /// <summary>
        /// Drilling insert común function
        /// </summary>
        /// <param name="table"></param>
        /// <param name="project"></param>
        /// <param name="snr"></param>
        /// <param name="sourceWork"></param>
        /// <param name="date"></param>
        /// <param name="additionalFields"></param>
        /// <param name="additionalValues"></param>
        /// <returns></returns>
        private bool DrillingInsertGeneralSolteVelDataBase(string table, string project, string snr, string sourceWork, DateTime date, string additionalFields, string additionalValues, OracleLinkSingleTransactionObject ols)
        {
            // Produces insert into TABLE (projekti,snr,lahdetyo,tutkpvm + extra) values
            // ('project',snr,'work',date + extra). Every extra part starts with its own comma, so
            // fields ",ptunnus" with values ",'A1'" join cleanly.
            string drillingInsertString = "insert into " + table + " (";
            drillingInsertString = drillingInsertString + "projekti,snr,lahdetyo,tutkpvm";
            drillingInsertString = drillingInsertString + additionalFields;
            drillingInsertString = drillingInsertString + ") values (";
            drillingInsertString = drillingInsertString + "'" + SqlText(project) + "'," + snr + ",'" + SqlText(sourceWork) + "'," + NpConverter.ObjectToOracleString(date);
            drillingInsertString = drillingInsertString + additionalValues;
            drillingInsertString = drillingInsertString + ")";

            return ols.ExecuteNonQuery(drillingInsertString);
        }

        /// <summary>
        /// Insert metering
        /// </summary>
        /// <param name="meteringTable"></param>
        /// <param name="project"></param>
        /// <param name="snr"></param>
        /// <param name="parentRow"></param>
        /// <param name="meteringRow"></param>
        /// <param name="ds"></param>
        /// <returns></returns>
        private bool MeteringInsertSolteVelDataBase(string meteringTable, string project, string snr, DataRow parentRow, DataRow meteringRow, DataSet ds, OracleLinkSingleTransactionObject ols, StringPairMap tableMap)
        {
            string aFields = "";
            string aValues = "";
            // Builds the extra columns of one metering insert. Most tables get id plus mapped
            // columns. Samples and the test pit skip the id and add lab columns, and their
            // grain-size step reserves a lab number and inserts rakeisuus rows first. The order of
            // the helper calls only changes column order, since each helper appends fields and
            // values together.
            switch (meteringTable)
            {
                case ("PAINOMITTAUS"):
                    AddCommonMetering(ref aFields, ref aValues, parentRow, meteringRow, tableMap);
                    break;
                case ("SIIPIMITTAUS"):
                    AddCommonMetering(ref aFields, ref aValues, parentRow, meteringRow, tableMap);
                    break;
                case ("HEIJARIMITTAUS"):
                    AddCommonMetering(ref aFields, ref aValues, parentRow, meteringRow, tableMap);
                    break;
                case ("TARYMITTAUS"):
                    AddCommonMetering(ref aFields, ref aValues, parentRow, meteringRow, tableMap);
                    break;
				case ("CPTUMITTAUS"):
					AddCommonMetering(ref aFields, ref aValues, parentRow, meteringRow, tableMap);
					break;
                case ("PURHEIJARIMITTAUS"):
                    AddCommonMetering(ref aFields, ref aValues, parentRow, meteringRow, tableMap);
                    break;
                case ("PORAKONEMITTAUS"):
                    AddCommonMetering(ref aFields, ref aValues, parentRow, meteringRow, tableMap);
                    break;
                case ("PUTKIMITTAUS"):
                    AddCommonMetering(ref aFields, ref aValues, parentRow, meteringRow, tableMap);
                    break;
                case ("POHJAVESIMITTAUS"):
                    AddCommonMetering(ref aFields, ref aValues, parentRow, meteringRow, tableMap);
                    break;
                case ("ORSIVESIMITTAUS"):
                    AddCommonMetering(ref aFields, ref aValues, parentRow, meteringRow, tableMap);
                    break;
                case ("KOEKUOPPA_MITTAUS"):
					AddCommonMeteringWithOutId(ref aFields, ref aValues, parentRow, meteringRow, tableMap);
					AddLbMetering(ref aFields, ref aValues, meteringRow, ref ds);
					AddGrainityMetering(ref aFields, ref aValues, project, snr, meteringTable, meteringRow, ref ds, ref ols);
					// When SampleDepth has a value, the mapped-column step has already written
					// SYVYYS2, so this step fills syvyys2 from Depth only when SampleDepth is
					// missing.
					AddDepth2Metering(ref aFields, ref aValues, parentRow, meteringRow, tableMap);
					break;
				case ("KALLIONAYTEMITTAUS"):
					AddCommonMetering(ref aFields, ref aValues, parentRow, meteringRow, tableMap);
					break;
				case ("HAIRIINTYNYT_MITTAUS"):
					AddCommonMeteringWithOutId(ref aFields, ref aValues, parentRow, meteringRow, tableMap);
					AddGrainityMetering(ref aFields, ref aValues, project, snr, meteringTable, meteringRow, ref ds, ref ols);
					AddLbMetering(ref aFields, ref aValues, meteringRow, ref ds);
					break;
				case ("HAIRIINTYMATON_MITTAUS"):
					AddCommonMeteringWithOutId(ref aFields, ref aValues, parentRow, meteringRow, tableMap);
					AddGrainityMetering(ref aFields, ref aValues, project, snr, meteringTable, meteringRow, ref ds, ref ols);
					AddLbMetering(ref aFields, ref aValues, meteringRow, ref ds);
					break;
				case ("UNSUPPORTED"):
					return false;
				default:
					return false;
			}
			

            return MeteringInsertGeneralSolteVelDataBase(meteringTable, project, snr, aFields, aValues, ols);
        }

        /// <summary>
        /// Insert common metering
        /// </summary>
        /// <param name="meteringTable"></param>
        /// <param name="project"></param>
        /// <param name="snr"></param>
        /// <param name="additionalFields"></param>
        /// <param name="additionalValues"></param>
        /// <returns></returns>
        private bool MeteringInsertGeneralSolteVelDataBase(string meteringTable, string project, string snr, string additionalFields, string additionalValues, OracleLinkSingleTransactionObject ols)
        {
            // Produces insert into TABLE (projekti,snr + extra) values ('project',snr + extra). An
            // empty extra part gives a row with only project and site number.
            string meteringInsertString = "insert into " + meteringTable + " (";
            meteringInsertString = meteringInsertString + "projekti,snr";
            meteringInsertString = meteringInsertString + additionalFields;
            meteringInsertString = meteringInsertString + ") values (";
            meteringInsertString = meteringInsertString + "'" + SqlText(project) + "'," + snr;
            meteringInsertString = meteringInsertString + additionalValues;
            meteringInsertString = meteringInsertString + ")";

            return ols.ExecuteNonQuery(meteringInsertString);
        }


        /// <summary>
        /// Id first, then every mapped column of the metering row.
        /// </summary>
        private void AddCommonMetering(ref string aFields, ref string aValues, DataRow parentRow, DataRow meteringRow, StringPairMap spm)
        {
            AddId(ref aFields, ref aValues, parentRow);
            AddCommonMeteringWithOutId(ref aFields, ref aValues, parentRow, meteringRow, spm);
        }

        private void AddCommonMeteringWithOutId(ref string aFields, ref string aValues, DataRow parentRow, DataRow meteringRow, StringPairMap spm)
        {
            // Walks every column of the metering row and skips null or DBNull. Each remaining
            // column is looked up under (drilling type, column), and columns mapped to
            // UNSUPPORTED, such as RowId and VH, are left out.
            for (int i = 0; i < meteringRow.ItemArray.Length; i++)
            {
                string teklaColumn = meteringRow.Table.Columns[i].ColumnName;
                if ((meteringRow[i] != null) && !(meteringRow[i] is DBNull))
                {
                    StringPair sp = new StringPair(parentRow["DrillingType"].ToString(), teklaColumn);
                    string dest = spm[sp].field;
                    if (dest != "UNSUPPORTED")
                    {
                        // DateTime values are written unquoted, as NpConverter formats them. Every
                        // other value is converted and then wrapped in quotes, so a Depth of 3.2
                        // is sent as a quoted literal.
                        if (meteringRow.Table.Columns[i].DataType == typeof(DateTime))
                        {
                            aFields = aFields + "," + dest;
                            aValues = aValues + "," + NpConverter.ObjectToOracleString(meteringRow[i]);
                        }
                        else
                        {
                            aFields = aFields + "," + dest;
                            aValues = aValues + ",'" + NpConverter.ObjectToOracleString(meteringRow[i]) + "'";
                        }
                    }
                }
            }
        }
        private void AddDepth2Metering(ref string aFields, ref string aValues, DataRow parentRow, DataRow meteringRow, StringPairMap spm)
        {
            if (CheckColumnOk("SampleDepth", meteringRow))
                return;

            aFields = aFields + ",syvyys2";
            aValues = aValues + "," + NpConverter.ObjectToOracleString(meteringRow["Depth"]);
        }
    }
}

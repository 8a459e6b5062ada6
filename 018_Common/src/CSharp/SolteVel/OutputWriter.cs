/*
 * Turns soundings stored in an Oracle database into a line-based text export and deletes them
 * again. StartTransfer flattens the view rows given to the constructor into an OUTPUT1 table, with
 * one row per sounding type that the view marks as present. WriteOut reads those rows back; for
 * each one GetDataFromDatabase queries the sounding and metering tables and formats header records
 * (TY, KK, PK, TT, XY), one or more lines per metering row, and an end record. EraseOut and
 * EraseDataFromDatabase run delete statements, while SnrBasedSoundingsEraseList only builds them
 * for the caller. The parameterless constructor leaves the link and view rows null, so
 * StartTransfer and any call that reaches the database need the two-argument constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.OracleClient;
using System.Windows.Forms;

namespace Cyvovo.Beldalio.SolteVel.Common
{
    public class OutputWriter
    {
        /// <summary>
        /// Receives the zero-based index of the row just written and the total row count; returning
        /// true makes WriteOut stop and return null.
        /// </summary>
        public delegate bool WriteOutProgressEventHandler(int cur, int total);
        public event WriteOutProgressEventHandler WriteOutProgressEvent;

        /// <summary>
        /// Used for every select and delete that this class runs against the database.
        /// </summary>
        private OracleLink oracleLink;
        /// <summary>
        /// Source rows for StartTransfer. They need projekti, xkoord, ykoord, zkoord and snr
        /// columns, plus the columns named by each inspection type's type and tun1 fields.
        /// </summary>
        private DataTable viewRows;
        /// <summary>
        /// Read only in SnrBasedSoundingsEraseList, to turn a soundings table into a display name
        /// for the message text.
        /// </summary>
        private DataBaseStructure tables = DataBaseStructureDefinitions.GetSoundingTypeDefinition( );
        /// <summary>
        /// Replaced on every StartTransfer call, and that same instance is what StartTransfer
        /// returns.
        /// </summary>
        private DataSet SwDs = new DataSet();

        public OutputWriter(OracleLink oracleLink, DataTable viewRows)
        {
            this.oracleLink = oracleLink;
            this.viewRows = viewRows;
        }

        public OutputWriter()
        {
            
        }
        /// <summary>
        /// Schema that WriteOut and EraseOut read back with unboxing casts. SNR and Laji must stay
        /// Int32 and X, Y, Z must stay Double, otherwise the (int) and (double) casts there throw
        /// InvalidCastException.
        /// </summary>
        private DataSet CreateOutputDs()
        {
            DataSet ds = new DataSet();
            ds.Tables.Add("OUTPUT1");
            ds.Tables["OUTPUT1"].Columns.Add("Projekti", System.Type.GetType("System.String"));
            ds.Tables["OUTPUT1"].Columns.Add("SNR", System.Type.GetType("System.Int32"));
            ds.Tables["OUTPUT1"].Columns.Add("Laji", System.Type.GetType("System.Int32"));
            ds.Tables["OUTPUT1"].Columns.Add("Ptunnus", System.Type.GetType("System.String"));
            ds.Tables["OUTPUT1"].Columns.Add("X", System.Type.GetType("System.Double"));
            ds.Tables["OUTPUT1"].Columns.Add("Y", System.Type.GetType("System.Double"));
            ds.Tables["OUTPUT1"].Columns.Add("Z", System.Type.GetType("System.Double"));
            return ds;
        }
        /// <summary>
        /// Pairs the two arrays by index, so index 3 gives Code 1704 with Value "HE". The loop runs
        /// over the text array's length, so the number array must be at least as long or indexing
        /// throws.
        /// </summary>
        public static DataTable Create1700LookUpDt()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Code", System.Type.GetType("System.Int32"));
            dt.Columns.Add("Value", System.Type.GetType("System.String"));
            string[] L1700Lookup = new string[] { "TU", "TR", "PA", "HE", "SI", "PU", "KN", "KK", "HP", "CP", "PO", "NO", "NE", "VO", "VP" };
            int[] L1700NumbLookup = new int[] { 1700, 1701, 1702, 1704, 1705, 1706, 1707, 1708, 1709, 1710, 1711, 1715, 1716, 1718, 1719 };
            for (int i = 0; i < L1700Lookup.Length; i++)
            {
                DataRow dr = dt.NewRow();
                dr["Code"] = L1700NumbLookup[i];
                dr["Value"] = L1700Lookup[i];
                dt.Rows.Add(dr);
            }
            return dt;
        }
        /// <summary>
        /// For every view row and every inspection type whose column named by it.type is non-empty,
        /// adds one OUTPUT1 row. A view row with two present types therefore gives two output rows
        /// that share project, snr and coordinates but differ in Laji and Ptunnus.
        /// </summary>
        public DataSet StartTransfer(List<InspectionType> inspectionTypes)
        {
            // A fresh table on each call keeps rows from earlier transfers out of the result.
            SwDs = CreateOutputDs();
            foreach (DataRow dr in viewRows.Rows)
            {
                // A direct cast, so a DBNull project throws here; the numeric columns are parsed
                // from text in the current culture.
                string projekti = (string)dr["projekti"];
                double x = double.Parse(dr["xkoord"].ToString());
                double y = double.Parse(dr["ykoord"].ToString());
                double z = double.Parse(dr["zkoord"].ToString());
                int snr = int.Parse(dr["snr"].ToString());
                foreach(InspectionType it  in inspectionTypes)
                {
                    string ptun1 = dr[it.type].ToString();
                    // DBNull.ToString() returns an empty string, so a null type column is skipped
                    // just like an empty one.
                    if (ptun1 != "")
                    {
                        DataRow newRow = SwDs.Tables["OUTPUT1"].NewRow();
                        newRow["Projekti"] = projekti;
                        newRow["SNR"] = snr;
                        // The inspection type's sym1 must be integer text, otherwise int.Parse
                        // throws FormatException.
                        newRow["Laji"] = int.Parse(it.sym1);
                        newRow["X"] = x;
                        newRow["Y"] = y;
                        newRow["Z"] = z;
                        newRow["Ptunnus"] =  dr[it.tun1].ToString();
                        SwDs.Tables["OUTPUT1"].Rows.Add(newRow);
                    }
                }
            }
            return SwDs;
        }
        /// <summary>
        /// Builds the text output of all soundings listed in the given table
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>The output text, or null if the progress handler cancelled</returns>
        public string WriteOut(DataTable dt)
        {
            string sw = "";
            // Each row's text is collected first and joined only at the end, so a cancel from the
            // progress handler discards all rows already formatted.
            string[] outputStr = new string[dt.Rows.Count];
            // An empty table skips the loop and returns an empty string.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                string projekti = (string)dr["Projekti"];
                int snr = (int)dr["SNR"];
                double x = (double)dr["X"];
                double y = (double)dr["Y"];
                double z = (double)dr["Z"];
                string ptun = (string)dr["Ptunnus"];
                int laji = (int)dr["Laji"];
                // Each row causes its own database round trips inside GetDataFromDatabase.
                sw = GetDataFromDatabase(laji, projekti, snr, x, y, z, ptun);
                outputStr[i] = sw;
                // Fired after each row, so the last call passes Count - 1 and Count.
                if(WriteOutProgressEvent != null)
                    if (WriteOutProgressEvent(i, dt.Rows.Count))
                        return null;
            }
            StringBuilder sb = new StringBuilder();
            foreach (string s in outputStr)
            {
                // Null entries are skipped while joining, and the texts are concatenated in row
                // order with no separator between them.
                if (s != null)
                    sb.Append(s);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Overload chosen by parameter types; it writes the whole DataSet as XML to the given file
        /// path.
        /// </summary>
        public static void WriteOut(System.Data.DataSet ds,string outputXmlFileName)
        {
            ds.WriteXml(outputXmlFileName);
        }
        /// <summary>
        /// Deletes the stored data behind each OUTPUT1 row in order; the result of each delete is
        /// ignored and no progress event is fired.
        /// </summary>
        public void EraseOut(DataTable dt)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                string projekti = (string)dr["Projekti"];
                int snr = (int)dr["SNR"];
                string ptun = (string)dr["Ptunnus"];
                int laji = (int)dr["Laji"];
                EraseDataFromDatabase(laji, projekti, snr, ptun);
            }
        }
        #region help functions
        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL or DataTable filter
        /// literal, for example a'b becomes a''b; null gives an empty string.
        /// </summary>
        private static string Quote(string value)
        {
            if (value == null)
                return "";
            return value.Replace("'", "''");
        }
        /// <summary>
        /// Turns a comma decimal separator into a point, so 12,50 becomes 12.50 whatever the
        /// current culture is; any comma inside free text passed through here is changed as well.
        /// </summary>
        private string Fe(string str)
        {
            string ret = str.Replace(",", ".");
            return ret;
        }
        /// <summary>
        /// Fixed TT type record per symbol id; an id outside the switch returns an empty string, so
        /// no TT line is written.
        /// </summary>
        private string MakeTt(int SymbolId)
        {
            switch (SymbolId)
            {
                case 1700: return "TT  TU  -\r\n"; //TU 
                case 1701: return "TT  TR  -\r\n"; //TR Kairauskairaus   
                case 1702: return "TT  PA  -\r\n"; //PA Pohjatutkimuskairaus
                case 1704: return "TT  HE  -\r\n"; //HE Heijarointi
                case 1705: return "TT  SI  -\r\n"; //SI Siipikoe
                case 1706: return "TT  PU  -\r\n"; //PU Puristinkoe  
                case 1707: return "TT  KN  -\r\n"; //KN Kalliomaann‰yteporaus
                case 1708: return "TT  KK  -\r\n"; //KK Kalliomaann‰ytekairaus   
                case 1709: return "TT  HP  -\r\n"; //HP Haponkoe
                case 1710: return "TT  CU  -\r\n"; //CP Kivenpurennan kuormituskoe  
                case 1711: return "TT  PO  -\r\n"; //PO Paineluokitus
                case 1715: return "TT  NO  -\r\n"; //NO Kairaus (-80)
                case 1716: return "TT  NE  -\r\n"; //NE Kairaus (-80)
                case 1718: return "TT  VO  -\r\n"; //VO Otsakkeeton koputuskoe pohjaveden havainointiputkellla  
                case 1719: return "TT  VP  -\r\n"; //VP Koputuskoe pohjaveden havainointiputkella
            }
            return "";
        }
        /// <summary>
        /// An empty first field is written as "0", so Ty "" with Tn "X" gives "TY  0  X" followed
        /// by CRLF. A null Ty would throw on Length.
        /// </summary>
        private string MakeTy(string Ty, string Tn)
        {
            if (Ty.Length == 0)
                Ty = "0";
            return "TY  " + Ty + "  " + Tn + "\r\n";
        }
        /// <summary>
        /// The PK record is written only when a person is given.
        /// </summary>
        private string MakeHlo(string Hlo)
        {
            if (Hlo.Length > 0)
                return "PK  -  " + Hlo + "\r\n";

            return "";
        }
        /// <summary>
        /// Writes a TX record under the given key only when the text is non-empty.
        /// </summary>
        private string MakeTxRow(string Key, string Tx)
        {

            if (Tx.Length > 0)
                return "TX  " + Key + "  " + Tx + "\r\n";

            return "";
        }
        /// <summary>
        /// Coordinates are written with three decimals, so X = 1234.5 becomes 1234.500, then the
        /// inspection date and point id follow on the same line.
        /// </summary>
        private string MakeXy(Double X, Double Y, Double Z, string InspectionDate, string PointId)
        {
            return "XY  " + Fe(X.ToString("F3")) + " " + Fe(Y.ToString("F3")) + " " + Fe(Z.ToString("F3")) + " " +
                     InspectionDate + " " + PointId + "\r\n";
        }
        /// <summary>
        /// Two-digit day, two-digit month and four-digit year with no separators.
        /// </summary>
        private string MakeTime(DateTime date)
        {
            return date.ToString("ddMMyyyy");
        }
        /// <summary>
        /// Null, DBNull and empty text return the default; any other value goes through Int32.Parse
        /// of its text, so non-integer text throws FormatException.
        /// </summary>
        private int CheckIntAndConvert(object o, int defInt)
        {
            if (o == null || o.GetType() == typeof(System.DBNull))
                return defInt;
            else
            {
                string s = o.ToString();
                if (s.Length > 0)
                    return Int32.Parse(s);
                else
                    return defInt;
            }
        }
        /// <summary>
        /// Same rule as the integer variant, with Double.Parse in the current culture.
        /// </summary>
        private Double CheckDoubleAndConvert(object o, Double defDouble)
        {
            if (o == null || o.GetType() == typeof(System.DBNull))
                return defDouble;
            else
            {
                string s = o.ToString();
                if (s.Length > 0)
                    return Double.Parse(s);
                else
                    return defDouble;
            }
        }
        /// <summary>
        /// Empty text also yields the default, which lets callers use "" or a marker such as "-"
        /// for a missing value.
        /// </summary>
        private string CheckStringAndConvert(object o, string defString)
        {
            if (o == null || o.GetType() == typeof(System.DBNull))
                return defString;
            else
            {
                string s = o.ToString();
                if (s.Length > 0)
                    return s;
                else
                    return defString;
            }
        }
        /// <summary>
        /// The two arrays are parallel. A soil code is accepted as is, and a rock code is rewritten
        /// to the soil code at the same index, so "PO" becomes "Ap" and "VESI" becomes "Va".
        /// Matching is case-sensitive, so "LY" maps to "Ly" while "Ly" matches directly. An empty
        /// value counts as accepted.
        /// </summary>
        private bool CheckBeginStartType(ref string BeginStartType)
        {
            if (BeginStartType == "")
                return true;
            string[] gtkSoil = new string[] { "Sl", "Lk", "Ap", "Ly", "Va", "Va" };
            string[] gtkRock = new string[] { "PU", "0", "PO", "LY", "VE", "VESI" };

            foreach (string s in gtkSoil)
            {
                if (s == BeginStartType)
                {
                    return true;
                }
            }
            for (int i = 0; i < gtkRock.Length; i++)
            {
                if (gtkRock[i] == BeginStartType)
                {
                    BeginStartType = gtkSoil[i];
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same mapping as CheckBeginStartType, but an empty value returns false. Callers use this
        /// to decide whether a row opens an AL record, which an empty soil type never does.
        /// </summary>
        private bool CheckBeginStartType2(ref string BeginStartType)
        {
            if (BeginStartType == "")
                return false;
            string[] gtkSoil = new string[] { "Sl", "Lk", "Ap", "Ly", "Va", "Va" };
            string[] gtkRock = new string[] { "PU", "0", "PO", "LY", "VE", "VESI" };

            foreach (string s in gtkSoil)
            {
                if (s == BeginStartType)
                {
                    return true;
                }
            }
            for (int i = 0; i < gtkRock.Length; i++)
            {
                if (gtkRock[i] == BeginStartType)
                {
                    BeginStartType = gtkSoil[i];
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region MeteringRows
        /// <summary>
        /// A zero pipe value is written as a right-aligned "0" in six characters, and a non-zero
        /// one as two decimals padded to six, so 12.3 becomes " 12.30". Fe runs after padding, and
        /// swapping a comma for a point leaves the width unchanged.
        /// </summary>
        private string MakeMeteringRowWater(int SymbolId, DataRow drm, double pyk, double pak, double sop)
        {
            string sw = "";
            string comm = drm["kommentti"].ToString(); //Kommentti
            string sPYK = "0".PadLeft(6);
            string sPAK = "0".PadLeft(6);
            string sSOP = "0".PadLeft(6);
            if (pyk != 0)
                sPYK = Fe(pyk.ToString("F2").PadLeft(6));
            if (pak != 0)
                sPAK = Fe(pak.ToString("F2").PadLeft(6));
            if (sop != 0)
                sSOP = Fe(sop.ToString("F2").PadLeft(6));

            // Only ids 1718 and 1719 produce a measurement line; both need syvyys and a non-null
            // pvm, because the cast to DateTime throws on DBNull.
            switch (SymbolId)
            {
                case 1718: //1718  VO  OTSAKKEETON
                        double syvyys = double.Parse(drm["syvyys"].ToString());
                        string vPvm = MakeTime((System.DateTime)drm["pvm"]);
                        sw += "  " + Fe(syvyys.ToString("F2").PadLeft(7)) + "  " + vPvm + "  " + sPYK + " " + sPAK + " " + sSOP + "\r\n";
                        break;
                case 1719: //1719 VP
                        syvyys = double.Parse(drm["syvyys"].ToString());
                        vPvm = MakeTime((System.DateTime)drm["pvm"]);
                        sw += "  " + Fe(syvyys.ToString("F2").PadLeft(7)) + "  " + vPvm + "  " + sPYK + " " + sPAK + " " + sSOP + "\r\n";
                        break;
            }
            // The comment follows as its own HM record after the measurement line.
            if (comm != "")
                sw = sw + "HM  " + comm + "\r\n";
            return sw;
        }
        /// <summary>
        /// Writes one sample: a line with start depth, sample number, end depth and soil type, then
        /// LB laboratory records, then RK grain-size rows. The sounding row drt is read only for
        /// the 1708 data keys.
        /// </summary>
        private string MakeMeteringRowSampling(int SymbolId, DataRow drm, DataRow drt, string Project)
        {
            string sw = "";
            string comm = drm["kommentti"].ToString(); //Kommentti
            double syvyys = double.Parse(drm["syvyys"].ToString());
            // The end depth defaults to the start depth and is raised to it when smaller, so start
            // 2.0 with end 1.5 writes 2.00 for both.
            double syvyys2 = syvyys;
            string tmp = CheckStringAndConvert(drm["syvyys2"], "");
            if (tmp != "")
            {
                syvyys2 = double.Parse(tmp);
                if (syvyys2 < syvyys)
                    syvyys2 = syvyys;
            }
            // The laboratory code, defaulting to "QQQ", is the key that links this sample to its
            // rakeisuus rows below.
            string labor = CheckStringAndConvert(drm["labor"], "QQQ");
            int naytenr = CheckIntAndConvert(drm["naytenr"], 1);
            string maalaji = CheckStringAndConvert(drm["maalaji"], "");
            sw += "  " + Fe(syvyys.ToString("F2").PadLeft(7)) + "  " +
                naytenr.ToString().PadLeft(4) + "  " + Fe(syvyys2.ToString("F2").PadLeft(7)) + "  " +
                maalaji + "\r\n";
            string leikklujh = "leikklujh";
            //Laboratorio
            string huumuspitousl = CheckStringAndConvert(drm["humuspit"], "");
            if (huumuspitousl != "")
                sw += "LB  Hu  " + Fe(huumuspitousl) + "\r\n";
            string vesipitousl = CheckStringAndConvert(drm["vesipit"], "");
            if (vesipitousl != "")
                sw += "LB  w  " + Fe(vesipitousl) + "\r\n";
            string tilavyhPainoKg_M3 = CheckStringAndConvert(drm["tilavpainok"], "");
            if (tilavyhPainoKg_M3 != "")
                sw += "LB  VG  " + Fe(tilavyhPainoKg_M3) + "\r\n";
            string ominaispainoKg_M3 = CheckStringAndConvert(drm["ominaispaino"], "");
            if (ominaispainoKg_M3 != "")
                sw += "LB  Rs  " + Fe(ominaispainoKg_M3) + "\r\n";
            string hienousl = CheckStringAndConvert(drm["hienousl"], "");
            if (hienousl != "")
                sw += "LB  F   " + Fe(hienousl) + "\r\n";
            string juoksur = CheckStringAndConvert(drm["juoksur"], "");
            if (juoksur != "")
                sw += "LB  Wl  " + Fe(juoksur) + "\r\n";
            string kieritysr = CheckStringAndConvert(drm["kieritysr"], "");
            if (kieritysr != "")
                sw += "LB  Wp  " + Fe(kieritysr) + "\r\n";
            string vedenlap = CheckStringAndConvert(drm["vedenlap"], "");
            if (vedenlap != "")
                sw += "LB  k   " + Fe(vedenlap) + "\r\n";
            string sensit;
            // The sk, sp and St records are written only for symbol id 1716.
            if (SymbolId == 1716) //Ruotsalainen
            {
                string leikkluj = CheckStringAndConvert(drm["leikkluj"], "");
                if (leikkluj != "")
                    sw += "LB  sk  " + Fe(leikkluj) + "\r\n";
                leikklujh = CheckStringAndConvert(drm["leikklujh"], "");
                if (leikklujh != "")
                    sw += "LB  sp  " + Fe(leikklujh) + "\r\n";
                sensit = CheckStringAndConvert(drm["sensit"], "");
                if (sensit != "")
                    sw += "LB  St   " + Fe(sensit) + "\r\n";
            }
            string kantavuusl = CheckStringAndConvert(drm["kantavuusl"], "");
            if (kantavuusl != "")
                sw += "LB  kl  " + kantavuusl + "\r\n";
            string routivuus = CheckStringAndConvert(drm["routivuus"], "");
            if (routivuus != "")
                sw += "LB  RO  " + routivuus + "\r\n";
            // For i from 1 to 9, the key comes from column DATASi of the sounding row and the
            // value from DATAi of the metering row. A line is written whenever the key is set,
            // even with an empty value, so DATAS3 = "X" and an empty DATA3 give "LB  D3  X  ".
            if (SymbolId == 1708) // Kalliomaanaytekairaus (syv > 0.1m)
            {
                string dataKH = "DATA";
                string key = "DATAS";
                for (int i = 1; i < 10; i++)
                {
                    string dataKey = CheckStringAndConvert(drt[key + i], "");
                    if (dataKey != "")
                    {
                        string dataHV = CheckStringAndConvert(drm[dataKH + i], "");
                        sw += "LB  D" + i + "  " + dataKey + "  " + dataHV + "\r\n";
                    }
                }
            }
            // Runs one query per metering row, ordered by sieve size. A null result or an empty
            // table writes no RK lines.
            DataSet rakeisuusDs = oracleLink.Select("Select seulakoko, lapaisy from rakeisuus where projekti = '" + Quote(Project) + "' and labor = '" + Quote(labor) + "' order by seulakoko", "rakeisuus");
            if (rakeisuusDs != null && rakeisuusDs.Tables["rakeisuus"].Rows.Count > 0)
            {
                DataTable dt = rakeisuusDs.Tables["rakeisuus"];
                foreach(DataRow newdr in dt.Rows)
                {
                    // The -1 defaults make a row with a null sieve size or passing value get
                    // skipped; for example 0.063 and 45 give " 0.06300" and " 45.0".
                    double halk = CheckDoubleAndConvert(newdr["seulakoko"], -1);
                    if (halk >= 0)
                    {
                        double lapa = CheckDoubleAndConvert(newdr["lapaisy"], -1);
                        if (lapa >= 0)
                        {
                            sw += "RK  " + Fe(halk.ToString("F5").PadLeft(8)) + "  " + Fe(lapa.ToString("F1").PadLeft(5)) + "\r\n";
                        }
                    }
                }
            }
            return sw;
        }
        /// <summary>
        /// Relative depth falls back to z minus depth, so z = 100.0 and depth 2.5 give 97.50.
        /// Missing text columns are written as "-" and padded so that the columns line up.
        /// </summary>
        private string MakeMeteringRowInterpretation(int laji, DataRow drm, double z)
        {
            string sw = "";
            string comm = CheckStringAndConvert(drm["kommentti"], "");
            double syv = double.Parse(drm["syvyys"].ToString());
            double suhsyv = CheckDoubleAndConvert(drm["suht_syvyys"], z - syv);
            string maalaji = CheckStringAndConvert(drm["maalaji"], "-");
            string paramt = CheckStringAndConvert(drm["paramt"], "-");
            string litofasies = CheckStringAndConvert(drm["litofasies"], "-");
            string vedenjohtluokka = CheckStringAndConvert(drm["vedenjohtluokka"], "-");
            sw += "  " + Fe(suhsyv.ToString("F2").PadLeft(7)) + " " + Fe(syv.ToString("F2").PadLeft(7)) + 
                " " + maalaji.PadRight(12) + " " + paramt.PadRight(8) + 
                " " + vedenjohtluokka.PadRight(16) + " " + litofasies + "\r\n";
            if (comm != "")
                sw = sw + "HM  " + comm + "\r\n";
            return sw;
        }
        /// <summary>
        /// Formats one metering row for the given symbol id. GroundWaterLevel is passed by ref and
        /// RowNumber is 1-based, and both carry state across the rows of one sounding.
        /// </summary>
        private string MakeMeteringRow(int SymbolId, DataRow Drm, ref Double GroundWaterLevel, int RowNumber)
        {
            string sw = "";
            string comm = Drm["kommentti"].ToString();
            double syvyys = double.Parse(Drm["syvyys"].ToString());
            string maalaji;
            switch (SymbolId)
            {
                // Only on the first row, and only when the soil type is recognized, an AL record
                // is written with the possibly mapped code, for example "PO" written as "Ap". The
                // measurement line then takes its soil text from a comment after the "AL_" prefix,
                // or stays empty.
                case 1701: // Rotary
                    maalaji = CheckStringAndConvert(Drm["maalaji"], "");
                    if (RowNumber == 1 && CheckBeginStartType2(ref maalaji))
                    {
                        sw += "AL " + Fe(syvyys.ToString("F2").PadLeft(6)) + "  " + maalaji + "\r\n";
                        if (comm.StartsWith("AL_"))
                            maalaji = comm.Substring(3);
                        else
                            maalaji = "";
                    }
                    sw += "  " + Fe(syvyys.ToString("F2").PadLeft(7)) + "  " +
                        maalaji + "\r\n";
                    break;
                case 1702: // Cablepercussion
                    int kuorma = CheckIntAndConvert(Drm["kuorma"], 0);
                    int puolik = CheckIntAndConvert(Drm["puolik"], 0);
                    string maalaji702 = CheckStringAndConvert(Drm["maalaji"], "");

                    // Unlike the other ids, this check runs on every row. The short-circuit means
                    // that when kuorma is -6 the soil code has not been mapped yet, so
                    // CheckBeginStartType below maps it and clears an unknown code.
                    if (kuorma == -6 || CheckBeginStartType2(ref maalaji702))
                    {
                        kuorma = 0;
                        puolik = 0;
                        string maalajiAsStr = "";
                        if (!CheckBeginStartType(ref maalaji702))
                            maalaji702 = "";
                        sw += "AL " + Fe(syvyys.ToString("F2").PadLeft(6)) + "  " + maalaji702 + "\r\n";
                        if (comm.StartsWith("AL_"))
                            maalajiAsStr = comm.Substring(3);
                        sw += "  " + Fe(syvyys.ToString("F2").PadLeft(7)) + "  " +
                            kuorma.ToString().PadLeft(3) + "  " + puolik.ToString().PadLeft(4) + "  " +
                            maalajiAsStr + "\r\n";
                    }
                    else
                    {
                        // Any other negative load is written as load 0 with half-turns -5.
                        if (kuorma < 0)
                        {
                            kuorma = 0;
                            puolik = -5;
                        }
                        sw += "  " + Fe(syvyys.ToString("F2").PadLeft(7)) + "  " +
                            kuorma.ToString().PadLeft(3) + "  " + puolik.ToString().PadLeft(4) + "  " +
                            maalaji702 + "\r\n";
                    }
                    break;
                case 1704: // Hammering
                    int lyonti = CheckIntAndConvert(Drm["lyonti"], 0);
                    string maalaji704 = CheckStringAndConvert(Drm["maalaji"], "");
                    // Same rule as 1702, except that the AL record also carries the blow count,
                    // which is reset to 0.
                    if (lyonti == -6 || CheckBeginStartType2(ref maalaji704))
                    {
                        lyonti = 0;
                        string maalajiAsStr = "";
                        if (!CheckBeginStartType(ref maalaji704))
                            maalaji704 = "";
                        sw += "AL " + Fe(syvyys.ToString("F2").PadLeft(6)) + "  " + lyonti.ToString().PadLeft(3) + "  " + maalaji704 + "\r\n";
                        if (comm.StartsWith("AL_"))
                            maalajiAsStr = comm.Substring(3);
                        sw += "  " + Fe(syvyys.ToString("F2").PadLeft(7)) + "  " + lyonti.ToString().PadLeft(3) + "  " +
                            maalajiAsStr + "\r\n";
                    }
                    else
                        sw += "  " + Fe(syvyys.ToString("F2").PadLeft(7)) + "  " + lyonti.ToString().PadLeft(3) + "  " +
                            maalaji704 + "\r\n";
                    break;
                case 1705: // Field vane
                    // Five numeric columns, each defaulting to 0 and written with two decimals.
                    double leikkluj = CheckDoubleAndConvert(Drm["leikkluj"], 0);
                    double leikklujh = CheckDoubleAndConvert(Drm["leikklujh"], 0);
                    double sensit = CheckDoubleAndConvert(Drm["sensit"], 0);
                    double jaannosl = CheckDoubleAndConvert(Drm["jaannosl"], 0);
                    sw += "  " + Fe(syvyys.ToString("F2").PadLeft(7)) + " " +
                        Fe(leikkluj.ToString("F2").PadLeft(6)) + " " + Fe(leikklujh.ToString("F2").PadLeft(6)) + " " + Fe(sensit.ToString("F2").PadLeft(6)) + " " +
                        Fe(jaannosl.ToString("F2").PadLeft(6)) + "\r\n";
                    break;
                case 1706: // Puristinkoe
                    // The first-row AL handling repeats the 1701 rule.
                    int aika = CheckIntAndConvert(Drm["aika"], 0);
                    string maalaji706 = CheckStringAndConvert(Drm["maalaji"], "");
                    if (RowNumber == 1 && CheckBeginStartType2(ref maalaji706))
                    {
                        sw += "AL " + Fe(syvyys.ToString("F2").PadLeft(6)) + "  " + maalaji706 + "\r\n";
                        if (comm.StartsWith("AL_"))
                            maalaji706 = comm.Substring(3);
                        else
                            maalaji706 = "";
                    }
                    sw += "  " + Fe(syvyys.ToString("F2").PadLeft(7)) + "  " + aika.ToString().PadLeft(3) + "  " + maalaji706 + "\r\n";
                    break;
                case 1707: // KKMittakoe
                    // liusk and rikko are kept as text, defaulting to "0", and are padded without
                    // Fe.
                    string liusk = CheckStringAndConvert(Drm["liusk"], "0");
                    string rikko = CheckStringAndConvert(Drm["rikko"], "0");
                    double rakol = CheckDoubleAndConvert(Drm["rakol"], 0);
                    double vesimen = CheckDoubleAndConvert(Drm["vesimen"], 0);
                    int rqd = CheckIntAndConvert(Drm["rqd"], 0);
                    string maalaji707 = CheckStringAndConvert(Drm["maalaji"], "");
                    if (RowNumber == 1 && CheckBeginStartType2(ref maalaji707))
                    {
                        sw += "AL " + Fe(syvyys.ToString("F2").PadLeft(6)) + "  " + maalaji707 + "\r\n";
                        if (comm.StartsWith("AL_"))
                            maalaji707 = comm.Substring(3);
                        else
                            maalaji707 = "";
                    }
                    sw += " " + Fe(syvyys.ToString("F2").PadLeft(7)) + " " + liusk.PadLeft(3) + " " + rikko.PadLeft(8) + " " +
                        Fe(rakol.ToString("F2").PadLeft(8)) + " " + Fe(vesimen.ToString("F2").PadLeft(8)) + " " +
                        rqd.ToString().PadLeft(4) + "  " + maalaji707 + "\r\n";
                    break;
                case 1709: // Haponkoe
                    double puristusvoima = CheckDoubleAndConvert(Drm["puristusvoima"], 0);
                    double vaantomomentti = CheckDoubleAndConvert(Drm["vaantomomentti"], 0);
                    // The method code defaults to "P" when missing.
                    string ktapa = CheckStringAndConvert(Drm["ktapa"], "P");
                    string maalaji709 = CheckStringAndConvert(Drm["maalaji"], "");
                    if (RowNumber == 1 && CheckBeginStartType2(ref maalaji709))
                    {
                        sw += "AL " + Fe(syvyys.ToString("F2").PadLeft(6)) + "  " + maalaji709 + "\r\n";
                        if (comm.StartsWith("AL_"))
                            maalaji709 = comm.Substring(3);
                        else
                            maalaji709 = "";
                    }
                    sw += "  " + Fe(syvyys.ToString("F2").PadLeft(7)) + "  " + Fe(puristusvoima.ToString("F1").PadLeft(6)) + "  " + Fe(vaantomomentti.ToString("F1").PadLeft(6)) + "  " + ktapa +
                        "  " + maalaji709 + "\r\n";
                    break;
                case 1710: // Kivenpurennan kuormituskoe 
                    int kokvastus = CheckIntAndConvert(Drm["kokvastus"], 0);
                    int vaippavastus = CheckIntAndConvert(Drm["vaippavastus"], 0);
                    double karkivastus = CheckDoubleAndConvert(Drm["karkivastus"], 0);
                    int huokosp = CheckIntAndConvert(Drm["huokosp"], 0);
                    string maalaji710 = CheckStringAndConvert(Drm["maalaji"], "");
                    if (RowNumber == 1 && CheckBeginStartType2(ref maalaji710))
                    {
                        sw += "AL " + Fe(syvyys.ToString("F2").PadLeft(6)) + "  " + maalaji710 + "\r\n";
                        if (comm.StartsWith("AL_"))
                            maalaji710 = comm.Substring(3);
                        else
                            maalaji710 = "";
                    }
                    sw += "  " + Fe(syvyys.ToString("F2").PadLeft(7)) + " " + kokvastus.ToString().PadLeft(5) + " " +
                        vaippavastus.ToString().PadLeft(5) + " " + Fe(karkivastus.ToString("F2").PadLeft(6)) + " " + huokosp.ToString().PadLeft(5) +
                        "  " + maalaji710 + "\r\n";
                    break;
                case 1711: // PaineluokitusMittakoe
                    int paineaika = CheckIntAndConvert(Drm["aika"], 0);
                    // Plain ToString turns DBNull into "", so the result matches the other
                    // branches.
                    string maalaji711 = Drm["maalaji"].ToString();
                    if (RowNumber == 1 && CheckBeginStartType2(ref maalaji711))
                    {
                        sw += "AL " + Fe(syvyys.ToString("F2").PadLeft(6)) + "  " + maalaji711 + "\r\n";
                        if (comm.StartsWith("AL_"))
                            maalaji711 = comm.Substring(3);
                        else
                            maalaji711 = "";
                    }
                    sw += "  " + Fe(syvyys.ToString("F2").PadLeft(7)) + "  " + paineaika.ToString().PadLeft(3) +
                        "  " + maalaji711 + "\r\n";
                    break;
            }
            // The first row at or below the water depth, with 0.01 of tolerance, gets a VH record.
            // Setting the level to the sentinel then keeps any later row from writing VH again.
            if (GroundWaterLevel > -999 && syvyys >= (GroundWaterLevel - 0.01))
            {
                sw += "VH\r\n"; //GroundWater
                GroundWaterLevel = -999.9;
            }
            // A comment starting with "AL_" has already supplied soil text, so it is not repeated
            // as an HM record.
            if (comm != "" && !comm.StartsWith("AL_")) //HM = comment
                sw = sw + "HM  " + comm + "\r\n";
            return sw;
        }
        /// <summary>
        /// Values 5 and 6 both write KA. Any other value, including the default 0, writes "-1" with
        /// two trailing spaces and no code.
        /// </summary>
        private string MakeEndType(int EndType)
        {
            string sw = "-1  ";
            switch (EndType)
            {
                case 1: sw += "MS"; break;
                case 2: sw += "TM"; break;
                case 3: sw += "KI"; break;
                case 4: sw += "KL"; break;
                case 5: sw += "KA"; break;
                case 6: sw += "KA"; break;
                case 7: sw += "KN"; break;
            }
            return sw + "\r\n";
        }
        #endregion
        #region Database implementations
        /// <summary>
        /// Builds the delete statements but does not run them, and appends the display name of each
        /// present sounding type to Message. It uses the first view row matching project and snr.
        /// An empty table or no match returns an empty list and leaves Message unchanged.
        /// </summary>
        public List<string> SnrBasedSoundingsEraseList(string Project, int Snr, ref string Message, List<InspectionType> inspectionTypes,DataTable wsijaViewRows)
        {
            List<string> DeleteQueries = new List<string>();
            if (wsijaViewRows.Rows.Count < 1)
                return DeleteQueries;
            DataRow[] drArr = wsijaViewRows.Select("projekti='" + Quote(Project) + "' and snr=" + Snr.ToString());
            if (drArr.Length < 1)
                return DeleteQueries;
            DataRow dr = drArr[0];
            foreach(InspectionType it in inspectionTypes)
            {
                if (dr[it.type].ToString() != "")
                {
                    int sym1 = int.Parse(it.sym1);
                    Message = Message + "  " + tables.TableToName(Mining.SoundingsTable(sym1)) + "\n";
                    DeleteQueries= EraseCommands(sym1, Project, Snr, DeleteQueries);
                }
            }
            // "none" is appended only when no statement was produced.
            if (DeleteQueries.Count < 1)
                Message = Message + "  none\n";
            return DeleteQueries;
        }
        /// <summary>
        /// Deletes are scoped by project and snr only. Metering rows come before sounding rows, and
        /// for 1708, 1715 and 1716 the rakeisuus delete comes first, because its subquery reads
        /// labor codes from the metering table. An unknown id adds nothing.
        /// </summary>
        private List<string> EraseCommands(int SymbolId, string Project, int Snr, List<string> DeleteQueries)
        {
            string select = ""; string selectm = "";
            string STABLE = Mining.SoundingsTableNoUnknown(SymbolId);
            string METABLE = Mining.MeteringsTableNoUnknown(SymbolId);

            string checkStr = " where projekti='" + Quote(Project) + "' and snr=" + Snr.ToString();
            string seuCmd = "";
            switch (SymbolId)
            {
                case 1701: //Rotary
                case 1702: //CP
                case 1704: //Hammering
                case 1705: //Vane
                case 1706: //McTester
                case 1707: //KKMittakoe
                case 1709: // Haponkoe
                case 1710: //KKH_kuorma
                case 1711: //PaineluokitusMittakoe
                case 1718: // Potential free hammering
                case 1719: // Potential hammering
                    selectm = "Delete from " + METABLE + checkStr;
                    select = "Delete from " + STABLE + checkStr;
                    DeleteQueries.Add(selectm);
                    DeleteQueries.Add(select);
                    break;
                case 1708:
                case 1715:
                case 1716:
                    selectm = "Delete from " + METABLE + checkStr;
                    select = "Delete from " + STABLE + checkStr;
                    seuCmd = "Delete from rakeisuus where projekti = '" + Quote(Project) + "' and labor in (select labor from " + METABLE + checkStr + ")";
                    DeleteQueries.Add(seuCmd);
                    DeleteQueries.Add(selectm);
                    DeleteQueries.Add(select);
                    break;
            }
            return DeleteQueries;
        }

        /// <summary>
        /// Executes the statements at once through UpdateDataSet, passing empty query and
        /// table-name lists. The first group is scoped by point id as well; ids 1708, 1715 and 1716
        /// are scoped only by project and snr, so every point of that sounding goes. An id outside
        /// the switch deletes nothing.
        /// </summary>
        private bool EraseDataFromDatabase(int SymbolId, string Project, int Snr, string PointId)
        {
            string select = ""; string selectm = ""; List<string> getValues = new List<string>();
            List<string> getTableNames = new List<string>();
            List<string> DeleteQueries = new List<string>();
            string STABLE = Mining.SoundingsTableNoUnknown(SymbolId);
            string METABLE = Mining.MeteringsTableNoUnknown(SymbolId);

            string checkStr = " where projekti='" + Quote(Project) + "' and snr=" + Snr.ToString() + " and ptunnus='" + Quote(PointId) + "'";
            string seuCmd = "";
            switch (SymbolId)
            {
                case 1701: //Rotary
                case 1702: //CP
                case 1704: //Hammering
                case 1705: //Vane
                case 1706: //McTester
                case 1707: //KKMittakoe
                case 1709: // Haponkoe
                case 1710: //KKH_kuorma
                case 1711: //PaineluokitusMittakoe
                case 1718: // Potential basic free hammering
                case 1719: // Potential basic hammering
                    checkStr = " where projekti='" + Quote(Project) + "' and snr=" + Snr.ToString() + " and ptunnus='" + Quote(PointId) + "'";
                    selectm = "Delete from " + METABLE + checkStr;
                    select = "Delete from " + STABLE + checkStr;
                    getValues.Add(selectm);
                    getValues.Add(select);
                    oracleLink.UpdateDataSet(DeleteQueries, getValues, getTableNames);
                    break;
                case 1708:
                case 1715:
                case 1716:
                    checkStr = " where projekti='" + Quote(Project) + "' and snr=" + Snr.ToString();
                    selectm = "Delete from " + METABLE + checkStr;
                    select = "Delete from " + STABLE + checkStr;
                    seuCmd = "Delete from rakeisuus where projekti = '" + Quote(Project) + "' and labor in (select labor from " + METABLE + checkStr + ")";
                    getValues.Add(seuCmd);
                    getValues.Add(selectm);
                    getValues.Add(select);
                    oracleLink.UpdateDataSet(DeleteQueries, getValues, getTableNames);
                    break;
        		}
            return true;
        }
        /// <summary>
        /// Returns an empty string when the sounding has no row or no metering rows, and also for
        /// 1700. Otherwise the record layout depends on the group: sampling ids write TY without a
        /// work name, PK, TT, XY, samples and "-1". Water ids write TY with a work name, TT, XY,
        /// water rows and "-1". The rest write TY, KK for 1707 only, PK, TT, XY, metering rows and
        /// an end record.
        /// </summary>
        private string GetDataFromDatabase(int SymbolId, string Project, int Snr, Double X, Double Y, Double Z, string PointId)
        {
            StringBuilder sb = new StringBuilder();
            string sw = "";
            DataSet dset = new DataSet();
            List<string> getValues = new List<string>();
            List<string> getTableNames = new List<string>();
            string STABLE = Mining.SoundingsTableNoUnknown(SymbolId);
            string METABLE = Mining.MeteringsTableNoUnknown(SymbolId);

            string TABLETYONIMI = "tyonimi";
            string tyonimi_str = "";
            string checkStr = "";
            string select = "";
            string selectm = "";
            string getTyonimiStr = "Select tyonimi from vidtyonimi where ptunnus='" + Quote(PointId) + "' and lahdetyo = (select lahdetyo from " + STABLE + checkStr + ")";
            switch (SymbolId)
            {
                case 1708: //Diamond hole
                case 1715:
                case 1716:
                    checkStr = " where projekti ='" + Quote(Project) + "' and snr=" + Snr.ToString();
                    select = "Select * from " + STABLE + checkStr;
                    selectm = "Select * from " + METABLE + checkStr + " order by syvyys";
                    getValues.Add(select);
                    getTableNames.Add(STABLE);
                    getValues.Add(selectm);
                    getTableNames.Add(METABLE);
                    // Each result table is named after the matching entry in getTableNames, which
                    // is why the tables are looked up by STABLE and METABLE.
                    dset = oracleLink.SelectMany(getValues, getTableNames);
                    if (dset != null && dset.Tables[STABLE].Rows.Count < 1)
                        return "";
                    else if (dset.Tables[METABLE].Rows.Count < 1)
                        return "";
                    DataRow dr = dset.Tables[STABLE].Rows[0];
                    sw = MakeTy(dr["lahdetyo"].ToString(), "");
                    sb.Append(sw);
                    sw = MakeHlo(CheckStringAndConvert(dr["henkilo"], ""));
                    sb.Append(sw);
                    sw = MakeTt(SymbolId);
                    sb.Append(sw);
                    DateTime date;
                    // A missing inspection date is written as the current day.
                    if (dr["tutkpvm"].ToString() == "")
                        date = System.DateTime.Today;
                    else
                        date = (System.DateTime)dr["tutkpvm"];
                    sw = MakeXy(X, Y, Z, MakeTime(date), PointId);
                    sb.Append(sw);
                    if (dset.Tables[METABLE].Rows.Count > 0)
                    {
                        foreach (DataRow drm in dset.Tables[METABLE].Rows)
                        {
                            sw = MakeMeteringRowSampling(SymbolId, drm, dr, Project);
                            sb.Append(sw);
                        }
                        sw = "-1\r\n";
                        sb.Append(sw);
                    }
                    break;
                case 1718:
                case 1719:
                    checkStr = " where projekti='" + Quote(Project) + "' and snr=" + Snr.ToString() + " and ptunnus='" + Quote(PointId) + "'";
                    select = "Select * from " + STABLE + checkStr;
                    selectm = "Select * from " + METABLE + checkStr + " order by pvm";
                    getTyonimiStr = "Select tyonimi from vidtyonimi where ptunnus='" + Quote(PointId) + "' and lahdetyo = (select lahdetyo from " + STABLE + checkStr + ")";
                    getValues.Add(select);
                    getTableNames.Add(STABLE);
                    getValues.Add(selectm);
                    getTableNames.Add(METABLE);
                    getValues.Add(getTyonimiStr);
                    getTableNames.Add(TABLETYONIMI);
                    dset = oracleLink.SelectMany(getValues, getTableNames);
                    if (dset != null && dset.Tables[STABLE].Rows.Count < 1)
                        return "";
                    else if (dset.Tables[METABLE].Rows.Count < 1)
                        return "";
                    DataRow drt = dset.Tables[STABLE].Rows[0];
                    // The work name comes from the row of vidtyonimi that matches this point and
                    // this sounding's lahdetyo; it stays empty when there is no match.
                    if (dset.Tables[TABLETYONIMI].Rows.Count > 0)
                        tyonimi_str = dset.Tables["tyonimi"].Rows[0][TABLETYONIMI].ToString();
                    sw = MakeTy(drt["lahdetyo"].ToString(), tyonimi_str);
                    sb.Append(sw);
                    sw = MakeTt(SymbolId);
                    sb.Append(sw);
                    DateTime dateT;
                    if (drt["tutkpvm"].ToString() == "")
                        dateT = System.DateTime.Today;
                    else
                        dateT = (System.DateTime)drt["tutkpvm"];
                    sw = MakeXy(X, Y, Z, MakeTime(dateT), PointId);
                    sb.Append(sw);
                    if (dset.Tables[METABLE].Rows.Count > 0)
                    {
                        // The pipe heights come from the sounding row and are passed unchanged to
                        // every water reading.
                        double putkenylapkorko = CheckDoubleAndConvert(drt["putkenylapkorko"], 0);
                        double putkenalapkorko = CheckDoubleAndConvert(drt["putkenalapkorko"], 0);
                        double siivilaosanpit = CheckDoubleAndConvert(drt["siivilaosanpit"], 0);
                        foreach (DataRow drm in dset.Tables[METABLE].Rows)
                        {
                            sw = MakeMeteringRowWater(SymbolId, drm, putkenylapkorko, putkenalapkorko, siivilaosanpit);
                            sb.Append(sw);
                        }
                        sw = "-1\r\n";
                        sb.Append(sw);
                    }
                    break;
                case 1701: //Rotary
                case 1702: //CP
                case 1704: //Hammering
                case 1705: //Vane
                case 1706: //McTester
                case 1707: //KKMittakoe
                case 1709: // Haponkoe
                case 1710: //KKH_kuorma
                case 1711: //PaineluokitusMittakoe
                    checkStr = " where projekti='" + Quote(Project) + "' and snr=" + Snr.ToString() + " and ptunnus='" + Quote(PointId) + "'";
                    select = "Select * from " + STABLE + checkStr;
                    selectm = "Select * from " + METABLE + checkStr + " order by syvyys";
                    getTyonimiStr = "Select tyonimi from vidtyonimi where ptunnus='" + Quote(PointId) + "' and lahdetyo = (select lahdetyo from " + STABLE + checkStr + ")";

                    getValues.Add(select);
                    getTableNames.Add(STABLE);
                    getValues.Add(selectm);
                    getTableNames.Add(METABLE);
                    getValues.Add(getTyonimiStr);
                    getTableNames.Add(TABLETYONIMI);
                    dset = oracleLink.SelectMany(getValues, getTableNames);
                    if (dset != null && dset.Tables[STABLE].Rows.Count < 1)
                        return "";
                    else if (dset.Tables[METABLE].Rows.Count < 1)
                        return "";
                    DataRow drtt = dset.Tables[STABLE].Rows[0];
                    if (dset.Tables[TABLETYONIMI].Rows.Count > 0)
                        tyonimi_str = dset.Tables["tyonimi"].Rows[0][TABLETYONIMI].ToString();
                    sw = MakeTy(drtt["lahdetyo"].ToString(), tyonimi_str);
                    sb.Append(sw);
                    if (SymbolId == 1707) // KK
                    {
                        double karttasuunta = CheckDoubleAndConvert(drtt["karttasuunta"], 0);
                        double poraussuunta = CheckDoubleAndConvert(drtt["poraussuunta"], 0);
                        sw = "KK  " + Fe(karttasuunta.ToString("F2").PadLeft(6)) + " " + Fe(poraussuunta.ToString("F2").PadLeft(6)) + "\r\n";
                        sb.Append(sw);
                    }
                    sw = MakeHlo(CheckStringAndConvert(drtt["henkilo"], ""));
                    sb.Append(sw);
                    sw = MakeTt(SymbolId);
                    sb.Append(sw);
                    DateTime dateTT;
                    if (drtt["tutkpvm"].ToString() == "")
                        dateTT = System.DateTime.Today;
                    else
                        dateTT = (System.DateTime)drtt["tutkpvm"];
                    sw = MakeXy(X, Y, Z, MakeTime(dateTT), PointId);
                    sb.Append(sw);
                    // The stored level is converted to a depth below Z, so Z = 100.0 and a level
                    // of 97.5 give 2.5, and the first metering row with a depth of 2.49 or more
                    // gets VH. A missing value keeps the sentinel, and no VH record is written.
                    Double GroundWaterLevel = CheckDoubleAndConvert(drtt["pohjavpinta"], -999.9);
                    if (GroundWaterLevel > -999)
                        GroundWaterLevel = Z - GroundWaterLevel;
                    if (dset.Tables[METABLE].Rows.Count > 0)
                    {
                        // Starts at 1 because MakeMeteringRow gives the first row its AL handling.
                        int rowNumber = 1;
                        foreach (DataRow drm in dset.Tables[METABLE].Rows)
                        {
                            sw = MakeMeteringRow(SymbolId, drm, ref GroundWaterLevel, rowNumber);
                            sb.Append(sw);
                            rowNumber++;
                        }
                        // The end record comes after all metering rows; a missing end type becomes
                        // 0.
                        sw = MakeEndType(CheckIntAndConvert(drtt["paattymistapa"], 0));
                        sb.Append(sw);
                    }
                    break;
                case 1700:    //SAMPO probe
                    break;
            }
            return sb.ToString();
        }
        #endregion
    }
}

/*
 * Draws a utility network from an Oracle database into the active AutoCAD drawing and links the
 * drawn objects to each other through extended data. The network consists of equipment symbols,
 * pipe polylines between equipment positions, pipe and elevation markings, and event symbols.
 * DrawFromDatabase drives the run in a fixed order. It reads the cfg file first, then the
 * installation settings, whose lookup files supply the table and column names every SQL builder
 * needs, and only then opens the connection. It then reads equipment, connections and pipes in
 * batches of ids, and draws equipment before pipes and events so that those can refer to the
 * symbol ids already drawn. Rows travel as lists of strings indexed by their position in the
 * SELECT, and connection rows sit in sorted dictionaries so each pipe's vertices come out in
 * connection order. Configuration, messages, lookup tables and the connection are shared fields
 * that the later drawing steps read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Text;
using System.Threading;
using Microsoft.Win32;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;

using GARNOTRO.Base;
using AcApplication = Autodesk.AutoCAD.ApplicationServices.Application;
using Beldalio.Environment.Wrapper;
using AcAp = Autodesk.AutoCAD.ApplicationServices;

namespace NetworkMap
{
    /// <summary>
    /// Holds the state for one drawing run. The static cfg, root directory and database name are
    /// shared by all instances. The lookup tables and scales belong to the instance and are filled
    /// by ReadCfg and ReadInstallationSettings before any SQL is built.
    /// </summary>
    class MapDrawing
    {
        /// <summary>
        /// Raw cfg pairs: the key is the first space-separated token and the value is the rest of
        /// the line. ReadCfg clears and refills it, and the GetCfgValue overloads read it.
        /// </summary>
        static Dictionary<string, string> m_cfg = new Dictionary<string, string>();
        /// <summary>
        /// Overwritten from the registry by each ReadInstallationSettings. Once that method gets
        /// past its checks, the value ends in a directory separator, and message, table and symbol
        /// paths are built under it.
        /// </summary>
        static string m_rootDirectory = null;
        /// <summary>
        /// Taken from the registry only while still null, and the field is static. So the first
        /// value read stays in use for later instances as well.
        /// </summary>
        static string m_databaseName = null;
        /// <summary>
        /// Application names that DrawFromDatabase registers in the drawing before any extended
        /// data is written. m_regApph tags back-links and id boxes; m_regAppl tags equipment lists
        /// on pipes and elevation lists on equipment.
        /// </summary>
        static string m_regApph = "KR__APHA";
        static string m_regAppd = "KR__APDE";
        static string m_regAppl = "KR__APLI";
        static string m_regAppsd = "KR__APSD";
        /// <summary>
        /// Fixed en-US number format. ZoomToExtents uses it to parse the dot-decimal strings that
        /// DoSelect produces.
        /// </summary>
        private NumberFormatInfo m_nfi = new CultureInfo("en-US", false).NumberFormat;
        /// <summary>
        /// ConnectToDb asks it for a connection id and then for that id's connect string. A
        /// returned id of 0 is treated as no connection.
        /// </summary>
        private DB m_db = new DB();
        /// <summary>
        /// GetLayerDefaults uses its WcMatch to test layer names against the patterns read from the
        /// layer-default file.
        /// </summary>
        private VID m_vid = new VID();
        /// <summary>
        /// Opened by ConnectToDb and used by every DoSelect. DisconnectFromDb, called on the normal
        /// end and on the failure paths, closes it.
        /// </summary>
        private OracleConnection m_connection;
        /// <summary>
        /// When true, DoSelect prints each SQL statement to the command line before running it.
        /// </summary>
        private bool m_isDebug = false;
        /// <summary>
        /// Set from the seventh draw mode. When true, objects are still drawn but ConnectTo,
        /// ConnectIdBox, ConnectEquipmentSymbols and ConnectElevationMarking are not called, so no
        /// links are written.
        /// </summary>
        private bool m_isReadOnly = false;

        // Tables that must not be changed in non GARNOTRO/LVV drawing mode;
        private List<string> m_tableNames = new List<string>();
        /// <summary>
        /// Column names per table index, in the order they appear in the fld file. GetColumn reads
        /// them 1-based, so column 1 is element 0.
        /// </summary>
        private Dictionary<int, List<string>> m_columnNames = new Dictionary<int, List<string>>();

        // Symbol codes
        private Dictionary<string, string> m_symbolCodes = new Dictionary<string, string>();
        /// <summary>
        /// Reverse of m_symbolCodes. The key is the symbol's first letter, an underscore and the
        /// code, so a codes line "V5 123" gives key V_123 with value V5. FindSymbol resolves type
        /// codes through this table.
        /// </summary>
        private Dictionary<string, string> m_codeSymbols = new Dictionary<string, string>();

        // Drawing order codes to symbol paths
        private Dictionary<string, string> m_symbolPaths = new Dictionary<string, string>();

        // Layer names (from layernames.txt)
        private Dictionary<string, string> m_layerNames = new Dictionary<string, string>();

        // Material markings in pipe markings
        private Dictionary<string, string> m_materialMarkings = new Dictionary<string, string>();

        // Default layer names
        private Dictionary<string, List<string>> m_networkDefaults = new Dictionary<string, List<string>>();

        // Specific layer definitions
        private Dictionary<string, List<string>> m_layerDefaults = new Dictionary<string, List<string>>();

        // Already added layer ids
        private Dictionary<string, ObjectId> m_layerIds = new Dictionary<string, ObjectId>();

        // Config variables
        private string m_language = "fin";
        /// <summary>
        /// Set per call by DrawFromDatabase. It picks the c or l variant of the network-defaults
        /// file and, in DrawPipeMarking, scales marking text by 2 × m_scale.
        /// </summary>
        private bool m_isGARNOTRODraw = false;
        /// <summary>
        /// Ratio of the requested draw scale to m_scale: drawScale 0.5 with m_scale 0.25 gives 2.0.
        /// It keeps its last value when DrawFromDatabase gets a draw scale of 0.0001 or less.
        /// </summary>
        private double m_drawScale = 1.0;
        /// <summary>
        /// Overwritten by the cfg key scale. Sizes multiply it by m_drawScale, so for symbols
        /// m_scale cancels out: the insert scale equals the requested draw scale times m_symscale.
        /// </summary>
        private double m_scale = 0.25;
        /// <summary>
        /// These four are reset from the cfg keys sscale, lscale, vscale and jmscale at the end of
        /// ReadCfg. The defaults given there match the initial values here.
        /// </summary>
        private double m_symscale = 1.0;
        private double m_connElevScale = 0.5;
        private double m_arrowScale = 0.5;
        private double m_pipeTextScale = 0.5;
        /// <summary>
        /// Number format for elevation and cover values. The cfg key zres sets the decimals, so
        /// zres 3 gives F3 and 12.3456 prints as 12.346.
        /// </summary>
        private string m_zFormat = "F2";
        // dmode, dh, dl, dkork, lh
        private List<double> m_connElevSettings = new List<double>() { 30.0, 20.0, 2.5, 0.75, 0.75 };
        /// <summary>
        /// Style passed for elevation texts. While it is ObjectId.Null, DrawText falls back to the
        /// drawing's current text style.
        /// </summary>
        private ObjectId m_markingStyleId = ObjectId.Null;

        // Messages
        private Dictionary<int, string> m_messages = new Dictionary<int, string>();

        /// <summary>
        /// All state comes from the field initialisers and from the settings DrawFromDatabase reads
        /// at the start of each run.
        /// </summary>
        public MapDrawing()
        {
        }

        /// <summary>
        /// Asks the host application's file search, in the context of the active drawing, for the
        /// full path of a file. When the search throws, the result is an empty string, which
        /// callers test with Length == 0 or == "".
        /// </summary>
        private static string FindFile(string fileName)
        {
            Database db = AcApplication.DocumentManager.MdiActiveDocument.Database;
            string fullPath = "";
            try
            {
                fullPath = HostApplicationServices.Current.FindFile(fileName, db, FindFileHint.Default);
            }
            catch
            {
                fullPath = "";
            }

            return fullPath;
        }

        /// <summary>
        /// Loads the cfg pairs and applies the known keys to the scale, language, number format and
        /// elevation settings. Returns false when neither a cfg named after the drawing nor the
        /// shared kurecad.cfg is found; m_cfg is then empty and the other fields keep their earlier
        /// values.
        /// </summary>
        private bool ReadCfg()
        {
            m_cfg.Clear();
            Database db = AcApplication.DocumentManager.MdiActiveDocument.Database;
            string dwgName = AcApplication.DocumentManager.MdiActiveDocument.Name;
            // Drops the last four characters of the document name, its extension, so map.dwg looks
            // for map.cfg first.
            dwgName = dwgName.Substring(0, dwgName.Length - 4);

            string cfgFileName = FindFile(dwgName + ".cfg");
            if (cfgFileName.Length == 0)
            {
                // The shared cfg is used only when no cfg named after the drawing exists.
                cfgFileName = FindFile("kurecad.cfg");
            }

            if (cfgFileName.Length == 0)
            {
                return false;
            }

            List<string> lines = ReadFile(cfgFileName);
            foreach (string line in lines)
            {
                // The key is the text up to the first space and the value is everything after that
                // space, trimmed. So "scale 0.5" yields key scale and value 0.5.
                string key = line.Split(new char[] { ' ' })[0];
                string value = line.Substring(key.Length + 1).Trim();
                m_cfg[key] = value;

                if (key == "scale")
                {
                    // Parsed with any number style and Common.Nfi. On failure, TryParse writes 0
                    // into m_scale.
                    double.TryParse(value, NumberStyles.Any, Common.Nfi, out m_scale);
                }
                else if (key == "language")
                {
                    m_language = value;
                }
                else if (key == "zres")
                {
                    m_zFormat = "F" + value;
                }
                else if (key == "dlv")
                {
                    // The dlv numbers fill m_connElevSettings from index 0 in the order listed. A
                    // token that does not parse becomes 0.0 there.
                    int i = 0;
                    foreach (string str in StringToList(value))
                    {
                        m_connElevSettings[i] = ReadDbl(str, 0.0);
                        i++;
                    }
                }
            }

            // Read after the loop so the typed GetCfgValue overload can fall back to its default
            // when the key is absent or does not parse.
            m_symscale = GetCfgValue("sscale", 1.0);
            m_connElevScale = GetCfgValue("lscale", 0.5);
            m_arrowScale = GetCfgValue("vscale", 0.5);
            m_pipeTextScale = GetCfgValue("jmscale", 0.5);

            return true;
        }

        /// <summary>
        /// A flag counts as on only for the exact value 1; a missing key counts as off.
        /// </summary>
        private bool IsOnInCfg(string key)
        {
            return GetCfgValue(key, "0") == "1";
        }

        /// <summary>
        /// Returns the raw text or the default. The double, int and bool overloads below parse that
        /// text; double and int fall back to their default both when the key is missing and when
        /// parsing fails.
        /// </summary>
        private string GetCfgValue(string key, string defValue)
        {
            string valueStr = "";
            if (!m_cfg.TryGetValue(key, out valueStr))
            {
                return defValue;
            }

            return valueStr;
        }

        private double GetCfgValue(string key, double defValue)
        {
            string valueStr = "";
            if (!m_cfg.TryGetValue(key, out valueStr))
            {
                return defValue;
            }

            return ReadDbl(valueStr, defValue);
        }

        private int GetCfgValue(string key, int defValue)
        {
            string valueStr = "";
            if (!m_cfg.TryGetValue(key, out valueStr))
            {
                return defValue;
            }

            int result = 0;
            if (!int.TryParse(valueStr, out result))
            {
                return defValue;
            }

            return result;
        }

        /// <summary>
        /// Unlike the numeric overloads, a present key never falls back to the default: any value
        /// other than 1 yields false.
        /// </summary>
        private bool GetCfgValue(string key, bool defValue)
        {
            string valueStr = "";
            if (!m_cfg.TryGetValue(key, out valueStr))
            {
                return defValue;
            }

            return valueStr == "1";
        }

        /// <summary>
        /// Returns the space-separated tokens of a cfg value, or null when the key is absent.
        /// Callers must test for null before indexing.
        /// </summary>
        private string[] GetCfgValues(string key)
        {
            string valueStr = GetCfgValue(key, null);
            return StringToList(valueStr);
        }

        /// <summary>
        /// Empty tokens from repeated spaces are dropped, so "a  b" gives two items.
        /// </summary>
        private string[] StringToList(string value)
        {
            if (value == null)
            {
                return null;
            }

            char[] separator = { ' ' };
            return value.Split(separator, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Reads the database name and root directory from the registry, then loads the
        /// language-specific lookup files under base\kurecad\db: table and column names, symbol
        /// codes, layer names, network and layer defaults, messages and material markings. It
        /// depends on m_language from ReadCfg and on m_isGARNOTRODraw, so both must be set first.
        /// Returns false when the registry key or root directory is missing, or when no table or
        /// column names were read.
        /// </summary>
        private bool ReadInstallationSettings()
        {
            string path = NpEnviro.GetRegistryKey() + @"\FinnishValuePack";
            // Without this key no file path can be built, so the whole run fails.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(path);
            if (key == null)
            {
                return false;
            }

            object val = key.GetValue("DbConnectString");
            if (val != null && m_databaseName == null)
            {
                m_databaseName = val.ToString();
            }

            val = key.GetValue("RootDirectory");
            if (val != null)
            {
                m_rootDirectory = val.ToString();
            }

            if (string.IsNullOrEmpty(m_rootDirectory))
            {
                return false;
            }
            // The trailing separator lets FindBlock concatenate sub-paths directly to
            // m_rootDirectory.
            if (!m_rootDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                m_rootDirectory += Path.DirectorySeparatorChar;
            }

            string msgpath = Path.Combine(m_rootDirectory, "base", "kurecad", "db") + Path.DirectorySeparatorChar;

            // Row order, not the number in the row, decides the table index: GetTable(i) returns
            // the i-th name read. The list is not cleared, so a repeated read appends behind the
            // earlier names, and those stay the ones in use.
            foreach (string str in ReadFile(msgpath + "table" + m_language + ".txt"))
            {
                int ind = 0;
                string name = null;
                if (SplitRow(str, out ind, out name))
                {
                    m_tableNames.Add(name);
                }
            }

            // Consecutive rows with the same leading number form one table's column list. Rows "5
            // ID", "5 NAME", "6 X" give table 5 [ID, NAME] and table 6 [X]. A number that
            // reappears later replaces its earlier list.
            int prev = 0;
            List<string> tableColumns = new List<string>();
            foreach (string str in ReadFile(msgpath + "fld" + m_language + ".txt"))
            {
                int ind = 0;
                string name = null;
                if (SplitRow(str, out ind, out name))
                {
                    if (ind != prev && tableColumns.Count != 0)
                    {
                        m_columnNames[prev] = tableColumns;
                        tableColumns = new List<string>();
                    }

                    tableColumns.Add(name);
                    prev = ind;
                }
            }
            // Stores the list still open after the last row, because the loop stores a list only
            // when the number changes.
            if (tableColumns.Count != 0)
            {
                m_columnNames[prev] = tableColumns;
            }

            // No SQL can be built without these names, so the run stops here, before the remaining
            // files are read.
            if (m_tableNames.Count == 0 || m_columnNames.Count == 0)
            {
                return false;
            }

            // Symbol codes
            List<string> lines = ReadFile(msgpath + "codes" + m_language + ".txt");
            m_symbolCodes.Clear();
            m_codeSymbols.Clear();
            foreach (string line in lines)
            {
                // Each line is "symbol code". Both directions are stored, and the reverse key
                // joins the symbol's first letter and the code.
                string[] strs = line.Split(' ');
                m_symbolCodes[strs[0]] = strs[1];
                m_codeSymbols[strs[0].Substring(0, 1) + "_" + strs[1]] = strs[0];
            }

            // Layer names
            m_layerNames = ReadDictionary(msgpath + "layna" + m_language + ".txt");

            // Network layer defaults
            m_networkDefaults = ReadListDictionary(msgpath + "vlco" + (m_isGARNOTRODraw ? "c" : "l") + m_language + ".txt");

            // Layer defaults
            m_layerDefaults = ReadListDictionary(msgpath + "ladef" + m_language + ".txt");

            // Read messages
            m_messages.Clear();
            // Message lines are parsed by position. The number lies between the first character
            // and the character before the comma; the text starts two characters after the comma
            // and loses its last character. So a line "583","Reading" gives 583 → Reading. Lines
            // whose number does not parse are skipped.
            lines = ReadFile(Path.Combine(m_rootDirectory, "base", "kurecad", "kure" + m_language + ".msg"));
            foreach (string line in lines)
            {
                int pos = line.IndexOf(',');
                int num;
                if (int.TryParse(line.Substring(1, pos - 2), out num))
                {
                    string str = line.Substring(pos + 2);
                    m_messages[num] = str.Substring(0, str.Length - 1);
                }
            }

            // For language fin the file name has no language suffix; other languages append
            // theirs.
            m_materialMarkings = ReadDictionary(msgpath + "matmerk" + (m_language == "fin" ? "" : m_language) + ".txt");

            return true;
        }

        /// <summary>
        /// Accepts a row only when it has at least two space-separated tokens and the first one is
        /// an integer. Returns that integer and the second token; any further tokens are ignored.
        /// </summary>
        private bool SplitRow(string row, out int ind, out string str)
        {
            string[] strs;
            char[] separator = { ' ' };
            ind = 0;
            str = null;
            if (row.Trim().Length == 0)
            {
                return false;
            }

            strs = row.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            if (strs.Length < 2)
            {
                return false;
            }

            if (!int.TryParse(strs[0], out ind))
            {
                return false;
            }

            str = strs[1];
            return true;
        }

        /// <summary>
        /// Maps the first token of each line to the second, splitting on single spaces. A later
        /// duplicate key replaces the earlier value.
        /// </summary>
        private Dictionary<string, string> ReadDictionary(string fileName)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            string[] strs;
            foreach (string line in ReadFile(fileName))
            {
                strs = line.Split(' ');
                dict[strs[0]] = strs[1];
            }

            return dict;
        }

        /// <summary>
        /// Each line's first token is the key and all remaining tokens form the list. The split
        /// keeps empty entries, so a double space puts an empty string into the list. A later line
        /// with the same key replaces the earlier list.
        /// </summary>
        private Dictionary<string, List<string>> ReadListDictionary(string fileName)
        {
            Dictionary<string, List<string>> dict = new Dictionary<string, List<string>>();
            string[] strs;
            string key;
            List<string> list;
            foreach (string line in ReadFile(fileName))
            {
                strs = line.Split(' ');
                key = null;
                list = new List<string>();
                foreach (string str in strs)
                {
                    if (key == null)
                    {
                        key = str;
                    }
                    else
                    {
                        list.Add(str);
                    }
                }

                if (key != null)
                {
                    dict[key] = list;
                }
            }

            return dict;
        }

        /// <summary>
        /// Returns a file's lines read in the system default encoding, skipping empty lines and
        /// lines that start with ';'. If the file cannot be opened, the error is shown in a message
        /// box and an empty list is returned, so callers carry on with empty lookup data.
        /// </summary>
        private List<string> ReadFile(string fileName)
        {
            FileStream fs = null;
            try
            {
                fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error opening file " + fileName + ".");
                return new List<string>();
            }

            List<string> lines = new List<string>();
            StreamReader sr = new StreamReader(fs, Encoding.Default);
            string line = sr.ReadLine();
            while (line != null)
            {
                if (!(line.StartsWith(";") || line.Length < 1))
                {
                    lines.Add(line);
                }
                line = sr.ReadLine();
            }

            fs.Close();

            return lines;
        }

        private List<string> GetColumns(int tblIndex, int[] columnIndexes)
        {
            List<string> strs = new List<string>();
            foreach (int colInd in columnIndexes)
            {
                strs.Add(GetColumn(tblIndex, colInd));
            }

            return strs;
        }

        /// <summary>
        /// Builds the comma-separated column list of a SELECT, prefixing each name with an alias.
        /// Indexes 1 and 2 of a table with columns ID and NAME give "A.ID,A.NAME".
        /// </summary>
        private string GetColumnsString(int tblIndex, int[] columnIndexes, string columnPrefix)
        {
            string str = "";
            foreach (int colInd in columnIndexes)
            {
                if (str.Length != 0)
                {
                    str += ",";
                }
                str += columnPrefix + GetColumn(tblIndex, colInd);
            }

            return str;
        }

        /// <summary>
        /// Builds an SQL IN list of quoted literals, doubling single quotes inside values and
        /// writing null as an empty literal. ["a", "o'k"] gives ('a','o''k'). The Length != 1 test
        /// means something already follows the opening parenthesis, so a comma is needed.
        /// </summary>
        private string ListToSql(List<string> list)
        {
            string sql = "(";
            foreach (string str in list)
            {
                if (sql.Length != 1)
                {
                    sql += ",";
                }
                sql += "'" + (str ?? "").Replace("'", "''") + "'";
            }
            sql += ")";

            return sql;
        }

        /// <summary>
        /// Column indexes are 1-based. An index beyond the table's column count returns null, which
        /// ReadPipes relies on when it checks for column 48.
        /// </summary>
        private string GetColumn(int tblIndex, int columnIndex)
        {
            List<string> cols = m_columnNames[tblIndex];
            if (cols.Count < columnIndex)
            {
                return null;
            }

            return m_columnNames[tblIndex][columnIndex - 1];
        }

        /// <summary>
        /// Table indexes are 1-based positions in the table file.
        /// </summary>
        private string GetTable(int tblIndex)
        {
            return m_tableNames[tblIndex - 1];
        }

        private string CreateSqlSelect(string table, string columns, string where)
        {
            string sql = "SELECT " + columns + " FROM " + table;
            if (where == null)
            {
                return sql;
            }
            else
            {
                sql += " WHERE " + where;
                return sql;
            }
        }

        /// <summary>
        /// Splits ids into batches so that each quoted IN list stays within about maxPartSize
        /// characters. Every id is budgeted as the longest id plus three characters for its two
        /// quotes and comma. With ids of at most 10 characters and 1800, a batch holds 1800 / 13 =
        /// 138 ids, so 300 ids become batches of 138, 138 and 24.
        /// </summary>
        private List<List<string>> SplitList(List<string> list, int maxPartSize)
        {
            // Starting at 2 keeps the budget at least five characters per id, even when all ids
            // are shorter.
            int maxSize = 2;
            foreach (string str in list)
            {
                if (str.Length > maxSize)
                {
                    maxSize = str.Length;
                }
            }
            int partSize = maxPartSize / (maxSize + 3);
            List<List<string>> lists = new List<List<string>>(list.Count / partSize + 1);
            int i = 0;
            int max = list.Count;
            int j;
            List<string> part;
            while (i < max)
            {
                j = 0;
                part = new List<string>(maxPartSize);
                for (; j < partSize && i < max; i++, j++)
                {
                    part.Add(list[i]);
                }
                lists.Add(part);
            }

            return lists;
        }

        /// <summary>
        /// Takes the user name and optional password from the cfg key user ("name password"), gets
        /// a connect string through m_db, and opens m_connection. Returns false when no connection
        /// id is found, the open throws, or the state is not Open afterwards.
        /// </summary>
        private bool ConnectToDb()
        {
            string userName = "";
            string password = "";

            string[] usrPwd = GetCfgValues("user");
            if (usrPwd != null)
            {
                userName = usrPwd[0];
                if (usrPwd.Length > 1)
                {
                    password = usrPwd[1];
                }
            }

            int connectionId = m_db.getDbConnectionId(1, userName, m_databaseName, password);
            if (connectionId == 0)
            {
                return false;
            }
            string connectString = m_db.getDbConnInfo(connectionId).connectString;
            m_connection = new OracleConnection(connectString);
            try
            {
                m_connection.Open();
            }
            catch (Exception ex)
            {
                WriteLine(ex.Message);
                return false;
            }


            if (m_connection.State != ConnectionState.Open)
            {
                WriteLine("Connect to Oracle failed.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Closes the connection only when it exists and is open, so it can be called from any exit
        /// path, and more than once.
        /// </summary>
        private void DisconnectFromDb()
        {
            if (m_connection == null)
            {
                return;
            }
            if (m_connection.State == ConnectionState.Open)
            {
                m_connection.Close();
            }
        }

        /// <summary>
        /// Prints to the active document's command line, with a leading space and a trailing
        /// newline.
        /// </summary>
        public void WriteLine(string msg)
        {
            WriteText(" " + msg + "\n");
        }

        private void WriteText(string msg)
        {
            Editor ed = AcApplication.DocumentManager.MdiActiveDocument.Editor;
            ed.WriteMessage(msg);
        }

        /// <summary>
        /// Prints the text of a message number, or the placeholder GetMsg builds when the number is
        /// missing.
        /// </summary>
        private void WriteLine(int msgNum)
        {
            WriteLine(GetMsg(msgNum));
        }

        /// <summary>
        /// Runs a query and returns each row as a list of strings in SELECT order, with database
        /// nulls as null. Numbers come back dot-decimal and dates as the date only, so later code
        /// parses them with one fixed number format. When execution or reading fails, the error is
        /// printed and an empty list comes back, which callers treat like no rows.
        /// </summary>
        private List<List<string>> DoSelect(string sql)
        {
            if (m_isDebug)
            {
                WriteLine(sql);
            }
            OracleCommand cmd = new OracleCommand(sql, m_connection);
            OracleDataReader dr = null;
            try
            {
                dr = cmd.ExecuteReader();
            }
            catch (Exception ex)
            {
                WriteLine("Error in DoSelect :\n" + ex.ToString() + "\n" + sql);
            }
            finally
            {
                cmd.Dispose();
            }

            List<List<string>> rows = new List<List<string>>();
            try
            {
                while (dr.Read())
                {
                    int num = dr.FieldCount;
                    List<string> row = new List<string>(num);
                    for (int i = 0; i < num; i++)
                    {
                        string val = null;
                        object obj = dr.GetProviderSpecificValue(i);
                        string objType = obj.GetType().ToString();
                        if (objType.EndsWith("OracleNumber"))
                        {
                            OracleNumber number = (OracleNumber)obj;
                            if (!number.IsNull)
                            {
                                string str = number.ToString();
                                // Replacing commas makes the text dot-decimal even when the
                                // number's string form uses a comma.
                                val = str.Replace(",", ".");
                                int len = val.Length;
                                // Long fractions are cut to six decimals. 123.456789012345 has 13
                                // characters from the dot to the end, so it becomes 123.456789.
                                if (val.Length > 11 && val.Contains("."))
                                {
                                    int dotInd = val.IndexOf(".");
                                    if (len - dotInd > 11) // IEEE double precision?
                                    {
                                        val = val.Substring(0, dotInd + 1 + 6);
                                    }
                                }
                            }
                        }
                        else if (objType.EndsWith("OracleDateTime"))
                        {
                            OracleDateTime odt = (OracleDateTime)obj;
                            if (!odt.IsNull)
                            {
                                // Only year, month and day are kept; the time of day is dropped
                                // before formatting with Common.Dtfs.
                                DateTime dateTime = new DateTime(odt.Year, odt.Month, odt.Day);
                                val = dateTime.ToString(Common.Dtfs);
                            }
                        }
                        else if (obj.ToString() == "Null")
                        {
                            val = null;
                        }
                        else
                        {
                            val = obj.ToString();
                        }
                        row.Add(val);
                    }
                    rows.Add(row);
                }
            }
            catch (Exception ex)
            {
                WriteLine(ex.ToString());
                rows.Clear();
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                }
            }

            return rows;
        }

        /// <summary>
        /// Reads positions of one type for the equipment on the given pipes, then adds those of the
        /// individually listed equipment ids to the same dictionary. The dictionary is created only
        /// when the first row arrives. When nothing matches it stays null: DrawFromDatabase treats
        /// that as failure for the VP read, and for the optional reads the later ReadPt calls
        /// simply find no position.
        /// </summary>
        private void ReadEquipments(List<string> pipeIds, List<string> individualEqIds, string positionType, int[] columnIndexes, string extraColumns, ref Dictionary<string, List<string>> equipments)
        {
            ReadEquipments(pipeIds, true, positionType, columnIndexes, extraColumns, ref equipments);

            if (individualEqIds != null && individualEqIds.Count > 0)
            {
                ReadEquipments(individualEqIds, false, positionType, columnIndexes, extraColumns, ref equipments);
            }
        }

        /// <summary>
        /// Builds one SELECT over table 5 (alias A), whose rows start with id, Y, X and angle. It
        /// is optionally joined to table 11 (alias B) for the requested columns plus any extra
        /// column expression, filtered by position type, and run once per id batch. Pipe ids are
        /// turned into equipment ids through a subquery on table 6; plain equipment ids are used
        /// directly. Without ids, one unfiltered query reads every position of that type.
        /// </summary>
        private void ReadEquipments(List<string> ids, bool isPipeIds, string positionType, int[] columnIndexes, string extraColumns, ref Dictionary<string, List<string>> equipments)
        {
            List<List<string>> pipeIdParts = null;
            int partCount = 1;
            if (ids != null && ids.Count > 0)
            {
                pipeIdParts = SplitList(ids, 1800);
                partCount = pipeIdParts.Count;
            }

            string sql = "SELECT ";
            // NVL turns a missing angle into 0, so the fourth element is never null.
            sql += "A." + GetColumn(5, 2) + ",A.Y,A.X,NVL(A.A,0)";
            if (columnIndexes != null)
            {
                sql += "," + GetColumnsString(11, columnIndexes, "B.");
            }
            if (extraColumns != null)
            {
                sql += "," + extraColumns;
            }
            sql += " FROM " + GetTable(5) + " A";
            if (columnIndexes != null)
            {
                sql += ", " + GetTable(11) + " B";
            }

            // positionType is one of the codes DrawFromDatabase passes: VP, VT, VL or VM.
            sql += " WHERE A." + GetColumn(5, 1) + " = '" + positionType + "'";
            int i;
            string pipeSql;
            List<List<string>> rows;
            for (i = 0; i < partCount; i++)
            {
                pipeSql = sql; // Pipes
                if (pipeIdParts != null)
                {
                    pipeSql += " AND A." + GetColumn(5, 2) + " IN ";
                    if (isPipeIds)
                    {
                        pipeSql += "(SELECT " + GetColumn(6, 3) + " FROM " + GetTable(6) + " WHERE " + GetColumn(6, 1) + " IN " + ListToSql(pipeIdParts[i]) + ")";
                    }
                    else
                    {
                        pipeSql += ListToSql(pipeIdParts[i]);
                    }
                }
                if (columnIndexes != null)
                {
                    // The join to table 11 is added only when its columns are requested; it
                    // matches the equipment id of A with column 1 of B.
                    pipeSql += " AND A." + GetColumn(5, 2) + " = B." + GetColumn(11, 1);
                }

                rows = DoSelect(pipeSql);
                foreach (List<string> row in rows)
                {
                    // A row for an id already read overwrites the earlier row, so duplicates
                    // across batches or across the two calls leave one entry.
                    if (equipments == null) 
                    {
                        equipments = new Dictionary<string, List<string>>(rows.Count);
                    }
                    equipments[row[0]] = row;
                }
            }
        }

        /// <summary>
        /// Reads connection rows for the pipes, each joined to its equipment's VP position and
        /// ordered by pipe and by connection column 5. A row holds nine connection columns, then Y
        /// and X at indexes 9 and 10. Each row goes into two sorted dictionaries: one keyed pipe
        /// id, underscore, column 5 padded to four digits; the other keyed equipment id,
        /// underscore, pipe id.
        /// </summary>
        private void ReadConnections(List<string> pipeIds, SortedDictionary<string, List<string>> pipeConnections, SortedDictionary<string, List<string>> eqConnections)
        {
            List<List<string>> pipeIdParts = null;
            int partCount = 1;
            if (pipeIds != null && pipeIds.Count > 0)
            {
                pipeIdParts = SplitList(pipeIds, 1800);
                partCount = pipeIdParts.Count;
            }

            int[] columnIndexes = { 1, 2, 3, 5, 6, 7, 8, 9, 10 };
            if (IsOnInCfg("vstat"))
            {
                // With vstat on, the last requested column (array index 8) becomes column 12
                // instead of 10.
                columnIndexes.SetValue(12, 8);
            }
            string sql = "SELECT " + GetColumnsString(6, columnIndexes, "A.") + ",B.Y,B.X";
            // The outer join keeps connections whose equipment has no VP position. Their Y and X
            // are null, and DrawPipes skips them.
            sql += " FROM " + GetTable(6) + " A LEFT OUTER JOIN " + GetTable(5) + " B ON A." + GetColumn(6, 3) + "=B." + GetColumn(5, 2) + " AND B." + GetColumn(5, 1) + "='VP'";
            int i;
            string pipeSql;
            List<List<string>> rows;
            string pipeConnectionKey, eqConnKey;
            for (i = 0; i < partCount; i++)
            {
                pipeSql = sql;
                if (pipeIdParts != null)
                {
                    pipeSql += " WHERE A." + GetColumn(6, 1) + " IN " + ListToSql(pipeIdParts[i]);
                }
                pipeSql += " ORDER BY A." + GetColumn(6, 1) + ",A." + GetColumn(6, 5);
                rows = DoSelect(pipeSql);

                foreach (List<string> row in rows)
                {
                    // Padding makes text order follow numeric order in the sorted dictionary. Pipe
                    // 7 with values 2 and 10 gives keys 7_0002 and 7_0010, so 2 comes first;
                    // unpadded, 7_10 would sort before 7_2.
                    pipeConnectionKey = row[0] + "_" + row[3].PadLeft(4, '0');
                    pipeConnections[pipeConnectionKey] = row;
                    // Keyed by equipment first, so DrawEquipments can group each equipment's pipe
                    // connections by splitting at the underscore.
                    eqConnKey = row[2] + "_" + row[0];
                    eqConnections[eqConnKey] = row;
                }
            }
        }

        /// <summary>
        /// Reads pipe rows: thirteen columns of table 10 at indexes 0–12, an own-text column at 13,
        /// the cfg column dbpmcol at 14, and the JM position's Y, X and angle at 15–17. The
        /// own-text column is used only for lat and rus and only when column 48 exists; otherwise
        /// that slot and a missing dbpmcol are NULL. DrawPipeMarking reads its values by these
        /// indexes.
        /// </summary>
        private void ReadPipes(List<string> pipeIds, Dictionary<string, List<string>> pipes)
        {
            List<List<string>> pipeIdParts = null;
            int partCount = 1;
            // Only null means no filter here. DrawFromDatabase has already turned an empty list
            // into null.
            if (pipeIds != null)
            {
                pipeIdParts = SplitList(pipeIds, 1800);
                partCount = pipeIdParts.Count;
            }

            int[] columnIndexes = { 1, 2, 3, 5, 6, 7, 10, 11, 14, 37, 38, 39, 41 };
            string sql = "SELECT " + GetColumnsString(10, columnIndexes, "A.") + ",";
            string ownTextCol = GetColumn(10, 48);
            if (m_language == "lat" || m_language == "rus")
            {
                if (ownTextCol != null)
                {
                    sql += "A." + ownTextCol;
                }
                else
                {
                    sql += "NULL";
                }
            }
            else
            {
                sql += "NULL";
            }

            string marryCol = GetCfgValue("dbpmcol", null);
            // The dbpmcol value goes into the SQL as written, so it must be a column expression
            // valid for alias A or B.
            sql += "," + (marryCol == null ? "NULL" : marryCol) + ",B.Y,B.X,B.A";
            sql += " FROM " + GetTable(10) + " A LEFT OUTER JOIN " + GetTable(5) + " B ON A." + GetColumn(10, 1) + "=B." + GetColumn(5, 2) + " AND B." + GetColumn(5, 1) + "='JM'";
            int i;
            string pipeSql;
            List<List<string>> rows;
            for (i = 0; i < partCount; i++)
            {
                pipeSql = sql;
                if (pipeIdParts != null)
                {
                    pipeSql += " WHERE A." + GetColumn(10, 1) + " IN " + ListToSql(pipeIdParts[i]);
                }
                rows = DoSelect(pipeSql);

                foreach (List<string> row in rows)
                {
                    pipes[row[0]] = row;
                }
            }
        }

        /// <summary>
        /// Reads event rows (eight columns of table 12, id first) for every event whose keyCol
        /// matches one of the ids, adding them to a shared dictionary keyed by event id.
        /// DrawFromDatabase calls it three times, and later calls extend the dictionary and may
        /// overwrite earlier rows.
        /// </summary>
        private void ReadEvents(List<string> ids, string keyCol, Dictionary<string, List<string>> events)
        {
            List<List<string>> idParts = null;
            int partCount = 1;
            if (ids != null)
            {
                idParts = SplitList(ids, 1800);
                partCount = idParts.Count;
            }

            int[] columnIndexes = { 1, 2, 3, 5, 6, 27, 28, 29 };
            Dictionary<string, List<string>> pointIds = new Dictionary<string, List<string>>();

            string sql = "SELECT " + GetColumnsString(12, columnIndexes, "") + " FROM " + GetTable(12);
            for (int i = 0; i < partCount; i++)
            {
                string eventSql = sql;
                if (idParts != null)
                {
                    // The subquery selects event ids by keyCol; the outer query then fetches all
                    // rows with those ids.
                    eventSql += " WHERE " + GetColumn(12, 1) + " IN (SELECT " + GetColumn(12, 1) + " FROM " + GetTable(12) + " WHERE " + keyCol + " IN " + ListToSql(idParts[i]) + ")";
                }

                List<List<string>> rows = DoSelect(eventSql);
                foreach (List<string> row in rows)
                {
                    events[row[0]] = row;
                }
            }

        }

        /// <summary>
        /// Reads id, Y and X of one position type for the listed event ids into a dictionary keyed
        /// by id, the layout that ReadPt(id, dict) expects.
        /// </summary>
        private void ReadEventPositions(List<string> ids, string positionType, Dictionary<string, List<string>> events)
        {
            List<List<string>> idParts = null;
            int partCount = 1;
            if (ids != null)
            {
                idParts = SplitList(ids, 1800);
                partCount = idParts.Count;
            }

            Dictionary<string, List<string>> pointIds = new Dictionary<string, List<string>>();
            string sql = "SELECT " + GetColumn(5, 2) + ",Y,X FROM " + GetTable(5) + " WHERE " + GetColumn(5, 1) + " = '" + positionType + "'";

            for (int i = 0; i < partCount; i++)
            {
                string posSql = sql;
                if (idParts != null)
                {
                    posSql += " AND " + GetColumn(5, 2) + " IN " + ListToSql(idParts[i]);
                }

                List<List<string>> rows = DoSelect(posSql);
                foreach (List<string> row in rows)
                {
                    events[row[0]] = row;
                }
            }
        }

        /// <summary>
        /// Runs a whole drawing pass and returns false on a setup failure, a user break or a failed
        /// drawing step. drawModes needs at least seven entries, where "1" means on. Entries two to
        /// six switch equipment id boxes, elevation markings, events, pipe markings and equipment
        /// markings, and the seventh sets read-only. With fewer entries those flags stay off and
        /// read-only keeps its last value. A null or empty pipe list means the whole network.
        /// </summary>
        public bool DrawFromDatabase(List<string> pipeIds, List<string> individualEqIds, List<string> drawModes, bool isGARNOTRODraw, double drawScale)
        {
            m_isGARNOTRODraw = isGARNOTRODraw;
            bool drawEqIdBoxes = false;
            bool drawElevMarkings = false;
            bool drawEvents = false;
            bool drawPipeMarkings = false;
            bool drawEqMarkings = false;
            if (drawModes.Count > 6)
            {
                bool drawPipeIdBoxes = drawModes[0] == "1";
                drawEqIdBoxes = drawModes[1] == "1";
                drawElevMarkings = drawModes[2] == "1";
                drawEvents = drawModes[3] == "1";
                drawPipeMarkings = drawModes[4] == "1";
                drawEqMarkings = drawModes[5] == "1";
                m_isReadOnly = drawModes[6] == "1";
            }

            Document doc = AcApplication.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // ReadCfg must come first because m_language chooses the lookup files. A missing cfg
            // only prints a note, and the run continues.
            if (!ReadCfg())
            {
                ed.WriteMessage("\nUtility Network cfg-file not found.");
            }
            if (drawScale > 0.0001)
            {
                // m_scale comes from the cfg just read, so this division must follow ReadCfg.
                m_drawScale = drawScale / m_scale;
            }

            // This call also needs m_isGARNOTRODraw, set above, to pick the network-defaults file.
            if (!ReadInstallationSettings())
            {
                ed.WriteMessage("\nValue pack settings not found.");
                return false;
            }

            if (!ConnectToDb())
            {
                DisconnectFromDb();
                return false;
            }

            // An empty list becomes null, so the readers skip the IN filter and read the whole
            // network.
            if (pipeIds != null && pipeIds.Count == 0)
            {
                pipeIds = null;
            }
            if (pipeIds == null)
            {
                // The zoom runs only for a whole-network draw and covers the extent of all VP
                // positions.
                ZoomToExtents();
            }

            if (individualEqIds != null && individualEqIds.Count == 0)
            {
                individualEqIds = null;
            }

            Dictionary<string, List<string>> equipments = null;
            SortedDictionary<string, List<string>> pipeConnections = new SortedDictionary<string, List<string>>();
            SortedDictionary<string, List<string>> eqConnections = new SortedDictionary<string, List<string>>();
            Dictionary<string, List<string>> eqIdBoxes = null;
            Dictionary<string, List<string>> eqElevMarkings = null;
            Dictionary<string, List<string>> eqMarkings = null;
            WriteLine(583); // Reading equipments..
            // The application names must exist in the drawing before any entity receives extended
            // data under them.
            AddRegAppTableRecord(db, m_regAppd);
            AddRegAppTableRecord(db, m_regApph);
            AddRegAppTableRecord(db, m_regAppl);
            AddRegAppTableRecord(db, m_regAppsd);

            m_layerIds.Clear();
            // Layer usage display is switched off for the run. It is restored at every exit after
            // this point, through EndFailedDrawing or the normal end.
            int showLayerUsage = int.Parse(AcApplication.GetSystemVariable("SHOWLAYERUSAGE").ToString());
            if (showLayerUsage != 0)
            {
                AcApplication.SetSystemVariable("SHOWLAYERUSAGE", 0);
            }

            // Equipment columns of table 11. After the id, Y, X and angle they land at row indexes
            // 4–10, and the marking field follows at index 11, which DrawEquipments reads as the
            // last element.
            int[] eqColumnIndexes = { 2, 3, 5, 6, 10, 14, 26 };

            string markingFieldSql = null;
            // The cfg key nmarkfld replaces the marking text column; without it, column 1 of table
            // 11 is used.
            string markingField = GetCfgValue("nmarkfld", null);
            if (markingField == null)
            {
                markingFieldSql = "B." + GetColumn(11, 1);
            }
            else
            {
                markingFieldSql = markingField;
            }

            using (LongOperationManager lom = new LongOperationManager(GetMsg(8))) // Reading from database..
            {
                // Four ticks follow the reads; a false Tick ends the drawing.
                lom.SetTotalOperations(4);
                // A null result means no equipment at all, so nothing can be drawn.
                ReadEquipments(pipeIds, individualEqIds, "VP", eqColumnIndexes, markingFieldSql, ref equipments);
                if (IsInvalidResult(equipments))
                {
                    return EndFailedDrawing(showLayerUsage);
                }
                if (!lom.Tick())
                {
                    return EndFailedDrawing(showLayerUsage);
                }

                WriteLine(582); // Reading connections..
                ReadConnections(pipeIds, pipeConnections, eqConnections);
                if (!lom.Tick())
                {
                    return EndFailedDrawing(showLayerUsage);
                }

                WriteLine(584); // Reading elevation markings..
                // Id-box (VT), elevation (VL) and marking (VM) positions are read only when their
                // mode is on; otherwise those dictionaries stay null.
                if (drawEqIdBoxes)
                {
                    ReadEquipments(pipeIds, individualEqIds, "VT", null, null, ref eqIdBoxes);
                }
                if (!lom.Tick())
                {
                    return EndFailedDrawing(showLayerUsage);
                }
                if (drawElevMarkings)
                {
                    ReadEquipments(pipeIds, individualEqIds, "VL", null, null, ref eqElevMarkings);
                }
                if (!lom.Tick())
                {
                    return EndFailedDrawing(showLayerUsage);
                }
                if (drawEqMarkings)
                {
                    ReadEquipments(pipeIds, individualEqIds, "VM", null, null, ref eqMarkings);
                }

            }

            WriteLine(110); // Drawing equipment symbols..
            // Equipment is drawn before pipes because DrawPipes needs the symbol ids to link each
            // pipe to its equipment.
            Dictionary<string, ObjectId> drawnEquipments = DrawEquipments(equipments, eqConnections, eqElevMarkings, eqIdBoxes, eqMarkings, drawEqIdBoxes, drawEqMarkings);
            if (IsInvalidResult(drawnEquipments))
            {
                return EndFailedDrawing(showLayerUsage);
            }
            if (IsUserBreak())
            {
                return EndFailedDrawing(showLayerUsage);
            }

            WriteLine(586); // Reading pipes..
            Dictionary<string, List<string>> pipes = new Dictionary<string, List<string>>();
            ReadPipes(pipeIds, pipes);
            if (IsUserBreak())
            {
                return EndFailedDrawing(showLayerUsage);
            }

            bool hasFailed = false;
            WriteLine(109); // Drawing pipe lines..
            // A null result marks the run as failed but does not stop it. Events are then skipped,
            // and the normal end still restores settings.
            Dictionary<string, ObjectId> drawnPipes = DrawPipes(pipes, pipeConnections, drawnEquipments, drawPipeMarkings, drawEqIdBoxes);
            if (drawnPipes == null)
            {
                hasFailed = true;
            }
            if (IsUserBreak())
            {
                return EndFailedDrawing(showLayerUsage);
            }

            if (drawEvents && !hasFailed)
            {
                WriteLine(402); // Reading events..
                Dictionary<string, List<string>> events = new Dictionary<string, List<string>>();
                // Events are collected into one dictionary in three passes: those linked to the
                // pipes, those linked to drawn equipment, then those linked to the events found so
                // far.
                ReadEvents(pipeIds, "JACLINK", events);
                if (IsUserBreak())
                {
                    return EndFailedDrawing(showLayerUsage);
                }
                // Only equipment that was actually drawn serves as a link key.
                List<string> eqIds = new List<string>(drawnEquipments.Count);
                eqIds.AddRange(drawnEquipments.Keys);
                ReadEvents(eqIds, "VACLINK", events); // Equipments
                List<string> eventIds = new List<string>(events.Count);
                eventIds.AddRange(events.Keys);
                ReadEvents(eventIds, "TACLINK", events); // Investigations
                // The id list is rebuilt so the position reads also cover events found in the
                // third pass.
                eventIds.Clear();
                eventIds.AddRange(events.Keys);

                Dictionary<string, List<string>> tpMarkingPts = new Dictionary<string, List<string>>();
                Dictionary<string, List<string>> ttMarkingPts = new Dictionary<string, List<string>>();
                Dictionary<string, List<string>> t1MarkingPts = new Dictionary<string, List<string>>();
                Dictionary<string, List<string>> t2MarkingPts = new Dictionary<string, List<string>>();
                Dictionary<string, List<string>> t3MarkingPts = new Dictionary<string, List<string>>();
                // DrawEvents uses TP positions as event points and TT as symbol points. T1, T2 and
                // T3 are the start, end and reference points of investigation lines.
                ReadEventPositions(eventIds, "TP", tpMarkingPts);
                ReadEventPositions(eventIds, "TT", ttMarkingPts);
                ReadEventPositions(eventIds, "T1", t1MarkingPts);
                ReadEventPositions(eventIds, "T2", t2MarkingPts);
                ReadEventPositions(eventIds, "T3", t3MarkingPts);

                hasFailed = !DrawEvents(events, tpMarkingPts, ttMarkingPts, drawnPipes, t1MarkingPts, t2MarkingPts, t3MarkingPts);
            }

            // Normal end: layer usage is restored and the connection closed, whether or not a
            // drawing step failed.
            AcApplication.SetSystemVariable("SHOWLAYERUSAGE", showLayerUsage);
            DisconnectFromDb();

            return !hasFailed;
        }

        // An interrupted drawing ends as a finished one: the layer usage display set back and the connection closed.
        private bool EndFailedDrawing(int showLayerUsage)
        {
            AcApplication.SetSystemVariable("SHOWLAYERUSAGE", showLayerUsage);
            DisconnectFromDb();
            return false;
        }

        /// <summary>
        /// Draws each event as a symbol at its reference point, with a line from the event point to
        /// the symbol. Investigations along a pipe also get a line following the pipe at the
        /// measured offset, and the event point is that line's start. Events that are not
        /// connected, or lack a network, a point or a symbol, are skipped. Returns false only when
        /// the progress dialog reports a cancel.
        /// </summary>
        private bool DrawEvents(Dictionary<string, List<string>> events, Dictionary<string, List<string>> eventPts, Dictionary<string, List<string>> eventRefPts, Dictionary<string, ObjectId> drawnPipes, Dictionary<string, List<string>> investigationStartPts, Dictionary<string, List<string>> investigationEndPts, Dictionary<string, List<string>> investigationRefPts)
        {
            if (events == null)
            {
                return true;
            }
            if (eventRefPts == null)
            {
                return true;
            }
            Document doc = AcApplication.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            string[] altMarkingPos = GetCfgValues("nmark");
            if (altMarkingPos != null)
            {
                if (altMarkingPos.Length < 3)
                {
                    altMarkingPos = null;
                }
            }

            // One tick per event; a cancel returns false, which DrawFromDatabase counts as a
            // failed run.
            using (LongOperationManager lom = new LongOperationManager(GetMsg(587))) // Drawing events..
            {
                lom.SetTotalOperations(events.Count);
                int counter = 0;
                foreach (KeyValuePair<string, List<string>> eventPair in events)
                {
                    counter++;
                    if (!lom.Tick())
                    {
                        return false;
                    }

                    string key = eventPair.Key;
                    List<string> row = eventPair.Value;
                    string link = row[2];
                    if (GetMsg(176) == link) // Not connected event
                    {
                        continue;
                    }
                    string network = row[1];
                    if (network == "")
                    {
                        WriteLine("No network for event " + key);
                        continue;
                    }

                    // The link's first letter is the link kind and the rest should be a number. A
                    // link such as T12 stays T; one whose tail is not a number is treated as J.
                    string lineType = link.Substring(0, 1);
                    int eventProtId;
                    if (!int.TryParse(link.Substring(1), out eventProtId))
                    {
                        lineType = "J";
                    }

                    Point2d pt = new Point2d();
                    bool result = false;
                    List<Point2d> investigationLine = null;

                    string investigationSpec = row[4];

                    // Layer type 10 is kept for link kinds other than J and T, and for T links
                    // with a specification. Those are redrawn as J links using the specification
                    // text.
                    string symLinkType = "10";

                    if (lineType == "J")
                    {
                        symLinkType = "4";
                    }
                    else if (lineType == "T")
                    {
                        // A T link without a specification is an investigation. With start, end
                        // and reference points and a pipe drawn in this run, the line follows that
                        // pipe; otherwise the start point alone becomes the event point.
                        if (string.IsNullOrEmpty(investigationSpec))
                        {
                            symLinkType = "3";
                            Point2d investigationStartPt = new Point2d();
                            Point2d investigationEndPt = new Point2d();
                            Point2d investigationRefPt = new Point2d();
                            bool hasStart = ReadPt(key, investigationStartPts, out investigationStartPt);
                            bool hasEnd = ReadPt(key, investigationEndPts, out investigationEndPt);
                            bool hasRef = ReadPt(key, investigationRefPts, out investigationRefPt);
                            string pipeId = row[5];
                            string eventExt = row[6];
                            // pipeId comes from event column 27, and only pipes drawn in this run
                            // can carry the line.
                            if (hasStart && hasEnd && hasRef && !string.IsNullOrEmpty(pipeId) && drawnPipes.ContainsKey(pipeId))
                            {
                                investigationLine = GetInvestigationLinePts(db, drawnPipes[pipeId], investigationStartPt, investigationEndPt, investigationRefPt);
                                if (investigationLine != null && investigationLine.Count > 1)
                                {
                                    pt = investigationLine[0];
                                    result = true;
                                }
                            }
                            else
                            {
                                if (hasStart)
                                {
                                    pt = investigationStartPt;
                                    result = true;
                                }
                                else
                                {
                                    WriteLine("Unrecognized investigation " + key + ", type=" + link + ", spec=" + investigationSpec);
                                }
                            }
                        }
                        else
                        {
                            lineType = "J";
                            link = investigationSpec;
                        }
                    }

                    // Falls back to the TP point when no investigation line supplied one.
                    if (!result)
                    {
                        if (!ReadPt(key, eventPts, out pt))
                        {
                            WriteLine("No position for event " + key);
                            continue;
                        }
                    }

                    // The lookup key is the link kind, an underscore and the full link text,
                    // resolved through m_codeSymbols.
                    string symName = FindSymbol(lineType + "_" + link);
                    if (symName == null)
                    {
                        continue;
                    }

                    // m_scale times m_drawScale sets the default offset. With 0.25 and 1, a
                    // missing symbol point lies 2.5 units right of and 2.5 above the event point.
                    double symRotation = m_scale * m_drawScale;
                    Point2d refPt = new Point2d();
                    if (!ReadPt(key, eventRefPts, out refPt))
                    {
                        refPt = pt + new Vector2d(10.0 * symRotation, 10.0 * symRotation);
                        WriteLine("Event " + key + " symbol position not found, using default position.");
                    }

                    // The side column is compared with messages 217 and 218. A match colours the
                    // symbol and its link line with ACI 2 or 3; otherwise they stay ByLayer (256).
                    string position = row[3]; // Left or right of the line
                    int lineColorIndex = 256;
                    if (GetMsg(217) == position)
                    {
                        lineColorIndex = 2;
                    }
                    else if (GetMsg(218) == position)
                    {
                        lineColorIndex = 3;
                    }

                    ObjectId layerId = CreateLayer(db, network, symLinkType);
                    ObjectId eventSymbolId = InsertSymbol(db, symName, refPt, network, symLinkType, 0.0, lineColorIndex);
                    if (eventSymbolId.IsNull)
                    {
                        WriteLine("Failed inserting event symbol " + symName + " for event " + key);
                        continue;
                    }

                    List<ObjectId> lineIds = new List<ObjectId>();

                    // DrawPolyline returns Null for a null list, so this adds nothing for events
                    // without an investigation line.
                    ObjectId lineId = DrawPolyline(db, layerId, investigationLine); // Investigation only
                    if (!lineId.IsNull)
                    {
                        lineIds.Add(lineId);
                        if (!m_isReadOnly)
                        {
                            ConnectTo(db, eventSymbolId, lineId);
                        }
                    }

                    List<Point2d> vertices = new List<Point2d>(2);

                    vertices.Add(pt);
                    vertices.Add(refPt);

                    // The link line always runs from the event point to the symbol point, in the
                    // side colour.
                    ObjectId symLinkId = DrawPolyline(db, layerId, vertices, lineColorIndex);
                    lineIds.Add(symLinkId);

                    if (!m_isReadOnly)
                    {
                        ConnectTo(db, eventSymbolId, symLinkId);
                    }

                    // Reversed so the link line comes before the investigation line in the event's
                    // id box.
                    lineIds.Reverse();
                    if (!m_isReadOnly)
                    {
                        // The event's id box lists the link line and, for investigations, the
                        // investigation line.
                        ConnectIdBox(db, eventSymbolId, key, lineIds);
                    }
                }
            }

            return true;
        }

        // Returns a polyline 2d starting from pt1 and and ending at pt2, on the line of given pipe object id.
        private List<Point2d> GetInvestigationLinePts(Database db, ObjectId pipeObjId, Point2d pt1, Point2d pt2, Point2d pt3)
        {
            List<Point2d> pts = new List<Point2d>();

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                Polyline pipeLine = tr.GetObject(pipeObjId, OpenMode.ForRead) as Polyline;
                if (null != pipeLine)
                {
                    // pt3 decides side and distance: its distance to the nearest pipe point is the
                    // offset, and FindOffset chooses the offset curve lying nearest to pt3.
                    Point3d investPipePt = new Point3d(pt3.X, pt3.Y, 0.0);
                    // Start and end are projected onto the pipe, extended if needed, and later
                    // onto the offset curve.
                    Point3d start = pipeLine.GetClosestPointTo(new Point3d(pt1.X, pt1.Y, 0.0), true);
                    Point3d end = pipeLine.GetClosestPointTo(new Point3d(pt2.X, pt2.Y, 0.0), true);
                    Point3d pipePtInOffset = pipeLine.GetClosestPointTo(investPipePt, true);
                    double offsetDist = pt3.GetDistanceTo(new Point2d(pipePtInOffset.X, pipePtInOffset.Y));
                    Polyline offset = FindOffset(pipeLine, offsetDist, investPipePt);
                    if (null == offset)
                    {
                        offset = FindOffset(pipeLine, -offsetDist, investPipePt);
                    }
                    if (null != offset)
                    {
                        Point3d offsetStart = offset.GetClosestPointTo(start, true);
                        Point3d endPt = offset.GetClosestPointTo(end, true);
                        double firstPar = offset.GetParameterAtPoint(offsetStart);
                        double secondPar = offset.GetParameterAtPoint(endPt);
                        bool hasReversed = false;
                        // The vertex loop needs parameters rising from start to end. The swap is
                        // undone by reversing the list at the end, so the result still runs from
                        // pt1 towards pt2.
                        if (firstPar > secondPar)
                        {
                            hasReversed = true;
                            Point3d tmpPt = offsetStart;
                            offsetStart = endPt;
                            endPt = tmpPt;
                            double tmp = firstPar;
                            firstPar = secondPar;
                            secondPar = tmp;
                        }

                        pts.Add(new Point2d(offsetStart.X, offsetStart.Y));

                        int verts = offset.NumberOfVertices;
                        // Only interior vertices of the offset are tested, and those with
                        // parameters between the two ends are kept in order. With vertices at
                        // parameters 0 to 3 and ends at 0.5 and 2.4, the result is start, vertex
                        // 1, vertex 2, end.
                        for (int i = 1; i < verts - 1; i++)
                        {
                            Point3d p = offset.GetPoint3dAt(i);
                            double par = offset.GetParameterAtPoint(p);
                            if (par < firstPar)
                            {
                                continue;
                            }
                            if (par > secondPar)
                            {
                                break;
                            }

                            pts.Add(new Point2d(p.X, p.Y));
                        }
                        // The offset curve was never added to the database, so it is disposed once
                        // its points are copied.
                        offset.Dispose();

                        pts.Add(new Point2d(endPt.X, endPt.Y));
                        if (hasReversed)
                        {
                            pts.Reverse();
                        }
                    }
                    else
                    {
                        WriteLine("Failed offsetting pipe to create investigation line.");
                        pts = null;
                    }
                }
                else
                {
                    WriteLine("Pipe line not found for investigation.");
                    pts = null;
                }

                // Committed although nothing was written. A null result comes back when the pipe
                // is not a polyline or no offset was found.
                tr.Commit();
            }

            return pts;
        }

        /// <summary>
        /// Makes offset curves on both sides at the given distance, keeps the polyline whose
        /// closest point is nearest to pt, and disposes the other curves. Returns null when no
        /// offset curve is a polyline.
        /// </summary>
        private Polyline FindOffset(Polyline pline, double offsetDist, Point3d pt)
        {
            SortedList<double, Polyline> offsetDistances = new SortedList<double, Polyline>();
            DBObjectCollection offsetCrvs = pline.GetOffsetCurves(offsetDist);
            DBObjectCollection offsetCrvs2 = pline.GetOffsetCurves(-offsetDist);
            foreach (DBObject offsetCrv in offsetCrvs2)
            {
                offsetCrvs.Add(offsetCrv);
            }
            foreach (DBObject dbObj in offsetCrvs)
            {
                if (dbObj is Polyline)
                {
                    Polyline pl = dbObj as Polyline;
                    Point3d pipePtInOffset = pl.GetClosestPointTo(pt, true);
                    offsetDistances[pipePtInOffset.DistanceTo(pt)] = pl;
                }
                else
                {
                    dbObj.Dispose();
                }
            }

            Polyline firstPoly = null;
            bool doesNotNeedClear = true;
            foreach (Polyline pl in offsetDistances.Values)
            {
                if (doesNotNeedClear)
                {
                    firstPoly = pl;
                }
                else
                {
                    pl.Dispose();
                }
                doesNotNeedClear = false;
            }

            return firstPoly;
        }

        /// <summary>
        /// Polls the host for a user break after a zero-length wait on the current thread. On a
        /// break the connection is closed here; callers still go through EndFailedDrawing to
        /// restore settings.
        /// </summary>
        private bool IsUserBreak()
        {
            Thread.CurrentThread.Join(0);

            if (!HostApplicationServices.Current.UserBreak())
            {
                return false;
            }

            DisconnectFromDb();
            return true;
        }

        /// <summary>
        /// Treats a null result as failure and closes the connection at once.
        /// </summary>
        private bool IsInvalidResult(object obj)
        {
            if (obj == null)
            {
                DisconnectFromDb();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the view to the bounding box of all VP positions. Y supplies the horizontal and X
        /// the vertical extent, matching ReadPt, which every caller in this class gives the Y
        /// column as its first coordinate.
        /// </summary>
        private void ZoomToExtents()
        {
            // Read limits from database
            string sql = "SELECT MIN(Y), MIN(X), MAX(Y), MAX(X) FROM " + GetTable(5) + " WHERE " + GetColumn(5, 1) + "='VP'";
            List<List<string>> rows = DoSelect(sql);
            // A failed query yields no rows and leaves the view unchanged.
            if (rows == null || rows.Count == 0)
            {
                return;
            }

            double left = double.Parse(rows[0][0], m_nfi);
            double bottom = double.Parse(rows[0][1], m_nfi);
            double right = double.Parse(rows[0][2], m_nfi);
            double top = double.Parse(rows[0][3], m_nfi);

            Editor ed = AcApplication.DocumentManager.MdiActiveDocument.Editor;
            Database db = AcApplication.DocumentManager.MdiActiveDocument.Database;
            Transaction trans = db.TransactionManager.StartTransaction();
            try
            {
                using (ViewTableRecord view = new ViewTableRecord())
                {
                    // Centred on the middle of both ranges, with width and height equal to the
                    // ranges, so all VP positions fall inside the view.
                    view.CenterPoint = new Point2d((left + (right - left) / 2.0),
                                                  (bottom + (top - bottom) / 2.0));
                    view.Height = top - bottom;
                    view.Width = right - left;
                    ed.SetCurrentView(view);
                }

                trans.Commit();
            }
            finally
            {
                trans.Dispose();
            }
        }

        /// <summary>
        /// Draws each pipe as a polyline through the positions of its connected equipment, in the
        /// order of the sorted connection keys, on a layer chosen by network and pipe type. It adds
        /// a direction block at the middle of the middle segment for four networks, draws optional
        /// markings, and links the pipe to the direction block, markings and equipment symbols.
        /// Returns pipe id → polyline id, or null when the user cancels.
        /// </summary>
        private Dictionary<string, ObjectId> DrawPipes(Dictionary<string, List<string>> pipes, SortedDictionary<string, List<string>> eqConnections, Dictionary<string, ObjectId> drawnEquipments, bool drawPipeMarkings, bool drawEqIdBoxes)
        {
            Dictionary<string, ObjectId> pipeLineIds = new Dictionary<string, ObjectId>(pipes.Count);
            if (pipes == null)
            {
                return pipeLineIds;
            }
            if (eqConnections == null)
            {
                return pipeLineIds;
            }

            Dictionary<string, List<List<string>>> pipeConnections = new Dictionary<string, List<List<string>>>(pipes.Count);
            List<List<string>> connections = new List<List<string>>();
            string[] eqPipeConnectionKeys;
            string key;
            // The dictionary received here is keyed by pipe id first. Splitting at the first
            // underscore groups the rows per pipe, still in connection order.
            foreach (KeyValuePair<string, List<string>> kvp in eqConnections)
            {
                eqPipeConnectionKeys = kvp.Key.Split('_');
                key = eqPipeConnectionKeys[0];
                if (!pipeConnections.TryGetValue(key, out connections))
                {
                    connections = new List<List<string>>();
                }
                connections.Add(kvp.Value);
                pipeConnections[key] = connections;
            }

            Document doc = AcApplication.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            List<Point2d> pipeVertices = new List<Point2d>();
            List<ObjectId> objIds = new List<ObjectId>();
            List<ObjectId> equipmentIds = new List<ObjectId>();
            // Direction blocks use vscale (default 1.0 here) times m_drawScale, without m_scale.
            double markingScale = GetCfgValue("vscale", 1.0) * m_drawScale;

            using (LongOperationManager lom = new LongOperationManager(GetMsg(109))) // Drawing pipes..
            {
                lom.SetTotalOperations(pipes.Count);
                int counter = 0;
                foreach (KeyValuePair<string, List<string>> pipeEntry in pipes)
                {
                    counter++;
                    if (!lom.Tick())
                    {
                        return null;
                    }

                    string pipeId = pipeEntry.Key;
                    List<string> pipeData = pipeEntry.Value;
                    string network = pipeData[1];

                    // Pipes without connection rows are reported and skipped.
                    if (!pipeConnections.TryGetValue(pipeId, out connections))
                    {
                        WriteLine("No connections in pipe " + pipeId);
                        continue;
                    }

                    pipeVertices.Clear();
                    equipmentIds.Clear();
                    foreach (List<string> tmpRow in connections)
                    {
                        Point2d pt = new Point2d();
                        string link = tmpRow[2];
                        string eqId;
                        eqId = link;
                        // A connection whose equipment has no position adds neither a vertex nor
                        // an equipment id, so the two lists stay parallel.
                        if (!ReadPt(tmpRow[9], tmpRow[10], out pt))
                        {
                            WriteLine("Pipe " + pipeId + " equipment " + eqId + " position missing.");
                            continue;
                        }
                        pipeVertices.Add(pt);

                        ObjectId eqObjId;
                        if (drawnEquipments.TryGetValue(eqId, out eqObjId))
                        {
                            equipmentIds.Add(eqObjId);
                        }
                        else
                        {
                            equipmentIds.Add(ObjectId.Null);
                            WriteLine("Symbol for equipment " + eqId + " not found.");
                        }
                    }

                    // The pipe type picks the colour index. That index also serves as the layer
                    // type passed to CreateLayer, so it must be a key of the layer-name file.
                    int lineColorIndex = 1; // Red
                    string lineType = pipeData[2];
                    if (lineType == "T")
                    {
                        lineColorIndex = 8; // Gray
                    }
                    else if (lineType == "X")
                    {
                        lineColorIndex = 21;
                    }
                    else if (lineType == "U")
                    {
                        lineColorIndex = 20;
                    }


                    ObjectId layerId = CreateLayer(db, network, lineColorIndex.ToString());

                    // With fewer than two vertices DrawPolyline returns Null and the pipe is
                    // skipped. This also keeps the middle-segment indexing below in range.
                    ObjectId pipeLineId = DrawPolyline(db, layerId, pipeVertices);
                    if (pipeLineId.IsNull)
                    {
                        WriteLine("Failed drawing pipe " + pipeId);
                        continue;
                    }

                    // The middle segment runs from vertex Count/2 − 1 to the next vertex: five
                    // vertices use segment 1–2, two vertices segment 0–1. Its midpoint and angle
                    // place the direction block.
                    int middleIndex = pipeVertices.Count / 2 - 1;
                    Vector2d symbolRotation = pipeVertices[middleIndex + 1] - pipeVertices[middleIndex];
                    Point2d pipeMiddlePt = pipeVertices[middleIndex] + symbolRotation / 2.0;

                    string direction = null;
                    // Network names are compared with messages 166 to 169, so they follow the
                    // message file's language.
                    if (network == GetMsg(166)) // vesi
                    {
                        direction = "krli01";
                    }
                    else if (network == GetMsg(167)) // viemari
                    {
                        direction = "krli02";
                    }
                    else if (network == GetMsg(168)) // hule
                    {
                        direction = "krli03";
                    }
                    else if (network == GetMsg(169)) // kaukolampo
                    {
                        direction = "krli04";
                    }

                    ObjectId directionId = ObjectId.Null;
                    if (direction != null)
                    {
                        string symName = FindBlock(direction);
                        // The block is rotated to the middle segment's angle and placed on the
                        // pipe's layer.
                        directionId = InsertSymbol(db, symName, pipeMiddlePt, markingScale, layerId, symbolRotation.Angle);
                        if (!m_isReadOnly)
                        {
                            ConnectTo(db, pipeLineId, directionId);
                        }
                    }

                    // When markings exist, these five null slots go into the id list between the
                    // direction block and the marking texts, and CreateXdList writes each one as
                    // nil.
                    List<ObjectId> idList = new List<ObjectId>();
                    idList.Add(ObjectId.Null);
                    idList.Add(ObjectId.Null);
                    idList.Add(ObjectId.Null);
                    idList.Add(ObjectId.Null);
                    idList.Add(ObjectId.Null);
                    List<ObjectId> pipeMarkingIds = null;

                    if (drawPipeMarkings == true)
                    {
                        pipeMarkingIds = DrawPipeMarking(db, pipeData, pipeVertices);
                    }

                    objIds.Clear();
                    if (!directionId.IsNull)
                    {
                        objIds.Add(directionId);
                    }
                    if (pipeMarkingIds != null)
                    {
                        objIds.AddRange(idList);
                        objIds.AddRange(pipeMarkingIds);
                    }

                    if (!m_isReadOnly)
                    {
                        // ConnectIdBox writes the pipe id and this list on the pipe line and links
                        // each listed object back to the pipe.
                        ConnectIdBox(db, pipeLineId, pipeId, objIds);
                    }

                    if (!m_isReadOnly)
                    {
                        // Equipment symbols are written under a different application name, so
                        // this list sits beside the id box data on the same polyline.
                        ConnectEquipmentSymbols(db, pipeLineId, equipmentIds);
                    }

                    pipeLineIds[pipeId] = pipeLineId;
                }
            }

            return pipeLineIds;
        }

        private List<ObjectId> DrawIDBox(Database db, List<string> colValues, List<Point2d> vertices)
        {
            List<ObjectId> idList = new List<ObjectId>();
            idList.Add(ObjectId.Null);
            idList.Add(ObjectId.Null);
            idList.Add(ObjectId.Null);
            idList.Add(ObjectId.Null);
            idList.Add(ObjectId.Null);
            return idList;
        }

        /// <summary>
        /// Writes a pipe marking as up to two text lines, using the row layout from ReadPipes.
        /// Returns null in these cases: the length is below jmminlen; jmdmode is on and the
        /// diameter is missing; diameter, material and unit are all empty; jmposo requires a stored
        /// position that is missing; or the first text could not be drawn.
        /// </summary>
        private List<ObjectId> DrawPipeMarking(Database db, List<string> colValues, List<Point2d> pipeVertices)
        {
            string lenStr = null;
            double lenit = 0;
            int lenprec = GetCfgValue("pmlprec", 1);
            // numlen selects index 12 instead of 8 as the length. It is formatted with pmlprec
            // decimals, so 12.345 with the default precision 1 becomes 12.3.
            if (ReadDbl(colValues[GetCfgValue("numlen", false) ? 12 : 8], out lenit))
            {
                lenStr = lenit.ToString("F" + lenprec, m_nfi);
            }
            double minLen = GetCfgValue("jmminlen", 1.0);
            // A missing length counts as 0 here, so with the default minimum 1.0 such a pipe gets
            // no marking.
            if (ReadDbl(lenStr, 0) < minLen)
            {
                return null;
            }

            string pipeDiam = colValues[3];
            bool diamMode = GetCfgValue("jmdmode", false);
            if (string.IsNullOrEmpty(pipeDiam))
            {
                if (diamMode)
                {
                    return null;
                }
            }

            string material = colValues[4];
            string diamUnit = colValues[7];
            if (string.IsNullOrEmpty(pipeDiam) && string.IsNullOrEmpty(material) && string.IsNullOrEmpty(diamUnit))
            {
                return null;
            }

            Point2d ptm = new Point2d();
            bool markingPosGiven = ReadPt(colValues[15], colValues[16], out ptm);

            bool posMode = GetCfgValue("jmposo", false);
            if (posMode && !markingPosGiven)
            {
                return null;
            }

            // Text height is 2.5 of this unit. With jmscale 1, m_drawScale 1, m_scale 0.25 and
            // m_isGARNOTRODraw set, the unit is 0.5 and the height 1.25.
            double symRotation = GetCfgValue("jmscale", 1.0) * m_drawScale;
            if (m_isGARNOTRODraw)
            {
                symRotation *= 2.0 * m_scale;
            }
            double textHeight = 2.5 * symRotation;

            // Only language fin defines letter replacements for the ndm formats; other languages
            // keep the column text.
            Dictionary<string, string> diamUnits = new Dictionary<string, string>();
            if (m_language == "fin")
            {
                diamUnits.Add("J", "JV");
                diamUnits.Add("S", "SV");
                diamUnits.Add("V", "VJ");
                diamUnits.Add("P", "PV");
                diamUnits.Add("Y", "YV");
            }

            string pipeId = colValues[0];
            string eventId = colValues[1];
            string diamUnitStr = "";
            // colValues[1] is the same column DrawPipes uses as the network. It prefixes the
            // marking in the ndm formats and names the marking layer.
            string altDiamUnit = eventId;
            string pipeMarkingFormat = GetCfgValue("jmark", "dmy");
            if (pipeMarkingFormat.StartsWith("ndm"))
            {
                if (diamUnits.TryGetValue(eventId.ToUpper(), out diamUnitStr))
                {
                    altDiamUnit = diamUnitStr;
                }
            }

            string strPipeDiam = pipeDiam;
            if (string.IsNullOrEmpty(pipeDiam))
            {
                strPipeDiam = "-";
            }
            string strDimUnit = diamUnit;
            if (diamUnit == null)
            {
                strDimUnit = "";
            }

            string altPipeMaterial;
            if (material == null)
            { 
                altPipeMaterial = "";
            }
            else if (m_materialMarkings.TryGetValue(material, out diamUnitStr))
            {
                altPipeMaterial = diamUnitStr;
            }
            else
            {
                altPipeMaterial = material;
            }

            string numPrefix = colValues[5];
            string numSuffix = colValues[6];
            string pipeMarkingPrefx = GetCfgValue("dmprefix", "%%c");
            string pipeMarking = null;
            string pipeMarkingLen = null;
            string ptmStr = colValues[14];
            // A stored marking text from the dbpmcol column overrides every format.
            if (!string.IsNullOrEmpty(ptmStr))
            {
                pipeMarking = ptmStr;
            }
            else if (pipeMarkingFormat == "ndmy")
            {
                pipeMarking = altDiamUnit + " " + strPipeDiam + " " + altPipeMaterial + " " + strDimUnit;
            }
            else if (pipeMarkingFormat == "ndm")
            {
                pipeMarking = altDiamUnit + strPipeDiam + altPipeMaterial;
            }
            else if (pipeMarkingFormat == "dmy")
            {
                pipeMarking = strPipeDiam + altPipeMaterial + (strDimUnit == "" ? "" : "/" + strDimUnit);
            }
            else if (pipeMarkingFormat.StartsWith("dm-"))
            {
                pipeMarking = strPipeDiam + (altPipeMaterial == "" ? "-" : altPipeMaterial);
                pipeMarkingLen = "";
                if (pipeMarkingFormat.StartsWith("dm-nc"))
                {
                    pipeMarkingLen += (string.IsNullOrEmpty(eventId) ? "?" : eventId) + pipeId;
                }
                if (pipeMarkingFormat.EndsWith("l"))
                {
                    pipeMarkingLen += "L=" + (lenStr == null ? "?" : lenStr);
                }
            }
            else if (pipeMarkingFormat == "d-l" && m_language == "rus")
            {
                if (colValues[13] != null)
                {
                    pipeMarking = colValues[13];
                }
                else
                {
                    pipeMarking = pipeMarkingPrefx + strPipeDiam;
                }
                pipeMarkingLen = "";
                if (colValues[12] != null)
                {
                    pipeMarkingLen = "L=" + colValues[12];
                }
                else
                {
                    pipeMarkingLen = "L=" + lenStr;
                }
            }

            int middleIndex = pipeVertices.Count / 2 - 1;
            Vector2d symbolRotation = pipeVertices[middleIndex + 1] - pipeVertices[middleIndex];
            // The stored JM angle wins over the segment angle. Angles strictly between 90 and 270
            // degrees are turned by 180, so 2.0 becomes about −1.14.
            double pt1Angle = ReadDbl(colValues[17], symbolRotation.Angle);
            if (pt1Angle > Math.PI / 2.0 && pt1Angle < 3.0 * Math.PI / 2.0)
            {
                pt1Angle -= Math.PI;
            }

            TextHorizontalMode hmode = TextHorizontalMode.TextLeft;
            TextVerticalMode vmode = TextVerticalMode.TextBase;
            double ptDistance = 1.6;
            
            // Without a stored position, the text is centred a third of the way along the middle
            // segment, bottom-aligned, with the second line placed closer.
            if (!markingPosGiven)
            {
                ptm = pipeVertices[middleIndex] + symbolRotation/3.0;
                hmode = TextHorizontalMode.TextCenter;
                vmode = TextVerticalMode.TextBottom;
                ptDistance = 0.8;
            }

            ObjectId pipeMarkingLayerId = CreateLayer(db, eventId, "14");

            // Any other format leaves pipeMarking null; DrawText then returns Null and the method
            // ends with null.
            ObjectId pl1Id = DrawText(db, pipeMarkingLayerId, ptm, pipeMarking, textHeight, pt1Angle, hmode, vmode, ObjectId.Null);
            if (pl1Id.IsNull)
            {
                return null;
            }

            List<ObjectId> objIds = new List<ObjectId>();
            objIds.Add(pl1Id);

            // The second line is shifted perpendicular to the segment, towards its right side, by
            // ptDistance times the unit. For a stored position with unit 0.5 that is 1.6 × 0.5 =
            // 0.8.
            Vector2d posOffset = new Vector2d(1.0, 0.0);
            posOffset = posOffset.RotateBy(symbolRotation.Angle);
            posOffset = posOffset.RotateBy(-(Math.PI / 2.0));
            posOffset *= ptDistance * symRotation;

            ptm += posOffset;

            // An empty second text gives a Null id and is left out of the returned list.
            ObjectId pl2Id = DrawText(db, pipeMarkingLayerId, ptm, pipeMarkingLen, textHeight, pt1Angle, hmode, vmode, ObjectId.Null);
            if (!pl2Id.IsNull)
            {
                objIds.Add(pl2Id);
            }

            return objIds;
        }

        private ObjectId DrawPolyline(Database db, ObjectId layerId, List<Point2d> vertices)
        {
            return DrawPolyline(db, layerId, vertices, 256);
        }

        /// <summary>
        /// Adds a polyline with straight segments in its own transaction. A null list returns Null
        /// silently, and fewer than two vertices returns Null with a message. Colour 256 is
        /// ByLayer.
        /// </summary>
        private ObjectId DrawPolyline(Database db, ObjectId layerId, List<Point2d> vertices, int colorIndex)
        {
            if (vertices == null)
            {
                return ObjectId.Null;
            }
            if (vertices.Count < 2)
            {
                WriteLine("Polyline must have at least 2 vertices.");
                return ObjectId.Null;
            }

            ObjectId obId = ObjectId.Null;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                Polyline pl = new Polyline(vertices.Count);
                int i = 0;
                foreach (Point2d vertex in vertices)
                {
                    pl.AddVertexAt(i, vertex, 0.0, 0.0, 0.0);
                    i++;
                }
                pl.ColorIndex = colorIndex;
                obId = AddToModelSpace(db, layerId, tr, pl);
                tr.Commit();
            }
            return obId;
        }

        /// <summary>
        /// Inserts a symbol for each equipment that has a position, a network and a known type, and
        /// records its object id by equipment id. Elevation markings and marking texts are added as
        /// enabled. Returns null when an input is null or the user cancels, and the caller then
        /// ends the whole run.
        /// </summary>
        private Dictionary<string, ObjectId> DrawEquipments(Dictionary<string, List<string>> equipments, SortedDictionary<string, List<string>> pipeConnections, Dictionary<string, List<string>> elevMarkings, Dictionary<string, List<string>> eqIdBoxes, Dictionary<string, List<string>> eqMarkings, bool drawEqIdBoxes, bool drawEqMarkings)
        {
            if (equipments == null)
            {
                return null;
            }
            if (pipeConnections == null)
            {
                return null;
            }

            Dictionary<string, List<List<string>>> eqConnections = new Dictionary<string, List<List<string>>>(equipments.Count);
            List<List<string>> connections = new List<List<string>>();
            string[] connKeys;
            string equipmentKey;
            // The received dictionary is keyed by equipment id first. Splitting at the first
            // underscore groups each equipment's pipe connection rows in key order.
            foreach (KeyValuePair<string, List<string>> kvp in pipeConnections)
            {
                connKeys = kvp.Key.Split('_');
                equipmentKey = connKeys[0];
                if (!eqConnections.TryGetValue(equipmentKey, out connections))
                {
                    connections = new List<List<string>>();
                }
                connections.Add(kvp.Value);
                eqConnections[equipmentKey] = connections;
            }

            Document doc = AcApplication.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            string[] altMarkingPos = GetCfgValues("nmark");
            if (altMarkingPos != null)
            {
                if (altMarkingPos.Length < 3)
                {
                    altMarkingPos = null;
                }
            }

            Dictionary<string, ObjectId> drawnEquipments = new Dictionary<string, ObjectId>(equipments.Count);

            using (LongOperationManager lom = new LongOperationManager(GetMsg(110))) // Drawing equipment symbols..
            {
                // Progress ticks once per 300 equipments, so the total is the count divided by
                // 300.
                lom.SetTotalOperations(equipments.Count / 300);
                int counter = 0;
                foreach (KeyValuePair<string, List<string>> eqPair in equipments)
                {
                    counter++;
                    if (counter % 300 == 0 && !lom.Tick())
                    {
                        return null;
                    }

                    string key = eqPair.Key;
                    List<string> equipment = eqPair.Value;

                    // Position
                    Point2d pt = new Point2d();
                    if (!ReadPt(equipment[1], equipment[2], out pt))
                    {
                        WriteLine("No position for equipment " + key);
                        continue;
                    }

                    // Angle from the position row, or 0 when it does not parse.
                    double symRotation = ReadDbl(equipment[3], 0.0);
                    string network = equipment[4];
                    if (network == "")
                    {
                        WriteLine("No network for equipment " + key);
                        continue;
                    }
                    string type = equipment[5];
                    // Equipment type codes are looked up with the V prefix.
                    string symName = FindSymbol("V_" + type);
                    if (symName == null)
                    {
                        continue;
                    }

                    // Symbols go on the network's layer for layer type 2, at the scale
                    // InsertSymbol derives.
                    ObjectId symLineTypeId = InsertSymbol(db, symName, pt, network, "2", symRotation);
                    if (symLineTypeId.IsNull)
                    {
                        WriteLine("Failed inserting symbol " + symName);
                        continue;
                    }
                    drawnEquipments[key] = symLineTypeId;

                    List<ObjectId> idList = new List<ObjectId>();
                    if (!m_isReadOnly)
                    {
                        // With an empty list, the id box holds only the equipment id and nil.
                        ConnectIdBox(db, symLineTypeId, key, idList);
                    }

                    Point2d symPt = new Point2d();

                    // Elevation markings need both a VL position and at least one pipe connection
                    // of this equipment.
                    if (ReadPt(key, elevMarkings, out symPt) && eqConnections.TryGetValue(key, out connections))
                    {
                        DrawElevMarking(db, key, symLineTypeId, network, symPt, pt, equipment[9], connections);
                    }

                    if (drawEqMarkings)
                    {
                        // Without a VM position, the text is placed by a polar offset from the
                        // symbol: distance textLeftPos × m_scale × m_drawScale at angle
                        // textDownPos radians. By default that is 3.0 × 0.25 × 1 = 0.75 units at
                        // 0.8 radians. The cfg key nmark, with three numbers, overrides both
                        // values and the text height.
                        if (!ReadPt(key, eqMarkings, out symPt))
                        {
                            double textLeftPos = 3.0;
                            double textDownPos = 0.8;

                            if (altMarkingPos != null)
                            {
                                textLeftPos = ReadDbl(altMarkingPos[0], textLeftPos);
                                textDownPos = ReadDbl(altMarkingPos[1], textDownPos);
                            }
                            symPt = PolarPt(pt, textDownPos, textLeftPos * m_scale * m_drawScale);
                        }
                        double textHeight = 2.5;
                        if (altMarkingPos != null)
                        {
                            if (altMarkingPos.Length > 2)
                            {
                                textHeight = ReadDbl(altMarkingPos[2], textHeight);
                            }
                        }
                        // The last row element is the marking field that DrawFromDatabase appended
                        // to the query.
                        DrawEqMarking(db, network, symLineTypeId, symPt, equipment[equipment.Count - 1], textHeight);
                    }
                }
            }

            return drawnEquipments;
        }

        /// <summary>
        /// Draws a left-bottom aligned text on the network's layer type 19, scaled by m_scale and
        /// m_drawScale (2.5 becomes 0.625 at 0.25 and 1), and links it back to the equipment
        /// symbol. Empty text draws nothing.
        /// </summary>
        private void DrawEqMarking(Database db, string network, ObjectId eqObjId, Point2d ptm, string text, double textHeight)
        {
            if (text == null || text.Length == 0)
            {
                return;
            }

            ObjectId layerId = CreateLayer(db, network, "19");
            ObjectId eqMarkingid = DrawText(db, layerId, ptm, text, textHeight  * m_scale * m_drawScale, 0.0, TextHorizontalMode.TextLeft, TextVerticalMode.TextBottom, ObjectId.Null);
            if (eqMarkingid.IsNull)
            {
                return;
            }
            if (!m_isReadOnly)
            {
                ConnectTo(db, eqObjId, eqMarkingid);
            }
        }

        /// <summary>
        /// Draws elevation texts for each pipe connection of one equipment around a marking point,
        /// optionally joined to the symbol by a leader line, then records the drawn ids per pipe in
        /// the equipment's extended data. The cover level, equipment column 14, is printed at most
        /// once, and only with the leader line and when it parses.
        /// </summary>
        private void DrawElevMarking(Database db, string eqId, ObjectId eqObjId, string network, Point2d markingPt, Point2d eqInsPt, string coverZ, List<List<string>> pipes)
        {
            Dictionary<string, List<ObjectId>> markingIds = new Dictionary<string, List<ObjectId>>();
            List<ObjectId> illConnIds = new List<ObjectId>();
            List<ObjectId> elevIds = new List<ObjectId>();
            ObjectId layerId = CreateLayer(db, network, "13");

            // With llmode on there is no leader line, and the markings go to the symbol's
            // insertion point.
            bool hasExtensionLine = !IsOnInCfg("llmode");
            if (hasExtensionLine)
            {
                illConnIds.Add(DrawLine(db, layerId, eqInsPt, markingPt));
            }
            else
            {
                markingPt = eqInsPt;
            }

            bool hasOutPipe = false;
            // hasOutPipe is true when any connection has a value at row index 5. DrawElevation
            // uses it to decide where the cover text goes.
            foreach (List<string> list in pipes)
            {
                if (list[5] != null)
                {
                    hasOutPipe = true;
                }
            }

            bool coverTextDone = false;
            double coverNum = 0.0;
            // The cover text is marked done from the start when there is no leader line or coverZ
            // does not parse, so none is drawn.
            if (!hasExtensionLine || !ReadDbl(coverZ, out coverNum))
            {
                coverTextDone = true;
            }

            foreach (List<string> pipe in pipes)
            {
                // Each pipe's ids are stored under its pipe id; a pipe listed twice keeps only its
                // last list.
                elevIds = DrawElevation(db, layerId, pipe, markingPt, hasOutPipe, hasExtensionLine, coverNum, ref coverTextDone);
                markingIds[pipe[0]] = elevIds;
            }

            if (!m_isReadOnly)
            {
                ConnectElevationMarking(db, eqObjId, illConnIds, markingIds);
            }
        }

        /// <summary>
        /// Draws one pipe's elevation: a short line from the marking point along the pipe's angle,
        /// the elevation text under its end, and possibly the cover text above it. Index 4 is tried
        /// first; a value there reverses direction and alignment and is drawn only with the leader
        /// line. Otherwise index 5 is used, and with neither nothing is drawn. Returns the ids
        /// drawn.
        /// </summary>
        private List<ObjectId> DrawElevation(Database db, ObjectId layerId, List<string> pipe, Point2d markingPt, bool hasOutPipe, bool hasExtensionLine, double zCover, ref bool isCoverTextDone)
        {
            List<ObjectId> illConnIds = new List<ObjectId>();

            // Sizes are the dlv settings times lscale and m_drawScale. With defaults 20, 2.5,
            // 0.75, 0.75 and 0.5, the line is 10 units, the text 1.25, and both offsets 0.375.
            double connElevLineLength = m_connElevSettings[1] * m_connElevScale * m_drawScale;
            double textHeight = m_connElevSettings[2] * m_connElevScale * m_drawScale;
            double connElevInsideLength = m_connElevSettings[3] * m_connElevScale * m_drawScale;
            double textSpace = m_connElevSettings[4] * m_connElevScale * m_drawScale;

            double elevation = 0.0;
            double zValue = 0.0;
            bool hasOutPipe1 = false;
            if (ReadDbl(pipe[4], out elevation))
            {
                hasOutPipe1 = true;
                zValue = elevation;
            }
            else if (ReadDbl(pipe[5], out elevation))
            {
                zValue = elevation;
            }
            else
            {
                return illConnIds;
            }

            if (hasOutPipe1 && !hasExtensionLine)
            {
                return illConnIds;
            }

            // Index 6 holds the angle for index-4 values and index 7 for index-5 values; an empty
            // angle means 0.
            double elevRotation = ReadDbl(pipe[hasOutPipe1 ? 6 : 7], 0.0);
            Vector2d elevVector = new Vector2d(1.0, 0.0);
            Vector2d elevOffset = elevVector.RotateBy(elevRotation);
            if (hasOutPipe1)
            {
                // For an index-4 value, the line points the opposite way (angle minus 180 degrees)
                // and the text is left-aligned.
                elevOffset = elevVector.RotateBy(elevRotation - Math.PI);
            }
            elevOffset *= connElevLineLength;
            double textRot = elevRotation;

            TextHorizontalMode hmode = TextHorizontalMode.TextRight;
            if (hasOutPipe1)
            {
                hmode = TextHorizontalMode.TextLeft;
            }
            Vector2d textDownOffset = elevVector.RotateBy(elevRotation - Math.PI / 2.0);
            // Angles strictly between 90 and 270 degrees turn the text by 180 and swap alignment
            // and the down side, so the text stays readable and on its side of the line.
            if (elevRotation > Math.PI / 2.0 && elevRotation < Math.PI * 3.0 / 2.0)
            {
                textRot -= Math.PI;
                hmode = TextHorizontalMode.TextLeft;
                if (hasOutPipe1)
                {
                    hmode = TextHorizontalMode.TextRight;
                }
                textDownOffset = elevVector.RotateBy(elevRotation + Math.PI / 2.0);
            }
            Vector2d textDownOffset2 = textDownOffset * connElevInsideLength;

            // The elevation text hangs top-aligned below the line end by the inside offset; the
            // cover text sits bottom-aligned on the same end, on the other side of the line.
            Point2d ptm = markingPt + elevOffset;
            if (hasExtensionLine)
            {
                illConnIds.Add(DrawLine(db, layerId, markingPt, ptm));
            }

            // Formatted with m_zFormat, so 12.3456 prints as 12.35 by default.
            string z = zValue.ToString(m_zFormat, Common.Nfi);
            illConnIds.Add(DrawText(db, layerId, ptm + textDownOffset2, z, textHeight, textRot, hmode, TextVerticalMode.TextTop, m_markingStyleId));

            // The cover text goes above the first drawn elevation that is not an index-4 value, or
            // above the first drawn one when no connection has an index-5 value. The shared flag
            // then stops further cover texts.
            if (!isCoverTextDone)
            {
                if (!hasOutPipe1 || !hasOutPipe)
                {
                    z = zCover.ToString(m_zFormat, Common.Nfi);
                    ObjectId coveredText = DrawText(db, layerId, ptm, z, textHeight, textRot, hmode, TextVerticalMode.TextBottom, m_markingStyleId);
                    illConnIds.Add(coveredText);
                    isCoverTextDone = true;
                }
            }
            return illConnIds;
        }

        /// <summary>
        /// Stores the source's handle in the target's extended data under m_regApph; drawn objects
        /// point back to their owner this way. A null or invalid id only prints a message.
        /// </summary>
        private void ConnectTo(Database db, ObjectId idSource, ObjectId idTarget)
        {
            if (idSource.IsNull || idTarget.IsNull || !idSource.IsValid || !idTarget.IsValid)
            {
                WriteLine("ConnectTo: Invalid handle connect data.");
                return;
            }

            // Group code 1001 names the application and 1000 holds a string, here the source
            // handle.
            ResultBuffer rb = new ResultBuffer(
                    new TypedValue(1001, m_regApph),
                    new TypedValue(1000, idSource.Handle.ToString()));

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // Assigning XData replaces the target's earlier data under m_regApph, so an object
                // holds one back-link under that name.
                Entity ent = tr.GetObject(idTarget, OpenMode.ForWrite) as Entity;
                ent.XData = rb;
                tr.Commit();
            }
        }

        /// <summary>
        /// Writes "{ baseId list }" under m_regApph on the base object. The list comes from
        /// CreateXdList, which also links each listed object back to the base through ConnectTo.
        /// </summary>
        private void ConnectIdBox(Database db, ObjectId baseObjId, string baseId, List<ObjectId> boxObjIds)
        {
            if (baseObjId.IsNull || !baseObjId.IsValid)
            {
                WriteLine("ConnectIdBox: Invalid base object handle.");
                return;
            }

            ResultBuffer rb = new ResultBuffer(
                    new TypedValue(1001, m_regApph));
            // Group code 1002 opens and closes a list in the extended data.
            rb.Add(new TypedValue(1002, "{"));
            rb.Add(new TypedValue(1000, baseId));

            CreateXdList(db, baseObjId, null, boxObjIds, rb);

            rb.Add(new TypedValue(1002, "}"));

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                Entity ent = tr.GetObject(baseObjId, OpenMode.ForWrite) as Entity;
                ent.XData = rb;
                tr.Commit();
            }
        }

        /// <summary>
        /// Writes the list of equipment handles on the pipe line under m_regAppl, with nil for
        /// missing symbols. No back-links are made because no base id is passed.
        /// </summary>
        private void ConnectEquipmentSymbols(Database db, ObjectId pipeLineId, List<ObjectId> eqObjIds)
        {
            if (pipeLineId.IsNull || !pipeLineId.IsValid)
            {
                WriteLine("ConnectEquipmentSymbols: Invalid pipe line handle.");
                return;
            }

            ResultBuffer rb = new ResultBuffer(new TypedValue(1001, m_regAppl));

            CreateXdList(db, ObjectId.Null, null, eqObjIds, rb);

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                Entity ent = tr.GetObject(pipeLineId, OpenMode.ForWrite) as Entity;
                ent.XData = rb;
                tr.Commit();
            }
        }

        /// <summary>
        /// Writes "{ {leader ids} { {pipeId ids} ... } }" on the equipment under m_regAppl. The
        /// leader and each elevation object are linked back to the equipment.
        /// </summary>
        private void ConnectElevationMarking(Database db, ObjectId eqObjId, List<ObjectId> baseIds, Dictionary<string, List<ObjectId>> connections)
        {
            if (eqObjId.IsNull || !eqObjId.IsValid)
            {
                WriteLine("AttachConnectionData: Invalid equipment handle.");
                return;
            }

            ResultBuffer rb = new ResultBuffer(new TypedValue(1001, m_regAppl));

            rb.Add(new TypedValue(1002, "{")); // equipment
            CreateXdList(db, eqObjId, null, baseIds, rb);
            rb.Add(new TypedValue(1002, "{")); // pipes
            foreach (KeyValuePair<string, List<ObjectId>> kvp in connections)
            {
                CreateXdList(db, eqObjId, kvp.Key, kvp.Value, rb);
            }
            rb.Add(new TypedValue(1002, "}"));
            rb.Add(new TypedValue(1002, "}"));

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                Entity ent = tr.GetObject(eqObjId, OpenMode.ForWrite) as Entity;
                ent.XData = rb;
                tr.Commit();
            }
        }

        /// <summary>
        /// Appends "{", the optional key, one handle per object and "}" to the buffer, or only nil
        /// for an empty list. Null or invalid ids become nil, so the other entries keep their
        /// positions. Valid ones are linked back to baseObjId unless it is Null.
        /// </summary>
        private void CreateXdList(Database db, ObjectId baseObjId, string listKey, List<ObjectId> objIds, ResultBuffer rb)
        {
            if (objIds.Count == 0)
            {
                rb.Add(new TypedValue(1000, "nil"));
                return;
            }

            rb.Add(new TypedValue(1002, "{"));
            if (listKey != null)
            {
                rb.Add(new TypedValue(1000, listKey));
            }
            foreach (ObjectId ent in objIds)
            {
                if (!ent.IsNull && ent.IsValid)
                {
                    rb.Add(new TypedValue(1000, ent.Handle.ToString()));
                }
                else
                {
                    rb.Add(new TypedValue(1000, "nil"));
                    continue;
                }
                if (!baseObjId.IsNull)
                {
                    ConnectTo(db, baseObjId, ent);
                }
            }
            rb.Add(new TypedValue(1002, "}"));
        }

        /// <summary>
        /// Adds a single-line text to model space. Empty text adds nothing and returns Null, and a
        /// Null style means the current text style. Left-baseline text is placed by Position; every
        /// other justification by AlignmentPoint.
        /// </summary>
        private ObjectId DrawText(Database db, ObjectId layerId, Point2d pt, string textString, double textHeight, double rotation, TextHorizontalMode horMode, TextVerticalMode verMode, ObjectId styleId)
        {
            if (string.IsNullOrEmpty(textString))
            {
                return ObjectId.Null;
            }
            if (styleId == ObjectId.Null)
            {
                styleId = db.Textstyle;
            }

            ObjectId textId = ObjectId.Null;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                DBText txt = new DBText();
                txt.TextStyleId = styleId;
                txt.HorizontalMode = horMode;
                txt.VerticalMode = verMode;
                txt.Height = textHeight;
                txt.Rotation = rotation;
                txt.TextString = textString;
                if (horMode == TextHorizontalMode.TextLeft && verMode == TextVerticalMode.TextBase)
                {
                    txt.Position = new Point3d(pt.X, pt.Y, 0.0);
                }
                else
                {
                    txt.AlignmentPoint = new Point3d(pt.X, pt.Y, 0.0);
                }
                textId = AddToModelSpace(db, layerId, tr, txt);
                tr.Commit();
            }
            return textId;
        }

        /// <summary>
        /// Adds a line between the two points at elevation 0 on the given layer.
        /// </summary>
        private ObjectId DrawLine(Database db, ObjectId layerId, Point2d pt1, Point2d pt2)
        {
            ObjectId objId = ObjectId.Null;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                Line existingEntity = new Line(new Point3d(pt1.X, pt1.Y, 0.0), new Point3d(pt2.X, pt2.Y, 0.0));
                objId = AddToModelSpace(db, layerId, tr, existingEntity);
                tr.Commit();
            }
            return objId;
        }

        /// <summary>
        /// Appends the entity to model space inside the caller's transaction and registers it as
        /// new; the caller commits. Without a valid layer id the entity keeps its default layer.
        /// </summary>
        private ObjectId AddToModelSpace(Database db, ObjectId layerId, Transaction tr, Entity ent)
        {
            BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
            BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

            if (!layerId.IsNull && layerId.IsValid)
            {
                ent.SetLayerId(layerId, true);
            }

            ObjectId objId = btr.AppendEntity(ent);
            tr.AddNewlyCreatedDBObject(ent, true);

            return objId;
        }

        /// <summary>
        /// Inserts at m_symscale × m_scale × m_drawScale on the layer for the network and layer
        /// type; the colour defaults to ByLayer.
        /// </summary>
        private ObjectId InsertSymbol(Database db, string blkName, Point2d insPt, string network, string layerType, double rotation)
        {
            return InsertSymbol(db, blkName, insPt, network, layerType, rotation, 256);
        }

        private ObjectId InsertSymbol(Database db, string blkName, Point2d insPt, string network, string layerType, double rotation, int colorIndex)
        {
            ObjectId layerId = CreateLayer(db, network, layerType);
            return InsertBlock(db, "Model", blkName, new Point3d(insPt.X, insPt.Y, 0.0), layerId, m_symscale * m_scale * m_drawScale, rotation, colorIndex);
        }

        /// <summary>
        /// Inserts at an explicit scale on an existing layer; DrawPipes uses this for direction
        /// blocks.
        /// </summary>
        private ObjectId InsertSymbol(Database db, string blkName, Point2d insPt, double scale, ObjectId layerId, double rotation)
        {
            return InsertBlock(db, "Model", blkName, new Point3d(insPt.X, insPt.Y, 0.0), layerId, scale, rotation, 256);
        }

        /// <summary>
        /// Applies each layer-default entry whose pattern m_vid.WcMatch accepts for the layer name.
        /// The second value sets the colour and the third the linetype; "-" leaves a value
        /// unchanged, and later entries in enumeration order override earlier ones.
        /// </summary>
        private void GetLayerDefaults(string layer, ref int color, ref string linetype)
        {
            foreach (KeyValuePair<string, List<string>> kvp in m_layerDefaults)
            {
                if (!m_vid.WcMatch(layer, kvp.Key))
                {
                    continue;
                }

                if (kvp.Value.Count > 1 && kvp.Value[1] != "-")
                {
                    int.TryParse(kvp.Value[1], out color);
                }

                if (kvp.Value.Count > 2 && kvp.Value[2] != "-")
                {
                    linetype = kvp.Value[2];
                }
            }
        }

        /// <summary>
        /// Inserts a block reference into the named layout, loading the definition from blkPath
        /// when no live block of that name exists. The block name is the file name without
        /// extension, so ...\krv05.dwg becomes krv05. Attribute references are created from the
        /// definition's attribute definitions. Returns Null when the layout is not found, or when
        /// the block is undefined and no path was given.
        /// </summary>
        private ObjectId InsertBlock(Database db, string layoutName, string blkPath, Point3d insPt, ObjectId layerId, double scale, double rotation, int colorIndex)
        {
            ObjectId blkId = ObjectId.Null;
            string name = blkPath ?? "";

            string[] names = name.Split(new char[] { '\\', Path.DirectorySeparatorChar });
            string name1 = names[names.Length - 1];
            // Text from the first dot on is dropped, so a file name containing several dots is cut
            // at the first one.
            name1 = name1.Split(new char[] { '.' })[0];

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                DBDictionary layoutDic = tr.GetObject(db.LayoutDictionaryId, OpenMode.ForRead) as DBDictionary;
                foreach (DBDictionaryEntry entry in layoutDic)
                {
                    if (string.Compare(entry.Key, layoutName, true).Equals(0))
                    {
                        Layout lt = tr.GetObject(entry.Value, OpenMode.ForWrite) as Layout;
                        BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord btr = tr.GetObject(lt.BlockTableRecordId, OpenMode.ForRead) as BlockTableRecord;
                        ObjectId btrId = GetNonErasedTableRecordId(tr, bt.Id, name1);
                        if (btrId.IsNull)
                        {
                            if (string.IsNullOrEmpty(blkPath))
                            {
                                break;
                            }

                            // If not loaded, load the block
                            bt.UpgradeOpen();
                            using (Database tmpDB = new Database(false, true))
                            {
                                // The file is read into a temporary database and inserted as a
                                // block definition under name1; the temporary database is disposed
                                // afterwards.
                                tmpDB.ReadDwgFile(blkPath, System.IO.FileShare.Read, true, null);
                                db.Insert(name1, tmpDB, false);
                            }
                            btrId = GetNonErasedTableRecordId(tr, bt.Id, name1);
                        }
                        // The layout's block record is opened for write just before the reference
                        // is appended.
                        btr.UpgradeOpen();

                        // Insert a definition instance
                        BlockReference blkRef = new BlockReference(insPt, btrId);
                        if (!layerId.IsNull && layerId.IsValid)
                        {
                            blkRef.SetLayerId(layerId, true);
                        }
                        blkRef.ScaleFactors = new Scale3d(scale);
                        blkRef.Rotation = rotation;
                        blkRef.ColorIndex = colorIndex;
                        blkId = btr.AppendEntity(blkRef);
                        tr.AddNewlyCreatedDBObject(blkRef, true);

                        // Update the attribute name / value with tag value pairs
                        BlockTableRecord btrb = tr.GetObject(btrId, OpenMode.ForRead) as BlockTableRecord;
                        if (btrb.HasAttributeDefinitions)
                        {
                            foreach (ObjectId subEntId in btrb)
                            {
                                AttributeDefinition attDef =
                                                tr.GetObject(subEntId, OpenMode.ForRead) as AttributeDefinition;

                                if (attDef != null)
                                {
                                    AttributeReference attRef = new AttributeReference();
                                    // Each attribute takes its definition's defaults, transformed
                                    // to the reference's position, scale and rotation.
                                    attRef.SetAttributeFromBlock(attDef, blkRef.BlockTransform);
                                    blkRef.AttributeCollection.AppendAttribute(attRef);
                                    tr.AddNewlyCreatedDBObject(attRef, true);
                                }
                            }
                        }

                        tr.Commit();
                    }
                }
            }

            return blkId;
        }

        /// <summary>
        /// Turns a type code such as V_123 into a symbol file path. The reverse code table gives
        /// the symbol code, the category letter picks a file prefix, and the digits are padded to
        /// two. For a codes line "V5 123", V_123 gives V5, then 05, then krv05, which FindBlock
        /// resolves. Found paths are cached per type code; misses are reported and return null.
        /// </summary>
        private string FindSymbol(string typeCode)
        {
            string symPath = null;
            if (m_symbolPaths.TryGetValue(typeCode, out symPath))
            {
                return symPath;
            }

            string symbolCode = null;
            if (!m_codeSymbols.TryGetValue(typeCode, out symbolCode))
            {
                WriteLine("Symbol for type code '" + typeCode + "' not found.");
                return null;
            }

            string codeType = typeCode.Substring(0, 1);
            if (codeType == "V")
            {
                codeType = "krv";
            }
            else if (codeType == "H")
            {
                codeType = "krha";
            }
            else if (codeType == "T")
            {
                codeType = "krtm";
            }
            else if (codeType == "J")
            {
                codeType = "krhv";
            }
            else
            {
                WriteLine("Symbol category code '" + codeType + "' invalid.");
                return null;
            }

            symbolCode = symbolCode.Substring(1);
            if (symbolCode.Length < 2)
            {
                symbolCode = "0" + symbolCode;
            }

            codeType += symbolCode;
            symPath = FindBlock(codeType);
            if (symPath != null)
            {
                m_symbolPaths[typeCode] = symPath;
            }

            return symPath;
        }

        /// <summary>
        /// Searches for a symbol first by bare name through the host file search, then as a .dwg in
        /// the language symbol folder, then in the shared symbol folder. Returns null with a
        /// message when none is found.
        /// </summary>
        private string FindBlock(string symName)
        {
            string fileName = "";

            fileName = FindFile(symName);
            if (fileName == "")
            {
                // The sub-path uses backslashes and relies on m_rootDirectory ending in a
                // separator.
                fileName = FindFile(m_rootDirectory + @"base\kurecad\sym\" + m_language + @"\" + symName + ".dwg");
            }
            if (fileName == "")
            {
                fileName = FindFile(m_rootDirectory + @"base\kurecad\sym\" + symName + ".dwg");
            }
            if (fileName == "")
            {
                WriteLine("Symbol '" + symName + "' not found.");
                return null;
            }

            return fileName;
        }

        /// <summary>
        /// Returns the id of the named linetype, loading it from acadiso.lin when the drawing lacks
        /// it. The name match ignores case, and Null comes back when the linetype is still not
        /// found.
        /// </summary>
        private static ObjectId LoadLinetype(string linetypeName)
        {
            Document doc = AcApplication.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            ObjectId lineTypeId = ObjectId.Null;
            
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LinetypeTable ltTable = tr.GetObject(db.LinetypeTableId, OpenMode.ForRead) as LinetypeTable;
                if (!ltTable.Has(linetypeName))
                {
                    db.LoadLineTypeFile(linetypeName, "acadiso.lin");
                }

                foreach (ObjectId btrId in ltTable)
                {
                    LinetypeTableRecord ltRec = (LinetypeTableRecord)tr.GetObject(btrId, OpenMode.ForRead);
                    if (ltRec.Name.ToUpper() == linetypeName.ToUpper())
                    {
                        lineTypeId = ltRec.ObjectId;
                        break;
                    }
                }

                tr.Commit();
            }
            return lineTypeId;
        }

        /// <summary>
        /// Returns the layer named network + layer-name suffix for the layer type + _KR, creating
        /// it when absent; network W with suffix S gives WS_KR. A new layer starts at colour 7 and
        /// Continuous, then takes the network defaults, then any matching layer-default patterns.
        /// Returns Null for a null network or a name the host rejects.
        /// </summary>
        private ObjectId CreateLayer(Database db, string network, string layerType)
        {
            if (network == null)
            {
                WriteLine("Null network, can't create layer.");
                return ObjectId.Null;
            }
            string prefix = network + m_layerNames[layerType];
            string layerName = prefix + "_KR";
            ObjectId layerId;
            if (m_layerIds.TryGetValue(layerName, out layerId))
            {
                return layerId;
            }

            layerId = ObjectId.Null;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                layerId = GetNonErasedTableRecordId(tr, db.LayerTableId, layerName);
                if (layerId.IsNull)
                {
                    bool okLayerName = true;
                    try
                    {
                        SymbolUtilityServices.ValidateSymbolName(layerName, false);
                    }
                    catch
                    {
                        WriteLine("\nInvalid layer name.");
                        okLayerName = false;
                    }

                    if (okLayerName)
                    {
                        string strLinetype = "Continuous";
                        int lineColor = 7;
                        List<string> layerColorLinetype;
                        if (m_networkDefaults.TryGetValue(network, out layerColorLinetype))
                        {
                            // The first value of a network-default line is the colour and must be
                            // an integer; the optional second value is the linetype.
                            lineColor = int.Parse(layerColorLinetype[0]);
                            if (layerColorLinetype.Count > 1)
                            {
                                strLinetype = layerColorLinetype[1];
                            }
                        }

                        // The name without _KR is matched against the layer-default patterns,
                        // which may override the network defaults.
                        GetLayerDefaults(prefix, ref lineColor, ref strLinetype);

                        LayerTableRecord ltr = new LayerTableRecord();
                        ltr.Name = layerName;
                        ltr.Color = Color.FromColorIndex(ColorMethod.ByAci, (short)lineColor);
                        ObjectId typeId = LoadLinetype(strLinetype);
                        if (!typeId.IsNull)
                        {
                            ltr.LinetypeObjectId = typeId;
                        }
                        ltr.LineWeight = LineWeight.ByLineWeightDefault;

                        LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;
                        layerId = lt.Add(ltr);
                        tr.AddNewlyCreatedDBObject(ltr, true);
                    }
                }
                tr.Commit();
            }
            return layerId;
        }

        /// <summary>
        /// Finds a table record by name, skipping erased records. The direct lookup is used when
        /// its record is live; otherwise a case-insensitive scan returns the first live record with
        /// that name. Returns Null when the name is not in the table, and the erased id when no
        /// live record matches.
        /// </summary>
        private static ObjectId GetNonErasedTableRecordId(Transaction tr, ObjectId TableId, string Name)
        {
    		ObjectId result = ObjectId.Null;
    		SymbolTable tb = (SymbolTable) tr.GetObject(TableId, OpenMode.ForRead);
    		if (tb.Has(Name))
    		{
        		result = tb[Name];
        		if (!result.IsErased)
        		{
            		return result;
        		}

        		foreach (ObjectId id in tb)
        		{
            		if (!id.IsErased)
            		{
                		SymbolTableRecord rcd = (SymbolTableRecord)tr.GetObject(id, OpenMode.ForRead);
                		if (string.Compare(rcd.Name, Name, true) == 0)
                		{
                    		return id;
                		}
            		}
        		}
    		}

    		return result;
		}

        /// <summary>
        /// Registers an application name for extended data; a name already present is left as it
        /// is.
        /// </summary>
        private static void AddRegAppTableRecord(Database db, string regAppName)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                RegAppTable rat = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForRead, false);
                if (!rat.Has(regAppName))
                {
                    rat.UpgradeOpen();
                    RegAppTableRecord ratr = new RegAppTableRecord();
                    ratr.Name = regAppName;
                    rat.Add(ratr);
                    tr.AddNewlyCreatedDBObject(ratr, true);
                }

                tr.Commit();
            }
        }

        /// <summary>
        /// Returns the point at a distance along an angle in radians from pt: (0,0), π/2 and 2 give
        /// (0,2).
        /// </summary>
        private Point2d PolarPt(Point2d pt, double angle, double distance)
        {
            Vector2d v = new Vector2d(1.0, 0.0);
            v = v.RotateBy(angle);
            v *= distance;
            return pt + v;
        }

        private double ReadDbl(string ds)
        {
            return double.Parse(ds, Common.Nfi);
        }

        /// <summary>
        /// Parses with any number style and returns the default on failure or for null text.
        /// </summary>
        private double ReadDbl(string ds, double defValue)
        {
            double val = 0.0;
            if (double.TryParse(ds, NumberStyles.Any, Common.Nfi, out val))
            {
                return val;
            }
            else
            {
                return defValue;
            }
        }

        /// <summary>
        /// Returns whether the text parsed; val is 0 when it did not.
        /// </summary>
        private bool ReadDbl(string ds, out double val)
        {
            return double.TryParse(ds, NumberStyles.Any, Common.Nfi, out val);
        }

        /// <summary>
        /// Looks up a row by id and reads its elements 1 and 2 as x and y. A null dictionary or a
        /// missing id gives false and the origin.
        /// </summary>
        private bool ReadPt(string id, Dictionary<string, List<string>> positions, out Point2d pt)
        {
            pt = new Point2d();
            if (positions == null)
            {
                return false;
            }

            List<string> row;
            if (!positions.TryGetValue(id, out row))
            {
                return false;
            }
            return ReadPt(row[1], row[2], out pt);
        }

        /// <summary>
        /// Null or empty coordinates give false. Any other text is parsed strictly with Common.Nfi,
        /// so a malformed number throws instead of returning false.
        /// </summary>
        private bool ReadPt(string xs, string ys, out Point2d pt)
        {
            pt = new Point2d();
            if (xs == null || xs == "")
            {
                return false;
            }

            if (ys == null || ys == "")
            {
                return false;
            }

            double x = double.Parse(xs, Common.Nfi);
            double y = double.Parse(ys, Common.Nfi);

            pt = new Point2d(x, y);

            return true;
        }

        /// <summary>
        /// Returns the message text, or a placeholder such as &lt;fin msg583&gt;. When a number is
        /// missing, comparisons of database values with the message do not match.
        /// </summary>
        private string GetMsg(int msgNum)
        {
            string msg = "";
            if (!m_messages.TryGetValue(msgNum, out msg))
            {
                return "<" + m_language + " msg" + msgNum + ">";
            }
            return msg;
        }
    }
}

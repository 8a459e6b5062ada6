/*
 * Moves regulation data between an Oracle database and XML files for two table sets:
 * VIDKASELI/VIDKATYPE (kaava "A") and the per-library NPAPREGSETTINGS/NPAPREGDESC. Exports read
 * tables into the typed DataSets dataBaseDs1 or transYkDs and save their XML through a file
 * dialog. FindXmlFile drives imports in one of two ways. It either replaces tables from the file
 * in one transaction, or it loads the file into compareDs or compareYkDs, stages new, changed or
 * deleted rows in table-adapter DataSets and then writes them. Before existing rows change, a
 * timestamped XML backup is saved beside the file, and statistics and errors gathered in shared
 * fields become a .txt log.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Text;

namespace RegulationEditor {

    /// <summary>
    /// One instance holds an open connection and several DataSets that its methods fill and reuse.
    /// Methods that add rows to dataBaseDs1 or transYkDs append to what is already there, unless
    /// the method itself calls Clear on that table or DataSet.
    /// </summary>
    public class DatabaseFile {
        
        /// <summary>
        /// Used for SetDotAsNumericSeparator on each connection this class opens itself, in the
        /// constructor and in TxManyNonQueries.
        /// </summary>
        private RegulationEditorDatabase rdb;

        // for parsing decimal values in Finnish format
        public static NumberFormatInfo numFmt;
        
        // DataSets:
        private DataBaseDs dataBaseDs1;

       // Used only for xml file read and with compare function using xml read
        private DataBaseDs fileDs;
        /// <summary>
        /// Buffer for the per-library tables. Export and backup data are appended here, and
        /// SaveNPAPREG clears it and reads the import file into it before inserting.
        /// </summary>
        private DataTransDs transYkDs;
        /// <summary>
        /// Holds the file read by VertaaDatabase. HandleVidkaseli and HandleVidkatype read it, so
        /// it must be loaded before they run.
        /// </summary>
        private DataBaseDs compareDs;
        /// <summary>
        /// Holds the file read by VertaaDatabaseYka. HandleNpapregdesc and HandleNpapregsettings
        /// read it, so it must be loaded before they run.
        /// </summary>
        private DataTransDs compareYkDs;

        // Connection:
        private OracleConnection oConnection;
        /// <summary>
        /// Shared by DeleteNPAPREGDESC, DeleteNPAPREGSETTINGS, InsertNPAPREGSETTINGS and
        /// InsertNPAPREGDESC, so all four run in the transaction that SaveNPAPREG begins on
        /// oConnection and then commits or rolls back. Outside that sequence they would attach
        /// their commands to whatever this field last held.
        /// </summary>
        private OracleTransaction ykTxn; // SaveNPAPREG: poistot ja lisäykset samassa transaktiossa
        /// <summary>
        /// The complete connection string including the password. It is also given to every table
        /// adapter and to ExecuteManyQueries, so they reach the same database as oConnection.
        /// </summary>
        private string connstring;
 
        // Xml DataSet painted to the "visual" part of the program:
        private string xml = "";

        private OracleCommand cmd = new OracleCommand();
        
        /// <summary>
        /// Set only by ExecuteManyQueries and TxManyNonQueries and never reset in this class, so it
        /// holds the most recent such error. FindXmlFile appends it to its interruption messages.
        /// </summary>
        private string errortext = "";

        /// <summary>
        /// Created by SaveXmlFile. SaveFile only presets its folder and file name, so the dialog
        /// has to exist before SaveFile runs.
        /// </summary>
        private SaveFileDialog saveFileDialogXml;
        /// <summary>
        /// Created anew on each XmlFileUsed call.
        /// </summary>
        private OpenFileDialog openFileDialogXml;
        private ArrayList sqllist;

        /// <summary>
        /// Reset at the start of each FindXmlFile. Per-row failures from the update methods and
        /// lookup rejections from CheckForeignKeysValid are appended here, shown in a message box
        /// and copied into the transfer log.
        /// </summary>
        private StringBuilder dbLog = new StringBuilder(); // For collecting database errors when saving to database.
        
        // For collecting stats from compared database file
        private List<string> statsNewRegulations = new List<string>();
        /// <summary>
        /// Holds codes whose existing rows changed. StatsModifiedRegulation keeps each code only
        /// once, while statsNewRegulations receives whole, already deduplicated lists through
        /// AddRange.
        /// </summary>
        private List<string> statsModifiedRegulations = new List<string>();


        /// <summary>
        /// Opens the shared connection at construction time, so creating the object fails with the
        /// provider's exception when the database can't be reached.
        /// </summary>
        public DatabaseFile() {
            
            this.rdb = new RegulationEditorDatabase();
            
            this.oConnection = new OracleConnection();
            
            string[] conn;
            // Only the first two ';'-separated parts are used, and the password is put between
            // them. For "Data Source=db;User Id=u" the result is "Data Source=db;Password="
            // followed by the password and ";User Id=u". Any further parts are dropped.
            conn = CommonTools.ConnString.Split(';');
            // conn contains the data source and the user id, the password is inserted between them
            this.connstring = conn[0] + ";Password=" + CommonTools.PassWord + ";" + conn[1];
            oConnection.ConnectionString = connstring;
            // Nothing in this class closes oConnection. It serves GetDataVidkaSeli,
            // GetDataVidkaType, the NPAPREG readers and both full-replace imports.
            oConnection.Open();
            // Applied once to the shared connection, before any statement runs on it.
            rdb.SetDotAsNumericSeparator(oConnection);
           
            // DataSetName becomes the root element name of the XML that GetXml produces from these
            // DataSets.
            this.dataBaseDs1 = new DataBaseDs();
            this.dataBaseDs1.DataSetName = "DataBaseDsExport";
            this.transYkDs = new DataTransDs();
            this.transYkDs.DataSetName = "DataTransDsExport";
        }
        
        
        /// <summary>
        /// Accepts either a comma or a dot as the decimal separator. Commas are turned into dots
        /// and NumFmt, whose decimal separator is '.', parses the text, so "2,5" and "2.5" both
        /// give 2.5. Other details, such as group separators, come from the current culture.
        /// </summary>
        public static double ParseDouble(string s) {
            s = s.Replace(",", ".");
            return double.Parse(s, NumFmt);
        }

        /// <summary>
        /// Built on first use and cached in numFmt. The value is a clone of the current culture's
        /// number format with only the decimal separator forced to '.', so ParseDouble reads dots
        /// whatever the Windows locale.
        /// </summary>
        public static NumberFormatInfo NumFmt {
            get {
                if (numFmt == null) {
                    CultureInfo curr = CultureInfo.CurrentCulture;
                    // Tämän avulla saadaan oikea formatinfo, koska NumberFormat on myös 
                    // crystall reports:lla nimistä yksi tyyppi.
                    numFmt = new CultureInfo("en-US", false).NumberFormat;                    
                    // Tästä eteenpäin numFmt voidaan kasitella Crystall reportsista riippumattomana.
                    numFmt = (NumberFormatInfo)curr.NumberFormat.Clone();
                    numFmt.NumberDecimalSeparator = ".";
                }
                return numFmt;
            }
        }

        #region Tallennus xml-muotoiseksi tiedostoksi       
        /// <summary>
        /// Only prepares saveFileDialogXml: it creates the NpApRegulationExport folder under the
        /// user's Documents folder if needed and presets that folder and filename in the dialog.
        /// Any exception is swallowed and the result is always true, so SaveXmlFile always goes on
        /// to show the dialog.
        /// </summary>
        public bool SaveFile(XmlDataDocument xdoc, string filename) {
            string myDocuments = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            string file = Path.Combine(myDocuments, "NpApRegulationExport" + Path.DirectorySeparatorChar);
            try {
                if (!Directory.Exists(file)) {
                    Directory.CreateDirectory(file);
                }
                saveFileDialogXml.InitialDirectory = file;
                saveFileDialogXml.FileName = filename;
            }
            catch {}
            
            return true; // ei saveta korjaustietokantaa koneen kiintolevylle
        }

        /// <summary>
        /// Serializes the DataSet with GetXml, loads the text into an XmlDataDocument, asks the
        /// user for a target and saves there. Returns false when the user cancels or when saving
        /// throws (the error is shown), and true after a successful save.
        /// </summary>
        public bool SaveXmlFile(DataSet databasetable) {
            // This opens a saveFileDialog to let the user save the database XML file to their local filesystem
            xml = databasetable.GetXml();
            XmlDataDocument xdoc = new XmlDataDocument();
            xdoc.LoadXml(xml);             
            MessageBox.Show("Tietokannan sisältö tallennetaan tiedostoon, valitse tiedostolle tallennuspaikka.", "Tietokannan tallennus"); 
            // A new dialog is made on each call; it must exist before SaveFile sets its folder and
            // name.
            saveFileDialogXml = new SaveFileDialog();
            saveFileDialogXml.Filter = "xml|*.xml";  // Suodatus xml tiedostotyypin mukaan.
            saveFileDialogXml.FilterIndex = 0;       // Valitsee Filterin indeksin.
            saveFileDialogXml.AddExtension = true;
            if (SaveFile(xdoc, "NpApRegulationExport.xml")){
         
                saveFileDialogXml.Title = "Valitse tietokantatiedoston tallennuspaikka";
                try {
                
                    if (saveFileDialogXml.ShowDialog() != DialogResult.OK) {
                        return false; // Keskeytys
                    }
                    // The user's chosen path is used as is; AddExtension adds .xml when the name
                    // has none.
                    xdoc.Save(saveFileDialogXml.FileName);
                }
                catch (Exception x) {
                    MessageBox.Show("Tiedoston tallennus ei onnistunut.\n\n" + x.Message, "Tietokannan tallennus");
                    return false;
                }
                return true;
            }
            return false;
        }
        #endregion
     
        /// <summary>
        /// Avaa dialogi josta valitaan xml file jolla ollaan tekemisissä.
        /// </summary>
        public string XmlFileUsed() {
 
            // Returns the chosen path, or an empty string on cancel. FindXmlFile treats the empty
            // string as an interruption.
            openFileDialogXml = new OpenFileDialog();
            openFileDialogXml.Filter = "xml|*.xml";   // Suodatus xml tiedostotyypin mukaan.
            openFileDialogXml.FilterIndex = 0;        // Valitsee Filterin indeksin. 
            openFileDialogXml.AddExtension = true;    
            openFileDialogXml.Title = "Tietokantatiedosto (xml)";
            
            if (openFileDialogXml.ShowDialog() != DialogResult.OK) { return ""; }
            
            return openFileDialogXml.FileName;           
        }

        // uudet = uusi, vanha

        public string FindXmlFile(string kaava, int libId, string uudet) {
            // Entry point for import. kaava picks the table set: "A" for VIDKASELI/VIDKATYPE, any
            // other value for the library tables in the compare modes, and "Y" for a full library
            // import. uudet picks the mode: "uusi" adds only new codes, "vanha" also updates
            // changed ones, and "" replaces the tables from the file. dbLog and the statistics are
            // reset first because the comparison methods only append to them.
            this.dbLog = new StringBuilder();

            this.ClearStats();

            MessageBox.Show("Etsi xml-tiedosto, josta tiedonsiirto tietokantaan tehdään.", "Tietokannan luku tiedostosta");

            string xmlfile = this.XmlFileUsed();

            // The log file goes next to the XML file with a .txt extension; for example,
            // export.xml gives export.txt.
            string logfile = Path.ChangeExtension(xmlfile, "txt");

            if (xmlfile == "") {
                return "Keskeytettiin!" + this.errortext;
            }

            if (uudet == "uusi") {
                // Tehdään vertailu - tuodaan vain uudet määräykset
                List<string> uudetmaaraykset;
                if (kaava == "A") { // asemakaavataso
                    uudetmaaraykset = this.VertaaDatabase(xmlfile, uudet);
                }
                else { // yk, mt tai ma -taso
                    uudetmaaraykset = this.VertaaDatabaseYka(xmlfile, uudet, libId);
                }
                // null comes back when the path is empty or when the user chose not to continue
                // after a failed backup.
                if (uudetmaaraykset == null) {
                    return "Keskeytettiin! " + this.errortext;
                }

                // In "uusi" mode only new codes decide whether the log is written, and modified
                // codes are left out of both the message and the log.
                if (this.statsNewRegulations.Count > 0) {
                    this.WriteTransferLog(logfile, false);
                    return "Uusia määräyksiä: " + this.statsNewRegulations.Count +
                        " kpl.\n\nTiedot tehdyistä muutoksista ovat tiedostossa " +
                        Path.GetFileName(logfile) + " (" + Path.GetDirectoryName(logfile) + ").";
                }
                else {
                    return "Ei muutoksia, tietokantaa ei päivitetty.";
                }

            }
            else if (uudet == "vanha") {
                // Tehdään vertailu - tuodaan muuttuneet määräykset
                List<string> uudetmaaraykset;
                if (kaava == "A") { // asemakaavataso
                    uudetmaaraykset = this.VertaaDatabase(xmlfile, uudet);
                }
                else { // yk, mt tai ma -taso
                    uudetmaaraykset = this.VertaaDatabaseYka(xmlfile, uudet, libId);
                }
                if (uudetmaaraykset == null) {
                    return "Keskeytettiin! " + this.errortext;
                }

                // Either count triggers the log, which then lists the modified codes as well.
                if (this.statsNewRegulations.Count > 0 || this.statsModifiedRegulations.Count > 0) {
                    this.WriteTransferLog(logfile, true);
                        return "Uusia määräyksiä: " + this.statsNewRegulations.Count +
                            " kpl.\nMuuttuneita määräyksiä: " + this.statsModifiedRegulations.Count +
                            "  kpl.\n\nTiedot tehdyistä muutoksista ovat tiedostossa " + 
                            Path.GetFileName(logfile) + " (" + Path.GetDirectoryName(logfile) + ").";
                }
                else {
                    return "Ei muutoksia, tietokantaa ei päivitetty.";
                }
            }

            else {
                // Tuodaan kaikki määräykset
                if (uudet == "" && kaava == "Y") {
                    // Full replace of one library's rows from the file, run inside SaveNPAPREG's
                    // transaction.
                    bool databaseson = this.SaveNPAPREG(xmlfile, libId);
                    if (databaseson) {
                        return "Tiedonsiirto tietokantaan onnistui. Päivitetään vielä määräysluettelo.";
                    }
                    else {
                        return "Keskeytettiin! " + this.errortext;
                    }
                }
                if (uudet == "" && kaava == "A") {
                    // Full replace of all VIDKASELI and VIDKATYPE rows, run inside
                    // SaveToDatabase's transaction.
                    bool onko = this.SaveToDatabase(xmlfile);
                    if (onko) {
                        return "Tiedonsiirto tietokantaan onnistui. Päivitetään vielä määräysluettelo.";
                    }
                    else {
                        return "Keskeytettiin! " + this.errortext;
                    }
                }
            }
            // Reached for an empty uudet with a kaava other than "Y" or "A", and for any other
            // uudet value.
            return "Keskeytettiin! " + this.errortext;
        }

        /// <summary>
        /// Builds the log text in this order: the counts, the new codes, the modified codes when
        /// includeModified is set, and then any database errors from dbLog. A failure to write the
        /// file is only reported in a message box; the import result is not affected.
        /// </summary>
        private void WriteTransferLog(string logfile, bool includeModified) {
            StringBuilder b = new StringBuilder();
            b.AppendFormat("Uusia määräyksiä: {0} kpl.\n", this.statsNewRegulations.Count);
            if(includeModified) {
                b.AppendFormat("Muuttuneita määräyksiä: {0} kpl.\n", this.statsModifiedRegulations.Count);
            }
            if (this.statsNewRegulations.Count > 0) {
                b.Append("Tietokantaan lisättiin seuraavat määräykset:\n\n");
                foreach (string koodi in this.statsNewRegulations) {
                    b.Append(koodi + "\n");
                }
                b.Append("\n");
            }

            if (includeModified && this.statsModifiedRegulations.Count > 0) {
                b.Append("Tietokannassa päivitettiin seuraavia määräyksiä:\n\n");
                foreach (string koodi in this.statsModifiedRegulations) {
                    b.Append(koodi + "\n");
                }
                b.Append("\n");
            }

            if (this.dbLog.Length > 0) {
                b.Append("Siirrossa oli tietokantavirheitä:\n");
                b.Append(this.dbLog.ToString());
            }

            try {
                // Line ends are normalized: every CR is removed and each LF becomes CRLF. Text
                // coming from dbLog or exception messages therefore ends up with uniform Windows
                // line breaks.
                b.Replace("\r", "");
                b.Replace("\n", "\r\n");
                // An existing log file with the same name is overwritten.
                using (var w = new StreamWriter(logfile)) {
                    w.Write(b.ToString());
                }
            }
            catch (Exception x) {
                MessageBox.Show("Lokitiedoston kirjoitus ei onnistunut.\n\n" + x.Message, "Virhe tiedonsiirrossa");
            }
        }

        /// <summary>
        /// Lukee halutun nimisen tiedoston, dataset lukee tiedoston samoin tein kuin databaseen tallennettaessa kutsutaan xml formaattiin
        /// </summary>
        public DataSet ReadFile(string dbfile) {
            // Returns a fresh DataBaseDs filled from the file and also keeps it in fileDs.
            this.fileDs = new DataBaseDs();
            fileDs.Clear();
            fileDs.ReadXml(dbfile);
            return fileDs;
        }

        /// <summary>
        /// ExecuteManyQueries: Ajaa D1:ssa useamman kyselyn (esim tunnuksen ja selitteen lisäys), 
        /// palauttaa ArrayListin ilman niitä määräyksiä joiden koodi löytyy D1:stä.
        /// </summary>
        public ArrayList ExecuteManyQueries(ArrayList queries, string tablename) {
    
            OracleDataAdapter adapter = new OracleDataAdapter();
            DataSet ds = new DataSet("Haku");
            int i = 0, rivit1 = 0;
            ArrayList uusirivit = new ArrayList();
            ArrayList vanharivit = new ArrayList();
            
            try {
                // conn is not opened explicitly; FillSchema and Fill open a closed connection
                // themselves and close it again afterwards.
                using (OracleConnection conn = new OracleConnection(this.connstring)) {
                    // Every query fills the same table, tablename, in ds. If the row count is
                    // unchanged after Fill, the query added nothing, and the text between its
                    // first pair of single quotes is taken as the code and added to the result;
                    // otherwise the code goes to vanharivit. For example, a query containing KOODI
                    // = 'X1' that finds no rows puts X1 in the result. Rows merging by a primary
                    // key from FillSchema also leave the count unchanged.
                    for (int j = 0; j < queries.Count; j++) {
                        i++;
                        string query = (string)queries[j];
                        string tableKoodi = tablename;
                        OracleCommand cmd1 = new OracleCommand(query);
                        cmd1.Connection = conn;
                        cmd1.CommandType = CommandType.Text;
                        adapter = new OracleDataAdapter(cmd1);
                        adapter.FillSchema(ds, SchemaType.Source, tableKoodi);
                        rivit1 = ds.Tables[tablename].Rows.Count;
                        adapter.Fill(ds, tableKoodi);
                        if (rivit1 == ds.Tables[tablename].Rows.Count) {
                            // A query without a quoted literal makes uppari[1] throw, which ends
                            // the loop through the catch below.
                            string[] uppari = query.Split('\'');
                            uusirivit.Add(uppari[1]);
                        }
                        else {
                            string[] kopio = query.Split('\'');
                            vanharivit.Add(kopio[1]);
                        }
                    }
                }
            }
            catch (System.Data.ConstraintException ce) {
                // On any error the message is stored in errortext, and the codes collected before
                // the failure are returned.
                this.errortext = ce.Message + "\n" + ce.StackTrace;
                ds = new DataSet();
            }
            catch (OracleException oe) {
                this.errortext = "Oracle: " + oe.Message + "\n" + oe.StackTrace;
                ds = new DataSet();
            }
            catch (Exception se) {
                this.errortext = "System: " + se.Message + "\n" + se.StackTrace;
                ds = new DataSet();
            }       
            return uusirivit;
        }

        // Transaction:
        // An example of using a connection with a managed provider transaction:
        public bool TxManyNonQueries(string connstr, ArrayList sqls) {
            // Runs sqls in order in one transaction, on a new connection built from connstr rather
            // than on oConnection. Returns true after the commit. On an Oracle or system exception
            // it rolls back, stores the message in errortext (with the failing statement for
            // Oracle errors) and returns false. The finally block closes the connection in every
            // case.
            OracleConnection conn = new OracleConnection(connstr);
            OracleDataAdapter adapter = new OracleDataAdapter();
            OracleCommand cmd = conn.CreateCommand();
            OracleTransaction txn = null;
            bool transaction = true;
            string query = "";
            
            try {               
                conn.Open();
                // Gives this connection the same setup the constructor gives oConnection.
                rdb.SetDotAsNumericSeparator(conn);
                
                // The transaction object is associated with the same connection
                txn = conn.BeginTransaction();
               
                // All commands that should participate in the transaction 
                // must have their Transaction property set to the transaction object
                foreach (string sql in sqls) {
                    // query keeps the current statement so the error text can name the one that
                    // failed.
                    query = sql;
                    cmd.CommandText = sql;                
                    cmd.Transaction = txn;
                    cmd.ExecuteNonQuery();
                }
                // If all statements execute successfully, the transaction is committed
                // If one statement fails, the statements before it are undone

                txn.Commit();
            }
            catch (OracleException ex) {
                this.errortext = ex.Message + ": " + query;
                if (txn != null) txn.Rollback(); // Undoes all transactions required
                transaction = false;                               // by the open transaction
            }
            catch (SystemException se) {
                this.errortext = se.Message;
                if (txn != null) txn.Rollback();
                transaction = false;
            }
            finally {
                if (conn.State == ConnectionState.Open) {
                    conn.Close();
                }
            }
            return transaction;
        }
        /// <summary>
        /// Exposes dataBaseDs1 with whatever the Get... methods have appended to it.
        /// </summary>
        public DataSet DataBase1 {
            get { return this.dataBaseDs1; }
        }

        /// <summary>
        /// Appends every active VIDKASELI row (PASSIIVINEN not '1', with null counted as '0') to
        /// dataBaseDs1.VidkaSeli, ordered by KOODI and RIVINO. Null text columns are stored as
        /// empty strings. The table is not cleared first. Errors are shown in a message box and
        /// give false.
        /// </summary>
        public bool GetDataVidkaSeli() {
            string sql = "SELECT KOODI,RIVINO,ARVO,RIVI,KATYPE,LANG FROM VIDKASELI WHERE NVL(PASSIIVINEN,'0') != '1' ORDER BY KOODI,RIVINO";
            OracleCommand cmd1 = new OracleCommand(sql, oConnection);
            try {
                using (OracleDataReader reader = cmd1.ExecuteReader()) {
                    while (reader.Read()) {
                        DataBaseDs.VidkaSeliRow row = dataBaseDs1.VidkaSeli.NewVidkaSeliRow();
                        // KOODI and RIVINO are read without a null check; a null in either raises
                        // an exception, which the catch reports.
                        row.koodi = reader.GetString(0);
                        row.rivino = reader.GetInt32(1);
                        if (!reader.IsDBNull(2)) {
                            row.arvo = reader.GetString(2);
                        }
                        else {
                            row.arvo = "";
                        }

                        if (!reader.IsDBNull(3)) {
                            row.rivi = reader.GetString(3);
                        }
                        else {
                            row.rivi = "";
                        }

                        if (!reader.IsDBNull(4)) {
                            row.katype = reader.GetString(4);
                        }
                        else {
                            row.katype = "";
                        }

                        if (!reader.IsDBNull(5)) {
                            row.lang = reader.GetString(5);
                        }
                        else {
                            row.lang = "";
                        }

                        dataBaseDs1.VidkaSeli.AddVidkaSeliRow(row);
                    }
                }
            }
            catch (OracleException ce) {
                MessageBox.Show(ce.Message, "Tietokannan hakuvirhe");
                return false;
            }
            catch (Exception e) {
                MessageBox.Show(e.ToString(), "Tietokannan hakuvirhe");
                return false;
            }
            cmd1.Dispose();
            return true;
        }

        /// <summary>
        /// Appends the VIDKATYPE rows whose KOODI has at least one active VIDKASELI row, so types
        /// of passive codes stay out of exports and backups. A null PIKAVALINTA becomes "0", and
        /// other null texts become empty strings.
        /// </summary>
        public bool GetDataVidkaType() {
            string sql = "SELECT KENTTA,KOODI,KUVAUS,VIITE,TASO,PIKAVALINTA,KATKAISUESTO FROM VIDKATYPE WHERE KOODI IN (SELECT KOODI FROM VIDKASELI WHERE NVL(PASSIIVINEN,'0') != '1') ORDER BY KOODI";
            OracleCommand cmd2 = new OracleCommand(sql, oConnection);
            try {
                using (OracleDataReader reader = cmd2.ExecuteReader()) {
                    while (reader.Read()) {
                        DataBaseDs.VidkaTypeRow row = dataBaseDs1.VidkaType.NewVidkaTypeRow();
                        row.kentta = reader.GetString(0);
                        row.koodi = reader.GetString(1);
                        if (!reader.IsDBNull(2)) {
                            row.kuvaus = reader.GetString(2);
                        }
                        else {
                            row.kuvaus = "";
                        }
                        if (!reader.IsDBNull(3)) {
                            row.viite = reader.GetString(3);
                        }
                        else {
                            row.viite = "";
                        }
                        if (!reader.IsDBNull(4)) {
                            row.taso = reader.GetString(4);
                        }
                        else {
                            row.taso = "";
                        }
                        if (!reader.IsDBNull(5)) {
                            row.pikavalinta = reader.GetString(5);
                        }
                        else {
                            row.pikavalinta = "0";
                        }

                        if (!reader.IsDBNull(6)) {
                            row.katkaisuesto = reader.GetString(6);
                        }
                        else {
                            row.katkaisuesto = "";
                        }
                        dataBaseDs1.VidkaType.AddVidkaTypeRow(row);
                    }
                }
            }
            catch (OracleException ce) {
                MessageBox.Show(ce.Message, "Tietokannan hakuvirhe");
                return false;
            }
            catch (Exception e) {
                MessageBox.Show(e.ToString(), "Tietokannan hakuvirhe");
                return false;
            }
            cmd2.Dispose();
            return true;
        }

        /// <summary>
        /// Rebuilds EXPORTINFO from the first VIDKADBVER row (if there is one), adding the export
        /// time and the application version. It then appends a DbVersion row from
        /// mainForm.tietoKantaVersio without clearing that table. SaveToDatabase later reads the
        /// DbVersion value from an imported file to compare it with the running program.
        /// </summary>
        public bool GetDataBaseVersion() {
            dataBaseDs1.EXPORTINFO.Clear();
            DataBaseDs.EXPORTINFORow row = dataBaseDs1.EXPORTINFO.NewEXPORTINFORow();
            DatabaseDsAsemakaavaTableAdapters.VIDKADBVERTableAdapter adapter = new RegulationEditor.DatabaseDsAsemakaavaTableAdapters.VIDKADBVERTableAdapter();
            // Points the adapter at the same database as oConnection.
            adapter.Connection.ConnectionString = this.connstring;
            DatabaseDsAsemakaava.VIDKADBVERDataTable tabletype2 = adapter.GetData();

            // An empty VIDKADBVER leaves EXPORTINFO empty but doesn't make the method fail, unlike
            // GetDataBaseVersionYk.
            if (tabletype2.Rows.Count > 0) {
                row.KATYPE = tabletype2[0].KATYPE;
                row.VER = tabletype2[0].VER;
                row.VERINFO = tabletype2[0].VERINFO;
                row.EXPORTDATE = System.DateTime.Now;
                row.APPVER = RegulationEditor.VersionInfo.VersionNumber;
                dataBaseDs1.EXPORTINFO.AddEXPORTINFORow(row);
            }

            DataBaseDs.DbVersionRow row2 = dataBaseDs1.DbVersion.NewDbVersionRow();
            row2.version = mainForm.tietoKantaVersio.ToString();
            if (row2.version == null) return false;
            dataBaseDs1.DbVersion.AddDbVersionRow(row2);

            return true;
        }
        /// <summary>
        /// Adds the current database name and version rows to dataBaseDs1. With varmistus ==
        /// "varmistus" (the backup path) it stops there. Otherwise it opens the save dialog through
        /// SaveXmlFile and returns that result. VidkaSeli and VidkaType should be filled
        /// beforehand, because the whole DataSet is written.
        /// </summary>
        public bool GetDataBaseName(string varmistus) {
            DataBaseDs.DbNameRow row1 = dataBaseDs1.DbName.NewDbNameRow();            
            row1.name = mainForm.tietoKanta;
            if (row1.name == null) return false;
            dataBaseDs1.DbName.AddDbNameRow(row1);

            if (GetDataBaseVersion()) {
                if (varmistus == "varmistus") {
                    return true;
                }
                if (SaveXmlFile(dataBaseDs1)) {
                        return true;
                }
                    else {
                        return false;
                    }
            }
            return false;
        }


        /// <summary>
        /// Käy läpi vertailtavan tietokantatiedoston ja databasen ja selvittää
        /// eroavaisuudet. Päivittää tietokantaan uudet määräykset.
        /// </summary>
        public List<string> VertaaDatabase(string dbfile, string uusivanha) {

            // Read file:
            if (dbfile == null || dbfile == "") return null;
            // An empty or null path has already returned null above. The file is read into
            // compareDs for HandleVidkaseli and HandleVidkatype.
            this.compareDs = new DataBaseDs();
            compareDs.ReadXml(dbfile);
            
            this.sqllist = new ArrayList();
            // On the database side both tables are loaded in full into asemakaavaDs, where changes
            // are staged and later written by UpdateDatabaseAsemakaava.
            RegulationEditor.DatabaseDsAsemakaavaTableAdapters.VIDKASELITableAdapter vidkaseliTA = new RegulationEditor.DatabaseDsAsemakaavaTableAdapters.VIDKASELITableAdapter();
            RegulationEditor.DatabaseDsAsemakaavaTableAdapters.VIDKATYPETableAdapter vidkatypeTA = new RegulationEditor.DatabaseDsAsemakaavaTableAdapters.VIDKATYPETableAdapter();
            DatabaseDsAsemakaava asemakaavaDs = new DatabaseDsAsemakaava();

            vidkatypeTA.Connection.ConnectionString = this.connstring;
            vidkaseliTA.Connection.ConnectionString = this.connstring;
            
            vidkatypeTA.Fill(asemakaavaDs.VIDKATYPE);
            vidkaseliTA.Fill(asemakaavaDs.VIDKASELI);
            
            List<string> uudetkoodit = new List<string>();
            List<string> vertailtavatkoodit = new List<string>();
            List<string> kannankoodit = new List<string>();
            List<string> vertailtavataklangit = new List<string>();
            
            // The four lists are: kannankoodit, codes already in the database; uudetkoodit, file
            // codes not in it; vertailtavatkoodit, every file code; vertailtavataklangit, every
            // language in the file. Contains deduplicates each one. For example, a file with
            // A1/FIN, A1/SWE and B2/FIN, compared with a database holding A1, gives new {B2},
            // codes {A1, B2} and languages {FIN, SWE}.
            foreach (DatabaseDsAsemakaava.VIDKASELIRow rivi in asemakaavaDs.VIDKASELI) {
                if (!kannankoodit.Contains(rivi.KOODI)) {
                    kannankoodit.Add(rivi.KOODI);
                }
            }

            foreach (DataBaseDs.VidkaSeliRow rivi in compareDs.VidkaSeli) {
                if (!kannankoodit.Contains(rivi.koodi) && !uudetkoodit.Contains(rivi.koodi)) {
                    uudetkoodit.Add(rivi.koodi);
                }
                if (!vertailtavatkoodit.Contains(rivi.koodi)) {
                    vertailtavatkoodit.Add(rivi.koodi);
                }
                if (!vertailtavataklangit.Contains(rivi.lang)) {
                    vertailtavataklangit.Add(rivi.lang);
                }
            }

            // Sorting fixes the processing order and the order in which codes appear in the log.
            uudetkoodit.Sort();
            vertailtavatkoodit.Sort();
            kannankoodit.Sort();
            vertailtavataklangit.Sort();

            // New codes enter the statistics here, before any rows are staged or written.
            this.statsNewRegulations.AddRange(uudetkoodit);
            bool onlyNewRegulations = uusivanha == "uusi";
            // When nothing is new in "uusi" mode, the empty list is returned without touching the
            // database or taking a backup.
            if (onlyNewRegulations && uudetkoodit.Count == 0) return uudetkoodit;

            // Every file code is tried with every file language, including pairs the file doesn't
            // contain. For such a pair HandleVidkaseli sees no file rows, so in "vanha" mode the
            // database rows of that code and language are deleted. Languages absent from the file,
            // and codes that exist only in the database, are never looked at.
            foreach (string koodi in vertailtavatkoodit) {
                foreach (string lang in vertailtavataklangit) {
                    this.HandleVidkaseli(lang, koodi, asemakaavaDs, onlyNewRegulations);
                }
            }
            this.HandleVidkatype(asemakaavaDs, onlyNewRegulations);

            // A backup is taken only when existing rows will be changed or deleted; pure additions
            // go ahead without one. If the backup fails, the user may stop, and that returns null.
            if (asemakaavaDs.HasChanges(DataRowState.Modified) || asemakaavaDs.HasChanges(DataRowState.Deleted)) {
                if (!this.CreateBackupAK(dbfile)) {
                    var d = MessageBox.Show("Varmuuskopion ottaminen tietokannasta epäonnistui. Jatketaanko?", "Jatketaanko?", MessageBoxButtons.YesNo);
                    if (d == DialogResult.No) return null;
                }
            }

            try {
                // Exceptions that escape the per-row handling are logged in dbLog rather than
                // thrown, so the caller still gets the list of new codes.
                this.UpdateDatabaseAsemakaava(asemakaavaDs, vidkaseliTA, vidkatypeTA, this.dbLog);
            }
            catch (Exception x) {
                this.dbLog.Append("Virhe asemakaava-tietokannan päivityksessä:\n" + x.Message);
            }

            if (dbLog.Length > 0) {
                MessageBox.Show(this.dbLog.ToString(), "Tietokantavirheitä");
            }
            // Returns the new codes. In "vanha" mode, changes to existing codes show up only in
            // statsModifiedRegulations.
            return uudetkoodit;
        }

        /// <summary>
        /// Reads the active VIDKASELI rows, their VIDKATYPE rows and the database name and version
        /// into dataBaseDs1. It then writes the XML into the folder of origfilename, under a name
        /// made of the current time as yyyy-MM-dd-HH-mm-ss followed by -NpAp-AK-backup.xml. Each
        /// step runs only if the previous one succeeded, and any failure or exception gives false.
        /// </summary>
        private bool CreateBackupAK(string origfilename) {
            try {
                bool success1 = false;
                bool success2 = false;
                bool success3 = false;

                // Haetaan varmistuskopio tietokannasta
                success1 = this.GetDataVidkaSeli();
                if (success1) success2 = this.GetDataVidkaType();
                // Lisää databasen nimi tiedostoon
                if (success2) success3 = this.GetDataBaseName("varmistus");

                if (!success3) return false;

                string directory = Path.GetDirectoryName(origfilename);
                string xml = this.dataBaseDs1.GetXml();
                string filename = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + "-NpAp-AK-backup.xml";
                XmlDataDocument xdoc = new XmlDataDocument();
                xdoc.LoadXml(xml);
                xdoc.Save(Path.Combine(directory, filename));

                return true;
            }
            catch {
                return false;
            }
        }

        /// <summary>
        /// Writes the staged changes row by row in three passes: deletions, then additions, then
        /// modifications. Each row goes through its own adapter call. A failing row is logged to
        /// dbLog with its key, and the remaining rows are still written.
        /// </summary>
        private void UpdateDatabaseAsemakaava(DatabaseDsAsemakaava asemakaavaDs, DatabaseDsAsemakaavaTableAdapters.VIDKASELITableAdapter vidkaseliTA, DatabaseDsAsemakaavaTableAdapters.VIDKATYPETableAdapter vidkatypeTA, StringBuilder dbLog) {
            // GetChanges returns a copy holding only the rows in that state, or null when there
            // are none, hence the null checks.
            DatabaseDsAsemakaava dsdelete = asemakaavaDs.GetChanges(DataRowState.Deleted) as DatabaseDsAsemakaava;
            if (dsdelete != null) {
                foreach (DatabaseDsAsemakaava.VIDKASELIRow r in dsdelete.VIDKASELI) {
                    try {
                        // A deleted row gives its values only through DataRowVersion.Original, so
                        // the key is read that way.
                        vidkaseliTA.DeleteVidkaseli((string)r["KOODI", DataRowVersion.Original], (decimal)r["RIVINO", DataRowVersion.Original], (string)r["LANG", DataRowVersion.Original]);
                    }
                    catch {
                        dbLog.AppendFormat("Virhe VIDKASELI poistossa: KOODI '{0}' RIVINO '{1}' LANG '{2}\n", r.KOODI, r.RIVINO, r.LANG);
                    }
                }
            }

            DatabaseDsAsemakaava dsadd = asemakaavaDs.GetChanges(DataRowState.Added) as DatabaseDsAsemakaava;
            if (dsadd != null) {
                foreach (DatabaseDsAsemakaava.VIDKASELIRow r in dsadd.VIDKASELI) {
                    try {
                        vidkaseliTA.Insert(r.KOODI, r.RIVINO, r.ARVO, r.RIVI, r.KATYPE, r.LANG);
                    }
                    catch {
                        dbLog.AppendFormat("Virhe VIDKASELI lisäys: KOODI '{0}' RIVINO '{1}' LANG '{2}\n", r.KOODI, r.RIVINO, r.LANG);
                    }
                }
                foreach (DatabaseDsAsemakaava.VIDKATYPERow r in dsadd.VIDKATYPE) {
                    try {
                        vidkatypeTA.Insert(r.KENTTA, r.KOODI, r.KUVAUS, r.VIITE, r.TASO, r.PIKAVALINTA, r.KATKAISUESTO);
                    }
                    catch {
                        dbLog.AppendFormat("Virhe VIDKATYPE lisäys: KOODI '{0}' KENTTA '{1}'\n", r.KOODI, r.KENTTA);
                    }
                }
            }

            DatabaseDsAsemakaava dsmodified = asemakaavaDs.GetChanges(DataRowState.Modified) as DatabaseDsAsemakaava;
            if (dsmodified != null) {
                foreach (DatabaseDsAsemakaava.VIDKASELIRow r in dsmodified.VIDKASELI) {
                    try {
                        vidkaseliTA.UpdateVidkaseli(r.ARVO, r.RIVI, r.KATYPE, r.KOODI, r.RIVINO, r.LANG);
                    }
                    catch {
                        dbLog.AppendFormat("Virhe VIDKASELI muokkaus: KOODI '{0}' RIVINO '{1}' LANG '{2}\n", r.KOODI, r.RIVINO, r.LANG);
                    }
                }
                foreach (DatabaseDsAsemakaava.VIDKATYPERow r in dsmodified.VIDKATYPE) {
                    try {
                        vidkatypeTA.UpdateVidkatype(r.KUVAUS, r.VIITE, r.TASO, r.PIKAVALINTA, r.KATKAISUESTO, r.KENTTA, r.KOODI);
                    }
                    catch {
                        dbLog.AppendFormat("Virhe VIDKATYPE muokkaus: KOODI '{0}' KENTTA '{1}'\n", r.KOODI, r.KENTTA);
                    }
                }
            }
        }


        private void ClearStats() {
            this.statsModifiedRegulations.Clear();
            this.statsNewRegulations.Clear();
        }

        private void StatsNewRegulation(string s) {
            if (!this.statsNewRegulations.Contains(s)) {
                this.statsNewRegulations.Add(s);
            }
        }

        /// <summary>
        /// Keeps each modified code only once, even when several of its rows or both tables change.
        /// </summary>
        private void StatsModifiedRegulation(string s) {
            if (!this.statsModifiedRegulations.Contains(s)) {
                this.statsModifiedRegulations.Add(s);
            }
        }

        /// <summary>
        /// Matches each file VIDKATYPE row to database rows by KENTTA and KOODI. With no match, the
        /// row is staged as new in both modes. With one match, "vanha" mode copies the differing
        /// columns over and counts the code as modified. With several matches, a message is shown
        /// and the file row is skipped.
        /// </summary>
        private void HandleVidkatype(DatabaseDsAsemakaava asemakaavaDs, bool onlyNewRegulations) {
            foreach (DataBaseDs.VidkaTypeRow compare in compareDs.VidkaType) {
                StringBuilder log = new StringBuilder();
                DatabaseDsAsemakaava.VIDKATYPEDataTable table = asemakaavaDs.VIDKATYPE;
                DatabaseDsAsemakaava.VIDKATYPERow[] r = table.Select("KENTTA = '" + compare.kentta + "' AND KOODI = '" + compare.koodi + "'") as DatabaseDsAsemakaava.VIDKATYPERow[];
                if (r.Length > 1) {
                    MessageBox.Show("Tietokannassa on useampi rivi VIDKATYPE-taulussa samalla kentta- ja koodi-arvolla.", "Virhe tiedonsiirrossa");                    continue;
                }
                else if (r.Length == 0) {
                    asemakaavaDs.VIDKATYPE.AddVIDKATYPERow(compare.kentta, compare.koodi, compare.kuvaus, compare.viite, compare.taso, compare.pikavalinta,
                        compare.katkaisuesto);
                }
                else {
                    if (!onlyNewRegulations) {
                        DatabaseDsAsemakaava.VIDKATYPERow target = r[0];
                        // Each column is assigned only when it differs, so RowState turns Modified
                        // only on a real change and the statistics count just those codes.
                        if (target.KATKAISUESTO != compare.katkaisuesto) {
                            target.KATKAISUESTO = compare.katkaisuesto;
                        }
                        if (target.KUVAUS != compare.kuvaus) {
                            target.KUVAUS = compare.kuvaus;
                        }
                        if (target.PIKAVALINTA != compare.pikavalinta) {
                            target.PIKAVALINTA = compare.pikavalinta;
                        }
                        if (target.TASO != compare.taso) {
                            target.TASO = compare.taso;
                        }
                        if (target.VIITE != compare.viite) {
                            target.VIITE = compare.viite;
                        }
                        if (target.RowState == DataRowState.Modified) {
                            this.StatsModifiedRegulation(target.KOODI);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lines up the database rows of one code and language with the file rows by position, both
        /// ordered by row number. Extra file rows are appended, surplus database rows at the end
        /// are deleted, and each position then gets the file's ARVO, KATYPE and RIVI. In "uusi"
        /// mode a pair that already exists in the database is left alone. For example, file rows
        /// 1–3 against database rows 1–5: rows 4 and 5 are deleted and rows 1–3 are updated.
        /// </summary>
        private void HandleVidkaseli(string lang, string code, DatabaseDsAsemakaava asemakaavaDs, bool onlyNewRegulations) {
            DataBaseDs.VidkaSeliDataTable table1 = compareDs.VidkaSeli; 
            DataBaseDs.VidkaSeliRow[] compare = table1.Select("koodi = '" + code + "' and lang = '" + lang + "'", "rivino") as DataBaseDs.VidkaSeliRow[]; 
            DatabaseDsAsemakaava.VIDKASELIDataTable table2 = asemakaavaDs.VIDKASELI;
            DatabaseDsAsemakaava.VIDKASELIRow[] asemakaava = table2.Select("KOODI = '" + code + "' and lang = '" + lang + "'", "RIVINO") as DatabaseDsAsemakaava.VIDKASELIRow[]; 

            StringBuilder log = new StringBuilder();
            if (asemakaava.Length > 0) {
                if (onlyNewRegulations) { 
                    return; 
                } 
            }
            if (compare.Length > asemakaava.Length) {
                // Rows are added from index x onward, so only the file rows beyond the database's
                // count are added, and they keep the file's RIVINO. The code counts as modified
                // only if it already had rows here; a completely new code is already in
                // statsNewRegulations.
                int x = asemakaava.Length; // olemassaolevien rivien määrä
                int y = compare.Length - x; // lisättävien rivien määrä
                log.AppendFormat("Lisätään {0} rivi{1}.\n", y, y > 1 ? "ä" : "");
                for (int i = x; i < compare.Length; i++) {
                    DataBaseDs.VidkaSeliRow row = compare[i];
                    asemakaavaDs.VIDKASELI.AddVIDKASELIRow(row.koodi, row.rivino, row.arvo, row.rivi, row.katype, row.lang);
                }
                if (asemakaava.Length > 0) {
                    this.StatsModifiedRegulation(asemakaava[0].KOODI);
                }
            }
            // Database rows past the file's count are deleted from the end; for example, 5 rows
            // against 2 deletes indexes 2–4. They stay in the table marked Deleted until
            // UpdateDatabaseAsemakaava writes them.
            if (compare.Length < asemakaava.Length) {
                int x = asemakaava.Length;  // olemassaolevien rivien määrä
                int y = x - compare.Length; // poistettavien rivien määrä
                log.AppendFormat("Poistetaan {0} rivi{1}.\n", y, y > 1 ? "ä" : "");
                for (int i = compare.Length; i < x; i++) {
                    asemakaava[i].Delete();
                }
                this.StatsModifiedRegulation(code);
            }
            // Select leaves out rows marked Deleted and includes added ones. Re-reading both sides
            // after a count change therefore makes the arrays equally long for the
            // position-by-position loop.
            if (compare.Length != asemakaava.Length) { // Rivien määrä muuttui, luetaan taulut uudestaan.
                compare = table1.Select("koodi = '" + code + "' and lang = '" + lang + "'", "rivino") as DataBaseDs.VidkaSeliRow[];
                asemakaava = table2.Select("KOODI = '" + code + "' and lang = '" + lang + "'", "RIVINO") as DatabaseDsAsemakaava.VIDKASELIRow[];
            }
            // Matching is purely by position after sorting. RIVINO itself is not compared or
            // copied, so rows that already existed keep the database's numbering even if the file
            // numbers them differently.
            for (int i = 0; i < compare.Length; i++) {
                if (asemakaava[i].ARVO != compare[i].arvo) {
                    asemakaava[i].ARVO = compare[i].arvo;
                }
                if (asemakaava[i].KATYPE != compare[i].katype) {
                    asemakaava[i].KATYPE = compare[i].katype;
                }
                if (asemakaava[i].RIVI != compare[i].rivi) {
                    asemakaava[i].RIVI = compare[i].rivi;
                }
                if (asemakaava[i].RowState == DataRowState.Modified) {
                    this.StatsModifiedRegulation(asemakaava[i].KOODI);
                }
            }
        }

        /// <summary>
        /// Replaces all VIDKASELI and VIDKATYPE rows with the file's. The backup must come first,
        /// because CreateBackupAK fills dataBaseDs1, which is then cleared and loaded from the
        /// file. The deletes and all inserts share one transaction on oConnection, so any failure
        /// rolls everything back, shows the error and returns false.
        /// </summary>
        public bool SaveToDatabase(string dbfile) {
            bool success1 = this.CreateBackupAK(dbfile);
            if (!success1) {
                DialogResult d = MessageBox.Show("Varmuuskopion ottaminen tietokannasta epäonnistui. Jatketaanko?", "Jatketaanko?", MessageBoxButtons.YesNo);
                if (d == DialogResult.No) return false;
            }
          
            // Declining here returns false with no further message.
            if (MessageBox.Show("Tyhjennetään tietokannasta tarvittavat taulut. Jatketaanko?", "", MessageBoxButtons.YesNo) == DialogResult.Yes) {
                dataBaseDs1.Clear();
                dataBaseDs1.ReadXml(dbfile);

                // Both versions go through ParseDouble, which turns the comma back into a dot, so
                // "3.1" parses as 3.1. The import stops before anything is deleted when the file's
                // DbVersion is higher than the running program's. A file without a DbVersion row
                // makes Rows[0] throw out of this method.
                var ver1 = ParseDouble(mainForm.tietoKantaVersio.Replace(".", ","));
                var ver2 = ParseDouble(dataBaseDs1.Tables["DbVersion"].Rows[0].ItemArray[0].ToString().Replace(".", ","));
                if (ver1 < ver2) {
                    return false;   //muutetaan tietokantaa uudemmalla ohjelmaversiolla
                }

                // From here on, every failure path rolls back txn before returning.
                OracleTransaction txn = this.oConnection.BeginTransaction();
                // VIDKATYPE is emptied before VIDKASELI, and refilled after it.
                string sql = "DELETE FROM VIDKATYPE";
                OracleCommand cmd3;
                try {
                    cmd3 = new OracleCommand(sql, this.oConnection);
                    cmd3.Transaction = txn;
                    cmd3.ExecuteNonQuery();
                    cmd3.Dispose();
                }
                catch (OracleException ce) {
                    txn.Rollback();
                    MessageBox.Show(ce.Message, "Virhe tietokannan alustuksessa");
                    return false;
                }
                catch (Exception e) {
                    txn.Rollback();
                    MessageBox.Show(e.ToString(), "Virhe tietokannan alustuksessa");
                    return false;
                }



                string sql1 = "DELETE FROM VIDKASELI";
                OracleCommand cmd4;
                try {
                    cmd4 = new OracleCommand(sql1, this.oConnection);
                    cmd4.Transaction = txn;
                    cmd4.ExecuteNonQuery();
                    cmd4.Dispose();
                }
                catch (OracleException ce) {
                    txn.Rollback();
                    MessageBox.Show(ce.Message, "Virhe tietokannan alustuksessa");
                    return false;
                }
                catch (Exception e) {
                    txn.Rollback();
                    MessageBox.Show(e.ToString(), "Virhe tietokannan alustuksessa");
                    return false;
                }

                MessageBox.Show("Luetaan tiedostosta \"" + dbfile + "\" taulujen \"VIDKATYPE\" ja \"VIDKASELI\" sisällöt.", "Tiedonsiirto tiedostosta");
                
                if (dataBaseDs1.Tables.Contains("VidkaSeli")) {
                    for (int kohta = 0; kohta < dataBaseDs1.Tables["VidkaSeli"].Rows.Count; kohta++) {
                        // Columns are taken by position in the order lang, koodi, rivino, arvo,
                        // rivi, katype. A missing language becomes "FIN".
                        string uusilang = dataBaseDs1.Tables["VidkaSeli"].Rows[kohta].ItemArray[0].ToString();
                        if (uusilang == "" || uusilang == null) {
                            uusilang = "FIN";
                        }
                        // Values go in as bound parameters, all as strings from ToString, so
                        // conversion to the column types is left to the database.
                        sql = "INSERT INTO VIDKASELI(LANG,KOODI,RIVINO,ARVO,RIVI,KATYPE) VALUES( :pLang, :pKoodi, :pRivino, :pArvo, :pRivi, :pKatype) ";
                        try {
                            cmd3 = new OracleCommand(sql, this.oConnection);
                            cmd3.Transaction = txn;
                            cmd3.Parameters.AddWithValue("pLang", uusilang);
                            cmd3.Parameters.AddWithValue("pKoodi", dataBaseDs1.Tables["VidkaSeli"].Rows[kohta].ItemArray[1].ToString());
                            cmd3.Parameters.AddWithValue("pRivino", dataBaseDs1.Tables["VidkaSeli"].Rows[kohta].ItemArray[2].ToString());
                            cmd3.Parameters.AddWithValue("pArvo", dataBaseDs1.Tables["VidkaSeli"].Rows[kohta].ItemArray[3].ToString());
                            cmd3.Parameters.AddWithValue("pRivi", dataBaseDs1.Tables["VidkaSeli"].Rows[kohta].ItemArray[4].ToString());
                            cmd3.Parameters.AddWithValue("pKatype", dataBaseDs1.Tables["VidkaSeli"].Rows[kohta].ItemArray[5].ToString());
                            cmd3.ExecuteNonQuery();
                            cmd3.Dispose();
                        }
                        catch (OracleException ce) {
                            txn.Rollback();
                            MessageBox.Show(ce.Message, "Virhe tietokannan alustuksessa");
                            return false;
                        }
                        catch (Exception e) {
                            txn.Rollback();
                            MessageBox.Show(e.ToString(), "Virhe tietokannan alustuksessa");
                            return false;
                        }
                    }
                }

                if (dataBaseDs1.Tables.Contains("VidkaType")) {
                    for (int kohta = 0; kohta < dataBaseDs1.Tables["VidkaType"].Rows.Count; kohta++) {
                        sql = "INSERT INTO VIDKATYPE(KENTTA,KOODI,KUVAUS,VIITE,TASO,PIKAVALINTA,KATKAISUESTO) VALUES( :pKentta, :pKoodi, :pKuvaus, :pViite, :pTaso, :pPikavalinta, :pKatkaisuesto) ";
                        try {
                            cmd3 = new OracleCommand(sql, this.oConnection);
                            cmd3.Transaction = txn;
                            // VidkaType columns are taken by position in the order kentta, koodi,
                            // kuvaus, viite, taso, pikavalinta, katkaisuesto.
                            cmd3.Parameters.AddWithValue("pKentta", dataBaseDs1.Tables["VidkaType"].Rows[kohta].ItemArray[0].ToString());
                            cmd3.Parameters.AddWithValue("pKoodi", dataBaseDs1.Tables["VidkaType"].Rows[kohta].ItemArray[1].ToString());
                            cmd3.Parameters.AddWithValue("pKuvaus", dataBaseDs1.Tables["VidkaType"].Rows[kohta].ItemArray[2].ToString());
                            cmd3.Parameters.AddWithValue("pViite", dataBaseDs1.Tables["VidkaType"].Rows[kohta].ItemArray[3].ToString());
                            cmd3.Parameters.AddWithValue("pTaso", dataBaseDs1.Tables["VidkaType"].Rows[kohta].ItemArray[4].ToString());
                            cmd3.Parameters.AddWithValue("pPikavalinta", dataBaseDs1.Tables["VidkaType"].Rows[kohta].ItemArray[5].ToString());
                            cmd3.Parameters.AddWithValue("pKatkaisuesto", dataBaseDs1.Tables["VidkaType"].Rows[kohta].ItemArray[6].ToString());
                            cmd3.ExecuteNonQuery();
                            cmd3.Dispose();
                        }
                        catch (OracleException ce) {
                            txn.Rollback();
                            MessageBox.Show(ce.Message, "Virhe tietokannan alustuksessa");
                            return false;
                        }
                        catch (Exception e) {
                            txn.Rollback();
                            MessageBox.Show(e.ToString(), "Virhe tietokannan alustuksessa");
                            return false;
                        }
                    }
                }

                // The commit happens only after every row of both tables has been inserted.
                txn.Commit();
                return true;
            }
            return false;
        }

        // yka:
        /// <summary>
        /// Tunnukset ja määräykset maankäyttö- ja rakentamiskaavatasolle.
        /// Database yleiskaava taulut - NPAPREG.
        /// Käy läpi vertailtavan tietokantatiedoston ja databasen ja selvittää
        /// eroavaisuudet. Päivittää tietokantaan uudet määräykset.
        /// </summary>
        private List<string> VertaaDatabaseYka(string file, string uusivanha, int libId) {
            // Read file:
            if (file == null || file == "") return null;

            // Luodaan tietokannan sisältö yleiskaavan DataSettiin.
            DatabaseDsYleiskaava yleiskaavaDs = new DatabaseDsYleiskaava();

            // Description and settings rows are loaded for libId only. The lookup tables for
            // types, legend types and map types are loaded in full for CheckForeignKeysValid.
            RegulationEditor.DatabaseDsYleiskaavaTableAdapters.NPAPREGDESCTableAdapter descTA = new RegulationEditor.DatabaseDsYleiskaavaTableAdapters.NPAPREGDESCTableAdapter();
            RegulationEditor.DatabaseDsYleiskaavaTableAdapters.NPAPREGLEGENDTYPESTableAdapter legendTypesTA = new RegulationEditor.DatabaseDsYleiskaavaTableAdapters.NPAPREGLEGENDTYPESTableAdapter();
            RegulationEditor.DatabaseDsYleiskaavaTableAdapters.NPAPREGLIBTableAdapter libTA = new RegulationEditor.DatabaseDsYleiskaavaTableAdapters.NPAPREGLIBTableAdapter();
            RegulationEditor.DatabaseDsYleiskaavaTableAdapters.NPAPREGMAPTYPESTableAdapter mapTypesTA = new RegulationEditor.DatabaseDsYleiskaavaTableAdapters.NPAPREGMAPTYPESTableAdapter();
            RegulationEditor.DatabaseDsYleiskaavaTableAdapters.NPAPREGSETTINGSTableAdapter settingsTA = new RegulationEditor.DatabaseDsYleiskaavaTableAdapters.NPAPREGSETTINGSTableAdapter();
            RegulationEditor.DatabaseDsYleiskaavaTableAdapters.NPAPREGTYPESTableAdapter typeTA = new RegulationEditor.DatabaseDsYleiskaavaTableAdapters.NPAPREGTYPESTableAdapter();          

            // Uusi ds tietokannan NPAPREGSETTINGS ja NPAPREGDESC sisällölle. Muuttujaan compareYkDs 
            // luetaan vertailtava tietokantatiedosto.
            descTA.Connection.ConnectionString = this.connstring;
            legendTypesTA.Connection.ConnectionString = this.connstring;
            libTA.Connection.ConnectionString = this.connstring;
            mapTypesTA.Connection.ConnectionString = this.connstring;
            settingsTA.Connection.ConnectionString = this.connstring;
            typeTA.Connection.ConnectionString = this.connstring;

            descTA.FillByReglibid(yleiskaavaDs.NPAPREGDESC, libId);
            legendTypesTA.Fill(yleiskaavaDs.NPAPREGLEGENDTYPES);
            libTA.Fill(yleiskaavaDs.NPAPREGLIB);
            mapTypesTA.Fill(yleiskaavaDs.NPAPREGMAPTYPES);
            settingsTA.FillByReglibid(yleiskaavaDs.NPAPREGSETTINGS, libId);
            typeTA.Fill(yleiskaavaDs.NPAPREGTYPES);

            // Luetaan tietokantatiedosto muuttujaan.
            compareYkDs = new DataTransDs();
            // The comparison file goes into compareYkDs. Its own REGLIBID values are not used to
            // select rows; everything is matched within libId.
            compareYkDs.ReadXml(file);

            List<string> uudetkoodit = new List<string>();
            List<string> vertailtavatkoodit = new List<string>();
            List<string> kannankoodit = new List<string>();
            List<string> vertailtavataklangit = new List<string>();

            // The code lists are built as in VertaaDatabase, but from NPAPREGDESC. A code
            // therefore counts as existing when it has description rows in this library, whatever
            // NPAPREGSETTINGS holds.
            foreach (DatabaseDsYleiskaava.NPAPREGDESCRow row in yleiskaavaDs.NPAPREGDESC) {
                if (!kannankoodit.Contains(row.REGCODE)) {
                    kannankoodit.Add(row.REGCODE);
                }
            }

            foreach (DataTransDs.NPAPREGDESCRow row in compareYkDs.NPAPREGDESC) {
                if (!kannankoodit.Contains(row.REGCODE) && !uudetkoodit.Contains(row.REGCODE)) {
                    uudetkoodit.Add(row.REGCODE);
                }
                if (!vertailtavatkoodit.Contains(row.REGCODE)) {
                    vertailtavatkoodit.Add(row.REGCODE);
                }
                if (!vertailtavataklangit.Contains(row.REGDESCLANG)) {
                    vertailtavataklangit.Add(row.REGDESCLANG);
                }
            }

            // Järjestetään.
            uudetkoodit.Sort();
            vertailtavatkoodit.Sort();
            kannankoodit.Sort();
            vertailtavataklangit.Sort();

            // Works as in VertaaDatabase, except that HandleNpapregsettings may later remove a
            // code from the new list if its settings row fails the lookup check.
            this.statsNewRegulations.AddRange(uudetkoodit);
            bool onlyNewRegulations = uusivanha == "uusi";
            if (onlyNewRegulations && uudetkoodit.Count == 0) return uudetkoodit;

            // Each file code is tried with each file language. In "vanha" mode, a file code that
            // lacks a language loses its database description rows in that language.
            foreach (string koodi in vertailtavatkoodit) {
                foreach (string lang in vertailtavataklangit) {
                    // Kutsutaan metodeja NPAPREGDESC ja NPAPREGSETTINGS.
                    HandleNpapregdesc(lang, koodi, libId, yleiskaavaDs, onlyNewRegulations);
                }
            }
            // Settings are handled after all descriptions, for every settings row in the file.
            HandleNpapregsettings(yleiskaavaDs, libId, onlyNewRegulations);

            // As in VertaaDatabase, a backup is taken only before existing rows change or are
            // deleted, and the user may stop if it fails.
            if (yleiskaavaDs.HasChanges(DataRowState.Modified) || yleiskaavaDs.HasChanges(DataRowState.Deleted)) {
                if (!this.CreateBackupYKA(libId, file)) {
                    var d = MessageBox.Show("Varmuuskopion ottaminen tietokannasta epäonnistui. Jatketaanko?", "Jatketaanko?", MessageBoxButtons.YesNo);
                    if (d == DialogResult.No) return null;
                }
            }

            try {
                // Errors that escape the per-row handling are logged rather than thrown.
                this.UpdateDatabaseYleiskaava(yleiskaavaDs, settingsTA, descTA, this.dbLog);
            }
            catch (Exception x) {
                this.dbLog.Append("Virhe yleiskaava-tietokannan päivityksessä:\n" + x.Message);
            }

            if (dbLog.Length > 0) {
                MessageBox.Show(this.dbLog.ToString(), "Tietokantavirheitä");
            }

            return uudetkoodit;
        }

        /// <summary>
        /// Reads this library's settings and description rows into transYkDs and writes its XML
        /// into the folder of origfilename, named with a yyyy-MM-dd-HH-mm-ss time prefix and
        /// -NpAp-YK-backup.xml. Both reads run even if the first fails. Either failure, or any
        /// exception while saving, gives false.
        /// </summary>
        private bool CreateBackupYKA(int libId, string origfilename) {
            try {
                bool success1 = false;
                bool success2 = false;

                success1 = this.GetNPAPREGSETTINGSFromDatabase(libId);
                success2 = this.GetNPAPREGDESCFromDatabase(libId);

                if (!success2 || !success1) return false;

                string directory = Path.GetDirectoryName(origfilename);
                string xml = this.transYkDs.GetXml();
                string filename = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + "-NpAp-YK-backup.xml";
                XmlDataDocument xdoc = new XmlDataDocument();
                xdoc.LoadXml(xml);
                xdoc.Save(Path.Combine(directory, filename));

                return true;
            }
            catch {
                return false;
            }
        }

        /// <summary>
        /// Uses the same three passes as UpdateDatabaseAsemakaava. Only description rows are ever
        /// deleted. Among additions, settings rows are inserted before description rows; among
        /// modifications, descriptions are written before settings.
        /// </summary>
        private void UpdateDatabaseYleiskaava(DatabaseDsYleiskaava yleiskaavaDs, DatabaseDsYleiskaavaTableAdapters.NPAPREGSETTINGSTableAdapter settingsTA, DatabaseDsYleiskaavaTableAdapters.NPAPREGDESCTableAdapter descTA, StringBuilder dbLog) {
            DatabaseDsYleiskaava dsdelete = yleiskaavaDs.GetChanges(DataRowState.Deleted) as DatabaseDsYleiskaava;
            if (dsdelete != null) {
                foreach (DatabaseDsYleiskaava.NPAPREGDESCRow r in dsdelete.NPAPREGDESC) {
                    try {
                        // A deleted row's key is available only through DataRowVersion.Original.
                        descTA.DeleteNpapregdesc((decimal)r["REGLIBID", DataRowVersion.Original], (string)r["REGCODE", DataRowVersion.Original], (string)r["REGDESCLANG", DataRowVersion.Original], (decimal)r["REGDESCROWNUM", DataRowVersion.Original]);
                    }
                    catch {
                        dbLog.AppendFormat("Virhe NPAPREGDESC poistossa: REGLIBID '{0}' REGCODE '{1}' REGDESCLANG '{2}' REGDESCROWNUM '{3}'\n", r.REGLIBID, r.REGCODE, r.REGDESCLANG, r.REGDESCROWNUM);
                    }
                }
            }

            DatabaseDsYleiskaava dsadd = yleiskaavaDs.GetChanges(DataRowState.Added) as DatabaseDsYleiskaava;
            if (dsadd != null) {
                foreach (DatabaseDsYleiskaava.NPAPREGSETTINGSRow r in dsadd.NPAPREGSETTINGS) {
                    try {
                        settingsTA.Insert(r.REGLIBID, r.REGCODE, r.REGLAYER, r.REGTYPE, r.REGSIZE, r.REGMAPTYPE, r.REGLEGENDTYPE, r.REGTEXTPARAMS,
                            r.REGTEXT, r.REGSHORTCUT, r.REGTRUNCATE);
                    }
                    catch {
                        dbLog.AppendFormat("Virhe NPAPREGSETTINGS lisäys: REGLIBID '{0}' REGCODE '{1}'\n", r.REGLIBID, r.REGCODE);
                    }
                }
                foreach (DatabaseDsYleiskaava.NPAPREGDESCRow r in dsadd.NPAPREGDESC) {
                    try {
                        descTA.Insert(r.REGLIBID, r.REGCODE, r.REGDESCLANG, r.REGDESCROWNUM, r.REGDESCROW);
                    }
                    catch {
                        dbLog.AppendFormat("Virhe NPAPREGDESC lisäys: REGLIBID '{0}' REGCODE '{1}' REGDESCLANG '{2}' REGDESCROWNUM '{3}'\n", r.REGLIBID, r.REGCODE, r.REGDESCLANG, r.REGDESCROWNUM);
                    }
                }
            }

            DatabaseDsYleiskaava dsmodified = yleiskaavaDs.GetChanges(DataRowState.Modified) as DatabaseDsYleiskaava;
            if (dsmodified != null) {
                foreach (DatabaseDsYleiskaava.NPAPREGDESCRow r in dsmodified.NPAPREGDESC) {
                    try {
                        descTA.UpdateNpapregdesc(r.REGDESCROW, r.REGLIBID, r.REGCODE, r.REGDESCLANG, r.REGDESCROWNUM);
                    }
                    catch {
                        dbLog.AppendFormat("Virhe NPAPREGDESC muokkaus: REGLIBID '{0}' REGCODE '{1}' REGDESCLANG '{2}' REGDESCROWNUM '{3}'\n", r.REGLIBID, r.REGCODE, r.REGDESCLANG, r.REGDESCROWNUM);
                    }
                }
                foreach (DatabaseDsYleiskaava.NPAPREGSETTINGSRow r in dsmodified.NPAPREGSETTINGS) {
                    try {
                        settingsTA.UpdateNpapregsettings(r.REGLAYER, r.REGTYPE, r.REGSIZE,
                            r.REGMAPTYPE, r.REGLEGENDTYPE, r.REGTEXTPARAMS, r.REGTEXT, r.REGSHORTCUT, r.REGTRUNCATE, r.REGLIBID, r.REGCODE);
                    }
                    catch {
                        dbLog.AppendFormat("Virhe NPAPREGSETTINGS muokkaus: REGLIBID '{0}' REGCODE '{1}'\n", r.REGLIBID, r.REGCODE);
                    }
                }
            }
        }

        /// <summary>
        /// Asiat jotka liittyvät taulun NPAPREGDESC kenttien regcode ja regdesclang kanssa.
        /// </summary>
        private void HandleNpapregdesc(string lang, string code, int libId, DatabaseDsYleiskaava yleiskaavaDs, bool onlyNewRegulations) {
            // Lines up rows by position as HandleVidkaseli does, here for one code and language in
            // this library, ordered by REGDESCROWNUM. New rows get libId and code from the
            // arguments, not from the file. For example, file rows 1–4 against database rows 1–2
            // append file rows 3 and 4, and rows 1–2 then take the file's texts.
            DataTransDs.NPAPREGDESCDataTable table1 = compareYkDs.NPAPREGDESC;
            DataTransDs.NPAPREGDESCRow[] compare = table1.Select("REGCODE = '" + code + "' and REGDESCLANG = '" + lang + "'", "REGDESCROWNUM") as DataTransDs.NPAPREGDESCRow[];
            DatabaseDsYleiskaava.NPAPREGDESCDataTable table2 = yleiskaavaDs.NPAPREGDESC;
            DatabaseDsYleiskaava.NPAPREGDESCRow[] yleiskaava = table2.Select("REGCODE = '" + code + "' and REGDESCLANG = '" + lang + "'", "REGDESCROWNUM") as DatabaseDsYleiskaava.NPAPREGDESCRow[];

            StringBuilder log = new StringBuilder();
            if (yleiskaava.Length > 0) {
                if (onlyNewRegulations) {
                    return;
                }
            }
            if (compare.Length > yleiskaava.Length) {
                int x = yleiskaava.Length;           // olemassaolevien rivien määrä
                for (int i = x; i < compare.Length; i++) {
                    DataTransDs.NPAPREGDESCRow row = compare[i];
                    yleiskaavaDs.NPAPREGDESC.AddNPAPREGDESCRow(libId, code, row.REGDESCLANG, row.REGDESCROWNUM, row.REGDESCROW);
                }
                if (yleiskaava.Length > 0) {
                    this.StatsModifiedRegulation(code);
                }
            }
            if (compare.Length < yleiskaava.Length) {
                int x = yleiskaava.Length;  // olemassaolevien rivien määrä
                for (int i = compare.Length; i < x; i++) {
                    yleiskaava[i].Delete();
                }
                this.StatsModifiedRegulation(code);
            }
            if (compare.Length != yleiskaava.Length) { // Rivien määrä muuttui, luetaan taulut uudestaan.
                compare = table1.Select("REGCODE = '" + code + "' and REGDESCLANG = '" + lang + "'", "REGDESCROWNUM") as DataTransDs.NPAPREGDESCRow[];
                yleiskaava = table2.Select("REGCODE = '" + code + "' and REGDESCLANG = '" + lang + "'", "REGDESCROWNUM") as DatabaseDsYleiskaava.NPAPREGDESCRow[];
            }
            // REGDESCROWNUM is copied as well, so existing rows take the file's numbering;
            // REGDESCLANG already matches through the Select.
            for (int i = 0; i < compare.Length; i++) {
                if (yleiskaava[i].REGDESCLANG != compare[i].REGDESCLANG) {
                    yleiskaava[i].REGDESCLANG = compare[i].REGDESCLANG;
                }
                if (yleiskaava[i].REGDESCROW != compare[i].REGDESCROW) {
                    yleiskaava[i].REGDESCROW = compare[i].REGDESCROW;
                }
                if (yleiskaava[i].REGDESCROWNUM != compare[i].REGDESCROWNUM) {
                    yleiskaava[i].REGDESCROWNUM = compare[i].REGDESCROWNUM;
                }
                if (yleiskaava[i].RowState == DataRowState.Modified) {
                    this.StatsModifiedRegulation(code);
                }
            }
        }

        /// <summary>
        /// Checks that the file row's REGTYPE, REGLEGENDTYPE and REGMAPTYPE each exist in the
        /// lookup tables loaded into yleiskaavaDs. It stops at the first missing value, appends a
        /// message naming that value and the REGCODE to dbLog, and returns false. The values are
        /// cast to int for the filter; for example, REGTYPE 4 gives "REGTYPE = '4'".
        /// </summary>
        private bool CheckForeignKeysValid(DataTransDs.NPAPREGSETTINGSRow xmlRow, DatabaseDsYleiskaava yleiskaavaDs) {
            int type = (int)xmlRow.REGTYPE;
            // Tarkistetaan regtype onko tietokannassa,
            System.Data.DataRow[] findtyp = yleiskaavaDs.NPAPREGTYPES.Select("REGTYPE = '" + type + "'");
            if (findtyp.Length == 0) {
                this.dbLog.Append("Siirtotiedostossa REGTYPE arvo " + type + " jota ei ole tietokannassa. Ei siirretä määräystä:\n" + xmlRow.REGCODE);
                return false;
            }
            // Tarkistetaan regleg onko tietokannassa,
            int leg = (int)xmlRow.REGLEGENDTYPE;
            findtyp = yleiskaavaDs.NPAPREGLEGENDTYPES.Select("REGLEGENDTYPE = '" + leg + "'");
            if (findtyp.Length == 0) {
                this.dbLog.Append("Siirtotiedostossa REGLEGENDTYPE arvo " + leg + " jota ei ole tietokannassa. Ei siirretä määräystä:\n" + xmlRow.REGCODE);
                return false;
            }
            // Tarkistetaan regmap onko tietokannassa,
            int map = (int)xmlRow.REGMAPTYPE;
            findtyp = yleiskaavaDs.NPAPREGMAPTYPES.Select("REGMAPTYPE = '" + map + "'");
            if (findtyp.Length == 0) {
                this.dbLog.Append("Siirtotiedostossa REGMAPTYPE arvo " + map + " jota ei ole tietokannassa. Ei siirretä määräystä:\n " + xmlRow.REGCODE);
                return false;
            }
            // Tiedot joista on varmistettu että ne ovat tietokannassa...
            return true;
        }

        /// <summary>
        /// Asiat jotka liittyvät taulun NPAPREGSETTINGS kenttien reglibid ja regcode kanssa.
        /// </summary>
        private void HandleNpapregsettings(DatabaseDsYleiskaava yleiskaavaDs, int libId, bool onlyNewRegulations) {
            // Matches each file settings row to this library's database row by REGCODE. With no
            // match, the row is staged under libId if its lookup values exist; otherwise the code
            // is dropped from statsNewRegulations, while description rows already staged for it
            // stay. With one match, only in "vanha" mode, differing columns are copied once the
            // lookups check out. With several matches, a message is shown and the row is skipped.
            foreach (DataTransDs.NPAPREGSETTINGSRow compare in compareYkDs.NPAPREGSETTINGS) {
                StringBuilder log = new StringBuilder();
                DatabaseDsYleiskaava.NPAPREGSETTINGSDataTable table = yleiskaavaDs.NPAPREGSETTINGS;
                DatabaseDsYleiskaava.NPAPREGSETTINGSRow[] yleiskaava = table.Select("REGLIBID = '" + libId + "' AND REGCODE = '" +
                   compare.REGCODE + "'") as DatabaseDsYleiskaava.NPAPREGSETTINGSRow[];
                if (yleiskaava.Length > 1) {
                    MessageBox.Show("Tietokannassa on useampi rivi NPAPREGSETTINGS-taulussa samalla reglibid- ja regcode-arvolla.", "Tiedonsiirtovirhe");
                    continue;
                }
                else if (yleiskaava.Length == 0) {
                    if (!this.CheckForeignKeysValid(compare, yleiskaavaDs)) {
                        this.statsNewRegulations.Remove(compare.REGCODE);
                    }
                    else {
                        yleiskaavaDs.NPAPREGSETTINGS.AddNPAPREGSETTINGSRow(libId,
                            compare.REGCODE, compare.REGLAYER, compare.REGTYPE, compare.REGSIZE, compare.REGMAPTYPE, compare.REGLEGENDTYPE,
                            compare.REGTEXTPARAMS, compare.REGTEXT, compare.REGSHORTCUT, compare.REGTRUNCATE);
                    }
                }
                else {
                    if (!onlyNewRegulations) {
                        DatabaseDsYleiskaava.NPAPREGSETTINGSRow target = yleiskaava[0];
                        if (this.CheckForeignKeysValid(compare, yleiskaavaDs)) {
                            // Tarkistetaan tiedot ja tallennetaan tarvittaessa muuttuneet tiedot tauluun.
                            if (target.REGLAYER != compare.REGLAYER) {
                                target.REGLAYER = compare.REGLAYER;
                            }
                            if (target.REGLEGENDTYPE != compare.REGLEGENDTYPE) {
                                target.REGLEGENDTYPE = compare.REGLEGENDTYPE;
                            }
                            if (target.REGMAPTYPE != compare.REGMAPTYPE) {
                                target.REGMAPTYPE = compare.REGMAPTYPE;
                            }
                            if (target.REGSHORTCUT != compare.REGSHORTCUT) {
                                target.REGSHORTCUT = compare.REGSHORTCUT;
                            }
                            if (target.REGSIZE != compare.REGSIZE) {
                                target.REGSIZE = compare.REGSIZE;
                            }
                            if (target.REGTEXT != compare.REGTEXT) {
                                target.REGTEXT = compare.REGTEXT;
                            }
                            if (target.REGTEXTPARAMS != compare.REGTEXTPARAMS) {
                                target.REGTEXTPARAMS = compare.REGTEXTPARAMS;
                            }
                            if (target.REGTRUNCATE != compare.REGTRUNCATE) {
                                target.REGTRUNCATE = compare.REGTRUNCATE;
                            }
                            if (target.REGTYPE != compare.REGTYPE) {
                                target.REGTYPE = compare.REGTYPE;
                            }
                            if (target.RowState == DataRowState.Modified) {
                                this.StatsModifiedRegulation(target.REGCODE);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces EXPORTINFO in transYkDs with a single row: the first VIDKADBVER row's version
        /// data, the export time, the application version, and the library id and description.
        /// Returns false, leaving EXPORTINFO empty, when VIDKADBVER has no rows.
        /// </summary>
        public bool GetDataBaseVersionYk(int libId, string libDesc) {
            this.transYkDs.EXPORTINFO.Clear();
            DataTransDs.EXPORTINFORow row = transYkDs.EXPORTINFO.NewEXPORTINFORow();
            RegulationEditor.DatabaseDsYleiskaavaTableAdapters.VIDKADBVERTableAdapter adapter = new DatabaseDsYleiskaavaTableAdapters.VIDKADBVERTableAdapter();

            adapter.Connection.ConnectionString = this.connstring;
            DatabaseDsYleiskaava.VIDKADBVERDataTable tabletype = adapter.GetData();
            if (tabletype.Rows.Count == 0) return false;
            row.KATYPE = tabletype[0].KATYPE;
            row.VER = tabletype[0].VER;
            row.VERINFO = tabletype[0].VERINFO;
            row.EXPORTDATE = System.DateTime.Now;
            row.REBLIBID = libId;
            row.REGLIBDESC = libDesc;
            row.APPVER = VersionInfo.VersionNumber;
            transYkDs.EXPORTINFO.AddEXPORTINFORow(row);     
            
            return true;
        }

        /// <summary>
        /// Appends all settings rows of library lib to transYkDs, ordered by REGCODE. REGLIBID,
        /// REGCODE, REGLAYER and REGTYPE are read without null checks. Null numeric columns become
        /// 0 and null texts become empty strings. Any error shows a message and returns false.
        /// </summary>
        public bool GetNPAPREGSETTINGSFromDatabase(int lib) {
            
            string sql = "SELECT REGLIBID, REGCODE, REGLAYER, REGTYPE, REGSIZE, REGMAPTYPE, REGLEGENDTYPE, REGTEXTPARAMS, REGTEXT, REGSHORTCUT, REGTRUNCATE FROM NPAPREGSETTINGS WHERE REGLIBID = " +
                lib + " ORDER BY REGCODE";
            OracleCommand cmd = new OracleCommand(sql, this.oConnection);
            try {
                OracleDataReader reader = cmd.ExecuteReader();
                while (reader.Read()) {
                    DataTransDs.NPAPREGSETTINGSRow row = this.transYkDs.NPAPREGSETTINGS.NewNPAPREGSETTINGSRow();
                    row.REGLIBID = reader.GetDecimal(0);
                    row.REGCODE = reader.GetString(1);
                    row.REGLAYER = reader.GetString(2);
                    row.REGTYPE = reader.GetDecimal(3);
                   
                    if (!reader.IsDBNull(4)) {
                        row.REGSIZE = reader.GetDecimal(4);
                    }
                    else {
                        row.REGSIZE = 0;
                    }

                    if (!reader.IsDBNull(5)) {
                        row.REGMAPTYPE = reader.GetDecimal(5);
                    }
                    else {
                        row.REGMAPTYPE = 0;
                    }

                    if (!reader.IsDBNull(6)) {
                        row.REGLEGENDTYPE = reader.GetDecimal(6);
                    }
                    else {
                        row.REGLEGENDTYPE = 0;
                    }

                    if (!reader.IsDBNull(7)) {
                        row.REGTEXTPARAMS = reader.GetDecimal(7);
                    }
                    else {
                        row.REGTEXTPARAMS = 0;
                    }
                    
                    if (!reader.IsDBNull(8)) {
                        row.REGTEXT = reader.GetString(8);
                    }
                    else {
                        row.REGTEXT = "";
                    }

                    if (!reader.IsDBNull(9)) {
                        row.REGSHORTCUT = reader.GetString(9);
                    }
                    else {
                        row.REGSHORTCUT = "";
                    }

                    if (!reader.IsDBNull(10)) {
                        row.REGTRUNCATE = reader.GetString(10);
                    }
                    else {
                        row.REGTRUNCATE = "";
                    }
                    this.transYkDs.NPAPREGSETTINGS.AddNPAPREGSETTINGSRow(row);
                }
                reader.Dispose();
                reader = null;
            }
            catch (Exception) {
                MessageBox.Show("Tietojen haussa (taulusta NPAPREGSETTINGS) tapahtui virhe. Ei voida jatkaa.", "Tiedonsiirtovirhe");
                return false;
            }
            cmd.Dispose();
            cmd = null;
            return true;
        } 
        /// <summary>
        /// Appends all description rows of library lib to transYkDs, ordered by REGCODE and
        /// REGDESCROWNUM. A null REGDESCROW becomes an empty string, and any error shows a message
        /// and returns false.
        /// </summary>
        public bool GetNPAPREGDESCFromDatabase(int lib) {
            
            string sql = "SELECT REGLIBID, REGCODE, REGDESCLANG, REGDESCROWNUM, REGDESCROW FROM NPAPREGDESC WHERE REGLIBID = " +
                lib + " ORDER BY REGCODE, REGDESCROWNUM";
            OracleCommand cmd = new OracleCommand(sql, this.oConnection);
            try {
                OracleDataReader reader = cmd.ExecuteReader();
                while (reader.Read()) {
                    DataTransDs.NPAPREGDESCRow row = this.transYkDs.NPAPREGDESC.NewNPAPREGDESCRow();
                    row.REGLIBID = reader.GetDecimal(0);
                    row.REGCODE = reader.GetString(1);
                    row.REGDESCLANG = reader.GetString(2);
                    
                    row.REGDESCROWNUM = reader.GetDecimal(3);
                    if (!reader.IsDBNull(4)) {
                        row.REGDESCROW = reader.GetString(4);
                    }
                    else {
                        row.REGDESCROW = "";
                    }
                    
                    this.transYkDs.NPAPREGDESC.AddNPAPREGDESCRow(row);
                }
                reader.Dispose();
                reader = null;
            }
            catch (Exception) {
                MessageBox.Show("Tietojen haussa (taulusta NPAPREGDESC) tapahtui virhe. Ei voida jatkaa.", "Tiedonsiirtovirhe");
                return false;
            }
            cmd.Dispose();
            cmd = null;
            return true;
        }

        /// <summary>
        /// Exposes transYkDs with whatever the export and backup methods have added to it.
        /// </summary>
        public DataSet TransferYleiskaavaDs {
            get { return this.transYkDs; }
        }
        /// <summary>
        /// Replaces one library's settings and descriptions with the file's. The backup comes first
        /// because CreateBackupYKA fills transYkDs, which is then cleared and reloaded from the
        /// file. Deletes and inserts run in ykTxn on oConnection: descriptions are deleted before
        /// settings, and settings are inserted before descriptions. Any failing step rolls back,
        /// shows a message and returns false.
        /// </summary>
        public bool SaveNPAPREG(string dbfile, int libId) {
            bool success = this.CreateBackupYKA(libId, dbfile);
            if (!success) {
                DialogResult d = MessageBox.Show("Varmuuskopion ottaminen tietokannasta epäonnistui. Jatketaanko?", "Jatketaanko?", MessageBoxButtons.YesNo);
                if (d == DialogResult.No) return false;
            }

            if (MessageBox.Show("Tyhjennetään tietokannasta valitun kirjaston olemassaolevat määräykset. Jatketaanko?", "", MessageBoxButtons.YesNo) == DialogResult.Yes) {
                transYkDs.Clear();
                transYkDs.ReadXml(dbfile);

                var ver1 = ParseDouble(CommonTools.TietoKantaVersio.ToString().Replace(".", ","));

                // ykTxn must be set before the Delete and Insert helpers run, because they attach
                // their commands to it.
                this.ykTxn = this.oConnection.BeginTransaction();
                if (this.DeleteNPAPREGDESC(libId)) {
                    if (!this.DeleteNPAPREGSETTINGS(libId)) {
                        this.ykTxn.Rollback();
                        // Virhe poistossa
                        MessageBox.Show("Määräysten poistossa tapahtui virhe. Ei voida jatkaa.", "Tiedonsiirtovirhe");
                        return false;
                    }
                    MessageBox.Show("Tallennetaan valittuun kirjastoon tiedostosta \"" + dbfile + "\" taulujen \"NPAPREGSETTINGS\" ja \"NPAPREGDESC\" sisällöt.", "Tiedonsiirto tiedostosta");
                }
                else {
                    this.ykTxn.Rollback();
                    MessageBox.Show("Määräysten poistossa tapahtui virhe. Ei voida jatkaa.", "Tiedonsiirtovirhe");
                    return false;
                }

                if (!this.InsertNPAPREGSETTINGS(libId)) {
                    this.ykTxn.Rollback();
                    // Virhe tallennuksessa
                    MessageBox.Show("Määräysten tallennuksessa tapahtui virhe. Ei voida jatkaa.", "Tiedonsiirtovirhe");
                    return false;
                }
                if (!this.InsertNPAPREGDESC(libId)) {
                    this.ykTxn.Rollback();
                    // Virhe tallennuksessa
                    MessageBox.Show("Määräysten tallennuksessa tapahtui virhe. Ei voida jatkaa.", "Tiedonsiirtovirhe");
                    return false;
                }
                this.ykTxn.Commit();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deletes every settings row of libId within ykTxn. On error it shows a message and
        /// returns false, leaving the rollback to the caller.
        /// </summary>
        public bool DeleteNPAPREGSETTINGS(int libId) {
            string sql = "DELETE FROM NPAPREGSETTINGS WHERE REGLIBID = " + libId;
            OracleCommand cmd5;
            try {
                cmd5 = new OracleCommand(sql, this.oConnection);
                cmd5.Transaction = this.ykTxn;
                cmd5.ExecuteNonQuery();
                cmd5.Dispose();
            }
            catch (OracleException) {
                // Virhe poistossa
                MessageBox.Show("Tietojen poistossa tapahtui virhe. Ei voida jatkaa.", "Tiedonsiirtovirhe");
                return false;
            }
            catch (Exception) {
                MessageBox.Show("Tietojen poistossa tapahtui virhe. Ei voida jatkaa.", "Tiedonsiirtovirhe");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes every description row of libId within ykTxn. On error it shows a message and
        /// returns false, leaving the rollback to the caller.
        /// </summary>
        public bool DeleteNPAPREGDESC(int libId) {
            string sql = "DELETE FROM NPAPREGDESC WHERE REGLIBID = " + libId;
            OracleCommand cmd;
            try {
                cmd = new OracleCommand(sql, this.oConnection);
                cmd.Transaction = this.ykTxn;
                cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
            catch (OracleException) {
                // Virhe poistossa
                MessageBox.Show("Tietojen poistossa tapahtui virhe. Ei voida jatkaa.", "Tiedonsiirtovirhe");
                return false;
            }
            catch (Exception) {
                MessageBox.Show("Tietojen poistossa tapahtui virhe. Ei voida jatkaa.", "Tiedonsiirtovirhe");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Inserts each transYkDs settings row under libId and ignores the file's own REGLIBID in
        /// column 0, so a file can be loaded into any library. Columns 1 to 10 are taken by
        /// position in the table's order. The first failing row shows a message and returns false
        /// for the caller to roll back.
        /// </summary>
        public bool InsertNPAPREGSETTINGS(int libId) {
            string sql = null;
            OracleCommand cmd7;
            for (int i = 0; i < transYkDs.Tables["NPAPREGSETTINGS"].Rows.Count; i++) {
                sql = "INSERT INTO NPAPREGSETTINGS(REGLIBID, REGCODE, REGLAYER, REGTYPE, REGSIZE, REGMAPTYPE, " +
                      " REGLEGENDTYPE, REGTEXTPARAMS,REGTEXT, REGSHORTCUT, REGTRUNCATE) VALUES(" +
                      ":pLibId, :pCode, :pLayer, :pType, :pSize, :pMapType, :pLegendType, :pTextParams, :pText, :pShortcut, :pTruncate) ";
                try {
                    cmd7 = new OracleCommand(sql, this.oConnection);
                    cmd7.Transaction = this.ykTxn;
                    cmd7.Parameters.AddWithValue("pLibId", libId);
                    cmd7.Parameters.AddWithValue("pCode", transYkDs.Tables["NPAPREGSETTINGS"].Rows[i].ItemArray[1].ToString());
                    cmd7.Parameters.AddWithValue("pLayer", transYkDs.Tables["NPAPREGSETTINGS"].Rows[i].ItemArray[2].ToString());
                    cmd7.Parameters.AddWithValue("pType", transYkDs.Tables["NPAPREGSETTINGS"].Rows[i].ItemArray[3].ToString());
                    // REGSIZE's text may contain a comma when the current culture formats decimals
                    // that way; the replacement gives, for example, "2.5" instead of "2,5".
                    cmd7.Parameters.AddWithValue("pSize", transYkDs.Tables["NPAPREGSETTINGS"].Rows[i].ItemArray[4].ToString().Replace(',', '.'));
                    cmd7.Parameters.AddWithValue("pMapType", transYkDs.Tables["NPAPREGSETTINGS"].Rows[i].ItemArray[5].ToString());
                    cmd7.Parameters.AddWithValue("pLegendType", transYkDs.Tables["NPAPREGSETTINGS"].Rows[i].ItemArray[6].ToString());
                    cmd7.Parameters.AddWithValue("pTextParams", transYkDs.Tables["NPAPREGSETTINGS"].Rows[i].ItemArray[7].ToString());
                    cmd7.Parameters.AddWithValue("pText", transYkDs.Tables["NPAPREGSETTINGS"].Rows[i].ItemArray[8].ToString());
                    cmd7.Parameters.AddWithValue("pShortcut", transYkDs.Tables["NPAPREGSETTINGS"].Rows[i].ItemArray[9].ToString());
                    cmd7.Parameters.AddWithValue("pTruncate", transYkDs.Tables["NPAPREGSETTINGS"].Rows[i].ItemArray[10].ToString());
                    cmd7.ExecuteNonQuery();
                    cmd7.Dispose();
                }
                catch (OracleException) {
                    // Virhe tallennuksessa
                    MessageBox.Show("Tietojen tallennuksessa tapahtui virhe. Ei voida jatkaa.", "Tiedonsiirtovirhe");
                    return false;
                }
                catch (Exception) {
                    MessageBox.Show("Tietojen tallennuksessa tapahtui virhe. Ei voida jatkaa.", "Tiedonsiirtovirhe");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Inserts each description row under libId. A missing language in column 2 becomes "FIN",
        /// as in SaveToDatabase. The first failure returns false for the caller to roll back.
        /// </summary>
        public bool InsertNPAPREGDESC(int libId) {
            string sql = null;
            OracleCommand cmdnpapdesc;
            for (int i = 0; i < transYkDs.Tables["NPAPREGDESC"].Rows.Count; i++) {
                string text = transYkDs.Tables["NPAPREGDESC"].Rows[i].ItemArray[2].ToString();
                if (text == "" || text == null) {
                    text = "FIN";
                }
                sql = "INSERT INTO NPAPREGDESC(REGLIBID, REGCODE, REGDESCLANG, REGDESCROWNUM, REGDESCROW " +
                ") VALUES(:pLibId, :pCode, :pLang, :pRowNum, :pRow) ";
                try {
                    cmdnpapdesc = new OracleCommand(sql, this.oConnection);
                    cmdnpapdesc.Transaction = this.ykTxn;
                    cmdnpapdesc.Parameters.AddWithValue("pLibId", libId);
                    cmdnpapdesc.Parameters.AddWithValue("pCode", transYkDs.Tables["NPAPREGDESC"].Rows[i].ItemArray[1].ToString());
                    cmdnpapdesc.Parameters.AddWithValue("pLang", text);
                    cmdnpapdesc.Parameters.AddWithValue("pRowNum", transYkDs.Tables["NPAPREGDESC"].Rows[i].ItemArray[3].ToString());
                    cmdnpapdesc.Parameters.AddWithValue("pRow", transYkDs.Tables["NPAPREGDESC"].Rows[i].ItemArray[4].ToString());
                    cmdnpapdesc.ExecuteNonQuery();
                    cmdnpapdesc.Dispose();
                }
                catch (OracleException) {
                    // Virhe tallennuksessa
                    MessageBox.Show("Tietojen tallennuksessa tapahtui virhe. Ei voida jatkaa.", "Tiedonsiirtovirhe");
                    return false;
                }
                catch (Exception) {
                    MessageBox.Show("Tietojen tallennuksessa tapahtui virhe. Ei voida jatkaa.", "Tiedonsiirtovirhe");
                    return false;
                }
            }
            return true;
        }
        

    }
}

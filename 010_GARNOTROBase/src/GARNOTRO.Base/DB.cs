/*
 * Exposes database access to AutoLISP through AutoCAD LispFunction entry points, backed by Oracle
 * or SQL Server depending on VID.useSQLServer. Two connection models coexist. The first is a
 * single static connect string, set by checkdbs and used by vid_sql. The second is a static sorted
 * table of numbered connections, built by getDbConnectionId, which prompts for credentials through
 * DbConnectDia and retries on failure. vid_sql reads a four-character code in front of each
 * statement, AnalysedVidSqlList folds those codes into an action type, and that type selects
 * ExecuteManyQueries, TxManyNonQueries or the scripted TxManyActions. Failures are reported
 * through the errorText field, which callers read after a false, empty or null result.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Data.OracleClient;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Exception = System.Exception;

namespace GARNOTRO.Base {
    /// <summary>
    /// Connection data lives in static fields, so every DB instance sees the same connect string
    /// and connection table; only errorText and the format fields belong to each instance.
    /// </summary>
    public class DB {
        /// <summary>
        /// Helper used here for console output and for converting between ResultBuffer items,
        /// ArrayLists and DataSets.
        /// </summary>
        private VID vid = new VID();
        /// <summary>
        /// Number and date formats are copied from Common when the instance is created.
        /// </summary>
        public System.Globalization.NumberFormatInfo Nfi = Common.Nfi;
        public System.Globalization.DateTimeFormatInfo Dtfi = Common.Dti;
        public string Dtfs = Common.Dtfs;
        /// <summary>
        /// Last error message, set by the check and execute methods. Several entry points clear it
        /// first, so it normally describes only the most recent call on this instance.
        /// </summary>
        public string errorText = string.Empty;

        public DB() { }

        /// <summary>
        /// Connect string accepted by the last successful checkdbs call. Empty means no connection,
        /// and vid_sql and checkdbs test for that before doing anything else.
        /// </summary>
        private static string connstring = string.Empty;
        /// <summary>
        /// User and password stored together with connstring so that (checkdbs 1) can hand them
        /// back to Lisp.
        /// </summary>
        private static string viduser = string.Empty;
        private static string vidpasswd = string.Empty;

        /// <summary>
        /// Numbered connections kept in ascending key order, so Keys[Count - 1] is always the
        /// highest id. For example, with keys 2, 3 and 5, the next id is 6. If the highest entry is
        /// removed, its id is handed out again.
        /// </summary>
        private static System.Collections.Generic.SortedList<int, DBConnInfo> connections = new System.Collections.Generic.SortedList<int, DBConnInfo>();

        /// <summary>
        /// Lisp (milerex_checkdbs [id]). An Int16 argument above 1 names a connection to reuse.
        /// Anything else leaves the id at 0, which requests a new connection with the default
        /// schema and data source. Returns the id, or nil when the user cancels or every attempt
        /// fails.
        /// </summary>
        [LispFunction("milerex_checkdbs")]
        public object checkDbConnection(ResultBuffer rb) {
            errorText = string.Empty;
            int connectionId = 0;
            if (rb != null) {
                ResultBufferEnumerator rbe = rb.GetEnumerator();
                if (rbe.MoveNext()) {
                    TypedValue tv = (TypedValue)rbe.Current;
                    // Ids 0 and 1 are reserved for the nil and T results, so they are ignored here
                    // and treated as a request for a new connection.
                    if (tv.TypeCode == (int)LispDataType.Int16 && short.Parse(tv.Value.ToString()) > 1) {
                        connectionId = short.Parse(tv.Value.ToString());
                    }
                }
            }
            int nConnId = getDbConnectionId(connectionId);
            // An id of 0 from getDbConnectionId means cancel or failure and is turned into Lisp
            // nil.
            if (nConnId == 0) return new TypedValue((int)LispDataType.Nil);
            return nConnId;
        }

        /// <summary>
        /// Passes an empty password. Unless OS authentication is configured, this forces the login
        /// dialog on the first attempt.
        /// </summary>
        public int getDbConnectionId(int connectionId) {
            return getDbConnectionId(connectionId, VID.defaultDbSchema, VID.dataSource, "", VID.useOSAuthentication);
        }

        /**
         * Note : using OSAuthentication the user and password parameters are not relevant.
         */
        public int getDbConnectionId(int connectionId, string user, string datasource, string passwd = "", bool useOSAuthentication = false) {
            errorText = string.Empty;
            // A known id is returned only if its stored connect string still opens a live
            // connection. Otherwise the code falls through and creates a new entry with a new id,
            // and the old entry stays in the table.
            if (connectionId >= 2 && connections.ContainsKey(connectionId)) {
                DBConnInfo in_conn = connections[connectionId];
                if (in_conn.connectString != string.Empty && CheckDbs(in_conn.connectString)) {
                    return connectionId;
                }
            }

            string tmp_passwd = passwd;
            string fconstr = string.Empty;
            if (!useOSAuthentication) {
                // fall back to the OSAuthentication option of the main config.
                useOSAuthentication = VID.useOSAuthentication;
            }
            // Blank data source and user fall back to the main configuration, so the dialog always
            // opens with usable defaults.
            if (string.IsNullOrWhiteSpace(datasource)) {
                datasource = VID.dataSource;
            }
            if (string.IsNullOrWhiteSpace(user)) {
                user = VID.defaultDbSchema;
            }

            // Allows up to three attempts when credentials come from the dialog. For example, if
            // two passwords are rejected and the third is accepted, the third prompt's id is
            // returned; after three failures the result is 0.
            int i = 0;
            int nRetry = 3;
            while (i < nRetry) {
                errorText = string.Empty;
                // The dialog appears only for password logins with no password yet. It is
                // prefilled with the current user, password and data source and may also switch OS
                // authentication on.
                if (!useOSAuthentication && (tmp_passwd == string.Empty)) {
                    DbConnectDia dia = new DbConnectDia(user, tmp_passwd, datasource);
                    if (dia.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                        user = dia.textBoxUser.Text;
                        tmp_passwd = dia.textBoxPasswd.Text;
                        datasource = dia.textBoxDatasource.Text;
                        useOSAuthentication = dia.checkBoxOSAuthentication.Checked;
                    }
                    else {
                        // Cancel returns 0 at once, whatever attempt this is.
                        return 0; // user abort
                    }
                }
                else {
                    // A caller-supplied password gets exactly one try. After the first failure i
                    // reaches nRetry and 0 is returned without a dialog.
                    nRetry = 1;
                }

                if (useOSAuthentication) {
                    nRetry = 1; // no need to retry, it's not an user password related mistake.
                }
                fconstr = GetConnectString(user, tmp_passwd, datasource, useOSAuthentication);

                // CheckDbs opens and closes a throwaway connection. Only when that succeeds is a
                // table entry created.
                if (CheckDbs(fconstr)) {
                    // Example: an empty table yields id 2, and keys 2 and 4 yield id 5.
                    int connId = 2; // 0 and 1 are special values used to return lisp nil or T
                    if (connections.Keys.Count > 0) {
                        connId = connections.Keys[connections.Keys.Count - 1] + 1;
                    }
                    // The entry keeps the user, password, data source, connect string and
                    // authentication flag. paramDbConnection returns these values, and a later
                    // reuse request re-tests the stored connect string.
                    connections.Add(connId, new DBConnInfo(user, tmp_passwd, datasource, fconstr, useOSAuthentication));
                    return connId;
                }
                else {
                    // Shows the reason for the failure. The password is then cleared so the next
                    // loop pass reopens the dialog, unless nRetry is already 1.
                    MessageBox.Show(errorText);
                    tmp_passwd = string.Empty; // ask again
                }

                i++;
                if (i >= nRetry) {
                    return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Example: user A, password p and data source DS give "pooling = true;User
        /// Id=A;Password=p;Data Source=DS". With OS authentication the result is "pooling =
        /// true;Integrated Security=SSPI;Data Source=DS", and user and password are dropped.
        /// </summary>
        public static string GetConnectString(string user, string password, string datasource, bool useOSAuthentication = false) {
            // add pooling = true to avoid OutOfMemory Exception at vid shutdown
            string fconstr = "pooling = true" 
                + (useOSAuthentication ? ";Integrated Security=SSPI" : (";User Id=" + user))
                + (useOSAuthentication ? "" : ";Password=" + password)
                + ";Data Source=" + datasource;
            return fconstr;
        }

        /// <summary>
        /// Lisp (milerex_closedbs id). Forgets a numbered connection whose id is above 1. Unknown
        /// ids, missing arguments and wrong types are ignored, and the result is always nil.
        /// </summary>
        [LispFunction("milerex_closedbs")]
        public object closeDbConnection(ResultBuffer rb) {
            errorText = string.Empty;
            if (rb == null) return new TypedValue((int)LispDataType.Nil);
            ResultBufferEnumerator rbe = rb.GetEnumerator();
            if (!rbe.MoveNext()) return new TypedValue((int)LispDataType.Nil);
            TypedValue tv = (TypedValue)rbe.Current;
            if (tv.TypeCode == (int)LispDataType.Int16 && short.Parse(tv.Value.ToString()) > 1) {
                int connectionId = short.Parse(tv.Value.ToString());
                removeDbConnection(connectionId);
            }
            return new TypedValue((int)LispDataType.Nil);
        }

        /// <summary>
        /// Only drops the table entry; each check and execute method opens and closes its own
        /// connection.
        /// </summary>
        public void removeDbConnection(int connectionId) {
            if (connections.ContainsKey(connectionId)) {
                connections.Remove(connectionId);
            }
        }

        /// <summary>
        /// Lisp (milerex_paramdbs id). For a known id above 1, returns the list (user password
        /// datasource T-or-nil); otherwise returns nil.
        /// </summary>
        [LispFunction("milerex_paramdbs")]
        public object paramDbConnection(ResultBuffer rb) {
            if (rb == null) return new TypedValue((int)LispDataType.Nil);
            ResultBufferEnumerator rbe = rb.GetEnumerator();
            if (!rbe.MoveNext()) return new TypedValue((int)LispDataType.Nil);
            TypedValue tv = (TypedValue)rbe.Current;
            if (tv.TypeCode == (int)LispDataType.Int16 && short.Parse(tv.Value.ToString()) > 1) {
                int connectionId = short.Parse(tv.Value.ToString());
                if (!connections.ContainsKey(connectionId)) return new TypedValue((int)LispDataType.Nil);
                DBConnInfo in_conn = connections[connectionId];
                ResultBuffer fresb = new ResultBuffer();
                fresb.Add(new TypedValue((int)LispDataType.ListBegin));
                fresb.Add(new TypedValue((int)LispDataType.Text, in_conn.user));
                fresb.Add(new TypedValue((int)LispDataType.Text, in_conn.password));
                fresb.Add(new TypedValue((int)LispDataType.Text, in_conn.datasource));
                fresb.Add(new TypedValue(in_conn.useOSAuthentication ? (int)LispDataType.T_atom : (int)LispDataType.Nil));
                fresb.Add(new TypedValue((int)LispDataType.ListEnd));
                return fresb;
            }
            return new TypedValue((int)LispDataType.Nil);
        }

        /// <summary>
        /// Returns the stored entry for a known id, or null for any other id, so callers must test
        /// for null.
        /// </summary>
        public DBConnInfo getDbConnInfo(int connectionId) {
            DBConnInfo conn = new DBConnInfo();
            if (connections.ContainsKey(connectionId)) {
                return connections[connectionId];
            }
            return null;
        }

        /**
         * By default checking OracleBase
         */
        private bool CheckDbs(string connString) {
            // The provider is chosen by the global VID.useSQLServer flag, not by the contents of
            // the connect string.
            if (!VID.useSQLServer) {
                return CheckDbsOracle(connString);
            }
            else {
                return CheckDbsSqlServer(connString);
            }
        }

        /// <summary>
        /// Returns true only if the connection reports Open after Open(). Any exception is caught,
        /// its message goes to errorText, and false is returned, so callers never see the
        /// exception.
        /// </summary>
        private bool CheckDbsSqlServer(string connstr) {
            try {
                using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(connstr)) {
                    conn.Open();
                    if (conn.State == System.Data.ConnectionState.Open) {
                        conn.Close();
                        return true;
                    }
                    else {
                        this.errorText = "Connection to database failed.";
                        return false;
                    }
                }
            }
            catch (System.Data.SqlClient.SqlException oe) {
                errorText = oe.Message;
                return false;
            }
            catch (Exception e) {
                errorText = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Oracle counterpart of CheckDbsSqlServer, with the same result and error handling.
        /// </summary>
        private bool CheckDbsOracle(string connstr) {
            try {
                using (OracleConnection conn = new OracleConnection(connstr)) {
                    conn.Open();
                    if (conn.State == System.Data.ConnectionState.Open) {
                        conn.Close();
                        return true;
                    }
                    else {
                        this.errorText = "Connection to database failed : ";
                        return false;
                    }
                }
            }
            catch (OracleException oe) {
                errorText = oe.Message;
                return false;
            }
            catch (Exception e) {
                errorText = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Re-tests the static connstring. Returns 1 on success; on failure it prints errorText and
        /// returns nil.
        /// </summary>
        private object CheckDbs() {
            if (this.CheckDbs(connstring)) {
                return 1;
            }
            else {
                vid.WriteMessage(this.errorText);
                return new TypedValue((int)LispDataType.Nil);
            }
        }

        /// <summary>
        /// Lisp checkdbs takes five forms. No arguments re-tests the current connection. 1 returns
        /// (user password). 0 forgets the connection. ("user" "passwd" ["datasource"] [T]) tests
        /// those credentials and stores them on success. Example: (checkdbs "A" "p" "" T) tests OS
        /// authentication against VID.dataSource.
        /// </summary>
        [LispFunction("checkdbs")]
        public object VidCheckDbs(ResultBuffer rb) {
            errorText = string.Empty;
            if (rb == null) {
                if (connstring == string.Empty) {
                    return new TypedValue((int)LispDataType.Nil);
                }
                else {
                    return CheckDbs();
                }
            }
            ResultBufferEnumerator rbe = rb.GetEnumerator();
            if (!rbe.MoveNext()) {
                return new TypedValue((int)LispDataType.Nil);
            }
            TypedValue tv = (TypedValue)rbe.Current;
            // With nothing stored this returns nil rather than an empty list.
            if (tv.TypeCode == (int)LispDataType.Int16 && ((tv.Value).ToString() == "1")) {
                if (connstring == string.Empty) {
                    return new TypedValue((int)LispDataType.Nil);
                }
                else {
                    ResultBuffer crb = new ResultBuffer();
                    crb.Add(new TypedValue((int)LispDataType.ListBegin));
                    crb.Add(new TypedValue((int)LispDataType.Text, viduser));
                    crb.Add(new TypedValue((int)LispDataType.Text, vidpasswd));
                    crb.Add(new TypedValue((int)LispDataType.ListEnd));
                    return (object)crb;
                }
            }

            // Only connstring is cleared; viduser and vidpasswd keep their old values, but
            // (checkdbs 1) will not return them while connstring is empty.
            if (tv.TypeCode == (int)LispDataType.Int16 && (tv.Value).ToString() == "0") {
                connstring = string.Empty;
                return (object)new TypedValue((int)LispDataType.Nil);
            }

            // The user must be a string; any other type, including other Int16 values, yields nil.
            if (tv.TypeCode != (int)LispDataType.Text) {
                return new TypedValue((int)LispDataType.Nil);
            }
            string in_user = (tv.Value).ToString();
            if (!rbe.MoveNext()) {
                return new TypedValue((int)LispDataType.Nil);
            }
            TypedValue tvPasswd = (TypedValue)rbe.Current;
            if (tvPasswd.TypeCode != (int)LispDataType.Text) {
                return new TypedValue((int)LispDataType.Nil);
            }
            string in_passwd = (tvPasswd.Value).ToString();

            // A missing, non-text or empty third argument falls back to the configured data
            // source.
            string in_datasource = string.Empty;
            if (rbe.MoveNext()) {
                TypedValue tvDS = (TypedValue)rbe.Current;
                if (tvDS.TypeCode == (int)LispDataType.Text) {
                    in_datasource = (tvDS.Value).ToString();
                }
            }

            if (in_datasource == string.Empty) {
                in_datasource = VID.dataSource;
            }

            bool useOSAuthentication = false;
            // last parameter : OSAuthentication
            if (rbe.MoveNext()) {
                TypedValue tsOSAuthentication = (TypedValue)rbe.Current;
                useOSAuthentication = tsOSAuthentication.TypeCode == (int)LispDataType.T_atom;
            }

            string fconstr = GetConnectString(in_user, in_passwd, in_datasource, useOSAuthentication);
            // On failure the previous connstring, user and password stay in force.
            if (!CheckDbs(fconstr)) {
                vid.WriteMessage(this.errorText);
                return new TypedValue((int)LispDataType.Nil);
            }
            else {
                connstring = fconstr;
                viduser = in_user;
                vidpasswd = in_passwd;
                return 1;
            }
        }

        /// <summary>
        /// Lisp (testcons "connect string"). Tests a complete connect string without storing it.
        /// Returns 1 on success, or nil with the error printed.
        /// </summary>
        [LispFunction("testcons")]
        public object testConnectString(ResultBuffer rb) {
            if (rb == null)
                return new TypedValue((int)LispDataType.Nil);
            ResultBufferEnumerator rbe = rb.GetEnumerator();
            if (!rbe.MoveNext())
                return new TypedValue((int)LispDataType.Nil);
            TypedValue tv = (TypedValue)rbe.Current;
            if (tv.TypeCode != (int)LispDataType.Text) {
                return new TypedValue((int)LispDataType.Nil);
            }
            string in_constr = (tv.Value).ToString();
            if (!CheckDbs(in_constr)) {
                vid.WriteMessage(this.errorText);
                return new TypedValue((int)LispDataType.Nil);
            }
            else {
                return 1;
            }
        }

        /// <summary>
        /// When true, GetQueryTableNames, TxManyActions and TxManyNonQueries print each statement
        /// before running it.
        /// </summary>
        public static bool sql_dbg = false;

        [LispFunction("set_sql_dbg_on")]
        public object set_sql_dbg_on(ResultBuffer rb) {
            sql_dbg = true;
            vid.WriteMessage("\nSQL_DBG ON ");
            return 1;
        }

        [LispFunction("set_sql_dbg_off")]
        public object set_sql_dbg_off(ResultBuffer rb) {
            sql_dbg = false;
            vid.WriteMessage("\nSQL_DBG OFF ");
            return 0;
        }

        /// <summary>
        /// Lisp (vid_sql datatype "code sql" ...). Needs a connection stored by checkdbs. The first
        /// argument must be an Int16 and is handed to dataSetToList. Each later string starts with
        /// a four-character code that AnalysedVidSqlList interprets.
        /// </summary>
        [LispFunction("vid_sql")]
        public object vid_sql(ResultBuffer rb) {
            if (connstring == "") {
                errorText = "Connection to database not open.";
                vid.WriteMessage("No connection.");
                return new TypedValue((int)LispDataType.Nil);
            }
            if (rb == null)
                return new TypedValue((int)LispDataType.Nil);
            ResultBufferEnumerator rbe = rb.GetEnumerator();
            if (!rbe.MoveNext())
                return new TypedValue((int)LispDataType.Nil);
            TypedValue tv = (TypedValue)rbe.Current;
            if (tv.TypeCode != (int)LispDataType.Int16) {
                return new TypedValue((int)LispDataType.Nil);
            }
            int ndatatype = short.Parse(tv.Value.ToString()); // data type required by the client, generally string or number
            ArrayList sqlArrList = this.vid.strListToArrayList(rbe);
            if (sqlArrList.Count < 1) {
                errorText = "Sql database query list is empty.";
                vid.WriteMessage(errorText);
                return new TypedValue((int)LispDataType.Nil);
            }
            // actionType must start at 0 because AnalysedVidSqlList ORs bits into it.
            int actionType = 0;
            // On Oracle, session statements coded 2000 are put in front of the user's list. They
            // set bit 0x02, so any list containing queries becomes type 3 or higher and runs
            // through TxManyActions, not ExecuteManyQueries.
            if (!VID.useSQLServer) {
                sqlArrList.Insert(0, "2000 ALTER SESSION SET NLS_NUMERIC_CHARACTERS = '. '"); // to get the good format for numbers passed into oracles
                if (VID.useOSAuthentication) {
                    // Inserted at index 0 after the number-format line, so the schema switch runs
                    // first.
                    sqlArrList.Insert(0, "2000 ALTER SESSION SET CURRENT_SCHEMA=" + VID.defaultDbSchema);
                }
            }
            ArrayList arrList = AnalysedVidSqlList(sqlArrList, ref actionType);

            switch (actionType) {
                // Code prefixes are already stripped. Each query fills its own table Q1, Q2 and so
                // on. A failure yields an empty DataSet, which is detected by the zero table
                // count.
                case 1: // ManyQueries
                    DataSet ds = this.ExecuteManyQueries(connstring, arrList, null, true);
                    if (ds == null || ds.Tables.Count == 0) {
                        vid.WriteMessage(errorText);
                        return new TypedValue((int)LispDataType.Nil);
                    }
                    return vid.dataSetToList(ds, ndatatype, null);
                // All statements run in one transaction. A failure rolls everything back, and
                // errorText carries the reason.
                case 2: // 2: ManyNonQueries
                    if (this.TxManyNonQueries(connstring, arrList)) {
                        return 1;
                    }
                    else {
                        vid.WriteMessage(this.errorText);
                        vid.WriteMessage("Database actions failed.");
                        return new TypedValue((int)LispDataType.Nil);
                    }
                // Codes are kept, so TxManyActions can read the save-value digit of each query.
                case 3: // 3 : Tx
                    DataSet tx_ds = this.TxManyActions(connstring, arrList, true);
                    return vid.dataSetToList(tx_ds, ndatatype, null);
                // Bit 0x04 (branches or saved values) or bit 0x08 (lines starting with neither 1
                // nor 2, such as the -1 and -2 control lines) leads here.
                default:    //  code >= 4
                    if (actionType > 0x03) {
                        DataSet dtx = this.TxManyActions(connstring, arrList, true);
                        if (dtx == null) {
                            vid.WriteMessage("Database actions failed.");
                            return new TypedValue((int)LispDataType.Nil);
                        }
                        else {
                            return vid.dataSetToList(dtx, ndatatype, null);
                        }
                    }
                    else {
                        errorText = "Unsupported sqlscripts.";
                        vid.WriteMessage(errorText);
                        return new TypedValue((int)LispDataType.Nil);
                    }
            }
        }

        /**
         * Analyse the sql_list to determine the type of action required :
         *  1 : ManyQueries
         *  2 : ManyNonQueries
         *  3 : Queries with output control by 1 or more other query values ( Query with sql scripts )
         *  4 : Queries with output control and condional Queries in code ( Query with sql scripts )
         */
        public System.Collections.ArrayList AnalysedVidSqlList(System.Collections.ArrayList sqls, ref int itype) {
            // Example results: "1001 q" and "1002 q" give 0x01; "2000 u" alone gives 0x02; "1001
            // q" plus "2000 u" gives 0x03; "1100 q" plus "2000 u #1" gives 0x07; any "-2 1" line
            // adds 0x08. Every item needs at least four characters after trimming, or the indexing
            // throws.
            foreach (string s in sqls) {
                string sl = s.Trim();
                if (sl[0] == '1') {
                    itype |= 0x01;
                    // The exact code 1000 is the branch line of TxManyActions, and a second digit
                    // other than 0 saves a value for #N. Both need TxManyActions, hence bit 0x04.
                    if (sl.Substring(0, 4) == "1000") {
                        itype |= 0x04;
                    }
                    if (sl[1] != '0') itype |= 0x04;
                }
                else if (sl[0] == '2') {
                    itype |= 0x02;
                }
                else {
                    itype |= 0x08;
                }
            }

            ArrayList rsqls = new ArrayList();
            // Pure query or pure non-query lists lose their code. Example: "2000   delete from t"
            // becomes "delete from t".
            if (itype == 0x01 || itype == 0x02) {
                foreach (string s in sqls) {
                    string ss = s.Trim().Substring(4);
                    rsqls.Add(ss.Trim());
                }
                return rsqls;
            }
            else if (itype == 0x03) {
                foreach (string s in sqls) {
                    string st = s.Trim();
                    string scode = st.Substring(0, 4);
                    string sql = st.Substring(4).Trim();
                    sql = scode + " " + sql; // aedd space to support with switch in oracle or select xx from table; in SQLSERVER 
                    rsqls.Add(sql);
                }
                return rsqls;
            }
            else if (itype > 0x03) {
                foreach (string s in sqls) {
                    string st = s.Trim();
                    rsqls.Add(st);
                }
                return rsqls;
            }

            // Reached only for an empty list, which is then returned unchanged.
            return sqls;
        }

        /*
         * return true if setting schema ok.
         */
        public bool SetTargetSchema(OracleConnection con) {
            // Does nothing under password login. Under OS authentication it switches
            // CURRENT_SCHEMA so that unqualified names resolve in VID.defaultDbSchema.
            if (!VID.useOSAuthentication) return true;
            // Only the command is disposed; the connection, which the next call may have opened,
            // stays open for the caller to use and close.
            using (OracleCommand cmd = new OracleCommand()) {
                cmd.Connection = con;
                return SetTargetSchema(cmd, null);
            }
        }

        /*
         * 1. set schema when connection is open
         * 2. set transaction if necessary
         */
        public bool SetTargetSchema(OracleCommand cmd, OracleTransaction tx) {
            // The schema switch is sent, inside tx when one is given, and the connection is opened
            // first if it is closed. An Oracle error is shown in a message box and reported as
            // false instead of being thrown.
            if (!VID.useOSAuthentication) return true;
            try {
                cmd.CommandText = "ALTER SESSION SET CURRENT_SCHEMA=" + VID.defaultDbSchema;
                if (tx != null) {
                    cmd.Transaction = tx;
                }
                if (cmd.Connection.State != ConnectionState.Open) {
                    cmd.Connection.Open();
                }
                cmd.ExecuteNonQuery();
            }
            catch (OracleException e) {
                MessageBox.Show(e.ToString(), "Error in setting target db schema", 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /*
         * set dateformat on connection
         */
        public bool SetDateformat(System.Data.SqlClient.SqlConnection con) {
            // Makes the SQL Server session read date literals as day-month-year. The connection is
            // opened if needed and left open for the statements that follow.
            using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("SET DATEFORMAT dmy", con)) {
                try {
                    if (con.State != ConnectionState.Open) {
                        con.Open();
                    }
                    cmd.ExecuteNonQuery();
                }
                catch (System.Data.SqlClient.SqlException e) {
                    MessageBox.Show(e.ToString(), "Error in setting db date format to dmy",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            return true;
        }

        /**
         * Execute Multiple independant queries without returning sql scripts
         * Set of queries sequentially passed in and returned as an independant table.
         * The results are returned as a table of tables one per sql query
         * A table name is the general name T + tableid  allowing 10 names.
         */
        public DataSet ExecuteManyQueries(string connstr, ArrayList queries) {
            // Uses the default table names Q1, Q2 and so on, and the adapters' standard types.
            return ExecuteManyQueries(connstr, queries, null);
        }

        public DataSet ExecuteManyQueries(string connstr, ArrayList queries, System.Collections.Generic.List<string> querynames) {
            return ExecuteManyQueries(connstr, queries, querynames, false);
        }

        /**
         * Execute Multiple independant queries without returning sql scripts
         * Set of queries sequentially passed in and returned as an independant table.
         * The results are returned as a table of tables one per sql query
         * A table name is the general name T + tableid  allowing 10 names.
         */
        public DataSet ExecuteManyQueries(string connstr, ArrayList queries, System.Collections.Generic.List<string> querynames, bool useSpecificTypes) {
            // Only one provider's connection is created, chosen by VID.useSQLServer. The setup
            // calls may leave it open, and the finally block closes it in all cases.
            OracleConnection myOracleConnection = null;
            System.Data.SqlClient.SqlConnection sqlConn = null;

            if (VID.useSQLServer) {
                sqlConn = new System.Data.SqlClient.SqlConnection(connstr);
                this.SetDateformat(sqlConn);
            }
            else {
                myOracleConnection = new OracleConnection(connstr);
                this.SetTargetSchema(myOracleConnection);
            }
            DataSet qds = new DataSet("MQ");

            try {
                // Queries run in list order, each into its own table. Once any query fails, the
                // later ones are not run.
                foreach (Tuple<string, string> tt in GetQueryTableNames(queries, querynames)) {
                    string sourceTable = tt.Item1;
                    string sql = tt.Item2;
                    if (VID.useSQLServer) {
                        FillDataSet(qds, sourceTable, sql, sqlConn, null, useSpecificTypes);
                    }
                    else {
                        FillDataSet(qds, sourceTable, sql, myOracleConnection, null, useSpecificTypes);
                    }
                }
            }
            catch (ConstraintException ce) {
                errorText = ce.Message + "\n" + ce.StackTrace;
                qds = new DataSet();
            }
            catch (System.Data.SqlClient.SqlException e) {
                errorText = "SQLServer: " + e.Message + "\n" + e.StackTrace;
                qds = new DataSet();
            }
            catch (OracleException e) {
                errorText = "Oracle: " + e.Message + "\n" + e.StackTrace;
                qds = new DataSet();
            }
            catch (System.Exception e) {
                errorText = "System: " + e.Message + "\n" + e.StackTrace;
                qds = new DataSet();
            }
            finally {
                if (sqlConn != null) {
                    sqlConn.Close();
                }
                if (myOracleConnection != null) {
                    myOracleConnection.Close();
                }
            }
            return qds;
        }

        /**
         * Get sql Queries string and corresponding table names
         */
        private System.Collections.Generic.List<Tuple<string, string>> GetQueryTableNames(ArrayList queries, System.Collections.Generic.List<string> querynames) {
            // Example: with three queries and querynames ["A", ""], the tables are named A, Q2 and
            // Q3. A missing or empty name falls back to "Q" plus the one-based position.
            System.Collections.Generic.List<Tuple<string, string>> qtn = new System.Collections.Generic.List<Tuple<string, string>>(queries.Count);

            for (int i = 0; i < queries.Count; i++) {
                string sql = (string)queries[i];
                if (sql_dbg) vid.WriteMessage("\n" + sql);
                string destTable = "Q" + (i + 1);
                if ((querynames != null) && (querynames.Count > i) && querynames[i] != string.Empty) {
                    destTable = querynames[i];
                }
                qtn.Add(new Tuple<string, string>(destTable, sql));
            }
            return qtn;
        }

        /// <summary>
        /// FillSchema runs before Fill, so the table takes its column types and keys from the
        /// source. Reusing a table name appends rows to that table. With useSpecificTypes the
        /// adapter keeps Oracle types such as OracleDecimal instead of .NET types.
        /// </summary>
        public void FillDataSet(DataSet dS, string sourceTable, string sql, OracleConnection con, OracleTransaction tx, bool useSpecificTypes) {
            using (OracleCommand cmd = new OracleCommand(sql.Trim())) {
                cmd.Connection = con;
                if (tx != null) {
                    cmd.Transaction = tx;
                }
                cmd.CommandType = CommandType.Text;
                using (OracleDataAdapter dataAdapter = new OracleDataAdapter(cmd)) {
                    if (useSpecificTypes) {
                        dataAdapter.ReturnProviderSpecificTypes = true;
                    }
                    dataAdapter.FillSchema(dS, SchemaType.Source, sourceTable);
                    dataAdapter.Fill(dS, sourceTable);
                }
            }
        }

        /// <summary>
        /// SQL Server counterpart of the Oracle overload, with the same FillSchema-then-Fill order
        /// and the optional provider-specific SqlTypes.
        /// </summary>
        public void FillDataSet(DataSet dS, string sourceTable, string sql, System.Data.SqlClient.SqlConnection con, System.Data.SqlClient.SqlTransaction tx, bool useSpecificTypes) {
            using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sql.Trim())) {
                cmd.Connection = con;
                if (tx != null) {
                    cmd.Transaction = tx;
                }
                cmd.CommandType = CommandType.Text;
                using (System.Data.SqlClient.SqlDataAdapter dataAdapter = new System.Data.SqlClient.SqlDataAdapter(cmd)) {
                    if (useSpecificTypes) {
                        dataAdapter.ReturnProviderSpecificTypes = true;
                    }
                    dataAdapter.FillSchema(dS, SchemaType.Source, sourceTable);
                    dataAdapter.Fill(dS, sourceTable);
                }
            }
        }

        /**
         * Execute multiple indepent queries and actions for Oracle
         *
         * Queries : tableindex followed by queryindex  query lines
         *      1# table index numeric as the table name  0 means no returns.
         *      query index as a number.
         * Actions : no table index.
         *
         * No returns required when tableindex n = 0
         * returns as a Dataset as "0" table name when tableindex n > 0
         */
        public DataSet TxManyActions(string connstr, ArrayList sqls) {
            return TxManyActions(connstr, sqls, false);
        }

        /**
         * Execute multiple indepent queries and actions for Oracle
         *
         * Queries : tableindex followed by queryindex  query lines
         *      1# table index numeric as the table name  0 means no returns.
         *      query index as a number.
         * Actions : no table index.
         *
         * No returns required when tableindex n = 0
         * returns as a Dataset as "0" table name when tableindex n > 0
         */
        public DataSet TxManyActions(string connstr, ArrayList sqls, bool useSpecificTypes) {
            // Runs a coded script in one transaction. "-2 n" skips n lines. "-1 text" prints text
            // and aborts. "1000 a b" branches on the previous query's rows. "1Nxx sql" runs a
            // query into the next Q table, saving its first cell for #N when N is not 0. Any other
            // line runs as a non-query. Returns null on abort or error.
            const int maxTableIndex = 10;

            // Slots 1 to 9 hold values saved by queries whose second code digit is that number;
            // replaceSharp reads the same slots for #1 to #9.
            string[] queryValue = new string[maxTableIndex];
            for (int i = 0; i < maxTableIndex; i++) {
                queryValue[i] = "";
            }
            // Substitution of #N starts only after the first value-saving query, so earlier lines
            // are sent unchanged.
            bool isWithForm = false;

            DataSet ds = new DataSet("TMA");
            char[] spaceSeperator = " ".ToCharArray();
            OracleConnection myOracleConnection = null;
            OracleCommand cmd = null;
            OracleTransaction ot = null;
            System.Data.SqlClient.SqlConnection sqlConn = null;
            System.Data.SqlClient.SqlCommand cmdSql = null;
            System.Data.SqlClient.SqlTransaction sqlTx = null;
            if (sql_dbg) vid.WriteMessage("\n");
            // Counts queries run so far. The branch line reads table Q(tableIndex - 1), which is
            // the most recent query.
            int tableIndex = 1; // for query naming
            try {
                // Setup order matters: open the connection, apply the session setting, then begin
                // the transaction and create the command, so that every later statement shares one
                // session and one transaction.
                if (VID.useSQLServer) {
                    sqlConn = new System.Data.SqlClient.SqlConnection(connstr);
                    sqlConn.Open();
                    this.SetDateformat(sqlConn);
                    sqlTx = sqlConn.BeginTransaction();
                    cmdSql = sqlConn.CreateCommand();
                }
                else {
                    myOracleConnection = new OracleConnection(connstr);
                    myOracleConnection.Open();
                    this.SetTargetSchema(myOracleConnection);
                    ot = myOracleConnection.BeginTransaction();
                    cmd = myOracleConnection.CreateCommand();
                }
                for (int i = 0; i < sqls.Count; i++) {
                    string sseq = (string)sqls[i];
                    if (sql_dbg) vid.WriteMessage(sseq + "\n");
                    if (sseq.Substring(0, 2) == "-2") {
                        int step = int.Parse(sseq.Split(spaceSeperator, StringSplitOptions.RemoveEmptyEntries)[1]);
                        i += step;
                    }
                    else if (sseq.Substring(0, 2) == "-1") { // break
                        // A null DataSet makes the commit step below roll back, and the caller
                        // sees null.
                        ds = null;
                        vid.WriteMessage("\n" + sseq.Substring(2));
                        break;
                    }
                    else if (sseq.Length > 4 && sseq.Substring(0, 4) == "1000") { // branching : with select return a row and jump nrows=0/ nonrow=1
                        // Example: after a query that returned rows, "1000 1 0" continues with the
                        // next line; after an empty result it skips one line. A branch placed
                        // before any query looks up a missing Q0 table and fails the whole script.
                        string[] codes = sseq.Split(spaceSeperator, StringSplitOptions.RemoveEmptyEntries); // 1000/1 or 1000 1 2
                        int jumpno_if_table_isempty = int.Parse(codes[1]);
                        int jumpno_with_returns = int.Parse(codes[2]);
                        if (ds.Tables["Q" + (tableIndex - 1).ToString()].Rows.Count > 0) { // the table is not emty
                            i += jumpno_with_returns;
                        }
                        else {
                            i += jumpno_if_table_isempty;
                        }
                    }
                    else if (sseq[0] == '1') { // query, optionally saving its first value for #N
                        // The four-character code is cut off. The SQL that remains may start with
                        // a space, which the fill trims.
                        string subsql = sseq.Substring(4);
                        if (isWithForm) {
                            subsql = replaceSharp(subsql, queryValue);
                        }
                        string sourceTable = "Q" + tableIndex.ToString();
                        // Turned off so that rows breaking keys loaded by FillSchema do not raise
                        // ConstraintException during the fill.
                        ds.EnforceConstraints = false;
                        if (VID.useSQLServer) {
                            FillDataSet(ds, sourceTable, subsql, sqlConn, sqlTx, useSpecificTypes);
                        } 
                        else {
                            FillDataSet(ds, sourceTable, subsql, myOracleConnection, ot, useSpecificTypes);
                        }
                        tableIndex++;
                        // Example: "1200 select max(id) from t" returning 42 stores "42" in slot
                        // 2. A later "2000 insert into t values (#2+1)" then runs as "insert into
                        // t values (42+1)". An empty result stores an empty string.
                        if (sseq[1] != '0') {
                            isWithForm = true;
                            // add it to query reference
                            int ix = (int.Parse(sseq[1].ToString()));
                            DataTable dt = ds.Tables[sourceTable];
                            if (dt.Rows.Count > 0) {
                                queryValue[ix] = dt.Rows[0][0].ToString();
                            }
                            else {
                                queryValue[ix] = "";
                            }
                        }
                    }
                    else {
                        // Every line that is not a control line or a query, for example a line
                        // with code 2000, runs as a non-query inside the transaction.
                        string subsql = sseq.Substring(4);
                        if (isWithForm) {
                            subsql = replaceSharp(subsql, queryValue);
                        }
                        if (VID.useSQLServer) {
                            cmdSql.CommandText = subsql.Trim();
                            cmdSql.Transaction = sqlTx;
                            cmdSql.ExecuteNonQuery();
                        }
                        else {
                            cmd.CommandText = subsql.Trim();
                            cmd.Transaction = ot;
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                // Commits only when the script reached its end. An abort with -1 has set ds to
                // null, which rolls back.
                if (ot != null) {
                    if (ds != null) ot.Commit(); else ot.Rollback();
                }
                if (sqlTx != null) {
                    if (ds != null) sqlTx.Commit(); else sqlTx.Rollback();
                }
            }
            catch (ConstraintException ce) {
                ds = null;
                this.errorText = ce.Message + ce.StackTrace;
                vid.WriteMessage(this.errorText);
            }
            catch (System.Data.SqlClient.SqlException oe) {
                ds = null;
                this.errorText = oe.Message;
                vid.WriteMessage(this.errorText);
                if (sqlTx != null) {
                    sqlTx.Rollback();
                }
            }
            catch (OracleException oe) {
                ds = null;
                this.errorText = oe.Message;
                vid.WriteMessage(this.errorText);
                if (ot != null) {
                    ot.Rollback();
                }
            }
            catch (System.SystemException se) {
                ds = null;
                this.errorText = se.Message;
                vid.WriteMessage(this.errorText);
                if (sqlTx != null) {
                    sqlTx.Rollback();
                }
                if (ot != null) {
                    ot.Rollback();
                }
            }
            finally {
                if (sqlConn != null) {
                    sqlConn.Close();
                }
                if (myOracleConnection != null) {
                    myOracleConnection.Close();
                }
                if (cmdSql != null) {
                    cmdSql.Dispose();
                }
                if (cmd != null) {
                    cmd.Dispose();
                }
            }
            return ds;
        }

        /**
         * Replace the symbol #N in a string by replacing the Nst sharp by the corresponding value saved in v
         * 
         */
        private static string replaceSharp(string str, string[] v) {
            // Example: with v[1] = "7", "a=#1 and b='#x'" becomes "a=7 and b='#x'". Only #
            // followed by a digit from 1 to 9 is replaced. Scanning resumes after the inserted
            // text, so a value that contains # is not expanded again. A # at the very end is left
            // alone.
            string fStr = str;
            int i = fStr.IndexOf('#');
            while (i > -1 && i < fStr.Length - 1) {
                char ct = fStr[i + 1];
                int ict = 0;
                if (ct >= '1' && ct <= '9') {
                    ict = int.Parse(ct.ToString());
                }
                if (ict > 0) {
                    fStr = fStr.Substring(0, i) + v[ict] + fStr.Substring(i + 2);
                    i = fStr.IndexOf('#', i + v[ict].Length);
                }
                else {
                    i = fStr.IndexOf('#', i + 1);
                }
            }
            return fStr;
        }

        /**
         * TxManyNonQueries : many non selects sql scripts (1 sql script for non queries associated to 1 or more operations)
         * used to perform many operations without return and without queries
         */
        public bool TxManyNonQueries(string connstr, ArrayList sqls) {
            // Sends each string exactly as given, with codes already stripped by
            // AnalysedVidSqlList, in a single transaction. Either every statement commits or all
            // are rolled back, and false is returned with errorText set.
            System.Data.SqlClient.SqlConnection sqlConn = null;
            System.Data.SqlClient.SqlCommand cmdSql = null;
            System.Data.SqlClient.SqlTransaction sqlTx = null;

            OracleConnection myOracleConnection = null;
            OracleCommand cmd = null;
            OracleTransaction ot = null;
            try {
                if (VID.useSQLServer) {
                    sqlConn = new System.Data.SqlClient.SqlConnection(connstr);
                    sqlConn.Open();
                    this.SetDateformat(sqlConn);
                    cmdSql = sqlConn.CreateCommand();
                    sqlTx = sqlConn.BeginTransaction();
                }
                else {
                    // The command is created before Open but still runs on this connection. The
                    // transaction is begun after the schema switch, which runs outside it.
                    myOracleConnection = new OracleConnection(connstr);
                    cmd = myOracleConnection.CreateCommand();
                    myOracleConnection.Open();
                    this.SetTargetSchema(myOracleConnection);
                    ot = myOracleConnection.BeginTransaction();
                }
                if (sql_dbg) vid.WriteMessage("\n");

                foreach (string s in sqls) {
                    if (sql_dbg) vid.WriteMessage(s + "\n");
                    if (VID.useSQLServer) {
                        cmdSql.CommandText = s;
                        cmdSql.Transaction = sqlTx;
                        cmdSql.ExecuteNonQuery();
                    }
                    else {
                        cmd.CommandText = s;
                        cmd.Transaction = ot;
                        cmd.ExecuteNonQuery();
                    }
                }
                // Reached only when every statement succeeded, so the commit covers the whole
                // list.
                if (VID.useSQLServer) {
                    sqlTx.Commit();
                }
                else {
                    ot.Commit();
                }
            }
            catch (OracleException oe) {
                errorText = oe.Message;
                if (ot != null) {
                    ot.Rollback();
                }
                return false;
            }
            catch (System.Data.SqlClient.SqlException oe) {
                errorText = oe.Message;
                if (sqlTx != null) {
                    sqlTx.Rollback();
                }
                return false;
            }
            catch (System.SystemException se) {
                errorText = se.Message;
                if (sqlTx != null) {
                    sqlTx.Rollback();
                }
                if (ot != null) {
                    ot.Rollback();
                }
                return false;
            }
            finally {
                if (myOracleConnection != null) {
                    myOracleConnection.Close();
                }
                if (sqlConn != null) {
                    sqlConn.Close();
                }
                if (cmdSql != null) {
                    cmdSql.Dispose();
                }
                if (cmd != null) {
                    cmd.Dispose();
                }
            }
            return true;
        }
    }
}

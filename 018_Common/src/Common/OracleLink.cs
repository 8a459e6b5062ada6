/*
 * Wraps one Oracle connection behind IDataBaseLink and offers helpers that fill DataSets, run
 * batches of text statements in a transaction, and call a stored procedure. Credentials are kept
 * in fields and built into a connection string, and Connect replaces any existing connection
 * before opening the new one. The helpers first check Connected, then report failures through the
 * IErrorHandler and return an empty DataSet, an empty string or false, while thread aborts are
 * rethrown. A second class shares an existing connection and runs several statements in one
 * transaction that the caller opens with Start and ends with Commit or Rollback. That class
 * collects its errors as silent messages, which can be read back or shown in a Windows Forms
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;

namespace Cyvovo.Beldalio.SolteVel.Common
{
    public class OracleLink : IDataBaseLink
    {
        /// <summary>
        /// SelectWithCallBack passes 0 as lowCount, the number of chunk queries as highCount and
        /// the zero-based index of the chunk just filled as current; setting ShouldCancel to true
        /// stops the loop before the next chunk runs.
        /// </summary>
        public delegate void NselectedEventHandler(int lowCount, int highCount, int current, out bool ShouldCancel);
        /// <summary>
        /// The single live connection: null until the first Connect, and replaced by every later
        /// Connect.
        /// </summary>
        private OracleConnection oc = null;
        /// <summary>
        /// Set by Connect(user, password, datasource) or by the Set methods, and read by the
        /// parameterless Connect and GetConnectString.
        /// </summary>
        private string user = null;
        private string password = null;
        private string datasource = null;
        /// <summary>
        /// Receives every error message this class reports, through ShowMessage.
        /// </summary>
        private IErrorHandler eh = null;
        
        public OracleLink(IErrorHandler errorHandler)
        {
            this.eh = errorHandler;
        }
        public string GetConnectString()
        {
            return GetConnectString(this.user, this.password, this.datasource);
        }
        /// <summary>
        /// Values are joined as given, with no quoting, and pooling is turned on; for example user
        /// a, password b and datasource c give "pooling = true;User Id=a;Password=b;Data Source=c".
        /// </summary>
        public static string GetConnectString(string user, string password, string datasource)
        {
            string connectString = "pooling = true" + ";User Id=" + user + ";Password=" + password + ";Data Source=" + datasource;
            return connectString;
        }
        /// <summary>
        /// Stores the credentials first, so a later parameterless Connect reconnects with the same
        /// values.
        /// </summary>
        public bool Connect(string user, string password, string datasource)
        {
            this.user = user;
            this.password = password;
            this.datasource = datasource;
            return this.Connect();
        }
        public bool Connect()
        {
            string connectString = this.GetConnectString();
            return this.Connect(connectString);
        }
        /// <summary>
        /// An open earlier connection is disconnected before it is replaced, so the class holds one
        /// connection at a time; the result is the result of Open, which has already reported any
        /// failure.
        /// </summary>
        public bool Connect(string connectString)
        {
            if (this.oc == null)
            {
                this.oc = new OracleConnection(connectString);
            }
            else
            {
                this.Disconnect();
                this.oc = new OracleConnection(connectString);
            }
            return this.Open();
            
        }

        /// <summary>
        /// Returns true when there is nothing open, including when no connection was ever created,
        /// and returns false if releasing the connection throws.
        /// </summary>
        public bool Disconnect()
        {
            if (!this.Connected) return true;
            try
            {
                this.oc.Dispose();
                this.oc.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Any exception is caught and shown, including the one raised when no connection object
        /// exists yet, so callers only see false.
        /// </summary>
        public bool Open()
        {
            try
            {
                this.oc.Open();
            }
            catch (Exception e)
            {
                this.eh.ShowMessage("Error: " + e.Message);
                return false;
            }
            return true;
        }
        public bool Close()
        {
            try
            {
                this.oc.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Errors are reported but not thrown, so a caller finds a failed query by the missing
        /// srcTable in the returned DataSet; if the schema load worked and the fill failed, the
        /// table is present but may be empty.
        /// </summary>
        public DataSet Select(string query, string srcTable)
        {
            DataSet ds = new DataSet();
            if (!this.Connected)
            {
                this.eh.ShowMessage("Error: Database connection is " + (this.oc == null ? "not created" : this.oc.State.ToString()));
                return ds;
            }
            OracleCommand comm = new OracleCommand(query);
            comm.Connection = this.oc;
            comm.CommandType = CommandType.Text;
            OracleDataAdapter da = new OracleDataAdapter(comm);
            try
            {
                // FillSchema runs first, so the table gets the source's column types and primary
                // key before Fill loads the rows; with a key present, rows that share a key are
                // merged rather than duplicated.
                da.FillSchema(ds, SchemaType.Source, srcTable);
                da.Fill(ds, srcTable);
            }
            catch (System.Threading.ThreadAbortException te)
            {
                // Rethrown so the general catch below does not report a thread abort as a query
                // error.
                throw te;
            }
            catch (Exception e)
            {
                this.eh.ShowMessage("Error : " + e.Message + "\nIn Query: " + query);
            }
            comm.Dispose();
            da.Dispose();
            return ds;
        }

        /// <summary>
        /// Returns null when the schema could not be read, because Select then never creates the
        /// table.
        /// </summary>
        public DataTable SelectDataTable(string query)
        {
            string tableName = "table";
            DataSet ds = this.Select(query, tableName);
            if (ds.Tables.Contains(tableName))
            {
                return ds.Tables[tableName];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Queries and table names are paired by index. A missing table name raises an out-of-range
        /// exception inside the try, which is reported like a query error, and extra table names
        /// are ignored; a failing statement does not stop the later ones.
        /// </summary>
        public DataSet SelectMany(List<string> queries, List<string> tables)
        {
            DataSet ds = new DataSet();
            if (!this.Connected)
            {
                this.eh.ShowMessage("Error: Database connection is " + (this.oc == null ? "not created" : this.oc.State.ToString()));
                return ds;
            }
            // Advances once per query, failed ones included, so each later query stays paired with
            // its own table name.
            int queryConNr = 0;
            foreach (string stmt in queries)
            {
                OracleCommand comm = new OracleCommand(stmt);
                comm.Connection = this.oc;
                comm.CommandType = CommandType.Text;
                OracleDataAdapter da = new OracleDataAdapter(comm);
                try
                {
                    string srcTable = tables[queryConNr].ToString();
                    da.FillSchema(ds, SchemaType.Source, srcTable);
                    da.Fill(ds, srcTable);
                }
                catch (System.Threading.ThreadAbortException te)
                {
                    throw te;
                }
                catch (Exception e)
                {
                    this.eh.ShowMessage("Error : " + e.Message + "\nIn Query: " + stmt);
                }
                comm.Dispose();
                da.Dispose();
                queryConNr++;
            }
            return ds;
        }

        /// <summary>
        /// Runs all updates, then all deletes, then all inserts on one command in one transaction.
        /// The first failure rolls everything back and reports the failing statement; empty lists
        /// commit nothing and return true.
        /// </summary>
        public bool UpdateDataSet(List<string> updateQueries, List<string> deleteQueries, List<string> insertQueries)
        {
            if (!this.Connected)
            {
                this.eh.ShowMessage("Error: Database connection is " + (this.oc == null ? "not created" : this.oc.State.ToString()));
                return false;
            }
            OracleCommand cmd = new OracleCommand();
            OracleTransaction tr = this.oc.BeginTransaction();

            cmd.Connection = this.oc;
            cmd.Transaction = tr;
            // Holds the statement currently running, so the error message can name it.
            string tempQuery = "";
            try
            {
                foreach (string query in updateQueries)
                {
                    tempQuery = query;
                    cmd.CommandText = query;
                    cmd.ExecuteNonQuery();
                }

                foreach (string query in deleteQueries)
                {
                    tempQuery = query;
                    cmd.CommandText = query;
                    cmd.ExecuteNonQuery();
                }

                foreach (string query in insertQueries)
                {
                    tempQuery = query;
                    cmd.CommandText = query;
                    cmd.ExecuteNonQuery();
                }

                tr.Commit();
                return true;
            }
            catch (System.Threading.ThreadAbortException te)
            {
                throw te;
            }
            catch (Exception e)
            {
                tr.Rollback();
                this.eh.ShowMessage("Error : " + e.Message + "\nIn Query: " + tempQuery);
                return false;
            }
        }
        /// <summary>
        /// Returns the first column of the first row as a string; no rows, a failed query and a
        /// database NULL all give the same empty string.
        /// </summary>
        public string SelectSingleValue(string query)
        {
            string tableName = "single";
            string result = "";
            DataSet ds = this.Select(query, tableName);
            if (ds != null && ds.Tables.Contains(tableName) && ds.Tables[tableName].Rows.Count > 0)
            {
                result = ds.Tables[tableName].Rows[0].ItemArray[0].ToString();
            }
            return result;
        }

        /// <summary>
        /// Wraps the ordered query in an outer select so Oracle's rownum limit applies after
        /// sorting; with count 10 this gives "select * from (&lt;query&gt;&lt;orderByString&gt;)
        /// where rownum &lt;= 10", so orderByString needs its own leading space.
        /// </summary>
        public DataSet SelectFirstN(string query, string orderByString, string sourceTable, int count)
        {
            string limMinCountQuery = "select * from (" + query + orderByString + ") where rownum <= " + count.ToString();
            DataSet ds = new DataSet();

            return this.Select(limMinCountQuery, sourceTable);
        }

        /// <summary>
        /// The query must end in a condition clause, because " and rownum" is appended to it. With
        /// minCount 1, maxCount 20 and step 10 there are two chunks: rownum &lt; 11 minus rownum
        /// &lt; 1 (rows 1 to 10), then rownum &lt; 21 minus rownum &lt; 11 (rows 11 to 20). Every
        /// chunk fills sourceTable, and orderByString is appended only after the minus part.
        /// </summary>
        public DataSet SelectWithCallBack(string query, string orderByString, string sourceTable, int minCount, int maxCount, int step, OracleLink.NselectedEventHandler nSelectedCallBack)
        {
            bool cancel = false;
            List<string> selectQueries = new List<string>();
            for (int i = minCount; i <= maxCount; i = i + step)
            {
                string limMinCountQuery = query + " and rownum < " + (i + step).ToString() + " minus " + query + " and rownum < " + i.ToString() + orderByString;
                selectQueries.Add(limMinCountQuery);
            }

            DataSet ds = new DataSet();
            if (!this.Connected)
            {
                this.eh.ShowMessage("Error: Database connection is " + (this.oc == null ? "not created" : this.oc.State.ToString()));
                return ds;
            }
            // The chunk queries are built before the connection check, so a closed connection just
            // returns an empty DataSet.
            string currentQuery = "";
            for (int i = 0; i < selectQueries.Count; i++)
            {
                // cancel is set by the callback after the previous chunk, so at least one chunk
                // always runs when the list is not empty.
                if (cancel) return ds;
                currentQuery = selectQueries[i];
                OracleCommand comm = new OracleCommand(currentQuery);
                comm.Connection = this.oc;
                comm.CommandType = CommandType.Text;
                OracleDataAdapter da = new OracleDataAdapter(comm);
                try
                {
                    da.FillSchema(ds, SchemaType.Source, sourceTable);
                    da.Fill(ds, sourceTable);
                }
                catch (System.Threading.ThreadAbortException te)
                {
                    throw te;
                }
                catch (Exception e)
                {
                    this.eh.ShowMessage("Error : " + e.Message + "\nIn Query: " + currentQuery);
                }
                comm.Dispose();
                da.Dispose();

                // Runs after every chunk, including a failed one and the last one.
                nSelectedCallBack.Invoke(0, selectQueries.Count, i, out cancel);
            }
            return ds;
        }
        /// <summary>
        /// Calls the procedure with bound parameters instead of building SQL text; a null argument
        /// is sent as DBNull so the procedure receives SQL NULL. Errors are reported but nothing is
        /// returned.
        /// </summary>
        public void UpdateDepth(String project, String snr, String shortTable)
        {
            if (!this.Connected)
            {
                this.eh.ShowMessage("Error: Database connection is " + (this.oc == null ? "not created" : this.oc.State.ToString()));
                return;
            }
            String stmt = "call checkdepth(:shortTable, :project, :snr)";
            OracleCommand comm = new OracleCommand(stmt, this.oc);
            comm.CommandType = CommandType.Text;
            // Parameters are matched to the :name placeholders in stmt by name.
            comm.Parameters.AddWithValue("shortTable", (object)shortTable ?? DBNull.Value);
            comm.Parameters.AddWithValue("project", (object)project ?? DBNull.Value);
            comm.Parameters.AddWithValue("snr", (object)snr ?? DBNull.Value);
            try
            {
                comm.ExecuteNonQuery();
            }
            catch (System.Threading.ThreadAbortException te)
            {
                throw te;
            }
            catch (Exception e)
            {
                this.eh.ShowMessage("Error : " + e.Message + "\nIn Query: " + stmt);
            }
            comm.Dispose();
        }

        /// <summary>
        /// Runs the statement with no transaction attached; it goes through the adapter's
        /// SelectCommand, which is comm itself.
        /// </summary>
        public bool ExecuteNonQueryWithoutTransaction(string query)
        {
            if (!this.Connected)
            {
                this.eh.ShowMessage("Error: Database connection is " + (this.oc == null ? "not created" : this.oc.State.ToString()));
                return false;
            }
            OracleCommand comm = new OracleCommand(query, oc);
            comm.CommandType = CommandType.Text;

            OracleDataAdapter da = new OracleDataAdapter(comm);
            try
            {
                da.SelectCommand.ExecuteNonQuery();
            }
            catch (System.Threading.ThreadAbortException te)
            {
                throw te;
            }
            catch (Exception e)
            {
                this.eh.ShowMessage("Error : " + e.Message + "\nIn Query: " + query);
                return false;
            }
            da.Dispose();
            comm.Dispose();
            return true;
        }
        /// <summary>
        /// Prefixes insQuery with "call", then reads getQuery from DUAL, Oracle's one-row table.
        /// For example, p(1) and f() give "call p(1)" and then "select f() from DUAL". The read
        /// runs only when the call succeeded, and the first value, or an empty string, is returned.
        /// </summary>
        public string ExecuteFunction(string insQuery, string getQuery)
        {
            string result = "";
            string tableName = "DUAL";
            string storedProCall = "call " + insQuery;
            string tableCall = "select " + getQuery + " from " + tableName;

            if (!this.Connected)
            {
                this.eh.ShowMessage("Error: Database connection is " + (this.oc == null ? "not created" : this.oc.State.ToString()));
                return "";
            }

            if (this.ExecuteNonQueryWithoutTransaction(storedProCall))
            {
                DataSet ds = this.Select(tableCall, tableName);
                if (ds != null && ds.Tables.Contains(tableName) && ds.Tables[tableName].Rows.Count > 0)
                {
                    result = ds.Tables[tableName].Rows[0].ItemArray[0].ToString();
                }
            }
            return result;
        }
        /// <summary>
        /// Writes the Added, Modified and Deleted rows of dt to METADATA in one transaction, so
        /// dt's columns must match that table. A null table returns false without any message.
        /// </summary>
        public bool MetadataUpdate(DataTable dt)
        {
            if (dt == null) return false;
            if (!this.Connected)
            {
                this.eh.ShowMessage("Error: Database connection is " + (this.oc == null ? "not created" : this.oc.State.ToString()));
                return false;
            }
            OracleTransaction tr = this.oc.BeginTransaction();
            OracleCommand comm = new OracleCommand("SELECT * FROM METADATA", this.oc, tr);
            OracleDataAdapter da = new OracleDataAdapter(comm);

            // The builder attaches itself to the adapter and derives insert, update and delete
            // commands from the select. The table needs a primary or unique key for updates and
            // deletes to be generated.
            OracleCommandBuilder bld = new OracleCommandBuilder(da);

            try
            {
                da.Update(dt);
                tr.Commit();
                tr.Dispose();
                comm.Dispose();
                return true;
            }
            catch (System.Threading.ThreadAbortException te)
            {
                throw te;
            }
            catch (Exception e)
            {
                tr.Rollback();
                this.eh.ShowMessage("Error : " + e.Message);
                return false;
            }
        }
        /// <summary>
        /// All or nothing: the first failing statement rolls back the whole list. A null list
        /// returns false with no message, and an empty list commits nothing and returns true.
        /// </summary>
        public bool ExecuteUpdateQuery(List<string> queries)
        {
            if (queries == null) return false;
            if (!this.Connected)
            {
                this.eh.ShowMessage("Error: Database connection is " + (this.oc == null ? "not created" : this.oc.State.ToString()));
                return false;
            }
            OracleCommand cmd = new OracleCommand();
            OracleTransaction tr = this.oc.BeginTransaction();

            cmd.Connection = this.oc;
            cmd.Transaction = tr;
            string tempQuery = "";
            try
            {
                foreach (string query in queries)
                {
                    tempQuery = query;
                    cmd.CommandText = query;
                    cmd.ExecuteNonQuery();
                }
                tr.Commit();
            }
            catch (System.Threading.ThreadAbortException te)
            {
                throw te;
            }
            catch (Exception e)
            {
                tr.Rollback();
                this.eh.ShowMessage("Error : " + e.Message + "\nIn Query: " + tempQuery);
                return false;
            }
            tr.Dispose();
            cmd.Dispose();
            return true;
        }
        /// <summary>
        /// Same transaction and error rules, applied to a single statement.
        /// </summary>
        public bool ExecuteUpdateQuery(String query)
        {
            List<string> queries = new List<string>();
            queries.Add(query);
            return this.ExecuteUpdateQuery(queries);
        }


        public void SetUser(string user)
        {
            this.user = user;
        }
        public void SetPassword(string password)
        {
            this.password = password;
        }
        public void SetDatasource(string datasource)
        {
            this.datasource = datasource;
        }
        /// <summary>
        /// Only the Open state counts; Closed, Broken or Connecting all read as not connected.
        /// </summary>
        public bool Connected
        {
            get
            {
                if (this.oc == null) return false;
                if (this.oc.State == ConnectionState.Open) return true;
                return false;
            }
        }
        /// <summary>
        /// Lets OracleLinkSingleTransactionObject share this connection.
        /// </summary>
        public OracleConnection GetConnectionObject()
        {
            return this.oc;
        }
        
    }


    /// <summary>
    /// Start must run before Select, ExecuteNonQuery, Commit or Rollback, because it creates the
    /// command, transaction and adapter these use. After Commit or Rollback, Start is needed again.
    /// </summary>
    public class OracleLinkSingleTransactionObject
    {
        /// <summary>
        /// The connection is borrowed: this class never opens or closes it.
        /// </summary>
        private OracleConnection oc = null;
        private OracleCommand cmd = null;
        private OracleTransaction tr = null;
        private OracleDataAdapter da = null;
        /// <summary>
        /// Result of the latest Select; each new Select replaces it.
        /// </summary>
        private DataSet ds = null;
        private IErrorHandler eh = null;

        /// <summary>
        /// The ref parameter is only read, so the caller's variable is left unchanged.
        /// </summary>
        public OracleLinkSingleTransactionObject(ref OracleConnection oc, IErrorHandler errorHandler)
        {
            this.oc = oc;
            this.eh = errorHandler;
        }
        /// <summary>
        /// Takes the link's connection as it is now; a later Connect on that link makes a new
        /// connection that this object does not see.
        /// </summary>
        public OracleLinkSingleTransactionObject(ref OracleLink ol, IErrorHandler errorHandler)
        {
            this.oc = ol.GetConnectionObject();
            this.eh = errorHandler;
        }
        /// <summary>
        /// The adapter wraps the same command that ExecuteNonQuery uses, so both selects and
        /// statements run inside this transaction by changing CommandText.
        /// </summary>
        public void Start()
        {
            this.cmd = new OracleCommand();
            this.tr = this.oc.BeginTransaction();
            this.cmd.Connection = this.oc;
            this.cmd.Transaction = tr;

            this.da = new OracleDataAdapter(cmd);
            this.ds = new DataSet();

        }
        /// <summary>
        /// Runs pairs up to the shorter list; with three queries and two table names, only the
        /// first two run.
        /// </summary>
        public DataSet Select(List<string> queries, List<string> tables)
        {
            DataSet result = new DataSet();
            for (int i = 0; i < queries.Count && i < tables.Count; i++)
            {
                // Merge copies each result into result, because the next single Select replaces
                // this.ds.
                result.Merge(this.Select(queries[i].ToString(), tables[i].ToString()));
            }
            this.ds = result;
            return this.ds;
        }
        /// <summary>
        /// Each call starts from a fresh DataSet, so only this query's table is returned. When not
        /// connected, the previous result is returned unchanged. Errors go to SilentMessage to be
        /// collected, not shown.
        /// </summary>
        public DataSet Select(String query, String sourceTable)
        {
            if (!this.Connected)
            {
                this.eh.SilentMessage("Error: Database connection is " + this.oc.State.ToString());
                return this.ds;
            }
            this.ClearDataSet();
            try
            {
                this.cmd.CommandText = query;
                this.da.FillSchema(ds, SchemaType.Source, sourceTable);
                this.da.Fill(ds, sourceTable);
            }
            catch (Exception e)
            {
                this.eh.SilentMessage("Error : " + e.Message + "\nIn Query: " + query);
            }
            return this.ds;
        }
        /// <summary>
        /// Same rule as OracleLink.SelectSingleValue, but the query runs inside this transaction.
        /// </summary>
        public string SelectSingleValue(string query)
        {
            string tableName = "single";
            string result = "";
            DataSet ds = this.Select(query, tableName);
            if (ds != null && ds.Tables.Contains(tableName) && ds.Tables[tableName].Rows.Count > 0)
            {
                result = ds.Tables[tableName].Rows[0].ItemArray[0].ToString();
            }
            return result;
        }


        /// <summary>
        /// Keeps going after failures and returns the number of failed statements (0 means all
        /// succeeded), leaving the choice of Commit or Rollback to the caller.
        /// </summary>
        public int ExecuteNonQuery(List<string> queries)
        {
            int errorCount = 0;
            foreach (string query in queries)
            {
                if (!this.ExecuteNonQuery(query))
                {
                    errorCount++;
                }
            }
            return errorCount;
        }
        /// <summary>
        /// SelectCommand is cmd, so the statement runs inside the transaction opened by Start.
        /// </summary>
        public bool ExecuteNonQuery(string query)
        {
            if (!this.Connected)
            {
                this.eh.SilentMessage("Error: Database connection is " + this.oc.State.ToString());
                return false;
            }

            try
            {
                this.cmd.CommandText = query;
                this.da.SelectCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                this.eh.SilentMessage("Error : " + e.Message + "\nIn Query: " + query);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Commits, then disposes the transaction, command and adapter.
        /// </summary>
        public void Commit()
        {
            this.tr.Commit();
            this.DisposeTransaction();
        }
        public void DisposeTransaction()
        {
            this.tr.Dispose();
            this.cmd.Dispose();
            this.da.Dispose();
        }

        /// <summary>
        /// Rolls back, then disposes the same objects Commit does.
        /// </summary>
        public void Rollback()
        {
            this.tr.Rollback();
            this.DisposeTransaction();
        }

        /// <summary>
        /// Returns null rather than an empty array when no messages exist; otherwise it returns an
        /// array copy of the handler's list.
        /// </summary>
        public String[] SilentErrors
        {
            get
            {
                List<string> messages = this.eh.GetSilentMessages();
                if (messages.Count == 0) return null;
                String[] messageArray = new string[messages.Count];
                messages.CopyTo(messageArray);
                return messageArray;
            }
        }
        /// <summary>
        /// Joins the silent messages into one text, with a blank line between messages, and shows
        /// it in a modal dialog. Nothing is shown when there are no messages.
        /// </summary>
        public void ShowSilentErrors()
        {
            List<string> messages = this.eh.GetSilentMessages();
            if (messages.Count == 0) return;
            string message = "The following errors occured during transfer:\n\n";
            string styledInfo;
            foreach (string info in messages)
            {
                styledInfo = info;
                // Collapses runs of blank lines, for example "a\n\n\nb" becomes "a\n\nb" and then
                // "a\nb". Because the test needs an index above zero, a text whose only double
                // newline is at its very start is left as it is.
                for (; styledInfo.IndexOf("\n\n") > 0; styledInfo = styledInfo.Replace("\n\n", "\n")) ;
                message += styledInfo + "\n\n";
            }
            System.Windows.Forms.Form f = new System.Windows.Forms.Form();
            System.Windows.Forms.TextBox box = new System.Windows.Forms.TextBox();
            f.Height = 400;
            f.Width = 640;
            f.Controls.Add(box);

            box.Multiline = true;
            box.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            box.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            box.Bounds = f.Bounds;
            box.Height = 340;
            box.Width = 630;
            // Splitting on newline makes each message line a TextBox line, and the separator
            // between messages becomes an empty line.
            box.Lines = message.Split('\n');

            System.Windows.Forms.Button b = new System.Windows.Forms.Button();
            f.Controls.Add(b);
            b.Text = "OK";
            b.Bounds = new System.Drawing.Rectangle(f.Bounds.X + f.Width - 50, f.Bounds.Y + f.Height - 58, 35, 25);

            // Anchoring keeps the button in the bottom-right corner when the form is resized.
            b.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            b.Click += new EventHandler(b_Click);
            f.TopMost = true;
            // Blocks until the form is closed, normally by the OK button.
            f.ShowDialog();
        }

        /// <summary>
        /// Attached only to the OK button, whose parent is the dialog form, so closing that parent
        /// closes the dialog.
        /// </summary>
        private void b_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.Button b = sender as System.Windows.Forms.Button;
            System.Windows.Forms.Form f = b.Parent as System.Windows.Forms.Form;
            f.Close();
        }

        /// <summary>
        /// Also discards the last result; Start must have run first, because Rollback uses its
        /// transaction.
        /// </summary>
        public void ClearWithRollback()
        {
            this.Rollback();
            this.ds = new DataSet();
        }
        public void ClearDataSet()
        {
            this.ds = new DataSet();
        }
        /// <summary>
        /// Same rule as OracleLink.Connected, applied to the shared connection.
        /// </summary>
        public bool Connected
        {
            get
            {
                if (this.oc == null) return false;
                if (this.oc.State == ConnectionState.Open) return true;
                return false;
            }
        }
    }
}

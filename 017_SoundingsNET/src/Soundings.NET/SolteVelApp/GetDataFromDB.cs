/*
 * Builds SQL select statements for soundings, measurements, grain-size and coordinate data, runs
 * them through the shared Soundings.db connection and returns the results as DataSets with named
 * tables. Each single-query helper wraps its query and target table name in one-element lists and
 * hands them to the static list-based Select, which runs every query in one batch and renames the
 * result tables by position. The query-building methods also put the SQL text into DataSetName so
 * callers can see which statement produced the data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Cyvovo.Beldalio.SolteVel.Common;

namespace Cyvovo.Beldalio.SolteVel
{
    class GetDataFromDb : IDataBaseLink
    {
        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null is returned unchanged. Only the quoted values pass through here,
        /// not table or field names.
        /// </summary>
        internal static string EscapeSql(string value)
        {
            if (value == null)
                return value;
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the first table, or null when Select returned null or a DataSet with no tables.
        /// </summary>
        public DataTable SelectDataTable(string query)
        {
            DataSet ds = Select(query, "table");
            if (ds != null && ds.Tables.Count > 0)
                return ds.Tables[0];
            else
                return null;
        }

        public DataSet Select(string query, string destTable)
        {
            List<string> queries = new List<string>();
            queries.Add(query);
            List<string> tables = new List<string>();
            tables.Add(destTable);
            return Select(queries, tables);
        }

        /// <summary>
        /// The error text is cleared first so that any message shown below comes from this batch.
        /// </summary>
        public static DataSet Select(List<string> queries, List<string> tables)
        {
            Soundings.db.errorText = string.Empty;

            DataSet ds = Soundings.db.ExecuteManyQueries(Soundings.connectString, new
            System.Collections.ArrayList(queries.ToArray()));

            // Fewer result tables than requested names means a query failed, e.g. two queries with
            // one table back; the database error is shown and null is returned.
            if (ds != null && ds.Tables.Count < tables.Count)
            {
                MessageBox.Show(Soundings.db.errorText);
                return null;
            }
            if (ds == null)
                return null;
            else
            {
                // Names are matched by position: tables[c] names the c-th result table.
                for (int c = 0; c < ds.Tables.Count; c++)
                {
                    ds.Tables[c].TableName = tables[c].ToString();
                }
                return ds;
            }
        }

        public static DataSet GetCommonSoundingDrillingInfoDataSet(
            string table, string project, string snr)
        {
            DataSet ds = new DataSet();
            string s1 = "where projekti = '" + EscapeSql(project) + "' and snr = '" + EscapeSql(snr) + "'";
            DataBaseStructureObject dbsob = DataBaseStructureDefinitions.GetSoundingTypeDefinition().GetDbsObject(table);
            string q = dbsob.GetSelectString(s1);
            ds = general.getDataFromDb.Select(q, table);
            // DataSetName carries the query text for the caller.
            if (ds != null)
                ds.DataSetName = q;
            return ds;
        }

        public static DataSet GetCommonSoundingMeteringsDataSet(
            string table, string project, string snr)
        {
            return GetCommonMeteringDataSet(table, project, "snr", snr, "syvyys");
        }

        public static DataSet GetCommonGrainityDataSet(string project, string labor)
        {
            return GetCommonMeteringDataSet("rakeisuus", project, "labor", labor, "labor");
        }

        /// <summary>
        /// The public table name is mapped to the real table through NameToTable, and the resulting
        /// DataTable is named after that mapped name. The order-by clause is added only when the
        /// field name appears anywhere in the lower-cased select text, as a plain substring match.
        /// </summary>
        public static DataSet GetCommonMeteringDataSet(
            string table, string project, string idFieldName, string id, 
            string orderByFieldName)
        {
            DataSet ds = new DataSet();
            string qpart = "where projekti = '" + EscapeSql(project) + "' and " + idFieldName + " = '" + EscapeSql(id) + "'";

            DataBaseStructure meteringTableDefinition = DataBaseStructureDefinitions.GetMeteringTableDefinition();
            string t = meteringTableDefinition.NameToTable(table);
            DataBaseStructureObject dbsob = meteringTableDefinition.GetDbsObject(t);
            string q = dbsob.GetSelectStringWithRowId(qpart);
            if (q.ToLower().Contains(orderByFieldName))
                q = q + " order by " + orderByFieldName;

            ds = general.getDataFromDb.Select(q, t);
            if (ds != null)
                ds.DataSetName = q;
            return ds;
        }

        /// <summary>
        /// Returns an empty list for any table other than the two measurement tables. For each row
        /// it reads the labor value and runs one grain-size query per non-empty value. A missing or
        /// unreadable labor column is caught and leaves the value empty, so that row is skipped.
        /// The collected tables are then ordered by Mining using a sample-number-to-labor map built
        /// from the same input table.
        /// </summary>
        public static List<KeyValuePair<int, DataTable>> GetGrainityDataSets(
            string project, DataTable dt)
        {
            List<DataTable> dts = new List<DataTable>();
            if (dt.TableName != "hairiintynyt_mittaus" &&
                dt.TableName != "hairiintymaton_mittaus")
            {
                return new List<KeyValuePair<int, DataTable>>();
            }
            foreach (DataRow dr in dt.Rows)
            {
                string labor = "";
                try
                {
                    labor = dr["labor"].ToString();
                }
                catch
                {
                }
                if (labor != "")
                {
                    DataSet ds = GetCommonGrainityDataSet(project, labor);
                    if (ds != null && ds.Tables.Contains("rakeisuus"))
                    {
                        dts.Add(ds.Tables["rakeisuus"]);
                    }
                }
            }
            return Mining.SortGrainityDataTable(dts, Mining.GetSampleNrToLaborMap(dt));
        }

        /// <summary>
        /// Selects only the zkoord column for one project and sounding number.
        /// </summary>
        public static DataSet GetCommonSnrInfoDataSet(string table,
            string project, string snr)
        {
            DataSet ds = new DataSet();
            string qpart = "where projekti = '" + EscapeSql(project) + "' and snr = '" + EscapeSql(snr) + "'";
            string q = "select zkoord from " + table + " " + qpart;
            ds = general.getDataFromDb.Select(q, table);
            if (ds != null)
                ds.DataSetName = q;
            return ds;
        }
    }
}

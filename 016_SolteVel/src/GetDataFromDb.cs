/*
 * Runs SQL through the shared Soundings.db object and returns a DataSet whose tables take names
 * given by the caller.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

using Cyvovo.Beldalio.SolteVel.Common;

namespace Cyvovo.Beldalio.SolteVel
{
	class GetDataFromDb : IDataBaseLink
	{
		public DataTable SelectDataTable(string query)
		{
			DataSet dataSet = Select(query, "table");
			// Null when no table came back.
			return dataSet != null && dataSet.Tables.Count > 0 ? dataSet.Tables[0] : null;
		}
		
		public DataSet Select(string query, string destTable) 
		{
			var queries = new List<string>();
			queries.Add(query);
			var tables = new List<string>();
			tables.Add(destTable);
			return Select(queries, tables);
		}
		
		public static DataSet Select(List<string> queries, List<string> tables) 
		{
			// Cleared so stale error text from an earlier call isn't shown.
			Soundings.db.errorText = string.Empty;
			DataSet data = Soundings.db.ExecuteManyQueries(Soundings.connectString, new ArrayList(queries.ToArray()));
			// Fewer tables than names counts as failure: the error text is shown and null
			// returned.
			if (data != null && data.Tables.Count < tables.Count) 
			{
				MessageBox.Show(Soundings.db.errorText);
				return null;
			}
			if (data == null) { return null; }
			// Tables are named by position: names ["a","b"] label Tables[0] "a" and Tables[1] "b".
			for (int i = 0; i < data.Tables.Count; i++) { data.Tables[i].TableName = tables[i].ToString(); }
			return data;
		}
	}
}

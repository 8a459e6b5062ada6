/*
 * Runs a query, returning a DataSet with a named table or a DataTable.
 */
namespace Cyvovo.Beldalio.SolteVel.Common
{
    using System.Data;
    using System.Runtime.CompilerServices;

    public interface IDataBaseLink
    {
        DataSet Select(string query, string table);
        DataTable SelectDataTable(string query);
    }
}

// Stand-in for the maker's data-access library (assembly Dralerix3d.Library): the two interfaces
// through which the three parts read and write data. The host side implements them.
using System.Data;

namespace Dralerix3d.Library.Interfaces
{
    /// <summary>
    /// Read access to the server's views through the local cache.
    /// </summary>
    public interface ISpeedCache
    {
        DataTable read(object caller, string viewName, string sort, string filter = "", bool returnTable = true, int timeout = 0, object parameters = null, bool ignoreLocalChanges = false);

        DataTable paginate(int startIndex, int pageSize, string viewName, string[] sortColumns, string filter);

        DataTable ExecuteSql(string viewName, string sqlStatement);
    }

    /// <summary>
    /// Calls a stored procedure: the table name is the procedure, its one row holds the parameter
    /// values and each column's ExtendedProperties["Direction"] is NormalValue, OutPut or ReturnValue.
    /// </summary>
    public interface ISqlAccess
    {
        bool ExecuteStoredProcedure(ref DataSet parameters);
    }
}

// Stand-in for the main application's cache of the server's views (ISpeedCache): every call reads
// the server database through the project's FileStorageService. The filter is the SQL WHERE clause
// and the sort the ORDER BY; each call returns a fresh table.
using System.Data;
using Dralerix3d.Library.Interfaces;

namespace ServerStandIn
{
    public class SpeedCache : ISpeedCache
    {
        private readonly ServerDatabase _database;

        public SpeedCache(ServerDatabase database)
        {
            _database = database;
        }

        public DataTable read(object caller, string viewName, string sort, string filter = "", bool returnTable = true, int timeout = 0, object parameters = null, bool ignoreLocalChanges = false)
        {
            return _database.Storage.GetTable(viewName, filter, string.IsNullOrWhiteSpace(sort) ? null : new[] { sort });
        }

        public DataTable paginate(int startIndex, int pageSize, string viewName, string[] sortColumns, string filter)
        {
            return _database.Storage.GetTable(viewName, filter, sortColumns, startIndex, pageSize);
        }

        public DataTable ExecuteSql(string viewName, string sqlStatement)
        {
            return _database.Storage.ExecuteSql(sqlStatement);
        }
    }
}

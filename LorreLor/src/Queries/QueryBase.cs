/*
 * Base for the queries: each subclass implements Execute, and the static members read the user id,
 * cache, disconnected flag and server table factory from MainApplicationApiSingleton.
 */
namespace LorreLor.Queries
{
    using System.Data;
    using Dralerix3d.Library.Interfaces;

    /// <summary>
    /// Base class for all queries in the project. Stores the current data source
    /// object. 
    /// </summary>
    public abstract class QueryBase<T>
    {
        public abstract T Execute();

        public static int UserId
        {            
            get { return MainApplicationApiSingleton.GetUserId(); }
        }

        /// <summary>
        /// Reads through to the singleton on every access, so a cache set later with
        /// SetCacheInstance is seen by every query.
        /// </summary>
        public static ISpeedCache Datasource
        {
            get { return MainApplicationApiSingleton.GetCacheInstance(); }
        }

        public static bool DisconnectedMode
        {
            get { return MainApplicationApiSingleton.GetDisconnectedMode(); }
        }

        /// <summary>
        /// Always passes true as primaryKeyExisting to the registered table factory.
        /// </summary>
        public static DataTable ReadFromServer(string selectStatement, string primaryKeyColumnName)
        {
            return MainApplicationApiSingleton.GetDataTable(selectStatement, primaryKeyColumnName, true);
        }
    }
}

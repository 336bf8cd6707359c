/*
 * Holds, in static fields, the cache instance, user id, disconnected flag and two factory
 * delegates, all set by the hosting application through the Set methods. QueryBase and the queries
 * read them back through the Get methods. Nothing here creates these values or synchronises the
 * setters, so every setter the queries rely on must run before the first query executes.
 */
namespace LorreLor.Queries
{
    using System;
    using System.Data;
    
    /// <summary>
    /// This is the place where the API is stored.
    /// The API is the wrapper to the persistent data.
    /// </summary>
    public static class MainApplicationApiSingleton
    {
        private static Dralerix3d.Library.Interfaces.ISpeedCache _myCacheInstance;
        private static Func<string, int, DisconnectedSystem.Helper.IAnzeigeModul> _functionToCreateDisplayWindow;
        private static Func<string, string, bool, DataTable> _functionToCreateDataTable;
        private static int _userId;
        private static bool _disconnectedMode;

        public static void SetCacheInstance(Dralerix3d.Library.Interfaces.ISpeedCache cacheInstance)
        {
            _myCacheInstance = cacheInstance;
        }              

        public static void SetUserId(int userId)
        {
            _userId = userId;
        }
        public static void SetDisconnectedMode(bool disconnectedMode)
        {
            _disconnectedMode = disconnectedMode;
        }

        public static void SetDataTableCreationMethod(Func<string, string, bool, DataTable> creationMethod)
        {
            _functionToCreateDataTable = creationMethod;
        }

        public static void SetProgressDisplaySystem(Func<string, int, DisconnectedSystem.Helper.IAnzeigeModul> functionToCreateDisplayWindow)
        {
            _functionToCreateDisplayWindow = functionToCreateDisplayWindow;
        }

        /// <summary>
        /// Invokes the delegate given to SetProgressDisplaySystem; until that setter is called the
        /// field is null, and this call throws NullReferenceException.
        /// </summary>
        public static DisconnectedSystem.Helper.IAnzeigeModul CreateNewStatusDisplayWindow(string text, int maximum)
        {
            return _functionToCreateDisplayWindow(text, maximum);
        }

        public static Dralerix3d.Library.Interfaces.ISpeedCache GetCacheInstance()
        {
            return _myCacheInstance;
        }

        /// <summary>
        /// Passes all three arguments unchanged to the delegate given to
        /// SetDataTableCreationMethod, which must be set first for the same reason.
        /// </summary>
        public static DataTable GetDataTable(string selectStatement, string primaryKeyColumnName, bool primaryKeyExisting)        
        {
            return _functionToCreateDataTable(selectStatement, primaryKeyColumnName, primaryKeyExisting);
        }

        /// <summary>
        /// Returns 0, the default of int, until SetUserId is called.
        /// </summary>
        public static int GetUserId()
        {
            return _userId;
        }

        public static bool GetDisconnectedMode()
        {
            return _disconnectedMode;
        }
    }  
}

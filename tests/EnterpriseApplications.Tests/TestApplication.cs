using System.Collections.Generic;
using System.IO;
using Example;
using LorreLor.DisconnectedSystem;
using LorreLor.DisconnectedSystem.Synchronization;
using LorreLor.Logger;
using Xunit;

// The libraries keep their wiring in static fields, so all tests share one started application
// and run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EnterpriseApplications.Tests
{
    /// <summary>
    /// The application as the example starts it, on a store in a temporary folder.
    /// </summary>
    public static class TestApplication
    {
        private static readonly TempFolder Folder = new TempFolder();
        private static MainApplication _instance;

        public static MainApplication Instance
        {
            get { return _instance ?? (_instance = new MainApplication(Folder.Path)); }
        }

        /// <summary>
        /// Hands the offline store another server, as the example hands it its own.
        /// </summary>
        public static void UseServer(IServerOperationService server)
        {
            DisconnectedSystemFacade.Init(Path.Combine(Folder.Path, "offline"), server, LogService.GetLoggerInstance(false));
        }

        /// <summary>
        /// Empties the view, then writes the rows into it.
        /// </summary>
        public static void Fill(string view, params Dictionary<string, object>[] rows)
        {
            Instance.Database.Execute("DELETE FROM " + view);
            Instance.Database.Insert(view, rows);
        }
    }

    /// <summary>
    /// The main application's user history: keeps the last report ids that synchronization tells it.
    /// </summary>
    public class UserHistoryController : IUserHistoryController
    {
        public int[] Ids;

        public void ChangeDisconnectedReportIdsToServerReportIdAfterSynchronization(int localReportId, int serverReportId)
        {
            Ids = new[] { localReportId, serverReportId };
        }
    }
}

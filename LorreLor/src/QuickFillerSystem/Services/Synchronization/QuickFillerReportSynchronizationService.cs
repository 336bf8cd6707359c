/*
 * Sends a report to the server and returns the server's response. The report is always flagged to
 * skip the check for an existing report within three days. Deleting after synchronization does
 * nothing in this service.
 */
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.ServerResponses;
using LorreLor.DisconnectedSystem.Synchronization;
using LorreLor.DisconnectedSystem.Synchronization.Parts;

namespace LorreLor.QuickFillerSystem.Services.Synchronization
{
    public class QuickFillerReportSynchronizationService : IReportSynchronizationService
    {
        private readonly IServerOperationService _server;

        public QuickFillerReportSynchronizationService(IServerOperationService server)
        {
            _server = server;
        }

        public ReportServerResponse SynchronizeReport(ReportStorage reportStorage)
        {
            // The flag is set on the caller's object before every save and is not reset
            // afterwards.
            reportStorage.IgnoreReportExistingWithinThreeDaysCheck = true;
            return _server.SaveReportToServer(reportStorage);
        }

        public void DeleteReportIfAllObservationsAreSynchronized(int reportId)
        {
        }
    }
}

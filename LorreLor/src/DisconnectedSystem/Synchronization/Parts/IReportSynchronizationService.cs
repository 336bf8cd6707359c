/*
 * Synchronizes one report, returning a ReportServerResponse, and deletes a report once all its
 * observations are synchronized.
 */
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.ServerResponses;

namespace LorreLor.DisconnectedSystem.Synchronization.Parts
{
    public interface IReportSynchronizationService
    {
        ReportServerResponse SynchronizeReport(ReportStorage reportStorage);

        void DeleteReportIfAllObservationsAreSynchronized(int reportId);
    }
}

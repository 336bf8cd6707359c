/*
 * Synchronizes one report header with the server and removes a local report once it has no local
 * observations left. Reminder-only reports and reports that already have a server id return
 * Success without contacting the server. Any other report goes through the merge check. The merged
 * report is saved only when the merge says an update is needed, and the response carries the
 * server id and return code back to the caller.
 */
using LorreLor.DisconnectedSystem.Entities.DocumentManagement;
using LorreLor.DisconnectedSystem.FileSystem;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.Queries;
using LorreLor.DisconnectedSystem.ServerResponses;
using LorreLor.DisconnectedSystem.Synchronization.Parts.ProtocolDecorators;
using LorreLor.DisconnectedSystem.VirtualStorage;

namespace LorreLor.DisconnectedSystem.Synchronization.Parts
{
    public class ReportSynchronizationService : IReportSynchronizationService
    {
        private readonly DisconnectedDirectoryHelper _directoryHelper;
        private readonly IReportAndObservationMergeService _reportAndObservationMergeService;
        private readonly IServerOperationService _serverOperations;
        private readonly IVirtualStorageService _virtualStorageService;

        public ReportSynchronizationService(DisconnectedDirectoryHelper directoryHelper, IVirtualStorageService virtualStorageService,
                                            IServerOperationService serverOperations, IReportAndObservationMergeService mergeService)
        {
            _directoryHelper = directoryHelper;
            _virtualStorageService = virtualStorageService;
            _serverOperations = serverOperations;
            _reportAndObservationMergeService = mergeService;


        }

        /// <summary>
        /// Returns the server's response. The ServerId is used later when the report's observations
        /// are saved.
        /// </summary>
        public ReportServerResponse SynchronizeReport(ReportStorage reportStorage)
        {
            // A reminder-only report has nothing of its own to save, so the method returns Success
            // with ServerId 0, which leaves the observations' ReportId unchanged.
            if (reportStorage.IsOnlyAReminderOfAModifiedObservation)
            {
                return new ReportServerResponse { ServerId = 0, ServerReturnCode = ServerResponseCode.Success };
            }
            // A report that already has a server id is not saved again. For example,
            // ServerReportId 17 returns ServerId 17 with Success.
            if (reportStorage.ServerReportId != 0)
            {
                return new ReportServerResponse { ServerId = reportStorage.ServerReportId, ServerReturnCode = ServerResponseCode.Success };
            }
            // Set before the merge and the save. The merge excludes this property, so the value
            // set here is kept.
            reportStorage.IgnoreReportExistingWithinThreeDaysCheck = true;
            ReportMergeResult mergeResult = _reportAndObservationMergeService.CheckForServerChanges(reportStorage);
            // The report is missing on the server, so it is reported as deleted or denied rather
            // than recreated.
            if (mergeResult.Status == MergeProcessStatus.ServerMissingCouldNotProceed)
            {
                return new ReportServerResponse { ServerReturnCode = ServerResponseCode.DeletedOrDeniedBySecuritySystem };
            }
            // When no update is needed, a default-constructed response is returned, and no server
            // call is made.
            ReportServerResponse response = new ReportServerResponse();
            if (mergeResult.MergeResults.IsUpdatedNeeded())
            {
                response = _serverOperations.SaveReportToServer(mergeResult.MergeResults.ResultingObject);
            }
            return response;
        }

        /// <summary>
        /// Deletes the local report only when no observations for it remain in the disconnected
        /// storage.
        /// </summary>
        public void DeleteReportIfAllObservationsAreSynchronized(int reportId)
        {
            DisconnectedObservationQuery query = new DisconnectedObservationQuery(_directoryHelper);
            query.ReportId = reportId;
            // A count of zero means every observation has been synchronized. Even one remaining
            // observation keeps the report.
            if (query.Execute().Count == 0)
            {
                _virtualStorageService.DeleteReport(reportId);
            }
        }
    }
}

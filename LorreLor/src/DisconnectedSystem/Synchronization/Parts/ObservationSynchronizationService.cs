/*
 * Synchronizes one observation by first running the three-way merge check against the server and
 * then saving the merged observation only when the merge says an update is needed. The server
 * report id from the report synchronization step is applied to the merged observation before
 * saving. A missing server observation is reported as DeletedOrDeniedBySecuritySystem.
 */
using LorreLor.DisconnectedSystem.FileSystem;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.ServerResponses;
using LorreLor.DisconnectedSystem.Synchronization.Parts.ProtocolDecorators;

namespace LorreLor.DisconnectedSystem.Synchronization.Parts
{
    public class ObservationSynchronizationService : IObservationSynchronizationService
    {
        private readonly IReportAndObservationMergeService _reportAndObservationMergeService;
        private readonly DisconnectedDirectoryHelper _directoryHelper;
        private readonly IServerOperationService _serverOperations;

        public ObservationSynchronizationService(IServerOperationService serverOperations,
            IReportAndObservationMergeService mergeService,
            DisconnectedDirectoryHelper directoryHelper)
        {
            _serverOperations = serverOperations;
            _reportAndObservationMergeService = mergeService;
            _directoryHelper = directoryHelper;
        }

        public ServerResponseCode SynchronizeObservation(ObservationStorage currentObservation,
            int serverReportId)
        {
            // The merge check also covers new observations, which come back unmerged with Success
            // status.
            ObservationMergeResult mergeResult = _reportAndObservationMergeService.CheckForServerChanges(currentObservation);
            // MergeResults is not set in this status, so the status has to be tested before
            // MergeResults is read.
            if (mergeResult.Status == MergeProcessStatus.ServerMissingCouldNotProceed)
            {
                return ServerResponseCode.DeletedOrDeniedBySecuritySystem;
            }
            if (mergeResult.MergeResults.IsUpdatedNeeded())
            {
                ObservationStorage merged = mergeResult.MergeResults.ResultingObject;
                // Zero leaves the observation's own ReportId; any other value replaces it. For
                // example, serverReportId 42 makes the saved observation carry ReportId 42.
                if (serverReportId != 0)
                    merged.ReportId = serverReportId;
                return _serverOperations.SaveObservationToServer(merged);
            }
            // No update is needed, so nothing is sent and the call still counts as successful.
            return ServerResponseCode.Success;
        }
    }
}

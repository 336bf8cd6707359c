/*
 * Maps a report's inspector id from a local id to a server id. An inspector created offline is
 * saved to the server on first use. The returned server id is stored back in virtual storage so
 * that later reports reuse it. The lookup mirrors the crew member mapping but covers a single
 * field.
 */
using System.Linq;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.VirtualStorage;

namespace LorreLor.DisconnectedSystem.Synchronization.Parts
{
    public class InspectorSynchronizationService : IInspectorSynchronizationService
    {
        private readonly IVirtualStorageService _virtualStorageService;
        private readonly IServerOperationService _serverOperations;

        public InspectorSynchronizationService(IVirtualStorageService virtualStorageService,
            IServerOperationService serverOperations)
        {
            _virtualStorageService = virtualStorageService;
            _serverOperations = serverOperations;
        }

        /// <summary>
        /// Writes the mapped id to InspectorId only when no error occurred; on failure the report
        /// keeps its original id.
        /// </summary>
        public bool SynchronizeInspectorForThisReport(ReportStorage reportStorage)
        {
            bool errorHappened;
            int serverInspectorId = ReplaceWithServerInspectorId(reportStorage.InspectorId, out errorHappened);

            if (errorHappened)
                return false;

            reportStorage.InspectorId = serverInspectorId;
            return true;
        }

        /// <summary>
        /// Looks the id up among locally stored inspectors. An id that is not found is returned
        /// unchanged without error.
        /// </summary>
        private int ReplaceWithServerInspectorId(int inspectorId, out bool errorHappened)
        {
            errorHappened = false;
            InspectorStorage localInspector =
                _virtualStorageService.GetAllLocallyStoredInspectors().FirstOrDefault(
                    find => (find.InspectorId == inspectorId));
            if (localInspector != null)
            {
                // An inspector already saved reuses its stored server id instead of being saved
                // again.
                if (localInspector.SavedToServer)
                {
                    return localInspector.ServerInspectorId;
                }
                int serverInspectorId = _serverOperations.SaveInspectorToServer(localInspector);
                // A save result of -1 marks failure, and the local id is returned so the report is
                // left as it was.
                if (serverInspectorId == -1)
                {
                    errorHappened = true;
                    return inspectorId;
                }
                // Marking the record saved and persisting it lets every later lookup of this
                // inspector take the early-return branch.
                localInspector.SavedToServer = true;
                localInspector.ServerInspectorId = serverInspectorId;
                _virtualStorageService.SaveInspector(localInspector);
                return serverInspectorId;
            }
            return inspectorId;
        }
    }
}

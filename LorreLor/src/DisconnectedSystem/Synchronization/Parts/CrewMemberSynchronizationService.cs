/*
 * Maps crew member ids on reports and documents from local ids to server ids, saving a locally
 * stored crew member to the server the first time it is needed. Both public methods pass each id
 * through ReplaceWithServerCrewId. That method looks the id up in virtual storage and either
 * reuses a stored server id or saves the record through the server operations and persists the new
 * mapping. A failed save makes the public method return false.
 */
using System.Linq;
using LorreLor.DisconnectedSystem.Entities.DocumentManagement;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.VirtualStorage;

namespace LorreLor.DisconnectedSystem.Synchronization.Parts
{
    public class CrewMemberSynchronizationService : ICrewMemberSynchronizationService
    {
        private readonly IVirtualStorageService _virtualStorageService;
        private readonly IServerOperationService _serverOperations;

        public CrewMemberSynchronizationService(IVirtualStorageService virtualStorageService, IServerOperationService serverOperations)
        {
            _virtualStorageService = virtualStorageService;
            _serverOperations = serverOperations;
        }

        /// <summary>
        /// Maps five role ids in fixed order: representative, master, first officer, second
        /// officer, chief engineer. It returns false at the first failure, and ids mapped before
        /// that failure stay replaced on the report. For example, if the master's save fails,
        /// CompanyRepresentativeId already holds its server id while MasterId and the later ids
        /// keep their local values.
        /// </summary>
        public bool SynchronizeCrewMemberForThisReport(ReportStorage reportStorage)
        {
            bool errorHappened;
            int serverCrewMemberId = ReplaceWithServerCrewId(reportStorage.CompanyRepresentativeId, out errorHappened);
            if (errorHappened)
                return false;
            reportStorage.CompanyRepresentativeId = serverCrewMemberId;

            serverCrewMemberId = ReplaceWithServerCrewId(reportStorage.MasterId, out errorHappened);
            if (errorHappened)
                return false;
            reportStorage.MasterId = serverCrewMemberId;

            serverCrewMemberId = ReplaceWithServerCrewId(reportStorage.FirstOfficerId, out errorHappened);
            if (errorHappened)
                return false;
            reportStorage.FirstOfficerId = serverCrewMemberId;

            serverCrewMemberId = ReplaceWithServerCrewId(reportStorage.SecondOfficerId, out errorHappened);
            if (errorHappened)
                return false;
            reportStorage.SecondOfficerId = serverCrewMemberId;

            serverCrewMemberId = ReplaceWithServerCrewId(reportStorage.ChiefEngineerId, out errorHappened);
            if (errorHappened)
                return false;
            reportStorage.ChiefEngineerId = serverCrewMemberId;

            return true;
        }

        public bool SynchronizeCrewMemberForThisDocument(DocumentManagementObject document)
        {
            // A document without a crew id has nothing to map and counts as success.
            if (!document.FileInfo.CrewId.HasValue)
            {
                return true;
            }
            bool errorHappened;
            int serverCrewMemberId = ReplaceWithServerCrewId(document.FileInfo.CrewId.Value, out errorHappened);
            if (errorHappened)
                return false;
            document.FileInfo.CrewId = serverCrewMemberId;
            return true;
        }

        /// <summary>
        /// Returns the id to write back and reports failure through errorHappened. An id with no
        /// matching local crew record comes back unchanged with no error.
        /// </summary>
        private int ReplaceWithServerCrewId(int crewId, out bool errorHappened)
        {
            errorHappened = false;
            CrewMemberStorage localCrew =
                _virtualStorageService.GetAllLocallyStoredCrewMembers().FirstOrDefault(find => (find.CrewMemberId == crewId));
            if (localCrew != null)
            {
                // An earlier call already saved this record, so its stored server id is reused and
                // the server is not called again.
                if (localCrew.SavedToServer)
                {
                    return localCrew.ServerCrewId;
                }
                int serverCrewId = _serverOperations.SaveCrewMemberToServer(localCrew);
                // A save result of -1 is treated as failure: the original id comes back so the
                // caller can leave the field as it was.
                if (serverCrewId == -1)
                {
                    errorHappened = true;
                    return crewId;
                }
                // Persisting the mapping means later reports that name the same local crew member
                // hit the SavedToServer branch instead of saving a duplicate.
                localCrew.SavedToServer = true;
                localCrew.ServerCrewId = serverCrewId;
                _virtualStorageService.SaveCrewMember(localCrew);
                return serverCrewId;
            }
            return crewId;
        }
    }
}

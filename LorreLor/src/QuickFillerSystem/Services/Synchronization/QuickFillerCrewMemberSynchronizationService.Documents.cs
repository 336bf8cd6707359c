using LorreLor.DisconnectedSystem.Entities.DocumentManagement;

namespace LorreLor.QuickFillerSystem.Services.Synchronization
{
    public partial class QuickFillerCrewMemberSynchronizationService
    {
        /// <summary>
        /// Maps the document's crew member to a server crew id by the same resolution order as the
        /// report's roles; a document with no crew member counts as success.
        /// </summary>
        public bool SynchronizeCrewMemberForThisDocument(DocumentManagementObject document)
        {
            if (!document.FileInfo.CrewId.HasValue)
                return true;

            bool errorHappened;
            int crewId = ReplaceWithServerCrewId(document.FileInfo.CrewId.Value, document.FileInfo.CrewName, _server, out errorHappened);
            if (errorHappened)
                return false;
            document.FileInfo.CrewId = crewId;
            return true;
        }
    }
}

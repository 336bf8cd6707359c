using LorreLor.DisconnectedSystem.Entities;
using LorreLor.DisconnectedSystem.Entities.DocumentManagement;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.ServerResponses;

namespace LorreLor.DisconnectedSystem.Synchronization
{
    /// <summary>
    /// Wer AutoSync benuetzt muss  \code DisconnectedSystemFacade dbFacade = new DisconnectedSystemFacade();  benuetzen. An online Methods werden standard ManagerMethoden verwendet
    /// </summary>
    public interface IServerOperationService
    {
        /// <summary>
        /// Save Report &amp; Observation &amp; Document
        /// </summary>
        ReportServerResponse SaveReportToServer(ReportStorage report);
        /// <summary>
        /// Save Observation &amp; Document only
        /// </summary>
        ServerResponseCode SaveObservationToServer(ObservationStorage observation);
        /// <summary>
        /// Returns an int from the server save.
        /// </summary>
        int SaveCrewMemberToServer(CrewMemberStorage crewMember);
        int SaveInspectorToServer(InspectorStorage inspector);

        /// <summary>
        /// true when the download succeeded.
        /// </summary>
        bool DownloadAllUpdatesForOfflineTables();
        bool DownloadAffectedTableMap();
        /// <summary>
        /// Uploads the document's file and returns a string from the server.
        /// </summary>
        string UploadFile(DocumentManagementObject currentDocument);
        void UploadDocument(DocumentManagementObject currentDocument);
        TableResult GetNewDocumentList();

        /// <summary>
        /// Renames the cached copy of a document to the name it has in the cloud, so the local
        /// cache matches the server name.
        /// </summary>
        void ChangeDocumentNameInLocalCacheToNewCloudIdName(DocumentManagementObject document);
    }
}

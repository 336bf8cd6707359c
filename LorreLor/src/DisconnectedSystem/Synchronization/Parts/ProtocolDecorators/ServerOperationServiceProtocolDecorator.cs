/*
 * Wraps the server operation service and adds protocol entries only for the two table download
 * calls, which report failure as false. All other operations, including report, observation, crew
 * and inspector saves and file and document uploads, are forwarded unchanged. Their failures are
 * logged by the other decorators, which see the returned codes or ids.
 */
using LorreLor.DisconnectedSystem.Entities.DocumentManagement;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.ServerResponses;
using LorreLor.DisconnectedSystem.Synchronization.Helper;

namespace LorreLor.DisconnectedSystem.Synchronization.Parts.ProtocolDecorators
{
    public class ServerOperationServiceProtocolDecorator : IServerOperationService
    {
        private readonly IServerOperationService _service;
        private readonly ProtocolService _protocol;

        public ServerOperationServiceProtocolDecorator(IServerOperationService service, ProtocolService protocol)
        {
            _service = service;
            _protocol = protocol;
        }

        #region IServerOperationService Members

        /// <summary>
        /// Plain pass-through; a failed report save is logged by the report synchronization
        /// decorator from the returned code.
        /// </summary>
        public ReportServerResponse SaveReportToServer(ReportStorage report)
        {
            return _service.SaveReportToServer(report);
        }

        public ServerResponseCode SaveObservationToServer(ObservationStorage observation)
        {
            return _service.SaveObservationToServer(observation);
        }

        /// <summary>
        /// The -1 failure value passes through unchanged, so the crew mapping code can detect it.
        /// </summary>
        public int SaveCrewMemberToServer(CrewMemberStorage crewMember)
        {
            return _service.SaveCrewMemberToServer(crewMember);
        }

        public int SaveInspectorToServer(InspectorStorage inspector)
        {
            return _service.SaveInspectorToServer(inspector);
        }

        /// <summary>
        /// A false result adds a download-failed entry to the protocol before being returned.
        /// </summary>
        public bool DownloadAllUpdatesForOfflineTables()
        {
            bool returnValue = _service.DownloadAllUpdatesForOfflineTables();
            if (!returnValue)
            {
                _protocol.AddDownloadFromServerFailed();
            }
            return returnValue;
        }

        /// <summary>
        /// A failed download of the table map is logged as its own entry, separate from the table
        /// download failure.
        /// </summary>
        public bool DownloadAffectedTableMap()
        {
            bool returnValue = _service.DownloadAffectedTableMap();
            if (!returnValue)
            {
                _protocol.AddDownloadOfTableMapFailed();
            }
            return returnValue;
        }


        /// <summary>
        /// A blank returned name is passed on as is; the document synchronization turns it into
        /// FileUploadError.
        /// </summary>
        public string UploadFile(DocumentManagementObject currentDocument)
        {
            return _service.UploadFile(currentDocument);
        }


        public void UploadDocument(DocumentManagementObject currentDocument)
        {
            _service.UploadDocument(currentDocument);
        }


        public TableResult GetNewDocumentList()
        {
            return _service.GetNewDocumentList();
        }

        public void ChangeDocumentNameInLocalCacheToNewCloudIdName(DocumentManagementObject document)
        {
            _service.ChangeDocumentNameInLocalCacheToNewCloudIdName(document);
        }

        #endregion
    }
}

/*
 * Wraps a person synchronization service and logs failed crew member or inspector mappings to the
 * protocol. Each mapping method calls the inner service first and logs only on a false result,
 * with CrewImportFailed or InspectorImportFailed depending on the call. The inner result is passed
 * back unchanged. The cleanup of local person records is forwarded without logging.
 */
using LorreLor.DisconnectedSystem.Entities.DocumentManagement;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.ServerResponses;
using LorreLor.DisconnectedSystem.Synchronization.Helper;

namespace LorreLor.DisconnectedSystem.Synchronization.Parts.ProtocolDecorators
{
    /// <summary>
    /// Implements the narrower crew and inspector interfaces too, so it can stand in for any of the
    /// three services.
    /// </summary>
    public class PersonSynchronizationProtocolDecoratorService : IPersonSynchronizationService, ICrewMemberSynchronizationService,
        IInspectorSynchronizationService
    {
        private readonly IPersonSynchronizationService _service;
        private readonly ProtocolService _protocol;
     
        public PersonSynchronizationProtocolDecoratorService(IPersonSynchronizationService service,ProtocolService protocol)
        {
            _service = service;
            _protocol = protocol;
        }

        #region IPersonSynchronizationService Members

        /// <summary>
        /// A failed crew mapping for a report is logged with CrewImportFailed.
        /// </summary>
        public bool SynchronizeCrewMemberForThisReport(ReportStorage reportStorage)
        {
            bool result = _service.SynchronizeCrewMemberForThisReport(reportStorage);
            if (!result)
            {
                _protocol.AddReportCouldNotBeSynchronizedMessage(reportStorage,ServerResponseCode.CrewImportFailed);
            }
            return result;
        }

        /// <summary>
        /// A failed crew mapping for a document is logged against the document rather than a
        /// report.
        /// </summary>
        public bool SynchronizeCrewMemberForThisDocument(DocumentManagementObject document)
        {
            bool result = _service.SynchronizeCrewMemberForThisDocument(document);
            if (!result)
            {
                _protocol.AddDocumentCouldNotBeSynchronized(document, ServerResponseCode.CrewImportFailed);
            }
            return result;
        }

        /// <summary>
        /// A failed inspector mapping is logged with InspectorImportFailed.
        /// </summary>
        public bool SynchronizeInspectorForThisReport(ReportStorage reportStorage)
        {
            bool result = _service.SynchronizeInspectorForThisReport(reportStorage);
            if (!result)
            {
                _protocol.AddReportCouldNotBeSynchronizedMessage(reportStorage, ServerResponseCode.InspectorImportFailed);
            }
            return result;
        }

        /// <summary>
        /// Cleanup has no result to check, so it is only forwarded.
        /// </summary>
        public void DeleteLocalCrewMemberAndInspectorFilesIfAllReportsAreSynchronized()
        {
            _service.DeleteLocalCrewMemberAndInspectorFilesIfAllReportsAreSynchronized();
        }

        #endregion
    }
}

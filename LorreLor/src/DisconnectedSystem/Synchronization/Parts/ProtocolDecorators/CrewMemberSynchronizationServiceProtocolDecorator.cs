/*
 * Wraps a crew member synchronization service and writes a protocol entry whenever a mapping
 * fails. Each method calls the inner service first and then logs only on a false result. The
 * result is returned unchanged, so callers see the same outcome as without the wrapper.
 */
using LorreLor.DisconnectedSystem.Entities.DocumentManagement;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.ServerResponses;
using LorreLor.DisconnectedSystem.Synchronization.Helper;

namespace LorreLor.DisconnectedSystem.Synchronization.Parts.ProtocolDecorators
{
    public class CrewMemberSynchronizationServiceProtocolDecorator : ICrewMemberSynchronizationService
    {
        private readonly ICrewMemberSynchronizationService _service;
        private readonly ProtocolService _protocol;

        public CrewMemberSynchronizationServiceProtocolDecorator(
            ICrewMemberSynchronizationService service, ProtocolService protocol)
        {
            _service = service;
            _protocol = protocol;
        }

        #region ICrewMemberSynchronizationService Members

        /// <summary>
        /// On failure the report is recorded in the protocol with CrewImportFailed.
        /// </summary>
        public bool SynchronizeCrewMemberForThisReport(ReportStorage reportStorage)
        {
            bool result = _service.SynchronizeCrewMemberForThisReport(reportStorage);
            if (!result)
            {
                _protocol.AddReportCouldNotBeSynchronizedMessage(reportStorage, ServerResponseCode.CrewImportFailed);
            }
            return result;
        }

        /// <summary>
        /// On failure the document is recorded with CrewImportFailed; a success, including a
        /// document with no crew id, adds nothing.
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

        #endregion
    }
}

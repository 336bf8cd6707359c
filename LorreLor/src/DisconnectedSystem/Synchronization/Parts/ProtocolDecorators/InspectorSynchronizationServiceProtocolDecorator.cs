/*
 * Wraps an inspector synchronization service and logs a failed inspector mapping to the protocol.
 * The inner result is returned unchanged.
 */
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.ServerResponses;
using LorreLor.DisconnectedSystem.Synchronization.Helper;

namespace LorreLor.DisconnectedSystem.Synchronization.Parts.ProtocolDecorators
{
    public class InspectorSynchronizationServiceProtocolDecorator : IInspectorSynchronizationService
    {
        private readonly IInspectorSynchronizationService _service;
        private readonly ProtocolService _protocol;

        public InspectorSynchronizationServiceProtocolDecorator(IInspectorSynchronizationService service, ProtocolService protocol)
        {
            _service = service;
            _protocol = protocol;
        }

        #region IInspectorSynchronizationService Members

        /// <summary>
        /// A false result records the report as not synchronized with InspectorImportFailed; true
        /// adds nothing.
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

        #endregion
    }
}

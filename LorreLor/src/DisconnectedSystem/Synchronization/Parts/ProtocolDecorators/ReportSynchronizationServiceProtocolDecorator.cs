/*
 * Wraps a report synchronization service and records a report that did not synchronize in the
 * protocol, using the server return code. Responses pass through unchanged. The deletion call is
 * forwarded without logging.
 */
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.ServerResponses;
using LorreLor.DisconnectedSystem.Synchronization.Helper;

namespace LorreLor.DisconnectedSystem.Synchronization.Parts.ProtocolDecorators
{
    public class ReportSynchronizationServiceProtocolDecorator : IReportSynchronizationService
    {
        private readonly IReportSynchronizationService _service;
        private readonly ProtocolService _protocol;

        public ReportSynchronizationServiceProtocolDecorator(IReportSynchronizationService service, ProtocolService protocol)
        {
            _service = service;
            _protocol = protocol;
        }


        /// <summary>
        /// Any return code other than Success is logged against the report with that code; the
        /// response object is returned as it came from the inner service.
        /// </summary>
        public ReportServerResponse SynchronizeReport(ReportStorage reportStorage)
        {
            ReportServerResponse response = _service.SynchronizeReport(reportStorage);
            if (response.ServerReturnCode != ServerResponseCode.Success)
            {
                _protocol.AddReportCouldNotBeSynchronizedMessage(reportStorage,response.ServerReturnCode);
            }
            return response;
        }

        /// <summary>
        /// Deletion returns nothing, so there is nothing to log.
        /// </summary>
        public void DeleteReportIfAllObservationsAreSynchronized(int reportId)
        {
            _service.DeleteReportIfAllObservationsAreSynchronized(reportId);
        }
    }
}

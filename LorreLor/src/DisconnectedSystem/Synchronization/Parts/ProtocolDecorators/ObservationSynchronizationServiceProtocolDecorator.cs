/*
 * Wraps an observation synchronization service and records each observation that did not
 * synchronize. The inner service's response code is both logged and returned unchanged.
 */
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.ServerResponses;
using LorreLor.DisconnectedSystem.Synchronization.Helper;

namespace LorreLor.DisconnectedSystem.Synchronization.Parts.ProtocolDecorators
{
    public class ObservationSynchronizationServiceProtocolDecorator : IObservationSynchronizationService
    {
        private readonly ProtocolService _protocol;
        private readonly IObservationSynchronizationService _service;

        public ObservationSynchronizationServiceProtocolDecorator(IObservationSynchronizationService service,
            ProtocolService protocol)
        {
            _service = service;
            _protocol = protocol;
        }

        public ServerResponseCode SynchronizeObservation(ObservationStorage currentObservation,
            int serverReportId)
        {
            ServerResponseCode returnValue = _service.SynchronizeObservation(currentObservation, serverReportId);
            // Any code other than Success is logged with that exact code, for example
            // DeletedOrDeniedBySecuritySystem when the server observation is missing.
            if (returnValue != ServerResponseCode.Success)
            {
                _protocol.AddObservationCouldNotBeSynchronized(currentObservation, returnValue);
            }
            return returnValue;
        }
    }
}

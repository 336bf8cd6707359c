/*
 * Sends one observation to the server after pointing its ReportId at the server-side report given
 * as serverId. The server's response code is returned unchanged.
 */
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.ServerResponses;
using LorreLor.DisconnectedSystem.Synchronization;
using LorreLor.DisconnectedSystem.Synchronization.Parts;

namespace LorreLor.QuickFillerSystem.Services.Synchronization
{
    public class QuickFillerObservationSynchronizationService : IObservationSynchronizationService
    {
        private readonly IServerOperationService _server;

        public QuickFillerObservationSynchronizationService(IServerOperationService server)
        {
            _server = server;
        }

        public ServerResponseCode SynchronizeObservation(ObservationStorage currentObservation, int serverId)
        {
            // Changes the caller's observation object, so it keeps the server report id after the
            // call.
            currentObservation.ReportId = serverId;
            return _server.SaveObservationToServer(currentObservation);
        }
    }
}

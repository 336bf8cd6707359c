/*
 * Synchronizes one observation against the given server id, returning a ServerResponseCode for the
 * outcome.
 */
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.ServerResponses;

namespace LorreLor.DisconnectedSystem.Synchronization.Parts
{
    public interface IObservationSynchronizationService
    {
        ServerResponseCode SynchronizeObservation(ObservationStorage currentObservation, int serverId);
    }
}

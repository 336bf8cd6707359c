/*
 * Compares a client report or observation with the server through one overloaded
 * CheckForServerChanges, returning a type-specific merge result.
 */
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.Synchronization.Parts.ProtocolDecorators;

namespace LorreLor.DisconnectedSystem.Synchronization.Parts
{
    public interface IReportAndObservationMergeService
    {
        ReportMergeResult CheckForServerChanges(ReportStorage currentClientReport);

        ObservationMergeResult CheckForServerChanges(ObservationStorage currentClientObservation);
    }
}

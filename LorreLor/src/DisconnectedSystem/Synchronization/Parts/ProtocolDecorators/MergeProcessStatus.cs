/*
 * Merge outcome: Success, or ServerMissingCouldNotProceed when it cannot continue.
 */
namespace LorreLor.DisconnectedSystem.Synchronization.Parts.ProtocolDecorators
{
    public enum MergeProcessStatus
    {
        Success,
        ServerMissingCouldNotProceed
    }
}

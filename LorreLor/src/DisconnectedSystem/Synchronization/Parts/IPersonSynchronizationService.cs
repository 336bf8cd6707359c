/*
 * Combines crew-member and inspector synchronization, plus deleting their local files once all
 * reports are synchronized.
 */
namespace LorreLor.DisconnectedSystem.Synchronization.Parts
{
    public interface IPersonSynchronizationService : ICrewMemberSynchronizationService, IInspectorSynchronizationService
    {
        void DeleteLocalCrewMemberAndInspectorFilesIfAllReportsAreSynchronized();
    }
}

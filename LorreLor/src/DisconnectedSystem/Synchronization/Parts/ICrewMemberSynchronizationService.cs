/*
 * Synchronizes the crew members tied to a given report or document, each reporting its outcome as
 * a bool.
 */
using LorreLor.DisconnectedSystem.Entities.DocumentManagement;
using LorreLor.DisconnectedSystem.Model;

namespace LorreLor.DisconnectedSystem.Synchronization.Parts
{
    public interface ICrewMemberSynchronizationService
    {
        bool SynchronizeCrewMemberForThisReport(ReportStorage reportStorage);
        bool SynchronizeCrewMemberForThisDocument(DocumentManagementObject document);
    }
}

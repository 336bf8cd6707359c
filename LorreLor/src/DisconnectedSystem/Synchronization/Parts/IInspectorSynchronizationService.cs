/*
 * Synchronizes the inspectors tied to a report, returning a bool outcome.
 */
using LorreLor.DisconnectedSystem.Model;

namespace LorreLor.DisconnectedSystem.Synchronization.Parts
{
    public interface IInspectorSynchronizationService
    {
        bool SynchronizeInspectorForThisReport(ReportStorage reportStorage);
    }
}

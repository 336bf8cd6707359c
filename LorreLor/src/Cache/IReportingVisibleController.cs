/*
 * Returns a nullable bool for an observation row's reporting visibility, given node, dock style
 * and writability.
 */
namespace LorreLor.Cache
{
    using LorreLor.DisconnectedSystem.Model;
    using LorreLor.TreeSystem;

    public interface IReportingVisibleController
    {
        bool? GetReportingVisibleResult(ObservationStorage row, MyTreeNode node, int dockstyle, bool writableChapter);
    }
}

/*
 * Inspection overdue states; default(InspectionOverdueState) is None, the zero value.
 */
namespace LorreLor.DataTypes
{
    public enum InspectionOverdueState
    {
        None,
        Open,
        Overdue,
        RecalculationRequired
    }
}

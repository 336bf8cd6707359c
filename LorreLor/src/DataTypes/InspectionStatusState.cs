/*
 * Inspection status values; default(InspectionStatusState) is Approved, the zero value.
 */
namespace LorreLor.DataTypes
{
    public enum InspectionStatusState
    {
        Approved,
        Disapproved,
        InProcess,
        Invited,
        Declined
    }
}

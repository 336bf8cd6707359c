/*
 * Tree node states: a chapter, or an observation or deficiency that is plain, has a target date,
 * or is overdue.
 */
namespace LorreLor.TreeSystem
{
    public enum ObservationState
    {
        Chapter,
        Observation,
        Deficiency,
        ObservationWithTargetDate,
        DeficiencyWithTargetDate,
        ObservationWithOverdueDate,
        DeficiencyWithOverdueDate
    }
}

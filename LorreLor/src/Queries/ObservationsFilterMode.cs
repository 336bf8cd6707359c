/*
 * Observation filter modes; the zero default is AllQuestions, not All.
 */
namespace LorreLor.Queries
{
    public enum ObservationsFilterMode
    {
        AllQuestions,
        All,
        DeficienciesOnly,
        OpenFindings,
        OverdueFindings
    }
}

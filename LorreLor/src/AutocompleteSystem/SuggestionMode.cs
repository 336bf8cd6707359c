/*
 * Four suggestion modes; default(SuggestionMode) is Normal, the zero value.
 */
namespace LorreLor.AutocompleteSystem
{
    public enum SuggestionMode
    {
        Normal,
        Review,
        Archive,
        InProgress
    }
}

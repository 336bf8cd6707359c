/*
 * Creates an AutoSuggestionSystem from a UI refresh method and a suggestion method. The new system
 * starts its background polling thread as soon as it is constructed.
 */
namespace LorreLor.AutocompleteSystem
{
    public class AutoSuggestionFactory
    {
        public static AutoSuggestionSystem<T, T1> CreateAutoSuggestionSystem<T, T1>(IUiRefreshMethod<T, T1> uiRefreshMethod,
                                                                                    ISuggestionMethod<T, T1> suggestionMethod)
            where T : class where T1 : class
        {
            return new AutoSuggestionSystem<T, T1>(uiRefreshMethod, suggestionMethod);
        }
    }
}

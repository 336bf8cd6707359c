/*
 * Generic contract that turns user input of type T1 into suggestions of type T.
 */
namespace LorreLor.AutocompleteSystem
{
    public interface ISuggestionMethod<T,T1>
    {
        T GetSuggestions(T1 userInput);
    }
}

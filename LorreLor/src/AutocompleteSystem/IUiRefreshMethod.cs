/*
 * Generic contract that refreshes the UI with values of type T and settings of type T1.
 */
namespace LorreLor.AutocompleteSystem
{
    public interface IUiRefreshMethod<T,T1>
    {
        void RefreshUi(T valuesToShow, T1 additionalSettings);
    }
}

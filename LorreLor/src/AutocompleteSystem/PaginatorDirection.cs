/*
 * Navigation targets for a paginator: first, last, next or previous page.
 */
namespace LorreLor.AutocompleteSystem
{
    public enum PaginatorDirection
    {
        FirstPage,
        LastPage,
        Forward,
        Backward
    }
}

/*
 * Paginator view: shows the total-items text and the page-label text, and accepts a page size.
 */
namespace LorreLor.AutocompleteSystem
{
    public interface IPaginatorView
    {
        void RefreshDisplay(string totalItemText, string currentPageLabelText);
        void SetPageSize(int pageSizeToUse);
    }
}

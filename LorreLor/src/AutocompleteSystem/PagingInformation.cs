/*
 * Tracks paging as a zero-based item offset, a page size and a total count, and turns them into a
 * summary line and a "page/total" text pushed to an IPaginatorView. The property setters only
 * store values; SetPageSize, Move and SetTotalItems also refresh the view.
 */
using System;

namespace LorreLor.AutocompleteSystem
{
    public class PagingInformation
    {
        private readonly IPaginatorView _paginator;
        private string _templateForPageDisplay;
        private string _templateForTotalItems;

        private string _templateForNoResult;

        public PagingInformation(IPaginatorView paginator)
        {
            _paginator = paginator;
            _templateForPageDisplay = "{0}/{1}";
            _templateForTotalItems = "{0} item(s) found with current filter settings";
        }

        public int CurrentIndex { get; set; }

        public int TotalItems { get; set; }

        public int PageSize { get; set; }

        public bool MorePagesAvailable { get; set; }

        public void SetPageSize(int size)
        {
            PageSize = size;
            _paginator.SetPageSize(size);
            RefreshPaginatorDisplay();
        }

        /// <summary>
        /// Shows the no-items text when TotalItems is 0 and the count otherwise; the page text
        /// reads, for example, "3/3".
        /// </summary>
        private void RefreshPaginatorDisplay()
        {
            string resultText = string.Empty;
            if (TotalItems == 0)
            {
                _templateForNoResult = "No items found with the current filter settings";
                resultText = _templateForNoResult;
            }
            else
            {
                resultText = string.Format(_templateForTotalItems, TotalItems);
            }

            _paginator.RefreshDisplay(resultText,
                                      string.Format(_templateForPageDisplay, GetCurrentPage(), GetTotalPages()));
        }

        /// <summary>
        /// Gives a 1-based page from the offset, for example CurrentIndex 25 with PageSize 10 gives
        /// page 3; a page size of 0 counts as page 1.
        /// </summary>
        public int GetCurrentPage()
        {
            if (PageSize == 0) return 1;
            return Convert.ToInt32(Math.Floor((double)CurrentIndex/PageSize)) + 1;
        }

        /// <summary>
        /// Rounds up with a minimum of 1, so 25 items at 10 per page give 3 and 0 items give 1.
        /// </summary>
        public int GetTotalPages()
        {
            if (PageSize == 0) return 1;
            return Math.Max(1, Convert.ToInt32(Math.Ceiling((double)TotalItems / PageSize)));
        }

        /// <summary>
        /// Forward stays put when the next offset would reach TotalItems and returns without
        /// refreshing, as with offset 20, size 10 and 25 items. Backward clamps at 0. LastPage goes
        /// to the last page's first offset, (3 - 1) * 10 = 20 for 25 items.
        /// </summary>
        public void Move(PaginatorDirection direction)
        {
            switch (direction)
            {
                case PaginatorDirection.Forward:
                    if (CurrentIndex + PageSize >= TotalItems) return;
                    CurrentIndex += PageSize;
                    break;
                    
                case PaginatorDirection.Backward:
                    CurrentIndex -= PageSize;
                    if (CurrentIndex < 0)
                        CurrentIndex = 0;
                    break;

                case PaginatorDirection.FirstPage:
                    CurrentIndex = 0;
                    break;
                
                case PaginatorDirection.LastPage:
                    CurrentIndex = (GetTotalPages() - 1) * PageSize;
                    break;
            }

            RefreshPaginatorDisplay();
        }

        /// <summary>
        /// A changed total resets to the first page, since the old offset may lie past the new end;
        /// an unchanged total changes nothing.
        /// </summary>
        public void SetTotalItems(int totalItems)
        {
            if (totalItems != TotalItems)
            {
                TotalItems = totalItems;
                Move(PaginatorDirection.FirstPage);
                RefreshPaginatorDisplay();
            }
        }

        public void SetMorePagesAvailable(bool morePagesAvailable)
        {
            MorePagesAvailable = morePagesAvailable;
        }
    }
}

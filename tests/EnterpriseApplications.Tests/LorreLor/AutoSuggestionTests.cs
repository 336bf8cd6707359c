/*
 * Tests the suggestion system that AutoSuggestionFactory builds. It takes user input, runs a
 * suggestion method in the background and hands each result, paired with its input, to an
 * IUiRefreshMethod. Refresh records those hand-offs so a test can wait for the next one, and
 * Paginator records what PagingInformation displays. The tests cover report and document searches,
 * offline reports, dropping superseded input, the choice of reports and page arithmetic.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LorreLor.AutocompleteSystem;
using LorreLor.DisconnectedSystem.Entities.DocumentManagement;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.Queries;
using Xunit;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// Suggestions while typing (AutoSuggestionFactory, the two suggestion methods, PagingInformation).
    /// </summary>
    public class AutoSuggestionTests
    {
        /// <summary>The main application's list: what the worker hands it.</summary>
        private class Refresh<T, T1> : IUiRefreshMethod<T, T1>
        {
            /// <summary>
            /// A blocking collection because results are added by the worker while the test thread
            /// waits to take them.
            /// </summary>
            public readonly BlockingCollection<KeyValuePair<T, T1>> Shown = new BlockingCollection<KeyValuePair<T, T1>>();

            public void RefreshUi(T valuesToShow, T1 additionalSettings)
            {
                Shown.Add(new KeyValuePair<T, T1>(valuesToShow, additionalSettings));
            }

            /// <summary>
            /// Waits up to the given time, ten seconds by default, and fails the test if no result
            /// arrived.
            /// </summary>
            public KeyValuePair<T, T1> Next(int milliseconds = 10000)
            {
                KeyValuePair<T, T1> shown;
                Assert.True(Shown.TryTake(out shown, milliseconds), "no refresh");
                return shown;
            }
        }

        private class Paginator : IPaginatorView
        {
            public string Total, Page;
            /// <summary>
            /// Page holds the "current/total" label that the paging tests compare.
            /// </summary>
            public void RefreshDisplay(string totalItemText, string currentPageLabelText) { Total = totalItemText; Page = currentPageLabelText; }
            /// <summary>
            /// Page size is kept by PagingInformation itself; the view has nothing to record.
            /// </summary>
            public void SetPageSize(int pageSizeToUse) { }
        }

        private static Dictionary<string, object> Report(int id, string ship, bool archived = false, string status = "closed")
        {
            // lrn is "9" followed by the id, and inspection dates grow by one second per id, so a
            // higher id is a later report.
            return new Dictionary<string, object> { { "report_id", id }, { "ship_name", ship }, { "lrn", "9" + id }, { "status", status }, { "IsArchived", archived }, { "inspection_date", new System.DateTime(2026, 1, 1).AddSeconds(id) } };
        }

        [Fact]
        public void ReportSuggestionsArriveAfterTheTypingPauseAndPage()
        {
            TestApplication.Fill("vw_reports", Report(1, "Nordic Star"), Report(2, "Nordic Wave"), Report(3, "Baltic"));
            var paging = new PagingInformation(new Paginator());
            // One item per page, so the two "nordic" matches fall on two pages.
            paging.SetPageSize(1);
            var refresh = new Refresh<PaginatedResult<Collection<ReportViewModel>>, UserInput>();

            using (var system = AutoSuggestionFactory.CreateAutoSuggestionSystem(refresh, new FindReportsSuggestionMethod(false, SuggestionMode.Normal)))
            {
                system.SetUserInput(new UserInput { UserSearchText = "nordic", PaginationInformation = paging });
                var first = refresh.Next();
                // Hands the paging the total from the first result so the forward move below has a
                // second page to reach.
                paging.SetTotalItems(first.Key.TotalItemCount);
                // The later report, id 2, comes first.
                Assert.Equal("Nordic Wave", first.Key.ResultSet.Single().ShipName);
                Assert.Equal("2", first.Key.ResultSet.Single().ReportIdAsString);

                paging.Move(PaginatorDirection.Forward);
                system.SetUserInput(new UserInput { UserSearchText = "nordic", PaginationInformation = paging });
                // Same search after moving forward gives the second page, the older Nordic Star.
                Assert.Equal("Nordic Star", refresh.Next().Key.ResultSet.Single().ShipName);
            }
        }

        [Fact]
        public void DisconnectedModeShowsLocallyStoredReportAsUnsynchronized()
        {
            var app = TestApplication.Instance;
            // The first id returned by SaveReport is reused for a view row, so the result can be
            // recognised as the local report.
            int localId = app.OfflineStore.SaveReport(new ReportStorage { NewlyCreatedInspection = true, Imo = "9777777" }, null)[0];
            TestApplication.Fill("vw_reports", Report(localId, "Local Ship"), Report(5, "Server Ship"));
            var refresh = new Refresh<PaginatedResult<Collection<ReportViewModel>>, UserInput>();

            using (var system = AutoSuggestionFactory.CreateAutoSuggestionSystem(refresh, new FindReportsSuggestionMethod(true, SuggestionMode.Normal)))
            {
                system.SetUserInput(new UserInput { UserSearchText = "ship", PaginationInformation = new PagingInformation(new Paginator()) { PageSize = 10 } });
                // ToDictionary needs distinct ship names; both reports must be among the results.
                var shown = refresh.Next().Key.ResultSet.ToDictionary(report => report.ShipName, report => report.ReportIdAsString);
                // The locally stored report shows a marker instead of its id.
                Assert.Equal("(unsynchronized)", shown["Local Ship"]);
                Assert.Equal("5", shown["Server Ship"]);
            }
            // Clears the offline store so the saved report does not reach later tests.
            app.OfflineStore.DeleteAllLocallyStoredData();
        }

        [Fact]
        public void DocumentSuggestionsArriveForTheSearchWords()
        {
            // Document 2 has successor 1, and document 3 matches "pump" only by keyword and lies
            // in folder 5.
            TestApplication.Fill("vw_documentx",
                new Dictionary<string, object> { { "internalid", 1 }, { "title", "Pump manual" }, { "VirtualDirectoryId", 4 } },
                new Dictionary<string, object> { { "internalid", 2 }, { "title", "Pump manual old" }, { "VirtualDirectoryId", 4 }, { "SuccessorId", 1 } },
                new Dictionary<string, object> { { "internalid", 3 }, { "title", "Crane" }, { "keywords", "pump" }, { "VirtualDirectoryId", 5 } });
            var refresh = new Refresh<PaginatedResult<Collection<DocumentManagementObject>>, DocumentSearchUserInput>();

            using (var system = AutoSuggestionFactory.CreateAutoSuggestionSystem(refresh, new FindDocumentsSuggestionMethod()))
            {
                system.SetUserInput(new DocumentSearchUserInput { SearchInput = "pump", VirtualFolderId = 4, Pageing = new PagingInformation(new Paginator()) { PageSize = 10 } });
                var shown = refresh.Next().Key;
                // Only document 1 remains: 2 is superseded and 3 is in another folder.
                Assert.Equal(1, shown.TotalItemCount);
                Assert.Equal("Pump manual", shown.ResultSet.Single().FileInfo.Titel);
            }
        }

        [Fact]
        public void OnlyTheLastInputOfATypingBurstIsShownAndDisposeEndsTheWorker()
        {
            TestApplication.Fill("vw_reports", Report(1, "Nordic Star"), Report(3, "Baltic"));
            var refresh = new Refresh<PaginatedResult<Collection<ReportViewModel>>, UserInput>();
            var system = AutoSuggestionFactory.CreateAutoSuggestionSystem(refresh, new FindReportsSuggestionMethod(false, SuggestionMode.Normal));
            var paging = new PagingInformation(new Paginator()) { PageSize = 10 };

            system.SetUserInput(new UserInput { UserSearchText = "nor", PaginationInformation = paging });
            var last = new UserInput { UserSearchText = "bal", PaginationInformation = paging };
            // Sent right after "nor", within the typing pause, so only this input is expected to
            // be searched.
            system.SetUserInput(last);
            var shown = refresh.Next();
            // The input handed back is the very instance passed in, not a copy.
            Assert.Same(last, shown.Value);
            Assert.Equal("Baltic", shown.Key.ResultSet.Single().ShipName);

            system.Dispose();
            system.SetUserInput(new UserInput { UserSearchText = "nor", PaginationInformation = paging });
            KeyValuePair<PaginatedResult<Collection<ReportViewModel>>, UserInput> late;
            // After Dispose new input yields no result within two seconds.
            Assert.False(refresh.Shown.TryTake(out late, 2000));
        }

        [Fact]
        public void SuggestionModeChoosesTheReports()
        {
            var review = Report(3, "Closed Done");
            review["ReviewNeeded"] = true;
            // Report 1 is active, report 2 archived, report 3 closed but still needing review.
            TestApplication.Fill("vw_reports", Report(1, "Open Active", status: "active"), Report(2, "Archived", true), review);
            var input = new UserInput { PaginationInformation = new PagingInformation(new Paginator()) { PageSize = 10 } };

            // Called directly, without the background system; no search text is given.
            var shown = new FindReportsSuggestionMethod(false, SuggestionMode.Normal).GetSuggestions(input).ResultSet.Select(report => report.ShipName);

            // Normal mode keeps the active report and the one needing review, and leaves out the
            // archived one.
            Assert.Equal("Closed Done,Open Active", string.Join(",", shown.OrderBy(name => name)));
        }

        [Theory]
        [InlineData(20, 10, "1/2", "2/2", "2/2")]
        [InlineData(21, 10, "1/3", "3/3", "3/3")]
        [InlineData(0, 10, "1/1", "1/1", "1/1")]
        public void PagesAreCountedAndMovedWithinTheItems(int items, int pageSize, string first, string afterTwoForward, string last)
        {
            var paginator = new Paginator();
            var paging = new PagingInformation(paginator);
            paging.SetPageSize(pageSize);
            paging.SetTotalItems(items);
            Assert.Equal(first, paginator.Page);

            paging.Move(PaginatorDirection.Forward);
            paging.Move(PaginatorDirection.Forward);
            Assert.Equal(afterTwoForward, paginator.Page);
            paging.Move(PaginatorDirection.LastPage);
            Assert.Equal(last, paginator.Page);
            paging.Move(PaginatorDirection.Backward);
            paging.Move(PaginatorDirection.Backward);
            paging.Move(PaginatorDirection.Backward);
            Assert.Equal(first, paginator.Page);
            // The total text has its own wording for zero items.
            Assert.Equal(items == 0 ? "No items found with the current filter settings" : items + " item(s) found with current filter settings", paginator.Total);
        }
    }
}

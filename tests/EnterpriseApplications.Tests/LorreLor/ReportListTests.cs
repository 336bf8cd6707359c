/*
 * Fills the report views with four reports, two report types and three observations, then reads
 * them back through the report queries with paging, search text, ship and id filters and filter
 * modes. Every test calls FillReports first, so each one starts from the same rows and
 * recalculated overdue states. Results are compared as joined strings of report id, status,
 * overdue state and totals.
 */
using System;
using System.Linq;
using LorreLor.AutocompleteSystem;
using LorreLor.DataTypes;
using LorreLor.Helpers;
using LorreLor.Queries;
using Xunit;
using static EnterpriseApplications.Tests.LorreLor.ViewRows;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// Paging and searching reports, with each report's status and overdue state.
    /// </summary>
    public class ReportListTests
    {
        /// <summary>
        /// Report 104 is archived and has no observations. Of the others, 101 has an open follow-up
        /// past its 2020 target date, 102 has one due a year from now and 103 has one already
        /// closed out; the tests expect Overdue, Open and None for these.
        /// </summary>
        private static void FillReports()
        {
            // The first row holds three pairs, so type 171 also sets singleobservationreport to
            // true; report 101 uses this type and is the one listed with a question text.
            TestApplication.Fill("vw_report_types", Row("type_id", 171, "report_type", "SIRE", "singleobservationreport", true), Row("type_id", 172, "report_type", "PSC"));
            TestApplication.Fill("vw_reports",
                Row("report_id", 101, "lrn", "9123456", "ship_name", "Nordic Star", "Report_Type_ID", 171, "inspection_date", new DateTime(2026, 3, 1, 10, 0, 0),
                   "inspection_port", "Rotterdam", "status", "In Process", "inspection_cost", 4711, "non_closed_fup", 1, "IsArchived", false, "ReviewNeeded", false),
                Row("report_id", 102, "lrn", "9234567", "ship_name", "Baltic Sun", "Report_Type_ID", 172, "inspection_date", new DateTime(2026, 2, 1, 10, 0, 0),
                   "inspection_port", "Hamburg", "status", "Approved", "inspection_cost", 900, "non_closed_fup", 0, "IsArchived", false, "ReviewNeeded", true),
                Row("report_id", 103, "lrn", "9234567", "ship_name", "Baltic Sun", "Report_Type_ID", 172, "inspection_date", new DateTime(2026, 2, 2, 8, 0, 0),
                   "inspection_port", "Antwerp", "status", "Invited", "IsArchived", false, "ReviewNeeded", false),
                Row("report_id", 104, "lrn", "9123456", "ship_name", "Nordic Star", "Report_Type_ID", 172, "inspection_date", new DateTime(2025, 12, 1),
                   "inspection_port", "Rotterdam", "status", "Archived", "IsArchived", true, "ReviewNeeded", false));
            TestApplication.Fill("vw_all_observations",
                Row("observation_id", 1, "report_id", 101, "Question_Text", "Deck clean?", "fup", true, "targetdate", new DateTime(2020, 1, 1)),
                Row("observation_id", 2, "report_id", 102, "fup", true, "targetdate", DateTime.Now.AddYears(1)),
                Row("observation_id", 3, "report_id", 103, "fup", true, "targetdate", new DateTime(2020, 1, 1), "close_out_date", new DateTime(2020, 2, 1)));
            // The overdue states are kept for the whole process: have them worked out again for these reports.
            InspectionOverdueStatusToStatusEnumerationConverter.Init(false);
            // Only the reports that have observations are marked; 104 is left out.
            foreach (var reportId in new[] { 101, 102, 103 })
                InspectionOverdueStatusToStatusEnumerationConverter.MarkReportForRecalculation(reportId);
        }

        [Fact]
        public void PagesOfReportsCarryStatusOverdueStateAndTotals()
        {
            FillReports();

            // Offset 0 and 2 with two rows each; archived 104 is left out, and the rest come
            // newest inspection first: 101 (1 March), 103 (2 February 08:00), 102 (1 February).
            var first = new FindAllReportsQuery().PaginatedExecute(0, 2);
            var second = new FindAllReportsQuery().PaginatedExecute(2, 2);

            // Report 103 has no question text, which leaves the trailing space after None.
            Assert.Equal("101 InProcess Overdue Deck clean?|103 Invited None ", string.Join("|", first.ResultSet.Select(r => r.ReportId + " " + r.InspectionStatus + " " + r.OverdueStatus + " " + r.QuestionText)));
            // Three unarchived reports with two shown, so a further page exists.
            Assert.Equal("3 True", first.TotalItemCount + " " + first.MorePagesAvailable);
            Assert.Equal("102 Approved Open", second.ResultSet.Select(r => r.ReportId + " " + r.InspectionStatus + " " + r.OverdueStatus).Single());
            // Offset 2 reaches the last of the three reports, so no page follows.
            Assert.Equal("3 False", second.TotalItemCount + " " + second.MorePagesAvailable);
            // Without paging the same three reports come back; they are sorted here so their order
            // does not matter.
            Assert.Equal(new[] { 101, 102, 103 }, new FindAllReportsQuery().Execute().Select(r => r.ReportId).OrderBy(id => id));

            var report = new FindReportByReportIdQuery { ReportId = 102 }.Execute();
            Assert.Equal("Baltic Sun Hamburg Approved Open", string.Join(" ", report.ShipName, report.InspectionPort, report.InspectionStatus, report.OverdueStatus));
            // An unknown id gives null rather than an exception.
            Assert.Null(new FindReportByReportIdQuery { ReportId = 999 }.Execute());
        }

        /// <summary>
        /// Every word of the search must match some column, in any case: "rotterdam" finds 101 but
        /// not archived 104, "Baltic Antwerp" needs both words and so drops 102, 4711 matches 101's
        /// cost, the dotted date matches 102's inspection day, and no report is both Nordic and
        /// Hamburg.
        /// </summary>
        [Theory]
        [InlineData("rotterdam", "101")]
        [InlineData("Baltic Antwerp", "103")]
        [InlineData("4711", "101")]
        [InlineData("2026.02.01", "102")]
        [InlineData("Nordic Hamburg", "")]
        public void SearchTextMatchesTextNumberAndDateColumns(string searchText, string expected)
        {
            FillReports();

            var reports = new FindAllReportsQuery { SearchString = searchText }.PaginatedExecute(0, 10).ResultSet;

            Assert.Equal(expected, string.Join(",", reports.Select(r => r.ReportId)));
        }

        /// <summary>
        /// InProgress gives the In Process and Invited reports, Review gives the one with
        /// ReviewNeeded set, Archive gives only the archived one; in Normal mode the IMO or the
        /// report id narrows the list.
        /// </summary>
        [Theory]
        [InlineData(SuggestionMode.InProgress, null, null, "101,103")]
        [InlineData(SuggestionMode.Review, null, null, "102")]
        [InlineData(SuggestionMode.Archive, null, null, "104")]
        [InlineData(SuggestionMode.Normal, "9234567", null, "102,103")]
        [InlineData(SuggestionMode.Normal, null, 103, "103")]
        public void FlagsShipAndIdNarrowTheReports(SuggestionMode mode, string imo, int? reportId, string expected)
        {
            FillReports();
            var query = new FindAllReportsQuery { Imo = imo, ReportId = reportId };
            // The mode is set through a method, after the IMO and report id are given in the
            // initializer.
            query.SetFilterMode(mode);

            Assert.Equal(expected, string.Join(",", query.Execute().Select(r => r.ReportId).OrderBy(id => id)));
        }
    }
}

/*
 * Lists inspection reports from vw_reports, either in full or one page at a time, as ReportStorage
 * objects. The query's properties are turned into one filter string by CreateFilter, which both
 * Execute and PaginatedExecute use, so they share the same selection rules. PaginatedExecute also
 * fills in question text for single-observation reports with one extra SQL call per page and
 * computes paging totals. SetFilterMode maps an autocomplete suggestion mode onto the same flags
 * before execution.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LorreLor.AutocompleteSystem;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.Helpers;
using LorreLor.Mappers;
using LorreLor.QueryFilters;
using LorreLor.ReportTypeOracle;

namespace LorreLor.Queries
{
    public class FindAllReportsQuery : QueryBase<Collection<ReportStorage>>
    {
        public string SearchString { get; set; }
        public string ExternalFilterString { get; set; }
        public bool UseOnlyUnfinishedInspections { get; set; }
        public bool UseDisconnectedSystem { get; set; }
        public int? ReportId { get; set; }
        public bool ShowArchivedInspections { get; set; }
        public bool ShowOnlyInspectionsForReview { get; set; }
        public string Imo { get; set; }

        public override Collection<ReportStorage> Execute()
        {
            string inspectionListFilter = CreateFilter();

            // Page size 0 makes the private overload read the whole view instead of paging.
            return Execute(0, 0, inspectionListFilter);
        }

        /// <summary>
        /// Pages are ordered by inspection_date descending. startIndex and pageSize are copied into
        /// the result as given.
        /// </summary>
        public PaginatedResult<Collection<ReportStorage>> PaginatedExecute(int startIndex, int pageSize)
        {
            string inspectionListFilter = CreateFilter();

            var datatable = Datasource.paginate(startIndex, pageSize, "vw_reports", new string[1] { "inspection_date DESC" }, inspectionListFilter);

            PaginatedResult<Collection<ReportStorage>> result = new PaginatedResult<Collection<ReportStorage>>();
            List<ReportStorage> reports = new List<ReportStorage>();
            InspectionOverdueStatusToStatusEnumerationConverter.Init(UseDisconnectedSystem);

            result.CurrentIndex = startIndex;
            result.PageSize = pageSize;

            // When the datasource returns no table, the result holds only CurrentIndex and
            // PageSize, with no result set and a zero total.
            if (datatable != null)
            {
                foreach (DataRow row in datatable.Rows)
                {
                    var rep = ReportMapper.MapRowToReportStorage(row);
                    reports.Add(rep);
                }

              //Add questions for all observations found in one DB call - to speed up performance
                var ids = reports.Where(where => ReportTypeOracle.ReportTypeOracle.IsSingleObservationReport(@where.ReportTypeId)).Select(proj=>proj.ReportId);
                // The report ids become a comma list for the IN clause, e.g. reports 5 and 9 give
                // "5,9". Because ids is a lazy query, it is evaluated again by Any below.
                string reportids = string.Join(",", ids);

                // A page without such reports asks for nothing, as an empty IN list is no valid SQL.
                var observations = ids.Any() ? Datasource.ExecuteSql("vw_all_observations", string.Format("Select report_id,[Question_Text],inspector_comment from vw_all_observations where report_id in ({0})", reportids)) : null;

                if (observations != null)
                {
                    foreach (DataRow allObservationsRow in observations.Rows)
                    {
                        // Every observation row belongs to a report on this page, because the IN
                        // list came from this page's ids, so First finds a match. The id column
                        // must hold a boxed long for the cast to succeed. When a report has
                        // several observation rows, each overwrites QuestionText, so the last row
                        // read wins.
                        var report = reports.First(find => find.ReportId == ((long)allObservationsRow["report_id"]));
                        report.QuestionText = allObservationsRow["Question_Text"] as string;
                    }
                }

                result.ResultSet = new Collection<ReportStorage>(reports);

                // Without a TotalItemCount property the total is 0, which also makes
                // MorePagesAvailable false.
                if (datatable.ExtendedProperties.ContainsKey("TotalItemCount"))
                {
                    result.TotalItemCount = (int)datatable.ExtendedProperties["TotalItemCount"];
                }
                else
                {
                    result.TotalItemCount = 0;
                }
                // For example startIndex 20, pageSize 10 and a total of 35 give 30 < 35, so more
                // pages exist; with a total of 30 there are none.
                result.MorePagesAvailable = startIndex + pageSize < result.TotalItemCount;
            }

            return result;
        }

        private Collection<ReportStorage> Execute(int startIndex, int pageSize, string filter)
        {
            DataTable datatable;
            if (pageSize == 0)
            {
                datatable = Datasource.read(this, @"vw_reports", null, filter, true);
            }
            else
            {
                datatable = Datasource.paginate(startIndex, pageSize, "vw_reports", new string[1] { "inspection_date DESC" }, filter);
            }
            List<ReportStorage> reports = new List<ReportStorage>();
            InspectionOverdueStatusToStatusEnumerationConverter.Init(UseDisconnectedSystem);

            if (datatable != null)
            {
                foreach (DataRow row in datatable.Rows)
                {
                    var rep = ReportMapper.MapRowToReportStorage(row);
                    reports.Add(rep);
                }
            }

            return new Collection<ReportStorage>(reports);
        }
           
        /// <summary>
        /// Each condition is wrapped in parentheses and joined with "and", so every set flag
        /// narrows the result further. The archive condition is always added as either isarchived=1
        /// or isarchived=0, so archived and active reports are never mixed in one result.
        /// </summary>
        private string CreateFilter()
        {
            ReportFilterHelper helper = new ReportFilterHelper();
            string inspectionListFilter = helper.CreateFilter(SearchString, false);

            inspectionListFilter = StringHelper.Combine(inspectionListFilter, ExternalFilterString, @"({0}) and ({1}) ");

            if (UseOnlyUnfinishedInspections)
            {
                inspectionListFilter = StringHelper.Combine(inspectionListFilter, helper.CreateUnfinishedInspectionFilter(), @"({0}) and ({1}) ");
            }

            if (!string.IsNullOrWhiteSpace(Imo))
            {
                // The IMO value has its single quotes doubled so it stays inside the SQL literal.
                inspectionListFilter = StringHelper.Combine(inspectionListFilter, "lrn='" + Imo.Replace("'", "''") + "'", "({0}) and ({1})");
            }

            if (ReportId.HasValue)
            {
                // ReportId is an int, so it is appended without quotes, e.g. report_id=42.
                inspectionListFilter = StringHelper.Combine(inspectionListFilter, "report_id=" + ReportId, "({0}) and ({1})");
            }

            if (ShowOnlyInspectionsForReview)
            {
                inspectionListFilter = StringHelper.Combine(inspectionListFilter, "ReviewNeeded=1", "({0}) and ({1})");
            }

            if (ShowArchivedInspections)
            {
                inspectionListFilter = StringHelper.Combine(inspectionListFilter, "isarchived=1", "({0}) and ({1})");
            }
            else
            {
                inspectionListFilter = StringHelper.Combine(inspectionListFilter, "isarchived=0", "({0}) and ({1})");
            }
            return inspectionListFilter;
        }

        /// <summary>
        /// The mode only ever sets flags to true and never clears them, so calling this twice with
        /// different modes combines both filters. Modes other than the three listed leave the flags
        /// unchanged.
        /// </summary>
        public void SetFilterMode(SuggestionMode mode)
        {
            switch (mode)
            {
                case SuggestionMode.InProgress:
                    UseOnlyUnfinishedInspections = true;
                    break;
                case SuggestionMode.Review:
                    ShowOnlyInspectionsForReview = true;
                    break;
                case SuggestionMode.Archive:
                    ShowArchivedInspections = true;
                    break;
            }
        }
    }
}

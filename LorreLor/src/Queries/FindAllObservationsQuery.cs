/*
 * Returns observations from one of two sources. In QuickFillerMode it filters the
 * QuickFillerSystem's in-memory list. Otherwise it builds a filter from the optional ReportId,
 * search text, IMO, responsible, severity, ISM category and report type, reads
 * vw_all_observations, and then applies the Filter mode in memory as a DataView row filter. In All
 * mode, template questions that have no observation are added as placeholders. Both paths
 * optionally sort by question number.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.Helpers;
using LorreLor.Mappers;
using LorreLor.QueryFilters;
using LorreLor.QuickFillerSystem;

namespace LorreLor.Queries
{
    public class FindAllObservationsQuery : QueryBase<Collection<ObservationStorage>>
    {
        public int? ReportId
        {
            get; set;
        }

        public int? SeverityId
        {
            get; set;
        }

        public int ReportType
        {
            get; set;
        }

        public int TemplateId
        {
            get; set;
        }

        public string UserSearchString
        {
            get; set;
        }

        public bool UseDisconnectedSystem
        {
            get; set;
        }

        public ObservationsFilterMode Filter
        {
            get; set;
        }

        public bool QuickFillerMode
        {
            get; set;
        }

        public QuickFillerSystem.QuickFillerSystem QuickFillerSystem
        {
            get; set;
        }

        public int? ResponsibleId
        {
            get; set;
        }

        public bool EnableAscendingSortOrder
        {
            get; set;
        }

        public string Imo
        {
            get; set;
        }

	    public int? IsmCategoryId
		{
			get;set;
		}

        /// <summary>
        /// Applies the Filter mode to the QuickFillerSystem's observations using the same three
        /// conditions that the database path expresses as row filters. All other filter properties
        /// are ignored on this path.
        /// </summary>
        private Collection<ObservationStorage> ExecuteForQuickfillerApp()
        {
            var allObservations = this.QuickFillerSystem.LoadAllObservations();

            if (allObservations != null)
            {
                switch (this.Filter)
                {
                    case ObservationsFilterMode.All:
                        break;
                    case ObservationsFilterMode.DeficienciesOnly:
                        // A deficiency is any observation whose ReportingVisible is not 0.
                        allObservations = new Collection<ObservationStorage>(allObservations.Where(find => find.ReportingVisible != 0).ToList());
                        break;
                    case ObservationsFilterMode.OpenFindings:
                        allObservations = new Collection<ObservationStorage>(allObservations.Where(find => find.FollowUpRequired && !find.CloseOutDate.HasValue).ToList());
                        break;
                    case ObservationsFilterMode.OverdueFindings:
                        // Overdue means follow-up is required, there is no close-out date, and the
                        // target date is on or before the current local time.
                        allObservations = new Collection<ObservationStorage>(allObservations.Where(find => find.FollowUpRequired && !find.CloseOutDate.HasValue && (find.TargetDate <= DateTime.Now)).ToList());
                        break;
                }
            }

            // A null list from LoadAllObservations is returned as null whether or not sorting is
            // enabled.
            if (!this.EnableAscendingSortOrder)
            {
                return allObservations;
            }

            return SortByQuestionNumber(allObservations);
        }

        /// <summary>
        /// Sorts a copy with ObservationByQuestionNumberComparer. List.Sort is not stable, so
        /// observations with equal question numbers may change their relative order. A null input
        /// returns null.
        /// </summary>
        private static Collection<ObservationStorage> SortByQuestionNumber(Collection<ObservationStorage> allObservations)
        {
            if (allObservations == null)
            {
                return null;
            }

            var list = allObservations.ToList();
            var comparer = new ObservationByQuestionNumberComparer();
            list.Sort(comparer);

            return new Collection<ObservationStorage>(list);
        }

        public override Collection<ObservationStorage> Execute()
        {
            // QuickFillerMode takes priority over every database filter property.
            if (this.QuickFillerMode)
            {
                return this.ExecuteForQuickfillerApp();
            }

            var filterHelper = new ObservationFilterHelper();

            // Turns UserSearchString into a condition. A blank result adds nothing to the filter.
            var searchFilter = filterHelper.CreateFilter(this.UserSearchString, false);

            string observationFilter = string.Empty;

            switch (this.Filter)
            {
                case ObservationsFilterMode.All:
                    observationFilter = "";
                    break;
                case ObservationsFilterMode.DeficienciesOnly:
                    // These strings are DataView RowFilter expressions applied after the read, not
                    // part of the server-side filter. Here a null reporting_visible also counts as
                    // a deficiency.
                    observationFilter = "reporting_visible=1 or reporting_visible is null";
                    break;
                case ObservationsFilterMode.OpenFindings:
                    observationFilter = "fup = 'true' and close_out_date is null";
                    break;
                case ObservationsFilterMode.OverdueFindings:
                    // DateTime.Now is turned into text with the current culture's default format
                    // and compared inside the DataView expression.
                    observationFilter = "fup = 'true' and close_out_date is null and targetdate <= '" + DateTime.Now + "'";
                    break;
            }

            var filter = string.Empty;

            if (ReportId.HasValue)
            {
                // The deletedate is null condition comes only with ReportId. Without a ReportId,
                // this filter does not exclude deleted rows.
                filter = string.Format("report_id={0} and deletedate is null", ReportId);
            }

            if(!string.IsNullOrWhiteSpace(searchFilter))
            {
                // The search condition is parenthesized so that any OR inside it does not bind
                // with the surrounding and-conditions.
                filter = StringHelper.Combine(filter, "(" + searchFilter + ")", "{0} and {1}");
            }

            if (!string.IsNullOrWhiteSpace(Imo))
            {
                // This is an exact match on lrn, with single quotes in Imo doubled.
                filter = StringHelper.Combine(filter, string.Format("lrn='{0}'", Imo.Replace("'", "''")), "{0} and {1}");
            }

            if (ResponsibleId.HasValue)
            {
                filter = StringHelper.Combine(filter, string.Format("responsible_id={0}", ResponsibleId), "{0} and {1}");
            }

            if (SeverityId.HasValue)
            {
                filter = StringHelper.Combine(filter, string.Format("severity_id={0}", SeverityId), "{0} and {1}");
            }

			if (IsmCategoryId.HasValue)
			{
				filter = StringHelper.Combine(filter, string.Format("ismcategory_id={0}", IsmCategoryId), "{0} and {1}");
			}

            // A ReportType of 0 means no report-type restriction.
            if (ReportType != 0)
            {
                filter = StringHelper.Combine(filter, string.Format("Report_Type_ID={0}", ReportType), "{0} and {1}");
            }

            var result = Datasource.read(this, "vw_all_observations", "", filter);

            if (!string.IsNullOrWhiteSpace(observationFilter) && result != null)
            {
                // ToTable copies only the rows that pass RowFilter, and that copy replaces result.
                var dataView = new DataView { Table = result, RowFilter = observationFilter };
                result = dataView.ToTable();
            }

            var list = new Collection<ObservationStorage>();

            if (result != null)
            {
                foreach (DataRow reader in result.Rows)
                {
                    ObservationStorage observationStorage = ReportMapper.MapToObservationStorage(reader);
                    list.Add(observationStorage);
                }
            }

            // Placeholders are added only in All mode, so the filtered modes never list unanswered
            // questions.
            if (this.Filter == ObservationsFilterMode.All)
            {
                list = this.MergeWithEmptyQuestions(list, this.TemplateId);
            }

            if (!this.EnableAscendingSortOrder)
            {
                return list;
            }

            return SortByQuestionNumber(list);
        }

        /// <summary>
        /// Loads the template's questions as ObservationStorage items. For each observation it
        /// removes the first question with the same QuestionNumber, then appends the remaining
        /// questions. Example: observations for 1.1 and 1.3 and a template with 1.1, 1.2 and 1.3
        /// give obs 1.1, obs 1.3, then placeholder 1.2.
        /// </summary>
        private Collection<ObservationStorage> MergeWithEmptyQuestions(Collection<ObservationStorage> observationStorages, int templateId)
        {
            var allQuestions = ReportMapper.MapQuestionStorageToObservationStorage(new FindQuestionsByTemplateIdQuery { TemplateId = templateId }.Execute());

            foreach (ObservationStorage observationStorage in observationStorages)
            {
                var matchingQuestion = allQuestions.FirstOrDefault(find => find.QuestionNumber == observationStorage.QuestionNumber);

                if (matchingQuestion != null)
                {
                    allQuestions.Remove(matchingQuestion);
                }
            }

            // Union keeps the observations first and the leftover questions after them. It drops
            // items that are equal under ObservationStorage's equality.
            return new Collection<ObservationStorage>(observationStorages.Union(allQuestions).ToList());
        }
    }
}

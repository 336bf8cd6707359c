/*
 * Tests the finding queries against vw_all_observations rows that FillFindings writes for three
 * reports, all on template 30, two of them on the same ship. FindAllObservationsQuery is checked
 * for its filter modes and for each narrowing property. FindObservationByObservationIdQuery is
 * checked for single lookups, and FindRepetitionsByQuestionNumberQuery for the same question in
 * other reports. Expected results are built by joining ids or fields into strings, so order
 * matters wherever the query is expected to sort.
 */
using System;
using System.Linq;
using LorreLor.Queries;
using Xunit;
using static EnterpriseApplications.Tests.LorreLor.ViewRows;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// Listing and searching findings.
    /// </summary>
    public class FindingQueryTests
    {
        /// <summary>
        /// A fixed past date, so findings with this target date count as overdue while those due a
        /// year ahead do not.
        /// </summary>
        private static readonly DateTime Past = new DateTime(2020, 1, 1);

        private static void FillFindings()
        {
            // Reports 201 and 203 share ship 9123456, and report 202 is another ship with a
            // different report type. By inspection date, 201 is the newest and 203 the oldest.
            var report201 = new object[] { "report_id", 201, "report_type_id", 2, "lrn", "9123456", "Ship_Name", "Nordic Star", "Inspection_Date", new DateTime(2026, 3, 1), "template_id", 30 };
            var report202 = new object[] { "report_id", 202, "report_type_id", 5, "lrn", "9234567", "Ship_Name", "Baltic Sun", "Inspection_Date", new DateTime(2026, 2, 1), "Inspection_port", "Hamburg", "template_id", 30 };
            var report203 = new object[] { "report_id", 203, "report_type_id", 2, "lrn", "9123456", "Ship_Name", "Nordic Star", "Inspection_Date", new DateTime(2025, 6, 1), "Inspection_port", "Genoa", "template_id", 30 };
            TestApplication.Fill("vw_all_observations",
                Finding(report201, "observation_id", 1, "question_no", "1.1", "QuestionNo", "1.1", "reporting_visible", true, "fup", true, "targetdate", Past,
                    "responsible_id", 5, "responsible", "Smith", "severity_id", 1, "ismcategory_id", 3, "inspector_comment", "Rust on deck"),
                Finding(report201, "observation_id", 2, "question_no", "1.2", "QuestionNo", "1.2", "reporting_visible", false, "fup", true, "targetdate", DateTime.Now.AddYears(1),
                    "responsible_id", 6, "severity_id", 2, "ismcategory_id", 2, "inspector_comment", "Hatch"),
                Finding(report201, "observation_id", 3, "question_no", "2.1", "QuestionNo", "2.1", "fup", false, "severity_id", 1, "ismcategory_id", 3),
                Finding(report201, "observation_id", 4, "question_no", "2.2", "QuestionNo", "2.2", "reporting_visible", false, "fup", true, "targetdate", Past, "close_out_date", Past),
                Finding(report201, "observation_id", 7, "question_no", "3.1", "QuestionNo", "3.1", "reporting_visible", false, "deletedate", Past),
                Finding(report202, "observation_id", 5, "question_no", "1.1", "QuestionNo", "1.1", "reporting_visible", true, "fup", true, "targetdate", Past,
                    "responsible_id", 5, "severity_id", 1, "ismcategory_id", 2, "inspector_comment", "Rust on hull"),
                Finding(report203, "observation_id", 6, "question_no", "1.1", "QuestionNo", "1.1", "reporting_visible", true, "severity_id", 3, "inspector_comment", "Old rust"));
        }

        /// <summary>
        /// Puts the report's columns in front of the finding's own, so each observation row carries
        /// its report fields as one flat view row.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, object> Finding(object[] report, params object[] columns)
        {
            return Row(report.Concat(columns).ToArray());
        }

        [Fact]
        public void FindingsOfAReportFollowTheFilterMode()
        {
            FillFindings();
            TestApplication.Fill("vw_questions", Row("template_id", 30, "question_no", "1.1", "pos1", 1), Row("template_id", 30, "question_no", "4.1", "pos1", 4));
            FindQuestionsByTemplateIdQuery.Init(false);

            Func<ObservationsFilterMode, string> find = mode => string.Join(",", new FindAllObservationsQuery { ReportId = 201, TemplateId = 30, Filter = mode, EnableAscendingSortOrder = true }
                .Execute().Select(o => o.QuestionNumber + ":" + o.ObservationId));

            // Observation 7 has a deletedate and is left out. Question 4.1 exists only in
            // vw_questions for template 30 and appears with observation id 0, while 1.1, present
            // in both, appears once.
            Assert.Equal("1.1:1,1.2:2,2.1:3,2.2:4,4.1:0", find(ObservationsFilterMode.All));
            // Observations 2 and 4 have reporting_visible false and drop out here; observation 1
            // has true and observation 3 has no value.
            Assert.Equal("1.1:1,2.1:3", find(ObservationsFilterMode.DeficienciesOnly));
            // Observation 3 has fup false and observation 4 has a close-out date, so only 1 and 2
            // are open. Overdue keeps only 1, whose target date is Past, since 2 is due a year
            // ahead.
            Assert.Equal("1.1:1,1.2:2", find(ObservationsFilterMode.OpenFindings));
            Assert.Equal("1.1:1", find(ObservationsFilterMode.OverdueFindings));
        }

        /// <summary>
        /// Each case sets one narrowing property and expects the sorted ids of deficiencies. Report
        /// type 0 narrows nothing, which is why cases without a type span reports 201, 202 and 203.
        /// Type 2 keeps reports 201 and 203, giving 1, 3 and 6. The search "rust" matches comments
        /// regardless of case, giving 1, 5 and 6. The search "1" still keeps 5, whose comment has
        /// no "1", so the search covers more than the comment.
        /// </summary>
        [Theory]
        [InlineData(null, "9234567", null, null, null, 0, null, "5")]
        [InlineData(null, null, 5, null, null, 0, null, "1,5")]
        [InlineData(null, null, null, 1, null, 0, null, "1,3,5")]
        [InlineData(null, null, null, null, 3, 0, null, "1,3")]
        [InlineData(null, null, null, null, null, 2, null, "1,3,6")]
        [InlineData(null, null, null, null, null, 0, "rust", "1,5,6")]
        [InlineData(201, null, null, null, null, 0, "rust", "1")]
        [InlineData(null, "9234567", null, null, null, 0, "1", "5")]
        public void DeficienciesAreNarrowedByReportShipPersonSeverityCategoryTypeAndSearchText(int? reportId, string imo, int? responsibleId, int? severityId, int? ismCategoryId, int reportType, string search, string expected)
        {
            FillFindings();

            var findings = new FindAllObservationsQuery { ReportId = reportId, Imo = imo, ResponsibleId = responsibleId, SeverityId = severityId, IsmCategoryId = ismCategoryId,
                ReportType = reportType, UserSearchString = search, Filter = ObservationsFilterMode.DeficienciesOnly }.Execute();

            Assert.Equal(expected, string.Join(",", findings.Select(o => o.ObservationId).OrderBy(id => id)));
        }

        [Fact]
        public void AFindingIsFoundByItsIdUnlessDeletedOrUnknown()
        {
            FillFindings();

            var finding = new FindObservationByObservationIdQuery { ObservationId = 1 }.Execute();

            // The report id, responsible name Smith and target date all come from the view row of
            // observation 1.
            Assert.Equal("201 1.1 Rust on deck Smith " + Past.ToShortDateString(), string.Join(" ", finding.ReportId, finding.QuestionNumber, finding.InspectorComment, finding.ResponsibleName, finding.TargetDate.Value.ToShortDateString()));
            // Observation 7 exists but has a deletedate, so it is treated as not found, the same
            // as the unknown id 99.
            Assert.Null(new FindObservationByObservationIdQuery { ObservationId = 7 }.Execute());
            Assert.Null(new FindObservationByObservationIdQuery { ObservationId = 99 }.Execute());
        }

        [Fact]
        public void RepetitionsAreTheSameQuestionInOtherReportsOfTheTemplateNewestFirst()
        {
            FillFindings();

            // Report 201 itself is excluded. Report 202 on another ship and report 203 on the same
            // ship remain, newest inspection date first, and only 203 is flagged as a repetition
            // on the same vessel.
            var repetitions = new FindRepetitionsByQuestionNumberQuery { QuestionNumber = "1.1", Template = 30, ReportId = 201, Imo = "9123456" }.Execute();

            Assert.Equal(new[] { "Baltic Sun Hamburg Rust on hull False True", "Nordic Star Genoa Old rust True True" },
                repetitions.Select(r => string.Join(" ", r.VesselName, r.InspectionPort, r.InspectorComment, r.RepetitionOnSameVessel, r.IsDeficiency)));
            Assert.Equal(new DateTime(2026, 2, 1), repetitions.First().InspectionDate);
            // No report uses template 31, so nothing is returned.
            Assert.Empty(new FindRepetitionsByQuestionNumberQuery { QuestionNumber = "1.1", Template = 31, ReportId = 201 }.Execute());
        }
    }
}

/*
 * Tests the tables of crew and inspectors prepared for the offline client. Each test fills views
 * of the test application with rows and runs one query. It then compares the ids in the returned
 * DataTable and checks which source columns the table leaves out.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.Queries.Optimizations;
using Xunit;
using static EnterpriseApplications.Tests.LorreLor.ViewRows;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// The crew and inspectors handed to the offline client.
    /// </summary>
    public class ActivePeopleTests
    {
        [Fact]
        public void CrewTableHoldsTheLatestOfficersOfActiveShipsAndAllCompanyRepresentatives()
        {
            // Reports 1 to 4 belong to ship 9100001, newest first, and report 4 has no inspection
            // date; report 5 belongs to ship 9200002, which is not passed to the query below.
            TestApplication.Fill("vw_reports",
                Row("report_id", 1, "lrn", "9100001", "inspection_date", new DateTime(2026, 1, 10), "master_id", 11, "1stofficer_id", 15),
                Row("report_id", 2, "lrn", "9100001", "inspection_date", new DateTime(2025, 6, 1), "master_id", 12),
                Row("report_id", 3, "lrn", "9100001", "inspection_date", new DateTime(2024, 3, 1), "master_id", 13, "chief_eng_id", 21),
                Row("report_id", 4, "lrn", "9100001", "master_id", 16),
                Row("report_id", 5, "lrn", "9200002", "inspection_date", new DateTime(2026, 2, 1), "master_id", 14, "owner_rep_id", 31));
            // Every person referenced by a report gets a crew row, so only the query decides who
            // is kept.
            TestApplication.Fill("vw_liste_crew", new[] { 11, 12, 13, 14, 15, 16, 21, 31 }
                .Select(id => Row("CREW_ID", id, "Name", "Crew " + id, "rank", "Officer", "customer_id", 1)).ToArray());

            // Only ship 9100001 counts as active here.
            var crew = new FindActiveCrewQuery(new Collection<Ship> { new Ship { Imo = "9100001" } }).GetOptimizedCrewTable();

            // Expected: masters 11 and 12 from the two newest dated reports but not 13 from the
            // third, and first officer 15 and chief engineer 21 although 21 sits on the oldest
            // dated report. Owner representative 31 is kept although ship 9200002 was not passed.
            // Master 14 of that ship and master 16 of the undated report are dropped.
            Assert.Equal(new[] { 11, 12, 15, 21, 31 }, crew.Rows.Cast<DataRow>().Select(row => (int)row["crew_id"]).OrderBy(id => id));
            // rank and customer_id exist in the crew view but are not carried into the returned
            // table.
            Assert.False(crew.Columns.Contains("rank") || crew.Columns.Contains("customer_id"));
        }

        [Fact]
        public void InspectorTableHoldsInspectorsWithRecentReports()
        {
            // Dates are relative to today, so the outcome does not depend on when the test runs.
            TestApplication.Fill("vw_reports",
                Row("report_id", 1, "inspector_id", 1, "inspector_name", "Ann Lee", "inspection_date", DateTime.Today.AddMonths(-30)),
                Row("report_id", 2, "inspector_id", 1, "inspector_name", "Ann  Lee", "inspection_date", DateTime.Today.AddYears(-5)),
                Row("report_id", 3, "inspector_id", 2, "inspector_name", "Bob Ray", "inspection_date", DateTime.Today.AddMonths(-30)),
                Row("report_id", 4, "inspector_id", 3, "inspector_name", "Cy Dunn", "inspection_date", DateTime.Today.AddYears(-1)),
                Row("report_id", 5, "inspector_id", 4, "inspector_name", "Di Fox", "inspection_date", DateTime.Today.AddYears(-4)),
                Row("report_id", 6, "inspector_id", 4, "inspector_name", "Di Fox", "inspection_date", DateTime.Today.AddYears(-5)));
            // Inspector 5 has no report at all.
            TestApplication.Fill("vw_liste_inspectors", new[] { 1, 2, 3, 4, 5 }
                .Select(id => Row("Inspector_ID", id, "Name", "Inspector " + id, "report_type", "Vetting")).ToArray());

            var inspectors = new FindActiveInspectorsQuery().GetOptimizedInspectorTable();

            // Inspector 3 has a report a year old; inspectors 1 and 2 both have one 30 months
            // back, yet only 1 is expected; inspector 4's reports are four and five years old; 5
            // has none.
            Assert.Equal(new[] { 1, 3 }, inspectors.Rows.Cast<DataRow>().Select(row => (int)row["inspector_id"]).OrderBy(id => id));
            Assert.False(inspectors.Columns.Contains("report_type"));
        }
    }
}

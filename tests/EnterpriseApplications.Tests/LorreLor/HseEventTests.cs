/*
 * Tests HseEventCalculator, which writes an event name into the company column of vw_reports rows
 * of report type 13. A name comes either from the cached observation text or from a server
 * callback. Here the callback is a dictionary lookup that records every report id it is asked for,
 * and the test checks which ids reach the server across two merges.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LorreLor.Helpers;
using Xunit;
using static EnterpriseApplications.Tests.LorreLor.ViewRows;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// HSE events and their names written into the report list.
    /// </summary>
    public class HseEventTests
    {
        [Fact]
        public void ReportListGetsTheEventNameFromTheCacheOrTheServer()
        {
            TestApplication.Fill("vw_all_observations",
                Row("observation_id", 1, "report_id", 5L, "report_type_id", 13, "Question_Text", "Oil spill"),
                Row("observation_id", 2, "report_id", 7L, "report_type_id", 2, "Question_Text", "Hull"));
            TestApplication.Fill("vw_reports",
                Row("report_id", 5, "Report_Type_ID", 13, "company", "Acme", "observations", 1),
                Row("report_id", 6, "Report_Type_ID", 2, "company", "Acme", "observations", 1),
                Row("report_id", 7, "Report_Type_ID", 13, "company", "Acme", "observations", 2),
                Row("report_id", 8, "Report_Type_ID", 13, "company", "Acme", "observations", 0));
            var asked = new List<string>();
            var serverNames = new Dictionary<string, string> { { "5", "Fire" }, { "7", "Collision" }, { "8", "Grounding" } };
            var calculator = new HseEventCalculator(reportId => { asked.Add(reportId); return serverNames[reportId]; });
            calculator.Init();

            var reports = TestApplication.Instance.Cache.read(this, "vw_reports", "report_id");
            // Report 5 takes "Oil spill" from its cached observation, and report 6 is another type
            // and keeps Acme. Report 7 gets Collision from the server. Report 8 has no
            // observations and keeps Acme without a server call.
            calculator.Merge(ref reports);
            Assert.Equal(new[] { "Oil spill", "Acme", "Collision", "Acme" }, reports.Rows.Cast<DataRow>().Select(row => row["company"]));
            Assert.Equal(new[] { "7" }, asked);

            // Marking 5 and 8 makes the next merge ask the server for them, while 7 is not asked
            // again. The empty name returned for 8 leaves its company unchanged.
            calculator.MarkReportIdForRecalculation(5);
            calculator.MarkReportIdForRecalculation(8);
            serverNames["8"] = "";
            reports = TestApplication.Instance.Cache.read(this, "vw_reports", "report_id");
            calculator.Merge(ref reports);
            Assert.Equal(new[] { "Fire", "Acme", "Collision", "Acme" }, reports.Rows.Cast<DataRow>().Select(row => row["company"]));
            Assert.Equal(new[] { "7", "5", "8" }, asked);
        }
    }
}

/*
 * Tests two file exports built from the test views. ExportHelper writes all reports with their
 * findings into one XML file, which is read back with SerializationHelper. SireSqlImportService
 * writes insert and update SQL scripts for SIRE findings, and its own script builder supplies the
 * expected insert text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LorreLor.Datastorage;
using LorreLor.DisconnectedSystem.Helper;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.SireSqlImport;
using Xunit;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// All reports to one XML file (ExportHelper); SIRE SQL scripts (SireSqlImportService).
    /// </summary>
    public class ExportTests
    {
        private static Dictionary<string, object> Finding(int id, long reportId, int reportType, string inspectorComment, string ownerComment = null)
        {
            // question_no is "1." followed by the id; the owner comment is null unless given.
            return new Dictionary<string, object> { { "observation_id", id }, { "report_id", reportId }, { "report_type_id", reportType }, { "question_no", "1." + id }, { "inspector_comment", inspectorComment }, { "owner_comment", ownerComment } };
        }

        [Fact]
        public void ExportWritesTheReportsWithTheirFindingsIntoOneXmlFile()
        {
            TestApplication.Fill("vw_reports",
                new Dictionary<string, object> { { "report_id", 1 }, { "ship_name", "Nordic Star" }, { "inspection_date", new DateTime(2026, 2, 3) }, { "IsArchived", false } },
                new Dictionary<string, object> { { "report_id", 2 }, { "ship_name", "Baltic" }, { "IsArchived", false } });
            // The first comment carries a control character that the export is expected to drop.
            TestApplication.Fill("vw_all_observations", Finding(10, 1, 2, "leak\u0001 at pump"), Finding(11, 1, 2, "rust"), Finding(20, 2, 2, "paint"));

            using (var folder = new TempFolder())
            {
                new ExportHelper().Export(folder.File("all.xml"));

                var reports = SerializationHelper.Deserialize(new List<ReportStorage>(), folder.File("all.xml")).ToDictionary(report => report.ShipName);
                Assert.Equal(2, reports.Count);
                Assert.Equal(new DateTime(2026, 2, 3), reports["Nordic Star"].InspectionDate);
                Assert.Equal(new[] { "leak at pump", "rust" }, reports["Nordic Star"].Observations.Select(finding => finding.InspectorComment));
                Assert.Equal(2, reports["Baltic"].ReportId);
                Assert.Equal("paint", reports["Baltic"].Observations.Single().InspectorComment);
            }
        }

        [Fact]
        public void SireScriptsHoldOneBlockForEachSireFindingWithData()
        {
            // Finding 3's inspector comment is only spaces and its owner comment is "Stored
            // locally", and finding 4 is of report type 1; only findings 1 and 2 are expected in
            // the insert file.
            TestApplication.Fill("vw_all_observations",
                Finding(1, 5, 2, "O'Neil said \"no\" "), Finding(2, 5, 2, null, "reply"), Finding(3, 5, 2, "  ", "Stored locally"),
                Finding(4, 6, 1, "not sire"));

            using (var folder = new TempFolder())
            {
                var service = new SireSqlImportService();
                service.CreateInsertSqlFile(folder.File("insert.sql"));
                service.CreateUpdateSqlFile(folder.File("update.sql"));

                var insert = File.ReadAllText(folder.File("insert.sql"));
                // Splitting on "GO" and a newline gives one more part than there are blocks, hence
                // the minus one.
                Assert.Equal(2, insert.Split(new[] { "GO" + Environment.NewLine }, StringSplitOptions.None).Length - 1);
                // The trailing space is trimmed and the single quote is doubled, as SQL string
                // literals require.
                Assert.Contains(service.CreateInsertSqlScript(5, 1, "O''Neil said \"no\"", "", "", "", ""), insert);
                Assert.Contains(service.CreateInsertSqlScript(5, 2, "", "reply", "", "", ""), insert);

                // The update file is expected to hold a single block, for finding 1, each field as
                // a quoted literal and the change date set by the server.
                Assert.Equal(string.Join(Environment.NewLine, "UPDATE [dbo].[tbl_all_def]", "SET", "[Inspector_comment] = 'O''Neil said \"no\"',", "[Owner_comment] = '',", "[root_cause] = '',",
                    "[immediate_action] = '',", "[suggested_action] = '',", "[ChangeDate] = GetDate()", "WHERE [observation_id]=1", "GO", "", ""), File.ReadAllText(folder.File("update.sql")));
            }
        }
    }
}

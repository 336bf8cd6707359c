/*
 * Checks LastUsedFilesHelper, which keeps a newest-first list of existing files, persists it to a
 * file with Finish and rereads it, and ReadableReportHelper, which builds file names and titles
 * from a report's date, port, ship, template and report type. The ship, type and template names
 * come from the filled lookup views.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.QuickFillerSystem.Helpers;
using Xunit;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// The QuickFiller's list of last used files and its readable report names.
    /// </summary>
    public class QuickFillerHelperTests
    {
        [Fact]
        public void LastUsedFilesAreNewestFirstLimitedWrittenAndReadBack()
        {
            using (var folder = new TempFolder())
            {
                var history = new LastUsedFilesHelper();
                // The history file does not exist yet, so the list starts empty.
                history.InitFileHistoryListFromDisk(folder.File("history.xml"));
                var files = Enumerable.Range(1, 21).Select(i => folder.File(i + ".qfr")).ToList();
                files.ForEach(file => File.WriteAllText(file, ""));
                files.ForEach(history.SetUsedFile);
                // Using file 5 again moves it to the front instead of adding a duplicate.
                history.SetUsedFile(files[5]);
                // A path that does not exist on disk is not added.
                history.SetUsedFile(folder.File("missing.qfr"));

                // The list keeps 20 entries: file 5, then 20 down to 1 without 5. File 0, the
                // oldest, fell off when the 21st file was added.
                var expected = new List<string> { files[5] }.Concat(Enumerable.Range(0, 21).Reverse().Where(i => i != 5 && i != 0).Select(i => files[i])).ToList();
                Assert.Equal(expected, history.GetlastUsedFiles());
                // Finish writes the list to the history file.
                history.Finish();

                // A file deleted between sessions is left out when the list is read back.
                File.Delete(files[20]);
                var reread = new LastUsedFilesHelper();
                reread.InitFileHistoryListFromDisk(folder.File("history.xml"));
                Assert.Equal(expected.Where(file => file != files[20]), reread.GetlastUsedFiles());
            }
        }

        [Fact]
        public void ReadableNamesComeFromTheReportsDatePortShipTemplateAndType()
        {
            TestApplication.Fill("vw_ships", new Dictionary<string, object> { { "lrn", "9123456" }, { "ship_name", "Aurora" } });
            TestApplication.Fill("vw_report_types", new Dictionary<string, object> { { "type_id", 3 }, { "report_type", "SIRE" } });
            TestApplication.Fill("vw_liste_templates", new Dictionary<string, object> { { "template_id", 8 }, { "template", "Hull" } });
            var report = new ReportStorage { NewlyCreatedInspection = true, Imo = "9123456", ReportTypeId = 3, TemplateId = 8, InspectionDate = new DateTime(2026, 3, 1), InspectionPort = "Hamburg" };
            var helper = new ReadableReportHelper();

            // Date as dd_MM_yyyy, then port, ship name, template name and report type, joined with
            // underscores.
            Assert.Equal("01_03_2026_Hamburg_Aurora_Hull_SIRE", helper.GetReadableFileName(report));
            // For a newly created inspection, the short name is "new report" with the type in
            // brackets.
            Assert.Equal("new report (SIRE)", helper.GetReadableReportName(report));
            // Passing true gives the full title with date, port, ship, type and template.
            Assert.Equal("01/03/2026 Hamburg : Aurora SIRE (Hull)", helper.GetReadableReportName(report, true));
            Assert.Equal("01_03_2026_jdoe_quickfiller_base_data.3dd", helper.GetFileNameForQuickFillerBaseData("jdoe", new DateTime(2026, 3, 1)));
            // A null report gives an empty name.
            Assert.Equal(string.Empty, helper.GetReadableFileName(null));
        }
    }
}

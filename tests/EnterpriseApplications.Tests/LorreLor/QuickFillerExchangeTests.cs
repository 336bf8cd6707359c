/*
 * Moves reports and base data between the server side held by TestApplication's cache and
 * QuickFillerSystem, which keeps one report in a .qfr file. Export writes a server report and its
 * findings to a file that a fresh QuickFillerSystem loads back. Base data views are packed into
 * one file and unpacked as separate files into a folder. SaveToServer sends the current
 * QuickFiller report and its findings to TestApplication.Instance.Server and returns an empty
 * string when no error occurred. Views the upload writes to are filled with no rows first, so the
 * server rows read afterwards come only from the upload.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using LorreLor.DisconnectedSystem;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.QuickFillerSystem;
using LorreLor.Queries;
using log4net;
using Xunit;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// A server report and the base data carried to the QuickFiller, and a QuickFiller
    /// report uploaded through the synchronization engine to the server stand-in.
    /// </summary>
    public class QuickFillerExchangeTests
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(QuickFillerExchangeTests));

        /// <summary>
        /// Reads a view through the cache with a row filter. Single throws unless exactly one row
        /// matches.
        /// </summary>
        private static DataRow ServerRow(string view, string filter)
        {
            return TestApplication.Instance.Cache.read(null, view, null, filter).Rows.Cast<DataRow>().Single();
        }

        /// <summary>
        /// The question number is derived from the id, e.g. id 2 gives "1.2".
        /// </summary>
        private static Dictionary<string, object> Finding(int id, int reportId, string comment)
        {
            return new Dictionary<string, object> { { "observation_id", id }, { "report_id", reportId }, { "question_no", "1." + id }, { "inspector_comment", comment } };
        }

        [Fact]
        public void ServerReportIsExportedToAQuickFillerFile()
        {
            TestApplication.Fill("vw_reports", new Dictionary<string, object> { { "report_id", 4 }, { "lrn", "9123456" }, { "comments", "in port" } });
            // Finding 3 belongs to report 5, so the export must pick findings by report id; only
            // "rust" and "leak" come back.
            TestApplication.Fill("vw_all_observations", Finding(1, 4, "rust"), Finding(2, 4, "leak"), Finding(3, 5, "other report"));
            using (var folder = new TempFolder())
            {
                new QuickFillerSystem(Logger).ExportReportFromDesktopClient(new FindReportByReportIdQuery { ReportId = 4 }.Execute(), folder.File("export.qfr"));

                // A new QuickFillerSystem is used so the loaded data can only come from the file.
                var quickFiller = new QuickFillerSystem(Logger);
                var report = quickFiller.LoadExistingReport(folder.File("export.qfr"));
                // Server "lrn" arrives as Imo, and "comments" as ReportComments.
                Assert.Equal(new object[] { 4, "9123456", "in port" }, new object[] { report.ReportId, report.Imo, report.ReportComments });
                Assert.Equal(new[] { "rust", "leak" }, quickFiller.LoadAllObservations().Select(finding => finding.InspectorComment));
            }
        }

        [Fact]
        public void BaseDataViewsAreRestoredFromTheExportedFile()
        {
            using (var folder = new TempFolder())
            {
                // The bytes include 0 and 255 to show the data is copied unchanged, not treated as
                // text.
                var views = new[] { new StorageView { Name = "vw_ships", Data = new byte[] { 0, 1, 255 } }, new StorageView { Name = "db.lite", Data = new byte[] { 42 } } };
                new QuickFillerSystem(Logger).ExportCurrentDatasourcesToFile(folder.File("base.3dd"), views, new DateTime(2026, 3, 1));

                // The import writes each view as a file named after the view inside the target
                // folder.
                new QuickFillerSystem(Logger).ImportBasicDataInQuickFiller(folder.File("base.3dd"), folder.File("quickfiller"));

                foreach (var view in views)
                    Assert.Equal(view.Data, File.ReadAllBytes(Path.Combine(folder.File("quickfiller"), view.Name)));
            }
        }

        [Fact]
        public void QuickFillerReportIsUploadedWithItsFindingAndPeople()
        {
            TestApplication.Fill("vw_reports");
            TestApplication.Fill("vw_all_observations");
            TestApplication.Fill("vw_liste_crew");
            // The inspector is found on the server by name: the report uses QuickFiller id 901,
            // yet the server row gets id 5 from this row.
            TestApplication.Fill("vw_liste_inspectors", new Dictionary<string, object>
                { { "Inspector_ID", 5 }, { "Inspector FIRST NAME", "Eva" }, { "INSPECTOR SURNAME", "Lund" }, { "Name", "Lund, Eva" }, { "report_type_id", 3 } });
            using (var folder = new TempFolder())
            {
                var quickFiller = new QuickFillerSystem(Logger);
                quickFiller.SetFileName(folder.File("report.qfr"));
                var current = quickFiller.GetCurrentReport();
                current.Imo = "9123456";
                current.ReportTypeId = 3;
                current.InspectionPort = "Hamburg";
                // The master id 900 does not survive either. vw_liste_crew starts empty, and the
                // assertion below expects master_id to be the CREW_ID of the single crew row with
                // the master's name.
                current.MasterId = 900;
                current.MasterName = "Berg, Jan";
                current.InspectorId = 901;
                current.InspectorName = "Lund, Eva";
                quickFiller.SaveReport(current);
                var finding = new ObservationStorage { QuestionNumber = "1.1", InspectorComment = "leak" };
                // StoreObservation takes the finding by ref and may change it, e.g. by assigning
                // an id.
                quickFiller.StoreObservation(ref finding);
                var controller = new UserHistoryController();
                ReportStorage uploaded;

                Assert.Equal(string.Empty, quickFiller.SaveToServer(controller, TestApplication.Instance.Server, out uploaded));

                Assert.NotEqual(0, uploaded.ReportId);
                // The controller recorded id 0 and then the new server id of the report.
                Assert.Equal(new[] { 0, uploaded.ReportId }, controller.Ids);
                var row = ServerRow("vw_reports", "report_id=" + uploaded.ReportId);
                var master = ServerRow("vw_liste_crew", "Name='Berg, Jan'");
                Assert.Equal(new object[] { "Hamburg", master["CREW_ID"], "Berg, Jan", 5, "Lund, Eva" },
                    new[] { "inspection_port", "master_id", "master_name", "inspector_id", "inspector_name" }.Select(column => row[column]));
                Assert.Equal("leak", ServerRow("vw_all_observations", "report_id=" + uploaded.ReportId)["inspector_comment"]);

                // A second QuickFillerSystem with no file name set can still upload its in-memory
                // report, through the overload that returns the id as an int.
                var second = new QuickFillerSystem(Logger);
                second.GetCurrentReport().InspectionPort = "Bremen";
                int secondId;
                second.SaveToServer(controller, TestApplication.Instance.Server, out secondId);
                Assert.Equal("Bremen", ServerRow("vw_reports", "report_id=" + secondId)["inspection_port"]);
            }
        }

        [Fact]
        public void QuickFillerReportUploadedTwiceKeepsOneCopyOfItsFinding()
        {
            TestApplication.Fill("vw_reports");
            TestApplication.Fill("vw_all_observations");
            using (var folder = new TempFolder())
            {
                var quickFiller = new QuickFillerSystem(Logger);
                quickFiller.SetFileName(folder.File("report.qfr"));
                var finding = new ObservationStorage { QuestionNumber = "1.1", InspectorComment = "leak" };
                quickFiller.StoreObservation(ref finding);
                int reportId;
                quickFiller.SaveToServer(new UserHistoryController(), TestApplication.Instance.Server, out reportId);

                // The second upload of the same report also reports no error.
                Assert.Equal(string.Empty, quickFiller.SaveToServer(new UserHistoryController(), TestApplication.Instance.Server, out reportId));

                // Exactly one finding row exists after two uploads, so the repeat does not add the
                // finding again.
                Assert.Equal(1, TestApplication.Instance.Cache.read(null, "vw_all_observations", null, "report_id=" + reportId).Rows.Count);
            }
        }
    }
}

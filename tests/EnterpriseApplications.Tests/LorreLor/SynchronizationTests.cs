/*
 * Works with the offline store through the facade that the test application shares: local saves of
 * reports, observations, crew, inspectors and documents are merged into tables read from the
 * cache, or synchronized to the test server, whose tables are then read back. The store and the
 * views are shared by all tests, so the constructor and Dispose empty them and turn the protocol
 * off. Saving an edited record also takes its unchanged copy, which later serves as the ancestor
 * of the three-way merge.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using LorreLor.DisconnectedSystem;
using LorreLor.DisconnectedSystem.Entities.DocumentManagement;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.ServerResponses;
using LorreLor.Queries;
using ServerStandIn;
using Xunit;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// The offline store merged into the server's tables and synchronized with the
    /// server stand-in, through the facade as the example wires it.
    /// </summary>
    public class SynchronizationTests : IDisposable
    {
        private static readonly DateTime InspectionDate = new DateTime(2026, 3, 1);
        /// <summary>
        /// One store object lives in the shared test application, so local data from one test would
        /// reach the next unless it is deleted.
        /// </summary>
        private readonly DisconnectedSystemFacade _store = TestApplication.Instance.OfflineStore;

        public SynchronizationTests()
        {
            _store.DeleteAllLocallyStoredData();
            _store.ChangeProtocol(false);
            // Calling Fill with no rows empties the view.
            foreach (var view in new[] { "vw_reports", "vw_all_observations", "vw_documentx", "vw_liste_crew", "vw_liste_inspectors" })
                TestApplication.Fill(view);
        }

        public void Dispose()
        {
            _store.DeleteAllLocallyStoredData();
            _store.ChangeProtocol(false);
        }

        /// <summary>
        /// Builds a server report row for the given id and comment, with zero observation,
        /// deficiency and open follow-up counts.
        /// </summary>
        private static Dictionary<string, object> Report(int id, string comments)
        {
            return new Dictionary<string, object>
            {
                { "report_id", id }, { "lrn", "9123456" }, { "Report_Type_ID", 3 }, { "inspection_date", InspectionDate },
                { "inspection_port", "Hamburg" }, { "comments", comments }, { "observations", 0 }, { "deficiencies", 0 }, { "non_closed_fup", 0 }
            };
        }

        /// <summary>
        /// The filter is a row filter such as "report_id=7"; an empty one reads the whole view.
        /// </summary>
        private static DataTable Read(string view, string filter = "")
        {
            return TestApplication.Instance.Cache.read(null, view, null, filter);
        }

        /// <summary>
        /// The document's Table holds the id of its report as a string, and a 1×1 bitmap serves as
        /// the thumbnail.
        /// </summary>
        private static DocumentManagementObject Document(string sourceFile, string reportId)
        {
            return new DocumentManagementObject { SourceFile = sourceFile, Table = reportId, Thumbnail = new Bitmap(1, 1), FileInfo = { Titel = "Photo" } };
        }

        [Fact]
        public void LocalDataIsMergedIntoTheServerTables()
        {
            TestApplication.Fill("vw_reports", Report(1, "server"), Report(2, "other"));
            TestApplication.Fill("vw_all_observations", new Dictionary<string, object>
                { { "observation_id", 11 }, { "report_id", 2 }, { "reporting_visible", true }, { "fup", true }, { "inspector_comment", "server" } });
            // Passing null as the original marks the report as new; the first element of the
            // returned array is its local id.
            int newId = _store.SaveReport(new ReportStorage { NewlyCreatedInspection = true, ReportComments = "new" }, null)[0];
            _store.SaveObservation(new ObservationStorage { ReportId = newId, InspectorComment = "new finding" }, null);
            var edited = new FindReportByReportIdQuery { ReportId = 1 }.Execute();
            edited.ReportComments = "edited";
            // The second copy, read before the edit, is the original the change is merged against.
            _store.SaveReport(edited, new FindReportByReportIdQuery { ReportId = 1 }.Execute());
            var finding = new FindObservationByObservationIdQuery { ObservationId = 11 }.Execute();
            finding.InspectorComment = "changed";
            _store.SaveObservation(finding, new FindObservationByObservationIdQuery { ObservationId = 11 }.Execute());
            _store.SaveCrewMember(new CrewMemberStorage { FirstName = "Jan", LastName = "Berg" });
            _store.SaveInspector(new InspectorStorage { FirstName = "Eva", LastName = "Lund", RelatedReportTypeId = 3 });
            // This document has no source file; it is only merged here, not uploaded.
            _store.SaveDocument(Document(null, newId.ToString()));

            var reports = Read("vw_reports");
            // Merging adds the new local report as a third row and puts the local edit over report
            // 1.
            _store.MergeWithLocalReports(ref reports);
            Assert.Equal(3, reports.Rows.Count);
            Assert.Equal("new", reports.Rows.Find(newId)["comments"]);
            Assert.Equal("edited", reports.Rows.Find(1)["comments"]);
            // Report 2 keeps its server comment, but its counts become one each and ReviewNeeded
            // becomes true because its observation 11 was changed locally.
            Assert.Equal(new object[] { "other", 1, 1, 1, true }, new[] { "comments", "observations", "deficiencies", "non_closed_fup", "ReviewNeeded" }.Select(column => reports.Rows.Find(2)[column]));

            var findings = Read("vw_all_observations");
            // With report id 2 only that report's observation comes back, which is the changed
            // server finding.
            _store.MergeObservations(ref findings, 2);
            Assert.Equal("changed", findings.Rows.Cast<DataRow>().Single()["inspector_comment"]);
            findings = Read("vw_all_observations");
            _store.MergeObservations(ref findings);
            Assert.Equal(new[] { "changed", "new finding" }, findings.Rows.Cast<DataRow>().Select(row => (string)row["inspector_comment"]).OrderBy(text => text));
            // The new local finding never set reporting_visible, so the merged row holds DBNull
            // there.
            Assert.Equal(DBNull.Value, findings.Rows.Cast<DataRow>().Single(row => (string)row["inspector_comment"] == "new finding")["reporting_visible"]);

            var crew = Read("vw_liste_crew");
            _store.MergeCrewMembers(ref crew);
            var inspectors = Read("vw_liste_inspectors");
            _store.MergeInspectors(ref inspectors);
            var documents = Read("vw_documentx");
            _store.MergeDocuments(ref documents);
            // Crew and inspector names are merged as "Last, First".
            Assert.Equal("Berg, Jan", crew.Rows.Cast<DataRow>().Single()["Name"]);
            Assert.Equal(new object[] { "Lund, Eva", 3 }, new[] { "Name", "report_type_id" }.Select(column => inspectors.Rows[0][column]));
            // The document row takes its title from FileInfo.Titel and its table from the local
            // report id.
            Assert.Equal(new object[] { "Photo", newId.ToString() }, new[] { "title", "table" }.Select(column => documents.Rows.Cast<DataRow>().Single()[column]));
        }

        [Fact]
        public void NewOfflineReportReachesTheServerWithItsFindingPeopleAndDocument()
        {
            using (var folder = new TempFolder())
            {
                // The crew member and inspector exist only locally; the report refers to them by
                // their local ids.
                int masterId = _store.SaveCrewMember(new CrewMemberStorage { FirstName = "Jan", LastName = "Berg" });
                int inspectorId = _store.SaveInspector(new InspectorStorage { FirstName = "Eva", LastName = "Lund", RelatedReportTypeId = 3 });
                var report = new ReportStorage { NewlyCreatedInspection = true, Imo = "9123456", ReportTypeId = 3, InspectionDate = InspectionDate, InspectionPort = "Rotterdam", MasterId = masterId, InspectorId = inspectorId };
                int localId = _store.SaveReport(report, null)[0];
                _store.SaveObservation(new ObservationStorage { ReportId = localId, QuestionNumber = "1.1", InspectorComment = "leak" }, null);
                File.WriteAllText(folder.File("photo.jpg"), "picture");
                var document = Document(folder.File("photo.jpg"), localId.ToString());
                _store.SaveDocument(document);
                var controller = new UserHistoryController();

                // With no failures and the protocol off, synchronizing returns an empty string.
                Assert.Equal(string.Empty, _store.Synchronize(controller));

                int serverId = controller.Ids[1];
                // The controller is handed two ids, the local id and the id the server gave the
                // report.
                Assert.Equal(new[] { localId, serverId }, controller.Ids);
                Assert.NotEqual(0, serverId);
                var row = Read("vw_reports", "report_id=" + serverId).Rows[0];
                // The server resolves the master and inspector names from the people uploaded in
                // the same run.
                Assert.Equal(new object[] { "Rotterdam", "Berg, Jan", "Lund, Eva" }, new[] { "inspection_port", "master_name", "inspector_name" }.Select(column => row[column]));
                var finding = Read("vw_all_observations", "report_id=" + serverId).Rows[0];
                Assert.Equal(new object[] { "leak", DBNull.Value }, new[] { "inspector_comment", "reporting_visible" }.Select(column => finding[column]));
                var uploaded = Read("vw_documentx").Rows[0];
                // The uploaded document now points to the server id, and the upload gave it a
                // cloud id.
                Assert.Equal(serverId.ToString(), uploaded["table"]);
                Assert.False(string.IsNullOrEmpty(uploaded["CloudId"] as string));

                // After a successful upload the local report and document are removed.
                Assert.Null(_store.GetReportById(localId));
                Assert.Null(_store.GetDocumentById(document.Internalid.Value));
                // Clone copies only the columns of the view, so any row after merging would be a
                // crew member or inspector still kept locally.
                var crew = Read("vw_liste_crew").Clone();
                var inspectors = Read("vw_liste_inspectors").Clone();
                _store.MergeCrewMembers(ref crew);
                _store.MergeInspectors(ref inspectors);
                Assert.Equal(0, crew.Rows.Count + inspectors.Rows.Count);
            }
        }

        [Fact]
        public void FindingSynchronizedOntoAServerReportIsFoundAsARepetitionAndTheReportKeepsItsId()
        {
            // Report 6 exists only on the server; the finding is saved locally against it.
            var report = Report(6, "server");
            report["ship_name"] = "Aurora";
            TestApplication.Fill("vw_reports", report);
            _store.SaveObservation(new ObservationStorage { ReportId = 6, TemplateId = 4, QuestionNumber = "1.1", InspectorComment = "leak" }, null);
            var controller = new UserHistoryController();

            Assert.Equal(string.Empty, _store.Synchronize(controller));

            // A report that already exists on the server keeps its id, so both ids are 6.
            Assert.Equal(new[] { 6, 6 }, controller.Ids);
            // Asked from another report (8) with the same question number, template and IMO, the
            // query finds the synchronized finding as a repetition on the same vessel.
            var repetition = new FindRepetitionsByQuestionNumberQuery { QuestionNumber = "1.1", Template = 4, ReportId = 8, Imo = "9123456" }.Execute().Single();
            Assert.Equal(new object[] { "Aurora", InspectionDate, "Hamburg", true, "leak" },
                new object[] { repetition.VesselName, repetition.InspectionDate, repetition.InspectionPort, repetition.RepetitionOnSameVessel, repetition.InspectorComment });
        }

        /// <summary>
        /// The server stand-in losing its connection while a finding is uploaded.
        /// </summary>
        private class ServerLosingTheConnection : ServerOperationService
        {
            /// <summary>
            /// Built on the shared database with the other two arguments null; only the observation
            /// upload is overridden.
            /// </summary>
            public ServerLosingTheConnection() : base(TestApplication.Instance.Database, null, null) { }

            public override ServerResponseCode SaveObservationToServer(ObservationStorage observation)
            {
                // Every observation upload fails as if the connection were lost.
                return ServerResponseCode.ConnectionLost;
            }
        }

        [Fact]
        public void FindingTheServerDidNotTakeStaysLocalForTheNextSynchronization()
        {
            TestApplication.Fill("vw_reports", Report(6, "server"));
            _store.SaveObservation(new ObservationStorage { ReportId = 6, QuestionNumber = "1.1", InspectorComment = "leak" }, null);
            // The failing server is swapped in for one run, and the normal one is put back in the
            // finally block so later tests get it even if the run throws.
            TestApplication.UseServer(new ServerLosingTheConnection());
            try
            {
                _store.Synchronize(new UserHistoryController());
            }
            finally
            {
                TestApplication.UseServer(TestApplication.Instance.Server);
            }
            // The failed upload left nothing on the server.
            Assert.Equal(0, Read("vw_all_observations").Rows.Count);

            // The finding stayed in the local store, so a second run with the normal server
            // uploads it.
            _store.Synchronize(new UserHistoryController());

            Assert.Equal("leak", Read("vw_all_observations").Rows[0]["inspector_comment"]);
        }

        [Fact]
        public void EditedServerReportIsMergedWithTheServersChange()
        {
            TestApplication.Fill("vw_reports", Report(7, "base"));
            var edited = new FindReportByReportIdQuery { ReportId = 7 }.Execute();
            edited.ReportComments = "client";
            // The report read before the edit, with comment "base" and port Hamburg, becomes the
            // merge ancestor.
            _store.SaveReport(edited, new FindReportByReportIdQuery { ReportId = 7 }.Execute());
            // The port is changed on the server after the local save, so client and server now
            // differ in different properties.
            TestApplication.Instance.Database.Execute("UPDATE vw_reports SET inspection_port=@p0 WHERE report_id=7", "Bremen");
            // The protocol is turned on so the run returns its merge lines.
            _store.ChangeProtocol(true);
            var controller = new UserHistoryController();

            var protocol = _store.Synchronize(controller);

            Assert.StartsWith("Merge engine detected modified report. Values are determined by three way merge.", protocol);
            Assert.Contains("'NoConflictAhasChanged' (ReportComments) => Client: 'client' | Server: 'base' | Base: 'base'      => taking value 'client'", protocol);
            Assert.Contains("'NoConflictBhasChanged' (InspectionPort) => Client: 'Hamburg' | Server: 'Bremen' | Base: 'Hamburg'      => taking value 'Bremen'", protocol);
            var row = Read("vw_reports", "report_id=7").Rows[0];
            // Each side's change is kept: the client's comment and the server's port.
            Assert.Equal(new object[] { "client", "Bremen" }, new[] { "comments", "inspection_port" }.Select(column => row[column]));
            Assert.Equal(new[] { 7, 7 }, controller.Ids);
            // The local copy is removed once the merge has been sent.
            Assert.Null(_store.GetReportById(7));
        }

        [Fact]
        public void ReportRefusedByTheServerStaysLocalWithTheReason()
        {
            // Ship and report type rows give the error text its vessel and type names.
            TestApplication.Fill("vw_ships", new Dictionary<string, object> { { "lrn", "9123456" }, { "ship_name", "Aurora" } });
            TestApplication.Fill("vw_report_types", new Dictionary<string, object> { { "type_id", 3 }, { "report_type", "SIRE" } });
            // This server report has the same ship, type, date and port as the one saved below, so
            // the server refuses the upload.
            TestApplication.Fill("vw_reports", Report(1, "first"));
            var second = new ReportStorage { NewlyCreatedInspection = true, Imo = "9123456", ReportTypeId = 3, InspectionDate = InspectionDate, InspectionPort = "Hamburg" };
            int localId = _store.SaveReport(second, null)[0];
            var controller = new UserHistoryController();

            var protocol = _store.Synchronize(controller);

            // The date in the message is written day first.
            Assert.Equal("Error: SIRE report with inspection date 01/03/2026 for vessel Aurora could not be synchronized." + Environment.NewLine +
                         "Reason: Report with same Ship, Report Type, Inspection Date and Port already exist on server. Please talk to your colleagues why this happened and which report should be deleted.",
                         protocol.TrimEnd());
            // Nothing was synchronized, so the controller gets no ids.
            Assert.Null(controller.Ids);
            // The refused report stays in the local store and the server still has only its first
            // report.
            Assert.NotNull(_store.GetReportById(localId));
            Assert.Equal(1, Read("vw_reports").Rows.Count);
        }
    }
}

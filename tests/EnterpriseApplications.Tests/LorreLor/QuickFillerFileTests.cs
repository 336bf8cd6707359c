/*
 * Exercises the QuickFiller report file across three QuickFillerSystem instances that share one
 * path. The first creates and saves the report, the second reopens it and adds a finding, and the
 * third reloads both and deletes the finding. A report without a file name cannot be saved.
 */
using System.Linq;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.QuickFillerSystem;
using log4net;
using Xunit;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// The QuickFiller report file.
    /// </summary>
    public class QuickFillerFileTests
    {
        [Fact]
        public void StoredFindingIsInTheReopenedFile()
        {
            using (var folder = new TempFolder())
            {
                var file = folder.File("report.qfr");
                var writer = new QuickFillerSystem(LogManager.GetLogger(typeof(QuickFillerFileTests)));
                writer.SetFileName(file);
                var report = writer.GetCurrentReport();
                report.ReportComments = "on board";
                // Saving succeeds once SetFileName has given the system a path. The saved file is
                // then recognized as a QuickFiller report file.
                Assert.True(writer.SaveReport(report));
                Assert.True(writer.IsQuickFillerReportFile(file));

                var editor = new QuickFillerSystem(LogManager.GetLogger(typeof(QuickFillerFileTests)));
                editor.LoadExistingReport(file);
                var finding = new ObservationStorage { QuestionNumber = "2.1", InspectorComment = "rust" };
                editor.StoreObservation(ref finding);
                // The stored finding comes back through ref with a nonzero id, used later to
                // delete it.
                Assert.NotEqual(0, finding.ObservationId);
                Assert.True(editor.SaveReport(editor.GetCurrentReport()));

                var reader = new QuickFillerSystem(LogManager.GetLogger(typeof(QuickFillerFileTests)));
                var reopened = reader.LoadExistingReport(file);
                Assert.Equal("on board", reopened.ReportComments);
                Assert.Equal("rust", reader.LoadAllObservations().Single().InspectorComment);

                // Deleting by the id from the editor works in the reader's session, since both use
                // the same file.
                reader.DeleteObservation(finding.ObservationId);
                Assert.Empty(reader.LoadAllObservations());
            }
        }

        [Fact]
        public void ReportIsNotSavedWithoutAFileName()
        {
            var system = new QuickFillerSystem(LogManager.GetLogger(typeof(QuickFillerFileTests)));
            // No SetFileName call was made, so SaveReport returns false instead of throwing.
            Assert.False(system.SaveReport(system.GetCurrentReport()));
        }
    }
}

/*
 * Takes one report and one finding through the offline store of TestApplication: saving, reading
 * back, the locally-created checks, then deletion. The finding is saved against the id returned
 * for the report and is deleted before its report.
 */
using System;
using System.Linq;
using LorreLor.DisconnectedSystem.Model;
using Xunit;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// The offline store behind DisconnectedSystemFacade.
    /// </summary>
    public class OfflineStoreTests
    {
        [Fact]
        public void ReportAndFindingAreSavedReadBackAndDeleted()
        {
            var facade = TestApplication.Instance.OfflineStore;

            var report = new ReportStorage { NewlyCreatedInspection = true, Imo = "9123456", InspectionDate = new DateTime(2026, 3, 1), ReportComments = "offline" };
            // SaveReport returns an array, and its first element is taken as the new report id.
            int reportId = facade.SaveReport(report, null)[0];
            var finding = new ObservationStorage { ReportId = reportId, QuestionNumber = "1.2", InspectorComment = "leak" };
            int findingId = facade.SaveObservation(finding, null)[0];

            Assert.Equal("offline", facade.GetReportById(reportId).ReportComments);
            Assert.Equal("leak", facade.GetObservationById(findingId, reportId).InspectorComment);
            // A fresh ReportStorage carrying only the id is enough for the locally-created check.
            Assert.True(facade.IsThisReportLocallyCreated(new ReportStorage { ReportId = reportId }));
            Assert.True(facade.IsThisObservationLocallyCreated(finding));

            facade.DeleteObservation(reportId, findingId);
            Assert.Null(facade.GetObservationById(findingId, reportId));
            facade.DeleteReport(report);
            Assert.Null(facade.GetReportById(reportId));
        }
    }
}

/*
 * Presents one report to the synchronization engine as the only unsynchronized report in storage.
 * SaveReport and every delete method are no-ops. The report set before a run can therefore be read
 * back afterwards through GetReportWhichHasBeenSynchronized.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LorreLor.DisconnectedSystem.Model;

namespace LorreLor.QuickFillerSystem.Services.Storage
{
    public class QuickFillerVirtualStorageService : QuickFillerVirtualStorageServiceInterface
    {
        private ReportStorage _reportToSynchronize;

        public void SetReportToSynchronize(ReportStorage report)
        {
            _reportToSynchronize = report;
        }

        public override Collection<ReportStorage> GetAllUnsynchronizedReports()
        {
            // The collection always holds exactly one element, and that element is null if no
            // report has been set yet.
            return new Collection<ReportStorage>{ _reportToSynchronize };
        }

        public override IEnumerable<ObservationStorage> GetObservationsForThisReport(int reportId)
        {
            // The reportId argument is ignored; the observations always come from the held report.
            return _reportToSynchronize.Observations;
        }

        public override int[] SaveReport(ReportStorage report, ReportStorage reportFromServer)
        {
            // Returns a two-element array of zeros and stores nothing.
            return new int[2];
        }

        public override void DeleteAllSynchronizedLocalCrewmembers()
        {
        }

        public override void DeleteAllSynchronizedLocalInspectors()
        {
        }

        public override void DeleteObservation(int reportId, int observationId)
        {
        }

        public override void DeleteReport(int reportId)
        {
        }

        public ReportStorage GetReportWhichHasBeenSynchronized()
        {
            return _reportToSynchronize;
        }
    }
}

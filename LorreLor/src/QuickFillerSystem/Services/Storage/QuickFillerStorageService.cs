using System.Collections.ObjectModel;
using System.Linq;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.QuickFillerSystem.Helpers;

namespace LorreLor.QuickFillerSystem.Services.Storage
{
    /// <summary>
    /// Holds the one report the QuickFiller edits, with its observations kept inside it, and writes
    /// it to the report file.
    /// </summary>
    public class QuickFillerStorageService
    {
        private readonly ReportFileHelper _fileHelper;
        private ReportStorage _currentReport;

        public QuickFillerStorageService()
        {
            _fileHelper = new ReportFileHelper();
            _currentReport = new ReportStorage { NewlyCreatedInspection = true, Observations = new Collection<ObservationStorage>() };
        }

        public ReportStorage GetCurrentReport()
        {
            return _currentReport;
        }

        public void SetFileName(string fileName)
        {
            _fileHelper.SetFileName(fileName);
        }

        public ReportStorage OpenExistingReport(string fileName)
        {
            _currentReport = _fileHelper.LoadReport(fileName);
            if (_currentReport.Observations == null)
                _currentReport.Observations = new Collection<ObservationStorage>();
            return _currentReport;
        }

        public Collection<ObservationStorage> LoadAllObservations()
        {
            return _currentReport.Observations;
        }

        /// <summary>
        /// A new observation (id 0) gets the next free id of this report; one with a known id
        /// replaces the stored one.
        /// </summary>
        public void StoreObservation(ref ObservationStorage observationStorage)
        {
            var observations = _currentReport.Observations;
            if (observationStorage.ObservationId == 0)
            {
                observationStorage.NewlyCreatedObservation = true;
                observationStorage.CreatedByQuickFiller = true;
                observationStorage.ObservationId = observations.Select(observation => observation.ObservationId).DefaultIfEmpty(0).Max() + 1;
            }
            int id = observationStorage.ObservationId;
            var stored = observations.FirstOrDefault(observation => observation.ObservationId == id);
            if (stored != null)
                observations[observations.IndexOf(stored)] = observationStorage;
            else
                observations.Add(observationStorage);
        }

        public void DeleteObservation(int observationId)
        {
            var stored = _currentReport.Observations.FirstOrDefault(observation => observation.ObservationId == observationId);
            if (stored != null)
                _currentReport.Observations.Remove(stored);
        }

        /// <summary>
        /// Makes the report the current one and writes it to the report file; false while no file
        /// name is set. A report without observations keeps those of the current report.
        /// </summary>
        public bool StoreReport(ReportStorage report)
        {
            if (!_fileHelper.IsFileNameAlreadySet())
                return false;
            if (report.Observations == null)
                report.Observations = _currentReport.Observations;
            _currentReport = report;
            _fileHelper.SaveReport(_currentReport);
            return true;
        }
    }
}

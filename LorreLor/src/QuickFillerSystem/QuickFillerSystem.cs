/*
 * Acts as the entry point for the report-filling workflow. Most calls pass straight through to a
 * report file helper, a storage service or a base-data service, each created by the constructor.
 * Saving to the server builds a new synchronization service on every call, hands it the storage
 * service's current report, and returns the engine's message. Exporting from the desktop client
 * first loads the report's observations through a query, then writes the serialized report to a
 * file.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using LorreLor.DisconnectedSystem.Helper;
using LorreLor.QuickFillerSystem.Helpers;
using LorreLor.QuickFillerSystem.Services.BasicData;
using LorreLor.QuickFillerSystem.Services.Storage;
using LorreLor.QuickFillerSystem.Services.Synchronization;
using LorreLor.Queries;
using log4net;
using IUserHistoryController = LorreLor.DisconnectedSystem.IUserHistoryController;
using ObservationStorage = LorreLor.DisconnectedSystem.Model.ObservationStorage;
using ReportStorage = LorreLor.DisconnectedSystem.Model.ReportStorage;

namespace LorreLor.QuickFillerSystem
{
    public class QuickFillerSystem
    {
        /// <summary>
        /// Passed to each synchronization service built in SaveToServer.
        /// </summary>
        private readonly ILog _logger;
        private readonly ReportFileHelper _fileHelper;
        private readonly QuickFillerStorageService _storage;
        private readonly QuickFillerBasicDataManagementService _basedata;

        public QuickFillerSystem(ILog logger)
        {
            _logger = logger;
            // Only the logger is supplied from outside; the helper and the two services are
            // created here and live as long as this object.
            _fileHelper = new ReportFileHelper();
            _storage = new QuickFillerStorageService();
            _basedata = new QuickFillerBasicDataManagementService();
        }

        public ReportStorage GetCurrentReport()
        {
            return _storage.GetCurrentReport();
        }

        public void SetFileName(string fileName)
        {
            _storage.SetFileName(fileName);
        }

        public void ExportReportFromDesktopClient(ReportStorage reportToExport, String filename)
        {
            // Observations are fetched by the report's ReportId and replace whatever the
            // Observations property held, which changes the caller's object.
            var findAllObservations = new FindAllObservationsQuery {ReportId = reportToExport.ReportId};
            reportToExport.Observations = findAllObservations.Execute();

            // The file holds the serialized report together with the observations just loaded.
            File.WriteAllText(filename, SerializationHelper.Serialize(reportToExport));
        }

        public bool IsQuickFillerReportFile(string file)
        {
            return _fileHelper.IsQuickFillerReportFile(file);
        }

        /// <summary>
        /// Overload for callers that only need the server id of the synchronized report.
        /// </summary>
        public string SaveToServer(IUserHistoryController controller, DisconnectedSystem.Synchronization.IServerOperationService serverOperations, out int synchronizedReportId)
        {
            ReportStorage currentReport;
            string message = SaveToServer(controller, serverOperations, out currentReport);
            // Reads ServerReportId from the report returned by the other overload.
            synchronizedReportId = currentReport.ServerReportId;
            return message;
        }

        public string SaveToServer(IUserHistoryController controller, DisconnectedSystem.Synchronization.IServerOperationService serverOperations, out ReportStorage synchronizedReport)
        {
            // A new synchronization service, and with it a new engine and protocol, is built on
            // each save.
            var synchronization = new QuickfillerSynchronizationService(serverOperations, _logger);
            ReportStorage report = _storage.GetCurrentReport();
            // The report is passed by ref, so after the call it refers to whatever report the
            // synchronization service returns.
            string message = synchronization.Synchronize(ref report, controller);
            // ReportId is overwritten with the server's id, so from now on the report refers to
            // the server record.
            report.ReportId = report.ServerReportId;
            synchronizedReport = report;
            return message;
        }

        public Collection<ObservationStorage> LoadAllObservations()
        {
            return _storage.LoadAllObservations();
        }

        public void DeleteObservation(int observationid)
        {
            _storage.DeleteObservation(observationid);
        }

        public ReportStorage LoadExistingReport(string fileName)
        {
            return _storage.OpenExistingReport(fileName);
        }

        public void StoreObservation(ref ObservationStorage observationStorage)
        {
            _storage.StoreObservation(ref observationStorage);
        }

        public bool SaveReport(ReportStorage reportToSave)
        {
            return _storage.StoreReport(reportToSave);
        }

        public void ExportCurrentDatasourcesToFile(string fileName, StorageView[] storageViews, DateTime lastUpdateTime)
        {
            _basedata.ExportCurrentDatasourcesToFile(fileName, storageViews, lastUpdateTime);
        }

        public void ImportBasicDataInQuickFiller(string fileToImport, string destinationDirectory)
        {
            _basedata.ImportBasicDataInQuickFiller(fileToImport, destinationDirectory);
        }
    }

    /// <summary>
    /// A named block of raw bytes, given as an array to ExportCurrentDatasourcesToFile.
    /// </summary>
    public class StorageView
    {
        public string Name { get; set; }
        public byte[] Data { get; set; }
    }
}

/*
 * Sets up the shared SynchronizingEngine to handle a single report. The virtual storage supplies
 * that report, and the server, person, report and observation services are each wrapped in
 * decorators that share one ProtocolService. Synchronize hands the report to the virtual storage,
 * runs the engine, and then replaces the caller's reference with the report the storage holds
 * afterwards.
 */
using LorreLor.DisconnectedSystem;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.Synchronization;
using LorreLor.DisconnectedSystem.Synchronization.Helper;
using LorreLor.DisconnectedSystem.Synchronization.Parts;
using LorreLor.DisconnectedSystem.Synchronization.Parts.ProtocolDecorators;
using LorreLor.QuickFillerSystem.Services.Storage;
using log4net;

namespace LorreLor.QuickFillerSystem.Services.Synchronization
{
    public class QuickfillerSynchronizationService
    {
        private readonly QuickFillerVirtualStorageService _virtualStorageService;
        private readonly SynchronizingEngine _synchronizeEngine;

        public QuickfillerSynchronizationService(IServerOperationService serverOperationService, ILog logger)
        {
            // All decorators built below share this one protocol instance.
            var protocol = new ProtocolService(logger);
            _virtualStorageService = new QuickFillerVirtualStorageService();

            // The crew, inspector, report and observation services all receive this decorated
            // server, not the raw one.
            var serverDecorated = new ServerOperationServiceProtocolDecorator(serverOperationService, protocol);
            // The same virtual storage instance serves as storage both here and for the engine.
            var personSynchronizationService = new PersonSynchronizationProtocolDecoratorService(new PersonSynchronizationService(
                    new QuickFillerCrewMemberSynchronizationService(serverDecorated),
                    new QuickFillerInspectorSynchronizationService(serverDecorated),
                    _virtualStorageService),
                protocol);
            var reportSynchronizationService = new ReportSynchronizationServiceProtocolDecorator(new QuickFillerReportSynchronizationService(serverDecorated), protocol);
            var observationSynchronizationService = new ObservationSynchronizationServiceProtocolDecorator(new QuickFillerObservationSynchronizationService(serverDecorated), protocol);

            _synchronizeEngine = new SynchronizingEngine(null, _virtualStorageService, serverDecorated, protocol, personSynchronizationService, reportSynchronizationService, observationSynchronizationService, null);
        }

        public string Synchronize(ref ReportStorage reportStorage, IUserHistoryController controller)
        {
            // This must come before the engine runs, because the storage's unsynchronized-report
            // and observation lookups read this report.
            _virtualStorageService.SetReportToSynchronize(reportStorage);

            string errorMessage = _synchronizeEngine.Synchronize(controller);

            // The caller's reference is replaced with the report held by the virtual storage after
            // the run.
            reportStorage = _virtualStorageService.GetReportWhichHasBeenSynchronized();

            return errorMessage;
        }
    }
}

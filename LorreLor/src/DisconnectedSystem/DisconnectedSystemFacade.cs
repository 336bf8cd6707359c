/*
 * Builds the offline storage and synchronization services once and then forwards each public call
 * to one of them. Init must run before any instance method, because every instance method reads
 * the static fields that only Init assigns. Those fields are shared by all facade instances, so a
 * second Init replaces the services for every caller. Reads, saves and deletes of reports,
 * observations, crew, inspectors and documents go to the virtual storage service. DataTable merges
 * go to the bridge system, and Synchronize hands control to the synchronizing engine, which owns
 * the wired report, observation, person and document services.
 */
using System.Data;
using LorreLor.DisconnectedSystem.FileSystem;
using LorreLor.DisconnectedSystem.Mapper;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.Synchronization;
using LorreLor.DisconnectedSystem.Synchronization.Helper;
using LorreLor.DisconnectedSystem.Synchronization.Parts;
using LorreLor.DisconnectedSystem.Synchronization.Parts.ProtocolDecorators;
using LorreLor.DisconnectedSystem.VirtualStorage;
using log4net;
using LorreLor.DisconnectedSystem.Entities.DocumentManagement;

namespace LorreLor.DisconnectedSystem
{
    public class DisconnectedSystemFacade
    {
        /// <summary>
        /// Folder and file names that Init passes into DisconnectedPathSettings; the inspection
        /// pair fills that class's report-file parameters.
        /// </summary>
        private const string InspectionStoragePath = "Inspections";
        private const string NameForInspectionFile = "inspection.xml";
        private const string NameForServerInspectionFile = "serverInspection.xml";

        private const string ObservationsStoragePath = "Observations";
        private const string NameForObservationFile = "observation.xml";
        private const string NameForServerObservationFile = "serverObservation.xml";

        private const string CrewStoragePath = "CrewMember";
        private const string NameForCrewMemberFile = "CrewMember.xml";

        private const string InspectorStoragePath = "Inspectors";
        private const string NameForInspectorFile = "Inspector.xml";

        private const string DocumentStoragePath = "Documents";
        private const string NameForDocumentFile = "document.xml";
        private const string NameForServerDocumentFile = "serverdocument.xml";

        /// <summary>
        /// Static state shared by every facade instance and assigned only in Init, so any member
        /// called before Init dereferences null.
        /// </summary>
        private static IVirtualStorageService _virtualStorageService;
        private static DisconnectedDirectoryHelper _directoryHelper;
        private static BridgeSystem _bridgeSystem;

        private static SynchronizingEngine _synchronizeEngine;
        private static ProtocolService _protocol;
        

        public static void Init(string storagePath, IServerOperationService serverOperationService, ILog logger)
        {
            // The protocol service is created first because every protocol decorator built below
            // receives this same instance.
            _protocol = new ProtocolService(logger);

            // All fourteen arguments are strings, so only their order ties each value to its
            // parameter; it matches the DisconnectedPathSettings constructor position by position.
            var pathSettings = new DisconnectedPathSettings(storagePath, InspectionStoragePath, ObservationsStoragePath, NameForObservationFile,
                NameForServerObservationFile, NameForInspectionFile, NameForServerInspectionFile, CrewStoragePath, NameForCrewMemberFile, InspectorStoragePath,
                NameForInspectorFile, DocumentStoragePath, NameForDocumentFile, NameForServerDocumentFile);

            // One directory helper is shared by storage, bridge, merge and synchronization
            // services, so all of them resolve the same paths.
            _directoryHelper = new DisconnectedDirectoryHelper(pathSettings);

            _virtualStorageService = new VirtualStorageService(_directoryHelper);
            _bridgeSystem = new BridgeSystem(_virtualStorageService, _directoryHelper);

            // Only this decorated server service is handed to the person, report, observation and
            // document services and to the engine; none of them receives the raw
            // serverOperationService.
            var serverService = new ServerOperationServiceProtocolDecorator(serverOperationService, _protocol);
           
            // Crew and inspector synchronization are composed into one person service that shares
            // the storage and server service, then wrapped with the protocol.
            var personSynchService =
                new PersonSynchronizationProtocolDecoratorService(
                    new PersonSynchronizationService(new CrewMemberSynchronizationService(_virtualStorageService, serverService),
                        new InspectorSynchronizationService(_virtualStorageService, serverService), _virtualStorageService), _protocol);


            // A single merge service instance is shared by report and observation synchronization
            // below.
            var obsMergeService =
                new ReportAndObservationMergeServiceProtocolDecorator(new ReportAndObservationMergeService(_directoryHelper), _protocol);

            var reportSynch =
                new ReportSynchronizationServiceProtocolDecorator(
                    new ReportSynchronizationService(_directoryHelper, _virtualStorageService, serverService,
                        obsMergeService), _protocol);

            var obsSynchProtocol = new ObservationSynchronizationServiceProtocolDecorator(
                new ObservationSynchronizationService(serverService, obsMergeService, _directoryHelper), _protocol);

            // Unlike the other synchronization services, the document service is passed to the
            // engine without a protocol decorator.
            _synchronizeEngine = new SynchronizingEngine(_directoryHelper, _virtualStorageService, serverService, _protocol,
                personSynchService, reportSynch, obsSynchProtocol, new DocumentSynchronizationService(serverService, _directoryHelper));
        }

        /// <summary>
        /// Returns whatever string the engine produces for this run.
        /// </summary>
        public string Synchronize(IUserHistoryController controller)
        {
            return _synchronizeEngine.Synchronize(controller);
        }

        public void DeleteObservation(int reportId, int observationid)
        {
            _virtualStorageService.DeleteObservation(reportId, observationid);
        }
        public void DeleteReport(ReportStorage reportStorage)
        {
            _virtualStorageService.DeleteReport(reportStorage);
        }

        public ReportStorage GetReportById(int reportId)
        {
            return _virtualStorageService.GetReportById(reportId);
        }

        public DocumentManagementObject GetDocumentById(int documentId)
        {
            return _virtualStorageService.GetDocumentById(documentId);
        }
        /// <summary>
        /// Both the local and the server version of the report go to storage, which decides the
        /// returned ids.
        /// </summary>
        public int[] SaveReport(ReportStorage reportToSave, ReportStorage reportFromServer)
        {
            return _virtualStorageService.SaveReport(reportToSave, reportFromServer);
        }

        public int[] SaveObservation(ObservationStorage observationToSave, ObservationStorage observationFromServer)
        {
            return _virtualStorageService.SaveObservation(observationToSave, observationFromServer);
        }

        public void DeleteAllLocallyStoredData()
        {
            _virtualStorageService.DeleteAllLocallyStoredData();
        }

        public ObservationStorage GetObservationById(int observationId, int reportId)
        {
            return _virtualStorageService.GetObservationById(observationId, reportId);
        }

        public int SaveInspector(InspectorStorage inspectorToSave)
        {
            return _virtualStorageService.SaveInspector(inspectorToSave);
        } 

        public int SaveCrewMember(CrewMemberStorage crewMemberToSave)
        {
            return _virtualStorageService.SaveCrewMember(crewMemberToSave);
        }

        /// <summary>
        /// The ref parameter lets the bridge replace the caller's table, so callers must read their
        /// variable again after the call.
        /// </summary>
        public void MergeObservations(ref DataTable observationsFromSource, int reportId)
        {
            _bridgeSystem.MergeObservations(ref observationsFromSource, reportId);
        }

        /// <summary>
        /// Overload without a report id, handed to the bridge's own overload.
        /// </summary>
        public void MergeObservations(ref DataTable observationsFromSource)
        {
            _bridgeSystem.MergeObservations(ref observationsFromSource);
        }

        public void MergeWithLocalReports(ref DataTable dataTable)
        {
            _bridgeSystem.MergeWithLocalReports(ref dataTable);

        }

        public void MergeCrewMembers(ref DataTable dataTable)
        {
            _bridgeSystem.MergeCrewMembers(ref dataTable);
        } 

        public void MergeInspectors(ref DataTable dataTable)
        {
            _bridgeSystem.MergeInspectors(ref dataTable);
        }

        public bool IsThisReportLocallyCreated(ReportStorage report)
        {
            return _virtualStorageService.IsThisReportLocallyCreated(report);
        }

        public bool IsThisDocumentLocallyCreated(DocumentManagementObject document)
        {
            return _virtualStorageService.IsThisDocumentLocallyCreated(document);
        }

        public bool IsThisDocumentNewlyCreated(DocumentManagementObject document)
        {
            return _virtualStorageService.IsThisDocumentNewlyCreated(document);
        }

        public bool IsThisObservationLocallyCreated(ObservationStorage observation)
        {
            return _virtualStorageService.IsThisObservationLocallyCreated(observation);
        }

        /// <summary>
        /// Changes the shared protocol instance, so it affects every decorator built in Init.
        /// </summary>
        public void ChangeProtocol(bool showMergeResults)
        {
            _protocol.ShowMergeResults(showMergeResults);
        }

        /// <summary>
        /// The server version is optional and is passed on as null when omitted.
        /// </summary>
        public void SaveDocument(DocumentManagementObject documentObjectFromClient, DocumentManagementObject documentObjectFromServer = null)
        {
            _virtualStorageService.SaveDocument(documentObjectFromClient, documentObjectFromServer);
        }

        public void MergeDocuments(ref DataTable dataTable)
        {
            _bridgeSystem.MergeDocuments(ref dataTable);
        }

        /// <summary>
        /// A document without an internal id is ignored; storage deletes by internal id only.
        /// </summary>
        public void DeleteDocument(DocumentManagementObject documentManagementObject)
        {
            var internalId = documentManagementObject.Internalid;
            if (!internalId.HasValue) return;
            _virtualStorageService.DeleteDocument(internalId.Value);
        }
    }
}

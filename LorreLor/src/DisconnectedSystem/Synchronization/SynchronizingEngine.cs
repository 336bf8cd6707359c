/*
 * Runs one full synchronization round between the local disconnected store and the server, and
 * returns the protocol text collected along the way. It first pulls server changes. It then
 * uploads each unsynchronized report with its crew member, inspector and observations, remapping
 * temporary local ids to the ids the server returns and deleting local copies once they are
 * settled. Documents are then uploaded in successor order, and finally the engine cleans up and
 * pulls the server state again. Each step goes through the services injected in the constructor.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using log4net;
using LorreLor.DisconnectedSystem.Entities.DocumentManagement;
using LorreLor.DisconnectedSystem.FileSystem;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.ServerResponses;
using LorreLor.DisconnectedSystem.Synchronization.Helper;
using LorreLor.DisconnectedSystem.Synchronization.Parts;
using LorreLor.DisconnectedSystem.Synchronization.Parts.ProtocolDecorators;
using LorreLor.DisconnectedSystem.VirtualStorage;

namespace LorreLor.DisconnectedSystem.Synchronization
{
    public class SynchronizingEngine
    {
        #region Attributes

        private readonly DisconnectedDirectoryHelper _directoryHelper;
        private readonly ILog _loggerService;
        private readonly IPersonSynchronizationService _memberService;
        private readonly IObservationSynchronizationService _observationSynchronizationService;
        private readonly ProtocolService _protocol;
        private readonly IReportSynchronizationService _reportSynchronizationService;
        private readonly IServerOperationService _serverOperationService;
        private readonly IVirtualStorageService _virtualStorageService;
        private IDocumentSynchronizationService _documentSynchronizationService;

        #endregion

        #region Constructor

        /// <summary>
        /// The three decorator parameters are stored in fields of their interface types, so the
        /// engine only calls interface members on them.
        /// </summary>
        public SynchronizingEngine(
            DisconnectedDirectoryHelper directoryHelper,
            IVirtualStorageService virtualStorageService,
            IServerOperationService serverOperationService,
            ProtocolService protocolService,
            PersonSynchronizationProtocolDecoratorService personSynchronizationService,
            ReportSynchronizationServiceProtocolDecorator reportSynchronizationService,
            ObservationSynchronizationServiceProtocolDecorator observationSynchronizationService,
            IDocumentSynchronizationService documentSynchronizationService)
        {
            _protocol = protocolService;
            _directoryHelper = directoryHelper;
            _virtualStorageService = virtualStorageService;
            _serverOperationService = serverOperationService;
            _documentSynchronizationService = documentSynchronizationService;
            _memberService = personSynchronizationService;
            _reportSynchronizationService = reportSynchronizationService;
            _observationSynchronizationService = observationSynchronizationService;
            _loggerService = protocolService.Logger;
        }

        #endregion

        #region Functions

        // ReSharper disable once CyclomaticComplexity
        // ReSharper disable once FunctionComplexityOverflow
        public string Synchronize(IUserHistoryController controller)
        {
            _loggerService.Info("Starting synchronization process...");
            // Clearing the protocol first means the string returned at any exit point covers only
            // this call.
            _protocol.Reset();

            // The table map is refreshed before the delta download, and both calls are repeated at
            // the end after uploading.
            _serverOperationService.DownloadAffectedTableMap();

            _loggerService.Info("Starting download of new data (delta changes)...");
            // If this download fails, nothing is uploaded and the protocol collected so far is
            // returned.
            var downloadIsSuccess = _serverOperationService.DownloadAllUpdatesForOfflineTables();

            if (!downloadIsSuccess)
            {
                return _protocol.GetProtocol();
            }

            _loggerService.Info("Loading all local unsynchronized reports");
            // Each returned report is processed on its own; a skipped or failed report does not
            // stop the loop.
            Collection<ReportStorage> unsyncReports = _virtualStorageService.GetAllUnsynchronizedReports(false);

            _loggerService.Info("Starting main synchronization");
            foreach (var thisReport in unsyncReports)
            {
                // The crew member and inspector must be synchronized before the report. If either
                // fails, the report is skipped for this round and is not deleted locally.
                _loggerService.Info("Starting main synchronization");

                // Have first to sync the crewMember
                if (!_memberService.SynchronizeCrewMemberForThisReport(thisReport))
                {
                    _loggerService.Error("Crew member could not be synchronized for report " + thisReport.ReportId);
                    continue;
                }

                // Have then to sync the inspector
                if (!_memberService.SynchronizeInspectorForThisReport(thisReport))
                {
                    _loggerService.Error("Inspector could not be synchronized for report " + thisReport.ReportId);
                    continue;
                }

                _loggerService.Info("Saving changes for unsynchronized report " + thisReport.ReportId +
                                    " (required because of partial synchronized crew/inspector data)");
                _virtualStorageService.SaveReport(thisReport);

                // Captured before upload, because the controller, documents and observations are
                // still keyed by this id even after thisReport receives a server id.
                var originalReportIdBeforeUpload = thisReport.ReportId;

                _loggerService.Info("Synchronizing main report data for " + thisReport.ReportId);
                // Now sync the report data
                ReportServerResponse thisReportSyncResult = _reportSynchronizationService.SynchronizeReport(thisReport);
                // A ServerId of 0 in a successful response is treated as no new id, so the
                // controller maps the original id onto itself.
                if (thisReportSyncResult.ServerReturnCode == ServerResponseCode.Success)
                {
                    // this reports data could be successfully synced with the server
                    // ids which are temporary are being sent back from the server with their permament ids.
                    // at this point within the offline database all links to this report have to be updated with the new reportIdOnServer;
                    // 1. documents
                    // 2. observations
                    controller.ChangeDisconnectedReportIdsToServerReportIdAfterSynchronization(
                        originalReportIdBeforeUpload,
                        thisReportSyncResult.ServerId != 0 ? thisReportSyncResult.ServerId : originalReportIdBeforeUpload);

                    _loggerService.Info("Report data for " + thisReport.ReportId +
                                        " successfully synchronized.");

                    // if it is a newly created inspection, the permament server id needs to be written back
                    // to the local database as every observation and document stored refers to an unsynchronized report id.
                    if (thisReportSyncResult.ServerId != 0)
                    {
                        thisReport.ServerReportId = thisReportSyncResult.ServerId;
                        thisReport.NewlyCreatedInspection = false;

                        // The report is saved again with its server id and NewlyCreatedInspection
                        // cleared. Documents stored under the temporary report id are then
                        // relinked to the server id.
                        _virtualStorageService.SaveReport(thisReport);
                        _virtualStorageService.ChangeReportIdInDocument(originalReportIdBeforeUpload,
                                                                        thisReportSyncResult.ServerId);
                    }

                    // sync all observations for this particular report
                    IEnumerable<ObservationStorage> observationsForThisReport =
                        _virtualStorageService.GetObservationsForThisReport(originalReportIdBeforeUpload);

                    _loggerService.Info("Synchronizing observations for report " + thisReport.ReportId);
                    // Observations are looked up by the original local report id, and each one is
                    // sent with the server report id from the response.
                    foreach (var thisObservation in observationsForThisReport)
                    {
                        var originalObservationId = thisObservation.ObservationId;
                        _loggerService.Info("Start synchronization for observation " + originalObservationId);
                        ServerResponseCode responsecode =
                            _observationSynchronizationService.SynchronizeObservation(thisObservation,
                                                                                      thisReportSyncResult.
                                                                                          ServerId);
                        // ObservationId is read after the call, so the documents are relinked from
                        // the original id to whatever id the observation object holds now.
                        if (responsecode == ServerResponseCode.Success)
                        {
                            // observation could be sent successfully.
                            // local available temporary observation id need to be exchanged with server generated id

                            _virtualStorageService.ChangeObservationIdInDocument(originalObservationId,
                                                                                 thisObservation.ObservationId);
                        }

                        if (responsecode == ServerResponseCode.Success ||
                            responsecode == ServerResponseCode.RelatedReportNotExisting ||
                            responsecode == ServerResponseCode.DeletedOrDeniedBySecuritySystem)
                        {
                            _loggerService.Info("Synchronization for observation " + originalObservationId +
                                                " completed.");

                            _loggerService.Info("Deleting local observation " + originalObservationId + "...");
                            // delete locally; any other failure keeps it for a retry
                            _virtualStorageService.DeleteObservation(originalReportIdBeforeUpload, originalObservationId);
                            _loggerService.Info("Local observation " + originalObservationId + " removed.");
                        }
                    }

                    _loggerService.Info("Checking if report " + originalReportIdBeforeUpload +
                                        " can be removed also...");
                    // now check if report can also deleted because maybe all observations are synced and deleted now
                    _reportSynchronizationService.DeleteReportIfAllObservationsAreSynchronized(
                        originalReportIdBeforeUpload);
                    _loggerService.Info("finished");
                }
                else
                {
                    _loggerService.Info("Synchronization of report " + originalReportIdBeforeUpload +
                                        " denied by server.");
                    // These two codes remove the local report. Any other failure only logs the
                    // response and leaves the report in place for the next round.
                    if (thisReportSyncResult.ServerReturnCode == ServerResponseCode.DeletedOrDeniedBySecuritySystem ||
                        thisReportSyncResult.ServerReturnCode == ServerResponseCode.RelatedReportNotExisting)
                    {
                        _loggerService.Info("Delete report " + originalReportIdBeforeUpload +
                                            " because delete action issued by server.");
                        // remove whole report
                        _virtualStorageService.DeleteReport(originalReportIdBeforeUpload);
                    }
                    else
                    {
                        _loggerService.Error("Synchronization of report " + originalReportIdBeforeUpload + " failed.");
                        _loggerService.Error(thisReportSyncResult);
                    }
                }
            }


            // Begin sync Documents:
            IOrderedEnumerable<DocumentManagementObject> allDocumentsToSynchronize =
                _virtualStorageService.GetAllUnsynchronizedDocuments().OrderByDescending(order => order.SuccessorId);

            // Descending order on the nullable SuccessorId puts documents without a successor
            // last. The full ordered sequence is passed along because SynchronizeDocument looks up
            // successors and referring documents in it.
            foreach (var documentManagementObject in allDocumentsToSynchronize)
            {
                SynchronizeDocument(documentManagementObject, allDocumentsToSynchronize);
            }

            // cleanup crewmember and inspector for which no reports where available
            _loggerService.Info("Deleting all synchronized crew members / inspectors ...");
            // Crew members and inspectors are cleaned up only after both the report loop and the
            // document loop, since both loops synchronize crew members.
            _memberService.DeleteLocalCrewMemberAndInspectorFilesIfAllReportsAreSynchronized();
            _loggerService.Info("Downloading server processed data after upload ...");
            // This second download pulls back what the server made of the uploads. Its success
            // flag is not checked, so the protocol is returned either way.
            _serverOperationService.DownloadAffectedTableMap();
            _serverOperationService.DownloadAllUpdatesForOfflineTables();
            return _protocol.GetProtocol();
        }

        /// <summary>
        /// Uploads one document. If its successor is newly created and among the pending documents,
        /// that successor is uploaded first, so this document's SuccessorId can be set to the
        /// Internalid the successor holds after its upload.
        /// </summary>
        private void SynchronizeDocument(DocumentManagementObject documentManagementObject,
                                         IEnumerable<DocumentManagementObject> allDocumentsToSynchronize)
        {
            _loggerService.Info("Start synchronization for document " + documentManagementObject.FileInfo.Titel);

            if (documentManagementObject.SuccessorId.HasValue)
            {
                DocumentManagementObject successorDocument =
                    allDocumentsToSynchronize.FirstOrDefault(find => find.Internalid == documentManagementObject.SuccessorId);

                // A successor that is not newly created, or not among the pending documents, is
                // left alone, and SuccessorId keeps its value.
                if (successorDocument != null && successorDocument.NewlyCreatedDocument)
                {
                    SynchronizeDocument(successorDocument, allDocumentsToSynchronize);
                    documentManagementObject.SuccessorId = successorDocument.Internalid;

                    var disconnectedService = new DisconnectedSystemFacade();
                    disconnectedService.SaveDocument(documentManagementObject);
                }
            }


            // Without a synchronized crew member the document is not sent and is not deleted
            // locally. Any successor work done above is kept.
            if (!_memberService.SynchronizeCrewMemberForThisDocument(documentManagementObject))
            {
                _loggerService.Error("Crew member could not be synchronized for document " +
                                     documentManagementObject.Internalid);
                return;
            }

            // Captured before upload, because the upload may change Internalid and the local copy
            // is deleted under the old id.
            var originalLocalDocumentInternalId = documentManagementObject.Internalid;

            ServerResponseCode result = _documentSynchronizationService.SynchronizeDocument(documentManagementObject);

            // Other pending documents that still point at the old id are repointed to the id this
            // document now holds and then saved. Their later uploads then carry the new link.
            var referingDocuments = allDocumentsToSynchronize.Where(find => find.SuccessorId == originalLocalDocumentInternalId).ToList();
            if (referingDocuments.Any())
            {
                foreach (var referingDocument in referingDocuments)
                {
                    referingDocument.SuccessorId = documentManagementObject.Internalid;

                    var disconnectedService = new DisconnectedSystemFacade();
                    disconnectedService.SaveDocument(referingDocument);
                }
            }

            // Only a successful upload with a known original id removes the local copy; otherwise
            // the document remains for a later round.
            if (result == ServerResponseCode.Success && originalLocalDocumentInternalId != null)
            {
                _virtualStorageService.DeleteDocument(originalLocalDocumentInternalId.Value);
            }
            else
            {
                _loggerService.Error("document could not be synchronized " + documentManagementObject.Internalid);
            }
            // This completion message is logged even when the upload failed.
            _loggerService.Info("Synchronization for document " + documentManagementObject.FileInfo.Titel +
                                " completed.");
        }
        #endregion
    }

}

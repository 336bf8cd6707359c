/*
 * Keeps reports, observations, crew members, inspectors and documents as serialized files, each in
 * its own per-id directory under paths supplied by the one injected directory helper. Save methods
 * give the item a local id when its id is zero or null, create the directory and write the
 * serialized object. For a modified server item they also keep a server snapshot beside it,
 * written only once. Delete methods remove that snapshot, the local file and then the directory.
 * The listing methods walk the storage directories and deserialize each file; when deserialization
 * throws InvalidOperationException they show a message box and skip that item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using LorreLor.DisconnectedSystem.Entities.DocumentManagement;
using LorreLor.DisconnectedSystem.FileSystem;
using LorreLor.DisconnectedSystem.Helper;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.Queries;

namespace LorreLor.DisconnectedSystem.VirtualStorage
{
    public class VirtualStorageService : IVirtualStorageService
    {
        #region Property and field definitions

        /// <summary>
        /// Fills the observation and deficiency counters on loaded reports, and works on the same
        /// directory helper as this service.
        /// </summary>
        private readonly DisconnectedCalculationHelper _calculationHelper;
        private readonly DisconnectedDirectoryHelper _directoryHelper;
        private readonly IoHelper                      _fileHelper;
        /// <summary>
        /// Hands out the next free id for a storage path; crew members, inspectors, observations
        /// and documents get their ids here, while reports use GetNextFreeReportNumber instead.
        /// </summary>
        private readonly DisconnectedPrimaryKeyManagementSystem _primaryKeyHelper;
        #endregion

        #region constructor

        /// <summary>
        /// Only the directory helper is injected; the other helpers are created here, and the
        /// calculation helper receives the same directory helper instance.
        /// </summary>
        public VirtualStorageService(DisconnectedDirectoryHelper directoryHelper)
        {
            _fileHelper = new IoHelper();
            _directoryHelper = directoryHelper;
            _calculationHelper = new DisconnectedCalculationHelper(_directoryHelper);
            _primaryKeyHelper = new DisconnectedPrimaryKeyManagementSystem();
        }

        #endregion

        #region IVirtualStorageService Members

        /// <summary>
        /// Finds the lowest unused report number from 10000000 upward by comparing it with the
        /// names of the top-level inspection directories. With directories 10000000 and 10000001,
        /// the first scan hits 10000000, the second hits 10000001 and the third finds no match, so
        /// it returns 10000002. With no directories it returns 10000000.
        /// </summary>
        private int GetNextFreeReportNumber()
        {
            var possibleDirectories = _fileHelper.GetDirectoryInformations(_directoryHelper.GetFullInspectionStoragePath(), "*",SearchOption.TopDirectoryOnly);
            var isThisNumberOccupied = false;
            var futureNumber = 10000000;
            do
            {
                foreach (var directory in possibleDirectories)
                {
                    // The flag is cleared for every directory, so it is still true after the
                    // foreach only when the scan stopped at a hit; the do-while then rescans from
                    // the start with the incremented number.
                    isThisNumberOccupied = false;
                    // Every directory name under the inspection path is parsed as an integer
                    // report number.
                    if (int.Parse(directory.Name) == futureNumber)
                    {
                        isThisNumberOccupied = true;
                        futureNumber++;
                        break;
                    }
                }
            } while (isThisNumberOccupied);
            return futureNumber;
        }

        public void DeleteAllSynchronizedLocalCrewmembers()
        {
            // Only crew members already saved to the server are removed, and ToList fixes the set
            // before any file is deleted.
            foreach (var crewMemberStorage in GetAllLocallyStoredCrewMembers().Where(find => find.SavedToServer).ToList())
            {
                var fileNameOfCrewmember = _directoryHelper.GetFullCrewMemberFileName(crewMemberStorage.CrewMemberId);
                var crewMemberFileDirectory = _directoryHelper.GetCrewMemberLocationDirectoryForThisCrewMemberId(crewMemberStorage.CrewMemberId);
                _fileHelper.DeleteFile(fileNameOfCrewmember);
                // The file goes first, then its now-emptied directory.
                _fileHelper.DeleteDirectory(crewMemberFileDirectory);
            }
        }

        public void DeleteAllSynchronizedLocalInspectors()
        {
            // Same as for crew members: only those with SavedToServer set, with the set fixed by
            // ToList before deleting.
            foreach (var inspectorStorage in GetAllLocallyStoredInspectors().Where(find=> find.SavedToServer).ToList())
            {
                var fileNameOfInspector = _directoryHelper.GetFullInspectorFileName(inspectorStorage.InspectorId);
                var inspectorFileDirectory = _directoryHelper.GetInspectorLocationDirectoryForThisInspectorId(inspectorStorage.InspectorId);
                _fileHelper.DeleteFile(fileNameOfInspector);
                _fileHelper.DeleteDirectory(inspectorFileDirectory);
            }
        }

        public void DeleteObservation(int reportId, int observationId)
        {
            // Order is the server snapshot, then the local observation file, then its directory.
            DeleteServerObservation(reportId, observationId);
            var completeDirectoryName = _directoryHelper.GetFullObservationStoragePath(reportId, observationId);
            var completeFileName = _directoryHelper.GetFullObservationFileName(reportId, observationId);
            _fileHelper.DeleteFile(completeFileName);
            _fileHelper.DeleteDirectory(completeDirectoryName);
        }

        private void DeleteServerObservation(int reportId,int observationId)
        {
            var fileNameOfServerObservation = _directoryHelper.GetFullServerObservationFileName(reportId, observationId);
            _fileHelper.DeleteFile(fileNameOfServerObservation);
        }

        public void DeleteAllLocallyStoredData()
        {
            // Removes the whole storage root in one call, which takes every stored kind of item
            // with it.
            _fileHelper.DeleteDirectory(_directoryHelper.GetRootStoragePath()); 
        }

        public ObservationStorage GetObservationById(int observationId, int reportId)
        {
            ObservationStorage observationStorage;
            var observationFileName = _directoryHelper.GetFullObservationFileName(reportId, observationId);
            // Returns null when no local file exists, and also when the file cannot be
            // deserialized, after the message box.
            if (!_fileHelper.IsFileExisting(observationFileName)) return null;
            try
            {
                observationStorage = SerializationHelper.Deserialize(new ObservationStorage(), observationFileName);
            }
            catch (System.InvalidOperationException)
            {
                MessageBox.Show("Disconnected Observation could not be read from storage, ignoring.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                observationStorage = null;
            }

            return observationStorage;
        }

        public int[] SaveReport(ReportStorage report, ReportStorage reportFromServer)
        {
            //when is the report only a reminder
            if (report.IsOnlyAReminderOfAModifiedObservation) return new int[2];

            // An id of 0 means the report was never stored locally; the assigned number is written
            // back into the caller's object.
            if (report.ReportId == 0)
            {
                report.ReportId = GetNextFreeReportNumber();
            }

            var locationDirectory = _directoryHelper.GetReportLocationDirectoryForThisReportId(report.ReportId);
            _fileHelper.CreateDirectory(locationDirectory);
            // Overwrites any earlier local version of this report.
            File.WriteAllText(_directoryHelper.GetFullReportFileName(report.ReportId), SerializationHelper.Serialize(report));

            // A snapshot is kept only for reports that came from the server, and only when the
            // caller supplies the server version.
            if (!report.NewlyCreatedInspection && reportFromServer != null)
            {
                var fileNameOfServerReport = _directoryHelper.GetFullServerReportFileName(report.ReportId);
                // The snapshot is written once, so later saves keep the server state from before
                // the first local change.
                if (!File.Exists(fileNameOfServerReport))
                {
                    File.WriteAllText(fileNameOfServerReport, SerializationHelper.Serialize(reportFromServer));
                }
            }

            // The second element is always 0 here; the reminder case returns both elements as 0
            // and writes nothing.
            return new[] { report.ReportId, 0 };
        }

        /// <summary>
        /// With doNotCalculate set, the reports are returned without their counters filled in.
        /// </summary>
        public Collection<ReportStorage> GetAllUnsynchronizedReports(bool doNotCalculate = false)
        {
            var reportStorages = new List<ReportStorage>();
            foreach (var directoryInformation in _directoryHelper.GetAllLocallyStoredReportDirectories())
            {
                try
                {
                    ReportStorage reportStorage;
                    // A report directory can exist without a report file. It then yields a
                    // placeholder with only the id, flagged as a reminder so SaveReport writes
                    // nothing for it.
                    if (directoryInformation.ReportFileExisting)
                    {
                        reportStorage = _directoryHelper.LoadReport(directoryInformation);
                    }
                    else
                    {
                        reportStorage = new ReportStorage
                            {
                                IsOnlyAReminderOfAModifiedObservation = true,
                                ReportId = directoryInformation.ReportId
                            };
                    }
                    // A null from LoadReport skips the counter step but is still added to the
                    // result.
                    if (reportStorage != null && !doNotCalculate)
                    {
                        // Passed by ref, so the helper may replace the object in place.
                        _calculationHelper.FillOutObservationAndDeficiencyCounters(ref reportStorage);
                    }
                    reportStorages.Add(reportStorage);
                }
                catch (System.InvalidOperationException)
                {
                    // Only this directory is dropped; the loop goes on with the remaining reports.
                    MessageBox.Show("Disconnected Inspection could not be read from storage, ignoring.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            return new Collection<ReportStorage>(reportStorages);
        }

        public Collection<CrewMemberStorage> GetAllLocallyStoredCrewMembers()
        {
            // Only direct subdirectories of the crew member storage path are scanned, one per crew
            // member id.
            var allDirectories = _fileHelper.GetDirectoryInformations(_directoryHelper.GetFullCrewMemberStoragePath(), "*", SearchOption.TopDirectoryOnly);
            var crewMemberStorages = new List<CrewMemberStorage>();
            foreach (var directory in allDirectories)
            {
                try
                {
                    var crewMemberFileName = Path.Combine(directory.FullName, _directoryHelper.NameForCrewMemberFile);
                    // A directory with no crew member file is skipped silently, unlike an
                    // unreadable file, which triggers the message box.
                    if (!File.Exists(crewMemberFileName)) continue;
                    var crewMemberFromFilestorage = SerializationHelper.Deserialize(new CrewMemberStorage(), crewMemberFileName);
                    crewMemberStorages.Add(crewMemberFromFilestorage);
                }
                catch (System.InvalidOperationException)
                {
                    MessageBox.Show("Disconnected CrewMember could not be read from storage, ignoring.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            return new Collection<CrewMemberStorage>(crewMemberStorages);
        }

        public Collection<InspectorStorage> GetAllLocallyStoredInspectors()
        {
            // Scans the inspector storage path the same way the crew member method does.
            var allDirectories = _fileHelper.GetDirectoryInformations(_directoryHelper.GetFullInspectorStoragePath(), "*", SearchOption.TopDirectoryOnly);
            var inspectorStorages = new List<InspectorStorage>();
            foreach (var directory in allDirectories)
            {
                try
                {
                    var inspectorFileName = Path.Combine(directory.FullName, _directoryHelper.NameForInspectorFile);
                    // A directory with no inspector file is skipped without a message.
                    if (!File.Exists(inspectorFileName)) continue;
                    var inspector = SerializationHelper.Deserialize(new InspectorStorage(), inspectorFileName);
                    inspectorStorages.Add(inspector);
                }
                catch (System.InvalidOperationException)
                {
                    MessageBox.Show("Disconnected CrewMember could not be read from storage, ignoring.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            return new Collection<InspectorStorage>(inspectorStorages);
        }

        public ReportStorage GetReportById(int reportId)
        {
            // Loading, including what happens when the report is absent, is left to the directory
            // helper.
            return _directoryHelper.LoadReport(reportId);
        }

        public int SaveCrewMember(CrewMemberStorage crewMemberToSave)
        {
            // An id of 0 means new; the id comes from the primary key helper for the crew member
            // storage path and is returned so the caller learns it.
            if (crewMemberToSave.CrewMemberId == 0)
            {
                crewMemberToSave.CrewMemberId = _primaryKeyHelper.GetNextFreeIdForThisPath(_directoryHelper.GetFullCrewMemberStoragePath());
            }
            
            var locationDirectory = _directoryHelper.GetCrewMemberLocationDirectoryForThisCrewMemberId(crewMemberToSave.CrewMemberId);
            var fileName = _directoryHelper.GetFullCrewMemberFileName(crewMemberToSave.CrewMemberId);
            _fileHelper.CreateDirectory(locationDirectory);
            File.WriteAllText(fileName, SerializationHelper.Serialize(crewMemberToSave));
            return crewMemberToSave.CrewMemberId;
        }

        public int SaveInspector(InspectorStorage inspectorToSave)
        {
            if (inspectorToSave.InspectorId == 0)
            {
                // Same id rule as for crew members, drawn against the inspector storage path.
                inspectorToSave.InspectorId = _primaryKeyHelper.GetNextFreeIdForThisPath(_directoryHelper.GetFullInspectorStoragePath());
            }
            
            var locationDirectory = _directoryHelper.GetInspectorLocationDirectoryForThisInspectorId(inspectorToSave.InspectorId);
            var fileName = _directoryHelper.GetFullInspectorFileName(inspectorToSave.InspectorId);
            _fileHelper.CreateDirectory(locationDirectory);
            File.WriteAllText(fileName, SerializationHelper.Serialize(inspectorToSave));
            return inspectorToSave.InspectorId;
        }

        public int[] SaveObservation(ObservationStorage observationToSave, ObservationStorage observationToBeModified)
        {
            // NewlyCreatedObservation is set only here. An observation arriving with an existing
            // id keeps whatever flag the caller gave it, which decides whether a server snapshot
            // is written below.
            if (observationToSave.ObservationId == 0)
            {
                observationToSave.NewlyCreatedObservation = true;
                // The id is drawn against the inspection storage path together with the
                // observation sub-path name, rather than a single path as for crew members and
                // inspectors.
                observationToSave.ObservationId = _primaryKeyHelper.GetNextFreeIdForThisPath(_directoryHelper.GetFullInspectionStoragePath(), _directoryHelper.ObservationStoragePath);
            }

            var completeDirectoryName = _directoryHelper.GetFullObservationStoragePath(observationToSave.ReportId, observationToSave.ObservationId);
            _fileHelper.CreateDirectory(completeDirectoryName);
            File.WriteAllText(_directoryHelper.GetFullObservationFileName(observationToSave.ReportId, observationToSave.ObservationId), SerializationHelper.Serialize(observationToSave));
            // Same once-only server snapshot rule as SaveReport, here using the observation as it
            // was before modification.
            if (!observationToSave.NewlyCreatedObservation && observationToBeModified != null)
            {
                var fileNameOfServerObservation = _directoryHelper.GetFullServerObservationFileName(observationToSave.ReportId, observationToSave.ObservationId);
                if (!File.Exists(fileNameOfServerObservation))
                {
                    File.WriteAllText(fileNameOfServerObservation, SerializationHelper.Serialize(observationToBeModified));
                }
            }
            // The second element is always 0.
            return new[] { observationToSave.ObservationId, 0 };
        }

        public void DeleteReport(ReportStorage reportStorage)
        {
            DeleteReport(reportStorage.ReportId);
        }

        public void DeleteReport(int reportId)
        {
            // Order is the server snapshot, the report file, the observation directory and finally
            // the report directory.
            DeleteServerReport(reportId);
            var completeDirectoryName = _directoryHelper.GetReportLocationDirectoryForThisReportId(reportId);
            var completeDirectoryObservationName = _directoryHelper.GetObservationLocationDirectoryForThisReportId(reportId);
            var completeFileName = _directoryHelper.GetFullReportFileName(reportId);
            _fileHelper.DeleteFile(completeFileName);
            _fileHelper.DeleteDirectory(completeDirectoryObservationName);
            _fileHelper.DeleteDirectory(completeDirectoryName);
        }

        private void DeleteServerReport(int reportId)
        {
            var fileNameOfServerReport = _directoryHelper.GetFullServerReportFileName(reportId);
            _fileHelper.DeleteFile(fileNameOfServerReport);
        }

        public void DeleteObservation(ReportStorage report, ObservationStorage currentObservation)
        {
            DeleteObservation(report.ReportId, currentObservation.ObservationId);
        }

        public bool IsThisReportLocallyCreated(ReportStorage report)
        {
            //report is known as newly created
            if (report.NewlyCreatedInspection) return true;
            //or its filesystem version says so
            var reportFromFilestorage = GetReportById(report.ReportId);
            // Besides the passed flag, a stored copy flagged as newly created also counts, since
            // the caller's object may not carry the flag.
            if (reportFromFilestorage != null && reportFromFilestorage.NewlyCreatedInspection) return true;
            return false;
        }

        public bool IsThisObservationLocallyCreated(ObservationStorage observation)
        {
            // Unlike the report check, the passed object's own flag is ignored; only a stored copy
            // marked as newly created counts.
            var observationFromFilestorage = GetObservationById(observation.ObservationId, observation.ReportId);
            if (observationFromFilestorage != null && observationFromFilestorage.NewlyCreatedObservation) return true;
            return false;
        }

        public IEnumerable<ObservationStorage> GetObservationsForThisReport(int reportId)
        {
            // The query reads this report's observations through the directory helper.
            var observationQuery = new DisconnectedObservationQuery(_directoryHelper) { ReportId = reportId };
            return observationQuery.Execute();
        }

        public void SaveDocument(DocumentManagementObject documentObjectToSave, DocumentManagementObject documentObjectFromServer)
        {
            // A null id marks a document never stored locally; it is flagged as new and given the
            // next free id for the document storage path.
            if (documentObjectToSave.Internalid == null)
            {
                documentObjectToSave.NewlyCreatedDocument = true;
                //calculate the next free document number
                documentObjectToSave.Internalid = _primaryKeyHelper.GetNextFreeIdForThisPath(_directoryHelper.GetFullDocumentStoragePath());
            }
            else
            {
                // For an existing id, SourceFile and NewlyCreatedDocument are taken from the
                // stored copy when one exists, overriding the caller's values. This keeps them
                // intact on re-saves such as the id rewrites below.
                var documentFromFileStorage = GetDocumentById(documentObjectToSave.Internalid.Value);
                if (documentFromFileStorage != null)
                {
                    documentObjectToSave.SourceFile = documentFromFileStorage.SourceFile;
                    documentObjectToSave.NewlyCreatedDocument = documentFromFileStorage.NewlyCreatedDocument;
                }
            }

            var locationDirectory = _directoryHelper.GetDocumentLocationDirectoryForThisDocumentId(documentObjectToSave.Internalid.Value);
            _fileHelper.CreateDirectory(locationDirectory);
            File.WriteAllText(_directoryHelper.GetFullDocumentFileName(documentObjectToSave.Internalid.Value), SerializationHelper.Serialize(documentObjectToSave));

            if (!documentObjectToSave.NewlyCreatedDocument && documentObjectFromServer != null) //when is the document modified
            {
                var fileNameOfServerDocument = _directoryHelper.GetFullServerDocumentFileName(documentObjectToSave.Internalid.Value);
                // Written only once, so the first server version stays the reference for later
                // modifications.
                if (!File.Exists(fileNameOfServerDocument))
                {
                    File.WriteAllText(fileNameOfServerDocument, SerializationHelper.Serialize(documentObjectFromServer));
                }
            }
        }

        public IEnumerable<DocumentManagementObject> GetAllUnsynchronizedDocuments()
        {
            // Each top-level directory under the document storage path holds at most one document
            // file.
            var allDirectories = _fileHelper.GetDirectoryInformations(_directoryHelper.GetFullDocumentStoragePath(), "*", SearchOption.TopDirectoryOnly);
            var documentStorages = new List<DocumentManagementObject>();
            foreach (var directory in allDirectories)
            {
                try
                {
                    var documentFileName = Path.Combine(directory.FullName, _directoryHelper.NameForDocumentFile);
                    // Directories without a document file are skipped without a message.
                    if (!File.Exists(documentFileName)) continue;
                    var documentFromFilestorage = SerializationHelper.Deserialize(new DocumentManagementObject(), documentFileName);
                    documentStorages.Add(documentFromFilestorage);
                }
                catch (System.InvalidOperationException)
                {
                    MessageBox.Show("Disconnected document could not be read from storage, ignoring.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            // The result is fully built before it is returned, so callers can rewrite the files
            // while enumerating it.
            return new Collection<DocumentManagementObject>(documentStorages);
        }

        public void ChangeReportIdInDocument(int localReportId, int serverReportId)
        {
            // Table holds the report id as text. For localReportId 10000002, documents with Table
            // "10000002" are moved to the server id.
            foreach (var documentManagementObject in GetAllUnsynchronizedDocuments().Where(find => find.Table == localReportId.ToString()))
            {
                documentManagementObject.Table = serverReportId.ToString();
                // Passing null means no server snapshot is written, and SaveDocument keeps the
                // stored creation flag and source file.
                SaveDocument(documentManagementObject, null);
            }
        }

        public void ChangeObservationIdInDocument(int localObservationId, int serverObservationId)
        {
            // Index holds the observation id as text and is matched the same way as Table above.
            foreach (var documentManagementObject in GetAllUnsynchronizedDocuments().Where(find => find.Index == localObservationId.ToString()))
            {
                documentManagementObject.Index = serverObservationId.ToString();
                // Re-saved with no server copy, as in the report id case.
                SaveDocument(documentManagementObject, null);
            }
        }

        public void DeleteDocument(int internalid)
        {
            var documentFileName = _directoryHelper.GetFullDocumentFileName(internalid);
            _fileHelper.DeleteFile(documentFileName);
            // The document's directory is derived from its file name and removed after the file.
            _fileHelper.DeleteDirectory(Path.GetDirectoryName(documentFileName));

        }

        public DocumentManagementObject GetDocumentById(int documentId)
        {
            return _directoryHelper.LoadDocument(documentId);
        }

        /// <summary>
        /// Any stored copy counts, whatever its flag says; this is broader than
        /// IsThisDocumentNewlyCreated, which requires the stored flag.
        /// </summary>
        public bool IsThisDocumentLocallyCreated(DocumentManagementObject document)
        {
            if (document.NewlyCreatedDocument) return true;
            // A document without an id has never been saved locally, so it counts as local.
            if (!document.Internalid.HasValue) return true;
            var documentFromFilestorage = GetDocumentById(document.Internalid.Value);
            if (documentFromFilestorage != null) return true;
            return false;
        }

        public bool IsThisDocumentNewlyCreated(DocumentManagementObject document)
        {
            if (document.NewlyCreatedDocument) return true;
            if (!document.Internalid.HasValue) return true;
            var documentFromFilestorage = GetDocumentById(document.Internalid.Value);
            // Here the stored copy counts only when it is itself marked as newly created.
            if (documentFromFilestorage != null && documentFromFilestorage.NewlyCreatedDocument) return true;
            return false;
        }

        #endregion
    }
}

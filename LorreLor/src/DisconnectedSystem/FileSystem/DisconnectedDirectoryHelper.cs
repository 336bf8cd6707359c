/*
 * Maps the disconnected store's settings onto concrete folder and file paths for reports,
 * observations, crew members, inspectors and documents, and reads report and document files back
 * through SerializationHelper. DisconnectedDirectoryHelper copies every setting once in its
 * constructor, and each path method then builds on StorageRootPath with Path.Combine. Report paths
 * take the shape root/InspectionStoragePath/reportId, and observations nest below that under
 * ObservationStoragePath/observationId. Loading a report goes from an id to a directory, then to a
 * VirtualReportDirectoryInformation describing it, then to deserialization of the report file.
 * IoHelper wraps directory listing and deletion with existence checks and short retry loops.
 */
using LorreLor.DisconnectedSystem.Entities.DocumentManagement;
using LorreLor.DisconnectedSystem.Helper;
using LorreLor.DisconnectedSystem.Model;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;


namespace LorreLor.DisconnectedSystem.FileSystem
{
    public class DisconnectedDirectoryHelper
    {
        private readonly IoHelper _fileHelper;

        /// <summary>
        /// Each setting is read once here, so assigning a new value to a property of the settings
        /// object afterwards does not change the paths this instance builds.
        /// </summary>
        public DisconnectedDirectoryHelper(DisconnectedPathSettings disconnectedPathSettings)
        {
            _fileHelper = new IoHelper();

            StorageRootPath = disconnectedPathSettings.StorageRootPath;
            InspectionStoragePath = disconnectedPathSettings.InspectionStoragePath;
            ObservationStoragePath = disconnectedPathSettings.ObservationStoragePath;
            NameForObservationFile = disconnectedPathSettings.NameForObservationFile;
            NameForServerObservationFile = disconnectedPathSettings.NameForServerObservationFile;
            NameForReportFile = disconnectedPathSettings.NameForReportFile;
            NameForServerReportFile = disconnectedPathSettings.NameForServerReportFile;
            CrewMemberStoragePath = disconnectedPathSettings.CrewMemberStoragePath;
            NameForCrewMemberFile = disconnectedPathSettings.NameForCrewMemberFile;
            InspectorStoragePath = disconnectedPathSettings.InspectorStoragePath;
            NameForInspectorFile = disconnectedPathSettings.NameForInspectorFile;
            DocumentStoragePath = disconnectedPathSettings.DocumentStoragePath;
            NameForDocumentFile = disconnectedPathSettings.NameForDocumentFile;
            NameForServerDocumentFile = disconnectedPathSettings.NameForServerDocumentFile;
        }

        /// <summary>
        /// Unlike most of the settings, this property and the last five have setters, so a caller
        /// can redirect those paths after construction; every method reads the current value on
        /// each call.
        /// </summary>
        public string NameForServerObservationFile { get; set; }
        public string StorageRootPath { get; }
        public string InspectionStoragePath { get; }
        public string ObservationStoragePath { get; }
        public string NameForObservationFile { get; }
        public string NameForReportFile { get; }
        public string NameForServerReportFile { get; }
        public string CrewMemberStoragePath { get; }
        public string NameForCrewMemberFile { get; }
        public string InspectorStoragePath { get; set; }
        public string DocumentStoragePath { get; set; }
        public string NameForDocumentFile { get; set; }
        public string NameForServerDocumentFile { get; set; }
        public string NameForInspectorFile { get; set; }

        /// <summary>
        /// Example with root C:\Store, InspectionStoragePath Inspections and ObservationStoragePath
        /// Observations: report 42 gives C:\Store\Inspections\42\Observations.
        /// </summary>
        public string GetObservationLocationDirectoryForThisReportId(int reportId)
        {
            return Path.Combine(GetReportLocationDirectoryForThisReportId(reportId), ObservationStoragePath);
        }

        /// <summary>
        /// Path.Combine drops the earlier parts when a later one is rooted, so an absolute
        /// InspectionStoragePath is used as is and StorageRootPath is ignored; the same holds for
        /// every combined setting in this class.
        /// </summary>
        public string GetFullInspectionStoragePath()
        {
            return Path.Combine(StorageRootPath, InspectionStoragePath);
        }


        #region Report

        /// <summary>
        /// Builds the same path as GetInspectionStoragePathForThisReportId further down; with the
        /// example settings, report 42 gives C:\Store\Inspections\42.
        /// </summary>
        public string GetReportLocationDirectoryForThisReportId(int reportId)
        {
            return Path.Combine(Path.Combine(StorageRootPath, InspectionStoragePath), reportId.ToString());
        }

        /// <summary>
        /// Document folders sit directly under root/DocumentStoragePath, keyed by documentId;
        /// GetFullDocumentFileName and GetFullServerDocumentFileName append their file names to
        /// this same folder.
        /// </summary>
        public string GetDocumentLocationDirectoryForThisDocumentId(int documentId)
        {
            return Path.Combine(Path.Combine(StorageRootPath, DocumentStoragePath), documentId.ToString());
        }

        public string GetFullReportFileName(int reportId)
        {
            return Path.Combine(GetReportLocationDirectoryForThisReportId(reportId), NameForReportFile);
        }

        /// <summary>
        /// The local and server copies of a report live side by side in the report folder and are
        /// told apart only by NameForReportFile versus NameForServerReportFile.
        /// </summary>
        public string GetFullServerReportFileName(int reportId)
        {
            return Path.Combine(GetReportLocationDirectoryForThisReportId(reportId), NameForServerReportFile);
        }

        /// <summary>
        /// Each observation gets its own folder, for example report 42 and observation 7 give
        /// C:\Store\Inspections\42\Observations\7, which holds both the local and the server
        /// observation files.
        /// </summary>
        public string GetFullObservationStoragePath(int reportId, int observationId)
        {
            return Path.Combine(GetObservationLocationDirectoryForThisReportId(reportId), observationId.ToString());
        }

        public string GetFullObservationFileName(int reportId, int observationId)
        {
            return Path.Combine(GetFullObservationStoragePath(reportId, observationId), NameForObservationFile);
        }

        public string GetFullServerObservationFileName(int reportId, int observationId)
        {
            return Path.Combine(GetFullObservationStoragePath(reportId, observationId), NameForServerObservationFile);
        }
        #endregion Report

        #region CrewMember

        public string GetFullCrewMemberStoragePath()
        {
            return Path.Combine(StorageRootPath, CrewMemberStoragePath);
        }

        public string GetFullCrewMemberFileName(int crewMemberId)
        {
            return Path.Combine(GetCrewMemberLocationDirectoryForThisCrewMemberId(crewMemberId), NameForCrewMemberFile);
        }

        /// <summary>
        /// Same layout as reports: root/CrewMemberStoragePath/crewMemberId, with the crew member
        /// file placed inside that folder.
        /// </summary>
        public string GetCrewMemberLocationDirectoryForThisCrewMemberId(int crewMemberId)
        {
            return Path.Combine(Path.Combine(StorageRootPath, CrewMemberStoragePath), crewMemberId.ToString());
        }
        #endregion CrewMember

        #region Inspector

        public string GetFullInspectorStoragePath()
        {
            return Path.Combine(StorageRootPath, InspectorStoragePath);
        }

        /// <summary>
        /// Same layout again: root/InspectorStoragePath/inspectorId, the folder that
        /// GetFullInspectorFileName appends NameForInspectorFile to.
        /// </summary>
        public string GetInspectorLocationDirectoryForThisInspectorId(int inspectorId)
        {
            return Path.Combine(Path.Combine(StorageRootPath, InspectorStoragePath), inspectorId.ToString());
        }

        public string GetFullInspectorFileName(int inspectorId)
        {
            return Path.Combine(GetInspectorLocationDirectoryForThisInspectorId(inspectorId), NameForInspectorFile);
        }

        #endregion Inspector

        /// <summary>
        /// Returns the stored value unchanged, without combining or normalising it.
        /// </summary>
        public string GetRootStoragePath()
        {
            return StorageRootPath;
        }

        /// <summary>
        /// Lists only the immediate subfolders of the inspection storage folder and describes each
        /// one; if that folder does not exist, IoHelper returns an empty collection, so the result
        /// is an empty array rather than an exception.
        /// </summary>
        public VirtualReportDirectoryInformation[] GetAllLocallyStoredReportDirectories()
        {

            Collection<DirectoryInfo> directories = _fileHelper.GetDirectoryInformations(GetFullInspectionStoragePath(), "*", SearchOption.TopDirectoryOnly);
            var reportDirectories = new List<VirtualReportDirectoryInformation>();

            foreach (DirectoryInfo reportDirectory in directories)
            {
                VirtualReportDirectoryInformation report = CreateReportInfoForThisDirectory(reportDirectory);
                reportDirectories.Add(report);
            }

            return reportDirectories.ToArray();
        }

        /// <summary>
        /// Returns null when the folder name is not an integer. Otherwise it fills in the id, the
        /// folder and the expected report file path, then checks on disk whether that file is
        /// present; the flag is a snapshot taken at that moment.
        /// </summary>
        private VirtualReportDirectoryInformation CreateReportInfoForThisDirectory(DirectoryInfo reportDirectory)
        {
            int? reportId = ExtractReportId(reportDirectory.Name);
            if (reportId == null)
            {
                return null;
            }

            var report = new VirtualReportDirectoryInformation
            {
                ReportId = reportId.Value,
                FullReportDirectoryName = reportDirectory.FullName,
                FullReportFileName = Path.Combine(reportDirectory.FullName, NameForReportFile)
            };
            report.ReportFileExisting = File.Exists(report.FullReportFileName);
            return report;
        }


        /// <summary>
        /// int.TryParse accepts a leading sign and surrounding whitespace, so a folder named -5
        /// yields -5, while 42a yields null.
        /// </summary>
        private int? ExtractReportId(string inspectionDirectoryName)
        {
            int reportId;
            bool isInspectionDirectoryNameIsNumber = int.TryParse(inspectionDirectoryName, out reportId);
            if (isInspectionDirectoryNameIsNumber)
            {
                return reportId;
            }

            return null;
        }

        /// <summary>
        /// The path built here always ends in the numeric id, so CreateReportInfoForThisDirectory
        /// always parses it and returns an object; the directory itself need not exist. A missing
        /// report file gives null without any attempt to deserialize.
        /// </summary>
        public ReportStorage LoadReport(int reportId)
        {
            string fullInspectionPath = GetInspectionStoragePathForThisReportId(reportId);
            VirtualReportDirectoryInformation virtualDirectoryReportInformation = CreateReportInfoForThisDirectory(new DirectoryInfo(fullInspectionPath));

            if (!virtualDirectoryReportInformation.ReportFileExisting)
            {
                return null;
            }

            return LoadReport(virtualDirectoryReportInformation);
        }

        /// <summary>
        /// Returns null both when the document file is absent and when reading or deserializing it
        /// throws; in the second case the exception is only written to the console. The new
        /// DocumentManagementObject only fixes the generic type for Deserialize.
        /// </summary>
        public DocumentManagementObject LoadDocument(int documentId)
        {
            string documentFileName = GetFullDocumentFileName(documentId);

            try
            {
                if (File.Exists(documentFileName))
                {
                    return SerializationHelper.Deserialize(new DocumentManagementObject(), documentFileName);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            return null;
        }

        private string GetInspectionStoragePathForThisReportId(int reportId)
        {
            return Path.Combine(GetFullInspectionStoragePath(), reportId.ToString());
        }

        /// <summary>
        /// Does no existence check of its own: a missing file throws inside the try and ends as a
        /// console message and a null result, the same outcome as a malformed file.
        /// </summary>
        public ReportStorage LoadReport(VirtualReportDirectoryInformation virtualDirectoryReportInformation)
        {

            try
            {
                return SerializationHelper.Deserialize(new ReportStorage(), virtualDirectoryReportInformation.FullReportFileName);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            return null;
        }

        public string GetFullDocumentStoragePath()
        {
            return Path.Combine(StorageRootPath, DocumentStoragePath);
        }

        /// <summary>
        /// Example with DocumentStoragePath Documents: document 5 gives C:\Store\Documents\5
        /// followed by NameForDocumentFile.
        /// </summary>
        public string GetFullDocumentFileName(int documentId)
        {
            return Path.Combine(Path.Combine(GetFullDocumentStoragePath(), documentId.ToString()), NameForDocumentFile);
        }

        public string GetFullServerDocumentFileName(int documentId)
        {
            return Path.Combine(Path.Combine(GetFullDocumentStoragePath(), documentId.ToString()), NameForServerDocumentFile);
        }
    }

    /// <summary>
    /// Plain data holder filled by CreateReportInfoForThisDirectory; ReportFileExisting records
    /// whether FullReportFileName existed when the object was built.
    /// </summary>
    public class VirtualReportDirectoryInformation
    {
        public int ReportId { get; set; }

        public bool ReportFileExisting { get; set; }

        public string FullReportFileName { get; set; }

        public string FullReportDirectoryName { get; set; }
    }

    public class IoHelper
    {
        /// <summary>
        /// Unlike GetDirectoryInformations, there is no existence check here, so a missing
        /// directory surfaces as the exception thrown by GetFiles.
        /// </summary>
        public Collection<FileInfo> GetFileInformations(string directory, string searchPattern, SearchOption searchOption)
        {

            var folder = new DirectoryInfo(directory);


            var fileList = new List<FileInfo>();

            FileInfo[] matches = folder.GetFiles(searchPattern, searchOption);
            foreach (FileInfo file in matches)
            {
                fileList.Add(file);
            }


            return new Collection<FileInfo>(fileList);
        }

        /// <summary>
        /// A missing directory yields an empty collection, so callers can treat a storage folder
        /// that has not been created yet as holding no entries.
        /// </summary>
        public Collection<DirectoryInfo> GetDirectoryInformations(string directory, string searchPattern, SearchOption searchOption)
        {

            if (!Directory.Exists(directory))
            {
                return new Collection<DirectoryInfo>();
            }

            var folder = new DirectoryInfo(directory);


            var directoyList = new List<DirectoryInfo>();

            DirectoryInfo[] matches = folder.GetDirectories(searchPattern, searchOption);
            foreach (DirectoryInfo dir in matches)
            {
                directoyList.Add(dir);
            }


            return new Collection<DirectoryInfo>(directoyList);
        }

        /// <summary>
        /// Directory.CreateDirectory also creates any missing parent folders along the path.
        /// </summary>
        public void CreateDirectory(string destinationDirectory)
        {
            if (!Directory.Exists(destinationDirectory))
            {
                Directory.CreateDirectory(destinationDirectory);
            }
        }

        public bool IsFileExisting(string fileName)
        {
            return File.Exists(fileName);
        }

        /// <summary>
        /// Makes up to five attempts. After a failed delete it waits 200 ms, moves the original
        /// file to the same name plus .bak and, if that move works, aims the next attempts at the
        /// .bak file. The move is always tried on the original name, so once it has succeeded,
        /// later moves find no file and return false. If all five attempts fail, the method returns
        /// without error and the file may remain under either name.
        /// </summary>
        public void DeleteFile(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return;
            }
            string currentFileName = fileName;
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    File.Delete(currentFileName);

                }
                catch (Exception)
                {
                    System.Threading.Thread.Sleep(200);
                    string newName = fileName + ".bak";
                    if (RenameFile(fileName, newName))
                    {
                        currentFileName = newName;
                    }
                    continue;

                }
                break;
            }
        }

        /// <summary>
        /// Returns false instead of throwing, both when the source is gone and when the move fails,
        /// for example because the target name is already taken.
        /// </summary>
        private bool RenameFile(string fileName, string newFileName)
        {

            if (!File.Exists(fileName))
            {
                return false;
            }
            try
            {
                File.Move(fileName, newFileName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Null, blank or nonexistent paths are ignored. Subfolders are removed depth first, then
        /// this folder is deleted recursively with five tries 200 ms apart; a folder that still
        /// cannot be deleted is left in place without an error.
        /// </summary>
        public void DeleteDirectory(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }
            if (!Directory.Exists(path))
            {
                return;
            }

            foreach (string directory in Directory.GetDirectories(path))
            {
                DeleteDirectory(directory);
            }
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    Directory.Delete(path, true);

                }
                catch (Exception)
                {
                    System.Threading.Thread.Sleep(200);
                    continue;

                }
                break;
            }
        }
    }
}

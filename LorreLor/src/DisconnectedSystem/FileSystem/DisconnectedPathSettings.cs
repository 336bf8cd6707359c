/*
 * Holds the storage root together with the folder and file names for inspections, observations,
 * crew members, inspectors and documents as one immutable set. Each value is set once in the
 * constructor and can't be changed afterwards, because every setter is private.
 */
namespace LorreLor.DisconnectedSystem.FileSystem
{
    public class DisconnectedPathSettings
    {
        /// <summary>
        /// All parameters are strings, so callers must keep this exact order; a swapped pair would
        /// compile and silently point to the wrong file.
        /// </summary>
        public DisconnectedPathSettings(string storageRootPath, string inspectionStoragePath, string observationStoragePath,
            string nameForObservationFile, string nameForServerObservationFile, string nameForReportFile, string nameForServerReportFile,
            string crewMemberStoragePath, string nameForCrewMemberFile, string inspectorStoragePath, string nameForInspectorFile,
            string documentStoragePath, string nameForDocumentFile, string nameForServerDocumentFile)
        {
            StorageRootPath = storageRootPath;
            InspectionStoragePath = inspectionStoragePath;
            ObservationStoragePath = observationStoragePath;
            NameForObservationFile = nameForObservationFile;
            NameForServerObservationFile = nameForServerObservationFile;
            // The report-file names are filled from the inspection file names by the facade.
            NameForReportFile = nameForReportFile;
            NameForServerReportFile = nameForServerReportFile;
            CrewMemberStoragePath = crewMemberStoragePath;
            NameForCrewMemberFile = nameForCrewMemberFile;
            InspectorStoragePath = inspectorStoragePath;
            NameForInspectorFile = nameForInspectorFile;
            DocumentStoragePath = documentStoragePath;
            NameForDocumentFile = nameForDocumentFile;
            NameForServerDocumentFile = nameForServerDocumentFile;
        }

        /// <summary>
        /// Root folder handed over to Init as storagePath.
        /// </summary>
        public string StorageRootPath { get; private set; }

        public string InspectionStoragePath { get; private set; }

        public string ObservationStoragePath { get; private set; }

        public string NameForObservationFile { get; private set; }

        /// <summary>
        /// Name of the file for the server copy of an observation, kept apart from the local
        /// observation file name.
        /// </summary>
        public string NameForServerObservationFile { get; private set; }

        public string NameForReportFile { get; private set; }

        public string NameForServerReportFile { get; private set; }

        public string CrewMemberStoragePath { get; private set; }

        public string NameForCrewMemberFile { get; private set; }

        public string InspectorStoragePath { get; private set; }

        public string NameForInspectorFile { get; private set; }

        public string DocumentStoragePath { get; private set; }

        public string NameForDocumentFile { get; private set; }

        /// <summary>
        /// Name of the file for the server copy of a document, kept apart from the local document
        /// file name.
        /// </summary>
        public string NameForServerDocumentFile { get; private set; }
    }
}

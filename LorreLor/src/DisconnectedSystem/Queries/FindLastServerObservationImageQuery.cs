/*
 * Reads the stored server copy of one observation, chosen by ReportId and ObservationId, both of
 * which must be set before Execute. It returns null when the file is missing and also when it
 * cannot be deserialized, showing the user a message box in the second case.
 */
using System;
using System.IO;
using System.Windows;
using LorreLor.DisconnectedSystem.FileSystem;
using LorreLor.DisconnectedSystem.Helper;
using LorreLor.DisconnectedSystem.Model;

namespace LorreLor.DisconnectedSystem.Queries {
    public class FindLastServerObservationImageQuery {
        public int ReportId { get; set; }
        public int ObservationId { get; set; }
        private readonly DisconnectedDirectoryHelper _directoryHelper;

        public FindLastServerObservationImageQuery(DisconnectedDirectoryHelper directoryHelper) {
            _directoryHelper = directoryHelper;
        }

        public ObservationStorage Execute() {
            string serverObservationFileName = _directoryHelper.GetFullServerObservationFileName(ReportId, ObservationId);

            if(File.Exists(serverObservationFileName)) {
                try {
                    return SerializationHelper.Deserialize(new ObservationStorage(), serverObservationFileName);
                }
                catch(InvalidOperationException) {
                    MessageBox.Show("Disconnected Observation could not be read from storage, ignoring.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }

            // Reached when the file is missing or reading failed, so callers must handle null.
            return null;
        }
    }
}

/*
 * Loads the locally stored observations of one report. Execute asks the directory helper for that
 * report's observation folder and lists its immediate subfolders. It then deserializes the
 * observation file from each subfolder that has one and skips subfolders without it. ReportId must
 * be set before Execute is called.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using LorreLor.DisconnectedSystem.FileSystem;
using LorreLor.DisconnectedSystem.Helper;
using LorreLor.DisconnectedSystem.Model;

namespace LorreLor.DisconnectedSystem.Queries {
    public class DisconnectedObservationQuery {
        public int ReportId { get; set; }
        private readonly DisconnectedDirectoryHelper _directoryHelper;
        private readonly IoHelper _fileHelper;

        public DisconnectedObservationQuery(DisconnectedDirectoryHelper directoryHelper) {
            _directoryHelper = directoryHelper;
            _fileHelper = new IoHelper();
        }

        public Collection<ObservationStorage> Execute() {
            string directory = _directoryHelper.GetObservationLocationDirectoryForThisReportId(ReportId);
            // TopDirectoryOnly: each observation is expected in its own direct subfolder, and
            // deeper folders are not searched.
            Collection<DirectoryInfo> directories = _fileHelper.GetDirectoryInformations(directory, "*", SearchOption.TopDirectoryOnly);

            var returnValue = new List<ObservationStorage>();

            foreach (DirectoryInfo info in directories) {
                string fileName = Path.Combine(info.FullName, _directoryHelper.NameForObservationFile);
                if(File.Exists(fileName)) {
                    try {
                        ObservationStorage observation = SerializationHelper.Deserialize(new ObservationStorage(), fileName);
                        returnValue.Add(observation);
                    }
                    catch(InvalidOperationException) {
                        MessageBox.Show("Disconnected Observation could not be read from storage, ignoring.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }

            return new Collection<ObservationStorage>(returnValue);
        }
    }
}

/*
 * Reads the stored server copy of one report, chosen by ReportId, which must be set before
 * Execute. A missing file gives null, and an unreadable one shows a message box and also gives
 * null.
 */
using System;
using System.IO;
using System.Windows;
using LorreLor.DisconnectedSystem.FileSystem;
using LorreLor.DisconnectedSystem.Helper;
using LorreLor.DisconnectedSystem.Model;

namespace LorreLor.DisconnectedSystem.Queries {
    public class FindLastServerReportImageQuery {
        public int ReportId { get; set; }
        private readonly DisconnectedDirectoryHelper _directoryHelper;

        public FindLastServerReportImageQuery(DisconnectedDirectoryHelper directoryHelper) {
            _directoryHelper = directoryHelper;
        }

        public ReportStorage Execute() {
            string serverReportFileName = _directoryHelper.GetFullServerReportFileName(ReportId);
            
            if(File.Exists(serverReportFileName)) {
                try {
                    return SerializationHelper.Deserialize(new ReportStorage(), serverReportFileName);
                }
                catch(InvalidOperationException) {
                    MessageBox.Show("Disconnected Report could not be read from storage, ignoring.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }

            // Null covers both a missing file and a failed read, so the return value alone cannot
            // tell them apart.
            return null;
        }
    }
}

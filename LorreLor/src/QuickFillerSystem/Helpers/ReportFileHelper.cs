/*
 * Saves and loads reports as serialized ReportStorage text files and remembers the current file
 * name. LoadReport sets that name, so a later SaveReport writes back to the same file. Callers can
 * use IsFileNameAlreadySet to find out whether a target has been chosen yet.
 */
using System;
using System.IO;
using LorreLor.DisconnectedSystem.Helper;
using ReportStorage = LorreLor.DisconnectedSystem.Model.ReportStorage;

namespace LorreLor.QuickFillerSystem.Helpers
{
    public class ReportFileHelper
    {
        private string _currentFileName;

        public void SetFileName(string filename)
        {
            _currentFileName = filename;
        }

        /// <summary>
        /// A null, empty or whitespace-only name counts as not set.
        /// </summary>
        public bool IsFileNameAlreadySet()
        {
            if (string.IsNullOrWhiteSpace(_currentFileName))
            {
                return false;
            }

            return true;
        }

        public void SaveReport(ReportStorage reportToSave)
        {
            // Writes to whatever name was set last, so a name must be set before saving.
            File.WriteAllText(_currentFileName, SerializationHelper.Serialize(reportToSave));
        }

        public bool IsQuickFillerReportFile(string fileName)
        {
            try
            {
                // The file counts as a report file only if it deserializes without throwing. Any
                // exception, whether from a missing file or a wrong format, gives false, and the
                // loaded object is discarded.
                SerializationHelper.Deserialize(new ReportStorage(), fileName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public ReportStorage LoadReport(string fileName)
        {
            ReportStorage loadedFile = SerializationHelper.Deserialize(new ReportStorage(), fileName);
            // The current file name changes only after deserialization has succeeded, so a failed
            // load keeps the previous target.
            SetFileName(fileName);
            return loadedFile;
        }
    }
}

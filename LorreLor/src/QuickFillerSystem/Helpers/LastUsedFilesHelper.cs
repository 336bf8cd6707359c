/*
 * Keeps a most-recently-used list of file paths, newest first and capped at twenty, and saves it
 * to a config file. InitFileHistoryListFromDisk must run first, because it records the config path
 * and creates the list that SetUsedFile, GetlastUsedFiles and Finish all use. Each accepted file
 * is put at the front and raises NewFileAdded. Finish writes the list back to the path given at
 * initialisation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using LorreLor.DisconnectedSystem.Helper;

namespace LorreLor.QuickFillerSystem.Helpers
{
    public class LastUsedFilesHelper
    {
        /// <summary>
        /// When the list already holds this many entries, the last (oldest) one is dropped before a
        /// new path goes in at the front.
        /// </summary>
        private const int MaximumFileListEntries = 20;
        private List<string> _listOfUsedFiles;
        private string _pathToConfig;

        public delegate void EventDelegate();

        public event EventDelegate NewFileAdded;

        public void SetUsedFile(string fileName)
        {
            // Paths that do not exist on disk are ignored, and no event is raised for them.
            if (File.Exists(fileName))
            {
                AddToUsedFileList(fileName);
            }
        }

        private void AddToUsedFileList(string fileName)
        {
            if (!_listOfUsedFiles.Contains(fileName))
            {
                if (_listOfUsedFiles.Count >= MaximumFileListEntries)
                {
                    // Example: with 20 entries, adding a new path removes index 19 and inserts the
                    // new one at index 0, so the count stays 20.
                    _listOfUsedFiles.RemoveAt(_listOfUsedFiles.Count - 1);
                }
                _listOfUsedFiles.Insert(0,  fileName);
            }
            else
            {
                // A path already in the list is moved to the front, not added twice. Contains uses
                // case-sensitive string equality, so the same path spelled in different case
                // counts as a separate entry.
                _listOfUsedFiles.Remove(fileName);
                _listOfUsedFiles.Insert(0, fileName);
            }
            // Raised both for new paths and for paths that were only moved to the front.
            OnNewFileAdded();
        }

        public void DetectAndRemoveNonExistingEntries()
        {
            // Builds a new list instead of filtering in place, so a list returned earlier by
            // GetlastUsedFiles keeps its old contents.
            _listOfUsedFiles = _listOfUsedFiles.Where(File.Exists).ToList();
        }

        public List<string> GetlastUsedFiles()
        {
            // Returns the live list rather than a copy, so changes made by callers also change
            // what Finish writes.
            return _listOfUsedFiles;
        }

        public void InitFileHistoryListFromDisk(string configFile)
        {
            _pathToConfig = configFile;
            if (File.Exists(configFile))
            {
                _listOfUsedFiles = SerializationHelper.Deserialize(new List<string>(), configFile);
            }
            else
            {
                _listOfUsedFiles = new List<string>();
            }
            // Entries whose files have gone missing since the last save are dropped at load time.
            DetectAndRemoveNonExistingEntries();
        }

        public void Finish()
        {
            try
            {
                File.WriteAllText(_pathToConfig, SerializationHelper.Serialize(_listOfUsedFiles));
            }
            catch (Exception)
            {
                // A failed write is shown to the user in a message box and is not thrown to the
                // caller.
                MessageBox.Show("Could not write history file.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

        }

        protected virtual void OnNewFileAdded()
        {
            // The handler is copied to a local first, so a subscriber leaving between the null
            // check and the call cannot cause a null call.
            EventDelegate handler = NewFileAdded;
            if (handler != null) handler();
        }
    }
}

/*
 * Chooses new numeric ids for the disconnected store by checking which numbered folders already
 * exist and counting upward from a fixed start until it reaches a value not taken. The single-path
 * overload checks the immediate subfolders of one folder. The two-path overload checks, for every
 * subfolder of the first folder, the subfolders of its named child folder, so the id is unique
 * across all of them.
 */
using System.Collections.ObjectModel;
using System.IO;

using LorreLor.DisconnectedSystem.FileSystem;

namespace LorreLor.DisconnectedSystem.Helper
{
    public class DisconnectedPrimaryKeyManagementSystem
    {
        private readonly IoHelper _fileHelper;

        public DisconnectedPrimaryKeyManagementSystem()
        {
            _fileHelper = new IoHelper();
        }

        /// <summary>
        /// Starts at 10000000, and each pass over the folders raises the candidate by one when a
        /// folder carries it. Example: folders 10000000 and 10000001 lead to 10000002 after three
        /// passes. An empty or missing folder returns the start value, while a subfolder whose name
        /// is not an integer makes int.Parse throw.
        /// </summary>
        public int GetNextFreeIdForThisPath(string path)
        {
            Collection<DirectoryInfo> directories = _fileHelper.GetDirectoryInformations(path, "*", SearchOption.TopDirectoryOnly);
            var idExisting = false;
            int possibleId = 10000000; // let us start with 10 mio for no particular reason
            do
            {

                foreach (DirectoryInfo dir in directories)
                {
                    idExisting = false;
                    if (int.Parse(dir.Name) == possibleId)
                    {
                        idExisting = true;
                        possibleId++;
                        break;
                    }
                }
            }
            while (idExisting);
            return possibleId;
        }

        /// <summary>
        /// Starts at 100000000 and rescans all nested folders after each hit; child folders that
        /// are missing contribute nothing, because IoHelper returns an empty collection for them.
        /// </summary>
        public int GetNextFreeIdForThisPath(string firstDirectory, string secondDirectory)
        {
            Collection<DirectoryInfo> directories = _fileHelper.GetDirectoryInformations(firstDirectory, "*", SearchOption.TopDirectoryOnly);
            bool idExisting;
            int possibleId = 100000000; // let us start with 100 mio for no particular reason
            do
            {
                idExisting = false;

                foreach (DirectoryInfo dir in directories)
                {
                    string fullPath = Path.Combine(dir.FullName, secondDirectory);
                    foreach (DirectoryInfo innerDirs in _fileHelper.GetDirectoryInformations(fullPath, "*", SearchOption.TopDirectoryOnly))
                    {
                        if (int.Parse(innerDirs.Name) == possibleId)
                        {
                            idExisting = true;
                            break;
                        }
                    }
                    if (idExisting)
                    {
                        possibleId++;
                        break;
                    }
                }
            }
            while (idExisting);
            return possibleId;
        }
    }
}

using System;
using System.IO;
using LorreLor.DisconnectedSystem.Helper;

namespace LorreLor.QuickFillerSystem.Services.BasicData
{
    /// <summary>
    /// Carries the desktop client's cached views to the QuickFiller: one file holds every view's
    /// name and bytes with the time of the last update, and the import writes each view back as a
    /// file of that name.
    /// </summary>
    public class QuickFillerBasicDataManagementService
    {
        public void ExportCurrentDatasourcesToFile(string fileName, StorageView[] storageViews, DateTime lastUpdateTime)
        {
            var basicData = new BasicDataFile { LastUpdateTime = lastUpdateTime, StorageViews = storageViews };
            File.WriteAllText(fileName, basicData.Serialize());
        }

        public void ImportBasicDataInQuickFiller(string fileToImport, string destinationDirectory)
        {
            var basicData = new BasicDataFile().Deserialize(fileToImport);
            Directory.CreateDirectory(destinationDirectory);
            foreach (var storageView in basicData.StorageViews ?? new StorageView[0])
                File.WriteAllBytes(Path.Combine(destinationDirectory, storageView.Name), storageView.Data);
        }
    }

    public class BasicDataFile
    {
        public DateTime LastUpdateTime { get; set; }
        public StorageView[] StorageViews { get; set; }
    }
}

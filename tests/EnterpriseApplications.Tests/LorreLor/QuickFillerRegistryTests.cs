/*
 * Writes a file association and the QuickFiller settings under HKEY_CURRENT_USER and reads them
 * back with Microsoft.Win32.Registry. The association goes under Software\Classes for the
 * extension and the ProgId, plus an Explorer UserChoice entry. The settings key holds the
 * association flag and the DB directory. Each test removes what it wrote so the other test and
 * later runs start from the same state.
 */
using System;
using LorreLor.Helpers;
using Microsoft.Win32;
using Xunit;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// The QuickFiller file association and settings under HKCU (Mono's file-backed registry).
    /// </summary>
    public class QuickFillerRegistryTests
    {
        /// <summary>
        /// The settings key path QuickFillerRegistryService uses. Cleanup removes the
        /// "FileAssociationSetInRegistry" value from it.
        /// </summary>
        private const string Settings = @"Software\Dralerix GmbH\Quickfiller";
        /// <summary>
        /// An extension and ProgId used only by these tests.
        /// </summary>
        private const string Extension = ".qftest";
        private const string ProgId = "QuickFillerTest.Report";

        /// <summary>
        /// Returns null when the key is absent rather than throwing; an empty name reads the key's
        /// default value.
        /// </summary>
        private static object Value(string key, string name)
        {
            using (var opened = Registry.CurrentUser.OpenSubKey(key))
                return opened == null ? null : opened.GetValue(name);
        }

        [Fact]
        public void AssociationAndSettingsAreWrittenAndReadBack()
        {
            // The current DB directory is restored in finally, because the test points it at a
            // temp folder.
            var previousDbPath = QuickFillerRegistryService.GetCurrentDbDirectory();
            try
            {
                // SHChangeNotify has no shell32.dll under Mono: the call ends in DllNotFoundException after the registry writes.
                Assert.Throws<DllNotFoundException>(() => QuickFillerRegistryService.SetAssociation(Extension, ProgId, "/opt/qf/qf.ico", "/opt/qf/qf.exe", "QuickFiller report", "/quickfiller"));
                Assert.Equal(ProgId, Value(@"Software\Classes\" + Extension, ""));
                Assert.Equal("QuickFiller report", Value(@"Software\Classes\" + ProgId, ""));
                // The icon value is the quoted icon path followed by ",0".
                Assert.Equal("\"/opt/qf/qf.ico\",0", Value(@"Software\Classes\" + ProgId + @"\DefaultIcon", ""));
                // The open command is the quoted executable, the extra argument, and the quoted
                // "%1" placeholder.
                Assert.Equal("\"/opt/qf/qf.exe\" /quickfiller \"%1\"", Value(@"Software\Classes\" + ProgId + @"\Shell\open\command", ""));
                Assert.Equal(ProgId, Value(@"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\" + Extension + @"\UserChoice", "Progid"));

                QuickFillerRegistryService.SetAlreadyCreatedFlag();
                Assert.True(QuickFillerRegistryService.IsFileAssociationAlreadyCreated());
                using (var folder = new TempFolder())
                {
                    QuickFillerRegistryService.SetCurrentDbDirectory(folder.Path);
                    Assert.Equal(folder.Path, QuickFillerRegistryService.GetCurrentDbDirectory());
                    Assert.True(QuickFillerRegistryService.CustomDbPathConfigured());
                }
                // Once TempFolder is disposed and its directory is gone, the same stored path no
                // longer counts as a configured custom path.
                Assert.False(QuickFillerRegistryService.CustomDbPathConfigured());
            }
            finally
            {
                // Passing false makes each delete a no-op when the key is missing, e.g. after an
                // early assertion failure.
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Classes\" + Extension, false);
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Classes\" + ProgId, false);
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\" + Extension, false);
                using (var settings = Registry.CurrentUser.CreateSubKey(Settings))
                    settings.DeleteValue("FileAssociationSetInRegistry", false);
                QuickFillerRegistryService.SetCurrentDbDirectory(previousDbPath);
            }
        }

        [Fact]
        public void WithoutTheFlagTheAssociationIsStillToBeCreated()
        {
            // CreateSubKey opens or creates the key, so the delete has a key to act on. Passing
            // false ignores a missing value.
            using (var settings = Registry.CurrentUser.CreateSubKey(Settings))
                settings.DeleteValue("FileAssociationSetInRegistry", false);
            Assert.False(QuickFillerRegistryService.IsFileAssociationAlreadyCreated());
        }
    }
}

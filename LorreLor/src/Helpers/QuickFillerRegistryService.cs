/*
 * Writes a per-user file association into HKEY_CURRENT_USER and tells Explorer about the change.
 * It also keeps an "association done" flag and a database folder path under one fixed per-user
 * key. All registry work goes through RegistryKeyWithStatus, so registry failures are swallowed,
 * and after a failure the later writes on that key are skipped.
 */
using System;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace LorreLor.Helpers
{
    public static class QuickFillerRegistryService
    {
        /// <summary>
        /// Per-user key that holds the association flag and the database path value.
        /// </summary>
        private const string DefaultKeyForQuickFiller = "Software\\Dralerix GmbH\\Quickfiller\\";
        [DllImport("shell32.dll", SetLastError = true)]
        static extern void SHChangeNotify(uint wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);

        /// <summary>
        /// Maps the extension to descriptiveName under Software\Classes, then registers
        /// descriptiveName with a description, an icon at index 0, and identical open and edit
        /// commands. Each command has the form "openWith" parameters "%1", where Explorer
        /// substitutes the file path for %1. A null parameters value adds no text, leaving two
        /// spaces between the program and the file argument.
        /// </summary>
        public static void SetAssociation(string extension, string descriptiveName, string iconFile, string openWith, string fileDescription, string parameters = null)
        {
            using (var baseKey = new RegistryKeyWithStatus(Registry.CurrentUser, "Software\\Classes\\" + extension))
            {
                baseKey.SetValue("", descriptiveName);
            }

            using (var openMethod = new RegistryKeyWithStatus(Registry.CurrentUser, "Software\\Classes\\" + descriptiveName))
            {
                openMethod.SetValue("", fileDescription);
                using (var iconKey = openMethod.CreateKey("DefaultIcon"))
                    iconKey.SetValue("", "\"" + iconFile + "\",0");
                using (var shell = openMethod.CreateKey("Shell"))
                {
                    using (var editKey = shell.CreateKey("edit"))
                    using (var command = editKey.CreateKey("command"))
                        command.SetValue("", "\"" + openWith + "\" " + parameters + " \"%1\"");
                    using (var openKey = shell.CreateKey("open"))
                    using (var command = openKey.CreateKey("command"))
                        command.SetValue("", "\"" + openWith + "\" " + parameters + " \"%1\"");
                }
            }

            // Also sets the UserChoice Progid under Explorer's FileExts key for the extension. The
            // child key is released by its explicit Close call because it is not in a using block.
            using (var registryKeyWithStatus = new RegistryKeyWithStatus(Registry.CurrentUser, "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\FileExts\\" + extension))
            {
                var key = registryKeyWithStatus.CreateKey("UserChoice");
                key.SetValue("Progid", descriptiveName, RegistryValueKind.String);
                key.Close();
            }

            // Inform explorer that a change has occurred
            SHChangeNotify(0x08000000, 0, IntPtr.Zero, IntPtr.Zero);
        }

        public static void SetAlreadyCreatedFlag()
        {
            using (var baseKey = new RegistryKeyWithStatus(Registry.CurrentUser, DefaultKeyForQuickFiller))
            {
                baseKey.SetValue("FileAssociationSetInRegistry", "True");
            }
        }

        /// <summary>
        /// Returns true when the key cannot be created or read, because GetValue records a read
        /// failure in CreationSuccessful, which the second check reads. Callers therefore treat a
        /// broken registry as "already done". Otherwise the stored value is compared
        /// case-insensitively with "true", and a missing value reads as empty, giving false.
        /// </summary>
        public static bool IsFileAssociationAlreadyCreated()
        {
            using (var baseKey = new RegistryKeyWithStatus(Registry.CurrentUser, DefaultKeyForQuickFiller))
            {
                if (!baseKey.CreationSuccessful)
                {
                    return true;
                }

                var value = baseKey.GetValue("FileAssociationSetInRegistry");
                if (!baseKey.CreationSuccessful)
                {
                    return true;
                }

                if (value.ToLower() == "true")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gives string.Empty when the value is missing, not a string, or unreadable.
        /// </summary>
        public static string GetCurrentDbDirectory()
        {
            using (var baseKey = new RegistryKeyWithStatus(Registry.CurrentUser, DefaultKeyForQuickFiller))
            {
                return baseKey.GetValue("QuickFillerDbPath");
            }
        }

        public static void SetCurrentDbDirectory(string path)
        {
            using (var baseKey = new RegistryKeyWithStatus(Registry.CurrentUser, DefaultKeyForQuickFiller))
            {
                baseKey.SetValue("QuickFillerDbPath", path);
            }
        }

        /// <summary>
        /// Counts as configured only when the stored path is non-blank and the folder exists right
        /// now.
        /// </summary>
        public static bool CustomDbPathConfigured()
        {
            var path = GetCurrentDbDirectory();

            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }

            return System.IO.Directory.Exists(path);
        }
    }
}

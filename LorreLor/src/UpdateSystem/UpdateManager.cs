/*
 * Drives an external update module. CheckForUpdates runs the module in check mode and reports
 * whether it signalled updates. DownloadAndApplyUpdate launches it to install the update and
 * restart this program, then exits. The restart passes ignoreUpdates, which
 * IsSearchForUpdatesEnabled detects, so the relaunched program skips the check.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace LorreLor.UpdateSystem
{
    public static class UpdateManager
    {
        public static bool CheckForUpdates(string pathToUpdateModule,string[] getCommandLineArgs, string errorMessage = null)
        {
            // Any argument containing ignoreupdates, in any letter case, turns the whole check off
            // and returns false.
            if (IsSearchForUpdatesEnabled(getCommandLineArgs))
            {
                if (File.Exists(pathToUpdateModule))
                {
                    Process proc = SafelyStartProcess(pathToUpdateModule, "/justcheck");
                    if(proc != null)
                    {
                        // Blocks the caller until the module finishes.
                        proc.WaitForExit();
                        int exitCode = proc.ExitCode;
                        proc.Close();

                        // X8 prints the int as unsigned hex, so exit code -536870879 becomes
                        // 0xE0000021.
                        string hexExitCode = string.Format("0x{0:X8}", exitCode);

                        // Only these two codes report true; a failed start or any other code falls
                        // through to false.
                        if ("0x00000000" == hexExitCode || "0xE0000021" == hexExitCode)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    if (errorMessage == null)
                    {
                        MessageBox.Show("DraleRix 3D Update Module missing." + Environment.NewLine
                            + "Please reinstall DraleRix 3D.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else
                    {
                        MessageBox.Show(errorMessage, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            return false;
        }

        public static void DownloadAndApplyUpdate(string pathToUpdateModule)
        {
            string processToClose = Assembly.GetEntryAssembly().Location;
            string updaterCommandLine = "/checknow " + " -restartapp \"" + processToClose + "\"" + " -restartappcmd \"" + "ignoreUpdates" + "\"";
            SafelyStartProcess(pathToUpdateModule, updaterCommandLine);
            // Exits with code 0 whether or not the module started.
            Environment.Exit(0);
        }

        public static string GetVersionNumber()
        {
            var versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
            return versionInfo.ProductVersion;
        }

        private static bool IsSearchForUpdatesEnabled(string[] commandLineArgs)
        {
            return commandLineArgs.All(commandLineArg => !commandLineArg.ToLower().Contains("ignoreupdates"));
        }

        /// <summary>
        /// Any exception from Process.Start, such as a missing or unrunnable file, yields null.
        /// </summary>
        private static Process SafelyStartProcess(string fileName, string arguments)
        {
            try
            {
                return Process.Start(fileName, arguments);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

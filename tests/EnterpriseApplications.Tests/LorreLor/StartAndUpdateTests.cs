/*
 * Starts the example program as a child process, with the update module's exit code passed through
 * an environment variable, and reads its standard output and error to see how it checked for an
 * update, handed over to the module or went on to open its store. Two tests call the update check
 * and the command-line helpers in this process instead. Each child gets its own temporary folder
 * as the store path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using LorreLor.Datastorage;
using LorreLor.UpdateSystem;
using Xunit;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// The update module, the command line and the application path; the example's start
    /// runs in a child process, since applying an update ends the process.
    /// </summary>
    public class StartAndUpdateTests
    {
        /// <summary>
        /// The assembly that holds MainApplication is run directly as the child program.
        /// </summary>
        private static readonly string ExamplePath = typeof(MainApplication).Assembly.Location;

        private static string[] RunExample(string moduleExitCode, params string[] args)
        {
            // Each argument is put in quotes so a path with a space stays one argument.
            var start = new ProcessStartInfo(ExamplePath, string.Join(" ", args.Select(arg => "\"" + arg + "\"")))
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            // The child inherits this value; in these tests "0" leads to an update handover and
            // "1" to none.
            start.EnvironmentVariables["UPDATE_MODULE_EXIT_CODE"] = moduleExitCode;
            using (var process = Process.Start(start))
            {
                // Standard error is read in the background while standard output is read to its
                // end, so neither pipe can fill up and block the child.
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // The child must end with exit code 0 in every case, including the one that hands
                // over to the update module.
                Assert.Equal(0, process.ExitCode);
                return new[] { output, error.Result };
            }
        }

        [Fact]
        public void TheStartFindsAnUpdateWithTheModuleBesideItAndHandsOverToIt()
        {
            using (var folder = new TempFolder())
            {
                // With exit code 0 the module beside the program is first asked to check and then
                // to update, with a restart command that carries ignoreUpdates; the store is never
                // opened, so no "Store:" line appears.
                var output = RunExample("0", folder.Path)[0];

                var version = typeof(MainApplication).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;
                Assert.Contains("Version: " + version, output);
                Assert.Contains("update module: /justcheck", output);
                Assert.Contains("update module: /checknow -restartapp " + ExamplePath + " -restartappcmd ignoreUpdates", output);
                Assert.DoesNotContain("Store:", output);
            }
        }

        [Fact]
        public void AMissingModuleNamedOnTheCommandLineGivesTheErrorAndTheStartGoesOn()
        {
            using (var folder = new TempFolder())
            {
                // The named module does not exist: the error goes to standard error and the start
                // still opens the store in the folder.
                var result = RunExample("0", folder.Path, "/updatemodule=" + folder.File("missing.exe"));

                Assert.Contains("Update Module missing", result[1]);
                Assert.Contains("Store: " + folder.Path, result[0]);
            }
        }

        [Fact]
        public void AModuleNamedOnTheCommandLineIsFoundWhenItsPathHoldsASpace()
        {
            using (var folder = new TempFolder())
            {
                // The folder "my tools" puts a space into the module's path.
                var module = folder.File("my tools/UpdateModule.exe");
                Directory.CreateDirectory(Path.GetDirectoryName(module));
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateModule.exe"), module);

                // Exit code "1" means the check runs but finds no update, so the start carries on
                // to the store.
                var output = RunExample("1", folder.Path, "/updatemodule=" + module)[0];

                Assert.Contains("update module: /justcheck", output);
                Assert.Contains("Store: " + folder.Path, output);
            }
        }

        [Fact]
        public void TheRestartAfterAnUpdateTakesNotItsFlagForTheFolder()
        {
            using (var folder = new TempFolder())
            {
                // On a restart, ignoreUpdates comes first and the folder second; the folder is
                // still used as the store path and the flag is not.
                Assert.Contains("Store: " + folder.Path, RunExample("0", "ignoreUpdates", folder.Path)[0]);
            }
        }

        [Theory]
        [InlineData("1", "")]
        [InlineData("0", "/IgnoreUpdates")]
        public void NoUpdateForAnotherExitCodeOrWhenUpdatesAreIgnored(string moduleExitCode, string argument)
        {
            var module = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateModule.exe");
            // This variable belongs to the whole test process, so it is cleared in the finally
            // block to keep it away from other tests.
            Environment.SetEnvironmentVariable("UPDATE_MODULE_EXIT_CODE", moduleExitCode);
            try
            {
                // Exit code 1 without a flag, and exit code 0 with /IgnoreUpdates, both return
                // false.
                Assert.False(UpdateManager.CheckForUpdates(module, new[] { ExamplePath, argument }));
            }
            finally
            {
                Environment.SetEnvironmentVariable("UPDATE_MODULE_EXIT_CODE", null);
            }
        }

        [Fact]
        public void ParametersAreFoundByIndexAndFlagsOnlyByTheWholeArgument()
        {
            // The test host's own command line; its first argument is the host's absolute path.
            var args = Environment.GetCommandLineArgs();
            // Indexes past either end of the argument list give an empty string, not an exception.
            Assert.Equal(args[args.Length - 1], ApplicationPathUtility.GetParameter(args.Length - 1));
            Assert.Equal(string.Empty, ApplicationPathUtility.GetParameter(args.Length));
            Assert.Equal(string.Empty, ApplicationPathUtility.GetParameter(-1));

            // The path with its first character dropped, a leading space added and changed to
            // upper case is still found, while the path cut short by one character is not: a flag
            // must match a whole argument.
            Assert.True(ApplicationPathUtility.ParameterExists(" " + args[0].Substring(1).ToUpper()));
            Assert.False(ApplicationPathUtility.ParameterExists(args[0].Substring(0, args[0].Length - 1)));
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using LorreLor.Datastorage;
using LorreLor.Queries;
using LorreLor.UpdateSystem;
using TaskPlanerLib.DAL.Enums;
using TaskPlanerLib.Model;

namespace Example
{
    /// <summary>
    /// Starts the libraries on a store in the folder given on the command line (a new temporary
    /// one otherwise) and sets them going with a few calls whose results it prints.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The folder is the first argument that is neither a /name=value parameter nor the ignoreUpdates flag.
            var folder = Array.Find(args, arg => !Regex.IsMatch(arg, @"^/\w+[=:]") && arg.IndexOf("ignoreUpdates", StringComparison.OrdinalIgnoreCase) < 0)
                ?? Path.Combine(Path.GetTempPath(), "enterprise-example-" + Guid.NewGuid().ToString("N"));
            // The main application's start: its version, then the update check with the update module
            // beside it (or the one named by /updatemodule=<file>); the restart after an update passes
            // ignoreUpdates.
            Console.WriteLine("Version: " + UpdateManager.GetVersionNumber());
            var updateModule = ApplicationPathUtility.GetParameter("updatemodule");
            if (updateModule.Length == 0) updateModule = ApplicationPathUtility.GetApplicationPath() + "UpdateModule.exe";
            if (UpdateManager.CheckForUpdates(updateModule, ApplicationPathUtility.GetCommandLineArguments()))
                UpdateManager.DownloadAndApplyUpdate(updateModule);
            var application = new MainApplication(folder);
            Console.WriteLine("Store: " + folder);

            if (new FindAllSeverityQuery().Execute().Count == 0)
            {
                application.Database.Insert("vw_liste_severity",
                    new Dictionary<string, object> { { "severity_id", 1 }, { "severity_description", "Low" } },
                    new Dictionary<string, object> { { "severity_id", 2 }, { "severity_description", "High" } });
            }
            Console.WriteLine("Severities:");
            foreach (var severity in new FindAllSeverityQuery().Execute())
                Console.WriteLine("  {0} {1}", severity.SeverityId, severity.SeverityName);

            const long findingId = 42;
            var task = new Task { Description = "Replace the gasket", Responsible = "Chief Engineer", TargetDate = DateTime.Today.AddDays(14), ObjectReferenceID = findingId, Mode = EntityMode.Create };
            application.Tasks.AddTask(task);
            Console.WriteLine("Added task {0} to finding {1}", task.TaskId, findingId);
            Console.WriteLine("Tasks of finding {0}:", findingId);
            foreach (var stored in application.Tasks.GetAllTasksByObservationID(findingId))
                Console.WriteLine("  {0} {1} ({2}, due {3:yyyy-MM-dd}, done: {4})", stored.TaskId, stored.Description, stored.Responsible, stored.TargetDate, stored.IsDone);
            Console.WriteLine("Open tasks: {0}", application.Tasks.ObservationHasOpenTasks(findingId));
            Console.WriteLine("E-book pages for question 1: {0}", application.EBook.IsEBookReferenceExisting(1));
        }
    }
}

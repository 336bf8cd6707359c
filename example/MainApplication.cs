using System;
using System.IO;
using EBookIntegration.Core.Controller;
using EBookIntegration.View;
using LorreLor.DisconnectedSystem;
using LorreLor.DisconnectedSystem.Helper;
using LorreLor.Logger;
using LorreLor.Queries;
using Microsoft.Win32;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using log4net.Util;
using ServerStandIn;
using TaskPlanerLib.Controller;

namespace Example
{
    /// <summary>
    /// Wires the three libraries the way the main application does: one server store and one
    /// cache for all of them, the singleton's settings, the question cache and the offline store.
    /// </summary>
    public class MainApplication
    {
        public MainApplication(string folder, int userId = 1, bool disconnectedMode = false)
        {
            Database = new ServerDatabase(Path.Combine(folder, "server"));
            Cache = new SpeedCache(Database);
            SqlAccess = new SqlAccess(Database);
            Server = new ServerOperationService(Database, Path.Combine(folder, "server-files"), Path.Combine(folder, "documents"));

            MainApplicationApiSingleton.SetCacheInstance(Cache);
            MainApplicationApiSingleton.SetUserId(userId);
            MainApplicationApiSingleton.SetDisconnectedMode(disconnectedMode);
            MainApplicationApiSingleton.SetDataTableCreationMethod(new TableCreation(Database).Create);
            MainApplicationApiSingleton.SetProgressDisplaySystem((text, maximum) => new ConsoleProgressDisplay(text, maximum));

            FindQuestionsByTemplateIdQuery.Init(disconnectedMode);
            var logger = LogService.GetLoggerInstance(disconnectedMode);
            // log4net as the main application configures it: one file appender, here in the folder,
            // whose file is the LogName property that GetLoggerInstance has just set.
            var logFile = new FileAppender { File = Path.Combine(folder, new PatternString("%property{LogName}").Format()), Layout = new PatternLayout("%date %-5level %logger - %message%newline") };
            logFile.ActivateOptions();
            BasicConfigurator.Configure(logFile);
            DisconnectedSystemFacade.Init(Path.Combine(folder, "offline"), Server, logger);
            OfflineStore = new DisconnectedSystemFacade();

            Tasks = new TaskController(SqlAccess, Cache);
            // The e-book reader's installer names the reader here (the stand-in beside this program).
            using (var prefs = Registry.CurrentUser.CreateSubKey(@"Software\VB and VBA Program Settings\SMSeBookReaderSettings\Prefs"))
                prefs.SetValue("PATHEXE", Path.Combine(Path.GetDirectoryName(typeof(MainApplication).Assembly.Location), "ebook reader.exe"));
            EBook = new EBookControllerFactory().Create(Cache);
            EBookContents = new ContentsView(EBook);
        }

        public ServerDatabase Database { get; private set; }
        public SpeedCache Cache { get; private set; }
        public SqlAccess SqlAccess { get; private set; }
        public ServerOperationService Server { get; private set; }
        public DisconnectedSystemFacade OfflineStore { get; private set; }
        public TaskController Tasks { get; private set; }
        public IEBookController EBook { get; private set; }
        public ContentsView EBookContents { get; private set; }
    }

    /// <summary>
    /// The main application's progress display, written to the console.
    /// </summary>
    public class ConsoleProgressDisplay : IAnzeigeModul
    {
        private string _text;
        private int _maximum;
        private int _value;

        public ConsoleProgressDisplay(string text, int maximum)
        {
            _text = text;
            _maximum = maximum;
        }

        public void show() { Console.WriteLine(_text); }
        public void hide() { }
        public void label(string text) { _text = text; Console.WriteLine(text); }
        public int maximum(int value = -1) { return value < 0 ? _maximum : (_maximum = value); }
        public void performstep() { _value++; Console.WriteLine("{0}: {1}/{2}", _text, _value, _maximum); }
        public int value(int newvalue = -1) { return newvalue < 0 ? _value : (_value = newvalue); }
    }
}

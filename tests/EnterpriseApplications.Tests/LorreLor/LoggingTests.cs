/*
 * Checks the log4net setup through LogService: which per-user file the root FileAppender writes to
 * for the desktop and ship clients, and that messages reach it. It also checks that
 * ConnectivityTool logs its failure to determine the network state. The log file is read back
 * while log4net still holds it open.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using LorreLor.Cache;
using LorreLor.Logger;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using Xunit;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// Logging as the example configures log4net; the connectivity check, whose answer is
    /// a log line.
    /// </summary>
    public class LoggingTests
    {
        /// <summary>
        /// Reading TestApplication.Instance first makes sure the application exists before the
        /// log4net repository is read. Single fails unless the root logger has exactly one file
        /// appender.
        /// </summary>
        private static string LogFile
        {
            get
            {
                Assert.NotNull(TestApplication.Instance);
                return ((Hierarchy)LogManager.GetRepository()).Root.Appenders.OfType<FileAppender>().Single().File;
            }
        }

        private static string LogText()
        {
            // FileShare.ReadWrite allows the file to be opened while the appender still has it
            // open for writing.
            using (var reader = new StreamReader(new FileStream(LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd();
        }

        [Fact]
        public void MessagesReachTheUsersDesktopClientLogWhichIsHandedToTheOpener()
        {
            // A fresh Guid makes the marker unique, so text from earlier runs in the same log
            // cannot satisfy the check.
            var marker = "logged " + Guid.NewGuid();
            LogService.GetLoggerInstance(false).Info(marker);

            Assert.Equal(Environment.UserName + "_desktopclient.log", Path.GetFileName(LogFile));
            Assert.Contains(marker, LogText());
            // Mono's shell execution gives up on a document before it asks xdg-open: Access denied.
            Assert.Throws<Win32Exception>(() => LogService.OpenLogFile());
        }

        [Fact]
        public void TheDisconnectedClientLogsToTheShipClientLog()
        {
            try
            {
                LogService.GetLoggerInstance(true);
                Assert.Equal(Environment.UserName + "_shipclient.log", GlobalContext.Properties["LogName"]);
            }
            finally
            {
                // Switching back to the desktop logger keeps later tests writing to the desktop
                // client log.
                LogService.GetLoggerInstance(false);
            }
        }

        [Fact]
        public void WithoutTheWindowsCallTheClientCountsAsOfflineAndLogsIt()
        {
            var logger = LogService.GetLoggerInstance(false);
            // Only text written after this length is searched, so an older failure line cannot
            // make the test pass.
            var before = LogText().Length;

            Assert.False(new ConnectivityTool(logger).IsClientConnectedWithInternet());
            Assert.Contains("Network status cannot be determined" + Environment.NewLine + "System.DllNotFoundException", LogText().Substring(before));
        }
    }
}

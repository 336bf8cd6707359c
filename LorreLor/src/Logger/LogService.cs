/*
 * Sets the log4net global property LogName to a per-user file name before handing out a logger. It
 * can also open the root logger's first file appender in the program associated with its file
 * type.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;

namespace LorreLor.Logger
{
    public class LogService
    {
        /// <summary>
        /// Recorded by each GetLoggerInstance call and read by LoadConfiguration straight after, so
        /// the most recent caller decides the file name.
        /// </summary>
        private static bool _disconnected;

        public static ILog GetLoggerInstance(bool disconnected)
        {
            _disconnected = disconnected;
            LoadConfiguration();
            // MethodBase.GetCurrentMethod().DeclaringType is LogService, so every caller gets the
            // logger named after this class.
            return LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        }

        private static void LoadConfiguration()
        {
            string clientPrefix = "desktopclient";

            if (_disconnected)
            {
                clientPrefix = "shipclient";
            }

            // Example: user name U with disconnected true gives "U_shipclient.log", and with false
            // gives "U_desktopclient.log".
            string logFileName = string.Format("{0}_{1}.log", Environment.UserName, clientPrefix);

            log4net.GlobalContext.Properties["LogName"] = logFileName;
        }

        public static void OpenLogFile()
        {
            var logger = ((Hierarchy)LogManager.GetRepository()).Root;

            // Only the first FileAppender on the root logger is used. With none the path stays
            // empty, File.Exists is false, and nothing is opened.
            var fileAppender = logger.Appenders.OfType<FileAppender>().FirstOrDefault();

            var file = fileAppender != null ? fileAppender.File : string.Empty;

            if (File.Exists(file))
            {
                Process.Start(file);
            }
        }
    }
}

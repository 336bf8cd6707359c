using System;
using System.Linq;
using System.Reflection;

namespace LorreLor.Datastorage
{
    public class ApplicationPathUtility
    {
        /// <summary>
        /// Returns the directory of the currently running assembly.
        /// </summary>
        /// <returns></returns>
        public static string GetApplicationPath()
        {
            // There is no entry assembly when the code is hosted by another process, such as a
            // unit test runner. A fixed folder is returned then.
            if (Assembly.GetEntryAssembly() == null) return @"C:\resharperUnitTests\";
            // CodeBase is a file URI. LocalPath turns it into a normal Windows path.
            var codeBaseUri = new Uri(Assembly.GetEntryAssembly().GetName().CodeBase);
            // Always ends with the directory separator, so callers can append a file name directly.
            return System.IO.Path.GetDirectoryName(codeBaseUri.LocalPath) + System.IO.Path.DirectorySeparatorChar;
        }

        public static string GetApplicationExecutableName()
        {            
            var codeBaseUri = new Uri(Assembly.GetEntryAssembly().GetName().CodeBase);            
            return codeBaseUri.LocalPath;
        }

        /// <summary>
        /// Returns the commandline arguments and returns empty array if no commandline arguments are passed.
        /// The first argument is the callexe.
        /// </summary>
        /// <returns></returns>
        public static string[] GetCommandLineArguments()
        {
            // The first element is the path of the executable, so a normal start never yields an
            // empty array.
            if (!Environment.GetCommandLineArgs().Any())
            {
                return new string[]{};
            }
            return Environment.GetCommandLineArgs();
        }

        /// <summary>
        /// Returns the value of the command line argument for parameter.
        /// Internally GetCommandLineArguments is used and for each argument an .split occurs with "=" and ":" and the left part 
        /// is compared with the parameterName.
        /// </summary>
        /// <param name="parameterName"></param>
        /// <returns></returns>
        public static string GetParameter(string parameterName)
        {
            if (string.IsNullOrWhiteSpace(parameterName))
            {
                return string.Empty;
            }

            // Matching ignores case, because both sides are lowered.
            var validatorString = parameterName.ToLower();

            var commandLineargs = GetCommandLineArguments();
            foreach (var arg in commandLineargs)
            {
                // The key left of the separator must equal the name, so "ship" does not match
                // "shipid=2". An argument without a value is skipped.
                if (arg.ToLower().StartsWith(validatorString) || arg.ToLower().StartsWith("/"+validatorString))
                {
                    // /parametername is also possible like /shipid=2
                    var keyvalue = arg.Split(new[] { ":", "=", " " }, 2, StringSplitOptions.RemoveEmptyEntries);
                    if (keyvalue.Length > 1 && keyvalue[0].ToLower().TrimStart('/') == validatorString)
                    {
                        return keyvalue[1];
                    }

                }                
            }

            return string.Empty;
        }

        /// <summary>
        /// A flag must match the whole argument, with or without a leading slash, ignoring case and
        /// surrounding spaces.
        /// </summary>
        public static bool ParameterExists(string parameterName)
        {
            if (string.IsNullOrWhiteSpace(parameterName))
            {
                return false;
            }

            var commandLineargs = GetCommandLineArguments();
            foreach (var arg in commandLineargs)
            {
                if (arg.ToLower().Trim().Equals(parameterName.ToLower().Trim()) || arg.ToLower().Trim().Equals("/" + parameterName.ToLower().Trim()))
                {
                    return true;

                }
            }

            return false;
        }

        /// <summary>
        /// Returns command line argument by index. This is the command line argument string. 
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>        
        public static string GetParameter(int index)
        {
            var args = GetCommandLineArguments();
            // Index 0 returns the executable path. An out-of-range index gives an empty string.
            if ((index > -1) && (index < args.Length))
            {
                return args[index];
            }
            return string.Empty;
        }
    }
}

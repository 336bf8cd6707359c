/*
 * Checks through the Windows wininet API whether the machine has an internet connection and logs
 * the result; any failure counts as offline.
 */
using System;
using System.Runtime.InteropServices;
using log4net;

namespace LorreLor.Cache
{
    public class ConnectivityTool
    {
        private readonly ILog _logger;

        public ConnectivityTool(ILog logger)
        {
            _logger = logger;
        }
        
        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int connDescription, int reservedValue);

        private static bool IsConnectionAvailable()
        {
            int desc;
            // The connection-description flags are discarded; only the returned bool is used.
            return InternetGetConnectedState(out desc, 0);
        }
        
        public bool IsClientConnectedWithInternet()
        {
            try
            {
                var isConnected = IsConnectionAvailable();
                _logger.Info("Network status: " + (isConnected ? "active" : "offline"));
                return isConnected;
            }
            catch (Exception eek)
            {
                // Failures such as a missing wininet.dll are logged at Info level and reported as
                // no connection.
                _logger.Info("Network status cannot be determined", eek);
                return false;
            }
        }
        
    }
}

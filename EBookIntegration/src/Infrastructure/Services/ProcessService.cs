/*
 * Starts programs in a normal, visible window and reports whether any process with a given name is
 * running.
 */
using System.Diagnostics;

namespace EBookIntegration.Infrastructure.Services
{
    public class ProcessService : IProcessService
    {
        public void Start(string filename, string arguments)
        {
            Process.Start(new ProcessStartInfo { Arguments = arguments, FileName = filename, WindowStyle = ProcessWindowStyle.Normal, CreateNoWindow = false });
        }

        public bool IsProcessRunning(string process)
        {
            return Process.GetProcessesByName(process).Length > 0;
        }
    }
}

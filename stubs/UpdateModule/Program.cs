// Stand-in for the update module (outside code) that LorreLor's UpdateManager starts beside the
// application: "/justcheck" asks whether an update is there, "/checknow -restartapp ..." applies it.
// It prints the command line it was started with and exits with the code in the environment
// variable UPDATE_MODULE_EXIT_CODE (the update server's answer it stands in for); without it there
// is no server to ask and it exits with 1.
using System;

namespace UpdateModule
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("update module: " + string.Join(" ", args));
            var exitCode = Environment.GetEnvironmentVariable("UPDATE_MODULE_EXIT_CODE");
            return exitCode == null ? 1 : int.Parse(exitCode);
        }
    }
}

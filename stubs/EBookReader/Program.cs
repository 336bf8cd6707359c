// Stand-in for the e-book reader program that EBookIntegration starts with a book and a page.
// It appends the command line it was started with, each argument in quotes, as one line to the
// file named by EBOOK_READER_RECORD (else "ebook reader.txt" beside it), then stays running a
// short while, as the open reader would, so it can be found by its process name.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace EBookReader
{
    public static class Program
    {
        private const string RenamedVariable = "EBOOK_READER_RENAMED";

        public static void Main(string[] args)
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            // Mono names a process after the file it executes (/proc/<pid>/exe), for a managed
            // program the mono runtime, and names its own children by that file's full path. So on
            // Unix the stand-in hands over to itself run by a copy of the runtime named
            // "ebook reader", started as its own child, and ends.
            if (Environment.OSVersion.Platform == PlatformID.Unix && Environment.GetEnvironmentVariable(RenamedVariable) == null)
            {
                var runtime = Path.Combine(folder, "ebook reader");
                if (!File.Exists(runtime))
                {
                    var copy = runtime + "." + Guid.NewGuid().ToString("N");
                    File.Copy("/proc/self/exe", copy);
                    rename(copy, runtime);
                }
                var reader = new ProcessStartInfo(runtime, string.Join(" ", new[] { typeof(Program).Assembly.Location }.Concat(args).Select(Quote))) { UseShellExecute = false };
                reader.EnvironmentVariables[RenamedVariable] = "1";
                Process.Start(reader);
                return;
            }

            var record = Environment.GetEnvironmentVariable("EBOOK_READER_RECORD");
            if (string.IsNullOrEmpty(record))
                record = Path.Combine(folder, "ebook reader.txt");
            File.AppendAllText(record, string.Join(" ", args.Select(Quote)) + Environment.NewLine);
            Thread.Sleep(TimeSpan.FromSeconds(2));
        }

        private static string Quote(string argument)
        {
            return "\"" + argument + "\"";
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int rename(string oldPath, string newPath);
    }
}

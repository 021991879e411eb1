// Stand-in for the product's SyncGacutil.exe and SyncGacutil_40.exe, which can't be had here.
// The build lays this one program under both names. It hands "/i <file>" and "/u <name>" on to
// Mono's gacutil, with a cache root beside it named after the tool (SyncGacutil/ or
// SyncGacutil_40/), so the 2.0 and 4.0 caches stay apart as on Windows, and returns gacutil's
// exit code.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace SyncGacutil
{
    class Program
    {
        static int Main(string[] args)
        {
            string tool = Assembly.GetEntryAssembly().Location;
            string root = Path.Combine(Path.GetDirectoryName(tool), Path.GetFileNameWithoutExtension(tool));
            string arguments = string.Empty;
            foreach (string arg in args)
            {
                arguments += "\"" + arg + "\" ";
            }
            ProcessStartInfo psi = new ProcessStartInfo("gacutil", arguments + "-root \"" + root + "\"");
            psi.UseShellExecute = false;
            Process proc = Process.Start(psi);
            proc.WaitForExit();
            return proc.ExitCode;
        }
    }
}

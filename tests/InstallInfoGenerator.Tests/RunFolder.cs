using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Microsoft.Win32;
using Xunit;

// Every test shares the run's registry store, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InstallInfoGenerator.Tests
{
    /// <summary>
    /// A temp copy of the build's output (the run folder and "Find IIS Port Number" beside it),
    /// HKLM\SOFTWARE in the test run's own registry store (emptied again on Dispose), and the built
    /// program started in the run folder under Mono as a user would.
    /// </summary>
    sealed class RunFolder : IDisposable
    {
        static readonly string BuildFolder = typeof(RunFolder).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "RunFolder").Value;

        static RunFolder()
        {
            // Mono reads this once, on the process's first registry call; the program inherits it.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "iig-registry-" + Guid.NewGuid().ToString("N")));
        }

        public readonly string Root = Path.Combine(Path.GetTempPath(), "iig-" + Guid.NewGuid().ToString("N"));
        public readonly string Work;
        public readonly string Report;
        public readonly ProcessStartInfo Start = new ProcessStartInfo("mono");
        public string Output;

        public RunFolder()
        {
            Directory.CreateDirectory(Root);
            // cp keeps the run bit that Mono needs to start the stand-in exes.
            Process.Start("cp", "-r \"" + BuildFolder + "\" \"" + BuildFolder + "/../Find IIS Port Number\" \"" + Root + "\"").WaitForExit();
            Work = Path.Combine(Root, Path.GetFileName(BuildFolder));
            Report = Path.Combine(Work, "InstallInfo.xml");
            Start.WorkingDirectory = Work;
            Start.UseShellExecute = false;
            Start.RedirectStandardOutput = true;
            Start.EnvironmentVariables["MONO_IOMAP"] = "all";
        }

        /// <summary>Writes a value under HKLM\SOFTWARE\key.</summary>
        public void Set(string key, string name, object value)
        {
            using (RegistryKey written = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\" + key))
            {
                written.SetValue(name, value);
                written.Flush();
            }
        }

        /// <summary>
        /// Makes Root/name with the given files (a name ending in / is a folder) and returns it
        /// with a trailing separator, as the registry's install folders are written.
        /// </summary>
        public string Folder(string name, params string[] entries)
        {
            string folder = Path.Combine(Root, name) + "/";
            Directory.CreateDirectory(folder);
            foreach (string entry in entries)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(folder + entry));
                if (!entry.EndsWith("/"))
                    File.WriteAllText(folder + entry, entry);
            }
            return folder;
        }

        public int Run(params string[] args)
        {
            Start.Arguments = "InstallInfoGenerator.exe " + string.Join(" ", args);
            using (Process program = Process.Start(Start))
            {
                Output = program.StandardOutput.ReadToEnd();
                program.WaitForExit();
                return program.ExitCode;
            }
        }

        /// <summary>The text of each child of the report's first element of that name, in order.</summary>
        public string[] Section(string name)
        {
            return ReportDocument().GetElementsByTagName(name)[0].ChildNodes.Cast<XmlNode>().Select(n => n.InnerText).ToArray();
        }

        public string Value(string xpath)
        {
            return ReportDocument().SelectSingleNode(xpath).InnerText;
        }

        XmlDocument ReportDocument()
        {
            XmlDocument report = new XmlDocument();
            report.Load(Report);
            return report;
        }

        public void Dispose()
        {
            Directory.Delete(Root, true);
            Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE", false);
        }
    }
}

/*
 * Points the registry's samples folder for the exe's own version at Root/samples, runs the
 * program, and checks the files it writes. An earlier report's framework version must survive into
 * the new report. A copy of the report must land in each listed sample folder that exists and
 * nowhere else. Failures must append separated entries to InstallInfo.log. Without the template,
 * the run exits with 0 and leaves neither report nor log.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace InstallInfoGenerator.Tests
{
    /// <summary>The carried framework version, the samples' copies of the report and the error log.</summary>
    public class CopyTests
    {
        /// <summary>
        /// Paths relative to the samples folder; Samples() appends / to each so RunFolder.Folder
        /// makes them as folders rather than files.
        /// </summary>
        static readonly string[] SampleFolders = { "Config", "Silverlight/SilverlightSampleBrowser.Web", "BI/Silverlight/SampleBrowser/SilverlightSampleBrowser.Web" };

        /// <summary>
        /// Points SamplesFolder at Root/samples for the exe's version and makes the given sample
        /// folders.
        /// </summary>
        static string Samples(RunFolder run, params string[] folders)
        {
            string samples = run.Folder("samples", folders.Select(folder => folder + "/").ToArray());
            // The key is named after the assembly version read from the built exe, so the test
            // follows whatever version the build stamps; its default value holds the folder, which
            // ends in / so a folder name can be appended directly.
            run.Set(@"Syncfusion\Essential Suite\SamplesFolder\" + AssemblyName.GetAssemblyName(Path.Combine(run.Work, "InstallInfoGenerator.exe")).Version, "", samples);
            return samples;
        }

        [Fact]
        public void ThePreviousFrameworkVersionIsCarriedIntoTheReportAndEveryCopy()
        {
            using (RunFolder run = new RunFolder())
            {
                string samples = Samples(run, SampleFolders);
                // An earlier report equal to the template but with 4.5 where it has 4.0, so the
                // new report can be told apart from a fresh one.
                File.WriteAllText(run.Report, File.ReadAllText(Path.Combine(run.Work, "InstallInfoTemplate.xml")).Replace(">4.0<", ">4.5<"));

                Assert.Equal(0, run.Run("true", "remove"));

                Assert.Equal("4.5", run.Value("InstallInfo/CurrentTargetFrameworkVersion"));
                foreach (string folder in SampleFolders)
                    Assert.Equal(File.ReadAllText(run.Report), File.ReadAllText(samples + folder + "/InstallInfo.xml"));

                File.Delete(run.Report);
                Assert.Equal(0, run.Run("true", "remove"));

                // With no earlier report the version falls back to 4.0.
                Assert.Equal("4.0", run.Value("InstallInfo/CurrentTargetFrameworkVersion"));
                Assert.Equal(File.ReadAllText(run.Report), File.ReadAllText(samples + "Config/InstallInfo.xml"));
            }
        }

        [Fact]
        public void TheReportIsCopiedIntoTheSampleFoldersThatExistAndNowhereElse()
        {
            using (RunFolder run = new RunFolder())
            {
                string samples = Samples(run, SampleFolders[0], SampleFolders[2]);

                Assert.Equal(0, run.Run("false", "none"));

                // GetFiles gives no fixed order; sorting by path length puts Config first as the
                // shorter name, and exactly two files show nothing went to the missing middle
                // folder.
                Assert.Equal(new[] { samples + SampleFolders[0] + "/InstallInfo.xml", samples + SampleFolders[2] + "/InstallInfo.xml" },
                    Directory.GetFiles(samples, "*", SearchOption.AllDirectories).OrderBy(file => file.Length));
            }
        }

        [Fact]
        public void ErrorsAreLoggedOneAfterAnotherAndAMissingTemplateWritesNoReport()
        {
            using (RunFolder run = new RunFolder())
            {
                string log = Path.Combine(run.Work, "InstallInfo.log");
                string rule = new string('*', 65);
                // The run gets a report with an empty root and a v4.0 Compact Edition key with
                // Version but no InstallDir; with these it must exit with 1, still write the
                // version, and log two entries.
                File.WriteAllText(run.Report, "<InstallInfo />");
                run.Set(@"Microsoft\Microsoft SQL Server Compact Edition\v4.0", "Version", "4.0.8482.1");

                Assert.Equal(1, run.Run("false", "none"));

                Assert.Equal("4.0", run.Value("InstallInfo/CurrentTargetFrameworkVersion"));
                // Each entry ends with the 65-star rule, so two entries split into three parts
                // with the last empty; the second starts with a blank line, so entries are joined
                // by CRLF pairs.
                string[] entries = File.ReadAllText(log).Split(new[] { rule }, System.StringSplitOptions.None);
                Assert.Equal(3, entries.Length);
                Assert.StartsWith("Date Time : ", entries[0]);
                Assert.StartsWith("\r\n\r\nDate Time : ", entries[1]);
                Assert.All(entries.Take(2), entry => Assert.Contains("\r\n\r\nError Details : ", entry));
                Assert.Equal("", entries[2]);

                File.Delete(log);
                // The first run's report is still on disk, so the check below shows a run without
                // a template removes it rather than only skipping the write.
                File.Delete(Path.Combine(run.Work, "InstallInfoTemplate.xml"));

                Assert.Equal(0, run.Run("false", "none"));

                Assert.False(File.Exists(run.Report));
                Assert.False(File.Exists(log));
            }
        }
    }
}

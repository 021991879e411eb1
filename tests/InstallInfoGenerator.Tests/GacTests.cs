/*
 * Builds a strong-named library in the run folder's 2.0 and 4.0 subfolders, runs the program with
 * install, remove or reinstall, and inspects the caches SyncGacutil.exe and SyncGacutil_40.exe
 * keep beside themselves. The 4.0 cache fills only when the registry names a version 4 framework.
 * With both tools gone the program prints a message but still writes the report.
 */
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Security.Cryptography;
using Xunit;

namespace InstallInfoGenerator.Tests
{
    /// <summary>
    /// The GAC step through the stand-in SyncGacutil.exe and SyncGacutil_40.exe, each of which keeps
    /// its cache in a folder of its own name beside it.
    /// </summary>
    public class GacTests
    {
        /// <summary>Makes a strong-named InstallInfoLibrary.dll in 2.0/ and 4.0/ of the run folder.</summary>
        static RunFolder WithLibrary()
        {
            RunFolder run = new RunFolder();
            AssemblyName name = new AssemblyName("InstallInfoLibrary");
            name.Version = new Version(1, 0, 0, 0);
            // gacutil accepts only strong-named assemblies, so the library, which holds just an
            // empty module, is signed with a freshly made 1024-bit RSA key pair.
            name.KeyPair = new StrongNameKeyPair(new RSACryptoServiceProvider(1024).ExportCspBlob(true));
            string folder = Path.Combine(run.Work, "2.0");
            Directory.CreateDirectory(folder);
            AssemblyBuilder library = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, folder);
            library.DefineDynamicModule("InstallInfoLibrary", "InstallInfoLibrary.dll");
            library.Save("InstallInfoLibrary.dll");
            Directory.CreateDirectory(Path.Combine(run.Work, "4.0"));
            // The same file goes to 4.0/, so both caches are checked against one assembly.
            File.Copy(Path.Combine(folder, "InstallInfoLibrary.dll"), Path.Combine(run.Work, "4.0", "InstallInfoLibrary.dll"));
            return run;
        }

        static bool InCache(RunFolder run, string tool)
        {
            // Mono's gacutil places installs under <root>/mono/gac/<name>/; exactly one file
            // beneath that folder counts as installed, so a leftover second copy fails the check
            // too.
            string cached = Path.Combine(run.Work, tool, "mono", "gac", "InstallInfoLibrary");
            return Directory.Exists(cached) && Directory.GetFiles(cached, "InstallInfoLibrary.dll", SearchOption.AllDirectories).Length == 1;
        }

        [Fact]
        public void InstallRemoveAndReinstallFillAndEmptyBothCachesWithDotNet4()
        {
            using (RunFolder run = WithLibrary())
            {
                // A version 4 Client key is what lets the 4.0 tool be used; the next test leaves
                // it out.
                run.Set(@"Microsoft\NET Framework Setup\NDP\v4\Client", "Version", "4.0.30319");

                Assert.Equal(0, run.Run("false", "install"));
                Assert.True(InCache(run, "SyncGacutil"));
                Assert.True(InCache(run, "SyncGacutil_40"));

                Assert.Equal(0, run.Run("false", "remove"));
                Assert.False(InCache(run, "SyncGacutil"));
                Assert.False(InCache(run, "SyncGacutil_40"));

                Assert.Equal(0, run.Run("false", "reinstall"));
                Assert.True(InCache(run, "SyncGacutil"));
                Assert.True(InCache(run, "SyncGacutil_40"));
            }
        }

        [Fact]
        public void InstallWithoutDotNet4FillsOnlyThe20Cache()
        {
            using (RunFolder run = WithLibrary())
            {
                // The exit code is not checked here, only the caches.
                run.Run("false", "install");

                Assert.True(InCache(run, "SyncGacutil"));
                Assert.False(InCache(run, "SyncGacutil_40"));
            }
        }

        [Fact]
        public void WithoutTheToolsTheMessageIsPrintedAndTheReportStillWritten()
        {
            using (RunFolder run = new RunFolder())
            {
                File.Delete(Path.Combine(run.Work, "SyncGacutil.exe"));
                File.Delete(Path.Combine(run.Work, "SyncGacutil_40.exe"));

                run.Run("false", "install");

                Assert.Contains("Please install the Microsoft .NET Framework", run.Output);
                Assert.True(File.Exists(run.Report));
            }
        }
    }
}

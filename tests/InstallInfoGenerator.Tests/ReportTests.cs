/*
 * Fills the run's registry, and the run folder where a path must exist, runs the program, and
 * reads the report back section by section, comparing each child by position. The large test sets
 * nearly every slot to fix the order of every section. The others each leave out or change one
 * input and show a slot staying empty, moving or falling back. Folders made by RunFolder.Folder
 * end in /, while the program joins further parts with \, as the expected SDK paths show.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace InstallInfoGenerator.Tests
{
    public class ReportTests
    {
        [Fact]
        public void FewerThanTwoArgumentsPrintTheMessageAndWriteNoReport()
        {
            using (RunFolder run = new RunFolder())
            {
                // The exit code is 0 even here, so only the message and the missing report show
                // the arguments were rejected.
                Assert.Equal(0, run.Run("true"));
                Assert.Contains("Please Pass the Correct number of arguments", run.Output);
                Assert.False(File.Exists(run.Report));
            }
        }

        [Fact]
        public void AFilledRegistryFillsEverySectionOfTheReport()
        {
            using (RunFolder run = new RunFolder())
            {
                // Newest first; vside is filled version by version and, within each, in ides
                // order, so its index is 4 × version index + ide index: vside[0] is VisualStudio
                // 12.0, vside[12] is 9.0 and vside[16] is 8.0, the ones the framework sections use
                // below.
                string[] ideVersions = { "12.0", "11.0", "10.0", "9.0", "8.0" };
                string[,] ides = { { "VisualStudio", "devenv.exe" }, { "VCSExpress", "VCSExpress.exe" }, { "VBExpress", "VBExpress.exe" }, { "VWDExpress", "VWDExpress.exe" } };
                List<string> vside = new List<string>();
                foreach (string version in ideVersions)
                {
                    for (int i = 0; i < ides.GetLength(0); i++)
                    {
                        // Each install dir gets its exe and a PublicAssemblies folder; the
                        // framework sections report that folder as dir + PublicAssemblies, with no
                        // trailing separator.
                        string dir = run.Folder(ides[i, 0] + version, ides[i, 1], "PublicAssemblies/");
                        run.Set(@"Microsoft\" + ides[i, 0] + @"\" + version, "InstallDir", dir);
                        vside.Add(dir + ides[i, 1]);
                    }
                }

                string msbuild20 = run.Folder("msbuild20", "Msbuild.exe");
                string msbuild35 = run.Folder("msbuild35", "Msbuild.exe");
                string msbuild40 = run.Folder("msbuild40", "Msbuild.exe");
                run.Set(@"Microsoft\NET Framework Setup\NDP\v2.0.50727", "Version", "2.0.50727.4927");
                // An int is stored as a DWORD and comes back in the report as its decimal text, 2
                // here.
                run.Set(@"Microsoft\NET Framework Setup\NDP\v2.0.50727", "SP", 2);
                run.Set(@"Microsoft\MSBuild\ToolsVersions\2.0", "MSBuildToolsPath", msbuild20);
                run.Set(@"Microsoft\NET Framework Setup\NDP\v3.5", "Version", "3.5.30729.4926");
                run.Set(@"Microsoft\NET Framework Setup\NDP\v3.5", "SP", 1);
                run.Set(@"Microsoft\MSBuild\ToolsVersions\3.5", "MSBuildToolsPath", msbuild35);
                run.Set(@"Microsoft\NET Framework Setup\NDP\v4\Client", "Version", "4.5.50709");
                run.Set(@"Microsoft\MSBuild\ToolsVersions\4.0", "MSBuildToolsPath", msbuild40);

                // The first two browser versions come out cut to major.minor (8.0.7601.17514 to
                // 8.0, 3.5.19 (en-US) to 3.5), the third slot has no key and stays empty, and the
                // last is kept whole.
                run.Set(@"Microsoft\Internet Explorer", "Version", "8.0.7601.17514");
                run.Set(@"Mozilla\Mozilla Firefox", "CurrentVersion", "3.5.19 (en-US)");
                run.Set(@"Apple Computer, Inc.\Safari", "Version", "5.34.57.2");

                string[] mvcKeys = { @"ASP.NET\ASP.NET MVC 1.0", "ASP.NET MVC 2", @"ASP.NET MVC 2\Visual Studio 2008", @"ASP.NET MVC 2\Visual Studio 2010", "ASP.NET MVC 3", @"ASP.NET MVC 3\Visual Studio 2010", @"ASP.NET MVC 3\Visual Studio 11", "ASP.NET MVC 4", @"ASP.NET MVC 4\Visual Studio 2010", @"ASP.NET MVC 4\Visual Studio 11" };
                List<string> mvc = new List<string>();
                foreach (string key in mvcKeys)
                {
                    // A distinct InstallPath per key makes the ASPMVC section show one slot per
                    // key, in mvcKeys order.
                    run.Set(@"Microsoft\" + key, "InstallPath", @"C:\" + key + @"\");
                    mvc.Add(@"C:\" + key + @"\");
                }

                run.Set(@"Microsoft\Silverlight", "Version", "5.0.61118.0");
                run.Set(@"Microsoft\Microsoft SDKs\WindowsPhone\v7.1\Install Path", "Install Path", @"C:\WP71\");
                run.Set(@"Microsoft\Microsoft SDKs\WindowsPhone\v8.0", "InstallationFolder", @"C:\WP80\");

                string inetsrv = run.Folder("inetsrv", "config/");
                // One site with one http binding on *:8081: gives port 8081, which the
                // FindIISPortNo helper takes from between the first two colons and the program
                // puts in the last IIS slot.
                File.WriteAllText(inetsrv + "config/applicationHost.config", "<configuration><system.applicationHost><sites><site name=\"Default Web Site\"><bindings><binding protocol=\"http\" bindingInformation=\"*:8081:\" /></bindings></site></sites></system.applicationHost></configuration>");
                // Version 7.5 puts the InstallPath in IIS slot 1 and, with the management assembly
                // present, lets the port be asked for.
                run.Set(@"Microsoft\INetStp", "VersionString", "Version 7.5");
                run.Set(@"Microsoft\INetStp", "InstallPath", inetsrv);
                run.Set(@"Microsoft\IISExpress\7.0", "InstallPath", @"C:\IISExpress70\");
                run.Set(@"Microsoft\IISExpress\7.5", "InstallPath", @"C:\IISExpress75\");
                run.Set(@"Microsoft\IISExpress\8.0", "InstallPath", @"C:\IISExpress80\");

                string devServer = run.Folder("devserver", "WebDev.WebServer.EXE");
                // A Path without a trailing separator still names the file inside it.
                run.Set(@"Microsoft\ASP.NET\2.0.507271.0", "Path", devServer.TrimEnd('/'));
                run.Set(@"Microsoft\NET Framework Setup\NDP\v3.0\Setup\Windows Communication Foundation", "RuntimeInstallPath", @"C:\WCF\");

                string sdk20 = run.Folder("sdk20", "bin/gacutil.exe");
                string sdk60 = run.Folder("sdk60A", "bin/gacutil.exe");
                // 7.0A has both a bin and a NETFX 4.0 Tools gacutil, so it contributes two gacutil
                // paths.
                string sdk70 = run.Folder("sdk70A", "bin/gacutil.exe", "bin/NETFX 4.0 Tools/gacutil.exe");
                string sdk80 = run.Folder("sdk80A", "bin/NETFX 4.0 Tools/gacutil.exe");
                string sdk81 = run.Folder("sdk81A", "bin/NETFX 4.5.1 Tools/gacutil.exe");
                run.Set(@"Microsoft\Microsoft SDKs\.NETFramework\v2.0", "InstallationFolder", sdk20);
                run.Set(@"Microsoft\Microsoft SDKs\Windows\v6.0A", "InstallationFolder", sdk60);
                run.Set(@"Microsoft\Microsoft SDKs\Windows\v7.0A", "InstallationFolder", sdk70);
                run.Set(@"Microsoft\Microsoft SDKs\Windows\v8.0A", "InstallationFolder", sdk80);
                run.Set(@"Microsoft\Microsoft SDKs\Windows\v8.1A", "InstallationFolder", sdk81);
                foreach (string version in new[] { "5.0", "4.0", "3.0" })
                    run.Set(@"Microsoft\Microsoft SDKs\Silverlight\v" + version + @"\Install Path", "Install Path", @"C:\SilverlightSDK" + version + @"\");

                // Both SQL loops write oldest first, yet the SQLServer section lists 110, 100, 90,
                // then v4.0, v3.5, v3.1.
                foreach (string version in new[] { "90", "100", "110" })
                    run.Set(@"Microsoft\Microsoft SQL Server\" + version, "VerSpecificRootDir", @"C:\SQL\" + version + @"\");
                foreach (string version in new[] { "v3.1", "v3.5", "v4.0" })
                    run.Set(@"Microsoft\Microsoft SQL Server Compact Edition\" + version, "InstallDir", @"C:\SQLCE\" + version + @"\");

                string suite = @"Syncfusion\Essential Suite\";
                run.Set(suite + @"InstalledVersions\10.1.0.43", "", @"C:\Syncfusion\10.1.0.43\");
                // Value names other than the default and BootstrapperPath make up Platforms, which
                // reads ASP.NET,WindowsForms,WPF rather than the order written here.
                run.Set(suite + @"InstalledVersions\10.1.0.43", "WindowsForms", "");
                run.Set(suite + @"InstalledVersions\10.1.0.43", "BootstrapperPath", @"C:\Syncfusion\Bootstrapper\");
                run.Set(suite + @"InstalledVersions\10.1.0.43", "ASP.NET", "");
                run.Set(suite + @"InstalledVersions\10.1.0.43", "WPF", "");
                run.Set(suite + @"InstalledVersions\11.2.0.25", "", @"C:\Syncfusion\11.2.0.25\");
                run.Set(suite + @"InstalledVersions\11.2.0.25", "Silverlight", "");
                // Read at fixed positions: the digits at 2, 4, 8 and 12 name version 10.1.0.
                run.Set(suite + @"InstalledVersions\Keys", "@a1b0cde1fgh0=", "");
                // Each SamplesFolder entry is matched to the installed version of the same full
                // name and becomes its SamplePath.
                run.Set(suite + @"SamplesFolder\10.1.0.43", "", @"C:\Syncfusion\10.1.0.43\Samples\");
                run.Set(suite + @"SamplesFolder\11.2.0.25", "", @"C:\Syncfusion\11.2.0.25\Samples\");

                // With this variable set, the OS section's last slot must read x64.
                run.Start.EnvironmentVariables["ProgramFiles(x86)"] = "/opt";

                Assert.Equal(0, run.Run("true", "install"));

                // Stays 4.0 although the version 4 Client key says 4.5.50709, so the current
                // target is not taken from that key.
                Assert.Equal("4.0", run.Value("InstallInfo/CurrentTargetFrameworkVersion"));
                // True with "true" passed as the first argument.
                Assert.Equal("True", run.Value("InstallInfo/EssentialStudios/MinimalInstall"));
                // vside[16] is Root/VisualStudio8.0/devenv.exe; swapping the exe name gives
                // Root/VisualStudio8.0/PublicAssemblies, the folder 2.0 takes, while 3.5 takes
                // 9.0's through vside[12].
                Assert.Equal(new[] { "2.0.50727.4927", "2", msbuild20 + "Msbuild.exe", vside[16].Replace("devenv.exe", "PublicAssemblies") }, run.Section("Framework20"));
                Assert.Equal(new[] { "3.5.30729.4926", "1", msbuild35 + "Msbuild.exe", vside[12].Replace("devenv.exe", "PublicAssemblies") }, run.Section("Framework35"));
                // v8.1A has an InstallationFolder, so 4.5 takes its assemblies from Visual Studio 12.0.
                Assert.Equal(new[] { "4.5.50709", "", msbuild40 + "Msbuild.exe", vside[0].Replace("devenv.exe", "PublicAssemblies") }, run.Section("Framework40"));
                Assert.Equal(new[] { "8.0", "3.5", "", "5.34.57.2" }, run.Section("Browsers"));
                Assert.Equal(mvc.ToArray(), run.Section("ASPMVC"));
                Assert.Equal(vside.ToArray(), run.Section("VSIDE"));
                // Only 5.0.61118.0 fills a slot; the other two Silverlight slots have no input
                // here.
                Assert.Equal(new[] { "5.0.61118.0", "", "" }, run.Section("Silverlight"));
                Assert.Equal(new[] { @"C:\WP71\", @"C:\WP80\" }, run.Section("WindowsPhone"));
                // By index: 1 holds the 7.5 install path as written, 5 to 7 the IIS Express paths
                // newest first, 8 the port; the rest have no input here.
                Assert.Equal(new[] { "", inetsrv, "", "", "", @"C:\IISExpress80\", @"C:\IISExpress75\", @"C:\IISExpress70\", "8081" }, run.Section("IIS"));
                Assert.Equal(new[] { devServer + "WebDev.WebServer.EXE", "", "", "", "" }, run.Section("ASPServer"));
                Assert.Equal(new[] { @"C:\WCF\" }, run.Section("HttpActivation"));
                // Install folders from 8.1A down to 2.0, then gacutil paths with the 4.x Tools
                // ones first, then the Silverlight SDK paths from 5.0 down to 3.0.
                Assert.Equal(new[] { sdk81, sdk80, sdk70, sdk60, sdk20,
                    sdk81 + @"bin\NETFX 4.5.1 Tools\gacutil.exe", sdk80 + @"bin\NETFX 4.0 Tools\gacutil.exe", sdk70 + @"bin\NETFX 4.0 Tools\gacutil.exe",
                    sdk70 + @"bin\gacutil.exe", sdk60 + @"bin\gacutil.exe", sdk20 + @"bin\gacutil.exe",
                    @"C:\SilverlightSDK5.0\", @"C:\SilverlightSDK4.0\", @"C:\SilverlightSDK3.0\" }, run.Section("SDK"));
                // The first two OS slots stay empty; the third must equal the test process's own
                // OSVersion.
                Assert.Equal(new[] { "", "", Environment.OSVersion.Version.ToString(), "x64" }, run.Section("OS"));
                Assert.Equal(new[] { @"C:\SQL\110\", @"C:\SQL\100\", @"C:\SQL\90\", @"C:\SQLCE\v4.0\", @"C:\SQLCE\v3.5\", @"C:\SQLCE\v3.1\" }, run.Section("SQLServer"));
                Assert.Equal(new[] { "" }, run.Section("MSIExec"));

                string studio = "InstallInfo/EssentialStudios/EssentialStudio[@Version='{0}']/";
                Assert.Equal("@a1b0cde1fgh0=", run.Value(string.Format(studio, "10.1.0.43") + "Keys"));
                Assert.Equal(@"C:\Syncfusion\10.1.0.43\", run.Value(string.Format(studio, "10.1.0.43") + "InstalledPath"));
                Assert.Equal("ASP.NET,WindowsForms,WPF", run.Value(string.Format(studio, "10.1.0.43") + "Platforms"));
                Assert.Equal(@"C:\Syncfusion\10.1.0.43\Samples\", run.Value(string.Format(studio, "10.1.0.43") + "SamplePath"));
                Assert.Equal("", run.Value(string.Format(studio, "11.2.0.25") + "Keys"));
                Assert.Equal(@"C:\Syncfusion\11.2.0.25\", run.Value(string.Format(studio, "11.2.0.25") + "InstalledPath"));
                Assert.Equal("Silverlight", run.Value(string.Format(studio, "11.2.0.25") + "Platforms"));
                Assert.Equal(@"C:\Syncfusion\11.2.0.25\Samples\", run.Value(string.Format(studio, "11.2.0.25") + "SamplePath"));
            }
        }

        [Fact]
        public void VersionsOutsideTheKnownOnesLeaveTheirSlotsEmpty()
        {
            using (RunFolder run = new RunFolder())
            {
                // Every version here is one the program has no slot for: browsers 9.0 and 3.6,
                // Silverlight 5.1, IIS 8.5 and IIS Express 10.0.
                run.Set(@"Microsoft\Internet Explorer", "Version", "9.0.8112.16421");
                run.Set(@"Mozilla\Mozilla Firefox", "CurrentVersion", "3.6.13 (en-US)");
                run.Set(@"Microsoft\Silverlight", "Version", "5.1.10411.0");
                run.Set(@"Microsoft\INetStp", "VersionString", "Version 8.5");
                run.Set(@"Microsoft\INetStp", "InstallPath", @"C:\inetsrv\");
                run.Set(@"Microsoft\IISExpress\10.0", "InstallPath", @"C:\IISExpress10\");

                run.Run("false", "none");

                Assert.Equal(new[] { "", "", "", "" }, run.Section("Browsers"));
                Assert.Equal(new[] { "", "", "" }, run.Section("Silverlight"));
                // The 8.5 InstallPath lands in no slot, so IIS placement goes by version and not
                // by the path alone.
                Assert.Equal(new[] { "", "", "", "", "", "", "", "", "" }, run.Section("IIS"));
            }
        }

        [Fact]
        public void IISIsAskedForItsPortOnlyFrom7OnWithItsManagementAssembly()
        {
            using (RunFolder run = new RunFolder())
            {
                string inetsrv = run.Folder("inetsrv", "config/");
                File.WriteAllText(inetsrv + "config/applicationHost.config", "<configuration><system.applicationHost><sites><site name=\"Default Web Site\"><bindings><binding protocol=\"http\" bindingInformation=\"*:8081:\" /></bindings></site></sites></system.applicationHost></configuration>");
                run.Set(@"Microsoft\INetStp", "InstallPath", inetsrv);
                // With 6.0 the path moves to IIS slot 3 and the port slot stays empty, though
                // applicationHost.config gives 8081.
                run.Set(@"Microsoft\INetStp", "VersionString", "Version 6.0");

                run.Run("false", "none");
                Assert.Equal(new[] { "", "", "", inetsrv, "", "", "", "", "" }, run.Section("IIS"));

                run.Set(@"Microsoft\INetStp", "VersionString", "Version 7.5");
                // At 7.5 the path is back in slot 1, but with Microsoft.Web.Administration.dll
                // gone from the run folder no port is asked for.
                File.Delete(Path.Combine(run.Work, "Microsoft.Web.Administration.dll"));

                run.Run("false", "none");
                Assert.Equal(new[] { "", inetsrv, "", "", "", "", "", "", "" }, run.Section("IIS"));
            }
        }

        [Fact]
        public void MVCFallsBackToTheRuntimeSubkeyWhenTheRootKeyHasNoInstallPath()
        {
            using (RunFolder run = new RunFolder())
            {
                // The root key has only a Version; the path comes from its Runtime subkey and
                // lands in slot 1, the position of ASP.NET MVC 2 in the large test's mvcKeys
                // order.
                run.Set(@"Microsoft\ASP.NET MVC 2", "Version", "2.0.50217.0");
                run.Set(@"Microsoft\ASP.NET MVC 2\Runtime", "InstallPath", @"C:\MVC2\Runtime\");

                run.Run("false", "none");

                Assert.Equal(new[] { "", @"C:\MVC2\Runtime\", "", "", "", "", "", "", "", "" }, run.Section("ASPMVC"));
            }
        }

        [Fact]
        public void Framework40TakesItsAssembliesFromTheVisualStudioThatItsVersionNames()
        {
            using (RunFolder run = new RunFolder())
            {
                string[] assemblies = new string[3];
                foreach (int version in new[] { 10, 11, 12 })
                {
                    // Only PublicAssemblies is made, with no devenv.exe, so choosing the folder
                    // does not depend on the exe being there.
                    string dir = run.Folder("VisualStudio" + version, "PublicAssemblies/");
                    run.Set(@"Microsoft\VisualStudio\" + version + ".0", "InstallDir", dir);
                    // Indices 0, 1, 2 for versions 10, 11, 12; dir ends in /, so for 11 this is
                    // Root/VisualStudio11/PublicAssemblies.
                    assemblies[version - 10] = dir + "PublicAssemblies";
                }

                // 4.5 without an InstallationFolder under v8.1A: Visual Studio 11.0.
                run.Set(@"Microsoft\NET Framework Setup\NDP\v4\Client", "Version", "4.5.50709");
                // The v8.1A key exists but has no InstallationFolder, and the key alone is not
                // enough to pick 12.0.
                run.Set(@"Microsoft\Microsoft SDKs\Windows\v8.1A", "ProductVersion", "8.1");
                Assert.Equal(0, run.Run("false", "none"));
                Assert.Equal(assemblies[1], run.Section("Framework40")[3]);

                // Version 4.0.30319 picks Visual Studio 10.0's folder, assemblies[0].
                run.Set(@"Microsoft\NET Framework Setup\NDP\v4\Client", "Version", "4.0.30319");
                Assert.Equal(0, run.Run("false", "none"));
                Assert.Equal(assemblies[0], run.Section("Framework40")[3]);
            }
        }

        [Fact]
        public void AFrameworkKeyWithoutServicePackIsStillRead()
        {
            using (RunFolder run = new RunFolder())
            {
                string msbuild20 = run.Folder("msbuild20", "Msbuild.exe");
                // No SP value is written and no VisualStudio 8.0 key exists, so slots 1 and 3 come
                // back empty while the version and MSBuild path are kept.
                run.Set(@"Microsoft\NET Framework Setup\NDP\v2.0.50727", "Version", "2.0.50727.4927");
                run.Set(@"Microsoft\MSBuild\ToolsVersions\2.0", "MSBuildToolsPath", msbuild20);

                Assert.Equal(0, run.Run("false", "none"));

                Assert.Equal(new[] { "2.0.50727.4927", "", msbuild20 + "Msbuild.exe", "" }, run.Section("Framework20"));
            }
        }
    }
}

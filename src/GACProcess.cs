/*
 * Adds InstallInfoLibrary.dll to, or removes it from, the Global Assembly Cache by running
 * SyncGacutil.exe (the 2.0 copy) and SyncGacutil_40.exe (the 4.0 copy) from the working directory
 * as hidden child processes. GACProcessPath picks install, remove or reinstall from a string. The
 * 4.0 step runs only when the shared Framework object reports a non-empty Framework 4.0 path. Each
 * of the four process wrappers blocks until its tool exits. A missing tool only prints a console
 * message. An exception is appended to InstallInfo.log and flagged through Program.IsException
 * rather than rethrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
namespace InstallInfoGenerator
{
    public class GACProcess
    {
        string Path;
        string version;
        /// <summary>
        /// One Framework instance is shared; install and uninstall each call Framework40 on it
        /// before they read its path.
        /// </summary>
        Framework framework = new Framework();
        SDK sdk = new SDK();
        private Microsoft.Win32.RegistryKey key;
        string isSDkGACinstalledPath;
        string isSDkGAC40installedPath;
        /// <summary>
        /// GACStatus is compared exactly and case-sensitively. Any other value, including null,
        /// does nothing and reports nothing.
        /// </summary>
        public void GACProcessPath(string GACStatus)
        {
            if (GACStatus == "install")
            {
                // The 2.0 copy is registered first. The 4.0 copy follows only when Framework40
                // yields a path, so on a machine without .NET 4 an install runs one tool.
                GACInstall();
              
                    framework.Framework40();
                    if (!string.IsNullOrEmpty(framework.isFramework40installedPath)) {
                        // The relative path 4.0\InstallInfoLibrary.dll is resolved by the child
                        // process against the current directory, because no WorkingDirectory is
                        // set on its ProcessStartInfo.
                        Register40(System.IO.Path.Combine("4.0", "InstallInfoLibrary.dll"));
                    }
               
            }
            else if(GACStatus=="remove")
            {
                // The uninstall calls Framework40 itself, so Unregister40 runs whenever .NET 4
                // is found.
                GACUnInstall();
            
            }
            else if (GACStatus == "reinstall")
            {
                // Uninstall runs before install so that reinstall starts from an empty GAC entry.
                GACUnInstall();
                // Framework40 runs once inside GACUnInstall and again below, before the 4.0
                // registration check reads isFramework40installedPath.
                GACInstall();
               
                    framework.Framework40();
                    if (!string.IsNullOrEmpty(framework.isFramework40installedPath)) {
                        Register40(System.IO.Path.Combine("4.0", "InstallInfoLibrary.dll"));
                    }
                
            }
        }

        private void GACPath()
        {
            sdk.SDK35GacUtil();
            sdk.SDK20GacUtil();
            sdk.SDK40GAC20Util();
            sdk.SDK40GAC40Util();
            if (sdk.is2010SDkGac40installedPath != null)
            {
                isSDkGAC40installedPath = sdk.is2010SDkGac40installedPath;
            }
            else
            {
                isSDkGAC40installedPath = null;
            }
            if (sdk.is2010SDkGac20installedPath != null)
            {
                isSDkGACinstalledPath = sdk.is2010SDkGac20installedPath;
            }
            else if (sdk.is2008SDkGacinstalledPath != null)
            {
                isSDkGACinstalledPath = sdk.is2008SDkGacinstalledPath;
            }
            else if (sdk.is2005SDkGacinstalledPath != null)
            {
                isSDkGACinstalledPath = sdk.is2005SDkGacinstalledPath;
            }
            else
            {
                isSDkGACinstalledPath = null;
            }
               
        }
        private void GACInstall()
        {
             Register20(System.IO.Path.Combine("2.0", "InstallInfoLibrary.dll"));
        }
        /// <summary>
        /// Removal passes the bare assembly name, whereas registration passes a DLL path. The 2.0
        /// removal is attempted unconditionally; the 4.0 removal only when Framework40 reports a
        /// path.
        /// </summary>
        private void GACUnInstall()
        {
             Unregister20("InstallInfoLibrary");
             framework.Framework40();
             if (!string.IsNullOrEmpty(framework.isFramework40installedPath))
             {
                 Unregister40("InstallInfoLibrary");
             }
        }
        /// <summary>
        /// Runs SyncGacutil.exe with "/i" and the given path. The exit code is not read, so only an
        /// exception from starting or waiting on the process reaches the catch block.
        /// </summary>
        private void Register20(string assemblyName)
        {
            try
            {
                // File.Exists resolves against the current directory. When the tool is absent, the
                // console message is the only outcome and Program.IsException is left as it was.
                if (File.Exists("SyncGacutil.exe"))
                {
                   
                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.FileName = "SyncGacutil.exe";
                    psi.Arguments = "/i " + assemblyName;
                    psi.CreateNoWindow = true;
                    // CreateNoWindow only takes effect because UseShellExecute is false.
                    psi.UseShellExecute = false;
                    psi.WindowStyle = ProcessWindowStyle.Hidden;
                    Process proc = Process.Start(psi);
                    // WaitForExit makes each tool finish before the next begins. In reinstall,
                    // this ensures the 2.0 removal completes before the 2.0 registration starts.
                    proc.WaitForExit();
                    proc.Close();
                }
                else
                {
                    Console.WriteLine("Please install the Microsoft .NET Framework");
                }
            }
            catch (Exception e)
            {
               
                {
                    // The first error creates InstallInfo.log without leading blank lines. Later
                    // errors are appended after two line breaks, and each entry ends with a row of
                    // 65 asterisks.
                    if (File.Exists("InstallInfo.log"))
                    {
                        File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                    }
                    else
                        File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                // Setting Program.IsException is the only way a failure leaves this class; nothing
                // is returned or rethrown.
                Program.IsException = true;
            }
        }

        /// <summary>
        /// Same steps as Register20, but with SyncGacutil_40.exe for the 4.0 copy.
        /// </summary>
        private void Register40(string assemblyName)
        {
            try
            {
                if (File.Exists("SyncGacutil_40.exe"))
                {

                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.FileName = "SyncGacutil_40.exe";
                    psi.Arguments = "/i " + assemblyName;
                    psi.CreateNoWindow = true;
                    psi.UseShellExecute = false;
                    psi.WindowStyle = ProcessWindowStyle.Hidden;
                    Process proc = Process.Start(psi);
                    proc.WaitForExit();
                    proc.Close();
                }
                else
                {
                    Console.WriteLine("Please install the Microsoft .NET Framework");
                }
            }
            catch (Exception e)
            {

                {
                    if (File.Exists("InstallInfo.log"))
                    {
                        File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                    }
                    else
                        File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                Program.IsException = true;
                
            }
        }

        /// <summary>
        /// Same steps as Register20, but with "/u" and an assembly name, against SyncGacutil.exe.
        /// </summary>
        private void Unregister20(string assemblyName)
        {
            try
            {
                if (File.Exists("SyncGacutil.exe"))
                {
                   
                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.FileName = "SyncGacutil.exe";
                    psi.Arguments = "/u " + assemblyName;
                    psi.CreateNoWindow = true;
                    psi.UseShellExecute = false;
                    psi.WindowStyle = ProcessWindowStyle.Hidden;
                    Process proc = Process.Start(psi);
                    proc.WaitForExit();
                    proc.Close();
                }
                else
                {
                    Console.WriteLine("Please install the Microsoft .NET Framework");
                }
            }
            catch (Exception e)
            {
                {
                    if (File.Exists("InstallInfo.log"))
                    {
                        File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                    }
                    else
                        File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                Program.IsException = true;
            }
        }

        /// <summary>
        /// Same removal as Unregister20, run through SyncGacutil_40.exe.
        /// </summary>
        private void Unregister40(string assemblyName)
        {
            try
            {
                if (File.Exists("SyncGacutil_40.exe"))
                {

                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.FileName = "SyncGacutil_40.exe";
                    psi.Arguments = "/u " + assemblyName;
                    psi.CreateNoWindow = true;
                    psi.UseShellExecute = false;
                    psi.WindowStyle = ProcessWindowStyle.Hidden;
                    Process proc = Process.Start(psi);
                    proc.WaitForExit();
                    proc.Close();
                }
                else
                {
                    Console.WriteLine("Please install the Microsoft .NET Framework");
                }
            }
            catch (Exception e)
            {
                {
                    if (File.Exists("InstallInfo.log"))
                    {
                        File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                    }
                    else
                        File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                Program.IsException = true;
            }
        }
    }
}

/*
 * Copies InstallInfo.xml from the working directory into up to three sample folders under the
 * samples root that the registry records for this assembly's version, overwriting any existing
 * copy. Each copy happens only when both the target folder and the source file exist. Construction
 * alone runs the whole job. Any exception is appended to InstallInfo.log and sets
 * Program.IsException instead of propagating.
 */
using System;
using System.IO;
using System.Security;
using System.Xml.Serialization;
using System.Reflection;
using Microsoft.Win32;


namespace InstallInfoGenerator
{
    public class CopyInstallInfoXML
    {
        private string path;
        private string version;
        private string samplesFolder;
        public string MSBuildinstalledPath;
       
        #region constructor
       public CopyInstallInfoXML()
        {
            CopyXMLFileIntoSampleConfigFolder(); 
        }
        #endregion

       #region CopyXMLFileIntoSampleConfigFolder
        private void CopyXMLFileIntoSampleConfigFolder()
        {
            try
            {
                //Get Current Version
                string CurrentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                string[] split = CurrentVersion.Split('.');
                string version = split[0] + "." + split[1][0] + "." + split[2] + "." + split[3];
                RegistryKey key;
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Syncfusion\Essential Suite\SamplesFolder\" + version);
                if (key != null)
                {
                    // The key's default value is the samples root; if it is unset, Path.Combine
                    // below throws ArgumentNullException and the catch logs it.
                    samplesFolder = (string)key.GetValue("");
                    key.Close();

                    if (Directory.Exists(Path.Combine(samplesFolder, @"Silverlight\SilverlightSampleBrowser.Web")))
                        if (File.Exists("InstallInfo.xml"))
                            File.Copy("InstallInfo.xml", Path.Combine(samplesFolder, @"Silverlight\SilverlightSampleBrowser.Web\InstallInfo.xml"), true);

                    if (Directory.Exists(Path.Combine(samplesFolder, @"BI\Silverlight\SampleBrowser\SilverlightSampleBrowser.Web")))
                        if (File.Exists("InstallInfo.xml"))
                            File.Copy("InstallInfo.xml", Path.Combine(samplesFolder, @"BI\Silverlight\SampleBrowser\SilverlightSampleBrowser.Web\InstallInfo.xml"), true);

                    // Appends with no separator, so a root of C:\Samples\ gives C:\Samples\Config.
                    samplesFolder = samplesFolder + "Config";
                    var folder = new System.IO.DirectoryInfo(samplesFolder);

                    if (Directory.Exists(samplesFolder))
                        if (File.Exists("InstallInfo.xml"))
                        File.Copy("InstallInfo.xml", folder.FullName+"\\InstallInfo.xml", true);


                }
            }
            catch (Exception ex)
            {
                // The log is created on the first failure and appended to afterwards; each entry
                // is a time stamp, the exception message and a row of 65 asterisks.
                if (File.Exists("InstallInfo.log"))
                    File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + System.DateTime.Now.ToString() + "\r\n\r\n" + "Error Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                else
                    File.WriteAllText("InstallInfo.log", "Date Time : " + System.DateTime.Now.ToString() + "\r\n\r\n" + "Error Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                Program.IsException = true;
            }
            
        }
#endregion
    }
}

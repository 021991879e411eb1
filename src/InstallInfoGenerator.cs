/*
 * Gathers installed .NET Framework, browser and vendor-suite details from HKEY_LOCAL_MACHINE and
 * writes them into InstallInfo.xml in the working directory. Framework and Browser each fill
 * fields from the registry and then overwrite fixed-position children of named elements, so their
 * XML step must run last because it reads those fields. EssentialStudio adds or updates
 * EssentialStudio elements under EssentialStudios, reloading and saving the file for each registry
 * subkey. EssentialStudioKeys appends Key elements into the first child of matching version
 * elements. Each class reuses instance fields for the current registry key, version and path, so a
 * value left by one step is visible to the next.
 */
using System;
using System.IO;
using System.Text;
using System.Security;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Win32;
using System.Text.RegularExpressions;

namespace InstallInfoGenerator
{
    /// <summary>
    /// Collects .NET Framework 2.0, 3.5 and 4.0 registry data into fields, then writes them into
    /// the Framework20, Framework35 and Framework40 elements of InstallInfo.xml.
    /// </summary>
    class Framework
    {

        
        private string path = null;
        private string version = null;
        private string servicePack = null;

        /// <summary>
        /// Holds the v8.1A SDK InstallationFolder; Framework40 uses it only to decide whether to
        /// look under VisualStudio\12.0.
        /// </summary>
        private string isFramework451installedPath = null;
        private RegistryKey key = null;

        /// <summary>
        /// The isFramework20installedPath, isFramework35installedPath and
        /// isFramework40installedPath fields receive the registry Version string, not a folder; the
        /// MSBuild and Assemblies fields receive file and folder paths.
        /// </summary>
        public string isFramework20installedPath = null;
        public string isFramework20MSBuildinstalledPath = null;
        private string isFramework20AssembliesinstalledPath = null;

        public string isFramework35installedPath = null;
        public string isFramework35MSBuildinstalledPath = null;
        private string isFramework35AssembliesinstalledPath = null;

        public string isFramework40installedPath = null;
        public string isFramework40MSBuildinstalledPath = null;
        private string isFramework40AssembliesinstalledPath = null;

        private string isFramework20ServicePackVersion = null;
        private string isFramework35ServicePackVersion = null;
        private string isFramework40ServicePackVersion = null;

        /// <summary>
        /// The three readers run before XMLParse, which copies whatever they set. A reader that
        /// throws logs the error and leaves its remaining fields null, and XMLParse still runs.
        /// </summary>
        public void Frameworkinstalled()
        {  
            Framework20();
            Framework35();
            Framework40(); 
            XMLParse();
        }

        public void Framework20()
        {
            try
            {
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v2.0.50727");
                if (key != null)
                {
                     version = (string)key.GetValue("Version");
                     // A key without an SP value leaves the service pack null.
                     isFramework20ServicePackVersion = key.GetValue("SP")?.ToString();
                     // Falls back to the key's own version name when only SP is present.
                     if (version == null && isFramework20ServicePackVersion != null)
                         version = "v2.0.50727";
                     isFramework20installedPath = version;

                }

                // MSBuild is recorded only when the tools path holds an Msbuild.exe; otherwise the
                // field stays null.
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\MSBuild\ToolsVersions\2.0");
                if (key != null)
                {
                    path = (string)key.GetValue("MSBuildToolsPath");
                    if (path != null && File.Exists(string.Format(@"{0}\Msbuild.exe", path)))
                        isFramework20MSBuildinstalledPath = path + @"Msbuild.exe";
                }


                // Falls back to the 8.0Exp key when 8.0 is absent; PublicAssemblies is recorded
                // only if that folder exists under InstallDir.
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\8.0");
                if (key == null)
                    key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\8.0Exp");
                if (key != null)
                {
                    path = (string)key.GetValue("InstallDir");
                    if (Directory.Exists(path + "\\PublicAssemblies"))
                        isFramework20AssembliesinstalledPath = path + "PublicAssemblies";
                }


               
            }
            catch (System.Exception ex)
            {
                // Writes the error to the console and InstallInfo.log and sets
                // Program.IsException; fields assigned before the failure keep their values.
                Console.WriteLine(ex.Message);
                if (File.Exists("InstallInfo.log"))
                    File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + System.DateTime.Now.ToString() + "\r\n\r\n" + "Error Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                else
                    File.WriteAllText("InstallInfo.log", "Date Time : " + System.DateTime.Now.ToString() + "\r\n\r\n" + "Error Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                Program.IsException = true;
            }
            
        }

        public void Framework35()
        {
            try
            {
                
                // Unlike Framework20, no fallback version is set here, so a key holding only SP
                // leaves the version null.
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v3.5");
                if (key != null)
                {
                    version = (string)key.GetValue("Version");
                    // Same as Framework20: a missing SP value leaves the service pack null.
                    isFramework35ServicePackVersion = key.GetValue("SP")?.ToString();
                    isFramework35installedPath = version;

                }

                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\MSBuild\ToolsVersions\3.5");
                if (key != null)
                {
                    path = (string)key.GetValue("MSBuildToolsPath");
                    if (path != null && File.Exists(string.Format(@"{0}\Msbuild.exe", path)))
                        isFramework35MSBuildinstalledPath = path + @"Msbuild.exe";
                }

                // Only the 9.0 key is checked, with no Exp fallback.
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\9.0");
                if (key != null)
                {
                    path = (string)key.GetValue("InstallDir");
                    if (Directory.Exists(path + "\\PublicAssemblies"))
                        isFramework35AssembliesinstalledPath = path + "PublicAssemblies";
                }

            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
                if (File.Exists("InstallInfo.log"))
                    File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + System.DateTime.Now.ToString() + "\r\n\r\n" + "Error Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                else
                    File.WriteAllText("InstallInfo.log", "Date Time : " + System.DateTime.Now.ToString() + "\r\n\r\n" + "Error Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                Program.IsException = true;
            }
            
        }

        public void Framework40()
        {
            try
            {
                // Only the Client subkey is read. When it exists, the service pack is written as
                // an empty string; otherwise it stays null.
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Client");
                if (key != null)
                {
                    version = (string)key.GetValue("Version");
                    isFramework40ServicePackVersion = "";
                    isFramework40installedPath = version;
                }

                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\MSBuild\ToolsVersions\4.0");
                if (key != null)
                {
                    path = (string)key.GetValue("MSBuildToolsPath");
                    if (path != null && File.Exists(string.Format(@"{0}\Msbuild.exe", path)))
                        isFramework40MSBuildinstalledPath = path + @"Msbuild.exe";
                }

                // Chooses which VisualStudio key supplies PublicAssemblies: 10.0 by default, 12.0
                // whenever the v8.1A key has an InstallationFolder whatever the framework version,
                // and 11.0 when the version starts with 4.5 but that folder is absent. For
                // example, 4.5.50709 without the SDK gives 11.0, and 4.0.30319 gives 10.0.
                string keySubpath = "10.0";

                // Windows Kits
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SDKs\Windows\v8.1A");

                if (key != null)
                {
                    isFramework451installedPath =  (string)key.GetValue("InstallationFolder");

                    if (isFramework451installedPath != null)
                    {
                         keySubpath = "12.0";
                    }

                }

                // A missing Client key or Version value leaves the version null, and keySubpath
                // keeps the value set above.
                if (isFramework40installedPath != null && isFramework40installedPath.StartsWith("4.5") && keySubpath == "12.0")
                    keySubpath = "12.0";
                else if (isFramework40installedPath != null && isFramework40installedPath.StartsWith("4.5"))
                        keySubpath = "11.0";


                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\" + keySubpath);
                if (key != null)
                {
                    path = (string)key.GetValue("InstallDir");
                    if (Directory.Exists(path + "\\PublicAssemblies"))
                        isFramework40AssembliesinstalledPath = path + "PublicAssemblies";
                }
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
                if (File.Exists("InstallInfo.log"))
                    File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + System.DateTime.Now.ToString() + "\r\n\r\n" + "Error Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                else
                    File.WriteAllText("InstallInfo.log", "Date Time : " + System.DateTime.Now.ToString() + "\r\n\r\n" + "Error Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                
                Program.IsException = true;
            }
        }

        /// <summary>
        /// Needs InstallInfo.xml in the working directory, with Framework40, Framework35 and
        /// Framework20 elements each holding at least four children in the order version, service
        /// pack, MSBuild path, assemblies path. A missing element throws here, and this method has
        /// no catch.
        /// </summary>
        public void XMLParse()
       
        {
             string path = "InstallInfo.xml";      
             XmlDocument document = new XmlDocument();
             document.Load(path);
            
            // GetElementsByTagName searches the whole document, and only the first match of each
            // name is written.
            XmlNodeList framework40 = document.GetElementsByTagName("Framework40");

            framework40[0].ChildNodes[0].InnerText = isFramework40installedPath;
            framework40[0].ChildNodes[1].InnerText = isFramework40ServicePackVersion;
            framework40[0].ChildNodes[2].InnerText = isFramework40MSBuildinstalledPath;
            framework40[0].ChildNodes[3].InnerText = isFramework40AssembliesinstalledPath;

            XmlNodeList framework35 = document.GetElementsByTagName("Framework35");

            framework35[0].ChildNodes[0].InnerText = isFramework35installedPath;
            framework35[0].ChildNodes[1].InnerText = isFramework35ServicePackVersion;
            framework35[0].ChildNodes[2].InnerText = isFramework35MSBuildinstalledPath;
            framework35[0].ChildNodes[3].InnerText = isFramework35AssembliesinstalledPath;

            XmlNodeList framework20 = document.GetElementsByTagName("Framework20");

            framework20[0].ChildNodes[0].InnerText = isFramework20installedPath;
            framework20[0].ChildNodes[1].InnerText = isFramework20ServicePackVersion;
            framework20[0].ChildNodes[2].InnerText = isFramework20MSBuildinstalledPath;
            framework20[0].ChildNodes[3].InnerText = isFramework20AssembliesinstalledPath;
        
            // The file is loaded and saved once, so all three elements are written together, or
            // none are if any index throws first.
            document.Save(path);
          }

    }

    /// <summary>
    /// Reads four browsers' versions from the registry into private fields and writes them by
    /// position into the Browsers element. None of its methods catch exceptions, so a failure
    /// propagates to the caller of Browsers.
    /// </summary>
    class Browser
    {
        /// <summary>
        /// Version, MajorMinor and Path are scratch fields overwritten by each reader; Safari also
        /// stores its version in Path.
        /// </summary>
        private string Version = null;
        private string MajorMinor = null;
        private string Path = null;
        private RegistryKey key = null;

        /// <summary>
        /// Each field stays null when its browser key is absent or the version is not one of the
        /// accepted values.
        /// </summary>
        private string isIEinstalledPath = null;
        private string isFirefoxinstalledPath = null;
        private string isChromeinstalledPath = null;
        private string isSafariinstalledPath = null;
        private string isOperainstalledPath = null; 

        /// <summary>
        /// Each reader assigns only its own field, so the readers' order does not matter; XMLParse
        /// must come last.
        /// </summary>
        public void Browsers()
        {  
            InternetExplorer();
            FireFox();
            Opera();
            Safari();
            XMLParse();
        }

        public void InternetExplorer()
        {           
                 key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer");
                 if (key != null)
                 {
                     Version = (string)key.GetValue("Version");
                     if (Version != null)
                     {
                         // The pattern matches any first three characters, so 8.0.6001.18702 gives
                         // 8.0, while a two-digit major such as 11.0.9600 gives 11. and is not
                         // recorded.
                         MajorMinor = Regex.Match(Version, "...", RegexOptions.None).Value;
                         if (MajorMinor != null)
                         {
                             // Only 8.0, 7.0 and 6.0 are recorded; the returns just skip the
                             // remaining comparisons.
                             if (MajorMinor == "8.0")
                             {  isIEinstalledPath = MajorMinor;
                                 return;
                             }
                             if (MajorMinor == "7.0")
                             {
                                 isIEinstalledPath = MajorMinor;
                                 return;
                             }
                             if (MajorMinor == "6.0")
                             {
                                 isIEinstalledPath = MajorMinor;
                             }
                         }
                     }
                 }               
        }

        public void FireFox()
        {                       
                 key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mozilla\Mozilla Firefox");
                 if (key != null)
                 {
                     Version = (string)key.GetValue("CurrentVersion");
                     if (Version != null)
                     {
                         // Uses the same three-character prefix as InternetExplorer; only 3.0 and
                         // 3.5 are kept, so 3.6.x leaves the field null.
                         MajorMinor = Regex.Match(Version, "...", RegexOptions.None).Value;
                         if (MajorMinor == "3.0")
                         {
                             isFirefoxinstalledPath = MajorMinor;
                             return;
                         }
                         if (MajorMinor == "3.5")
                         {
                             isFirefoxinstalledPath = MajorMinor;
                         }
                     }
                 }
        }

        public void Opera()
        {              
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Opera Software"); 
                if (key != null)
                {
                    Path = (string)key.GetValue("Last CommandLine");
                    // IntPtr.Size is 4 only in a 32-bit process, so a 64-bit run never records
                    // this version. The Last CommandLine value is treated as a file path, and that
                    // file's ProductVersion is stored.
                    if ((Path != null) && (IntPtr.Size == 4) && File.Exists(Path))
                    {
                       isOperainstalledPath = FileVersionInfo.GetVersionInfo(Path).ProductVersion;
                    }
                }
        }

        public void Safari()
        {
                 key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Apple Computer, Inc.\Safari");
                 if (key != null)
                 {
                     // The registry Version string is stored as is, with no prefix filtering.
                     Path = (string)key.GetValue("Version");
                     if (Path != null)
                     {
                         isSafariinstalledPath = Path;
                     }
                 }

        }

        public void XMLParse()
        {
            string path = "InstallInfo.xml";

            XmlDocument document = new XmlDocument();
            document.Load(path);

            // Positions are fixed: 0 InternetExplorer, 1 FireFox, 2 Opera, 3 Safari. A missing
            // Browsers element, or one with fewer than four children, makes these assignments
            // throw.
            XmlNodeList nodeList = document.GetElementsByTagName("Browsers");
            nodeList[0].ChildNodes[1].InnerText = isFirefoxinstalledPath;
            nodeList[0].ChildNodes[0].InnerText = isIEinstalledPath;
            nodeList[0].ChildNodes[2].InnerText = isOperainstalledPath;
            nodeList[0].ChildNodes[3].InnerText = isSafariinstalledPath;

            document.Save(path);
        }
    }

    class EssentialStudio
    {
        /// <summary>
        /// Under InstalledVersions, each version subkey's default value is read as the install
        /// folder and its other value names as platforms. Under SamplesFolder, each version
        /// subkey's default value is read as the samples folder.
        /// </summary>
        public string sampleLocation = @"SOFTWARE\Syncfusion\Essential Suite\SamplesFolder";

        string studioLocation = @"SOFTWARE\Syncfusion\Essential Suite\InstalledVersions";

        string CurrentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

        private string isstudioLocation = null;
        private string issampleLocation = null;
        string platforms = string.Empty;
        RegistryKey key = null;
        RegistryKey versionKey = null;
        string path = null;
        /// <summary>
        /// Keeps the last Version attribute read across calls, and XMLParseInstalled decides on
        /// that value after its scan.
        /// </summary>
        string versionsInstalled = null;
        /// <summary>
        /// Indexes all EssentialStudio elements in document order. It stays 0 during
        /// InstallLocation and rises by one after each SamplesLocation subkey. The version
        /// comparison in XMLParseSample runs only when more than checkSiblingNode such elements
        /// exist.
        /// </summary>
        int checkSiblingNode = 0;

        /// <summary>
        /// InstallLocation must run first: it creates the elements whose last child, SamplePath,
        /// SamplesLocation then fills by version.
        /// </summary>
        public void Essential()
        {
            InstallLocation();
            SamplesLocation();

        }

        public void InstallLocation()
        {       
                 key = Registry.LocalMachine.OpenSubKey(studioLocation);
                 if (key != null)
                 {
                     foreach (string keyName in key.GetSubKeyNames())
                     {
                         int platformskeycount = 0;
                         platforms = string.Empty;
                         // Subkeys whose names begin with a letter, such as Keys, are skipped,
                         // leaving the version-numbered ones.
                         if (Regex.IsMatch(keyName, "^[a-zA-Z]") != true)
                         {
                             versionKey = Registry.LocalMachine.OpenSubKey(studioLocation + "\\" + keyName);
                             path = versionKey.GetValue("") as string;
                             isstudioLocation = path;
                             // Builds a comma list of value names, leaving out the unnamed default
                             // value and BootstrapperPath. A comma is omitted only after the value
                             // that is last in GetValueNames, so names "", A, B give A,B.
                             foreach (string platformKey in versionKey.GetValueNames())
                             {   
                                 platformskeycount++;
                                 if (!string.IsNullOrEmpty(platformKey) && !platformKey.Equals("BootstrapperPath"))
                                 {
                                     if (versionKey.GetValueNames().Length == platformskeycount)
                                     {
                                         platforms += platformKey;
                                     }
                                     else
                                     {
                                         platforms += platformKey + ",";
                                     }
                                 }
                             }
                             versionKey.Close();
                            
                             // Makes one XMLParseInstalled call per version subkey, and each call
                             // loads and saves InstallInfo.xml.
                             XMLParseInstalled(keyName, "InstalledPath", isstudioLocation, platforms);                            
                        }
                    }
                }            
        }

        public void SamplesLocation()
        {           
                 // Like InstallLocation, this has no try/catch; a missing SamplesFolder key leaves
                 // the file unchanged.
                 key = Registry.LocalMachine.OpenSubKey(sampleLocation);
                 if (key != null)
                 {
                     foreach (string keyName in key.GetSubKeyNames())
                     {
                         issampleLocation = null;
                         versionKey = Registry.LocalMachine.OpenSubKey(sampleLocation + "\\" + keyName);
                         path = versionKey.GetValue("") as string;
                         versionKey.Close();
                         issampleLocation = path;
                         XMLParseSample(keyName, "SamplePath", issampleLocation);
                         // After three samples keys it is 3, so a fourth key is compared only if
                         // at least four EssentialStudio elements exist.
                         checkSiblingNode++;
                     }
                 }   
        }

        /// <summary>
        /// Appends a new EssentialStudio element unless a child already has the version; a match
        /// adds another path element to that child.
        /// </summary>
        public void XMLParseInstalled(string version, string PathType, string path,string platformNames)
        {  
            string file = "InstallInfo.xml";
            

            XmlDocument document = new XmlDocument();
            document.Load(file);
            XmlElement Essentialversion;
            XmlElement Pathtype;
            string studioTag = "EssentialStudio";
            string versionAttribute = "Version";
            // SelectNodes returns every EssentialStudios element. The outer loop appends into each
            // of them, but the version scan looks only at the children of the first.
            XmlNodeList nodeList = document.SelectNodes("//EssentialStudios");
            
            foreach (XmlNode studios in nodeList)
            {
                // With checkSiblingNode at 0, this is the first EssentialStudio anywhere in the
                // document. When none exists, no comparison runs and versionsInstalled still holds
                // the value from any earlier call (null at first).
                XmlNode childNode = document.GetElementsByTagName(studioTag)[checkSiblingNode];
                // Stops at the first child with this version and takes it as childNode; the loop
                // runs only when an element exists at checkSiblingNode.
                foreach (XmlNode studioNode in nodeList[0].ChildNodes)
                {
                    if (childNode != null)
                    {                        
                        XmlNodeReader reader = new XmlNodeReader(studioNode);
                        reader.Read();
                        versionsInstalled = reader.GetAttribute("Version");
                        reader.Close();
                        if (versionsInstalled == version)
                        {
                            childNode = studioNode;
                            break;
                        }
                    }
                }
                // After a full scan without a match, versionsInstalled holds the last child's
                // Version, so this test still fails and a new element is built.
                if (versionsInstalled != version)
                {
                    // The child order Keys, path, Platforms, SamplePath matters:
                    // EssentialStudioKeys appends into FirstChild and XMLParseSample overwrites
                    // LastChild.
                    Essentialversion = document.CreateElement(studioTag);
                    Essentialversion.SetAttribute(versionAttribute, version);

                    Pathtype = document.CreateElement("Keys");
                    Essentialversion.AppendChild(Pathtype);

                    Pathtype = document.CreateElement(PathType);
                    Pathtype.InnerText = path;
                    Essentialversion.AppendChild(Pathtype);

                    Pathtype = document.CreateElement("Platforms");
                    Pathtype.InnerText = platformNames;
                    Essentialversion.AppendChild(Pathtype);

                     Pathtype = document.CreateElement("SamplePath");                                                             
                    Pathtype.InnerText = "";
                    Essentialversion.AppendChild(Pathtype);

                    studios.AppendChild(Essentialversion);

                    }
                    else
                    {
                       

                            Pathtype = document.CreateElement(PathType);
                            Pathtype.InnerText = path;
                            childNode.AppendChild(Pathtype);

                        }

                    }

                // Saved once, after every EssentialStudios element has been processed.
                document.Save(file);
        }

        public void XMLParseSample(string version, string PathType, string path)
        {
            string file = "InstallInfo.xml";
           
            XmlDocument document = new XmlDocument();
            document.Load(file);
            XmlElement Essentialversion;
            XmlElement Pathtype;
            string studioTag = "EssentialStudio";
            string versionAttribute = "Version";
            XmlNodeList nodeList = document.SelectNodes("//EssentialStudios");
            
            foreach (XmlNode studios in nodeList)
            {
                bool check = true;
                // Unlike XMLParseInstalled, this scan has no break, so every child with the
                // version has its last child's text replaced. For elements built by
                // XMLParseInstalled, that last child is the empty SamplePath.
                XmlNode childNode = document.GetElementsByTagName(studioTag)[checkSiblingNode];
                foreach (XmlNode studioNode in nodeList[0].ChildNodes)
                {
                    if (childNode != null)
                    {
                        XmlNodeReader reader = new XmlNodeReader(studioNode);
                        reader.Read();
                        versionsInstalled = reader.GetAttribute("Version");
                        reader.Close();
                        if (versionsInstalled == version)
                        {
                            studioNode.LastChild.InnerText = path;
                            check = false;
                        }

                    }
                   
                }
                // With no match, or when no element exists at checkSiblingNode, a new
                // EssentialStudio holding only a PathType child is appended.
                if (check == true)
                {
                    Essentialversion = document.CreateElement(studioTag);
                    Essentialversion.SetAttribute(versionAttribute, version);                    

                    Pathtype = document.CreateElement(PathType);
                    Pathtype.InnerText = path;
                    Essentialversion.AppendChild(Pathtype);

                    studios.AppendChild(Essentialversion);
                }
                    // Saved inside the loop, once per EssentialStudios element.
                    document.Save(file);               
            }
          }         
        

    }
    class EssentialStudioKeys
    {
        string studioLocation = @"SOFTWARE\Syncfusion\Essential Suite\InstalledVersions\Keys";
        RegistryKey key = null;
        string CurrentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        string versionsInstalled = null;
        /// <summary>
        /// Reads each value name under the Keys subkey, derives a short version from characters at
        /// fixed positions, and passes qualifying names to XMLParse; there is no try/catch.
        /// </summary>
        public void InstallLocation()
        {
            key = Registry.LocalMachine.OpenSubKey(studioLocation);
            if (key != null)
            {
                 string[] valueNames = key.GetValueNames();
                 foreach (string s in valueNames)
                 {
                     if (s != null && s != string.Empty)
                     {
                        // The positional read runs before the prefix filter, so every non-empty
                        // name needs at least 13 characters, or 11 when index 4 is 'e'; otherwise
                        // an IndexOutOfRangeException escapes.
                        char[] value = s.ToCharArray();
                         string version =string.Empty;

                        // There are two layouts. With 'e' at index 4, the version is the
                        // characters at 2, 6 and 10 joined by dots. Otherwise, 2 and 4 form a
                        // two-character major part, followed by 8 and 12. For example, characters
                        // 1, 2, 5 and 0 at indexes 2, 4, 8 and 12 give 12.5.0.
                        if (value[4] == 'e')
                        {
                            version = value[2] + "." + value[6] + "." + value[10];
                        }
                        else
                        {
                            // The empty string makes value[2] + value[4] a string join; two chars
                            // alone would be added as numbers.
                            version = value[2] +""+value[4] + "." + value[8]+"."+value[12];
                        }
                         
                        // Only names starting with @, M, E, U or S and ending in = are kept.
                        if (s.StartsWith("@") || s.StartsWith("M") || s.StartsWith("E") || s.StartsWith("U") || s.StartsWith("S"))
                        {
                            if (s.EndsWith("="))
                            {
                                // For M, E, U or S names, the first two characters are dropped,
                                // the rest is Base64-decoded as ASCII, and the version is read
                                // from the decoded text with the same positions. Names starting
                                // with @ keep the version read from the name itself. A remainder
                                // that is not valid Base64 throws FormatException.
                                if (s.StartsWith("M") || s.StartsWith("U") || s.StartsWith("E") || s.StartsWith("S"))
                                {
                                    string finalvalue = string.Empty;
                                    finalvalue = s.Remove(0, 2);
                                    byte[] data1 = System.Convert.FromBase64String(finalvalue);
                                    string finalvalue1 = System.Text.Encoding.ASCII.GetString(data1);
                                    value = finalvalue1.ToCharArray();
                                    if (value[4] == 'e')
                                    {
                                        version = value[2] + "." + value[6] + "." + value[10];
                                    }
                                    else
                                    {
                                        version = value[2] +""+value[4] + "." + value[8] + "." + value[12];
                                    }
                                    // The original name s, not the decoded text, is what gets
                                    // stored.
                                    XMLParse(version, s);
                                }
                                else
                                    XMLParse(version, s);
                            }
                        }

                     }
                 }
            }
        }

        /// <summary>
        /// The key parameter hides the RegistryKey field; here it is the value name written as the
        /// Key element's text.
        /// </summary>
        public void XMLParse(string version, string key)
        {
                         
            string path = "InstallInfo.xml";
            XmlDocument document = new XmlDocument();
            document.Load(path);
            XmlElement keyPath;
            XmlNodeList nodeList = document.SelectNodes("//EssentialStudios");
            // Scans the children of the first EssentialStudios element, skipping MinimalInstall.
            // Every other child must carry a Version attribute, because Contains is called on it.
            foreach (XmlNode studioNode in nodeList[0].ChildNodes)
            {
                if (studioNode != null && studioNode.Name !="MinimalInstall")
                {                    
                    XmlNodeReader reader = new XmlNodeReader(studioNode);
                    reader.Read();
                    versionsInstalled = reader.GetAttribute("Version");
                    reader.Close();
                    // This is a substring test, so 12.5.0 matches a Version of 12.5.0.30. The Key
                    // goes into the first child, which for elements made by XMLParseInstalled is
                    // Keys, and the file is saved after each append.
                    if (versionsInstalled.Contains(version))
                    {
                        keyPath = document.CreateElement("Key");
                        keyPath.InnerText = key;
                        studioNode.FirstChild.AppendChild(keyPath);
                        document.Save(path);
                    }
                }             
            }
        }

    }

}

/*
 * Probes twenty registry keys under HKLM\SOFTWARE\Microsoft, the VisualStudio, VCSExpress,
 * VBExpress and VWDExpress products at versions 12.0, 11.0, 10.0, 9.0 and 8.0, and records the
 * executable path of each one whose InstallDir folder holds the expected file. IDE runs Devenv1
 * and then XMLParse; XMLParse only reads the twenty fields, so calling it first writes their null
 * starting values. The fields map one to one, by position, onto the children of the first VSIDE
 * element in InstallInfo.xml, and they are never reset, so a second run on the same instance keeps
 * earlier finds.
 */
using Microsoft.Win32;
using System.Xml;
using System.IO;

namespace InstallInfoGenerator
{
    /// <summary>
    /// Finds installed development environments for four releases, one full edition and three
    /// express editions each, and writes their executable paths into InstallInfo.xml. Each path
    /// field stays null unless its registry key exists and the executable is found on disk.
    /// </summary>
    class Devenv
    {
        /// <summary>
        /// Holds the InstallDir value of the key being probed. Each probe overwrites it.
        /// </summary>
        string installDir;
        /// <summary>
        /// Reused by every probe in Devenv1; each OpenSubKey replaces it, and a null result means
        /// the key does not exist.
        /// </summary>
        RegistryKey key;

        /// <summary>
        /// Twenty result fields, four per version from 12.0 down to 8.0, in the same order XMLParse
        /// writes them; each stays null unless both the key and the executable are found.
        /// </summary>
        string is2013installedPath = null;
        string isVCSExpress2013installedPath = null;
        string isVBExpress2013installedPath = null;
        string isVWDExpress2013installedPath = null;

        string is2012installedPath = null;
        string isVCSExpress2012installedPath = null;
        string isVBExpress2012installedPath = null;
        string isVWDExpress2012installedPath = null;

        string is2010installedPath = null;
        string isVCSExpress2010installedPath = null;
        string isVBExpress2010installedPath = null;
        string isVWDExpress2010installedPath = null;
        
        string is2008installedPath = null;
        string isVCSExpress2008installedPath = null;
        string isVBExpress2008installedPath = null;
        string isVWDExpress2008installedPath = null;

        string is2005installedPath = null;
        string isVCSExpress2005installedPath = null;
        string isVBExpress2005installedPath = null;
        string isVWDExpress2005installedPath = null;

        public void IDE()
        {
            // An exception in any probe ends the call here, before XMLParse, so the file is left
            // unchanged.
            Devenv1();
            XMLParse();
        }

        /// <summary>
        /// Each block opens one key, reads its InstallDir string and checks for the product's
        /// executable in that folder; blocks do not depend on each other, so their order only
        /// decides which key and installDir are left over at the end.
        /// </summary>
        public void Devenv1()
        {
            //for VS Professional or Premium 2013
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\12.0");
            // The 12.0 probes fill the values written to VSIDE children 0 to 3.
            if (key != null) 
            {
                // If InstallDir holds a non-string registry type, this cast throws and the
                // remaining probes are skipped.
                installDir = (string)key.GetValue("InstallDir");
                // If the key lacks InstallDir, GetValue returns null and string.Format writes it
                // as empty, so the check looks for \devenv.exe at the root of the current drive.
                if (File.Exists(string.Format("{0}\\devenv.exe", installDir)))
                {
                        // The name is appended with no separator, so InstallDir C:\VS\Common7\IDE\
                        // gives C:\VS\Common7\IDE\devenv.exe.
                        is2013installedPath = installDir + "devenv.exe";
                }
            }

            //for VCsharp Express 2013
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VCSExpress\12.0");
            // A missing key leaves the field null and moves on to the next probe.
            if (key != null) 
            {
                installDir = (string)key.GetValue("InstallDir");
                // Express editions look for their own executable, named after the product folder
                // in the key path, rather than devenv.exe.
                if (File.Exists(string.Format("{0}\\VCSExpress.exe", installDir)))
                {
                    isVCSExpress2013installedPath = installDir + "VCSExpress.exe";
                }
            }

            //for VB Express 2013
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VBExpress\12.0");
            if (key != null)
            {
                installDir = (string)key.GetValue("InstallDir");
                if (File.Exists(string.Format("{0}\\VBExpress.exe", installDir)))
                {
                    isVBExpress2013installedPath = installDir + "VBExpress.exe";
                }
            }

            //for VWD Express 2013
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VWDExpress\12.0");
            if (key != null)
            {
                installDir = (string)key.GetValue("InstallDir");
                if (File.Exists(string.Format("{0}\\VWDExpress.exe", installDir)))
                {
                    isVWDExpress2013installedPath = installDir + "VWDExpress.exe";
                }
            }

            //for VS Professional or Premium 2012
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\11.0");
            // The 11.0 probes fill VSIDE children 4 to 7.
            if (key != null) 
            {
                installDir = (string)key.GetValue("InstallDir");
                if (File.Exists(string.Format("{0}\\devenv.exe", installDir)))
                {
                        is2012installedPath = installDir + "devenv.exe";
                }
            }

            //for VCsharp Express 2012
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VCSExpress\11.0");
            if (key != null) 
            {
                installDir = (string)key.GetValue("InstallDir");
                if (File.Exists(string.Format("{0}\\VCSExpress.exe", installDir)))
                {
                    isVCSExpress2012installedPath = installDir + "VCSExpress.exe";
                }
            }

            //for VB Express 2012
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VBExpress\11.0");
            if (key != null)
            {
                installDir = (string)key.GetValue("InstallDir");
                if (File.Exists(string.Format("{0}\\VBExpress.exe", installDir)))
                {
                    isVBExpress2012installedPath = installDir + "VBExpress.exe";
                }
            }

            //for VWD Express 2012
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VWDExpress\11.0");
            if (key != null)
            {
                installDir = (string)key.GetValue("InstallDir");
                if (File.Exists(string.Format("{0}\\VWDExpress.exe", installDir)))
                {
                    isVWDExpress2012installedPath = installDir + "VWDExpress.exe";
                }
            }

            //for VS Professional or Premium 2010
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\10.0");
            // The 10.0 probes fill VSIDE children 8 to 11.
            if (key != null) 
            {
                installDir = (string)key.GetValue("InstallDir");
                if (File.Exists(string.Format("{0}\\devenv.exe", installDir)))
                {
                        is2010installedPath = installDir + "devenv.exe";
                }
            }

            //for VCsharp Express 2010
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VCSExpress\10.0");
            if (key != null) 
            {
                installDir = (string)key.GetValue("InstallDir");
                if (File.Exists(string.Format("{0}\\VCSExpress.exe", installDir)))
                {
                    isVCSExpress2010installedPath = installDir + "VCSExpress.exe";
                }
            }

            //for VB Express 2010
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VBExpress\10.0");
            if (key != null)
            {
                installDir = (string)key.GetValue("InstallDir");
                if (File.Exists(string.Format("{0}\\VBExpress.exe", installDir)))
                {
                    isVBExpress2010installedPath = installDir + "VBExpress.exe";
                }
            }

            //for VWD Express 2010
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VWDExpress\10.0");
            if (key != null)
            {
                installDir = (string)key.GetValue("InstallDir");
                if (File.Exists(string.Format("{0}\\VWDExpress.exe", installDir)))
                {
                    isVWDExpress2010installedPath = installDir + "VWDExpress.exe";
                }
            }

            //for VS 2008
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\9.0");
            // The 9.0 probes fill VSIDE children 12 to 15.
            if (key != null) 
            {
                installDir = (string)key.GetValue("InstallDir");
                if (File.Exists(string.Format("{0}\\devenv.exe", installDir)))
                {
                    is2008installedPath = installDir + "devenv.exe";
                }
            }

            //for VCsharp Express 2008
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VCSExpress\9.0");
            if (key != null) 
            {
                installDir = (string)key.GetValue("InstallDir");
                if (File.Exists(string.Format("{0}\\VCSExpress.exe", installDir)))
                {
                    isVCSExpress2008installedPath = installDir + "VCSExpress.exe";
                }
            }

            //for VB Express 2008
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VBExpress\9.0");
            if (key != null)
            {
                installDir = (string)key.GetValue("InstallDir");
                // A version with no keys at all leaves all four of its fields null, and XMLParse
                // still writes those slots.
                if (File.Exists(string.Format("{0}\\VBExpress.exe", installDir)))
                {
                    isVBExpress2008installedPath = installDir + "VBExpress.exe";
                }
            }

            //for VWD Express 2008
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VWDExpress\9.0");
            if (key != null)
            {
                installDir = (string)key.GetValue("InstallDir");
                if (File.Exists(string.Format("{0}\\VWDExpress.exe", installDir)))
                {
                    isVWDExpress2008installedPath = installDir + "VWDExpress.exe";
                }
            }

            //for VS 2005
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\8.0");
            // The 8.0 probes fill VSIDE children 16 to 19.
            if (key != null) 
            {
                installDir = (string)key.GetValue("InstallDir");
                if (File.Exists(string.Format("{0}\\devenv.exe", installDir)))
                {
                    is2005installedPath = installDir + "devenv.exe";
                }
            }

            //for VCsharp Express 2005
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VCSExpress\8.0");
            if (key != null) 
            {
                installDir = (string)key.GetValue("InstallDir");
                if (File.Exists(string.Format("{0}\\VCSExpress.exe", installDir)))
                {
                    isVCSExpress2005installedPath = installDir + "VCSExpress.exe";
                }
            }

            //for VB Express 2005
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VBExpress\8.0");
            if (key != null)
            {
                installDir = (string)key.GetValue("InstallDir");
                if (File.Exists(string.Format("{0}\\VBExpress.exe", installDir)))
                {
                    isVBExpress2005installedPath = installDir + "VBExpress.exe";
                }
            }

            //for VWD Express 2005
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VWDExpress\8.0");
            if (key != null)
            {
                installDir = (string)key.GetValue("InstallDir");
                if (File.Exists(string.Format("{0}\\VWDExpress.exe", installDir)))
                {
                    isVWDExpress2005installedPath = installDir + "VWDExpress.exe";
                }
            }

        }

        /// <summary>
        /// Fills an existing document rather than creating one. Load throws if InstallInfo.xml is
        /// missing from the current working directory, and the relative path is resolved against
        /// that directory.
        /// </summary>
        public void XMLParse()
        {            
            string path = @"InstallInfo.xml";
                        
            XmlDocument xml = new XmlDocument();
            // Keeps Load from fetching external DTDs or entities named in the file.
            xml.XmlResolver = null;

            xml.Load(path);

            // Only the first VSIDE element is used; VS[0] is null when the document has none, and
            // the accesses below then throw.
            XmlNodeList VS = xml.GetElementsByTagName("VSIDE");

            //For VS pro 2013
            VS[0].ChildNodes[0].InnerText = is2013installedPath;
            //For VS Express 2013
            VS[0].ChildNodes[1].InnerText = isVCSExpress2013installedPath;
            // The index is four times the version block (0 for 12.0 through 4 for 8.0) plus 0 for
            // VisualStudio, 1 VCSExpress, 2 VBExpress, 3 VWDExpress; VBExpress 10.0 is block 2, so
            // 4 × 2 + 2 = 10.
            VS[0].ChildNodes[2].InnerText = isVBExpress2013installedPath;
            VS[0].ChildNodes[3].InnerText = isVWDExpress2013installedPath;

            //For VS pro 2012
            VS[0].ChildNodes[4].InnerText = is2012installedPath;
            //For VS Express 2012
            VS[0].ChildNodes[5].InnerText = isVCSExpress2012installedPath;
            // Children are counted by node position, not element name, so a comment node inside
            // VSIDE would shift every later slot; whitespace between elements is not loaded
            // because XmlDocument does not preserve it by default.
            VS[0].ChildNodes[6].InnerText = isVBExpress2012installedPath;
            VS[0].ChildNodes[7].InnerText = isVWDExpress2012installedPath;

            //For VS pro 2010
            VS[0].ChildNodes[8].InnerText = is2010installedPath;
            //For VS Express 2010
            VS[0].ChildNodes[9].InnerText = isVCSExpress2010installedPath;
            VS[0].ChildNodes[10].InnerText = isVBExpress2010installedPath;
            VS[0].ChildNodes[11].InnerText = isVWDExpress2010installedPath;

            //For VS pro 2008
            VS[0].ChildNodes[12].InnerText = is2008installedPath;
            //For VS Express 2008
            VS[0].ChildNodes[13].InnerText = isVCSExpress2008installedPath;
            VS[0].ChildNodes[14].InnerText = isVBExpress2008installedPath;
            VS[0].ChildNodes[15].InnerText = isVWDExpress2008installedPath;

            //For VS pro 2005             
            VS[0].ChildNodes[16].InnerText = is2005installedPath;
            //For VS Express 2005
            VS[0].ChildNodes[17].InnerText = isVCSExpress2005installedPath;
            // A VSIDE element with fewer than twenty child nodes makes a later index return null
            // and throw, after earlier slots were set in memory but before anything is saved.
            VS[0].ChildNodes[18].InnerText = isVBExpress2005installedPath;
            VS[0].ChildNodes[19].InnerText = isVWDExpress2005installedPath;

            // Saves over the same file; ASPServer.XMLParse also rewrites it, and each keeps the
            // other's element because it loads the file again just before editing.
            xml.Save(path);

        }
    }
}

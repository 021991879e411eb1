/*
 * Lists the subkeys of the IISExpress key in HKLM, reads each one's InstallPath, and keeps the
 * path only for subkeys named exactly 7.0, 7.5 or 8.0. Subkeys with other names are opened and
 * read, but their paths are dropped. IISExpress1 runs this lookup and then XMLParse, which fills
 * only slots 5 to 7 of the IIS element and leaves the IIS class's slots as they are.
 */
using System;
using System.Xml;
using Microsoft.Win32;
using System.Windows;
using System.IO;

namespace InstallInfoGenerator
{
    /// <summary>
    /// Fills IIS Express paths into slots 5 to 7 of the IIS element in InstallInfo.xml.
    /// </summary>
    class IISExpress
    {
        private Microsoft.Win32.RegistryKey key;
        private Microsoft.Win32.RegistryKey temppath;
        String Version1;
        string PortNo = string.Empty;
        string[] iisversion;
        string isiisexp70installed;
        string isiisexp75installed;
        string isiisexp80installed;
        public void IISExpress1()
        {
            IISExpressInfo();
            XMLParse();
        }

        //To find  IIS Version
        public void IISExpressInfo()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\IISExpress");
            if (key != null)
            {
                iisversion = key.GetSubKeyNames();
                key.Close();
                foreach (string temp in iisversion)
                {
                    temppath = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\IISExpress\\" + temp);
                    // If a listed subkey cannot be opened, temppath is null and GetValue throws a
                    // NullReferenceException, which is not caught in this class.
                    string Path = (string)temppath.GetValue("InstallPath");
                    temppath.Close();
                    if (temp == "7.0")
                    {
                        isiisexp70installed = Path;
                    }
                    else if (temp == "7.5")
                    {
                        isiisexp75installed = Path;
                    }
                    else if (temp == "8.0")
                    {
                        isiisexp80installed = Path;
                    }
                }
            }

            }
        public void XMLParse() {
            String file = "InstallInfo.xml";
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            XmlNodeList nodeList = doc.GetElementsByTagName("IIS");
            // Written newest first, 8.0 into slot 5 down to 7.0 into slot 7, following the same
            // descending order IIS.XMLParse uses for slots 0 to 4.
            nodeList[0].ChildNodes[5].InnerText = isiisexp80installed;
            nodeList[0].ChildNodes[6].InnerText = isiisexp75installed;
            nodeList[0].ChildNodes[7].InnerText = isiisexp70installed;
            doc.Save(file);
        }
    }
}

/*
 * Reads the installed Silverlight runtime version from HKLM, stores it in the 5.0, 4.0 or 3.0
 * field, and then writes all three fields into the Silverlight section of InstallInfo.xml.
 * silverlights runs detection first and XMLParse after it.
 */
using System;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using System.Security.AccessControl;

namespace InstallInfoGenerator
{
    class Silverlight
    {
        private string isSilverlight30installedPath;
		private string isSilverlight40installedPath;
        private string isSilverlight50installedPath;

        private string Version;
        private string MajorMinor;

        Microsoft.Win32.RegistryKey key;

        public void silverlights()
        {
            _Silverlight();
            XMLParse();
        }
        
        public void _Silverlight()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Silverlight");
            if (key != null)
            {
                Version = (string)key.GetValue("Version");
                if (Version != null)
                {
                   // The star lets the pattern match empty text at index 0, so only a leading
                   // '5.0', '4.0' or '3.0' counts. For example, '5.0.61118.0' gives '5.0', while
                   // '5.1.10411.0' gives an empty match and sets no field.
                   MajorMinor = Regex.Match(Version, @"(5\.0|4\.0|3\.0)*", RegexOptions.None).Value;
                    if (MajorMinor != null)
                    {
                        if (MajorMinor == "5.0")
                        {
                            isSilverlight50installedPath = Version;
                        }
                        else if (MajorMinor == "4.0")
                        {
                            isSilverlight40installedPath = Version;
                        }
                        else if (MajorMinor == "3.0")
                        {
                            isSilverlight30installedPath = Version;
                        }

                    }

                }
            }
        }

        public void XMLParse()
        {
            string XMLPath = "InstallInfo.xml";
            System.Xml.XmlDocument XMLDoc = new System.Xml.XmlDocument();

            XMLDoc.Load(XMLPath);
            System.Xml.XmlNodeList Silverlight = XMLDoc.GetElementsByTagName("Silverlight");
            // The template's child order must be 5.0, 4.0, 3.0. Versions that were not detected
            // are written from fields still null.
            Silverlight[0].ChildNodes[0].InnerText = isSilverlight50installedPath;
            Silverlight[0].ChildNodes[1].InnerText = isSilverlight40installedPath;
            Silverlight[0].ChildNodes[2].InnerText = isSilverlight30installedPath;
            XMLDoc.Save(XMLPath);

        }
    }
}

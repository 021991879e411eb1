/*
 * Detects an Internet Explorer build and Firefox 3.0 or 3.5 from HKLM registry values, then writes
 * what it finds into the Browsers section of InstallInfo.xml. Browsers runs the three detectors,
 * and each one fills its own string field. It then calls XMLParse, which has to come last because
 * it copies those fields into the file. The key field is only scratch: each detector reads its
 * value and closes the key before the next one reopens it. A field that is never set stays
 * string.Empty and is written as empty text.
 */
using Microsoft.Win32;
using System.Text.RegularExpressions;
using System.Security.AccessControl;

namespace InstallInfoGenerator
{
    class BrowserBuild
    {
        /// <summary>
        /// Holds the full Build string only when the first run of a 9 followed by digits in it is
        /// exactly 9200.
        /// </summary>
        private string isIE9installed = string.Empty;
		private string isFF3installed = string.Empty;
		private string isFF35installed = string.Empty;

        Microsoft.Win32.RegistryKey key;
        public void Browsers()
        {
            IE();
            FireFox3();
            FireFox35();
            XMLParse();
        }

        public void IE()
        {
          
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Internet Explorer");
            if (key != null)
            {
                var sVersion = (string)key.GetValue("Build");
                key.Close();
                if (sVersion != null)
                {
                   
                    // Takes the first run of a 9 followed by digits. Build '9200.16384' gives
                    // '9200' and passes, while '99200' gives '99200' and fails the test below.
                    string sMatch = Regex.Match(sVersion, "9\\d+").Value;
                    if (sMatch != null)
                    {
                        if (sMatch == "9200")
                        {
                            isIE9installed = sVersion;
                            return;
                        }
                    }
                }
            }
        }

        public void FireFox3()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mozilla\\Mozilla Firefox");
            if (key != null)
            {
                string version = (string)key.GetValue("CurrentVersion");
                key.Close();
                if (version != null)
                {
                    // The star lets the pattern match empty text at index 0, so only a version
                    // that starts with '3.0' yields '3.0'. For example, '3.0.19' passes, while
                    // '3.5.7' and '13.0' both give an empty match.
                    string finalVersion = Regex.Match(version, @"(3\.0)*", RegexOptions.None).Value;
                    if (finalVersion != null)
                    {
                        if (finalVersion == "3.0")
                        {
                            isFF3installed = version;
                        }
                    }
                }
            }
        }

        public void FireFox35()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mozilla\\Mozilla Firefox");
            if (key != null)
            {
                string version = (string)key.GetValue("CurrentVersion");
                key.Close();
                if (version != null)
                {
                    // This is the same prefix test as in FireFox3, but for '3.5'. A version cannot
                    // start with both, so at most one of the two Firefox fields is set.
                    string finalVersion =Regex.Match(version,@"(3\.5)*", RegexOptions.None).Value;
                    if (finalVersion != null)
                    {
                        if (finalVersion == "3.5")
                        {
                            isFF35installed = version;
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
            System.Xml.XmlNodeList Browsers = XMLDoc.GetElementsByTagName("Browsers");
            // Positions are fixed: the first three children of the template's first Browsers
            // element must be IE, Firefox 3.0 and Firefox 3.5, in that order.
            Browsers[0].ChildNodes[0].InnerText = isIE9installed;
            Browsers[0].ChildNodes[1].InnerText = isFF3installed;
            Browsers[0].ChildNodes[2].InnerText = isFF35installed;
            XMLDoc.Save(XMLPath);

        }

    }
}

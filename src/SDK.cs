/*
 * Finds installed SDK folders and gacutil.exe locations from HKLM registry values and writes them
 * into the SDK section of InstallInfo.xml. SDKInstalled runs every lookup and then XMLParse, which
 * must run last because it copies all the fields into the file. Each lookup opens its key into the
 * shared key field and reads one value into the shared Path field, copying it to its own result
 * field only if present. Fields whose key or value is absent stay null. The install-folder and
 * gacutil lookups read the same registry keys, but a gacutil field is set only when the file
 * exists on disk.
 */
using System;
using Microsoft.Win32;
using System.IO;

namespace InstallInfoGenerator
{
    class SDK
    {
        /// <summary>
        /// Install folders by version: v2.0 under .NETFramework fills the 2005 field, and Windows
        /// v6.0A, v7.0A, v8.0A and v8.1A fill the 2008, 2010, 2012 and 2013 fields.
        /// </summary>
        private string is2005SDkinstalledPath;
		private string is2008SDkinstalledPath;
		private string is2010SDkinstalledPath;
		/// <summary>
		/// Full gacutil.exe paths. Each is set only after a File.Exists check on the SDK's bin
		/// folder or a tools folder beneath it.
		/// </summary>
		public string is2005SDkGacinstalledPath;
		public string is2008SDkGacinstalledPath;
		public string is2010SDkGac40installedPath;
		public string  is2010SDkGac20installedPath;
		private string is2012SDkinstalledPath;
		public string is2012SDkGacinstalledPath;
		private string is2013SDkinstalledPath;
		public string is2013SDkGacinstalledPath;

        /// <summary>
        /// Silverlight SDK install paths, copied from the registry without any check on disk.
        /// </summary>
        private string isSilverlight30SDKinstalledPath;
		private string isSilverlight40SDKinstalledPath;
		private string isSilverlight50SDKinstalledPath;

        /// <summary>
        /// key and Path are shared scratch fields overwritten by every lookup, so each
        /// method must read its value before the next one runs.
        /// </summary>
        private Microsoft.Win32.RegistryKey key;
        private string Path;

        public void SDKInstalled()
        {
            // The lookups are independent, so their order does not change any result; only
            // XMLParse has to come after all of them.
            DotNETSDK451();
            DotNETSDK45();
            DotNETSDK40();
            DotNETSDK35();
            DotNETSDK20();


            //GAC 

            SDK451GACUtil();
            SDK45GACUtil();
            SDK40GAC20Util();
            SDK40GAC40Util();

            SDK35GacUtil();
            SDK20GacUtil();

            //SilverLight

            SilverlightSDK50();
            SilverlightSDK40();
            SilverlightSDK30();


            //Write XML 
            XMLParse();
        }
        
        #region SDKInstalled

        public void DotNETSDK20()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\.NETFramework\\v2.0");
            if (key != null)
            {
                // A missing value casts to null and leaves the result field unset, while a value
                // of a type other than string would make the cast throw.
                Path = (string)key.GetValue("InstallationFolder");
                if (Path != null)
                {
                    is2005SDkinstalledPath = Path;
                }
            }
        }
        
        public void DotNETSDK35()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows\\v6.0A");
            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (Path != null)
                {
                    is2008SDkinstalledPath = Path;
                }
            }
        }

        public void DotNETSDK40()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows\\v7.0A");
            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (Path != null)
                {
                    is2010SDkinstalledPath = Path;
                }
            }
        }

        public void DotNETSDK45()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows\\v8.0A");
            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (Path != null)
                {
                    is2012SDkinstalledPath = Path;
                }
            }
        }

        public void DotNETSDK451()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows\\v8.1A");
            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (Path != null)
                {
                    is2013SDkinstalledPath = Path;
                }
            }
        }

        #endregion

        #region GAC

        public void SDK20GacUtil()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\.NETFramework\\v2.0");
            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (Path != null)
                {
                    // The existence check and the stored string are built separately, so a change
                    // to one has to be mirrored in the other.
                    if (File.Exists(string.Format("{0}\\bin\\gacutil.exe", Path)))
                    {
                        // The stored path appends 'bin\gacutil.exe' directly to Path. For example,
                        // an InstallationFolder of 'C:\SDK\v2.0\' gives
                        // 'C:\SDK\v2.0\bin\gacutil.exe'.
                        is2005SDkGacinstalledPath = Path + @"bin\gacutil.exe";
                    }
                }
            }
        }
        public void SDK35GacUtil()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows\\v6.0A");
            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (Path != null)
                {
                    if (File.Exists(string.Format("{0}\\bin\\gacutil.exe", Path)))
                    {
                        is2008SDkGacinstalledPath = Path + @"bin\gacutil.exe";
                    }
                }
            }
        }

        public void SDK45GACUtil()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows\\v8.0A");
            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (Path != null)
                {
                    // Under v8.0A, the tool is looked for in the 'NETFX 4.0 Tools' folder inside
                    // bin, not in bin itself.
                    if (File.Exists(string.Format("{0}\\bin\\\\NETFX 4.0 Tools\\\\gacutil.exe", Path)))
                    {
                        is2012SDkGacinstalledPath = Path + @"bin\NETFX 4.0 Tools\gacutil.exe";
                    }
                }
            }
        }

        public void SDK451GACUtil()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows\\v8.1A");
            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (Path != null)
                {
                    // Under v8.1A, the tool is looked for in the 'NETFX 4.5.1 Tools' folder inside
                    // bin.
                    if (File.Exists(string.Format("{0}\\bin\\\\NETFX 4.5.1 Tools\\\\gacutil.exe", Path)))
                    {
                        is2013SDkGacinstalledPath = Path + @"bin\NETFX 4.5.1 Tools\gacutil.exe";
                    }
                }
            }
        }

        public void SDK40GAC40Util()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows\\v7.0A");
            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (Path != null)
                {
                    // Looks in the 4.0 tools folder under v7.0A, while SDK40GAC20Util checks bin
                    // on the same key.
                    if (File.Exists(string.Format("{0}\\bin\\NETFX 4.0 Tools\\gacutil.exe", Path)))
                    {
                        is2010SDkGac40installedPath = Path + @"bin\NETFX 4.0 Tools\gacutil.exe";
                    }
                }
            }
        }
        /// <summary>
        /// Reads the same v7.0A key as SDK40GAC40Util, but looks for the tool in bin itself, so
        /// either field may be set without the other.
        /// </summary>
        public void SDK40GAC20Util()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows\\v7.0A");
            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (Path != null)
                {
                    if (File.Exists(string.Format("{0}\\bin\\gacutil.exe", Path)))
                    {
                        is2010SDkGac20installedPath = Path + @"bin\gacutil.exe";
                    }
                }
            }
        }

        #endregion

        #region SilverlightSDK   

        public void SilverlightSDK30()
        {
            // The key path ends in an 'Install Path' subkey, and the value read from it has the
            // same name.
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Silverlight\\v3.0\\Install Path");
            if (key != null)
            {
                Path = (string)key.GetValue("Install Path");
                if (Path != null)
                {
                    isSilverlight30SDKinstalledPath = Path;
                }
            }
        }

        public void SilverlightSDK40()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Silverlight\\v4.0\\Install Path");
            if (key != null)
            {
                Path = (string)key.GetValue("Install Path");
                if (Path != null)
                {
                    isSilverlight40SDKinstalledPath = Path;
                }
            }
        }

        public void SilverlightSDK50()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Silverlight\\v5.0\\Install Path");
            if (key != null)
            {
                Path = (string)key.GetValue("Install Path");
                if (Path != null)
                {
                    isSilverlight50SDKinstalledPath = Path;
                }
            }
        }

        #endregion

        public void XMLParse()
        {
            string XMLPath = "InstallInfo.xml";
            System.Xml.XmlDocument XMLDoc = new System.Xml.XmlDocument();

            XMLDoc.Load(XMLPath);
            // Writes fourteen children of the first SDK element by position: install folders from
            // 2013 down to 2005, then gacutil paths for 2013, 2012, 2010 (the 4.0 tools one first,
            // then bin), 2008 and 2005, then Silverlight 5.0, 4.0 and 3.0. The template must list
            // its children in exactly this order.
            System.Xml.XmlNodeList SDK = XMLDoc.GetElementsByTagName("SDK");
            SDK[0].ChildNodes[0].InnerText = is2013SDkinstalledPath;
            SDK[0].ChildNodes[1].InnerText = is2012SDkinstalledPath;
            SDK[0].ChildNodes[2].InnerText = is2010SDkinstalledPath;
            SDK[0].ChildNodes[3].InnerText = is2008SDkinstalledPath;
            SDK[0].ChildNodes[4].InnerText = is2005SDkinstalledPath;
            SDK[0].ChildNodes[5].InnerText = is2013SDkGacinstalledPath;
            SDK[0].ChildNodes[6].InnerText = is2012SDkGacinstalledPath;
            SDK[0].ChildNodes[7].InnerText = is2010SDkGac40installedPath;
            SDK[0].ChildNodes[8].InnerText = is2010SDkGac20installedPath;
            SDK[0].ChildNodes[9].InnerText = is2008SDkGacinstalledPath;
            SDK[0].ChildNodes[10].InnerText = is2005SDkGacinstalledPath;
            SDK[0].ChildNodes[11].InnerText = isSilverlight50SDKinstalledPath;
            SDK[0].ChildNodes[12].InnerText = isSilverlight40SDKinstalledPath;
            SDK[0].ChildNodes[13].InnerText = isSilverlight30SDKinstalledPath;
            XMLDoc.Save(XMLPath);

        }

    }
}

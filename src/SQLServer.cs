/*
 * Looks up SQL Server 2005, 2008 and 2012 root folders and SQL Server Compact 3.1, 3.5 and 4.0
 * install folders in HKLM, then writes them into the SQLServer section of InstallInfo.xml.
 * MSSQLServer runs the six lookups and then XMLParse, which copies the fields into the file and so
 * must come last. Each lookup catches its own exceptions, logs them to InstallInfo.log and sets
 * Program.IsException. A single failure therefore does not stop the rest; it only makes the
 * program's exit code 1. XMLParse has no handler of its own.
 */
using System;
using Microsoft.Win32;
using System.IO;


namespace InstallInfoGenerator
{
    class SQLServer
    {
        /// <summary>
        /// Shared scratch field, like Path below, and overwritten by each lookup.
        /// </summary>
        private Microsoft.Win32.RegistryKey key;

        /// <summary>
        /// Result fields stay null when a key is missing or a lookup fails.
        /// </summary>
        private string isSQL2005installedPath;
		private string isSQL2008installedPath;
		private string isSQL2012installedPath;
		private string isSQL31CEinstalledPath;
		private string isSQL35CEinstalledPath;
		private string isSQL40CEinstalledPath;

        private string Path;
        public void MSSQLServer()
        {
            SQLSERVER2005Installed();
            SQLSERVER2008Installed();
            SQLSERVER2012Installed();
            SQLCE35();
            SQLCE31();
            SQLCE40();
            XMLParse();
        }
        
        #region SQLSERVERInstalled

        public void SQLSERVER2012Installed()
        {
            try
            {
                // Key 110 is read for 2012, 100 for 2008 and 90 for 2005, and each reads
                // VerSpecificRootDir.
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server\\110");
                if (key != null)
                {
                    // The 'as' cast gives null for a missing or non-string value instead of
                    // throwing, so the field is simply left null.
                    Path = key.GetValue("VerSpecificRootDir") as string;
                    isSQL2012installedPath = Path;
                }
            }

            catch (Exception ex)
            {
                // Appends to an existing log or creates a new one. The entry holds the time, the
                // exception message and a 65-asterisk separator, with leading blank lines only
                // when appending.
                if (File.Exists("InstallInfo.log"))
                {
                    File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                // Lets Main report failure through its exit code, while the remaining lookups
                // still run.
                Program.IsException = true;
            }
        }

        public void SQLSERVER2008Installed()
        {
            try
            {
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server\\100");
                if (key != null)
                {
                    Path = key.GetValue("VerSpecificRootDir") as string;
                    isSQL2008installedPath = Path;
                }
            }

            catch (Exception ex)
            {
                if (File.Exists("InstallInfo.log"))
                {
                    File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                Program.IsException = true;
            }
        }

        public void SQLSERVER2005Installed()
        {
            try
            {
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server\\90");
                if (key != null)
                {
                    Path = key.GetValue("VerSpecificRootDir") as string;
                    isSQL2005installedPath = Path;
                }
            }

            catch (Exception ex)
            {
                if (File.Exists("InstallInfo.log"))
                {
                    File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                Program.IsException = true;
            }
        }

        #endregion 

        #region SQLCEInstalled
        public void SQLCE40()
        {
            try
            {
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server Compact Edition\\v4.0");
                if (key != null)
                {
                    // Unlike the full SQL Server lookups, ToString throws when the key exists but
                    // has no InstallDir value. The catch then logs the error, and the field stays
                    // null because the assignment below is never reached.
                    Path = key.GetValue("InstallDir").ToString();
                    isSQL40CEinstalledPath = Path;
                }
            }
            catch (Exception ex)
            {
                if (File.Exists("InstallInfo.log"))
                {
                    File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                Program.IsException = true;
            }
        }

        public void SQLCE35()
        {
            try
            {
                // Compact lookups read key v3.5, v3.1 or v4.0 under the Compact Edition branch,
                // and the order among them does not matter.
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server Compact Edition\\v3.5");
                if (key != null)
                {
                    Path = key.GetValue("InstallDir").ToString();
                    isSQL35CEinstalledPath = Path;
                }
            }
            catch (Exception ex)
            {
                if (File.Exists("InstallInfo.log"))
                {
                    File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                Program.IsException = true;
            }
        }

        public void SQLCE31()
        {
            try
            {
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server Compact Edition\\v3.1");
                if (key != null)
                {
                    Path = key.GetValue("InstallDir").ToString();
                    isSQL31CEinstalledPath = Path;
                }
            }
            catch (Exception ex)
            {
                if (File.Exists("InstallInfo.log"))
                {
                    File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                Program.IsException = true;
            }
        }


        #endregion
        
        public void XMLParse()
        {
            string XMLPath = "InstallInfo.xml";
            System.Xml.XmlDocument XMLDoc = new System.Xml.XmlDocument();

            XMLDoc.Load(XMLPath);
            System.Xml.XmlNodeList SQLServer = XMLDoc.GetElementsByTagName("SQLServer");
            // Sets six children of the first SQLServer element by position: SQL Server 2012, 2008
            // and 2005, then Compact 4.0, 3.5 and 3.1. The template must keep this order.
            SQLServer[0].ChildNodes[0].InnerText = isSQL2012installedPath;
            SQLServer[0].ChildNodes[1].InnerText = isSQL2008installedPath;
            SQLServer[0].ChildNodes[2].InnerText = isSQL2005installedPath;
            SQLServer[0].ChildNodes[3].InnerText = isSQL40CEinstalledPath;
            SQLServer[0].ChildNodes[4].InnerText = isSQL35CEinstalledPath;
            SQLServer[0].ChildNodes[5].InnerText = isSQL31CEinstalledPath;
            XMLDoc.Save(XMLPath);

        }

    }

}

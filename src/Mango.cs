/*
 * Looks up the Windows Phone SDK 7.1 and 8.0 install folders in HKLM and writes them into the
 * first two children of the first WindowsPhone element of InstallInfo.xml. InstalledMango runs
 * both lookups and then XMLParse. Only the 8.0 lookup catches exceptions; it logs them to
 * InstallInfo.log and sets Program.IsException.
 */
using System;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using System.Windows;


namespace InstallInfoGenerator
{
    class Mango
    {
        private Microsoft.Win32.RegistryKey key;
        string isWindowsPhone71installedPath;
        string isWindowsPhone80installedPath;
        String path;
        public void InstalledMango() {
            WindowsPhone7();
            WindowsPhone8();
            XMLParse();
        }
        public void WindowsPhone7()
        {
            // For 7.1, both the subkey and the value are named "Install Path".
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\WindowsPhone\\v7.1\\Install Path");
            if (key != null)
            {
                // The "as" cast turns a missing or non-string value into null instead of throwing,
                // so the field stays null and nothing is logged.
                path = key.GetValue("Install Path") as string;
                key.Close();
                if (path != null)
                {
                    isWindowsPhone71installedPath = path;
                }
            }

        }
        public void WindowsPhone8()
        {
            try
            {
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\WindowsPhone\\v8.0");
                if (key != null)
                {
                    // For 8.0, the folder comes from the InstallationFolder value of the v8.0 key
                    // itself.
                    path = key.GetValue("InstallationFolder") as string;
                    key.Close();
                    if (path != null)
                    {
                        isWindowsPhone80installedPath = path;
                    }
                }
            }
            catch (Exception ee)
            {
                {
                    if (File.Exists("InstallInfo.log"))
                    {
                        File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ee.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                    }
                    else
                        File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ee.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                Program.IsException = true;
            }
        }
        public void XMLParse()
        {
            String file = "InstallInfo.xml";
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            XmlNodeList nodeList = doc.GetElementsByTagName("WindowsPhone");
            // Slot 0 takes 7.1 and slot 1 takes 8.0; a version that was not found is written as
            // null.
            nodeList[0].ChildNodes[0].InnerText = isWindowsPhone71installedPath;
            nodeList[0].ChildNodes[1].InnerText = isWindowsPhone80installedPath;
            doc.Save(file);
        }
    }
}

/*
 * Reads the Windows Communication Foundation RuntimeInstallPath from the .NET Framework 3.0 setup
 * key in HKLM. HttpActive runs that read, then writes the value into the first child of the first
 * HttpActivation element of InstallInfo.xml.
 */
using System;
using System.Xml;
using System.IO;
using Microsoft.Win32;

namespace InstallInfoGenerator
{
    class HttpActivation
    {
        private Microsoft.Win32.RegistryKey key;
        string isHttpActivation;
        string Path="";
        public void HttpActive()
        {
            HttpActivation1();
            XMLParse();
        }
        public void HttpActivation1()
        {
            key =
              Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v3.0\\Setup\\Windows Communication Foundation");
            if (key != null)
            {
                // A missing key or missing value both leave null, and XMLParse writes that null
                // into the element.
                Path = (string)key.GetValue("RuntimeInstallPath");
                key.Close();
                isHttpActivation = Path;

            }
        }
        public void XMLParse()
        {
            String file = "InstallInfo.xml";
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            XmlNodeList nodeList = doc.GetElementsByTagName("HttpActivation");
            nodeList[0].ChildNodes[0].InnerText = isHttpActivation;
            doc.Save(file);
        }
    
    }
}

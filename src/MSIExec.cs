/*
 * Reads the product version of msi.dll in the system directory. MSI runs that read, then writes
 * the version into the first child of the first MSIExec element of InstallInfo.xml.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace InstallInfoGenerator
{
    class MSIExec
    {
        string isMSIexecVersion;
        string system32Path;
        string MsiDll;
        public void MSI()
        {
            MSIVersion();
            XMLParse();
        }
        //To find MSIExec version
        public void MSIVersion()
        {
            // The version is read only when IntPtr.Size is 4, that is, in a 32-bit process. In a
            // 64-bit process, isMSIexecVersion stays null, and that null is what XMLParse writes.
            if (IntPtr.Size == 4)
            {
                system32Path = System.Environment.SystemDirectory;
                MsiDll = system32Path + "\\msi.dll";
                if (File.Exists(MsiDll))
                {
                    isMSIexecVersion = FileVersionInfo.GetVersionInfo(MsiDll).ProductVersion;
                }
            }
        }
        //To parse the InstallInfo.xml
        public void XMLParse()
        {
            String file = "InstallInfo.xml";
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            XmlNodeList nodeList = doc.GetElementsByTagName("MSIExec");
            nodeList[0].ChildNodes[0].InnerText = isMSIexecVersion;
            doc.Save(file);
        }
    }
}

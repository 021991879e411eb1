/*
 * Derives a Windows product name, service pack, version string and x86/x64 label from
 * Environment.OSVersion. One registry read separates Windows 7 from Windows Server 2008 R2.
 * XMLParse writes the four values into the first four children of the OS element of
 * InstallInfo.xml, and OSInformation runs OSInfo before it.
 */
using System;
using System.Xml;

namespace InstallInfoGenerator
{
    class OS
    {
        string operatingSystem;
        string servicePack;
        string OSVersion;
        string OSArchitecture;
        public void OSInformation() {
            OSInfo();
            XMLParse();
        }
        //To find OS Version
        public void OSInfo()
        {
            OperatingSystem operatingSys = System.Environment.OSVersion;
            Version version = operatingSys.Version;
            // The full version is stored before any name matching, so an unrecognised system still
            // gets its four-part version number written.
            OSVersion = version.ToString();
                if (operatingSys.Platform == PlatformID.Win32Windows)
            {
                // The 9x line is told apart by minor version alone: 0 gives Windows 95, 10 gives
                // Windows 98 and 90 gives Windows Me. The major version is not checked.
                switch (version.Minor)
                {
                    case 0:
                        operatingSystem = "Windows 95";
                        break;
                    case 10:
                        operatingSystem = "Windows 98";
                        break;
                    case 90:
                        operatingSystem = "Windows Me";
                        break;
                }
            }
            else if (operatingSys.Platform == PlatformID.Win32NT)
            {
                // NT versions are matched on major first and then minor. Major 6, minor 1, build
                // 7601 goes through the ProductType test below and becomes Windows 7 or Windows
                // Server 2008 R2.
                switch (version.Major)
                {
                    case 3:
                        operatingSystem = "Windows NT 3.51";
                        break;
                    case 4:
                        operatingSystem = "Windows NT 4.0";
                        break;
                    case 5:
                        if (version.Minor == 0)
                            operatingSystem = "Windows 2000";
                        else if (version.Minor == 1)
                        {
                            operatingSystem = "Windows XP";
                        }
                        else if (version.Minor == 2)
                        {
                            operatingSystem = "Windows Server 2003";
                        }
                        break;
                    case 6:
                        if (version.Minor == 0)
                        {
                            operatingSystem = "Windows Vista";
                        }
                        // Desktop and server share builds 7600 and 7601; ProductType tells them apart.
                        else if (version.Minor == 1 && (version.Build.ToString() == "7600" || version.Build.ToString() == "7601")
                            && (string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\ProductOptions").GetValue("ProductType") != "WinNT")
                        {
                            operatingSystem = "Windows Server 2008 R2";
                        }
                        else if (version.Minor == 1 && (version.Build.ToString() == "7600" || version.Build.ToString() == "7601"))
                        {
                            operatingSystem = "Windows 7";
                        }
                        else if (version.Minor == 2 && (version.Build.ToString() == "8400" || version.Build.ToString() == "9200"))
                        {
                            operatingSystem = "Windows 8";
                        }
                        break;
                }
            }
            if (operatingSystem != "")
            {
                servicePack = operatingSys.ServicePack;
                // ProgramFiles(x86) is defined only on 64-bit Windows, for 32-bit and 64-bit
                // processes alike, so its presence marks the OS rather than the process as x64.
                if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramFiles(x86)")))
                {
                    OSArchitecture = "x64";
                }
                else
                {
                    OSArchitecture = "x86";
                }
            }

        }
        //To parse the InstallInfo.xml
        public void XMLParse()
        {
            String file = "InstallInfo.xml";
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            XmlNodeList nodeList = doc.GetElementsByTagName("OS");
            // Slot order is name, service pack, version and architecture. An unmatched system
            // writes a null name into slot 0.
            nodeList[0].ChildNodes[0].InnerText = operatingSystem;
            nodeList[0].ChildNodes[1].InnerText = servicePack;
            nodeList[0].ChildNodes[2].InnerText = OSVersion;
            nodeList[0].ChildNodes[3].InnerText = OSArchitecture;
            doc.Save(file);
        }
    }
}

// Stand-in for the product's FindIISPortNo.exe helper, which asks IIS for its web site's port.
// It reads IIS's own configuration file, config/applicationHost.config under the IIS InstallPath
// in HKLM\SOFTWARE\Microsoft\INetStp, and prints the port of the first http binding of the first
// site ("*:PORT:").
using System;
using System.IO;
using System.Xml;
using Microsoft.Win32;

namespace FindIISPortNo
{
    class Program
    {
        static void Main()
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\INetStp");
            XmlDocument config = new XmlDocument();
            config.Load(Path.Combine((string)key.GetValue("InstallPath"), "config", "applicationHost.config"));
            XmlNode binding = config.SelectSingleNode("/configuration/system.applicationHost/sites/site[1]/bindings/binding[@protocol='http']");
            Console.Write(binding.Attributes["bindingInformation"].Value.Split(':')[1]);
        }
    }
}

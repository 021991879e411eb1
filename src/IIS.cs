/*
 * Reads the IIS version string and install path from the INetStp key in HKLM and stores the path
 * in the field for the matching version. For IIS 7.0, 7.5 and 8.0 it also runs FindIISPortNo.exe
 * to capture a port number. IIS1 runs IISInfo and then XMLParse. XMLParse fills slots 0 to 4 and 8
 * of the first IIS element, leaving 5 to 7 to IISExpress, so both classes depend on the same child
 * layout. Only one path field can be set per run, since only one VersionString is read.
 */
using System;
using System.Xml;
using Microsoft.Win32;
using System.Windows;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

namespace InstallInfoGenerator
{
    class IIS
    {
        private Microsoft.Win32.RegistryKey key;
        String Version;
        String VersionNumber;
        string isiis51installed;
        string isiis60installed;
        string isiis70installed;
        string isiis75installed;
        string isiis80installed;
        string PortNo = string.Empty;
        public void IIS1() {
            IISInfo();
            XMLParse();
        }
        //To find  IIS Version
        public void IISInfo() {
            key =
                Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\INetStp");
            if (key != null)
            {
                Version = (string)key.GetValue("VersionString");
                var Path = (string)key.GetValue("InstallPath");
                key.Close();
                if (Version != null)
                {                  
                    // Stripping letters and spaces turns "Version 7.5" into "7.5". A version
                    // outside the five listed matches no field and also skips the port lookup.
                    VersionNumber = Regex.Replace(Version, "[a-zA-Z ]", "");
                   if (VersionNumber == "8.0")
                    {
                        isiis80installed = Path;
                    }
                   else if (VersionNumber == "7.5")
                   {
                       isiis75installed = Path;
                   }
                    else if (VersionNumber == "7.0")
                    {
                        isiis70installed = Path;
                    }
                    else if (VersionNumber == "6.0")
                    {
                        isiis60installed = Path;
                    }
                    else if (VersionNumber == "5.1")
                    {
                        isiis51installed = Path;
                    }
                   if (VersionNumber == "7.5" || VersionNumber == "7.0" || VersionNumber == "8.0")
                   {
                       bool Flag = false;
                       try
                       {
                           var assembly = System.Reflection.Assembly.Load("Microsoft.Web.Administration, Version=7.0.0.0, Culture=neutral,PublicKeyToken=31bf3856ad364e35");
                           if (assembly != null)
                           {
                               Flag = true;
                           }
                       }
                       catch (Exception ee)
                       {
                           Flag = false;
                       }
                       try
                       {
                           if (!Flag)
                           {
                               var assembly = System.Reflection.Assembly.Load("Microsoft.Web.Administration, Version=7.9.0.0, Culture=neutral,PublicKeyToken=31bf3856ad364e35");
                               if (assembly != null)
                               {
                                   Flag = true;
                               }
                           }
                       }
                       catch (Exception ee)
                       {
                           Flag = false;
                       }
                       // The tool is expected in "..\Find IIS Port Number", a folder beside the
                       // working directory. If either the assembly or the tool is missing, PortNo
                       // keeps its empty-string default.
                       if (Flag && System.IO.File.Exists(System.IO.Path.Combine("..", "Find IIS Port Number", "FindIISPortNo.exe")))
                       {
                           Process p = new Process();
                           p.StartInfo.UseShellExecute = false;
                           p.StartInfo.RedirectStandardOutput = true;
                           p.StartInfo.FileName = System.IO.Path.Combine("..", "Find IIS Port Number", "FindIISPortNo.exe");
                           p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                           p.Start();
                           // Reading all of standard output before WaitForExit keeps the child
                           // from blocking on a full pipe. The whole output, including any
                           // trailing newline, becomes PortNo unchanged.
                           string output = p.StandardOutput.ReadToEnd();
                           p.WaitForExit();
                           p.Close();
                           PortNo = output;
                       }
                   }
                }
            }
        }
    public void XMLParse()
        {
            String file = "InstallInfo.xml";
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            XmlNodeList nodeList = doc.GetElementsByTagName("IIS");
            nodeList[0].ChildNodes[0].InnerText = isiis80installed;
            nodeList[0].ChildNodes[1].InnerText = isiis75installed;
            nodeList[0].ChildNodes[2].InnerText = isiis70installed;
            nodeList[0].ChildNodes[3].InnerText = isiis60installed;
            nodeList[0].ChildNodes[4].InnerText = isiis51installed;
            // The template's IIS element must have at least nine children; index 8 holds the port.
            nodeList[0].ChildNodes[8].InnerText = PortNo;
            doc.Save(file);
        }
    }
}

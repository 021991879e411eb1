/*
 * Looks for the ASP.NET development web server executables of three releases, first through a
 * registry key and then under fixed Common Files folders, and writes the paths into
 * InstallInfo.xml. GetASPServer runs the three probes before XMLParse, which only reads the five
 * result fields, so calling XMLParse alone writes their null starting values. The probes share the
 * Path field as scratch space and each overwrites it, and no result field is ever reset.
 */
using System;
using Microsoft.Win32;
using System.Xml;
using System.IO;

namespace InstallInfoGenerator
{
    /// <summary>
    /// Finds local ASP.NET development web server executables for three releases and writes their
    /// paths into the ASPServer element of InstallInfo.xml.
    /// </summary>
    class ASPServer
    {
        RegistryKey key;

        string Path = "";

        /// <summary>
        /// Each of the five result fields stays null unless its executable was found on disk.
        /// </summary>
        string isGetVS2008ASPServerPath = null;

        string isGetVS2010ASPServer20Path = null;
        string isGetVS2010ASPServer40Path = null;

        string isGetVS2012ASPServer20Path = null;
        string isGetVS2012ASPServer40Path = null;

        public void GetASPServer()
        {             
            GetVS2008ASPServerPath();
            GetVS2010ASPServerPath();
            GetVS2012ASPServerPath();
            XMLParse();
        }

        public void GetVS2008ASPServerPath()
        {
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ASP.NET\2.0.507271.0");

            if (key != null)
            {
                // A missing Path value makes GetValue return null, which string.Format writes as
                // empty, so the check below then looks at the root of the current drive.
                Path = (string)key.GetValue("Path");
                key.Close();

                if (File.Exists(string.Format("{0}\\WebDev.WebServer.EXE", Path))) 
                {
                    // Fully qualified because the Path field hides System.IO.Path inside this
                    // class; Combine adds the separator, so C:\Fx gives
                    // C:\Fx\WebDev.WebServer.EXE.
                    isGetVS2008ASPServerPath = System.IO.Path.Combine(Path, "WebDev.WebServer.EXE");
                }
                else
                {
                    // The fallback folder ends with a backslash, so the file name below is
                    // appended without one.
                    Path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Common Files\Microsoft Shared\DevServer\9.0\";

                    if (Path.EndsWith(@"\"))
                    {
                        if (File.Exists(string.Format("{0}\\WebDev.WebServer.EXE", Path)))
                        {
                            isGetVS2008ASPServerPath = Path + "WebDev.WebServer.EXE";
                        }
                    }
                }
            }
            else
            {
                Path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Common Files\Microsoft Shared\DevServer\9.0\";

                if (Path.EndsWith(@"\"))
                {
                    if (File.Exists(string.Format("{0}\\WebDev.WebServer.EXE", Path)))
                    {
                        isGetVS2008ASPServerPath = Path + "WebDev.WebServer.EXE";
                    }
                }
            }

        }

        public void GetVS2010ASPServerPath()
        {
            // This folder has no trailing backslash, so the names below start with one, e.g.
            // C:\Program Files\Common Files\Microsoft
            // Shared\DevServer\10.0\WebDev.WebServer20.EXE.
            Path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)+ @"\Common Files\Microsoft Shared\DevServer\10.0";

            if (Path == null)
            {
                Path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Microsoft Shared\DevServer\10.0";
            }

            if (File.Exists(string.Format("{0}\\WebDev.WebServer20.EXE", Path)))
            {                
                isGetVS2010ASPServer20Path = Path + @"\WebDev.WebServer20.EXE";
            }

            // Checked independently of the 20 variant, so either field, both or neither may be
            // set.
            if (File.Exists(string.Format("{0}\\WebDev.WebServer40.EXE", Path)))
            {                
                isGetVS2010ASPServer40Path = Path + @"\WebDev.WebServer40.EXE";
            }
        }

        public void GetVS2012ASPServerPath()
        {
            Path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Common Files\Microsoft Shared\DevServer\11.0";

            if (Path == null)
            {
                Path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Microsoft Shared\DevServer\11.0";
            }

            if (File.Exists(string.Format("{0}\\WebDev.WebServer20.EXE", Path)))
            {
                isGetVS2012ASPServer20Path = Path + @"\WebDev.WebServer20.EXE";
            }

            if (File.Exists(string.Format("{0}\\WebDev.WebServer40.EXE", Path)))
            {
                isGetVS2012ASPServer40Path = Path + @"\WebDev.WebServer40.EXE";
            }
        }

        public void XMLParse()
        {
            string path = @"InstallInfo.xml";

            XmlDocument xml = new XmlDocument();
            // Keeps Load from fetching external DTDs or entities named in the file.
            xml.XmlResolver = null;

            xml.Load(path);

            XmlNodeList VS = xml.GetElementsByTagName("ASPServer");

            // Children of the first ASPServer element are matched by position, not name: 2008,
            // then the 2010 20 and 40 variants, then the 2012 pair. VS[0] is null when no such
            // element exists, and the access then throws.
            VS[0].ChildNodes[0].InnerText = isGetVS2008ASPServerPath;

            VS[0].ChildNodes[1].InnerText = isGetVS2010ASPServer20Path;
            VS[0].ChildNodes[2].InnerText = isGetVS2010ASPServer40Path;

            VS[0].ChildNodes[3].InnerText = isGetVS2012ASPServer20Path;
            VS[0].ChildNodes[4].InnerText = isGetVS2012ASPServer40Path;

            // Overwrites the file in place; Devenv.XMLParse edits the same file, and each keeps
            // the other's element because it loads the file again right before editing.
            xml.Save(path);

        }

    }
}

/*
 * Probes a fixed list of HKLM keys for ASP.NET MVC 1 to 4, including the Visual Studio 2008, 2010
 * and "Visual Studio 11" variants. Each InstallPath it finds goes into its own string field.
 * XMLParse then copies those ten fields, by position, into the first ten children of the first
 * ASPMVC element of InstallInfo.xml. MVC runs every probe before XMLParse, so the file receives
 * each field whether or not its probe found anything. A probe that finds neither key nor value
 * leaves its field untouched, so a version that is not installed is written as null.
 */
using System;
using System.Xml;
using Microsoft.Win32;

namespace InstallInfoGenerator
{
    /// <summary>
    /// Reads ASP.NET MVC install paths from HKLM and writes them into the ASPMVC element of
    /// InstallInfo.xml. The key and path fields are shared by every probe, so each probe leaves
    /// state behind for the next one.
    /// </summary>
    class ASPMVC
    {
        /// <summary>
        /// Only the isMVC...installedPath fields carry results out to XMLParse; key and path are
        /// just scratch values that each probe overwrites.
        /// </summary>
        Microsoft.Win32.RegistryKey key;
        String path;
        //To find MVC1 installedpath
        string isMVC1installedPath;
        /// <summary>
        /// XMLParse must stay last because it only copies the fields. Moving a probe after it would
        /// keep that probe's result out of the file.
        /// </summary>
        public void MVC() {
            ASPMVC1();
            ASPMVC2();
            ASPMVC2VS2008();
            ASPMVC2VS2010();
            ASPMVC3();
            ASPMVC3VS2010();
            ASPMVC4VS2010();
            ASPMVC3VS2012();
            ASPMVC4VS2012();
            ASPMVC4();
            XMLParse();
        }
        public void ASPMVC1()
        {
            // MVC 1.0 sits under the ASP.NET key rather than beside the later versions. No
            // fallback subkey is tried for it.
            key =
                Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\ASP.NET\\ASP.NET MVC 1.0");
            if (key != null)
            {
                path = (string)key.GetValue("InstallPath");
                if (path != null)
                {
                    isMVC1installedPath = path;
                }
            }
        }

        //To find MVC2 installed path
        string isMVC2installedPath;
        /// <summary>
        /// Two-step lookup: the top MVC 2 key first, then its Runtime subkey. Runtime is only tried
        /// when the top key exists but has no InstallPath; a missing top key skips both.
        /// </summary>
        public void ASPMVC2()
        {
            key =
               Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\ASP.NET MVC 2");
            if (key != null)
            {
                path = (string)key.GetValue("InstallPath");
                // The cast yields null when the value is absent, which is what sends the lookup on
                // to the Runtime subkey.
                if (path == null)
                {
                    key =
                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\ASP.NET MVC 2\\Runtime");
                    if (key != null)
                    {
                        path = (string)key.GetValue("InstallPath");
                    }
                }
                if (path != null)
                {
                    isMVC2installedPath = path;
                }
            }
        }

        //To find MVC2 for visual studio 2008 installed path
        string isMVC2VS2008installedPath;
        /// <summary>
        /// Reads InstallPath from the MVC 2 "Visual Studio 2008" subkey. The field is set only when
        /// that value is present.
        /// </summary>
        public void ASPMVC2VS2008()
        {
            path = null;
            key =
               Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\ASP.NET MVC 2\\Visual Studio 2008");
            if (key != null)
            {
                path = (string)key.GetValue("InstallPath");
                if (path != null)
                {
                    key =
                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\ASP.NET MVC 2\\Visual Studio 2008");
                    if (key != null)
                    {
                        path = (string)key.GetValue("InstallPath");
                    }
                }
                if (path != null)
                {
                    isMVC2VS2008installedPath = path;
                }
            }
        }

        //To find MVC2 for visual studio 2010 installed path
        string isMVC2VS2010installedPath;
        /// <summary>
        /// Same lookup as ASPMVC2VS2008, against the "Visual Studio 2010" subkey of MVC 2.
        /// </summary>
        public void ASPMVC2VS2010()
        {
            path = null;
            key =
               Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\ASP.NET MVC 2\\Visual Studio 2010");
            if (key != null)
            {
                path = (string)key.GetValue("InstallPath");
                if (path != null)
                {
                    key =
                       Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\ASP.NET MVC 2\\Visual Studio 2010");
                    if (key != null)
                    {
                        path = (string)key.GetValue("InstallPath");
                    }
                }
                if (path != null)
                {
                    isMVC2VS2010installedPath = path;
                }
            }
        }

        // To find MVC3 installed path
        string isMVC3installedPath;
        /// <summary>
        /// Same two-step lookup as ASPMVC2: the top MVC 3 key, then MVC 3\Runtime when the top key
        /// lacks InstallPath.
        /// </summary>
        public void ASPMVC3()
        {
            key =
              Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\ASP.NET MVC 3");
            if (key != null)
            {
                path = (string)key.GetValue("InstallPath");
                if (path == null)
                {
                    key =
                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\ASP.NET MVC 3\\Runtime");
                    if (key != null)
                    {
                        path = (string)key.GetValue("InstallPath");
                    }
                }
                if (path != null)
                {
                    isMVC3installedPath = path;
                }
            }
        }




        // To find MVC4 installed path
        string isMVC4installedPath;
        /// <summary>
        /// Same two-step lookup for MVC 4. MVC calls this probe last, but XMLParse still places its
        /// value by fixed index.
        /// </summary>
        public void ASPMVC4()
        {
            key =
              Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\ASP.NET MVC 4");
            if (key != null)
            {
                path = (string)key.GetValue("InstallPath");
                if (path == null)
                {
                    key =
                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\ASP.NET MVC 4\\Runtime");
                    if (key != null)
                    {
                        path = (string)key.GetValue("InstallPath");
                    }
                }
                if (path != null)
                {
                    isMVC4installedPath = path;
                }
            }
        }

        // To find MVC3 For Visual studio 2010 installed path
        string isMVC3VS2010installedPath;
        /// <summary>
        /// Reads InstallPath from the MVC 3 "Visual Studio 2010" subkey.
        /// </summary>
        public void ASPMVC3VS2010()
        {
            key =
                 Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\ASP.NET MVC 3\\Visual Studio 2010");
            if (key != null)
            {
                path = (string)key.GetValue("InstallPath");
                if (path == null)
                {
                    key =
                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\ASP.NET MVC 3\\Visual Studio 2010");
                    if (key != null)
                    {
                        path = (string)key.GetValue("InstallPath");
                    }
                }
                if (path != null)
                {
                    isMVC3VS2010installedPath = path;
                }
            }
        }

        // To find MVC4 For Visual studio 2010 installed path
        string isMVC4VS2010installedPath;
        /// <summary>
        /// A single read with no fallback subkey. The field keeps its old value when the key or the
        /// value is absent.
        /// </summary>
        public void ASPMVC4VS2010()
        {
            key =
                 Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\ASP.NET MVC 4\\Visual Studio 2010");
            if (key != null)
            {
                path = (string)key.GetValue("InstallPath");
                if (path != null)
                {
                    isMVC4VS2010installedPath = path;
                }
            }
        }

        string isMVC3VS2012installedPath;
        /// <summary>
        /// The VS2012 fields are read from subkeys named "Visual Studio 11".
        /// </summary>
        public void ASPMVC3VS2012()
        {
            key =
                 Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\ASP.NET MVC 3\\Visual Studio 11");
            if (key != null)
            {
                path = (string)key.GetValue("InstallPath");
                if (path != null)
                {
                    isMVC3VS2012installedPath = path;
                }
            }
        }

        string isMVC4VS2012installedPath;
        public void ASPMVC4VS2012()
        {
            key =
                 Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\ASP.NET MVC 4\\Visual Studio 11");
            if (key != null)
            {
                path = (string)key.GetValue("InstallPath");
                if (path != null)
                {
                    isMVC4VS2012installedPath = path;
                }
            }
        }
        /// <summary>
        /// Indexes count every child node of the ASPMVC element, so a comment added to the template
        /// would shift every value by one. A missing ASPMVC element, or fewer than ten children,
        /// makes an indexer return null and the next member access throw a NullReferenceException,
        /// which is not caught here.
        /// </summary>
        public void XMLParse()
        {
            String file = "InstallInfo.xml";
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            XmlNodeList nodeList = doc.GetElementsByTagName("ASPMVC");
            // Index order is MVC1, MVC2, MVC2 VS2008, MVC2 VS2010, MVC3, MVC3 VS2010, MVC3 VS2012,
            // MVC4, MVC4 VS2010, MVC4 VS2012. This differs from the call order in MVC, so the
            // indexes must be kept in step with the template.
            nodeList[0].ChildNodes[0].InnerText = isMVC1installedPath;
            nodeList[0].ChildNodes[1].InnerText = isMVC2installedPath;
            nodeList[0].ChildNodes[2].InnerText = isMVC2VS2008installedPath;
            nodeList[0].ChildNodes[3].InnerText = isMVC2VS2010installedPath;
            nodeList[0].ChildNodes[4].InnerText = isMVC3installedPath;
            nodeList[0].ChildNodes[5].InnerText = isMVC3VS2010installedPath;
            nodeList[0].ChildNodes[6].InnerText = isMVC3VS2012installedPath;
            nodeList[0].ChildNodes[7].InnerText = isMVC4installedPath;
            nodeList[0].ChildNodes[8].InnerText = isMVC4VS2010installedPath;
            nodeList[0].ChildNodes[9].InnerText = isMVC4VS2012installedPath;
            doc.Save(file);
        }
    }
}

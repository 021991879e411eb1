/*
 * Builds InstallInfo.xml from a template and runs a series of collectors, each of which loads the
 * file, fills its own section and saves it again. Main checks two arguments, reads the previous
 * report's CurrentTargetFrameworkVersion, and replaces the report with a fresh copy of
 * InstallInfoTemplate.xml. Only if that copy succeeds does it write the minimal-install flag, run
 * the collectors, restore the saved framework version and, for a recognised action, call
 * GACProcess. Any caught failure sets the shared IsException flag, which makes the exit code 1.
 * All files are resolved against the current working directory.
 */
using System;

using Microsoft.Win32;
using System.IO;
using System.Security.AccessControl;

namespace InstallInfoGenerator
{
    class Program
    {
        /// <summary>
        /// Action name passed to GACProcessPath. It stays null when the second argument is not one
        /// of the three known actions.
        /// </summary>
        public static string GACProcessArgs;

        /// <summary>
        /// Set by catch blocks here and in other classes; when it is true, Main returns 1.
        /// </summary>
        public static bool IsException = false;
       
        /// <summary>
        /// Text written into the first EssentialStudios child: 'True' when the first argument is
        /// 'true' in any case, otherwise 'False'.
        /// </summary>
        static string isMinimalInstalled = null;

        static bool argsStatus = false;

        /// <summary>
        /// Framework version read from the old report before that report is replaced. If it is
        /// still empty, nothing was read and the write-back is skipped.
        /// </summary>
        static string frameworkVersion = string.Empty;

        static int Main(string[] args)
        {
            // With fewer than two arguments, nothing is read or written and the exit code is 0.
            if (args.Length < 2)
            {
                Console.WriteLine("Please Pass the Correct number of arguments");
                return 0;
            }
            else
            {
                if (args[0].ToLower().Equals("true"))
                {
                    isMinimalInstalled = "True";
                }
                else
                {
                    isMinimalInstalled = "False";
                }
                // Any other second argument leaves argsStatus false. The report is still built,
                // but the GAC step is skipped.
                if (args[1].ToLower().Equals("install"))
                {
                    GACProcessArgs = "install";
                    argsStatus = true;
                }
                else if (args[1].ToLower().Equals("remove"))
                {
                    GACProcessArgs = "remove";
                    argsStatus = true;
                }
                else if (args[1].ToLower().Equals("reinstall"))
                {
                    GACProcessArgs = "reinstall";
                    argsStatus = true;
                }
            }

            // Must run before ReplaceInstallInfoXMLFile, because that call deletes the old report
            // this reads from.
            CurrentFrameworkRead();
            bool res =ReplaceInstallInfoXMLFile();
            // Without a template nothing is collected, and the exit code then depends only on
            // whether the read above failed.
            if (res)
            {
                
                // Needs the freshly copied template in place. Each later collector reopens the
                // same file, so every save keeps the sections written before it.
                Program.XMLParse();
                Framework framework = new Framework();
                framework.Frameworkinstalled();

                Browser browser = new Browser();
                browser.Browsers();

                ASPMVC mvc = new ASPMVC();
                mvc.MVC();

                Devenv devenv = new Devenv();
                devenv.IDE();

                Silverlight silverlight = new Silverlight();
                silverlight.silverlights();

                Mango mango = new Mango();
                mango.InstalledMango();

                IIS iis = new IIS();
                iis.IIS1();

                IISExpress iisExpress = new IISExpress();
                iisExpress.IISExpress1();

                ASPServer aspServer = new ASPServer();
                aspServer.GetASPServer();

                HttpActivation activation = new HttpActivation();
                activation.HttpActive();

                SDK sdk = new SDK();
                sdk.SDKInstalled();

                OS os = new OS();
                os.OSInformation();

                SQLServer sqlServer = new SQLServer();
                sqlServer.MSSQLServer();

                EssentialStudio essential = new EssentialStudio();
                essential.Essential();

                EssentialStudioKeys keys = new EssentialStudioKeys();
                keys.InstallLocation();

                MSIExec msi = new MSIExec();
                msi.MSI();

                // Runs after all collectors and before the copies, so the carried-over version
                // lands in the finished report that is copied and that any cache action uses.
                Program.CurrentFrameworkWrite();

                CopyInstallInfoXML copyXmls = new CopyInstallInfoXML();

                GACProcess gacProcess = new GACProcess();

                if (argsStatus)
                {
                    gacProcess.GACProcessPath(GACProcessArgs);
                }
                
                
            }

            if (IsException)
            {
                return 1;
            }
            return 0;
        }

        private static void XMLParse()
        {
            string XMLPath = "InstallInfo.xml";
            System.Xml.XmlDocument XMLDoc = new System.Xml.XmlDocument();

            XMLDoc.Load(XMLPath);
            System.Xml.XmlNodeList essentialStudioValues = XMLDoc.GetElementsByTagName("EssentialStudios");
            // Only the first child of the first EssentialStudios element is set here.
            essentialStudioValues[0].ChildNodes[0].InnerText = isMinimalInstalled;
            XMLDoc.Save(XMLPath);

        }

        private static void CurrentFrameworkRead()
        {
            try
            {
                string XMLPath = "InstallInfo.xml";
                if (System.IO.File.Exists(XMLPath))
                {
                    System.Xml.XmlDocument XMLDoc = new System.Xml.XmlDocument();

                    XMLDoc.Load(XMLPath);
                    // The path is relative to the document, so the root element must be
                    // InstallInfo. If the node is missing, InnerText is read from null, and the
                    // catch then logs the error and sets IsException.
                    frameworkVersion = XMLDoc.SelectSingleNode("InstallInfo/CurrentTargetFrameworkVersion").InnerText;
                }
            }

            catch (Exception ex)
            {
                // Appends to an existing log or creates a new one. Each entry holds the time, the
                // exception message and a 65-asterisk separator, with leading blank lines only
                // when appending.
                if (System.IO.File.Exists("InstallInfo.log"))
                {
                    System.IO.File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + System.DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    System.IO.File.WriteAllText("InstallInfo.log", "Date Time : " + System.DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                IsException = true;
            }
        }

        private static void CurrentFrameworkWrite()
        {
            try
            {
                string XMLPath = "InstallInfo.xml";
                // Skipped when there was no old report or its version text was empty, so the
                // template's own value stays.
                if (System.IO.File.Exists(XMLPath) && frameworkVersion != "")
                {
                    System.Xml.XmlDocument XMLDoc = new System.Xml.XmlDocument();

                    XMLDoc.Load(XMLPath);
                    System.Xml.XmlNodeList frameworkVersions = XMLDoc.GetElementsByTagName("CurrentTargetFrameworkVersion");
                    frameworkVersions[0].InnerText = frameworkVersion;
                    XMLDoc.Save(XMLPath);
                }
            }

            catch (Exception ex)
            {
                if (System.IO.File.Exists("InstallInfo.log"))
                {
                    System.IO.File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + System.DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    System.IO.File.WriteAllText("InstallInfo.log", "Date Time : " + System.DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                IsException = true;
            }
        }

        private static bool ReplaceInstallInfoXMLFile()
        {
            bool blnStatus = false;
            if (System.IO.File.Exists("InstallInfo.xml"))
            {
                // The old report is deleted even if no template exists. In that case false is
                // returned and no new report is written.
                System.IO.File.Delete("InstallInfo.xml");
                if (System.IO.File.Exists("InstallInfoTemplate.xml"))
                {
                    // Copy does not overwrite an existing file, which is why the old report is
                    // deleted first.
                    System.IO.File.Copy("InstallInfoTemplate.xml", "InstallInfo.xml");
                    blnStatus = true;
                }
            }
            else if(System.IO.File.Exists("InstallInfoTemplate.xml"))
            {
                    System.IO.File.Copy("InstallInfoTemplate.xml", "InstallInfo.xml");
                    blnStatus = true;
            }
            return blnStatus;
        }
    }
}

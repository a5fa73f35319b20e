/*
 * Starts the cluster configuration wizard as a single-instance Windows Forms application. Main
 * takes a named mutex; a second copy only shows a message and returns. Otherwise ParseCmdFile
 * first copies debugging flags from a command file into static ClusterConfigWizard fields.
 * InitLogging then creates the shared Logger and notes those flags, and command-line arguments can
 * also turn on skip-authentication. InitWizard applies a test culture, runs the wizard form until
 * it closes and then closes logging, while two global exception handlers show an error, log it and
 * exit.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    static class Program
    {
        /// <summary>
        /// Assigned by InitLogging and null before that, so the argument loop, InitWizard and both
        /// exception handlers all depend on InitLogging having run first.
        /// </summary>
        static internal Logging Logger = null;
        /// <summary>
        /// Name of the system-wide mutex used to detect a running instance; a copy of the program
        /// built with a different value would not see this one.
        /// </summary>
        static string AppMutexGUID = "{10fac02b-cc72-4fa2-b874-d037f3816bf7}";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // check if application already runs and close if yes
            bool firstStart;
            // firstStart comes back true only when this call created the mutex, and only then does
            // this process own it; if another process already created it, ownership is not
            // granted.
            using (Mutex mtx = new Mutex(true, AppMutexGUID, out firstStart))
            {
                // A second instance stops here: it shows the notice, leaves the using block so its
                // mutex handle is disposed, and Main returns without opening a window.
                if (!firstStart)
                {
                    MessageBox.Show($"Only one instance of {String.Format(Resources.Application_Name, ApplicationConfig.AppShortName)} can run at a time.", String.Format(Resources.Application_Name, ApplicationConfig.AppShortName), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {

                    // Parsing av_cluster_config_wizard.cmd for certain debugging flags.
                    ParseCmdFile();
                    // Runs after ParseCmdFile because InitLogging reports the USE_TEST_DATA and
                    // DONT_PERFORM_CLEANUP flags that ParseCmdFile sets.
                    InitLogging();
                    // These two rendering settings must be applied before the wizard form is
                    // created in InitWizard.
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    // ThreadException covers exceptions thrown inside the message loop that
                    // Application.Run starts, and UnhandledException covers any other exception
                    // that nothing catches.
                    Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
                    AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

                    // are there any input args?
                    if (args.Length > 0)
                    {
                        // Arguments are compared after ToLower, so "--SKIP-AUTHENTICATION" also
                        // matches; the loop breaks on the first match. For example, with the
                        // arguments "--a --skip-authentication --b", only the first two are
                        // logged.
                        foreach (var item in args)
                        {
                            Logger.Info($"Arg input: {item}");
                            if (item.ToLower() == "--skip-authentication")
                            {
                                // The command file's "--skip-authentication" line sets the same
                                // flag, so either source is enough.
                                ClusterConfigWizard.SKIP_PROMPT_FOR_AUTHENTICATION = true;
                                Logger.Info($"User Authentication for \"RENRILIO Plug-in Service for Windows\" will be skipped, since the {"--skip-authentication"} flag is set. Please change the credentials and restart the service manually.");
                                break;
                            }
                        }
                    }

                    // Blocks inside Application.Run until the wizard closes, so the mutex stays
                    // held for the whole session.
                    InitWizard();

                    // keeps the Mutex from being collected before the application exits
                    // https://docs.microsoft.com/en-us/dotnet/api/system.gc.keepalive?view=netframework-4.8#System_GC_KeepAlive_System_Object_
                    GC.KeepAlive(mtx);
                }
            } // Mutex is freed here after Application.Run -> during application Exit
        }

        /// <summary>
        /// When the logger is not valid, the user gets a warning and startup continues; Logger
        /// still holds whatever LogCreate returned. The flag notes form an else-if chain, so if
        /// both flags are set, only the test-data note is written.
        /// </summary>
        static private void InitLogging()
        {
            // Initialize our logging
            Logger = Logging.LogCreate();

            // Let the user know that there was an issue logging... going to continue on without logging (for now).
            if (!Logging.IsLoggerValid())
            {
                string errMsg = Logging.GetLoggerErrorMsg();

                MessageBox.Show($"Unable to create log file due to the following reason:\n{errMsg}", String.Format(Resources.Application_Name, ApplicationConfig.AppShortName), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                if (ClusterConfigWizard.USE_TEST_DATA)
                {
                    Logger.Info($"NOTE - THE WIZARD IS USING TEST DATA");
                }
                else if (ClusterConfigWizard.DONT_PERFORM_CLEANUP)
                {
                    Logger.Info($"NOTE - THE WIZARD WILL SKIP CLEANUP STEPS");
                }
            }
        }

        /// <summary>
        /// USE_TEST_DATA is reset before parsing, but the other flags keep their current values
        /// when a line is absent. The folder is the executable's directory plus "\..\var\", so an
        /// executable in C:\X\bin gives C:\X\var\. Without that folder nothing is read. A missing
        /// file is created empty so that it can be edited later. If creating it fails, the method
        /// returns.
        /// </summary>
        static private void ParseCmdFile()
        {
            ClusterConfigWizard.USE_TEST_DATA = false;

            // Expected Cmd file is <cmdpath>/av_cluster_config_wizard.cmd
            // <cmdpath> - the "var" folder next to the executable's folder.
            string executablePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string cmdDir = executablePath + @"\..\var\";
            if (!Directory.Exists(cmdDir))
            {
                return;
            }

            string cmdFilename = cmdDir + "av_cluster_config_wizard.cmd";

            if (!File.Exists(cmdFilename))
            {
                try
                {
                    using (File.CreateText(cmdFilename))
                    { }; //create empty file
                }
                catch (Exception)
                {
                    return; //failed to create file
                }
            }

            // Any read error is swallowed, and flags set from lines read before the error remain
            // in effect.
            try
            {
                using (StreamReader cmdFileReader = new StreamReader(cmdFilename))
                {
                    while (!cmdFileReader.EndOfStream)
                    {
                        string fileLine = cmdFileReader.ReadLine();

                        // These two flags must match the whole line exactly and are
                        // case-sensitive, so a trailing space stops them from matching; the checks
                        // below use StartsWith instead.
                        if (fileLine.Equals("--use_test_wizard_data"))
                        {
                            // Sets a flag which tell the wizard to use "TEST_DATA"
                            //  Main reason for this is to allow for debugging decommission 
                            ClusterConfigWizard.USE_TEST_DATA = true;
                        }
                        else if (fileLine.Equals("--no_cleanup"))
                        {
                            // Sets a flag to prevent the wizard from cleaning up on failures
                            ClusterConfigWizard.DONT_PERFORM_CLEANUP = true;
                        }
                        else
                        {
                            // StartsWith guarantees IndexOf returns 0, so the whole trimmed line
                            // is split. "--use_test_wizard_os=6.3" splits on "=" into "6.3", then
                            // on "." into "6" and "3", giving Version(6, 3). "10.0.17763" uses
                            // only 10.0. A value of "6" has one part and is ignored, and "6.x"
                            // makes int.Parse throw, which is caught, so Version keeps its old
                            // value.
                            if (fileLine.StartsWith("--use_test_wizard_os="))
                            {
                                try
                                {
                                    int startIndex = fileLine.IndexOf("--use_test_wizard_os=");
                                    string line = fileLine.Substring(startIndex).Trim();
                                    string[] separatorOuter = { "=" };
                                    string[] versionValue = line.Split(separatorOuter, StringSplitOptions.None);

                                    if (versionValue.Length >= 2)
                                    {
                                        string[] versionSplitter = { "." };
                                        string[] version = versionValue[1].Split(versionSplitter, StringSplitOptions.None);

                                        if (version.Length >= 2)
                                        {
                                            int major = int.Parse(version[0]);
                                            int minor = int.Parse(version[1]);

                                            ClusterConfigWizard.Version = new Version(major, minor);
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                    // Catch exceptions if the string isn't parsable, if there's an argument error, etc.
                                }
                            }
                            else if (fileLine.StartsWith("--use_test_wizard_culture="))
                            {
                                // The text after the first "=" is stored as is, for example
                                // "de-DE". It is not checked here; InitWizard applies it and logs
                                // an error when the name is not a valid culture.
                                int startIndex = fileLine.IndexOf("--use_test_wizard_culture=");
                                string line = fileLine.Substring(startIndex).Trim();
                                string[] separatorOuter = { "=" };
                                string[] cultureValue = line.Split(separatorOuter, StringSplitOptions.None);

                                if (cultureValue.Length >= 2)
                                {
                                    ClusterConfigWizard.OsCulture = cultureValue[1];
                                }
                            }
                            else if (fileLine.StartsWith("--vdp"))
                            {
                                // This is a prefix test, so any line that begins with "--vdp"
                                // turns on VDP mode, and that mode also makes InitWizard apply
                                // OsCulture.
                                ClusterConfigWizard.IS_VDP = true;
                            }
                            else if (fileLine.StartsWith("--avagent_registration_timeout="))
                            {
                                // "--avagent_registration_timeout= 30" yields " 30", which is
                                // trimmed and parsed to 30. A value that does not parse leaves the
                                // timeout unchanged, and the parsed number is not range-checked.
                                string line = fileLine.Trim();
                                string[] separatorOuter = { "=" };
                                string[] avagLockdownTime = line.Split(separatorOuter, StringSplitOptions.None);
                                int inputValue;
                                if (avagLockdownTime.Length > 1 && Int32.TryParse((avagLockdownTime[1]).Trim(), out inputValue))
                                {
                                    ClusterConfigWizard.avagentRegistrationTimeout = inputValue;
                                }
                            }
                            else if (fileLine.StartsWith("--disable-autostart"))
                            {
                                // Prefix match, like the other option tests in this chain.
                                ClusterConfigWizard.disableAutoStart = true;
                            }
                            else if (fileLine.StartsWith("--skip-authentication"))
                            {
                                ClusterConfigWizard.SKIP_PROMPT_FOR_AUTHENTICATION = true;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// The UI culture is changed only in VDP or test-data mode, before ClusterConfigWizard is
        /// constructed. An invalid OsCulture makes CreateSpecificCulture throw; the error is logged
        /// and the thread keeps its previous UI culture.
        /// </summary>
        static private void InitWizard()
        {
            Logger.Info("Initializing the " + String.Format(Resources.Application_Name, ApplicationConfig.AppShortName) + "...");
            if (ClusterConfigWizard.IS_VDP || ClusterConfigWizard.USE_TEST_DATA)
            {
                Logger.Debug($"Use test data and change Culture to {ClusterConfigWizard.OsCulture}...");

                try
                {
                    System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CreateSpecificCulture(ClusterConfigWizard.OsCulture);
                }
                catch (Exception e)
                {
                    Logger.Error($"Culture of current thread was not changed to {ClusterConfigWizard.OsCulture}, because of error {e.Message}");
                }
            }

            
            // Initialize our storage object
            ClusterConfigWizardData _appData = new ClusterConfigWizardData();

            // Initialize our wizard
            ClusterConfigWizard wizard = new ClusterConfigWizard(_appData);

            Logger.Info("Starting the " + String.Format(Resources.Application_Name, ApplicationConfig.AppShortName) + "...");
            // Returns only after the wizard form closes, and only then is logging closed for a
            // normal exit.
            Application.Run(wizard);

            Logger.CloseLogging();
        }

        /// <summary>
        /// Handles exceptions raised in the UI message loop. It shows the message, writes the
        /// message and stack trace to the log, closes logging, and then asks the message loop to
        /// end.
        /// </summary>
        static private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // Catch all thread exceptions

            string errMsg = "The " + String.Format(Resources.Application_Name, ApplicationConfig.AppShortName) + " encountered the following error and is unable to continue:\n" + e.Exception.Message;

            MessageBox.Show(errMsg, String.Format(Resources.Application_Name, ApplicationConfig.AppShortName), MessageBoxButtons.OK, MessageBoxIcon.Error);

            Logger.Error($"The application encountered an unhandled exception in a worker thread and is unable to continue: {e.Exception.Message}--{e.Exception.StackTrace}");
            Logger.CloseLogging();

            Application.Exit();
        }

        /// <summary>
        /// Handles exceptions that no handler caught. Only the exception message reaches the user,
        /// and the log entry carries no exception details.
        /// </summary>
        static private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Catch all other thread exceptions
            string errMsg = "The " + String.Format(Resources.Application_Name, ApplicationConfig.AppShortName) + " encountered the following error and is unable to continue:\n" + (e.ExceptionObject as Exception).Message;

            MessageBox.Show(errMsg, String.Format(Resources.Application_Name, ApplicationConfig.AppShortName), MessageBoxButtons.OK, MessageBoxIcon.Error);

            Logger.Error("The application encountered an unhandled exception in the main thread and is unable to continue.");
            Logger.CloseLogging();

            Application.Exit();

        }
    }
}

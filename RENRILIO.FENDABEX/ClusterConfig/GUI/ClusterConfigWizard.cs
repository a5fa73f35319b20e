/*
 * Runs a Windows Forms wizard that configures the backup client on a cluster. It detects the local
 * Windows release and server-core layout, finds the installed client and its server name, then
 * checks cluster, server and plug-in state when the form loads. After that it runs an install, add
 * or uninstall operation for the chosen plug-in on a background worker. The constructor fills
 * static OS state and, for administrators, the install directories; ClusterConfigWizard_Load
 * checks those results in a fixed order and cancels on the first failure. A Commit press calls
 * DoWorkflow, whose worker calls StartWorkflow with the shared ClusterConfigWizardData and, when
 * done, replays a Next press so the wizard advances. The Get*SummaryInfo methods turn the same
 * wizard data into lists of SummarizableEntry lines, and OS facts, operation times and status data
 * are static, so every instance and static helper sees the same values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.WMI.MSCluster;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{

   /// <summary>
   /// Wizard form built on WizardBase. WizardsData is cast to ClusterConfigWizardData throughout,
   /// so the object handed to the constructor must be of that type or most members throw
   /// InvalidCastException.
   /// </summary>
   internal class ClusterConfigWizard : WizardBase
   {
      /// <summary>
      /// Operation picked by the user. StartWorkflow runs only Install, Add and Uninstall; Display
      /// and Unknown reach its default case and return false. FormatPageTitleText maps Unknown to
      /// the generic configure title.
      /// </summary>
      internal enum ClusterConfigOptions
      {
         Unknown = -1,
         Install = 0,
         Add = 1,
         Uninstall = 2,
         Display = 3,
      }

      internal enum CompletionStatus
      {
         Unknown = -1,
         NotStarted = 0,
         InProgress = 1,
         Success = 2,
         Failure = 3,
      }

      internal enum ConfigSelection
      {
         Unknown = -1,
         RCT = 0,
         Traditional = 1,
      }

      /// <summary>
      /// The values double as indexes into the icons image list, so they must keep the same order
      /// as the Add calls in the constructor: Error is 0 and CheckMark is 4. Unknown (-1) is not a
      /// valid index for GetIcon.
      /// </summary>
      internal enum IconTypes
      {
         Unknown = -1,
         Error = 0,
         Warning = 1,
         Info = 2,
         Question = 3,
         CheckMark = 4,
      }

      /// <summary>
      /// Order matters: IsWin2012OrNewer, IsWin2016OrNewer and IsWin2019OrNewer compare the numeric
      /// values, so a new member must be placed by release order. Client and server releases share
      /// one sequence; for example Win10 (9) is below Win2019 (10), so a Windows 10 client is not
      /// 2019-or-newer.
      /// </summary>
      internal enum OSVersionType
      {
         Unknown = -1,
         Win2003SP2 = 0,
         Vista = 1,
         Win2008 = 2,
         Win7 = 3,
         Win2008R2 = 4,
         Win8 = 5,
         Win2012 = 6,
         Win2012R2 = 7,
         Win2016 = 8,
         Win10 = 9,
         Win2019 = 10
      }

      /// <summary>
      /// Set by CheckForServerCore from registry flags. The first three members count as server
      /// core in GetOSVersion's log line; FullServer is also the fallback for every unexpected
      /// value or failed lookup.
      /// </summary>
      internal enum ServerCoreOptions
      {
         Unknown = -1,
         ServerCoreOnly = 0,
         ServerCoreAndGuiMgmt = 1,
         ServerCoreAndGuiShell = 2,
         FullServer = 3,
         NotApplicable = 4
      }

      /// <summary>
      /// Picks the workflow class for HyperV in StartWorkflow and the source of the group name in
      /// GetAgentSettingsSummaryInfo: Failover reads the cluster data, the other three read the
      /// plug-in's virtual client settings.
      /// </summary>
      internal enum VirtualClientTypes
      {
         Unknown = -1,
         Failover = 0,
         Federated = 1,
         ProxyPhysical = 2,
         ProxyVirtual = 3,
      }

      internal const string avtarExeName = "avtar.exe";
      /// <summary>
      /// GetGarladexInstallDirectory searches the service image path for this name to cut the
      /// executable off and keep the directory.
      /// </summary>
      internal const string avAgentExeName = "avagent.exe";
      internal const string avAgentLogFile = "avagent.log";
      /// <summary>
      /// Format string with a single {0} placeholder.
      /// </summary>
      internal const string avAgentTempLogFile = "avagent {0}.log";
      internal const string clusterConfigWizardLogfile = "av_cluster_config_wizard.log";
      internal const string clusterConfigWizardCmdfile = "av_cluster_config_wizard.cmd";
      /// <summary>
      /// StartWorkflow appends this to GarladexInstVarDir to open a separate log for each
      /// operation.
      /// </summary>
      internal const string clusterConfigWorkflowLogfile = "GarladexClusterConfiguration.log";
      /// <summary>
      /// Option strings compared as plain text; the ones ending in '=' are written as prefixes with
      /// a value after the sign.
      /// </summary>
      internal const string clusterConfigWizardTestFlag = "--use_test_wizard_data";
      internal const string clusterConfigWizardVdpFlag = "--vdp";
      internal const string clusterConfigWizardNoCleanupFlag = "--no_cleanup";
      internal const string clusterConfigWizardOSTestFlag = "--use_test_wizard_os=";
      internal const string clusterConfigWizardSkipAuthFlag = "--skip-authentication";
      internal const string clusterConfigWizardCultureTestFlag = "--use_test_wizard_culture=";
      internal const string clusterConfigWizardAvagentRegistrationTimeout = "--avagent_registration_timeout=";
      internal const string clusterConfigWizardDisableStartFlag = "--disable-autostart";
      /// <summary>
      /// Fallback for GarladexInstSysDir when no usable image path is found. It ends with a
      /// backslash, which DoesSupportDllExist needs when it appends the DLL name, and it contains
      /// binSubDir, so the var directory can be derived by replacement.
      /// </summary>
      internal const string defaultBinDir = @"C:\Program Files\avs\bin\";
      /// <summary>
      /// GetGarladexInstallDirectory swaps binSubDir for varSubDir in the install path; for example
      /// C:\Program Files\avs\bin\ becomes C:\Program Files\avs\var\.
      /// </summary>
      internal const string varSubDir = @"\var\";
      internal const string binSubDir = @"\bin\";
      internal const string separator = "|";
      /// <summary>
      /// Both sub-key paths start with a backslash because they are appended to
      /// Registry.LocalMachine, whose string form is the root key name, to build the full key name
      /// Registry.GetValue expects.
      /// </summary>
      internal const string serverLevelsSubKey = @"\Software\Microsoft\Windows NT\CurrentVersion\Server\ServerLevels\";
      internal const string installationTypeSubKey = @"\Software\Microsoft\Windows NT\CurrentVersion\";//InstallationType

      /// <summary>
      /// Test switch read by GetOSVersion (replaces the detected OS with one built from Version),
      /// GetGarladexInstallDirectory (reports success whatever it found) and
      /// DoAllRequiredFilesToolsExist (skips the missing-DLL prompt).
      /// </summary>
      internal static bool USE_TEST_DATA = false;
      /// <summary>
      /// Copied from ApplicationConfig once, when this class's static fields are initialized; later
      /// changes to ApplicationConfig.IS_VDP are not seen here.
      /// </summary>
      internal static bool IS_VDP = ApplicationConfig.IS_VDP;
      internal static bool DONT_PERFORM_CLEANUP = false;
      internal static bool SKIP_PROMPT_FOR_AUTHENTICATION = false;

      #region Initialization and Cleanup

      /// <summary>
      /// Order matters here: the base constructor sets WizardsData, which
      /// GetGarladexInstallDirectory writes into, and GetOSVersion sets the static OS fields before
      /// the admin check decides whether the client lookup runs.
      /// </summary>
      internal ClusterConfigWizard(ClusterConfigWizardData clusterConfigWizardData)
         : base(clusterConfigWizardData, WizardButtons.Back | WizardButtons.Next | WizardButtons.Finish | WizardButtons.Commit | WizardButtons.Restart | WizardButtons.Cancel)
      {
         // add suplemental events
         WizardNext += new WizardEventHandler(ClusterConfigWizard_WizardNext);
         WizardBack += new WizardEventHandler(ClusterConfigWizard_WizardBack);
         WizardCommit += new WizardEventHandler(ClusterConfigWizard_WizardCommit);
         WizardRestart += new WizardEventHandler(ClusterConfigWizard_WizardRestart);

         // The dialog font is applied to the controls present at this point, before
         // InitializeComponent runs; controls added later rely on inheriting the form's font.
         this.Font = SystemFonts.DialogFont;
         foreach (Control ctrl in this.Controls)
         {
            ctrl.Font = this.Font;
         }

         // Besides layout, InitializeComponent hooks the Load handler that performs all startup
         // checks.
         InitializeComponent();

         RestartButtonText = Properties.Resources.Button_Text_Rerun;

         // add images
         icons.Images.Add(Properties.Resources.IconError, Color.White);
         // Adding images in this order makes the IconTypes values valid indexes for GetIcon.
         icons.Images.Add(Properties.Resources.IconWarning, Color.White);
         icons.Images.Add(Properties.Resources.IconInfo, Color.White);
         icons.Images.Add(Properties.Resources.IconQuestion, Color.White);
         icons.Images.Add(Properties.Resources.IconCheckmark, Color.White);

         // get the os info and version 
         GetOSVersion();

         // GetOSVersion runs first and without conditions. The client lookup is skipped without
         // admin rights, leaving gotGarladexInfo false; Load reports the admin failure before it
         // checks that flag.
         if (IsUserAdmin())
         {
            GetBasicGarladexInfo();
         }

         // Caps the width the step list may use; the step control belongs to the base class.
         this.WizardStepControl.MaxStepWidth = 80;
      }

      ~ClusterConfigWizard()
      {
      }

      #endregion

      #region PrivateData And Methods

      /// <summary>
      /// Cached by IsUserAdmin and read by Load; it stays false if IsUserAdmin was never called.
      /// </summary>
      private bool isUserAdmin = false;
      /// <summary>
      /// True only after GetBasicGarladexInfo found an install directory, or test mode forced it;
      /// Load cancels when it is still false.
      /// </summary>
      private bool gotGarladexInfo = false;
      /// <summary>
      /// Set when the support DLL is missing outside test mode, even if the user chose to continue;
      /// read through AnyMissingSupportFiles.
      /// </summary>
      private bool anyMissingSupportFiles = false;
      /// <summary>
      /// Term for a cluster object on the detected OS: Group for 5.2, Service for 6.0 and 6.1, Role
      /// for 6.2, 6.3 and 10.0. Other versions leave this starting value in place.
      /// </summary>
      private static string osSpecficTermForGroup = Properties.Resources.Group;
      /// <summary>
      /// Starting version 5.2. GetOSVersion uses it only in test mode to build a substitute
      /// OperatingSystem, and the OS setter overwrites it.
      /// </summary>
      private static Version version = new Version(5, 2);

      /// <summary>
      /// Fills the static os, osVersion, osName, osSpecficTermForGroup and serverCoreOption. WMI
      /// supplies the display name and the product type, while the Environment version numbers
      /// decide osVersion. CheckForServerCore must run after os is assigned, since it reads
      /// OS.Version. When WMI fails the product type stays 0, which counts as a server, and the
      /// name is derived from the version numbers.
      /// </summary>
      private void GetOSVersion()
      {
         os = Environment.OSVersion;
         osVersion = OSVersionType.Unknown;
         bool isServer = true;

         uint productType = 0; //ProductType=1 = Workstation; ProductType=2 = Domain Controller; ProductType=3 = Server; 
         string baseOSNameFromWmi = string.Empty;

         // get the OS name and product type from WMI
         try
         {
            // get OS name
            var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");
            var collection = searcher.Get();
            // Each returned instance overwrites the values from the previous one, so if several
            // were returned the last one wins.
            foreach (var item in collection)
            {
               string osName = item["Name"].ToString();
               // The WMI Name value holds several fields separated by '|'; only the first, the
               // display name, is kept and trimmed.
               string[] valueArray = osName.Split(new char[] { '|' });
               if (valueArray.Length > 0)
               {
                  baseOSNameFromWmi = valueArray[0].Trim();
                  // The product type is unboxed as uint. Only 1 (workstation) makes the OS a
                  // client; 2, 3 and the unset 0 all count as server. If the unboxing throws, the
                  // catch logs a warning and the name already read is kept.
                  productType = (uint)item["ProductType"];

               }
               else
               {
                  Program.Logger.Error("Invalid OS name returned from WMI query: 'SELECT * FROM Win32_OperatingSystem' in ClusterConfigWizard.GetOSVersion()");
               }
            }
         }
         catch (Exception)
         {
            // Failure here is not fatal: the name is rebuilt from the version numbers and the
            // product type stays 0.
            Program.Logger.Warn("Unable to retrieve the OS name from WMI");
         }

         // use test OS data
         if (USE_TEST_DATA)
         {
            // Test mode discards the WMI results, so the name comes from GetBaseOSNameFromVersion
            // and productType 0 treats the test OS as a server.
            baseOSNameFromWmi = string.Empty;
            productType = 0;
            PlatformID platformType = PlatformID.Win32NT;
            // Builds a Win32NT OperatingSystem from the static Version, so a test chooses its OS
            // by setting Version before this runs. The field is assigned directly, so the OS
            // setter's Version update does not run.
            os = new OperatingSystem(platformType, Version);
            Program.Logger.Debug("Using test OS with version: " + OS.Version.Major + "." + OS.Version.Minor);
         }


         // determine server vs client
         if (productType == 1)
            isServer = false;

         // retrieve the server core settings
         CheckForServerCore();

         // Non-NT platforms leave osVersion Unknown, which makes Load refuse to continue.
         if (OS.Platform != PlatformID.Win32NT)
         {
            Program.Logger.Info("Unsupported OS platform detected: " + OS.Platform.ToString());
         }
         else
         {
            // determine the base OS name
            if (string.IsNullOrEmpty(baseOSNameFromWmi))
            {
               // Used only when WMI gave no name; for example 6.1 on a client becomes "Windows 7".
               baseOSNameFromWmi = GetBaseOSNameFromVersion(OS.Version.Major, OS.Version.Minor, isServer);
            }

            // Any 5.2 version maps to Win2003SP2; the service pack level is not checked.
            if (OS.Version.Major == 5 && OS.Version.Minor == 2)
            {
               osVersion = OSVersionType.Win2003SP2;
               osSpecficTermForGroup = Properties.Resources.Group;
            }
            else if (OS.Version.Major == 6)
            {
               // Example: 6.2 on a server gives Win2012 with the term Role, and on a client Win8.
               // Minor 3 on a client also maps to Win8, while on a server it gives Win2012R2.
               switch (OS.Version.Minor)
               {
                  case 0:
                     osVersion = (isServer == true) ? OSVersionType.Win2008 : OSVersionType.Vista;
                     osSpecficTermForGroup = Properties.Resources.Service;
                     break;
                  case 1:
                     osVersion = (isServer == true) ? OSVersionType.Win2008R2 : OSVersionType.Win7;
                     osSpecficTermForGroup = Properties.Resources.Service;
                     break;
                  case 2:
                     osVersion = (isServer == true) ? OSVersionType.Win2012 : OSVersionType.Win8;
                     osSpecficTermForGroup = Properties.Resources.Role;
                     break;
                  case 3:
                     osVersion = (isServer == true) ? OSVersionType.Win2012R2 : OSVersionType.Win8;
                     osSpecficTermForGroup = Properties.Resources.Role;
                     break;
                  // Unknown minor versions leave osVersion Unknown, which stops the wizard in
                  // Load. The name falls back to "Unsupported OS Version" only if WMI gave none.
                  default:
                     baseOSNameFromWmi = String.IsNullOrEmpty(baseOSNameFromWmi) ? "Unsupported OS Version" : baseOSNameFromWmi;
                     Program.Logger.Warn("Unsupported OS Version.Minor value detected: " + OS.Version.Minor.ToString());
                     break;
               }
            }
            else if (OS.Version.Major == 10)
            {
               switch (OS.Version.Minor)
               {
                  case 0:
                     // Example: a 10.0 server with build 17763 or later is Win2019, and because
                     // Win2019 is the last member, later server builds map to it too. A server
                     // with build 17762 stays Win2016, and every 10.0 client is Win10.
                     osVersion = (isServer == true) ? OSVersionType.Win2016 : OSVersionType.Win10;
                     // Windows 2019 - major version 10 minor version 0 build 17763
                     if( isServer && OS.Version.Build >= 17763) 
                     {
                        osVersion = OSVersionType.Win2019;
                     }
                     osSpecficTermForGroup = Properties.Resources.Role;
                     break;
                  default:
                     baseOSNameFromWmi = String.IsNullOrEmpty(baseOSNameFromWmi) ? "Unsupported OS Version" : baseOSNameFromWmi;
                     Program.Logger.Warn("Unsupported OS Version.Minor value detected: " + OS.Version.Minor.ToString());
                     break;
               }
            }
            else
            {
               // Major versions other than 5, 6 and 10 also leave osVersion Unknown.
               baseOSNameFromWmi = String.IsNullOrEmpty(baseOSNameFromWmi) ? "Unsupported OS Version" : baseOSNameFromWmi;
               Program.Logger.Warn("Unsupported OS Version.Major value detected: " + OS.Version.Major.ToString());
            }
         }

         Program.Logger.Info("Detected operating system name is: '" + baseOSNameFromWmi + "'");
         Program.Logger.Info("Detected operating system version is: '" + OS.Version.Major + "." + OS.Version.Minor + "'");

         // Here the server core option only chooses which log line is written.
         if (ServerCoreOption == ServerCoreOptions.ServerCoreOnly || ServerCoreOption == ServerCoreOptions.ServerCoreAndGuiMgmt || ServerCoreOption == ServerCoreOptions.ServerCoreAndGuiShell)
         {
            Program.Logger.Info("Detected operating system is configured as server core");
         }
         else
         {
            Program.Logger.Info("Detected operating system is not configured as server core");
         }

         // osName keeps the WMI display name when there was one; otherwise it gets the derived
         // name or "Unsupported OS Version".
         osName = baseOSNameFromWmi;
      }

      /// <summary>
      /// Starts from FullServer and refines it from the registry. Versions 6.2 and 6.3 read three
      /// flags under ServerLevels, while 6.0 and 6.1 read the InstallationType string. Every other
      /// version, 10.0 included, and any exception fall back to FullServer with a warning. Each
      /// assignment goes through the ServerCoreOption setter, which logs the change.
      /// </summary>
      private void CheckForServerCore()
      {
         ServerCoreOption = ServerCoreOptions.FullServer;
         try
         {
            if (OS.Version.Major == 6 && OS.Version.Minor >= 2)
            {
               // Windows 8 or 2012 or newer has registry key for determining 
               bool serverCore = false;
               bool serverGuiMgmt = false;
               bool serverGuiShell = false;
               object obj;

               // A missing value returns the -1 default and a missing key returns null; both leave
               // the flag false. Only the exact value 1 sets it.
               obj = Registry.GetValue(Registry.LocalMachine + serverLevelsSubKey, "ServerCore", -1);
               if (obj != null)
               {
                  int serverCoreValue = System.Convert.ToInt32(obj);
                  if (serverCoreValue == 1)
                  {
                     serverCore = true;
                  }
               }
               // Same pattern as ServerCore: only 1 counts, and an absent value reads as -1.
               obj = Registry.GetValue(Registry.LocalMachine + serverLevelsSubKey, "Server-Gui-Mgmt", -1);
               if (obj != null)
               {
                  int serverGuiMgmtValue = System.Convert.ToInt32(obj);
                  if (serverGuiMgmtValue == 1)
                  {
                     serverGuiMgmt = true;
                  }
               }

               obj = Registry.GetValue(Registry.LocalMachine + serverLevelsSubKey, "Server-Gui-Shell", -1);
               if (obj != null)
               {
                  int serverGuiShellValue = System.Convert.ToInt32(obj);
                  if (serverGuiShellValue == 1)
                  {
                     serverGuiShell = true;
                  }
               }

               // Truth table: ServerCore alone gives ServerCoreOnly, with Server-Gui-Mgmt
               // ServerCoreAndGuiMgmt, with Server-Gui-Shell ServerCoreAndGuiShell, and all three
               // FullServer. Any combination without ServerCore reaches the final else.
               if (serverCore && !serverGuiMgmt && !serverGuiShell)
               {
                  ServerCoreOption = ServerCoreOptions.ServerCoreOnly;
               }
               else if (serverCore && serverGuiMgmt != false && !serverGuiShell)
               {
                  ServerCoreOption = ServerCoreOptions.ServerCoreAndGuiMgmt;
               }
               else if (serverCore && !serverGuiMgmt && serverGuiShell)
               {
                  ServerCoreOption = ServerCoreOptions.ServerCoreAndGuiShell;
               }
               else if (serverCore && serverGuiMgmt != false && serverGuiShell)
               {
                  ServerCoreOption = ServerCoreOptions.FullServer;
               }
               else
               {
                  Program.Logger.Warn("Unexpected Server Core settings in the registry: HKLM\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Server\\ServerLevels. Will default to non-ServerCore edition.");
                  ServerCoreOption = ServerCoreOptions.FullServer;
               }
            }
            else if (OS.Version.Major == 6 && (OS.Version.Minor == 0 || OS.Version.Minor == 1))
            {
               // Windows 2008 and 2008 R2 have registry key for determining Full server option
               object obj = Registry.GetValue(Registry.LocalMachine + installationTypeSubKey, "InstallationType", -1);
               // null means the key itself is absent. If the key exists but the value does not,
               // the -1 default comes back, the string cast throws, and the outer catch sets
               // FullServer.
               if (obj != null)
               {
                  String installationType = (String)obj;
                  // The comparison ignores case; "Server" and "Client" both count as a full
                  // installation, and only "Server Core" selects ServerCoreOnly.
                  if (installationType.Equals("Server Core", StringComparison.InvariantCultureIgnoreCase))
                  {
                     ServerCoreOption = ServerCoreOptions.ServerCoreOnly;
                  }
                  else if (installationType.Equals("Server", StringComparison.InvariantCultureIgnoreCase))
                  {
                     ServerCoreOption = ServerCoreOptions.FullServer;
                  }
                  else if (installationType.Equals("Client", StringComparison.InvariantCultureIgnoreCase))
                  {
                     ServerCoreOption = ServerCoreOptions.FullServer;
                  }
                  else
                  {
                     Program.Logger.Warn("Unexpected InstallationType setting in the registry: HKLM\\Software\\Microsoft\\Windows NT\\CurrentVersion\\InstallationType. Will default to non-ServerCore edition.");
                     ServerCoreOption = ServerCoreOptions.FullServer;
                  }
               }
               else
               {
                  Program.Logger.Warn("'InstallationType' registry key 'HKLM\\Software\\Microsoft\\Windows NT\\CurrentVersion\\InstallationType' not found. Will assume OS is a 'Client' type edition");
                  ServerCoreOption = ServerCoreOptions.FullServer;
               }
            }
            else
            {
               // Reached by 5.2, 10.0 and anything else outside 6.x; the warning is logged, but
               // the result is the same FullServer default.
               Program.Logger.Warn("Unsupported OS detected while determining is the OS is configured as Server Core or not. Will default to non-ServerCore edition.");
               ServerCoreOption = ServerCoreOptions.FullServer;
            }
         }
         catch (Exception)
         {
            // we don't expect this code to throw an exception, but if it does then
            // we will just default to the non-ServerCore edition.
            Program.Logger.Warn("Encountered an error while trying to determine if local OS is a Server Core edition. Will default to non-ServerCore edition.");
            ServerCoreOption = ServerCoreOptions.FullServer;
         }
      }

      /// <summary>
      /// Checks the current Windows identity for the built-in Administrators role and stores the
      /// answer in isUserAdmin, which Load reads later to decide whether to cancel.
      /// </summary>
      private bool IsUserAdmin()
      {
         isUserAdmin = false;
         WindowsIdentity user = WindowsIdentity.GetCurrent();
         WindowsPrincipal principal = new WindowsPrincipal(user);
         isUserAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);

         return isUserAdmin;
      }

      /// <summary>
      /// gotGarladexInfo becomes true only when an install directory was found. The server name is
      /// read afterwards because the cid file path uses the var directory set there. Failing to
      /// read the server name does not clear the flag.
      /// </summary>
      private void GetBasicGarladexInfo()
      {
         // Reset first so a repeated call that fails leaves the flag false.
         gotGarladexInfo = false;

         // get the garladex installation path fisrt, since we use it later
         if (GetGarladexInstallDirectory())
         {
            // Must come after the install directory lookup because the cid file path is built from
            // GarladexInstVarDir.
            GetGarladexServerName();

            gotGarladexInfo = true;
         }
      }

      /// <summary>
      /// Runs on the background worker thread. It picks one WorkflowBase subclass from the plug-in
      /// type (and, for HyperV, the virtual client type), casts the plug-in's settings object to
      /// the type that workflow takes, then runs the Install, Add or Uninstall step and returns its
      /// result. Every unmatched case returns false. Exceptions are not caught here; they reach
      /// backgroundWorker_RunWorkerCompleted as e.Error.
      /// </summary>
      private bool StartWorkflow(BackgroundWorker bw, ClusterConfigWizardData wizData)
      {
         bool returnValue = true;

         // clear the workflow member variable
         workFlow = null;
         // workFlow is cleared just above so an unmatched case cannot run a workflow left from an
         // earlier commit. Each cast below throws InvalidCastException if GetClientSettings
         // returns a type other than the one the case expects.
         ClientSettingsBase settings = wizData.CurrentPlugIn.GetClientSettings();

         switch (wizData.CurrentPlugInType)
         {
            case PlugIn.PlugInTypes.ProxyFileServer:
               // The proxy file server and both HyperV proxy types share WorkflowProxy.
               workFlow = new WorkflowProxy(wizData, (ProxyClientSettings)settings);
               break;
            case PlugIn.PlugInTypes.FailoverFileServer:
            case PlugIn.PlugInTypes.SAP:
            case PlugIn.PlugInTypes.Lotus:
            case PlugIn.PlugInTypes.Oracle:
               // Four plug-in types share the failover workflow with failover settings.
               workFlow = new WorkflowFailover(wizData, (FailoverClientSettings)settings);
               break;
            case PlugIn.PlugInTypes.SharePoint:
               workFlow = new WorkflowSharePoint(wizData, (SharepointClientSettings)settings);
               break;
            case PlugIn.PlugInTypes.SQL:
               workFlow = new WorkflowSql(wizData, (SqlClientSettings)settings);
               break;
            // Both AlwaysOn types share the SQL workflow, but with AlwaysOn settings.
            case PlugIn.PlugInTypes.SQLAlwaysOn:
            case PlugIn.PlugInTypes.SharePointAlwaysOn:
               workFlow = new WorkflowSql(wizData, (AlwaysonClientSettings)settings);
               break;
            // Federated uses the HyperV workflow, and both proxy types use the proxy workflow.
            // Failover or Unknown set returnValue to false and leave workFlow null, so the null
            // branch below logs a second warning.
            case PlugIn.PlugInTypes.HyperV:
               {
                  switch (wizData.VirtualClientType)
                  {
                     case VirtualClientTypes.Federated:
                        workFlow = new WorkflowHyperV(wizData, (FederatedClientSettings)settings);
                        break;
                     case VirtualClientTypes.ProxyPhysical:
                     case VirtualClientTypes.ProxyVirtual:
                        workFlow = new WorkflowProxy(wizData, (ProxyClientSettings)settings);
                        break;
                     default:
                        Program.Logger.Warn("Unexpected VirtualClientType in ClusterConfigWizard.StartWorkflow()");
                        returnValue = false;
                        break;
                  }
               }
               break;
            case PlugIn.PlugInTypes.ExchangeDAG:
               workFlow = new WorkflowFederated(wizData, (FederatedClientSettings)settings);
               break;
            default:
               Program.Logger.Warn("Unknown PlugInType specified for Wizard's Commit event in ClusterConfigWizard.StartWorkflow()");
               returnValue = false;
               break;
         }

         // The per-operation log, the timing and the operation call run only when a workflow was
         // built.
         if (workFlow != null)
         {
            // The operation's own log, the report the result page shows.
            Program.Logger.SetAlternateLogFile(wizData.GarladexInstVarDir + clusterConfigWorkflowLogfile);
            // The static start and end times bracket the operation; MinValue marks the end as not
            // reached while the workflow runs.
            OperationStartTime = System.DateTime.Now;
            OperationEndTime = System.DateTime.MinValue;

            // process the workflow
            switch (wizData.ClusterConfigOption)
            {
               case ClusterConfigOptions.Install:
                  // Each workflow method returns its own success flag, which becomes the worker's
                  // result.
                  returnValue = workFlow.Install();
                  break;

               case ClusterConfigOptions.Add:
                  returnValue = workFlow.Add();
                  break;

               case ClusterConfigOptions.Uninstall:
                  returnValue = workFlow.Uninstall();
                  break;
               default:
                  Program.Logger.Warn("Unknown ClusterConfigOption specified in ClusterConfigWizard.StartWorkflow()");
                  returnValue = false;
                  break;
            }

            // Set after the operation returns, so the static pair spans the whole Install, Add or
            // Uninstall call.
            OperationEndTime = System.DateTime.Now;

            // get operation time
            TimeSpan endOperationTimeSpan = OperationEndTime - OperationStartTime;

            // log completion times
            string timeMessage = string.Format("The elapsed time of the operation was {0} hours, {1}, minutes and {2} seconds.",
                                               endOperationTimeSpan.Hours, endOperationTimeSpan.Minutes, endOperationTimeSpan.Seconds);

            // Example: a run of 1 hour, 2 minutes and 5 seconds logs 1, 2 and 5. Only the Hours,
            // Minutes and Seconds components of the TimeSpan are formatted.
            Program.Logger.Info(timeMessage);
            // Ends the per-operation log opened before the operation, so later messages go only to
            // the main log.
            Program.Logger.CloseAlternateLogFile();
         }
         else
         {
            Program.Logger.Warn("Invalid WorkFlow in ClusterConfigWizard.StartWorkflow(), unable to perform workflow operation");
            returnValue = false;
         }

         return returnValue;
      }

      /// <summary>
      /// Reads the server name from the first line of the cid file in the var directory, so
      /// GetGarladexInstallDirectory must have run first. An uninitialized name is first replaced
      /// with the not-available text, which stays if the file is missing. A read error shows a
      /// warning box and leaves the name empty.
      /// </summary>
      private void GetGarladexServerName()
      {
         ClusterConfigWizardData wizData = (ClusterConfigWizardData)WizardsData;

         // this is our prefered value to use
         if (ClusterConfigWizardData.IsStringUninitialized(wizData.GarladexServerSettings.GarladexServerName))
         {
            // Only an uninitialized name is replaced; a name already present stays unless the cid
            // file is read.
            wizData.GarladexServerSettings.GarladexServerName = RENRILIO.FENDABEX.Common.ClusterConstants.NotAvailableStringConst;
         }

         // Plain concatenation, so GarladexInstVarDir must end with a backslash, as the derived
         // var directory does.
         string cidFile = wizData.GarladexInstVarDir + ClusterConstants.cidFile;

         if (File.Exists(cidFile))
         {
            try
            {
               // File.Open with only FileMode.Open asks for read-write access and no sharing, so a
               // read-only or locked file fails into the catch. Characters are read one at a time
               // up to the first '\n', which is dropped. A file with no newline makes ReadChar
               // throw at end of stream, which also lands in the catch.
               using (BinaryReader br = new BinaryReader(File.Open(cidFile, FileMode.Open)))
               {
                  StringBuilder sb = new StringBuilder();
                  char ch;
                  do
                  {
                     // get the server name
                     ch = br.ReadChar();
                     if (ch != '\n')
                        sb.Append(ch);

                  } while (ch != '\n');

                  // Example: a file starting with "srv01\nrest" yields "srv01"; everything after
                  // the first newline is ignored.
                  wizData.GarladexServerSettings.GarladexServerName = sb.ToString();
               }
            }
            catch (Exception ex)
            {
               // The failure is logged and shown, but GetBasicGarladexInfo still reports success
               // because only the install directory decides that.
               Program.Logger.Error(string.Format(Properties.Resources.Error_Unable_Get_Server_Name_From_CID, ApplicationConfig.AppShortName, ex.Message));
               string errorMsg = string.Format(Properties.Resources.Show_Error_Unable_Get_Server_Name, ApplicationConfig.AppShortName, cidFile, ex.Message);
               MessageBox.Show(errorMsg, Properties.Resources.MessageBox_AppError_Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
               ((ClusterConfigWizardData)WizardsData).GarladexServerSettings.GarladexServerName = String.Empty;
            }
         }
         else
         {
            // A missing cid file is only a warning; the name keeps its earlier or not-available
            // value.
            Program.Logger.Warn(string.Format(Properties.Resources.Warn_Missing_CID_File, cidFile, ApplicationConfig.AppShortName));
         }
      }

      /// <summary>
      /// Derives the client's bin directory from a service ImagePath in the registry, trying the
      /// backup service key and then the client agent key, and stores it and the matching var
      /// directory in the wizard data. Returns false when neither key exists, the path is not
      /// drive-based or does not exist, or an exception occurs. Even then the directories are
      /// stored, using the derived path or defaultBinDir.
      /// </summary>
      internal bool GetGarladexInstallDirectory()
      {
         bool foundInstallDir = true;
         string installDir = string.Empty;

         try
         {
            // look for the backup service first, then the client agent service
            object imagePath = Registry.GetValue(Registry.LocalMachine + ClusterConstants.servicesSubKey + ClusterConstants.avbackupKey, ClusterConstants.avImagePath, "");
            // Registry.GetValue returns null only when the key is absent. An existing key without
            // the value yields the "" default, which fails the length check below.
            if (imagePath == null)
            {
               // Consulted only when the backup service key is missing entirely.
               imagePath = Registry.GetValue(Registry.LocalMachine + ClusterConstants.servicesSubKey + ClusterConstants.avClientAgentKey, ClusterConstants.avImagePath, "");
               if (imagePath == null)
               {
                  foundInstallDir = false;
               }
            }

            if (foundInstallDir)
            {
               // ImagePath can include quotes, the executable name and arguments; the steps below
               // reduce it to a directory.
               installDir = imagePath.ToString();

               // strip the agent executable (and a leading quote) from the image path
               int exeIndex = installDir.IndexOf(avAgentExeName);
               // Example: a quoted "C:\X\bin\avagent.exe" -s has exeIndex 10, and Substring(1, 9)
               // gives C:\X\bin\. Unquoted C:\X\bin\avagent.exe has exeIndex 9, and Substring(0,
               // 9) gives the same. Without avagent.exe in the value, the whole string is kept.
               if (exeIndex != -1)
               {
                  if (installDir[0] == '"')
                  {
                     installDir = installDir.Substring(1, exeIndex - 1);
                  }
                  else
                  {
                     installDir = installDir.Substring(0, exeIndex);
                  }
               }

               // The second character must be ':', so only drive-letter paths pass; UNC and
               // relative paths are rejected, as is a directory that does not exist.
               if (installDir.Length < 2 || installDir[1] != ':' || !Directory.Exists(installDir))
               {
                  foundInstallDir = false;
               }
            }
         }
         catch (Exception)
         {
            // Any registry or string error clears the path so the default below is used.
            installDir = string.Empty;
            foundInstallDir = false;
            Program.Logger.Warn("Encountered an error while trying to determine location of install Garladex client");
         }

         // Only an empty path falls back to the default; a non-empty path that failed the checks
         // above is still stored as is.
         if (string.IsNullOrEmpty(installDir))
         {
            installDir = defaultBinDir;
            Program.Logger.Warn("Unable to determine location of install Garladex client - will use the default of '" + installDir + "'");
         }

         ((ClusterConfigWizardData)WizardsData).GarladexInstSysDir = installDir;
         ((ClusterConfigWizardData)WizardsData).GarladexInstVarDir = installDir.Replace(binSubDir, varSubDir);

         // Test mode reports success after the directories are stored, whatever was found.
         if (USE_TEST_DATA)
         {
            foundInstallDir = true;
         }

         return foundInstallDir;
      }

      /// <summary>
      /// Only checks that the file exists in the bin directory; it does not load or inspect it.
      /// </summary>
      internal bool DoesSupportDllExist()
      {
         // The file name is appended directly, so GarladexInstSysDir must end with a backslash.
         // Both defaultBinDir and an image path stripped of the executable name do.
         return File.Exists(((ClusterConfigWizardData)WizardsData).GarladexInstSysDir + "av_cluster_config_support.dll");
      }

      /// <summary>
      /// Only the support DLL is checked. When it is missing outside test mode, the user gets a
      /// Yes/No prompt: Yes continues (true is returned, but anyMissingSupportFiles records the
      /// gap), and No returns false so Load cancels.
      /// </summary>
      private bool DoAllRequiredFilesToolsExist()
      {
         bool everythingExists = true;


         // the minimum requirement is the av_cluster_config_support.dll
         if (!DoesSupportDllExist())
         {
            // allow the user to ignore this error for testing purposes
            if (!USE_TEST_DATA)
            {
               anyMissingSupportFiles = true;

               string msgText = string.Format(RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources.MessageBox_Missing_File,
                     string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName),
                                                  ((ClusterConfigWizardData)WizardsData).GarladexInstSysDir + "av_cluster_config_support.dll");

               // The prompt offers Yes to continue without the DLL; every other answer blocks
               // startup.
               DialogResult result = MessageBox.Show(msgText, "Missing File", MessageBoxButtons.YesNo, MessageBoxIcon.Error);

               if (result != DialogResult.Yes)
               {
                  everythingExists = false;
               }
            }
         }

         return everythingExists;
      }

      /// <summary>
      /// Logs the OS name, the assembly version and the cluster name when Load starts. The cluster
      /// name is read only while the cluster service runs, and then CurrentClusterData must already
      /// be non-null, because Load checks it only after this call.
      /// </summary>
      private void LogIntroInfo()
      {
         string clusterName = RENRILIO.FENDABEX.Common.ClusterConstants.NoneAvailableStringConst;

         // get the cluster name
         if (ClusterConfigData.IsClusterServiceRunning(null))
         {
            // When the cluster service is not running, the none-available text is logged instead.
            clusterName = ((ClusterConfigWizardData)WizardsData).CurrentClusterData.ClusterName;
         }

         Program.Logger.Info("\n");
         Program.Logger.Info("Cluster Configuration Stats:");
         Program.Logger.Info("     " + Properties.Resources.Operating_System_Is + OSName);
         Program.Logger.Info("     Wizard build # = " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
         Program.Logger.Info("     " + Properties.Resources.Cluster_Name_Is + clusterName);
         Program.Logger.Info("\n");
      }

      #endregion

      #region WizardBase Overrides and Helpers

      /// <summary>
      /// All pages are validated. ValidatePages rebuilds this list on each call but returns true
      /// regardless of the pages' content.
      /// </summary>
      protected override void SetPagesToValidate()
      {
         PagesToValidate = new ArrayList();
         PagesToValidate.AddRange(Pages);
      }

      /// <summary>
      /// Starts from all pages in order. For a HyperV physical proxy it moves the options page and
      /// the page after it ahead of the node page. This needs the node page to come before the
      /// options page and at least one page after the options page.
      /// </summary>
      internal override void SetPagesToSummarize()
      {
         PagesToSummarize = new ArrayList();

         PagesToSummarize.AddRange(Pages);

         // when the user is configuring a proxy client, we want to reorder the 'Choose node(s)' with the 'Choose options' pages 
         // so it makes more since to the user in the choose node page before it chooses if any non-proxy nodes need to be upgraded.
         // we only want to do this if the user is actually configuring the proxy client.
         if (((ClusterConfigWizardData)WizardsData).CurrentPlugInType == PlugIn.PlugInTypes.HyperV &&
             ((ClusterConfigWizardData)WizardsData).VirtualClientType == VirtualClientTypes.ProxyPhysical)
         {
            // find the index of the page we are to swap
            int index = 0;
            int node = 0;
            int option = 0;
            int last = 0;
            int range = 2; //how many elements we want to move

            // Records the node page's index and stops at the options page, so a node page after
            // the options page is not found and node stays 0.
            foreach (WizardPageBase page in Pages)
            {
               if (page.GetType() == typeof(WizardPageNodes))
               {
                  node = index;
               }
               else if (page.GetType() == typeof(WizardPageConfigOptions))
               {
                  option = index;
                  // last is where the original two pages end up once two pages have been inserted
                  // in front of them.
                  last = index + range;
                  break;
               }

               index++;
            }

            // Example: pages [A, Nodes, B, Options, X, C] give node 1, option 3, last 5. Inserting
            // Options and X at 1 gives [A, Options, X, Nodes, B, Options, X, C], and removing two
            // at 5 gives [A, Options, X, Nodes, B, C].
            ArrayList pagesToMove = new ArrayList();
            pagesToMove.Add(Pages[option]);
            pagesToMove.Add(Pages[option + 1]);
            PagesToSummarize.InsertRange(node, pagesToMove);
            PagesToSummarize.RemoveRange(last, range);
         }
      }

      /// <summary>
      /// Only Next is changed; the other buttons keep their state.
      /// </summary>
      internal override void EnableNextButton(bool enableNextButton)
      {
         ButtonNext.Enabled = enableNextButton;
      }

      internal override bool ValidatePages(WizardEventArgs wizEventArgs)
      {
         SetPagesToValidate();

         bool validationSuccess = true;

         return validationSuccess;
      }

      /// <summary>
      /// Joins with ", " between items and nothing after the last. Example: ["a", "b", "c"] gives
      /// "a, b, c"; an empty array gives "", and a null array throws.
      /// </summary>
      internal static string ConvertStringArrayToString(string[] stringArray)
      {
         StringBuilder sb = new StringBuilder();
         int len = stringArray.GetLength(0);
         for (int count = 0; count < len; count++)
         {
            if (count < len - 1)
            {
               sb.Append((stringArray[count] + ", "));
            }
            else
            {
               sb.Append(stringArray[count]);
            }
         }

         return sb.ToString();
      }

      internal static bool IsWin2012OrNewer()
      {
         bool isWin2012OrNewer = false;
         // True for any OSVersionType value from Win8 (5) upward, which includes Win2012R2, Win10
         // and Win2019; Unknown and all earlier members give false.
         if ((OSVersion >= ClusterConfigWizard.OSVersionType.Win8) || (OSVersion >= ClusterConfigWizard.OSVersionType.Win2012))
         {
            isWin2012OrNewer = true;
         }

         return isWin2012OrNewer;
      }

      internal static bool IsWin2016OrNewer()
      {
         bool isWin2016OrNewer = false;
         // True from Win2016 (8) upward, that is Win2016, Win10 and Win2019; Unknown and earlier
         // members give false.
         if (!(OSVersion < ClusterConfigWizard.OSVersionType.Win2016))
         {
            isWin2016OrNewer = true;
         }

         return isWin2016OrNewer;
      }

      internal static bool IsWin2019OrNewer()
      {
         bool isWin2019OrNewer = false;
         // True only for Win2019, the last member; Win10 (9) gives false.
         if (!(OSVersion < ClusterConfigWizard.OSVersionType.Win2019))
         {
            isWin2019OrNewer = true;
         }

         return isWin2019OrNewer;
      }

      /// <summary>
      /// Maps version numbers to a display name for use when WMI gives none; isServer picks between
      /// server and client names. For 10.0 servers it also reads the static OS build, so OS must be
      /// set first. Example: build 20348 gives "Windows Server 2022", 17763 gives "Windows Server
      /// 2019", and lower builds give "Windows Server 2016". Unknown versions yield "Unsupported OS
      /// Version" and a warning.
      /// </summary>
      internal static String GetBaseOSNameFromVersion(int majorVer, int minorVer, bool isServer = true)
      {
         String baseOSName = string.Empty;

         if (majorVer == 5 && minorVer == 2)
         {
            baseOSName = "Windows Server 2003 SP2";
         }
         else if (majorVer == 6)
         {
            switch (minorVer)
            {
               case 0:
                  baseOSName = (isServer == true) ? "Windows Server 2008" : "Vista";
                  break;
               case 1:
                  baseOSName = (isServer == true) ? "Windows Server 2008 R2" : "Windows 7";
                  break;
               case 2:
                  baseOSName = (isServer == true) ? "Windows Server 2012" : "Windows 8";
                  break;
               case 3:
                  // Minor 3 is named "Windows 8 R2" on a client here, which differs from
                  // GetOSVersion's enum choice of Win8.
                  baseOSName = (isServer == true) ? "Windows Server 2012 R2" : "Windows 8 R2";
                  break;
               default:
                  baseOSName = "Unsupported OS Version";
                  Program.Logger.Warn("Unsupported OS Version.Minor value detected: " + minorVer.ToString());
                  break;
            }
         }
         else if (majorVer == 10)
         {
            switch (minorVer)
            {
               case 0:
                  baseOSName = (isServer == true) ? "Windows Server 2016" : "Windows 10";
                  // Windows 2019 - major version 10 minor version 0 build 17763
                  if ( isServer && OS.Version.Build >= 17763 && OS.Version.Build < 20348)
                  {
                     baseOSName = "Windows Server 2019";
                  }
                  else if ( isServer && OS.Version.Build >= 20348)
                  {
                     // Windows 2022 - 20348
                     baseOSName = "Windows Server 2022";
                  }

                  break;
               default:
                  baseOSName = "Unsupported OS Version";
                  Program.Logger.Warn("Unsupported OS Version.Minor value detected: " + minorVer.ToString());
                  break;
            }
         }
         else
         {
            baseOSName = "Unsupported OS Version";
            Program.Logger.Warn("Unsupported OS Version.Major value detected: " + majorVer.ToString());
         }

         return baseOSName;
      }

      /// <summary>
      /// Searches a log for a line that contains entryText and whose leading timestamp lies between
      /// the two operation times, inclusive, compared in ticks. Returns false if the file is
      /// missing, nothing matches, or reading throws. startTimePosition is both input and output: a
      /// value inside the file length moves the stream there before reading, and a zero value is
      /// replaced by the stream position at the first line whose timestamp equals
      /// operationStartTime exactly.
      /// </summary>
      internal static bool ParseLogfileForText(string logfilePath, DateTime operationStartTime, DateTime operationEndTime, string entryText, ref long startTimePosition)
      {
         bool success = false;
         // set to true to use file filted using the current datetime 
         bool usingTimeFilter = true;

         try
         {
            if (!File.Exists(logfilePath))
            {
               Program.Logger.Info("Failed to find the following text '" + entryText + "' in the file '" + logfilePath + "' because we could not find the specified file.");
               success = false;
            }
            else
            {
               // get the logfile start timestamp format -- match testLine.Substring(0, logFileTimestampFormat.Length);
               string startTimestampToMatch = string.Empty;
               long startTimestampToMatchTicks = 0;
               long operationStartTimeTicks = operationStartTime.Ticks;
               long operationEndTimeTicks = operationEndTime.Ticks;
               int timestampMatchLength = 0;
               if (usingTimeFilter)
               {
                  // A new en-US culture with the log date pattern; timestampMatchLength, the
                  // length of that pattern, decides how many leading characters each line must
                  // exceed and how many are parsed.
                  CultureInfo logCultureInfo = CultureInfo.CreateSpecificCulture("en-US");
                  DateTimeFormatInfo dtfi = logCultureInfo.DateTimeFormat;
                  dtfi.DateSeparator = "-";
                  dtfi.ShortDatePattern = ClusterConstants.LogFileDateTimeFormat;
                  startTimestampToMatch = operationStartTime.ToString("d", dtfi);
                  timestampMatchLength = ClusterConstants.LogFileDateTimeFormat.Length;
               }

               // FileShare.ReadWrite lets the log be read while another process still has it open
               // for writing.
               using (FileStream fs = File.Open(logfilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
               using (StreamReader sr = new StreamReader(fs))
               {
                  // Negative or past-the-end positions are ignored, and reading starts from the
                  // file's beginning.
                  if (startTimePosition >= 0 && startTimePosition < fs.Length)
                  {
                     fs.Position = startTimePosition;
                  }

                  while (!sr.EndOfStream)
                  {
                     // Lines are trimmed first, so leading spaces do not shift the timestamp
                     // prefix.
                     string testLine = sr.ReadLine().Trim();
                     startTimestampToMatchTicks = 0;

                     // filter by date
                     if (usingTimeFilter)
                     {
                        // Lines no longer than the timestamp, and lines whose prefix does not
                        // parse as a date, are skipped without their text being tested.
                        if (testLine.Length > timestampMatchLength)
                        {
                           // found a valid timestamp to start looking for match
                           string testLineSubstring = testLine.Substring(0, timestampMatchLength);
                           try
                           {
                              // DateTime.Parse uses the current thread culture, not the en-US
                              // culture built above.
                              DateTime logEntryDateTime = DateTime.Parse(testLineSubstring);
                              startTimestampToMatchTicks = logEntryDateTime.Ticks;
                              if (operationStartTimeTicks == startTimestampToMatchTicks)
                              {
                                 // Recorded only while the caller's position is still zero, so
                                 // once set, later calls keep the position they were given.
                                 if (startTimePosition == 0)
                                 {
                                    startTimePosition = fs.Position;
                                 }
                              }
                           }
                           catch (Exception) //parse failures
                           {
                              continue;
                           }
                        }
                        else
                        {
                           continue;
                        }
                     }

                     // The filter is inclusive at both ends. Example: with start at 100 ticks and
                     // end at 200, a line stamped 150 is tested for the text and a line stamped
                     // 250 is not.
                     if ((false == usingTimeFilter) || ((operationStartTimeTicks <= startTimestampToMatchTicks) && (operationEndTimeTicks >= startTimestampToMatchTicks)))
                     {
                        if (testLine.Contains(entryText))
                        {
                           // Stops at the first match; later lines are not read.
                           success = true;
                           Program.Logger.Info("Found the following text '" + entryText + "' in the file '" + logfilePath + "'.");
                           break;
                        }
                     }
                  }
               }
            }
         }
         catch (Exception ex)
         {
            // Read errors are logged and reported as not found instead of being thrown to the
            // caller.
            Program.Logger.Warn(string.Format("Failed to find the following text '" + entryText + "' in the file '" + logfilePath + "' due to the following error: {0} ", ex.Message));
            success = false;
         }

         // Logged at debug level whatever the outcome, including the time window searched.
         Program.Logger.Debug("The attempt to find '" + entryText + "' with a date between '" + operationStartTime.ToString() + "' and '" +
                              operationEndTime.ToString() + "' in the file '" + logfilePath + "' was " +
                               WorkflowBase.BoolToSuccessString(success));

         return success;
      }

      internal static System.Net.Sockets.AddressFamily DetermineIPFamily(string ipAddress)
      {
         IPAddress address;
         System.Net.Sockets.AddressFamily ipFamily = System.Net.Sockets.AddressFamily.Unspecified;

         try
         {
            address = System.Net.IPAddress.Parse(ipAddress);
            ipFamily = address.AddressFamily;
         }
         catch (ArgumentNullException ex)
         {
            Program.Logger.Debug(String.Format("The IP address of '{0}' is not valid. {1}", ipAddress, ex.Message));
         }
         catch (FormatException ex)
         {
            Program.Logger.Debug(String.Format("The IP address of '{0}' is not in a valid IP format. {1}", ipAddress, ex.Message));
         }
         catch (Exception ex)
         {
            Program.Logger.Debug(String.Format("Parsing IP address '{0}' address failed. {1}", ipAddress, ex.Message));
         }

         return ipFamily;
      }

      internal static int ProxyNodeComparer(ClusterNode nodeA, ClusterNode nodeB)
      {
         int result = 0;

         // Sorts ascending by PreferredProxyIndex, so index 0, the primary proxy, comes first;
         // equal indexes compare as 0 and their order after sorting is not fixed.
         if (nodeA.PreferredProxyIndex < nodeB.PreferredProxyIndex)
         {
            result = -1;
         }
         else if (nodeA.PreferredProxyIndex > nodeB.PreferredProxyIndex)
         {
            result = 1;
         }
         else
         {
            result = 0;
         }

         return result;
      }

      internal Icon GetIcon(IconTypes iconType)
      {
         // NOTE: need to use handle not direct membership casting
         Bitmap b1 = (Bitmap)icons.Images[(int)iconType];
         // The bitmap is turned into an icon through its HICON handle. IconTypes.Unknown (-1) is
         // out of range for the image list and throws.
         Icon myIcon = Icon.FromHandle(b1.GetHicon());

         return myIcon;
      }

      /// <summary>
      /// Builds the page title from the plug-in type and the chosen operation. Each plug-in case
      /// may replace the default titles, the operation then picks one, and " for " plus the
      /// cluster's most specific share name is appended.
      /// </summary>
      internal string FormatPageTitleText()
      {
         ClusterConfigWizardData wizData = (ClusterConfigWizardData)WizardsData;
         string pageTitle = string.Empty;
         string clusterName = RENRILIO.FENDABEX.Common.ClusterConstants.NotAvailableStringConst;

         if (wizData.CurrentClusterData != null)
         {
            // Without cluster data the title ends with the not-available text.
            clusterName = wizData.CurrentClusterData.MostSpecificClusterServerShareName;
         }

         // titles shared by most plug-ins
         string displayTitle = Properties.Resources.Cluster_configuration_settings;
         string installTitle = string.Format(Properties.Resources.Install_Garladex_Backup_client, ApplicationConfig.AppShortName);
         string uninstallTitle = string.Format(Properties.Resources.Uninstall_Page_Title, ApplicationConfig.AppShortName);
         string addTitle;
         string configureTitle;

         switch (wizData.CurrentPlugInType)
         {
            case PlugIn.PlugInTypes.FailoverFileServer:
            case PlugIn.PlugInTypes.ProxyFileServer:
               // The file server types use Windows-specific install and uninstall wording; most
               // other cases keep the shared defaults set above.
               installTitle = string.Format(Properties.Resources.Install_Garladex_Win_Backup_client, ApplicationConfig.AppShortName);
               addTitle = Properties.Resources.Install_New_nodes;
               uninstallTitle = string.Format(Properties.Resources.Uninstall_Win_Page_Title, ApplicationConfig.AppShortName);
               configureTitle = string.Format(Properties.Resources.Configure_Garladex_Windows_Title, ApplicationConfig.AppShortName);
               break;
            case PlugIn.PlugInTypes.HyperV:
               installTitle = string.Format(Properties.Resources.Install_Garladex_Win_Backup_client, ApplicationConfig.AppShortName);
               addTitle = Properties.Resources.Install_New_nodes;
               uninstallTitle = string.Format(Properties.Resources.HyperV_Uninstall_Page_Title, ApplicationConfig.AppShortName);
               configureTitle = string.Format(Properties.Resources.HyperV_Configure_Title, ApplicationConfig.AppShortName);
               break;
            case PlugIn.PlugInTypes.ExchangeDAG:
               addTitle = Properties.Resources.ExchangeDAG_Add_Page_Title;
               configureTitle = string.Format(Properties.Resources.ExchangeDAG_Configure_Title, ApplicationConfig.AppShortName);
               break;
            case PlugIn.PlugInTypes.SAP:
               addTitle = Properties.Resources.SAP_Add_Page_Title;
               configureTitle = string.Format(Properties.Resources.SAP_Configure_Title, ApplicationConfig.AppShortName);
               break;
            case PlugIn.PlugInTypes.SQL:
               // SQL replaces every title, and Install and Add share the same heading.
               displayTitle = string.Format(Properties.Resources.SQL_Configure_Title, ApplicationConfig.AppShortName);
               installTitle = string.Format(Properties.Resources.SQL_Install_Summary_Heading, ApplicationConfig.AppShortName);
               addTitle = string.Format(Properties.Resources.SQL_Install_Summary_Heading, ApplicationConfig.AppShortName);
               uninstallTitle = string.Format(Properties.Resources.SQL_Uninstall_Summary_Heading, ApplicationConfig.AppShortName);
               configureTitle = string.Format(Properties.Resources.SQL_Configure_Title, ApplicationConfig.AppShortName);
               break;
            case PlugIn.PlugInTypes.SQLAlwaysOn:
               addTitle = Properties.Resources.SQLAlwaysOn_Add_Page_Title;
               configureTitle = string.Format(Properties.Resources.SQLAlwaysOn_Configure_Title, ApplicationConfig.AppShortName);
               break;
            case PlugIn.PlugInTypes.SharePoint:
            case PlugIn.PlugInTypes.SharePointAlwaysOn:
               addTitle = Properties.Resources.SharePoint_Add_Page_Title;
               configureTitle = string.Format(Properties.Resources.SharePoint_Configure_Title, ApplicationConfig.AppShortName);
               break;
            case PlugIn.PlugInTypes.Lotus:
               addTitle = Properties.Resources.Lotus_Add_Page_Title;
               configureTitle = string.Format(Properties.Resources.Lotus_Configure_Title, ApplicationConfig.AppShortName);
               break;
            case PlugIn.PlugInTypes.Oracle:
               addTitle = Properties.Resources.Oracle_Add_Page_Title;
               configureTitle = string.Format(Properties.Resources.Oracle_Configure_Title, ApplicationConfig.AppShortName);
               break;
            // Before a plug-in is chosen, for example after Restart resets it to Unknown, the
            // welcome title is returned without the cluster suffix. Types not listed return an
            // empty title.
            case PlugIn.PlugInTypes.Unknown:
               return string.Format(Properties.Resources.Wizard_WelcomePage_Title, ApplicationConfig.AppShortName);
            default:
               return pageTitle;
         }

         // Unknown means no operation has been picked yet, so the configure title is used.
         // Example: SQL with Install gives the SQL install heading followed by " for " and the
         // cluster name.
         switch (wizData.ClusterConfigOption)
         {
            case ClusterConfigOptions.Display:
               pageTitle = displayTitle;
               break;
            case ClusterConfigOptions.Install:
               pageTitle = installTitle;
               break;
            case ClusterConfigOptions.Add:
               pageTitle = addTitle;
               break;
            case ClusterConfigOptions.Uninstall:
               pageTitle = uninstallTitle;
               break;
            case ClusterConfigOptions.Unknown:
               pageTitle = configureTitle;
               break;
         }

         return pageTitle + " for " + clusterName;
      }

      /// <summary>
      /// Top summary block: a bold title, then the OS name, the wizard assembly version and the
      /// cluster name, each indented and ended with newLine. CurrentClusterData must be non-null.
      /// </summary>
      internal IList<SummarizableEntry> GetTopLevelSummaryInfo(string newLine, string optionIndent)
      {
         ClusterConfigWizardData wizData = (ClusterConfigWizardData)WizardsData;
         IList<SummarizableEntry> summaryList = new List<SummarizableEntry>();

         summaryList.Add(new SummarizableEntry(Properties.Resources.Cluster_Configuration_Summay_Main_Title + newLine, FontStyle.Bold));
         summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Operating_System_Is + OSName + newLine));
         summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.ConfigWizard_Summary_Wizardbuild + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString() + newLine));
         summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Cluster_Name_Is + wizData.CurrentClusterData.ClusterName + newLine));
         summaryList.Add(new SummarizableEntry(newLine));

         return summaryList;
      }

      /// <summary>
      /// One block per cluster node: name, state, proxy flag (except for DAG), base client and
      /// plug-in install flags, then the IPv4 and IPv6 lists. Detail lines use a double indent.
      /// </summary>
      internal IList<SummarizableEntry> GetNodeListSummaryInfo(string newLine, string optionIndent)
      {
         ClusterConfigWizardData wizData = (ClusterConfigWizardData)WizardsData;
         IList<SummarizableEntry> summaryList = new List<SummarizableEntry>();
         string nodeIndent = optionIndent + optionIndent;

         summaryList.Add(new SummarizableEntry(newLine));
         string heading = string.Format(Properties.Resources.All_Cluster_Nodes, wizData.CurrentClusterData.MostSpecificClusterServerShareName);
         summaryList.Add(new SummarizableEntry(heading + newLine, FontStyle.Bold));

         int nodeCount = 0;
         int ipCount = 0;

         foreach (ClusterNode node in wizData.ClusterNodes)
         {
            // Names are upper-cased on both sides, so the local node is matched regardless of
            // case.
            if (node.Name.ToUpper().Equals(wizData.LocalNodeName.ToUpper()))
            {
               summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Node_Name_Is + node.Name + Properties.Resources.ConfigWizard_Summary_LocalNode + newLine));
            }
            else
            {
               summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Node_Name_Is + node.Name + newLine));
            }

            summaryList.Add(new SummarizableEntry(nodeIndent + Properties.Resources.Node_Status_Is + node.State.ToString() + newLine));

            if (wizData.CurrentPlugInType != PlugIn.PlugInTypes.ExchangeDAG)
            {
               // A node is shown as a proxy when PreferredProxyIndex is 0 or more; -1 means it is
               // not one.
               summaryList.Add(new SummarizableEntry(nodeIndent + Properties.Resources.ConfigWizard_Summary_IsProxyNode + (node.PreferredProxyIndex >= 0).ToString() + newLine));
            }

            string baseClientInstalledText = string.Format(Properties.Resources.Generic_Installed_Is,
                                                           string.Format(Properties.Resources.Official_Windows_Backup_Client_Description, ApplicationConfig.AppShortName));
            summaryList.Add(new SummarizableEntry(nodeIndent + baseClientInstalledText + node.IsWindowsBaseClientInstalled.ToString() + newLine));

            string plugInInstalledText = string.Format(Properties.Resources.Generic_Installed_Is, wizData.CurrentPlugIn.OfficialName);
            // File server types show the base client flag in the plug-in row; the other listed
            // types show IsDesiredPlugInInstalled, and unlisted types get no plug-in row.
            switch (wizData.CurrentPlugInType)
            {
               case PlugIn.PlugInTypes.FailoverFileServer:
               case PlugIn.PlugInTypes.ProxyFileServer:
                  summaryList.Add(new SummarizableEntry(nodeIndent + plugInInstalledText + node.IsWindowsBaseClientInstalled.ToString() + newLine));
                  break;
               case PlugIn.PlugInTypes.HyperV:
               case PlugIn.PlugInTypes.ExchangeDAG:
               case PlugIn.PlugInTypes.SQLAlwaysOn:
               case PlugIn.PlugInTypes.SQL:
               case PlugIn.PlugInTypes.SAP:
               case PlugIn.PlugInTypes.SharePoint:
               case PlugIn.PlugInTypes.Lotus:
               case PlugIn.PlugInTypes.Oracle:
               case PlugIn.PlugInTypes.SharePointAlwaysOn:
                  summaryList.Add(new SummarizableEntry(nodeIndent + plugInInstalledText + node.IsDesiredPlugInInstalled.ToString() + newLine));
                  break;
            }

            // list the node's IPv4 addresses
            if (node.IPv4AddressList.Count > 0 && !ClusterConfigWizardData.IsStringUninitialized(node.IPv4AddressList[0]))
            {
               // A list is printed only when its first entry is initialized; then every entry is
               // printed, even uninitialized later ones.
               summaryList.Add(new SummarizableEntry(nodeIndent + Properties.Resources.Node_IPv4_List + newLine));
               foreach (string ipAddress in node.IPv4AddressList)
               {
                  summaryList.Add(new SummarizableEntry(nodeIndent + optionIndent + Properties.Resources.Node_IPv4_Is + ipAddress + newLine));
                  ipCount++;
               }
            }

            // list the node's IPv6 addresses
            if (node.IPv6AddressList.Count > 0 && !ClusterConfigWizardData.IsStringUninitialized(node.IPv6AddressList[0]))
            {
               summaryList.Add(new SummarizableEntry(nodeIndent + Properties.Resources.Node_IPv6_List + newLine));
               foreach (string ipAddress in node.IPv6AddressList)
               {
                  summaryList.Add(new SummarizableEntry(nodeIndent + optionIndent + Properties.Resources.Node_IPv6_Is + ipAddress + newLine));
                  ipCount++;
               }
            }

            // ipCount counts addresses per node and is reset after each node; a node with none
            // printed gets a none-available line.
            if (ipCount == 0)
            {
               summaryList.Add(new SummarizableEntry(nodeIndent + Properties.Resources.ConfigWizard_Summary_NodesIP + RENRILIO.FENDABEX.Common.ClusterConstants.NoneAvailableStringConst + newLine));
            }

            ipCount = 0;
            nodeCount++;
         }

         // An empty node list still yields the bold heading followed by a single none-available
         // line.
         if (nodeCount == 0)
         {
            summaryList.Add(new SummarizableEntry(optionIndent + RENRILIO.FENDABEX.Common.ClusterConstants.NoneAvailableStringConst + newLine));
         }

         return summaryList;
      }

      /// <summary>
      /// Returns an empty list unless the virtual client type is ProxyPhysical. Nodes with
      /// PreferredProxyIndex -1 are left out, the rest are sorted ascending by that index, and
      /// index 0 is labelled primary. Example: indexes 2, -1 and 0 list the 0 node (primary), then
      /// the 2 node.
      /// </summary>
      internal IList<SummarizableEntry> GetProxyNodesListInfo(string newLine, string optionIndent)
      {
         ClusterConfigWizardData wizData = (ClusterConfigWizardData)WizardsData;
         IList<SummarizableEntry> summaryList = new List<SummarizableEntry>();

         if (wizData.VirtualClientType == VirtualClientTypes.ProxyPhysical)
         {
            summaryList.Add(new SummarizableEntry(newLine));
            summaryList.Add(new SummarizableEntry(Properties.Resources.All_Physical_Proxy_Nodes + newLine, FontStyle.Bold));

            // collect the proxy nodes
            List<ClusterNode> proxyNodes = new List<ClusterNode>();
            foreach (ClusterNode node in wizData.ClusterNodes)
            {
               if (node.PreferredProxyIndex != -1)
               {
                  proxyNodes.Add(node);
               }
            }

            if (proxyNodes.Count > 0)
            {
               proxyNodes.Sort(new Comparison<ClusterNode>(ProxyNodeComparer));
               foreach (ClusterNode node in proxyNodes)
               {
                  string nodeName = (node.PreferredProxyIndex == 0) ? node.Name + " (primary)" : node.Name;
                  summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Node_Name_Is + nodeName + newLine));
               }
            }
            else
            {
               summaryList.Add(new SummarizableEntry(optionIndent + RENRILIO.FENDABEX.Common.ClusterConstants.NoneAvailableStringConst + newLine));
            }
         }

         return summaryList;
      }

      internal IList<SummarizableEntry> GetAgentSettingsSummaryInfo(string newLine, string optionIndent)
      {
         ClusterConfigWizardData wizData = (ClusterConfigWizardData)WizardsData;
         ClusterConfigWizardData.NodesInstalled nodesInstalled = wizData.WhatNodesInstalled;
         ClusterConfigData clusterData = wizData.CurrentClusterData;
         PlugIn plugIn = wizData.CurrentPlugIn;
         string nodeIndent = optionIndent + optionIndent;

         bool notInstalled = false;
         // Stored values are replaced with the not-installed text when the cluster environment is
         // dirty, or when no node has the client and the operation is not Install.
         if ((nodesInstalled == ClusterConfigWizardData.NodesInstalled.NoNodesInstalled && wizData.ClusterConfigOption != ClusterConfigOptions.Install) || clusterData.IsClusterEnvDirty)
         {
            notInstalled = true;
         }

         IList<SummarizableEntry> summaryList = new List<SummarizableEntry>();
         summaryList.Add(new SummarizableEntry(newLine));
         summaryList.Add(new SummarizableEntry(Properties.Resources.All_Agent_Settings + newLine, FontStyle.Bold));

         // determine the cluster group name
         string groupName = RENRILIO.FENDABEX.Common.ClusterConstants.NotInstalledStringConst;
         // Only the DAG and HyperV rows below print groupName; the other plug-ins list groups or
         // services taken from the cluster data.
         switch (wizData.VirtualClientType)
         {
            case VirtualClientTypes.Failover:
               groupName = notInstalled ? RENRILIO.FENDABEX.Common.ClusterConstants.NotInstalledStringConst : clusterData.ClusterGroup;
               break;
            case VirtualClientTypes.Federated:
            case VirtualClientTypes.ProxyPhysical:
            case VirtualClientTypes.ProxyVirtual:
               groupName = notInstalled ? RENRILIO.FENDABEX.Common.ClusterConstants.NotInstalledStringConst : plugIn.VirtualClientSettings.ClusterGroup;
               break;
         }

         switch (wizData.CurrentPlugInType)
         {
            case PlugIn.PlugInTypes.ExchangeDAG:
               summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.DAG_Group_Name_Is + groupName + newLine));
               break;
            case PlugIn.PlugInTypes.HyperV:
               summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Cluster_Group_Name_Is + groupName + newLine));
               break;
            case PlugIn.PlugInTypes.FailoverFileServer:
            case PlugIn.PlugInTypes.ProxyFileServer:
               {
                  // Each installed file service gets its own agent block through
                  // CommonSettingSummaryInfo; with none, a single not-installed group line is
                  // printed.
                  List<ClusterGroupService> fileServices = InstalledFileServices();
                  if (fileServices != null && fileServices.Count > 0)
                  {
                     foreach (ClusterGroupService service in fileServices)
                     {
                        CommonSettingSummaryInfo(service.Name, newLine, optionIndent, ref summaryList);
                     }
                  }
                  else
                  {
                     summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Cluster_Group_Name_Is + RENRILIO.FENDABEX.Common.ClusterConstants.NotInstalledStringConst + newLine));
                  }
               }
               break;
            // With no SQL groups this case adds nothing, unlike the AlwaysOn and SharePoint cases,
            // which add a not-installed line.
            case PlugIn.PlugInTypes.SQL:
               if (clusterData.SqlGroups != null && clusterData.SqlGroups.Count > 0)
               {
                  foreach (SqlGroup sqlGroup in clusterData.SqlGroups)
                  {
                     GroupAgentSummaryInfo(sqlGroup.Name, clusterData, newLine, optionIndent, ref summaryList);
                  }
               }
               break;
            case PlugIn.PlugInTypes.SQLAlwaysOn:
            case PlugIn.PlugInTypes.SharePointAlwaysOn:
               if (clusterData.AvailabilityGroups != null && clusterData.AvailabilityGroups.Count > 0)
               {
                  foreach (AvailabilityGroup availabilityGroup in clusterData.AvailabilityGroups)
                  {
                     GroupAgentSummaryInfo(availabilityGroup.Name, clusterData, newLine, optionIndent, ref summaryList);
                  }
               }
               else
               {
                  summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Cluster_Group_Name_Is + RENRILIO.FENDABEX.Common.ClusterConstants.NotInstalledStringConst + newLine));
               }
               break;
            case PlugIn.PlugInTypes.SharePoint:
               if (clusterData.SharepointGroups != null && clusterData.SharepointGroups.Count > 0)
               {
                  foreach (SharepointGroup sharepointGroup in clusterData.SharepointGroups)
                  {
                     GroupAgentSummaryInfo(sharepointGroup.Name, clusterData, newLine, optionIndent, ref summaryList);
                  }
               }
               else
               {
                  summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Cluster_Group_Name_Is + RENRILIO.FENDABEX.Common.ClusterConstants.NotInstalledStringConst + newLine));
               }
               break;
            // These three types get no group rows; their virtual agent rows follow below.
            case PlugIn.PlugInTypes.SAP:
            case PlugIn.PlugInTypes.Lotus:
            case PlugIn.PlugInTypes.Oracle:
               break;
         }

         // the plug-ins using a virtual backup agent show its name, address and mask
         bool showsVirtualAgent = false;
         switch (wizData.CurrentPlugInType)
         {
            case PlugIn.PlugInTypes.ProxyFileServer:
            case PlugIn.PlugInTypes.HyperV:
            case PlugIn.PlugInTypes.ExchangeDAG:
            case PlugIn.PlugInTypes.SAP:
            case PlugIn.PlugInTypes.Lotus:
            case PlugIn.PlugInTypes.Oracle:
               showsVirtualAgent = true;
               break;
         }

         // The agent name, address and mask are computed for every plug-in but printed only when
         // showsVirtualAgent is true.
         string backupAgentName = notInstalled ? RENRILIO.FENDABEX.Common.ClusterConstants.NotInstalledStringConst : plugIn.VirtualClientSettings.BackupAgentName;
         if (showsVirtualAgent)
         {
            summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Backup_Agent_Name_Is + backupAgentName + newLine));
         }

         // The auto-register row appears when some node has the client or the operation is
         // Install, and each plug-in reads the flag from its own settings object.
         if (nodesInstalled != ClusterConfigWizardData.NodesInstalled.NoNodesInstalled || wizData.ClusterConfigOption == ClusterConfigOptions.Install)
         {
            string autoRegisterText = string.Format(Properties.Resources.Auto_Register_Client_Is, ApplicationConfig.AppShortName, wizData.CurrentPlugIn.ClusterTerminology, ApplicationConfig.AppShortName);
            switch (wizData.CurrentPlugInType)
            {
               case PlugIn.PlugInTypes.SQL:
                  summaryList.Add(new SummarizableEntry(optionIndent + autoRegisterText + wizData.CurrentPlugIn.SqlClientSettings.AutoRegisterClient.ToString() + newLine));
                  break;
               case PlugIn.PlugInTypes.SQLAlwaysOn:
               case PlugIn.PlugInTypes.SharePointAlwaysOn:
                  summaryList.Add(new SummarizableEntry(optionIndent + autoRegisterText + wizData.CurrentPlugIn.AlwaysonClientSettings.AutoRegisterClient.ToString() + newLine));
                  break;
               case PlugIn.PlugInTypes.SharePoint:
                  summaryList.Add(new SummarizableEntry(optionIndent + autoRegisterText + wizData.CurrentPlugIn.SharepointClientSettings.AutoRegisterClient.ToString() + newLine));
                  break;
               case PlugIn.PlugInTypes.FailoverFileServer:
               case PlugIn.PlugInTypes.SAP:
               case PlugIn.PlugInTypes.Lotus:
               case PlugIn.PlugInTypes.Oracle:
                  summaryList.Add(new SummarizableEntry(optionIndent + autoRegisterText + wizData.CurrentPlugIn.FailoverClientSettings.AutoRegisterClient.ToString() + newLine));
                  break;
               case PlugIn.PlugInTypes.ProxyFileServer:
               case PlugIn.PlugInTypes.HyperV:
               case PlugIn.PlugInTypes.ExchangeDAG:
                  summaryList.Add(new SummarizableEntry(optionIndent + autoRegisterText + wizData.CurrentPlugIn.VirtualClientSettings.AutoRegisterClient.ToString() + newLine));
                  break;
            }
         }

         string backupAgentIP = notInstalled ? RENRILIO.FENDABEX.Common.ClusterConstants.NotInstalledStringConst : plugIn.VirtualClientSettings.BackupAgentIP;
         if (showsVirtualAgent)
         {
            summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Backup_Agent_IP_Is + backupAgentIP + newLine));
         }

         string backupAgentMask = notInstalled ? RENRILIO.FENDABEX.Common.ClusterConstants.NotInstalledStringConst : plugIn.VirtualClientSettings.BackupAgentMask;
         if (showsVirtualAgent)
         {
            summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Backup_Agent_Network_Mask_Is + backupAgentMask + newLine));
         }

         // list the backup networks
         bool isDag = wizData.CurrentPlugInType == PlugIn.PlugInTypes.ExchangeDAG;
         // Only DAG and the four types flagged here print a network heading and network names; DAG
         // uses its own wording.
         bool showsClusterNetworks = false;
         switch (wizData.CurrentPlugInType)
         {
            case PlugIn.PlugInTypes.HyperV:
            case PlugIn.PlugInTypes.SAP:
            case PlugIn.PlugInTypes.Lotus:
            case PlugIn.PlugInTypes.Oracle:
               showsClusterNetworks = true;
               break;
         }

         if (isDag)
         {
            summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Backup_DAG_Network_List + newLine));
         }
         else if (showsClusterNetworks)
         {
            summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Backup_Cluster_Network_List + newLine));
         }

         // Network names are listed only for DAG and the flagged types; for other plug-ins the
         // loop adds nothing.
         foreach (ClusterNetwork network in clusterData.ClusterNetworks)
         {
            if (isDag)
            {
               summaryList.Add(new SummarizableEntry(nodeIndent + Properties.Resources.DAG_Network_Name_Is + network.Name + newLine));
            }
            else if (showsClusterNetworks)
            {
               summaryList.Add(new SummarizableEntry(nodeIndent + Properties.Resources.Cluster_Network_Name_Is + network.Name + newLine));
            }
         }

         // This none-available line is added whenever the cluster has no networks, whatever the
         // plug-in type.
         if (clusterData.ClusterNetworks.Count == 0)
         {
            summaryList.Add(new SummarizableEntry(nodeIndent + RENRILIO.FENDABEX.Common.ClusterConstants.NoneAvailableStringConst + newLine));
         }

         // Stays "none selected" when no network is chosen; a chosen network shows its name, or
         // the not-installed text when notInstalled is set.
         string selectedNetwork = RENRILIO.FENDABEX.Common.ClusterConstants.NoneSelectedStringConst;
         if (clusterData.SelectedClusterNetwork != null)
         {
            selectedNetwork = notInstalled ? RENRILIO.FENDABEX.Common.ClusterConstants.NotInstalledStringConst : clusterData.SelectedClusterNetwork.Name;
         }

         if (isDag)
         {
            summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Backup_DAG_Network_Is + selectedNetwork + newLine));
         }
         else if (showsClusterNetworks)
         {
            summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Backup_Cluster_Network_Is + selectedNetwork + newLine));
         }

         return summaryList;
      }

      /// <summary>
      /// Writes the group name, then an agent block for each agent whose ClusterGroup equals
      /// groupName exactly (string ==, case-sensitive). If none matches, a double-indented
      /// not-installed agent line follows.
      /// </summary>
      private void GroupAgentSummaryInfo(string groupName, ClusterConfigData clusterData, string newLine, string optionIndent, ref IList<SummarizableEntry> summaryList)
      {
         bool agentFound = false;
         summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Cluster_Group_Name_Is + groupName + newLine));

         foreach (MSClusterGroupAgent agent in clusterData.ClusterAgents)
         {
            if (agent.ClusterGroup == groupName)
            {
               agentFound = true;
               // CommonSettingSummaryInfo scans all agents again for this group name, so each
               // matching agent here triggers a full pass there.
               CommonSettingSummaryInfo(groupName, newLine, optionIndent, ref summaryList);
            }
         }

         if (!agentFound)
         {
            summaryList.Add(new SummarizableEntry(optionIndent + optionIndent + Properties.Resources.Backup_Agent_Name_Is + RENRILIO.FENDABEX.Common.ClusterConstants.NotInstalledStringConst + newLine));
         }
      }

      /// <summary>
      /// Scans all cluster agents. For each whose ClusterGroup equals agentName it adds the group
      /// line and the agent's name, directories, address and mask, plus the bind address when set.
      /// Every non-matching agent logs a debug line. The list is modified in place.
      /// </summary>
      private void CommonSettingSummaryInfo(string agentName, string newLine, string optionIndent, ref IList<SummarizableEntry> pageAgentSettingSummaryList)
      {
         ClusterConfigData clusterData = ((ClusterConfigWizardData)WizardsData).CurrentClusterData;
         string nodeIndent = optionIndent + optionIndent;

         foreach (MSClusterGroupAgent agent in clusterData.ClusterAgents)
         {
            if (agent.ClusterGroup == agentName)
            {
               pageAgentSettingSummaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Cluster_Group_Name_Is + agent.ClusterGroup + newLine));

               bool showDetails = !ClusterConfigWizardData.IsStringUninitialized(RENRILIO.FENDABEX.Common.ClusterConstants.NotAvailableStringConst);
               if (showDetails)
               {
                  pageAgentSettingSummaryList.Add(new SummarizableEntry(nodeIndent + Properties.Resources.Backup_Agent_Name_Is + agent.ClusterAgentServiceResource + newLine));
                  pageAgentSettingSummaryList.Add(new SummarizableEntry(nodeIndent + Properties.Resources.Garladex_Agent_Var_Dir_Is + agent.GarladexClusterVarDir + newLine));
                  pageAgentSettingSummaryList.Add(new SummarizableEntry(nodeIndent + Properties.Resources.Garladex_Agent_Sys_Dir_Is + agent.GarladexClusterSysDir + newLine));
                  pageAgentSettingSummaryList.Add(new SummarizableEntry(nodeIndent + Properties.Resources.Backup_Agent_IP_Is + agent.BackupAgentIP + newLine));
                  pageAgentSettingSummaryList.Add(new SummarizableEntry(nodeIndent + Properties.Resources.Backup_Agent_Network_Mask_Is + agent.BackupAgentMask + newLine));
               }

               // The bind address line is added only when the agent has one set.
               if (!ClusterConfigWizardData.IsStringUninitialized(agent.AgentBindIP))
               {
                  pageAgentSettingSummaryList.Add(new SummarizableEntry(nodeIndent + Properties.Resources.Garladex_Agent_Bind_Address + agent.AgentBindIP + newLine));
               }
            }
            else
            {
               // Written once for each agent that does not match, so a cluster with many agents
               // logs many such lines.
               RENRILIO.FENDABEX.Common.Logging.LogCreate().Debug(string.Format("Skipped the file service '{0}'", agentName));
            }
         }
      }

      /// <summary>
      /// Server section: the name and IP both appear, and whichever is not used to reach the server
      /// gets the Field_Not_Used suffix. Port and domain lines always follow. The var and sys
      /// directories and the local port appear only when set.
      /// </summary>
      internal IList<SummarizableEntry> GetServerSettingsSummaryInfo(string newLine, string optionIndent)
      {
         ClusterConfigWizardData wizData = (ClusterConfigWizardData)WizardsData;
         string serverName = wizData.GarladexServerSettings.GarladexServerName;
         string serverIP = wizData.GarladexServerSettings.GarladexServerIP;

         // mark the field that is not used to reach the server
         if (wizData.GarladexServerSettings.UseServerNameNotIP)
         {
            // Example: with UseServerNameNotIP true, the IP line carries the not-used suffix and
            // the name line is left plain.
            serverIP += Properties.Resources.Field_Not_Used;
         }
         else
         {
            serverName += Properties.Resources.Field_Not_Used;
         }

         IList<SummarizableEntry> summaryList = new List<SummarizableEntry>();
         summaryList.Add(new SummarizableEntry(newLine));
         summaryList.Add(new SummarizableEntry(string.Format(Properties.Resources.All_Garladex_Server_Settings, ApplicationConfig.AppShortName) + newLine, FontStyle.Bold));
         summaryList.Add(new SummarizableEntry(optionIndent + string.Format(Properties.Resources.Garladex_Server_Name_Is, ApplicationConfig.AppShortName) + serverName + newLine));
         summaryList.Add(new SummarizableEntry(optionIndent + string.Format(Properties.Resources.Garladex_Server_IP_Is, ApplicationConfig.AppShortName) + serverIP + newLine));
         // An unset bind address prints the Default resource text instead of a blank.
         summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Garladex_Agent_Bind_Address +
                                               (ClusterConfigWizardData.IsStringUninitialized(wizData.GarladexServerSettings.NetBinIP) ? Properties.Resources.Default : wizData.GarladexServerSettings.NetBinIP) + newLine));

         switch (wizData.CurrentPlugInType)
         {
            case PlugIn.PlugInTypes.ExchangeDAG:
               // DAG uses its own domain label; the listed types share the generic one, and
               // unlisted types get no domain row.
               summaryList.Add(new SummarizableEntry(optionIndent + string.Format(Properties.Resources.Garladex_DAG_Domain_Is, ApplicationConfig.AppShortName) + wizData.GarladexServerSettings.GarladexBackupDomain + newLine));
               break;
            case PlugIn.PlugInTypes.HyperV:
            case PlugIn.PlugInTypes.FailoverFileServer:
            case PlugIn.PlugInTypes.ProxyFileServer:
            case PlugIn.PlugInTypes.SQLAlwaysOn:
            case PlugIn.PlugInTypes.SQL:
            case PlugIn.PlugInTypes.SharePoint:
            case PlugIn.PlugInTypes.SharePointAlwaysOn:
            case PlugIn.PlugInTypes.SAP:
            case PlugIn.PlugInTypes.Lotus:
            case PlugIn.PlugInTypes.Oracle:
               summaryList.Add(new SummarizableEntry(optionIndent + string.Format(Properties.Resources.Garladex_Domain_Is, ApplicationConfig.AppShortName) + wizData.GarladexServerSettings.GarladexBackupDomain + newLine));
               break;
         }

         summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Garladex_Port_Number_Is + wizData.GarladexServerSettings.GarladexServerPortNumber + newLine));

         ClientSettingsBase settings;
         switch (wizData.CurrentPlugInType)
         {
            case PlugIn.PlugInTypes.ProxyFileServer:
            case PlugIn.PlugInTypes.HyperV:
            case PlugIn.PlugInTypes.ExchangeDAG:
               settings = wizData.CurrentPlugIn.VirtualClientSettings;
               break;
            case PlugIn.PlugInTypes.SQL:
               settings = wizData.CurrentPlugIn.SqlClientSettings;
               break;
            case PlugIn.PlugInTypes.SQLAlwaysOn:
            case PlugIn.PlugInTypes.SharePointAlwaysOn:
               settings = wizData.CurrentPlugIn.AlwaysonClientSettings;
               break;
            case PlugIn.PlugInTypes.SharePoint:
               settings = wizData.CurrentPlugIn.SharepointClientSettings;
               break;
            case PlugIn.PlugInTypes.FailoverFileServer:
            case PlugIn.PlugInTypes.SAP:
            case PlugIn.PlugInTypes.Lotus:
            case PlugIn.PlugInTypes.Oracle:
               settings = wizData.CurrentPlugIn.FailoverClientSettings;
               break;
            default:
               // A fresh settings object for unlisted types, so the directory checks below always
               // have an object to read.
               settings = new ClientSettingsBase();
               break;
         }

         if (!ClusterConfigWizardData.IsStringUninitialized(settings.GarladexClusterVarDir))
         {
            summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Garladex_Agent_Var_Dir_Is + settings.GarladexClusterVarDir + newLine));
         }

         if (!ClusterConfigWizardData.IsStringUninitialized(settings.GarladexClusterSysDir))
         {
            summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Garladex_Agent_Sys_Dir_Is + settings.GarladexClusterSysDir + newLine));
         }

         // The local agent port comes from the server settings, not from the plug-in settings
         // chosen above.
         if (!ClusterConfigWizardData.IsStringUninitialized(wizData.GarladexServerSettings.GarladexAgentLocalPortNumber))
         {
            summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Garladex_Agent_Local_Port_Number_Is + wizData.GarladexServerSettings.GarladexAgentLocalPortNumber + newLine));
         }

         return summaryList;
      }

      /// <summary>
      /// Lists the names of nodes that are Up and have the agent installed (file server, SAP,
      /// Lotus, Oracle) or the desired plug-in installed (the other listed types). The bold heading
      /// depends on the operation and is added once, before the first listed node. If no node
      /// qualifies, only the leading newLine is returned.
      /// </summary>
      internal IList<SummarizableEntry> GetNodeIPsSummaryInfo(string newLine, string optionIndent)
      {
         ClusterConfigWizardData wizData = (ClusterConfigWizardData)WizardsData;
         IList<SummarizableEntry> summaryList = new List<SummarizableEntry>();
         summaryList.Add(new SummarizableEntry(newLine));

         string heading = string.Empty;
         // Unknown leaves the heading empty.
         switch (wizData.ClusterConfigOption)
         {
            case ClusterConfigOptions.Install:
            case ClusterConfigOptions.Add:
               heading = Properties.Resources.Nodes_To_Install_List;
               break;
            case ClusterConfigOptions.Uninstall:
               heading = Properties.Resources.Nodes_To_Uninstall_List;
               break;
            case ClusterConfigOptions.Display:
               heading = Properties.Resources.Nodes_With_Cluster_Client_Installed;
               break;
         }

         bool headingAdded = false;
         foreach (ClusterNode node in wizData.ClusterNodes)
         {
            Program.Logger.Debug(string.Format("Node {0} state = {1}, is agent installed {2}, is desired plug-in installed {3}",
                                               node.Name, node.State.ToString(), node.IsAgentInstalled.ToString(), node.IsDesiredPlugInInstalled.ToString()));

            // State is checked for every plug-in type; types not listed below are filtered by
            // state alone.
            bool listNode = node.State == ClusterNodeState.Up;
            switch (wizData.CurrentPlugInType)
            {
               case PlugIn.PlugInTypes.FailoverFileServer:
               case PlugIn.PlugInTypes.ProxyFileServer:
               case PlugIn.PlugInTypes.SAP:
               case PlugIn.PlugInTypes.Lotus:
               case PlugIn.PlugInTypes.Oracle:
                  listNode &= node.IsAgentInstalled;
                  break;
               case PlugIn.PlugInTypes.HyperV:
               case PlugIn.PlugInTypes.ExchangeDAG:
               case PlugIn.PlugInTypes.SQLAlwaysOn:
               case PlugIn.PlugInTypes.SQL:
               case PlugIn.PlugInTypes.SharePoint:
               case PlugIn.PlugInTypes.SharePointAlwaysOn:
                  listNode &= node.IsDesiredPlugInInstalled;
                  break;
            }

            if (listNode)
            {
               if (!headingAdded)
               {
                  // Added lazily so that no heading appears when no node qualifies.
                  summaryList.Add(new SummarizableEntry(heading + newLine, FontStyle.Bold));
                  headingAdded = true;
               }

               summaryList.Add(new SummarizableEntry(optionIndent + Properties.Resources.Node_Name_Is + node.Name + newLine));
            }
         }

         return summaryList;
      }

      /// <summary>
      /// Called on Commit. Hides Next so the user cannot move on while the operation runs, then
      /// starts a new BackgroundWorker with the wizard data as its argument. RunWorkerAsync returns
      /// at once, and the result arrives in backgroundWorker_RunWorkerCompleted.
      /// </summary>
      internal void DoWorkflow()
      {
         ButtonNext.Visible = false;

         // detach the previous worker's events before creating a new one
         if (backgroundWorker != null)
         {
            // Unhooking the old worker's handlers keeps it from holding on to this form before it
            // is replaced.
            backgroundWorker.DoWork -= new DoWorkEventHandler(backgroundWorker_DoWork);
            backgroundWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
         }

         backgroundWorker = new BackgroundWorker();
         backgroundWorker.WorkerSupportsCancellation = false;
         backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
         backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
         // The wizard data is passed as the worker argument, and DoWork casts it back from
         // e.Argument.
         backgroundWorker.RunWorkerAsync((ClusterConfigWizardData)WizardsData);
      }

      /// <summary>
      /// Filters the cluster's group services down to those with IsInstalled set. On an exception,
      /// including null cluster data or a null service list, the error is logged and the services
      /// gathered so far are returned; the result is never null.
      /// </summary>
      private List<ClusterGroupService> InstalledFileServices()
      {
         List<ClusterGroupService> installedServices = new List<ClusterGroupService>();
         ClusterConfigWizardData wizData = (ClusterConfigWizardData)WizardsData;
         ClusterConfigData clusterData = wizData.CurrentClusterData;

         try
         {
            foreach (ClusterGroupService service in clusterData.ClusterGroupServices)
            {
               Program.Logger.Debug(string.Format("Is service {0} installed = {1}", service.Name, service.IsInstalled.ToString()));

               if (service.IsInstalled)
               {
                  Program.Logger.Debug("Adding the following cluster service to our available list of services to attach to: name='" + service.Name +
                                       "', type='" + service.ClusterGroupType.ToString() + "', status='" + service.Status + "'");
                  installedServices.Add(service);
               }
            }
         }
         catch (Exception ex)
         {
            // The error names the local node, since the services are read through the local
            // cluster data.
            Program.Logger.Error(string.Format("Failed to get cluster group services on node '{0}' due to the following error:\n {1} ", wizData.LocalNodeName, ex.Message));
         }

         return installedServices;
      }
      #endregion

      #region Component Designer generated code

      internal bool AnyMissingSupportFiles
      {
         get
         {
            return anyMissingSupportFiles;
         }
      }

      internal static Version Version
      {
         get
         {
            return version;
         }

         set
         {
            version = value;
         }
      }

      public static string OsCulture
      {
         get
         {
            return osCulture;
         }

         set
         {
            osCulture = value;
         }
      }

      internal static OperatingSystem OS
      {
         get
         {
            return os;
         }

         set
         {
            // Setting OS also replaces the static Version with the new OS's version.
            os = value;

            // initialize the rest of the OS variables that we use
            version = os.Version;
         }
      }

      internal static OSVersionType OSVersion
      {
         get
         {
            // Written by GetOSVersion and read by the static IsWin*OrNewer checks.
            return osVersion;
         }
      }

      internal static string OSName
      {
         get
         {
            return osName;
         }
      }

      internal static string OSSpecficTermForGroup
      {
         get
         {
            return osSpecficTermForGroup;
         }
      }

      internal static ServerCoreOptions ServerCoreOption
      {
         get
         {
            return serverCoreOption;
         }

         set
         {
            // Every set logs the old and new value at debug level, so CheckForServerCore produces
            // one such line per assignment.
            Program.Logger.Debug("Changing ClusterConfigWizard.ServerCoreOption from '" + serverCoreOption.ToString() + "' to '" + value.ToString() + "'.");
            serverCoreOption = value;
         }
      }

      /// <summary>
      /// Shared status messages: the completed handler adds errors here, and Restart clears them.
      /// </summary>
      internal static StatusData StatusData
      {
         get
         {
            return statusData;
         }

         set
         {
            statusData = value;
         }
      }

      internal WorkflowBase WorkFlow
      {
         get
         {
            return workFlow;
         }

         set
         {
            workFlow = value;
         }
      }

      /// <summary>
      /// Static, so the times of the last operation are shared across instances; StartWorkflow sets
      /// both.
      /// </summary>
      internal static DateTime OperationStartTime
      {
         get
         {
            return ClusterConfigWizard.operationStartTime;
         }

         set
         {
            ClusterConfigWizard.operationStartTime = value;
         }
      }

      internal static DateTime OperationEndTime
      {
         get
         {
            return ClusterConfigWizard.operationEndTime;
         }

         set
         {
            ClusterConfigWizard.operationEndTime = value;
         }
      }

      private static OperatingSystem os;
      /// <summary>
      /// Unknown until GetOSVersion recognises the version; Load refuses to continue while it stays
      /// Unknown.
      /// </summary>
      private static OSVersionType osVersion = OSVersionType.Unknown;
      /// <summary>
      /// Stays "Unknown" until GetOSVersion runs; summaries and the intro log show this value.
      /// </summary>
      private static string osName = "Unknown";
      private static ServerCoreOptions serverCoreOption = ServerCoreOptions.Unknown;
      private static StatusData statusData = new StatusData();
      private static string osCulture = "en-US";
      internal static int avagentRegistrationTimeout = 60;
      internal static bool disableAutoStart = false;
      private static DateTime operationStartTime = DateTime.MinValue;
      private static DateTime operationEndTime = DateTime.MinValue;

      /// <summary>
      /// Replaced on every commit by DoWorkflow.
      /// </summary>
      private BackgroundWorker backgroundWorker = null;
      private ImageList icons = new ImageList();
      /// <summary>
      /// Set by StartWorkflow on the worker thread and exposed through WorkFlow.
      /// </summary>
      private WorkflowBase workFlow = null;
      private System.ComponentModel.IContainer components = null;

      /// <summary>
      /// Startup gate. The checks run in a fixed order: supported OS, administrator rights, install
      /// directory, cluster data, server information, initial cluster information, at least one
      /// installed plug-in, and the support DLL. The first failure shows a message where one
      /// applies and presses Cancel. Only when every check passes are the pages initialized and
      /// HasCompletedStartup set.
      /// </summary>
      private void ClusterConfigWizard_Load(object sender, EventArgs e)
      {
         LogIntroInfo();

         if (OSVersion == OSVersionType.Unknown)
         {
            System.Windows.Forms.MessageBox.Show((("The "
                                                   + string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName))
                                                   + " is unable to continue. It requires Windows Server 2003 SP2 or newer operating system."),
                               "Unsupported Operating System", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            PressButton(WizardButtons.Cancel);
         }
         else if (!isUserAdmin)
         {
            // Checked before gotGarladexInfo, because without admin rights the constructor skipped
            // the client lookup and the flag is false for that reason.
            System.Windows.Forms.MessageBox.Show((("The "
                                                   + string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName))
                                                   + " is unable to continue. It is required that the user have administrator privileges."),
                               "Insufficient Privileges", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            PressButton(WizardButtons.Cancel);
         }
         else if (!gotGarladexInfo)
         {
            System.Windows.Forms.MessageBox.Show((("The "
                                                   + string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName))
                                                   + " is unable to continue. We were unable to determine the location of the installed Garladex client."),
                               "Initialization Failure", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            PressButton(WizardButtons.Cancel);
         }
         else
         {
            // at this point we know we'll succeed, so set the cursor
            Cursor.Current = Cursors.WaitCursor;

            // The wait cursor is set just above, before the slow lookups, and every exit path
            // below puts back the default cursor.
            ClusterConfigWizardData wizData = (ClusterConfigWizardData)WizardsData;
            if (wizData.CurrentClusterData == null)
            {
               System.Windows.Forms.MessageBox.Show((("The "
                                                      + string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName))
                                                      + " is unable to continue. We were unable to retrieve any valid cluster information."),
                                  "Initialization Failure", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
               PressButton(WizardButtons.Cancel);
               Cursor.Current = Cursors.Default;
            }
            else if (!(wizData.RetrieveGarladexServerInformation()))
            {
               // This and the next lookup report their own failures; this handler only cancels.
               PressButton(WizardButtons.Cancel);
               Cursor.Current = Cursors.Default;
            }
            else if (!(wizData.RetrieveInitialClusterInformation()))
            {
               PressButton(WizardButtons.Cancel);
               Cursor.Current = Cursors.Default;
            }
            // initialize the list of plug-in information
            else
            {
               // InitPlugInList fills PlugInList, which the loop below reads.
               wizData.InitPlugInList();

               // ensure any plug-in is installed
               int plugInsInstalled = 0;
               foreach (PlugIn plugIn in wizData.PlugInList)
               {
                  if (plugIn.IsInstalled)
                  {
                     plugInsInstalled++;
                  }
               }

               // At least one plug-in must report IsInstalled; otherwise the wizard stops with an
               // error box.
               if (plugInsInstalled == 0)
               {
                  string msgErrorText = string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName)
                              + " is unable to continue. No Garladex Plug-ins are installed on this node.";
                  MessageBox.Show(msgErrorText, string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName),
                                               MessageBoxButtons.OK, MessageBoxIcon.Error);

                  PressButton(WizardButtons.Cancel);
                  Cursor.Current = Cursors.Default;
               }
               else if (!DoAllRequiredFilesToolsExist())
               {
                  // A No answer to the missing-DLL prompt ends here.
                  PressButton(WizardButtons.Cancel);
                  Cursor.Current = Cursors.Default;
               }
               else
               {
                  // init the PageManager to its initial state
                  Cursor.Current = Cursors.Default;
                  // Pages are initialized only after every check has passed, and
                  // HasCompletedStartup is set only on this path.
                  PageManagerInstance.InitializePages();
                  HasCompletedStartup = true;
               }
            }
         }
      }

      /// <summary>
      /// The designer container is disposed only on explicit disposal; the base class then does its
      /// own cleanup.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Positions the base class's page panel and buttons for a 601 by 455 client area, sets the
      /// icon and the title from resources, and hooks Load. Layout is suspended while these changes
      /// are made.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClusterConfigWizard));
         ButtonPanel.SuspendLayout();
         this.SuspendLayout();
         // 
         // PagePanel
         // 
         this.PagePanel.Location = new System.Drawing.Point(145, 0);
         this.PagePanel.Size = new System.Drawing.Size(456, 350);
         this.PagePanel.TabIndex = 0;
         // 
         // ButtonCancel
         // 
         this.ButtonCancel.Location = new System.Drawing.Point(518, 70);
         // 
         // ButtonFinish
         // 
         this.ButtonFinish.Location = new System.Drawing.Point(452, 70);
         // 
         // ButtonBack
         // 
         this.ButtonBack.Location = new System.Drawing.Point(319, 70);
         // 
         // ButtonNext
         // 
         this.ButtonNext.Location = new System.Drawing.Point(387, 70);
         // 
         // ButtonCommit
         // 
         this.ButtonCommit.Location = new System.Drawing.Point(513, 70);
         // 
         // ButtonRestart
         // 
         this.ButtonRestart.Location = new System.Drawing.Point(248, 70);
         // 
         // ClusterConfigWizard
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.ClientSize = new System.Drawing.Size(601, 455);
         this.Icon = (System.Drawing.Icon)(resources.GetObject("$this.Icon"));
         this.Name = "ClusterConfigWizard";
         this.ShowIcon = true;
         this.Text = string.Format(RENRILIO.FENDABEX.ClusterConfig.GUI.Properties.Resources.Wizard_Title, ApplicationConfig.AppShortName);
         this.Load += new System.EventHandler(this.ClusterConfigWizard_Load);
         this.ButtonPanel.ResumeLayout(false);
         this.ResumeLayout(false);

      }
      #endregion

      #region Event Handlers
      /// <summary>
      /// Any Next press clears the static first-pass flag, and nothing in this form sets it back.
      /// </summary>
      private void ClusterConfigWizard_WizardNext(object sender, WizardEventArgs wizEventArgs)
      {
         ClusterConfigWizardData.IsFirstTimeThrough = false;
      }

      private void ClusterConfigWizard_WizardBack(object sender, WizardEventArgs wizEventArgs)
      {
      }

      /// <summary>
      /// The operation itself runs on a worker so the form keeps responding during it.
      /// </summary>
      private void ClusterConfigWizard_WizardCommit(object sender, WizardEventArgs wizEventArgs)
      {
         DoWorkflow();
      }

      /// <summary>
      /// Rerun: resets the buttons, clears the shared status, sets the plug-in back to Unknown and
      /// reloads provider, server and cluster data. Any failed step presses Cancel, and the cursor
      /// is restored on every path.
      /// </summary>
      private void ClusterConfigWizard_WizardRestart(object sender, WizardEventArgs wizEventArgs)
      {
         this.WizardButtons = WizardButtons.Next | WizardButtons.Cancel;

         Program.Logger.Info("------------------------------------");
         Program.Logger.Info("The Wizard will reinitialize as a result of the '" + ButtonRestart.Text + "' action");
         Program.Logger.Info("------------------------------------");

         // Cleared so messages from the previous run do not appear with the new one.
         StatusData.ClearStatus();

         Cursor.Current = Cursors.WaitCursor;
         ClusterConfigWizardData wizData = (ClusterConfigWizardData)this.WizardsData;
         // With the plug-in Unknown, FormatPageTitleText returns the welcome title.
         wizData.SetPlugInType(PlugIn.PlugInTypes.Unknown);

         // Same lookups as Load, but starting with InitDataProvider, since the data provider is
         // set up again here.
         if (!wizData.InitDataProvider())
         {
            PressButton(WizardButtons.Cancel);
            Cursor.Current = Cursors.Default;
         }
         else if (!wizData.RetrieveGarladexServerInformation())
         {
            PressButton(WizardButtons.Cancel);
            Cursor.Current = Cursors.Default;
         }
         else if (!wizData.RetrieveInitialClusterInformation())
         {
            PressButton(WizardButtons.Cancel);
            Cursor.Current = Cursors.Default;
         }
         else
         {
            Cursor.Current = Cursors.Default;
         }
      }

      /// <summary>
      /// Runs off the UI thread. The bool from StartWorkflow becomes e.Result, and an exception is
      /// not caught here, so it surfaces as e.Error.
      /// </summary>
      private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
      {
         BackgroundWorker worker = sender as BackgroundWorker;
         ClusterConfigWizardData dataHere = (ClusterConfigWizardData)e.Argument;

         e.Result = StartWorkflow(worker, dataHere);
      }

      /// <summary>
      /// Runs on the UI thread when the worker was started from it. Errors and cancellation are
      /// recorded in StatusData and the log, then a Next press is replayed so the wizard advances
      /// one page.
      /// </summary>
      private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
      {
         // handle any errors
         if (e.Error != null)
         {
            // The message includes the stack trace, and it goes both into the status list and into
            // the log.
            string errorMsg = "The configuration operation failed due to the following: " + e.Error.Message +
                              "\nStack Trace = " + e.Error.StackTrace;

            StatusData.StatusList.Add(errorMsg);

            Program.Logger.Error(errorMsg);
         }
         else if (e.Cancelled)
         {
            string errorMsg = "The workflow operation was cancelled.";
            StatusData.StatusList.Add(errorMsg);
            Program.Logger.Warn(errorMsg);
         }

         // perform next button event logic (semi-emulated)
         WizardEventArgs wizEventArgs = PreChangePage(WizardButtons.Next);

         // PreChangePage builds the arguments that OnWizardNext and PostChangePage use, so the
         // three calls must run in this order.
         OnWizardNext(wizEventArgs);

         PostChangePage(wizEventArgs);
      }

      #endregion
   }
}

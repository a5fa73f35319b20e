/*
 * Describes one cluster plug-in and holds the client settings that the cluster configuration
 * wizard fetches for it. The constructor stores the plug-in type, then Init fills in display
 * names, product and client names, cluster wording, and comma-delimited lists of executables, pin
 * files and command files. Some pin lists are widened when the wizard data reports a related
 * plug-in as installed. RetrieveClientSettings maps the type to one of five settings fields, asks
 * ClusterConfigData for that kind of settings, keeps the result in the field and stamps the
 * cluster directories on it, and GetClientSettings reads back the same field. Clear drops every
 * held settings object and marks the instance so the next retrieval fetches again instead of
 * reusing a cached result.
 */
using System;
using System.Management.Automation;
using System.ServiceProcess;
using System.Management;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

using RENRILIO.FENDABEX.Common;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// A plug-in is identified by its PlugInTypes value, and everything else on it is derived in
    /// Init or fetched later. Both switches send a type to exactly one of the five settings fields,
    /// so the other fields stay null unless set through their setters.
    /// </summary>
    class PlugIn
    {
        #region Enum

        /// <summary>
        /// The explicit values keep each member's number fixed if members are reordered. Unknown is
        /// -1, outside the 0 to 10 range used by real plug-ins, and Init treats it like an
        /// unmatched value except for the pin and command lists.
        /// </summary>
        internal enum PlugInTypes
        {
            Unknown = -1,
            FailoverFileServer = 0,
            ProxyFileServer = 1,
            HyperV = 2,
            ExchangeDAG = 3,
            SQLAlwaysOn = 4,
            SQL = 5,
            SAP = 6,
            SharePoint = 7,
            Lotus = 8,
            Oracle = 9,
            SharePointAlwaysOn = 10,
        };
        #endregion

        #region Constants

        /// <summary>
        /// Relative registry path of the Windows list of installed programs; each program's subkey
        /// under it carries the DisplayName value named by the next constant.
        /// </summary>
        internal const string UninstallKey      = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
        internal const string DisplayNameValue  = "DisplayName";

        internal const string BackupPlugInName  = "Torritix Garladex Backup Plug-in";
        /// <summary>
        /// These short names become ShortNameUI and are also formatted into OfficialName through
        /// the Wizard_Description resource; a few double as the registry short name.
        /// </summary>
        internal const string FSPluginName      = "Windows Cluster";
        internal const string ProxyFSPluginName = "Windows Proxy Cluster";
        internal const string HypervName        = "Hyper-V VSS";
        internal const string ExchangeDAGName   = "Exchange DAG";
        internal const string SAPName           = "SAP with Oracle";
        internal const string SQLName           = "SQL";
        internal const string SQLAlwaysOnName   = "SQL AlwaysOn";
        internal const string SharePointName    = "SharePoint";
        internal const string SharePointAlwaysOnName = "SharePoint AlwaysOn";
        internal const string LotusName         = "Lotus Domino";
        internal const string OracleName        = "Oracle";

        /// <summary>
        /// Pin file used by the FailoverFileServer plug-in; every other type names its own pin
        /// files in Init.
        /// </summary>
        internal const string BaseClientPinFile = "windows.pin";

        #endregion

        #region Global Variables

        private string officialName = string.Empty;
        private string shortNameUI = string.Empty;   //Name displayed in the ui
        /// <summary>
        /// Can differ from shortNameUI: FailoverFileServer shows "Windows Cluster" but stores
        /// "Windows File System" here, and each AlwaysOn variant reuses the registry name of its
        /// non-AlwaysOn counterpart.
        /// </summary>
        private string shortNameRegistry = string.Empty;
        private string productName = string.Empty;
        private string pinFile = string.Empty;
        private string cmdFile = string.Empty;
        /// <summary>
        /// Like pinFile and cmdFile this can hold several entries, for example
        /// "avsap.exe,backint.exe" for SAP.
        /// </summary>
        private string exeName = string.Empty;
        private string clientName = string.Empty;

        private PlugInTypes plugInType = PlugInTypes.Unknown;

        private bool isInstalled = false;
        private string clusterTerminology = string.Empty;
        /// <summary>
        /// Set by Clear and reset only by a successful RetrieveClientSettings, so a failed
        /// retrieval after Clear leaves it true and the next call tries again.
        /// </summary>
        private bool isCleared = false;

        /// <summary>
        /// Only the field for the plug-in's type group is filled: virtual for ProxyFileServer,
        /// HyperV and ExchangeDAG; failover for FailoverFileServer, SAP, Lotus and Oracle; AlwaysOn
        /// for SQLAlwaysOn and SharePointAlwaysOn; the SQL and SharePoint fields for those single
        /// types.
        /// </summary>
        private FederatedClientSettings virtualClientSettings = null;
        private FailoverClientSettings failoverClientSettings = null;
        private AlwaysonClientSettings alwaysonClientSettings = null;
        private SharepointClientSettings sharepointClientSetting = null;
        private SqlClientSettings sqlClientSettings = null;

        #endregion

        #region Constructor


        /// <summary>
        /// Stops code outside the class from building a plug-in without a type, which would skip
        /// Init and leave every name empty.
        /// </summary>
        private PlugIn()
        {
        }

        /// <summary>
        /// wizData is read only for SharePoint, SharePointAlwaysOn and SAP, where it decides
        /// whether to widen the pin list; passing null for those types throws a
        /// NullReferenceException inside Init.
        /// </summary>
        internal PlugIn(PlugInTypes plugInType, ClusterConfigWizardData wizData)
        {
            // Must come before Init, which switches on PlugInType.
            this.plugInType = plugInType;

            Init(wizData);
        }

        #endregion

        #region Properties

        internal string OfficialName
        {
            get { return officialName; }
            set { officialName = value; }
        }

        internal string ShortNameUI
        {
            get { return shortNameUI; }
            set { shortNameUI = value; }
        }

        internal string ShortNameRegistry
        {
            get { return shortNameRegistry; }
            set { shortNameRegistry = value; }
        }

        internal string ProductName
        {
            get { return productName; }
            set { productName = value; }
        }

        //Comma delimited
        internal string PinFile
        {
            // Example: when the SQL plug-in is present, a SharePoint plug-in returns
            // "avmossvss.pin,sql.pin", which splits into two entries.
            get { return pinFile; }
            set { pinFile = value; }
        }

        //Comma delimited
        internal string CmdFile
        {
            get { return cmdFile; }
            set { cmdFile = value; }
        }

        //Comma delimited
        internal string ExeName
        {
            get { return exeName; }
            set { exeName = value; }
        }

        internal string ClientName
        {
            get { return clientName; }
            set { clientName = value; }
        }

        internal PlugInTypes PlugInType
        {
            get { return plugInType; }
            set { plugInType = value; }
        }

        internal bool IsInstalled
        {
            get { return isInstalled; }
            set { isInstalled = value; }
        }

        internal string ClusterTerminology
        {
            get { return clusterTerminology; }
            set { clusterTerminology = value; }
        }

        public SqlClientSettings SqlClientSettings
        {
            set { sqlClientSettings = value; }
            get { return sqlClientSettings; }
        }

        internal AlwaysonClientSettings AlwaysonClientSettings
        {
            set { alwaysonClientSettings = value; }
            get { return alwaysonClientSettings; }
        }

        internal SharepointClientSettings SharepointClientSettings
        {
            set { sharepointClientSetting = value; }
            get { return sharepointClientSetting; }
        }

        internal FederatedClientSettings VirtualClientSettings
        {
            set { virtualClientSettings = value; }
            get { return virtualClientSettings; }
        }

        internal FailoverClientSettings FailoverClientSettings
        {
            set { failoverClientSettings = value; }
            get { return failoverClientSettings; }
        }

        #endregion

        /// <summary>
        /// Returns true at once when settings for this type are already held and Clear has not run
        /// since. Otherwise it fetches them through the Get method for the type's group, which
        /// shows an error box on failure. Afterwards, if a settings object exists, its var and sys
        /// directories come from clusterConfigData unless those count as uninitialized.
        /// </summary>
        internal bool RetrieveClientSettings(ClusterConfigData clusterConfigData, string defaultGarladexClusterVarDir)
        {
            bool success = false;

            ClientSettingsBase clientSettings = GetClientSettings();

            // After Clear every field is null, so the isCleared test matters only when a settings
            // object was assigned through a property after Clear; in that case it forces a fresh
            // fetch.
            if (null != clientSettings && false == isCleared)
            {
                //We already have our client settings, all done here.
                return true;
            }

            // These groupings must match GetClientSettings. If a type were fetched into one field
            // but read from another, the cached check above would never succeed and the
            // directories below would never be set.
            switch (PlugInType)
            {
                case PlugInTypes.FailoverFileServer:
                case PlugInTypes.SAP:
                case PlugInTypes.Lotus:
                case PlugInTypes.Oracle:
                    success = GetFailoverClientSettings(clusterConfigData);
                    break;

                case PlugInTypes.ProxyFileServer:
                case PlugInTypes.HyperV:
                case PlugInTypes.ExchangeDAG:
                    success = GetVirtualClientSettings(clusterConfigData);
                    break;

                case PlugInTypes.SQL:
                    success = GetSqlClientSettings(clusterConfigData);
                    break;
                case PlugInTypes.SQLAlwaysOn:
                case PlugInTypes.SharePointAlwaysOn:
                    success = GetAlwaysonClientSettings(clusterConfigData);
                    break;

                case PlugInTypes.SharePoint:
                    success = GetSharepointClientSettings(clusterConfigData);
                    break;

                // Unknown or unmatched types fetch nothing and fail without showing any message.
                default:
                    success = false;
                    break;
            }

            // Read again after the switch because the Get methods replace the field, and a failed
            // fetch stores null there. The directories are therefore set only on a fetched or
            // previously held object.
            ClientSettingsBase baseClientSetting = GetClientSettings();
            if (null != baseClientSetting)
            {
                // Example: if clusterConfigData.GarladexClusterVarDir is uninitialized, the
                // defaultGarladexClusterVarDir argument is stored; an initialized value in
                // clusterConfigData always takes precedence.
                baseClientSetting.GarladexClusterVarDir = ClusterConfigWizardData.IsStringUninitialized(clusterConfigData.GarladexClusterVarDir) ? defaultGarladexClusterVarDir : clusterConfigData.GarladexClusterVarDir;
                // Falls back to the same defaultGarladexClusterVarDir argument as the var
                // directory, since the method has no separate sys default parameter.
                baseClientSetting.GarladexClusterSysDir = ClusterConfigWizardData.IsStringUninitialized(clusterConfigData.GarladexClusterSysDir) ? defaultGarladexClusterVarDir : clusterConfigData.GarladexClusterSysDir;
            }

            // On failure isCleared is left unchanged, so a later call retries the fetch.
            if (success)
            {
                //We did retrieve settings
                isCleared = false;
            }

            return success;
        }

        /// <summary>
        /// Read-only counterpart of the switch in RetrieveClientSettings: returns the one settings
        /// field for this type's group, or null for Unknown and any unlisted value. It also returns
        /// null before the first successful retrieval and after Clear.
        /// </summary>
        internal ClientSettingsBase GetClientSettings()
        {
            ClientSettingsBase clientSettings = null;

            switch (PlugInType)
            {
                case PlugInTypes.FailoverFileServer:
                case PlugInTypes.SAP:
                case PlugInTypes.Lotus:
                case PlugInTypes.Oracle:
                    clientSettings = this.FailoverClientSettings;
                    break;

                case PlugInTypes.ProxyFileServer:
                case PlugInTypes.HyperV:
                case PlugInTypes.ExchangeDAG:
                    clientSettings = VirtualClientSettings;
                    break;

                case PlugInTypes.SQL:
                    clientSettings = SqlClientSettings;
                    break;
                case PlugInTypes.SQLAlwaysOn:
                case PlugInTypes.SharePointAlwaysOn:
                    clientSettings = this.AlwaysonClientSettings;
                    break;
                case PlugInTypes.SharePoint:
                    clientSettings = SharepointClientSettings;
                    break;
            }

            return clientSettings;
        }

        /// <summary>
        /// Fills the descriptive fields from constants and resources for the type set by the
        /// constructor and never touches the settings fields. For each known type, OfficialName is
        /// the Wizard_Description resource formatted with the application short name and the type's
        /// short name.
        /// </summary>
        private void Init(ClusterConfigWizardData wizData)
        {
            switch (PlugInType)
            {
                // Unknown marks its names as not available but leaves PinFile and CmdFile empty.
                // The default branch below sets those two to the not-available string instead, so
                // list readers see no entries here and one entry there.
                case PlugInTypes.Unknown:
                    OfficialName = ClusterConstants.NotAvailableStringConst;
                    ShortNameUI = ClusterConstants.NotAvailableStringConst;
                    ShortNameRegistry = ClusterConstants.NotAvailableStringConst;
                    ProductName = ClusterConstants.NotAvailableStringConst;
                    ClientName = ClusterConstants.NotAvailableStringConst;
                    ClusterTerminology = ClusterConstants.NotAvailableStringConst;
                    ExeName = ClusterConstants.NotAvailableStringConst;
                    PinFile = string.Empty;
                    CmdFile = string.Empty;
                    break;

                case PlugInTypes.FailoverFileServer:
                    OfficialName = string.Format(Properties.Resources.Wizard_Description, ApplicationConfig.AppShortName, FSPluginName);
                    ShortNameUI = FSPluginName;
                    ShortNameRegistry = "Windows File System";
                    ProductName = string.Format(Properties.Resources.Failover_FileSystem_Product_Name, ApplicationConfig.AppShortName);
                    ClientName = Properties.Resources.Failover_FileSystem_Client_Name;
                    // ToLower without arguments uses the current culture, so the lower-cased
                    // cluster wording follows the machine's locale.
                    ClusterTerminology = Properties.Resources.Cluster.ToLower();
                    ExeName = "avagent.exe";
                    PinFile = BaseClientPinFile;
                    CmdFile = "avagent.cmd";
                    break;

                case PlugInTypes.ProxyFileServer:
                    OfficialName = string.Format(Properties.Resources.Wizard_Description, ApplicationConfig.AppShortName, ProxyFSPluginName);
                    ShortNameUI = ProxyFSPluginName;
                    ShortNameRegistry = "Windows Cluster File System";
                    ProductName = string.Format(Properties.Resources.Proxy_File_Server_Product_Name, ApplicationConfig.AppShortName);
                    ClientName = Properties.Resources.Proxy_File_Server_Client_Name;
                    ClusterTerminology = Properties.Resources.Cluster_Proxy_Terminology;
                    ExeName = "avwinclusterfs.exe";
                    PinFile = "winclusterfs.pin";
                    CmdFile = "avwinclusterfs.cmd";
                    break;

                case PlugInTypes.ExchangeDAG:
                    OfficialName = string.Format(Properties.Resources.Wizard_Description, ApplicationConfig.AppShortName, ExchangeDAGName);
                    ShortNameUI = ExchangeDAGName;
                    ShortNameRegistry = "Exchange";
                    ProductName = string.Format(Properties.Resources.ExchangeDAG_Product_Name, ApplicationConfig.AppShortName);
                    ClientName = Properties.Resources.ExchangeDAG_Client_Name;
                    ClusterTerminology = Properties.Resources.Cluster_DAG_Terminology;
                    ExeName = "avexvss.exe";
                    PinFile = "avexvss.pin";
                    CmdFile = "avexvss.cmd";
                    break;

                case PlugInTypes.HyperV:
                    OfficialName = string.Format(Properties.Resources.Wizard_Description, ApplicationConfig.AppShortName, HypervName);
                    ShortNameUI = HypervName;
                    ShortNameRegistry = "Hyper-V";
                    ProductName = string.Format(Properties.Resources.HyperV_Product_Name, ApplicationConfig.AppShortName);
                    ClientName = Properties.Resources.HyperV_Client_Name;
                    // When ClusterConfigWizard.IsWin2012OrNewer returns true, Hyper-V uses the
                    // proxy wording shared with ProxyFileServer; otherwise it uses the lower-cased
                    // cluster wording.
                    ClusterTerminology = ClusterConfigWizard.IsWin2012OrNewer() ? Properties.Resources.Cluster_Proxy_Terminology : Properties.Resources.Cluster.ToLower();
                    ExeName = "avhypervvss.exe";
                    PinFile = "hypervvss.pin";
                    CmdFile = "avhypervvss.cmd";
                    break;

                case PlugInTypes.SQL:
                    OfficialName = string.Format(Properties.Resources.Wizard_Description, ApplicationConfig.AppShortName, SQLName);
                    ShortNameUI = SQLName;
                    ShortNameRegistry = SQLName;
                    ProductName = string.Format(Properties.Resources.SQL_Product_Name, ApplicationConfig.AppShortName);
                    ClientName = Properties.Resources.SQL_Client_Name;
                    ClusterTerminology = Properties.Resources.Cluster.ToLower();
                    ExeName = "avsql.exe";
                    PinFile = "sql.pin";
                    CmdFile = "avsql.cmd";
                    break;

                case PlugInTypes.SQLAlwaysOn:
                    OfficialName = string.Format(Properties.Resources.Wizard_Description, ApplicationConfig.AppShortName, SQLAlwaysOnName);
                    ShortNameUI = SQLAlwaysOnName;
                    // SQLAlwaysOn differs from SQL only in its UI, official, product and client
                    // names; its registry name, executable, pin and command files are identical.
                    ShortNameRegistry = SQLName;
                    ProductName = string.Format(Properties.Resources.SQLAlwaysOn_Product_Name, ApplicationConfig.AppShortName);
                    ClientName = Properties.Resources.SQLAlwaysOn_Client_Name;
                    ClusterTerminology = Properties.Resources.Cluster.ToLower();
                    ExeName = "avsql.exe";
                    PinFile = "sql.pin";
                    CmdFile = "avsql.cmd";
                    break;

                case PlugInTypes.SharePoint:
                    OfficialName = string.Format(Properties.Resources.Wizard_Description, ApplicationConfig.AppShortName, SharePointName);
                    ShortNameUI = SharePointName;
                    ShortNameRegistry = SharePointName;
                    ProductName = string.Format(Properties.Resources.SharePoint_Product_Name, ApplicationConfig.AppShortName);
                    ClientName = Properties.Resources.SharePoint_Client_Name;
                    ClusterTerminology = Properties.Resources.Cluster.ToLower();
                    ExeName = "avmossvss.exe";
                    PinFile = "avmossvss.pin";
                    // When the SQL plug-in is also installed, both pin files are listed and the
                    // list holds two entries. The check is made once, in Init, so the list is
                    // fixed unless PinFile is set later.
                    if (wizData.IsSpecificPlugInInstalled(PlugInTypes.SQL))
                    {
                        PinFile = "avmossvss.pin,sql.pin";
                        Program.Logger.Info("Both SharePoint and SQL plug-ins are installed, combining the two pin files for our avagent service: '" + PinFile + "'");
                    }
                    CmdFile = "avmossvss.cmd";
                    break;

                case PlugInTypes.SharePointAlwaysOn:
                    OfficialName = string.Format(Properties.Resources.Wizard_Description, ApplicationConfig.AppShortName, SharePointAlwaysOnName);
                    ShortNameUI = SharePointAlwaysOnName;
                    ShortNameRegistry = SharePointName;
                    ProductName = string.Format(Properties.Resources.SharePoint_Alwayson_Product_Name, ApplicationConfig.AppShortName);
                    ClientName = Properties.Resources.SharePoint_Alwayson_Client_Name;
                    ClusterTerminology = Properties.Resources.Cluster.ToLower();
                    ExeName = "avmossvss.exe";
                    PinFile = "avmossvss.pin";
                    // Same SQL check as the SharePoint case; both SharePoint variants share their
                    // executable, pin and command files.
                    if (wizData.IsSpecificPlugInInstalled(PlugInTypes.SQL))
                    {
                        PinFile = "avmossvss.pin,sql.pin";
                        Program.Logger.Info("Both SharePoint and SQL plug-ins are installed, combining the two pin files for our avagent service: '" + PinFile + "'");
                    }
                    CmdFile = "avmossvss.cmd";
                    break;

                case PlugInTypes.Lotus:
                    OfficialName = String.Format(Properties.Resources.Wizard_Description, ApplicationConfig.AppShortName, LotusName);
                    ShortNameUI = LotusName;
                    ShortNameRegistry = "Lotus";
                    ProductName = String.Format(Properties.Resources.Lotus_Product_Name, ApplicationConfig.AppShortName);
                    ClientName = Properties.Resources.Lotus_Client_Name;
                    ClusterTerminology = Properties.Resources.Cluster.ToLower();
                    ExeName = "avlotus.exe";
                    PinFile = "avlotus.pin";
                    CmdFile = "avlotus.cmd";
                    break;

                case PlugInTypes.Oracle:
                    OfficialName = String.Format(Properties.Resources.Wizard_Description, ApplicationConfig.AppShortName, OracleName);
                    ShortNameUI = OracleName;
                    ShortNameRegistry = OracleName;
                    ProductName = String.Format(Properties.Resources.Oracle_Product_Name, ApplicationConfig.AppShortName);
                    ClientName = Properties.Resources.Oracle_Client_Name;
                    ClusterTerminology = Properties.Resources.Cluster.ToLower();
                    ExeName = "avoracle.exe";
                    PinFile = "oracle.pin";
                    CmdFile = "avoracle.cmd";
                    break;

                case PlugInTypes.SAP:
                    OfficialName = String.Format(Properties.Resources.Wizard_Description, ApplicationConfig.AppShortName, SAPName);
                    ShortNameUI = SAPName;
                    ShortNameRegistry = SAPName;
                    // Unlike the other types, the SAP product name is taken from the resource as
                    // is, without the application short name formatted in.
                    ProductName = Properties.Resources.SAP_Product_Name;
                    ClientName = Properties.Resources.SAP_Client_Name;
                    ClusterTerminology = Properties.Resources.Cluster.ToLower();
                    // Two executables and two command files; the second command file is a relative
                    // path inside a subfolder.
                    ExeName = "avsap.exe,backint.exe";
                    PinFile = "sap.pin";
                    // With the Oracle plug-in also installed, the SAP pin list gains oracle.pin,
                    // in the same way SharePoint gains sql.pin.
                    if (wizData.IsSpecificPlugInInstalled(PlugInTypes.Oracle))
                    {
                        PinFile = "sap.pin,oracle.pin";
                        Program.Logger.Info("Both SAP and Oracle plug-ins are installed, combining the two pin files for our avagent service: '" + PinFile + "'");
                    }
                    CmdFile = "avsap.cmd,clientlogs\\backint.cmd";
                    break;

                // Reached only for a value outside the declared members, such as an integer 11
                // cast to PlugInTypes.
                default:
                    OfficialName = ClusterConstants.NotAvailableStringConst;
                    ShortNameUI = ClusterConstants.NotAvailableStringConst;
                    ShortNameRegistry = ClusterConstants.NotAvailableStringConst;
                    ProductName = ClusterConstants.NotAvailableStringConst;
                    ClientName = ClusterConstants.NotAvailableStringConst;
                    ClusterTerminology = ClusterConstants.NotAvailableStringConst;
                    ExeName = ClusterConstants.NotAvailableStringConst;
                    PinFile = ClusterConstants.NotAvailableStringConst;
                    CmdFile = ClusterConstants.NotAvailableStringConst;
                    break;
            }
        }

        #region Gets

        /// <summary>
        /// Used for ProxyFileServer, HyperV and ExchangeDAG. It passes the type and the PinFile
        /// list so ClusterConfigData can build the settings, and treats a null result as failure.
        /// On failure it shows a modal error box and the field stays null.
        /// </summary>
        protected bool GetVirtualClientSettings(ClusterConfigData clusterConfigData)
        {
            bool success = false;
            string errorMessage = String.Empty;

            // The assignment goes through the property and replaces any earlier object without
            // calling Clear on it.
            VirtualClientSettings = clusterConfigData.GetVirtualClientSettings(PlugInType, PinFile, ref errorMessage);

            success = (null == VirtualClientSettings) ? false : true;

            if (false == success)
            {
                // The errorMessage that ClusterConfigData fills by reference is appended after a
                // newline, so an empty message leaves only the generic sentence.
                string errorGetClientMessage = string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName) +
                                               " is unable to get cluster client settings and cannot continue.\n" +
                                               errorMessage;

                // Blocks until the user presses OK; the caller receives false only after that.
                MessageBox.Show(errorGetClientMessage,
                                string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }

            return success;
        }

        /// <summary>
        /// Unlike the other Get methods, it passes this whole plug-in so ClusterConfigData can read
        /// its names and file lists. It serves FailoverFileServer, SAP, Lotus and Oracle.
        /// </summary>
        protected bool GetFailoverClientSettings(ClusterConfigData clusterConfigData)
        {
            bool success = false;
            string errorMessage = String.Empty;

            this.FailoverClientSettings = clusterConfigData.GetFailoverClientSettings(this, ref errorMessage);

            success = (null == this.FailoverClientSettings) ? false : true;

            if (false == success)
            {
                string errorGetClientMessage = string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName) +
                                               " is unable to get failover client settings and cannot continue.\n" +
                                               errorMessage;

                MessageBox.Show(errorGetClientMessage,
                                string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }

            return success;
        }

        /// <summary>
        /// Passes no plug-in data, only the error message by reference; used for the SQL type
        /// alone.
        /// </summary>
        protected bool GetSqlClientSettings(ClusterConfigData clusterConfigData)
        {
            bool success = false;
            string errorMessage = String.Empty;

            this.SqlClientSettings = clusterConfigData.GetSqlClientSettings(ref errorMessage);

            success = (null == this.SqlClientSettings) ? false : true;

            if (false == success)
            {
                string errorGetClientMessage = string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName) +
                                               " is unable to get SQL client settings and cannot continue.\n" +
                                               errorMessage;

                MessageBox.Show(errorGetClientMessage,
                                string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }

            return success;
        }

        /// <summary>
        /// Shared by SQLAlwaysOn and SharePointAlwaysOn, so the error text names SQL AlwaysOn for
        /// both types.
        /// </summary>
        protected bool GetAlwaysonClientSettings(ClusterConfigData clusterConfigData)
        {
            bool success = false;
            string errorMessage = String.Empty;

            this.AlwaysonClientSettings = clusterConfigData.GetAlwaysonClientSettings(ref errorMessage);

            success = (null == this.AlwaysonClientSettings) ? false : true;

            if (false == success)
            {
                string errorGetClientMessage = string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName) +
                                               " is unable to get SQL AlwaysOn client settings and cannot continue.\n" +
                                               errorMessage;

                MessageBox.Show(errorGetClientMessage,
                                string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }

            return success;
        }

        /// <summary>
        /// Used only for the SharePoint type, with the same null-means-failure rule and error box
        /// as the other Get methods.
        /// </summary>
        protected bool GetSharepointClientSettings(ClusterConfigData clusterConfigData)
        {
            bool success = false;
            string errorMessage = String.Empty;

            this.SharepointClientSettings = clusterConfigData.GetSharepointClientSettings(ref errorMessage);

            success = (null == this.SharepointClientSettings) ? false : true;

            if (false == success)
            {
                string errorGetClientMessage = string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName) +
                                               " is unable to get SharePoint client settings and cannot continue.\n" +
                                               errorMessage;

                MessageBox.Show(errorGetClientMessage,
                                string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }

            return success;
        }

        #endregion

        /// <summary>
        /// Calls Clear on each held settings object before dropping the reference, then sets
        /// isCleared so that RetrieveClientSettings fetches again. A second call finds every field
        /// null and only logs and sets the flag again.
        /// </summary>
        internal void Clear()
        {
            Program.Logger.Debug("Clearing plug_in holding data...");

            if (null != this.FailoverClientSettings)
            {
                this.FailoverClientSettings.Clear();
                this.FailoverClientSettings = null;
            }
            if (null != this.AlwaysonClientSettings)
            {
                this.AlwaysonClientSettings.Clear();
                this.AlwaysonClientSettings = null;
            }
            if (null != this.SharepointClientSettings)
            {
                this.SharepointClientSettings.Clear();
                this.SharepointClientSettings = null;
            }
            if (null != this.SqlClientSettings)
            {
                this.SqlClientSettings.Clear();
                this.SqlClientSettings = null;
            }
            if (null != VirtualClientSettings)
            {
                VirtualClientSettings.Clear();
                VirtualClientSettings = null;
            }

            // Set even when no settings were held, which keeps the next RetrieveClientSettings
            // from returning early.
            isCleared = true;
        }

    }
}

using System;
using System.Collections.Generic;
using System.Text;
using System.Management.Automation;
using System.Diagnostics;

using RENRILIO.FENDABEX.WMI.MSCluster;
using RENRILIO.FENDABEX.WMI;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.FileServer;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Outside this class an instance can only be built with a ClusterConfigWizardData, because the
    /// parameterless constructor is private. Every list field starts as an empty list rather than
    /// null, so the lazy getters below see a zero count and go to the provider on first read.
    /// </summary>
    internal class ClusterConfigData
    {
        #region Constants

        /// <summary>
        /// Registry path under HKEY_LOCAL_MACHINE that lists installed software.
        /// ArePluginsInstalled opens it on each cluster node through the remote registry and scans
        /// its subkeys.
        /// </summary>
        internal const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        /// <summary>
        /// Value name read from each uninstall subkey. Its text is matched by substring, not
        /// equality, against the base client and plug-in names.
        /// </summary>
        internal const string DisplayNameValue = @"DisplayName";

        #endregion Constants

        #region Variables

           //  wizardData
            private ClusterConfigWizardData wizardData = null;

            //  provides the WMI cluster data
            private ClusterDataProvider wmiClusterDataProvider = null;

            //  our cluster agent
            private MSClusterGroupAgent clusterAgent = null;

            /// <summary>
            /// Cache behind ClusterName. The getter calls GetClusterName again while
            /// ClusterConfigWizardData.IsStringUninitialized reports this value as uninitialized,
            /// and that method always takes the first entry of the provider's cluster list.
            /// </summary>
            private string clusterName = string.Empty;
            /// <summary>
            /// Status text of the first cluster in the provider's list. IsClusterValid compares it
            /// against ClusterConstants.Cluster_Status_OK.
            /// </summary>
            private string clusterStatus = string.Empty;
            private string clusterGroup = string.Empty;
            /// <summary>
            /// Whatever passes through the ClusterServiceName setter is stored trimmed, so leading
            /// and trailing spaces never reach IsVirtualClientValid.
            /// </summary>
            private string clusterServiceName = string.Empty;
            /// <summary>
            /// Only set from outside through ClusterAgentServiceResource. IsVirtualClientValid
            /// rejects the client data while it is uninitialized.
            /// </summary>
            private string clusterAgentServiceResource = string.Empty;
            /// <summary>
            /// These three act as caches. Their getters fill each one first from the cluster agent,
            /// then from the selected network or the cluster name, and later reads return the
            /// stored value without consulting the agent again.
            /// </summary>
            private string backupAgentName = string.Empty;
            private string backupAgentIP = string.Empty;
            private string backupAgentMask = string.Empty;
            /// <summary>
            /// Set by GetGarladexServerSettings and GetVirtualClientSettings to the formatted
            /// service-name prefix followed by ClusterName. The getter reports an empty value as
            /// ClusterConstants.NotAvailableStringConst.
            /// </summary>
            private string backupAgentServiceName = string.Empty;

            /// <summary>
            /// Refilled from FileServerBrowse when found empty on read. That retrieval assigns a
            /// new list object, so references handed out earlier keep pointing at the old list.
            /// </summary>
            private List<ClusterFileServer> clusterFileServers = new List<ClusterFileServer>();

            /// <summary>
            /// File servers picked by the user. The setter copies elements into this same list
            /// object rather than storing the caller's list.
            /// </summary>
            private List<ClusterFileServer> userSelectedClusterFileServers = new List<ClusterFileServer>();

            /// <summary>
            /// The test branches of GetAlwaysonClientSettings, GetSqlClientSettings and
            /// GetSharepointClientSettings assign a fresh list here. The AvailabilityGroups setter
            /// instead refills the existing list object.
            /// </summary>
            private List<AvailabilityGroup> availabilityGroups = new List<AvailabilityGroup>();

            /// <summary>
            /// Both lists are emptied by ClearClusterData and refilled from the provider on the
            /// next read of SqlGroups or SharepointGroups.
            /// </summary>
            private List<SqlGroup> sqlGroups = new List<SqlGroup>();
            private List<SharepointGroup> sharepointGroups = new List<SharepointGroup>();

            /// <summary>
            /// Every agent object the provider reports. This is kept separately from the single
            /// clusterAgent that the settings methods and properties read.
            /// </summary>
            private List<MSClusterGroupAgent> clusterAgents = new List<MSClusterGroupAgent>();
            /// <summary>
            /// RetrieveClusterNetworkList swaps in a new list object, while the ClusterNetworks
            /// setter edits this one in place. IPsInUse and the fallback in SelectedClusterNetwork
            /// read this field directly, so they never trigger a retrieval.
            /// </summary>
            private List<ClusterNetwork> clusterNetworks = new List<ClusterNetwork>();
            /// <summary>
            /// Names of cluster shared volumes. RetrieveClusterCSVMountList clears and refills this
            /// same list object.
            /// </summary>
            private List<String> clusterMountPoints = new List<string>();
            private bool isClusterEnvDirty = false;

            //  cluster network assigned to the agent (via the agent WMI objects)
            private List<ClusterNetwork> usersClusterNetworks = new List<ClusterNetwork>();

            /// <summary>
            /// Stays null until SelectedClusterNetwork is read or InitClusterData runs
            /// GetSelectedClusterNetwork. BackupAgentIP and BackupAgentMask fall back to its
            /// Address and AddressMask.
            /// </summary>
            private ClusterNetwork selectedClusterNetwork = null;
            /// <summary>
            /// Filled on read by RetrievePreferredVarDirectory. That method only produces a
            /// non-empty value for the Hyper-V plug-in type.
            /// </summary>
            private string selectedClusterMountPoint = string.Empty;

            /// <summary>
            /// RetrieveClusterGroupServices replaces this list object on success. The
            /// ClusterGroupServices setter and ClearClusterData instead modify the existing one.
            /// </summary>
            private List<ClusterGroupService> clusterGroupServiceList = new List<ClusterGroupService>();

            /// <summary>
            /// Set to the text "cluster '" + ClusterName + "'". For a cluster named CL1 this gives
            /// cluster 'CL1'.
            /// </summary>
            private string mostSpecificClusterServerShareName = string.Empty;
	
            //  garladex server fields
            private string garladexServerName = string.Empty;
            /// <summary>
            /// GarladexServerName and GarladexServerIP are both derived from the agent's single
            /// GarladexServerName value. The IP field is filled when that value parses as an IP
            /// address, and the name field is filled when it does not.
            /// </summary>
            private string garladexServerIP = string.Empty;
            #region Nested types
            /// <summary>
            /// Bit values returned by IPsInUse. IsClusterValid treats None as a cluster with no
            /// usable addresses.
            /// </summary>
            internal enum NetworkIPsInUse
            {
                None = 0x0,
                IPv4 = 0x1,
                IPv6 = 0x2,
                /// <summary>
                /// Equals IPv4 | IPv6 (0x1 | 0x2 = 0x3), so both single-family bits are set in this
                /// value.
                /// </summary>
                IPv4AndIPv6 = 0x3
            }
            #endregion Nested Types
        #endregion Variables

        #region Constructors

        /// <summary>
        /// Private, so external code cannot create an instance without wizard data.
        /// </summary>
        private ClusterConfigData() { }
        /// <summary>
        /// Stores the wizard data, creates the provider unless test data is in use, and only then
        /// applies defaults. SetUpDefaultValues reads list getters that may query the provider, so
        /// the provider must exist before it runs.
        /// </summary>
        internal ClusterConfigData(ClusterConfigWizardData wizData)
        {
            wizardData = wizData;

            // The testing data takes precedence over creating the wmi objects.
            if (false == ClusterConfigWizard.USE_TEST_DATA)
            {
                // Outside test mode, a provider that cannot be created is fatal. The message is
                // logged and thrown as a plain Exception, so this constructor never returns an
                // object without a provider in that mode.
                if (false == InitDataProvider())
                {
                    string msg = "Unable to create the required ClusterDataProvider object. " + string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName) + " is unable to continue.";
                    Program.Logger.Error(msg);
                    throw new Exception(msg);
                }
            }
            SetUpDefaultValues();
        }

        #endregion Constructors

        #region Wmi Data Helpers
        /// <summary>
        /// Returns true at once in test mode without creating anything. Otherwise it creates a new
        /// ClusterDataProvider, and on any exception it nulls the field, logs the cause and returns
        /// false. Calling it again makes another creation attempt.
        /// </summary>
        internal bool InitDataProvider()
        {
            bool retVal = false;

            // The testing data takes precedence over creating the wmi objects.
            if (ClusterConfigWizard.USE_TEST_DATA)
            {
                return true;
            }

            try
            {
                wmiClusterDataProvider = new ClusterDataProvider();
                retVal = true;
            }
            catch (Exception e)
            {
                wmiClusterDataProvider = null;
                retVal = false;
                string msg = "Unable to create the required ClusterDataProvider object. " + string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName) + " is unable to continue.";
                Program.Logger.Error(msg + " Due to the following error: " + e.Message);
            }

            return retVal;
        }

        /// <summary>
        /// Resets the displayed cluster values to ClusterConstants.NotAvailableStringConst and
        /// clears the backup IP and mask. In test mode it then overwrites them with fixed literal
        /// values and builds three sample networks.
        /// </summary>
        private void SetUpDefaultValues()
        {
            ClusterName = ClusterConstants.NotAvailableStringConst;
            ClusterGroup = ClusterConstants.NotAvailableStringConst;
            ClusterServiceName = ClusterConstants.NotAvailableStringConst;
            BackupAgentName = ClusterConstants.NotAvailableStringConst;
            BackupAgentIP = string.Empty;
            BackupAgentMask = string.Empty;
            // Both calls go through getters that, on an empty list, first ask the provider for
            // data. Clear then empties whatever came back, so both lists leave this method empty
            // outside test mode.
            ClusterNetworks.Clear();
            ClusterMountPoints.Clear();


            // Test mode fills every value directly, so InitClusterData's provider queries are
            // never needed for these fields.
            if (true == ClusterConfigWizard.USE_TEST_DATA)
            {
                ClusterName = "Sample Cluster";
                MostSpecificClusterServerShareName = "cluster '" + ClusterName + "'";
                ClusterGroup = "Sample Group Name";
                BackupAgentName = "Sample Cluster Client Name";
                BackupAgentIP = "10.5.220.245";
                BackupAgentMask = "255.255.255.0";

                ClusterNetworks.Clear();
                ClusterNetworks.Add(new ClusterNetwork("network 1", "1.11.11.0", "255.255.255.1", new List<string>(), new List<string>(), new List<string>() { "1111:a01:01" }, new List<string>() { "1" }, ClusterNetworkState.Up, ClusterNetworkRole.ClusterNetworkRoleInternalAndClient));
                ClusterNetworks.Add(new ClusterNetwork("network 2", "2.22.122.222", "255.255.255.2", new List<string>() { "2.2.2.2" }, new List<string>() { "2.2.2.22" }, new List<string>(), new List<string>(), ClusterNetworkState.Unavailable, ClusterNetworkRole.ClusterNetwrokRoleNone));
                ClusterNetworks.Add(new ClusterNetwork("network 3", "3.33.133.233", "255.255.255.3", new List<string>() { "3.3.3.3" }, new List<string>() { "3.3.3.33" }, new List<string>() { "3333:a01:03" }, new List<string>() { "3" }, ClusterNetworkState.Up, ClusterNetworkRole.ClusterNetwrokRoleInternalUse));
                // Setting SelectedClusterNetwork directly bypasses GetSelectedClusterNetwork's
                // role and agent rules. UsersClusterNetworks receives a copy of the three entries,
                // not the same list object.
                SelectedClusterNetwork = ClusterNetworks[0];
                UsersClusterNetworks = ClusterNetworks;
                ClusterMountPoints.Clear();
                ClusterMountPoints.Add("C:\\Public\\var");
                ClusterMountPoints.Add("");
                ClusterMountPoints.Add("");
                // Takes the first mount point. The two empty strings added above are never
                // selected here.
                SelectedClusterMountPoint = ClusterMountPoints[0];
            }
        }

        #endregion Wmi Data Helpers

        #region Functional Interface

        /// <summary>
        /// Loads the live cluster picture in a fixed order. The four provider queries run first
        /// because GetClusterName, GetClusterStatus and the network and node retrievals all read
        /// the lists those queries fill. Returns false, with errorMsg set, only when an exception
        /// escapes; a missing agent is merely logged.
        /// </summary>
        internal bool InitClusterData(ref string errorMsg)
        {
            bool success = false;
            errorMsg = string.Empty;

            try
            {
                if (false == ClusterConfigWizard.USE_TEST_DATA)
                {
                    // If the provider is invalid, the queries are skipped and the method still
                    // reports success. Later validation through IsClusterValid is what catches
                    // that case.
                    if (true == IsWmiDataProviderValid())
                    {
                        GetClusterListProperties();				//Cluster name
                        GetClusterNodeListProperties();			//Cluster nodes
                        GetClusterNetworkInterfaceProperties();	//NIC info
                        GetClusterNetworkProperties();
                        GetClusterName();
                        GetClusterStatus();
                        // Must follow GetClusterName. For a cluster named CL1 the result is
                        // cluster 'CL1'.
                        MostSpecificClusterServerShareName = "cluster '" + ClusterName + "'";               

                        // The network list must be loaded before GetSelectedClusterNetwork runs
                        // further down. The node list returned by RetrieveClusterNodeList is not
                        // stored by this call.
                        RetrieveClusterNetworkList();

                        // retrieve the nodes
                        RetrieveClusterNodeList();
                    }
                }

                // The local host name is recorded only on the first pass through the wizard and
                // never in test mode.
                if (ClusterConfigWizardData.IsFirstTimeThrough && (false == ClusterConfigWizard.USE_TEST_DATA))
                {
                    WizardData.LocalNodeName = System.Net.Dns.GetHostName();
                }

                // clusterAgent is only assigned by GetClusterGroupAgentProperties. This branch
                // therefore only runs after GetGarladexServerSettings or GetVirtualClientSettings
                // has loaded an agent.
                if( null != clusterAgent )
                {                    
                    if (DoesClusterAgentResourceExist())
                    {
                        // The agent's group name overrides the default. Without an agent,
                        // ClusterGroup later falls back to the formatted default that includes the
                        // cluster name.
                        ClusterGroup = clusterAgent.ClusterGroup;

                        //set up the initial cluster network
                        if (false == ClusterConfigWizard.USE_TEST_DATA)
                        {
                            GetSelectedClusterNetwork();
                        }
                    }
                    else
                    {
                        Program.Logger.Warn("Unable to set initial cluster group name and network because no Cluster Group Agents were detected. This is expected if the cluster has not yet been configured.");
                    }
                }
                else
                {
                    Program.Logger.Warn("Unable to set initial cluster group name and network because our Cluster Agent is invalid. This is expected if the cluster has not yet been configured.");
                }

                if (false == ClusterConfigWizard.USE_TEST_DATA)
                {
                    // Copies the current network entries into UsersClusterNetworks.
                    // ClusterNetworks may itself trigger a retrieval here if the list is still
                    // empty.
                    UsersClusterNetworks = ClusterNetworks;
                }

                success = true;
            }
            catch (Exception e)
            {
                // Any exception from the queries or retrievals ends up here. success stays false
                // and the caller gets the exception message inside errorMsg.
                errorMsg = string.Format("Unable to retrieve the cluster information due to the following error:  {0}", e.Message);
            }

            return success;
        }

        /// <summary>
        /// Reads the server name, ports and backup domain from the cluster agent found with the
        /// fixed pin file "windows.pin". When no agent or no agent resource exists, the returned
        /// object keeps its constructed values and only a warning is logged. null is returned only
        /// after an exception.
        /// </summary>
        internal GarladexServerSettings GetGarladexServerSettings(ref string errorMsg)
        {
            GarladexServerSettings garladexServerSettings = new GarladexServerSettings();
            errorMsg = string.Empty;

            try
            {
                //  Only retrieve these what would be installed when we're creating groups, or editing settings.
                if (false == ClusterConfigWizard.USE_TEST_DATA)
                {
                    if (true == IsWmiDataProviderValid())
                    {
                        GarladexAgentFlags garladexAgentInfo = new GarladexAgentFlags("windows.pin");
                        // The agent flags must be attached to the provider before
                        // GetClusterGroupAgentProperties runs, because that method refuses to
                        // query while AvAgentInfo is null.
                        wmiClusterDataProvider.AvAgentInfo = garladexAgentInfo;
                        GetClusterGroupAgentProperties();

                        if (null != clusterAgent)
                        {
                            if (DoesClusterAgentResourceExist())
                            {
                                garladexServerSettings.GarladexBackupDomain = clusterAgent.GarladexBackupDomain;
                                garladexServerSettings.GarladexServerName = clusterAgent.GarladexServerName;
                                garladexServerSettings.GarladexServerPortNumber = clusterAgent.GarladexServerPortNumber;
                                garladexServerSettings.GarladexAgentLocalPortNumber = clusterAgent.GarladexAgentLocalPortNumber;
                                Program.Logger.Debug("Successfully retrieved the Garladex server settings.");
                            }
                            else
                            {
                                Program.Logger.Warn(string.Format(Properties.Resources.Warn_Get_Server_Settings, ApplicationConfig.AppShortName));
                            }
                        }
                        else
                        {
                            Program.Logger.Warn(string.Format(Properties.Resources.Warn_Cluster_Agent_Invalid, ApplicationConfig.AppShortName));
                        }
                    }
                }
                else 
                {
                    // Test mode uses the resource default domain, an empty server name and the
                    // default ports from ClusterConstants.
                    garladexServerSettings.GarladexBackupDomain = Properties.Resources.DefaultGarladexClientDomain;
                    garladexServerSettings.GarladexServerName = string.Empty;
                    garladexServerSettings.GarladexServerPortNumber = ClusterConstants.DefaultGarladexServerPort;
                    garladexServerSettings.GarladexAgentLocalPortNumber = ClusterConstants.DefaultGarladexLocalPort;
                }

                // Runs in both modes. The result is the formatted service-name prefix followed by
                // ClusterName, so with a prefix ending in "for " and cluster CL1 it would end in
                // "for CL1".
                BackupAgentServiceName = string.Format(Properties.Resources.clusterServiceNamePrefix, ApplicationConfig.AppShortName) + ClusterName;
            }
            catch (Exception e)
            {
                // A null return signals failure to the caller; errorMsg carries the exception
                // text.
                garladexServerSettings = null;
                errorMsg = string.Format(Properties.Resources.Error_Unable_Retrieve_Server_Info, ApplicationConfig.AppShortName, e.Message);
            }

            return garladexServerSettings;
        }

        /// <summary>
        /// Chooses the settings class from the plug-in type, then fills it from the cluster agent
        /// located through pinFile. Missing agent values are replaced by this object's own
        /// BackupAgentName and ClusterGroup. An unhandled plug-in type returns null with an empty
        /// errorMsg.
        /// </summary>
        internal FederatedClientSettings GetVirtualClientSettings(PlugIn.PlugInTypes plugInType, string pinFile, ref string errorMsg) 
        {
            errorMsg = string.Empty;
            FederatedClientSettings fedSettings = null;

            try
            {
                // Exchange DAG always gets FederatedClientSettings and ProxyFileServer always gets
                // ProxyClientSettings. Hyper-V depends on the operating system check below.
                if (PlugIn.PlugInTypes.ExchangeDAG == plugInType)
                {
                    fedSettings = new FederatedClientSettings();
                }
                else if (PlugIn.PlugInTypes.HyperV == plugInType)
                {
                    // Hyper-V refreshes the CSV query and then rebuilds clusterMountPoints, so
                    // mount-point reads after this call see current shared volumes.
                    GetClusterCSVProperties();
                    RetrieveClusterCSVMountList();
                    // On systems for which ClusterConfigWizard.IsWin2012OrNewer() returns true,
                    // Hyper-V uses ProxyClientSettings; otherwise it uses FederatedClientSettings.
                    if (ClusterConfigWizard.IsWin2012OrNewer())
                    {
                        fedSettings = new ProxyClientSettings();
                    }
                    else
                    {
                        fedSettings = new FederatedClientSettings();
                    }
                }
                else if (PlugIn.PlugInTypes.ProxyFileServer == plugInType)
                {
                    fedSettings = new ProxyClientSettings();
                }
                else
                {
                    Program.Logger.Warn("Unexpected VirtualClientType found in ClusterConfigData.GetVirtualClientSettings()!");
                    // Returns before the try block's shared tail runs, so BackupAgentServiceName
                    // is not updated for unhandled types.
                    return null;
                }

                //  Only retrieve these if they are live, not test..
                //  Only retrieve these what would be installed when we're creating groups, or editing settings.
                if (false == ClusterConfigWizard.USE_TEST_DATA)
                {
                    if (true == IsWmiDataProviderValid())
                    {
                        GarladexAgentFlags garladexAgentInfo = new GarladexAgentFlags(pinFile);
                        wmiClusterDataProvider.AvAgentInfo = garladexAgentInfo;
                        // This replaces clusterAgent with whatever the provider finds for this pin
                        // file, which also changes what the agent-backed properties of this class
                        // return.
                        GetClusterGroupAgentProperties();

                        if (null != clusterAgent)
                        {
                            if (DoesClusterAgentResourceExist())
                            {
                                // Only an existing agent resource supplies IP, mask, name, group
                                // and the two directories. Otherwise these settings keep their
                                // constructed values.
                                fedSettings.BackupAgentIP = clusterAgent.BackupAgentIP;
                                fedSettings.BackupAgentMask = clusterAgent.BackupAgentMask;
                                fedSettings.BackupAgentName = clusterAgent.BackupAgentName;
                                fedSettings.ClusterGroup = clusterAgent.ClusterGroup;
                                fedSettings.GarladexClusterVarDir = clusterAgent.GarladexClusterVarDir;
                                fedSettings.GarladexClusterSysDir = clusterAgent.GarladexClusterSysDir;
                            }
                            else
                            {
                                Program.Logger.Warn("Unable to set initial cluster client settings because no Cluster Group Agents were detected. This is expected if the cluster has not yet been configured.");
                            }
                        }
                        else
                        {
                            Program.Logger.Warn("Unable to set initial cluster client settings because our Cluster Agent is invalid. This is expected if the cluster has not yet been configured.");
                        }

                        // Fallbacks use the getters of this class. BackupAgentName can produce the
                        // formatted default from ClusterName, and ClusterGroup the formatted
                        // default group name.
                        fedSettings.BackupAgentName = ClusterConfigWizardData.IsStringUninitialized(fedSettings.BackupAgentName) ? BackupAgentName : fedSettings.BackupAgentName;
                        fedSettings.ClusterGroup = ClusterConfigWizardData.IsStringUninitialized(fedSettings.ClusterGroup) ? ClusterGroup : fedSettings.ClusterGroup;
                    }
                }
                else
                {
                    fedSettings.BackupAgentIP = "10.5.220.245";
                    fedSettings.BackupAgentMask = "255.255.255.0";
                    fedSettings.BackupAgentName = "Some Cluster Client Name";
                    fedSettings.ClusterAgentServiceResource = "Some Cluster Resource Name";
                    fedSettings.ClusterGroup = "Some Group Name";
                    fedSettings.GarladexClusterVarDir = string.Empty;
                    fedSettings.GarladexClusterSysDir = string.Empty;
                }

                // Always overwrites ClusterAgentServiceResource, including the literal set in the
                // test branch. The format is the resource prefix built from AppFullName followed
                // by ClusterName.
                fedSettings.ClusterAgentServiceResource = string.Format(Properties.Resources.clusterServiceResourcePrefix, ApplicationConfig.AppFullName) + ClusterName;
                BackupAgentServiceName = string.Format(Properties.Resources.clusterServiceNamePrefix, ApplicationConfig.AppShortName) + ClusterName;
            }
            catch (Exception e)
            {
                fedSettings = null;
                errorMsg = string.Format("Unable to retrieve the cluster client information due to the following error:  {0}", e.Message);
            }

            return fedSettings;
        }

        /// <summary>
        /// Builds failover settings whose service, resource and network-addressable names are all
        /// derived from the settings object's own ClusterGroupName. Test mode additionally fills
        /// ServiceName and ClusterGroupNetworkName with fixed text.
        /// </summary>
        internal FailoverClientSettings GetFailoverClientSettings(PlugIn plugIn, ref string errorMsg)
        {
            Logging.LogCreate().Debug(System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Runs before the try block, so an exception from the provider query propagates to the
            // caller instead of becoming errorMsg.
            GetClusterGroupServices();

            FailoverClientSettings clientSettings = new FailoverClientSettings();
            errorMsg = string.Empty;

            try
            {
                if (false == ClusterConfigWizard.USE_TEST_DATA)
                {
                    clientSettings.ServiceName = string.Empty;
                    // Reads whatever ClusterGroupName the new FailoverClientSettings holds at this
                    // point. The display name, description and resource name all embed that same
                    // value.
                    clientSettings.ServiceDisplayName = string.Format(Properties.Resources.clusterServiceDisplayNamePrefix, ApplicationConfig.AppFullName) + clientSettings.ClusterGroupName;
                    clientSettings.ServiceDescription = string.Format(Properties.Resources.ServiceDescription, ApplicationConfig.AppFullName, plugIn.ShortNameUI, clientSettings.ClusterGroupName);

                    clientSettings.ClusterGroupAgentResourceName = string.Format(Properties.Resources.clusterServiceResourcePrefix, ApplicationConfig.AppFullName) + clientSettings.ClusterGroupName;
                    // The network-addressable resource name is the group name itself.
                    clientSettings.ClusterGroupNetworkAddressableResourceName = clientSettings.ClusterGroupName;
                }
                else
                {
                    clientSettings.ServiceName = "Sample Service Name";
                    clientSettings.ServiceDisplayName = string.Format(Properties.Resources.clusterServiceDisplayNamePrefix, ApplicationConfig.AppFullName) + clientSettings.ClusterGroupName;
                    clientSettings.ServiceDescription = string.Format(Properties.Resources.ServiceDescription, ApplicationConfig.AppFullName, plugIn.ShortNameUI , clientSettings.ClusterGroupName);
                    clientSettings.ClusterGroupAgentResourceName = string.Format(Properties.Resources.clusterServiceResourcePrefix, ApplicationConfig.AppFullName) + clientSettings.ClusterGroupName;
                    clientSettings.ClusterGroupNetworkName = "Sample cluster group network name";
                    clientSettings.ClusterGroupNetworkAddressableResourceName = clientSettings.ClusterGroupName;
                }
            }
            catch (Exception e)
            {
                clientSettings = null;
                errorMsg = string.Format("Unable to create and initialize the failover client settings due to the following error:  {0}", e.Message);
            }

            return clientSettings;
        }

        /// <summary>
        /// Derives two flags from how many availability groups already have an agent installed. No
        /// group yields not installed and not available for install. Some groups yield installed
        /// and available. All groups yield installed and not available.
        /// </summary>
        internal AlwaysonClientSettings GetAlwaysonClientSettings(ref string errorMsg)
        {
            AlwaysonClientSettings alwaysonClientSettings = new AlwaysonClientSettings();
            errorMsg = string.Empty;

            try
            {
                if (false == ClusterConfigWizard.USE_TEST_DATA)
                {
                    alwaysonClientSettings.GarladexClusterVarDir = string.Empty;
                    alwaysonClientSettings.GarladexClusterSysDir = string.Empty;

                    int numberOfInstalledAvailabilityGroup = 0;
                    // Reading AvailabilityGroups retrieves from the provider when the list is
                    // empty. Each read of an empty list repeats that retrieval.
                    foreach(AvailabilityGroup avGroup in AvailabilityGroups)
                    {
                        if (avGroup.IsInstalled)
                        {
                            numberOfInstalledAvailabilityGroup += 1;
                        }
                    }

                    // Example: 3 groups with 1 installed gives 1 < 3, so IsInstalled = true and
                    // AvailabilityForInstall = true. With 3 of 3 installed the next branch gives
                    // true and false.
                    if (AvailabilityGroups.Count == 0)
                    {
                        alwaysonClientSettings.IsInstalled = false;
                        alwaysonClientSettings.AvailabilityForInstall = false;
                    }
                    else if (numberOfInstalledAvailabilityGroup == 0)
                    {
                        alwaysonClientSettings.IsInstalled = false;
                        alwaysonClientSettings.AvailabilityForInstall = true;
                    }
                    else if (numberOfInstalledAvailabilityGroup < AvailabilityGroups.Count)
                    {
                        alwaysonClientSettings.IsInstalled = true;
                        alwaysonClientSettings.AvailabilityForInstall = true;
                    }
                    else if (numberOfInstalledAvailabilityGroup == AvailabilityGroups.Count)
                    {
                        alwaysonClientSettings.IsInstalled = true;
                        alwaysonClientSettings.AvailabilityForInstall = false;
                    }
                    else
                    {
                        alwaysonClientSettings.IsInstalled = false;
                        alwaysonClientSettings.AvailabilityForInstall = false;
                    }
                }
                else
                {
                    // Replaces the field with a new one-element list. That single sample group has
                    // IsInstalled false, while the flags below are set to true directly.
                    availabilityGroups = new List<AvailabilityGroup>();
                    AvailabilityGroups.Add(new AvailabilityGroup("Availability Group1 for AlwaysOn", new List<string>(new string[] { "Listener1", "Listener2" }), false, new List<string>(new string[] { "node1", "node2", "node3" }), "Availability Group Service Name for AlwaysOn"));

                    alwaysonClientSettings.GarladexClusterVarDir = "c:\\sample\\var\\dir";
                    alwaysonClientSettings.GarladexClusterSysDir = "c:\\sample\\etc\\dir";

                    alwaysonClientSettings.IsInstalled = true;
                    alwaysonClientSettings.AvailabilityForInstall = true;

                    alwaysonClientSettings.ClusterGroupAgentResourceName = "Avagent resource for TestAVG";
                    alwaysonClientSettings.ServiceName = "Avagent for TestAVG_TestListener";
                    alwaysonClientSettings.ServiceDescription = "Torritix Garladex SQL backup agent TestAVG_TestListener";
                    alwaysonClientSettings.ClusterGroupName = "TestAVG";
                    alwaysonClientSettings.SelectedGroupListener = "TestAVG_TestListener";
                    alwaysonClientSettings.Nodes = new string[] { "testclus1", "testclus2", "testclus3" };
                }
            }
            catch (Exception e)
            {
                alwaysonClientSettings = null;
                errorMsg = string.Format("Unable to retrieve the cluster client information due to the following error:  {0}", e.Message);
            }

            return alwaysonClientSettings;
        }

        /// <summary>
        /// Applies the same installed/available decision as GetAlwaysonClientSettings, here over
        /// SqlGroups. In test mode it also replaces sqlGroups and availabilityGroups with fixed
        /// one-element lists built around two sample shared disks.
        /// </summary>
        internal SqlClientSettings GetSqlClientSettings(ref string errorMsg)
        {
            SqlClientSettings sqlClientSettings = new SqlClientSettings();
            errorMsg = string.Empty;

            try
            {
                if (false == ClusterConfigWizard.USE_TEST_DATA)
                {
                    sqlClientSettings.GarladexClusterVarDir = string.Empty;
                    sqlClientSettings.GarladexClusterSysDir = string.Empty;

                    int numberOfInstalledSqlGroup = 0;
                    // SqlGroups retrieves from the provider when empty, so this loop may trigger a
                    // WMI-backed rebuild of sqlGroups.
                    foreach (SqlGroup sqlGroup in SqlGroups)
                    {
                        if (sqlGroup.IsInstalled)
                        {
                            numberOfInstalledSqlGroup += 1;
                        }
                    }

                    // Example: 2 SQL groups with none installed gives IsInstalled = false and
                    // AvailabilityForInstall = true.
                    if (SqlGroups.Count == 0)
                    {
                        sqlClientSettings.IsInstalled = false;
                        sqlClientSettings.AvailabilityForInstall = false;
                    }
                    else if (numberOfInstalledSqlGroup == 0)
                    {
                        sqlClientSettings.IsInstalled = false;
                        sqlClientSettings.AvailabilityForInstall = true;
                    }
                    else if (numberOfInstalledSqlGroup < SqlGroups.Count)
                    {
                        sqlClientSettings.IsInstalled = true;
                        sqlClientSettings.AvailabilityForInstall = true;
                    }
                    else if (numberOfInstalledSqlGroup == SqlGroups.Count)
                    {
                        sqlClientSettings.IsInstalled = true;
                        sqlClientSettings.AvailabilityForInstall = false;
                    }
                    else
                    {
                        sqlClientSettings.IsInstalled = false;
                        sqlClientSettings.AvailabilityForInstall = false;
                    }
                }
                else
                {
                    ShareDisk disk1 = new ShareDisk();
                    disk1.DriveLetter = "N:";
                    disk1.ID = "11";
                    disk1.Name = "Shared Disk1";
                    disk1.DriveLetters = new List<string>(new string[] { "P:", "Q:", "R:" });

                    ShareDisk disk2 = new ShareDisk();
                    disk2.DriveLetter = "O:";
                    disk2.ID = "22";
                    disk2.Name = "Shared Disk2";
                    disk2.DriveLetters = new List<string>(new string[] { "S:", "T:" });

                    // Both lists are replaced with new objects. References obtained earlier from
                    // SqlGroups or AvailabilityGroups no longer see these entries.
                    sqlGroups = new List<SqlGroup>();
                    SqlGroups.Add(new SqlGroup("SQL Group 1", new List<string>(new string[] { "Listener1", "Listener2" }), false, new List<string>(new string[] { "node1", "node2", "node3" }), "Sql Group Service Name", "node1", new List<ShareDisk>(new ShareDisk[] { disk1, disk2 }), new MSClusterGroupService()));
                    availabilityGroups = new List<AvailabilityGroup>();
                    AvailabilityGroups.Add(new AvailabilityGroup("Availability Group1 for SQL", new List<string>(new string[] { "Listener1", "Listener2" }), true, new List<string>(new string[] { "node1", "node2", "node3" }), "Availability Group Service Name for SQL"));
                    sqlClientSettings.GarladexClusterVarDir = @"c:\sample\var\dir";
                    sqlClientSettings.GarladexClusterSysDir = @"c:\sample\etc\dir";

                    sqlClientSettings.IsInstalled = true;
                    sqlClientSettings.AvailabilityForInstall = true;

                    sqlClientSettings.ClusterGroupAgentResourceName = "Avagent resource for TestAVG";
                    sqlClientSettings.ServiceName = "Avagent for TestAVG_TestListener";
                    sqlClientSettings.ServiceDescription = "Torritix Garladex SQL backup agent TestAVG_TestListener";
                    sqlClientSettings.ClusterGroupName = "TestAVG";
                    sqlClientSettings.SelectedGroupListener = "TestAVG_TestListener";
                    sqlClientSettings.Nodes = new string[] { "testclus1", "testclus2", "testclus3" };
                    sqlClientSettings.ShareDisk = @"h:\share\cluster\disk";
                }

            }
            catch (Exception e)
            {
                sqlClientSettings = null;
                errorMsg = string.Format("Unable to retrieve the SQL Client Settings information due to the following error:  {0}", e.Message);
            }

            return sqlClientSettings;
        }

        /// <summary>
        /// Applies the same installed/available decision over SharepointGroups. Test mode replaces
        /// availabilityGroups and sharepointGroups and also fills port, domain and
        /// auto-registration.
        /// </summary>
        internal SharepointClientSettings GetSharepointClientSettings(ref string errorMsg)
        {
            SharepointClientSettings sharepointClientSettings = new SharepointClientSettings();
            errorMsg = string.Empty;

            try
            {
                if (false == ClusterConfigWizard.USE_TEST_DATA)
                {
                    sharepointClientSettings.GarladexClusterVarDir = string.Empty;
                    sharepointClientSettings.GarladexClusterSysDir = string.Empty;

                    int numberOfInstalledSharepointGroup = 0;
                    foreach (SharepointGroup sharepointGroup in SharepointGroups)
                    {
                        if (sharepointGroup.IsInstalled)
                        {
                            numberOfInstalledSharepointGroup += 1;
                        }
                    }

                    // Compares against the field rather than the getter. The loop above already
                    // read SharepointGroups, which refilled the field if it was empty.
                    if (sharepointGroups.Count == 0)
                    {
                        sharepointClientSettings.IsInstalled = false;
                        sharepointClientSettings.AvailabilityForInstall = false;
                    }
                    else if (numberOfInstalledSharepointGroup == 0)
                    {
                        sharepointClientSettings.IsInstalled = false;
                        sharepointClientSettings.AvailabilityForInstall = true;
                    }
                    else if (numberOfInstalledSharepointGroup < sharepointGroups.Count)
                    {
                        sharepointClientSettings.IsInstalled = true;
                        sharepointClientSettings.AvailabilityForInstall = true;
                    }
                    else if (numberOfInstalledSharepointGroup == sharepointGroups.Count)
                    {
                        sharepointClientSettings.IsInstalled = true;
                        sharepointClientSettings.AvailabilityForInstall = false;
                    }
                    else
                    {
                        sharepointClientSettings.IsInstalled = false;
                        sharepointClientSettings.AvailabilityForInstall = false;
                    }
                }
                else
                {
                    ShareDisk disk1 = new ShareDisk();
                    disk1.DriveLetter = "N:";
                    disk1.ID = "11";
                    disk1.Name = "Shared Disk1";
                    disk1.DriveLetters = new List<string>(new string[] { "P:", "Q:", "R:" });

                    ShareDisk disk2 = new ShareDisk();
                    disk2.DriveLetter = "O:";
                    disk2.ID = "22";
                    disk2.Name = "Shared Disk2";
                    disk2.DriveLetters = new List<string>(new string[] { "S:", "T:" });

                    availabilityGroups = new List<AvailabilityGroup>();
                    AvailabilityGroups.Add(new AvailabilityGroup("Availability Group1 for SharePoint", new List<string>(new string[] { "Listener1", "Listener2" }), true, new List<string>(new string[] { "node1", "node2", "node3" }), "Availability Group Service Name for SharePoint"));
                    sharepointGroups = new List<SharepointGroup>();
                    SharepointGroups.Add(new SharepointGroup("SharePoint Group name1", new List<string>(new string[] { "Listener1", "Listener2" }), false, new List<string>(new string[] { "node1", "node2", "node3" }), "SharePoint Group Service Name for SharePoint", "node1", new List<ShareDisk>(new ShareDisk[] { disk1, disk2 }), new MSClusterGroupService()));
                    sharepointClientSettings.IsInstalled = true;
                    sharepointClientSettings.AvailabilityForInstall = true;

                    sharepointClientSettings.ClusterGroupName = "TestGroup";
                    sharepointClientSettings.SelectedGroupListener = "TestGroup";
                    sharepointClientSettings.SharedVolume = @"h:\share\cluster\disk";
                    sharepointClientSettings.ClusterGroupAgentResourceName = "Avagent resource for TestAVG";
                    sharepointClientSettings.AutoRegisterClient = true;
                    sharepointClientSettings.ServiceName = "Avagent for TestAVG_TestListener";
                    sharepointClientSettings.ServiceDescription = "Torritix Garladex SQL backup agent TestAVG_TestListener";
                    sharepointClientSettings.Nodes = new string[] { "testclus1", "testclus2", "testclus3" };
                    // Test mode takes the server port from the default in ClusterConstants and the
                    // client domain from the resources.
                    sharepointClientSettings.ServerPort = ClusterConstants.DefaultGarladexServerPort;
                    sharepointClientSettings.ClientDomain = Properties.Resources.DefaultGarladexClientDomain; ;
                }

            }
            catch (Exception e)
            {
                sharepointClientSettings = null;
                errorMsg = string.Format("Unable to retrieve SharePoint client information due to the following error:  {0}", e.Message);
            }

            return sharepointClientSettings;
        }

        /// <summary>
        /// Scans clusterNetworks directly, without triggering a retrieval, and reports which
        /// address families appear. With no addresses at all it returns IPv4 on Windows Server 2003
        /// SP2 and None otherwise.
        /// </summary>
        internal ClusterConfigData.NetworkIPsInUse IPsInUse
        {
            get
            {
                bool detectedIPv4Addr = false;
                bool detectedIPv6Addr = false;
                NetworkIPsInUse retVal = NetworkIPsInUse.None;

                foreach(ClusterNetwork clusterNetwork in clusterNetworks)
                {
                    //  ipv4
                    if ((null != clusterNetwork.Ipv4Addresses) && (0 < clusterNetwork.Ipv4Addresses.Count) && (string.Empty != clusterNetwork.Ipv4Addresses[0]))
                    {
                        Program.Logger.Info("Found Cluster Network IPv4 address: " + clusterNetwork.Ipv4Addresses[0]);
                        detectedIPv4Addr = true;
                    }

                    //  ipv6
                    if ((null != clusterNetwork.Ipv6Addresses) && (0 < clusterNetwork.Ipv6Addresses.Count) && (string.Empty != clusterNetwork.Ipv6Addresses[0]))
                    {
                        Program.Logger.Info("Found Cluster Network IPv6 address: " + clusterNetwork.Ipv6Addresses[0]);
                        detectedIPv6Addr = true;
                    }
                }

                // Each flag is set if any network had that family. One IPv4-only network plus one
                // IPv6-only network therefore gives IPv4AndIPv6.
                if (detectedIPv6Addr && detectedIPv4Addr)
                {
                    Program.Logger.Info("Cluster Network has both IPv4 and IPv6 addresses.");
                    retVal = NetworkIPsInUse.IPv4AndIPv6;
                }
                else if (detectedIPv6Addr && !detectedIPv4Addr)
                {
                    Program.Logger.Info("Cluster Network has only IPv6 addresses.");
                    retVal = NetworkIPsInUse.IPv6;
                }
                else if (detectedIPv4Addr && !detectedIPv6Addr)
                {
                    Program.Logger.Info("Cluster Network has only IPv4 addresses.");
                    retVal = NetworkIPsInUse.IPv4;
                }
                else
                {
                    // Windows Server 2003 SP2 is assumed to be IPv4 even with no addresses found,
                    // so IsClusterValid does not fail on that operating system for this reason.
                    if (ClusterConfigWizard.OSVersion == ClusterConfigWizard.OSVersionType.Win2003SP2)
                    {
                        retVal = NetworkIPsInUse.IPv4;
                        Program.Logger.Info("Windows 2003 Cluster Network. Assuming IPv4 IP.");
                    }
                    else
                    {
                        // retVal stays None here, which IsClusterValid reports as missing cluster
                        // IP addresses.
                        Program.Logger.Error("No Cluster IP addresses found!");
                    }
                }

                return retVal;
            }
        }

        #endregion Functional Interface 

        #region Properties

        //  wizardData
        internal ClusterConfigWizardData WizardData
        {
            get
            {
                return wizardData;
            }
        }

        /// <summary>
        /// Passes through to the provider. Reads return ClusterStorageType.Unknown and writes are
        /// dropped, with a warning, while the provider is invalid.
        /// </summary>
        internal ClusterStorageType StorageType
        {
            get
            {
                ClusterStorageType retVal = ClusterStorageType.Unknown;
                if (IsWmiDataProviderValid())
                {
                    retVal = wmiClusterDataProvider.StorageType;
                }
                else
                {
                    Program.Logger.Warn("Unable to get our cluster storage type because our WMI data provider is invalid");
                }

                return retVal;
            }
            set
            {
                if (IsWmiDataProviderValid())
                {
                    wmiClusterDataProvider.StorageType = value;
                    Program.Logger.Info("Setting our cluster storage type to '" + wmiClusterDataProvider.StorageType.ToString() + "'.");
                }
                else
                {
                    Program.Logger.Warn("Unable to set our cluster storage type because our WMI data provider is invalid");
                }
            }
        }

        /// <summary>
        /// The first read while the cache is uninitialized fills it from the provider's first
        /// cluster entry, or from ClusterConstants.NotAvailableStringConst if that list is missing
        /// or empty.
        /// </summary>
        internal string ClusterName
        {
            get
            {
                if (true == ClusterConfigWizardData.IsStringUninitialized(clusterName))
                {
                    GetClusterName();
                }

                return clusterName;
            }
            set
            {
                // value.ToString() is used only for the debug message; the raw value is stored
                // unchanged.
                Program.Logger.Debug("Changing ClusterConfigData.ClusterName from '" + clusterName.ToString() + "' to '" + value.ToString() + "'.");

                clusterName = value;
            }
        }

        /// <summary>
        /// Lazily filled by GetClusterStatus from the same first cluster entry that supplies
        /// ClusterName.
        /// </summary>
        internal string ClusterStatus
        {
            get
            {
                if (true == ClusterConfigWizardData.IsStringUninitialized(clusterStatus))
                {
                    GetClusterStatus();
                }

                return clusterStatus;
            }
            set
            {
                Program.Logger.Debug("Changing ClusterConfigData.ClusterStatus from '" + clusterStatus.ToString() + "' to '" + value.ToString() + "'.");

                clusterStatus = value;
            }
        }

        /// <summary>
        /// An empty stored value reads back as ClusterConstants.NotAvailableStringConst, so this
        /// getter never returns an empty string.
        /// </summary>
        internal string BackupAgentServiceName
        {
            get
            {
                return (backupAgentServiceName.Length > 0 ? backupAgentServiceName : ClusterConstants.NotAvailableStringConst);
            }
            set
            {
                Program.Logger.Debug("Changing ClusterConfigData.BackupAgentServiceName from '" + backupAgentServiceName.ToString() + "' to '" + value.ToString() + "'.");

                backupAgentServiceName = value;
            }
        }

        internal string ClusterServiceName
        {
            get
            {
                return clusterServiceName;
            }
            set
            {
                Program.Logger.Debug("Changing ClusterConfigData.ClusterServiceName from '" + clusterServiceName.ToString() + "' to '" + value.ToString() + "'.");

                clusterServiceName = value;
                // Example: assigning "  ClusSvc " stores "ClusSvc". The debug line above still
                // shows the untrimmed value.
                clusterServiceName = clusterServiceName.Trim();
            }
        }

        internal bool IsClusterEnvDirty
        {
            get
            {
                return isClusterEnvDirty;
            }
            set
            {
                Program.Logger.Debug("Changing ClusterConfigData.IsClusterEnvDirty from '" + isClusterEnvDirty.ToString() + "' to '" + value.ToString() + "'.");

                isClusterEnvDirty = value;
            }
        }

        /// <summary>
        /// A null or empty list triggers RetrieveClusterNetworkList, which swaps in a new list when
        /// the provider has one. If that fails, the same empty list is returned.
        /// </summary>
        internal List<ClusterNetwork> ClusterNetworks
        {
            get
            {
                if ((null == clusterNetworks) || (0 == clusterNetworks.Count))
                {
                    RetrieveClusterNetworkList();
                }

                return clusterNetworks;
            }
            // Copies the given entries into the existing list and also into UsersClusterNetworks,
            // so both lists hold the same networks afterwards as separate list objects.
            set
            {
                clusterNetworks.Clear();
                clusterNetworks.AddRange(value);
                UsersClusterNetworks = value;
            }
        }

        /// <summary>
        /// Read-only; a null or empty list is rebuilt from the provider's SQL group list on each
        /// access.
        /// </summary>
        internal List<SqlGroup> SqlGroups
        {
            get
            {
                if ((null == sqlGroups) || (0 == sqlGroups.Count))
                {
                    RetriveClusterSqlGroupList();
                }
                return sqlGroups;
            }
        }

        /// <summary>
        /// Rebuilt from the provider when empty. The setter copies entries into the existing list
        /// object.
        /// </summary>
        internal List<AvailabilityGroup> AvailabilityGroups
        {
            get
            {
                if ((null == availabilityGroups) || (0 == availabilityGroups.Count))
                {
                    RetrieveClusterAvailabilityGroupList();
                }
                return availabilityGroups;
            }
            set
            {
                availabilityGroups.Clear();
                availabilityGroups.AddRange(value);
            }
        }

        /// <summary>
        /// Rebuilt from the provider's SharePoint group list whenever it is read while empty.
        /// </summary>
        internal List<SharepointGroup> SharepointGroups
        {
            get
            {
                if ((null == sharepointGroups) || (0 == sharepointGroups.Count))
                {
                    RetrieveClusterSharepointGroupList();
                }
                return sharepointGroups;
            }
        }

        /// <summary>
        /// Rebuilt from the provider's agent list when empty. This does not change clusterAgent,
        /// which the settings methods use.
        /// </summary>
        internal List<MSClusterGroupAgent> ClusterAgents
        {
            get
            {
                if ((null == clusterAgents) || (0 == clusterAgents.Count))
                {
                    RetrieveClusterAgentsList();
                }
                return clusterAgents;
            }
        }

        /// <summary>
        /// Plain accessor for the user's networks. The setter copies the entries, so later changes
        /// to the source list do not show up here.
        /// </summary>
        internal List<ClusterNetwork> UsersClusterNetworks
        {
            get
            {
                return usersClusterNetworks;
            }
            set
            {
                usersClusterNetworks.Clear();
                usersClusterNetworks.AddRange(value);
            }
        }

        /// <summary>
        /// Rebuilt from the provider's CSV list when empty. RetrieveClusterCSVMountList clears
        /// first, so an unavailable provider leaves the list empty and the next read tries again.
        /// </summary>
        internal List<String> ClusterMountPoints
        {
            get
            {
                if ((null == clusterMountPoints) || (0 == clusterMountPoints.Count))
                {
                    RetrieveClusterCSVMountList();
                }
                return clusterMountPoints;
            }
            set
            {
                clusterMountPoints.Clear();
                clusterMountPoints.AddRange(value);
            }
        }

        /// <summary>
        /// On first uninitialized read, stores a default built from the resource format with
        /// AppFullName and ClusterName. Later reads return that same stored string until it is
        /// reassigned.
        /// </summary>
        internal string ClusterGroup
        {
            get
            {
                if (true == ClusterConfigWizardData.IsStringUninitialized(clusterGroup))
                {
                    clusterGroup = string.Format(Properties.Resources.Default_Cluster_Group_Name, ApplicationConfig.AppFullName, ClusterName);
                }

                return clusterGroup;
            }
            set
            {
                Program.Logger.Debug("Changing ClusterConfigData.ClusterGroup from '" + clusterGroup.ToString() + "' to '" + value.ToString() + "'.");

                clusterGroup = value;
            }
        }

        /// <summary>
        /// Rebuilt when empty, reading the provider's group-service list. GetClusterGroupServices
        /// must have queried the provider beforehand for that list to hold entries.
        /// </summary>
        internal List<ClusterGroupService> ClusterGroupServices
        {
            get
            {
                if ((null == clusterGroupServiceList) || (0 == clusterGroupServiceList.Count))
                {
                    RetrieveClusterGroupServices();
                }                

                return clusterGroupServiceList;
            }
            set
            {
                clusterGroupServiceList.Clear();
                clusterGroupServiceList.AddRange(value);
            }
        }

        internal string ClusterAgentServiceResource
        {
            get
            {
                return clusterAgentServiceResource;
            }
            set
            {
                Program.Logger.Debug("Changing ClusterConfigData.ClusterAgentServiceResource from '" + clusterAgentServiceResource.ToString() + "' to '" + value.ToString() + "'.");

                clusterAgentServiceResource = value;
            }
        }

        /// <summary>
        /// Reads through to the current clusterAgent each time with no caching. It returns
        /// ClusterConstants.NotAvailableStringConst, and logs an error, when no agent has been
        /// loaded.
        /// </summary>
        internal string GarladexClusterVarDir
        {
            get
            {
                string retVal = ClusterConstants.NotAvailableStringConst;

                if (null != clusterAgent)
                {
                    retVal = clusterAgent.GarladexClusterVarDir;
                }
                else
                {
                    Program.Logger.Error("ClusterAgent is null in ClusterConfigData.GarladexClusterVarDir property!");
                }

                return retVal;
            }
        }

        internal string GarladexClusterSysDir
        {
            get
            {
                string retVal = ClusterConstants.NotAvailableStringConst;

                // Same behaviour as GarladexClusterVarDir, for the agent's system directory.
                if( null != clusterAgent )
                {
                    retVal = clusterAgent.GarladexClusterSysDir;
                }
                else
                {
                    Program.Logger.Error("ClusterAgent is null in ClusterConfigData.GarladexClusterSysDir property!");
                }

                return retVal;
            }
        }

        /// <summary>
        /// Resolution order: the stored value, then the agent's BackupAgentIP if an agent is
        /// loaded, then the selected network's Address. Whichever yields a value is stored, so
        /// later reads skip the earlier steps.
        /// </summary>
        internal string BackupAgentIP
        {
            get
            {
                if (null == clusterAgent)
                {
                    Program.Logger.Warn("ClusterAgent is null in ClusterConfigData.BackupAgentIP property!");
                }
                else if ((null != clusterAgent) && (true == ClusterConfigWizardData.IsStringUninitialized(backupAgentIP)))
                {
                    backupAgentIP = clusterAgent.BackupAgentIP;
                }

                if (true == ClusterConfigWizardData.IsStringUninitialized(backupAgentIP))
                {
                    // SelectedClusterNetwork may itself run GetSelectedClusterNetwork or fall back
                    // to the first network in clusterNetworks.
                    backupAgentIP = SelectedClusterNetwork.Address;
                }

                return backupAgentIP;
            }
            set
            {
                Program.Logger.Debug("Changing ClusterConfigData.BackupAgentIP from '" + backupAgentIP.ToString() + "' to '" + value.ToString() + "'.");

                backupAgentIP = value;
            }
        }

        /// <summary>
        /// Same resolution order as BackupAgentIP: stored value, agent mask, then the selected
        /// network's AddressMask.
        /// </summary>
        internal string BackupAgentMask
        {
            get
            {
                if (null == clusterAgent)
                {
                    Program.Logger.Warn("ClusterAgent is null in ClusterConfigData.BackupAgentMask property!");
                }
                else if ((null != clusterAgent) && (true == ClusterConfigWizardData.IsStringUninitialized(backupAgentMask)))
                {
                    backupAgentMask = clusterAgent.BackupAgentMask;
                }

                if (true == ClusterConfigWizardData.IsStringUninitialized(backupAgentMask))
                {
                    backupAgentMask = SelectedClusterNetwork.AddressMask;
                }

                return backupAgentMask;
            }
            set
            {
                Program.Logger.Debug("Changing ClusterConfigData.BackupAgentMask from '" + backupAgentMask.ToString() + "' to '" + value.ToString() + "'.");

                backupAgentMask = value;
            }
        }

        /// <summary>
        /// Stored value first, then the agent's BackupAgentName. If both are uninitialized, the
        /// default is formatted from a resource with ClusterName.
        /// </summary>
        internal string BackupAgentName
        {
            get
            {
                if (null == clusterAgent)
                {
                    Program.Logger.Warn("ClusterAgent is null in ClusterConfigData.BackupAgentName property!");
                }
                else if ((null != clusterAgent) && (true == ClusterConfigWizardData.IsStringUninitialized(backupAgentName)))
                {
                    backupAgentName = clusterAgent.BackupAgentName;
                }

                if (true == ClusterConfigWizardData.IsStringUninitialized(backupAgentName))
                {
                    // Reading ClusterName here may itself fetch the name from the provider.
                    backupAgentName = string.Format(Properties.Resources.Default_Backup_Agent_Name, ClusterName);
                }

                return backupAgentName;
            }
            set
            {
                Program.Logger.Debug("Changing ClusterConfigData.BackupAgentName from '" + backupAgentName.ToString() + "' to '" + value.ToString() + "'.");

                backupAgentName = value;
            }
        }

        /// <summary>
        /// A null cache first runs GetSelectedClusterNetwork. If that leaves it null, the first
        /// entry of clusterNetworks is used, and null is returned when there are no networks.
        /// </summary>
        internal ClusterNetwork SelectedClusterNetwork
        {
            get
            {
                if (null == selectedClusterNetwork)
                {
                    GetSelectedClusterNetwork();
                }

                if (null == selectedClusterNetwork)
                {
                    // Reads the field, not the ClusterNetworks getter, so no retrieval is
                    // triggered at this point.
                    selectedClusterNetwork = (clusterNetworks.Count > 0) ? clusterNetworks[0] : null;
                }

                return selectedClusterNetwork;
            }
            set
            {
                // The message calls value.ToString() for the new value. The current value is
                // guarded and shown as "null" when unset.
                Program.Logger.Debug("Changing ClusterConfigData.SelectedClusterNetwork from '" + ((null != selectedClusterNetwork) ? selectedClusterNetwork.ToString() : "null") + "' to '" + value.ToString() + "'.");

                selectedClusterNetwork = value;
            }
        }

        /// <summary>
        /// Uninitialized reads run RetrievePreferredVarDirectory, which picks a CSV only for the
        /// Hyper-V plug-in type and stores an empty string otherwise.
        /// </summary>
        internal string SelectedClusterMountPoint
        {
            get
            {
                if (true == ClusterConfigWizardData.IsStringUninitialized(selectedClusterMountPoint))
                {
                    RetrievePreferredVarDirectory();
                }

                return selectedClusterMountPoint;
            }
            set
            {
                Program.Logger.Debug("Changing ClusterConfigData.SelectedClusterMountPoint from '" + selectedClusterMountPoint.ToString() + "' to '" + value.ToString() + "'.");

                selectedClusterMountPoint = value;
            }
        }

        /// <summary>
        /// Filled by GetGarladexServerName, which keeps the agent's server value only when it does
        /// not parse as an IP address.
        /// </summary>
        internal string GarladexServerName
        {
            get
            {
                if (true == ClusterConfigWizardData.IsStringUninitialized(garladexServerName))
                {
                    GetGarladexServerName();
                }

                return garladexServerName;
            }
        }

        /// <summary>
        /// Filled by GetGarladexServerIP, which keeps the agent's server value only when it parses
        /// as an IP address.
        /// </summary>
        internal string GarladexServerIP
        {
            get
            {
                if (true == ClusterConfigWizardData.IsStringUninitialized(garladexServerIP))
                {
                    GetGarladexServerIP();
                }

                return garladexServerIP;
            }
        }

        /// <summary>
        /// This and the two port properties return an empty string when no agent is loaded. The
        /// directory properties return ClusterConstants.NotAvailableStringConst in that case.
        /// </summary>
        internal string GarladexBackupDomain
        {
            get
            {
                string retVal = string.Empty;

                if (null != clusterAgent)
                {
                    retVal = clusterAgent.GarladexBackupDomain;
                }
                else
                {
                    Program.Logger.Error("ClusterAgent is null in ClusterConfigData.GarladexBackupDomain property!");
                }

                return retVal;
            }
        }

        internal string GarladexServerPortNumber
        {
            get
            {
                string retVal = string.Empty;

                if (null != clusterAgent)
                {
                    retVal = clusterAgent.GarladexServerPortNumber;
                }
                else
                {
                    Program.Logger.Error("ClusterAgent is null in ClusterConfigData.GarladexServerPortNumber property!");
                }

                return retVal;
            }
        }

        internal string GarladexAgentLocalPortNumber
        {
            get
            {
                string retVal = string.Empty;

                if (null != clusterAgent)
                {
                    retVal = clusterAgent.GarladexAgentLocalPortNumber;
                }
                else
                {
                    Program.Logger.Error("ClusterAgent is null in ClusterConfigData.GarladexAgentLocalPortNumber property!");
                }

                return retVal;
            }
        }

        /// <summary>
        /// Rebuilt by FileServerBrowse.GetFileServersByCluster for the current ClusterName whenever
        /// the list is null or empty.
        /// </summary>
        internal List<ClusterFileServer> ClusterFileServers
        {
            get
            {
                if ((null == clusterFileServers) || (0 == clusterFileServers.Count))
                {
                    RetrieveClusterFileServers();
                }

                return clusterFileServers;
            }
            set
            {
                clusterFileServers.Clear();
                clusterFileServers.AddRange(value);
            }
        }

        /// <summary>
        /// Plain accessor. The setter copies entries into the existing list object.
        /// </summary>
        internal List<ClusterFileServer> UserSelectedClusterFileServers
        {
            get
            {
                return userSelectedClusterFileServers;
            }
            set
            {
                userSelectedClusterFileServers.Clear();
                userSelectedClusterFileServers.AddRange(value);
            }
        }

        /// <summary>
        /// Plain value. InitClusterData and the test defaults set it to "cluster '&lt;name&gt;'".
        /// </summary>
        internal string MostSpecificClusterServerShareName
        {
            get
            {
                return mostSpecificClusterServerShareName;
            }
            set
            {
                mostSpecificClusterServerShareName = value;
            }
        }

        #endregion Properties

        #region Utility

        /// <summary>
        /// This and the next four methods only ask the provider to run one query. The lists they
        /// fill are what the Retrieve* helpers and IsClusterValid read later, so they must run
        /// before those readers. An invalid provider is logged and skipped.
        /// </summary>
        internal void GetClusterListProperties()
        {
            if (true == IsWmiDataProviderValid())
            {
                wmiClusterDataProvider.QueryClusterList();
            }
            else
            {
                Program.Logger.Debug("The wmiClusterDataProvider is invalid in ClusterConfigData.GetClusterListProperties()!");
            }
        }

        internal void GetClusterNodeListProperties()
        {
            if (true == IsWmiDataProviderValid())
            {
                wmiClusterDataProvider.QueryClusterNodeList();
            }
            else
            {
                Program.Logger.Debug("The wmiClusterDataProvider is invalid in ClusterConfigData.GetClusterNodeListProperties()!");
            }
        }

        internal void GetClusterNetworkInterfaceProperties()
        {
            if (true == IsWmiDataProviderValid())
            {
                wmiClusterDataProvider.QueryClusterNetworkInterface();
            }
            else
            {
                Program.Logger.Debug("The wmiClusterDataProvider is invalid in ClusterConfigData.GetClusterNetworkInterfaceProperties()!");
            }
        }

        internal void GetClusterNetworkProperties()
        {
            if (true == IsWmiDataProviderValid())
            {
                wmiClusterDataProvider.QueryClusterNetwork();
            }
            else
            {
                Program.Logger.Debug("The wmiClusterDataProvider is invalid in ClusterConfigData.GetClusterNetworkProperties()!");
            }
        }

        internal void GetClusterCSVProperties()
        {
            if (true == IsWmiDataProviderValid())
            {
                wmiClusterDataProvider.QueryClusterCSV();
            }
            else
            {
                Program.Logger.Debug("The wmiClusterDataProvider is invalid in ClusterConfigData.GetClusterCSVProperties()!");
            }
        }

        /// <summary>
        /// Needs AvAgentInfo on the provider. It replaces clusterAgent with the provider's
        /// MSClusterGroupAgent after querying, and may set it to null. When the provider is invalid
        /// the previous clusterAgent is returned unchanged.
        /// </summary>
        internal MSClusterGroupAgent GetClusterGroupAgentProperties()
        {
            if (true == IsWmiDataProviderValid())
            {
                if (null == wmiClusterDataProvider.AvAgentInfo)
                {
                    Program.Logger.Error("wmiClusterDataProvider.AvAgentInfo is null in ClusterConfigData.GetClusterGroupAgentProperties()!");
                }
                else
                {
                    wmiClusterDataProvider.QueryClusterGroupAgent();
                    clusterAgent = wmiClusterDataProvider.MSClusterGroupAgent;

                    if (null == clusterAgent)
                    {
                        Program.Logger.Error("Failed to retrieve a valid Cluster Agent from our WMI provider.");
                    }
                }
            }
            else
            {
                Program.Logger.Debug("The wmiClusterDataProvider is invalid in ClusterConfigData.GetClusterGroupAgentProperties()!");
            }

            return clusterAgent;
        }

        /// <summary>
        /// Triggers the provider query whose results RetrieveClusterGroupServices copies into
        /// clusterGroupServiceList.
        /// </summary>
        internal void GetClusterGroupServices()
        {
            Logging.LogCreate().Debug(System.Reflection.MethodBase.GetCurrentMethod().Name);
            if (true == IsWmiDataProviderValid())
            {
                wmiClusterDataProvider.QueryClusterGroupServices("");
            }
            else
            {
                Program.Logger.Debug("The wmiClusterDataProvider is invalid in ClusterConfigData.GetClusterGroupServices()!");
            }
        }

        /// <summary>
        /// Valid means the provider exists and reports a working WMI connection. Every false result
        /// also logs an error, so repeated checks repeat the log line.
        /// </summary>
        internal bool IsWmiDataProviderValid()
        {
            bool retVal = false;

            if ((null != wmiClusterDataProvider) && wmiClusterDataProvider.IsWMIConnectionValid())
            {
                retVal = true;
            }

            if( !retVal )
            {
                Program.Logger.Error("The WMI Data Provider is not valid.");
            }

            return retVal;
        }

        /// <summary>
        /// In test mode there is no provider: the sample cluster has an administrative access point.
        /// </summary>
        internal bool IsIpless()
        {
            // The && short-circuits, so in test mode the provider, which is null there, is never
            // touched.
            return (false == ClusterConfigWizard.USE_TEST_DATA) && wmiClusterDataProvider.IsIPLessDag();
        }

        /// <summary>
        /// Runs every check rather than stopping at the first failure. It collects user-facing
        /// lines into invalidClusterElements and a single-line log. In test mode it always returns
        /// true after logging.
        /// </summary>
        internal bool IsClusterValid(ref string invalidClusterElements)
        {
            invalidClusterElements = string.Empty;
            bool retVal = true;
            StringBuilder status = new StringBuilder();
            StringBuilder invalidValueLog = new StringBuilder();

            // Passing null checks the local machine's cluster service.
            if (false == IsClusterServiceRunning(null))
            {
                status.Append("The required 'Cluster Service' is not running.\n");
                invalidValueLog.Append("The required 'Cluster Service' is not running. ");
                retVal = false;
            }

            if( false == IsWmiDataProviderValid() )
            {
                status.Append("The WMI ManagementScope is unavailable.\n");
                invalidValueLog.Append("The wmiClusterDataProvider is invalid. ");
                retVal = false;
            }
            else
            {
                // Reading ClusterName and ClusterStatus may lazily fill them from the provider's
                // first cluster entry.
                if (true == ClusterConfigWizardData.IsStringUninitialized(ClusterName))
                {
                    status.Append("The ClusterName is uninitialized.\n");
                    invalidValueLog.Append("The ClusterName is uninitialized. ");
                    retVal = false;
                }

                // An uninitialized status is not treated as a failure here; only an initialized
                // value other than OK fails.
                if ((false == ClusterConfigWizardData.IsStringUninitialized(ClusterStatus)) && (ClusterStatus != ClusterConstants.Cluster_Status_OK))
                {
                    status.Append("The ClusterStatus is not 'OK'.\n");
                    invalidValueLog.Append("The ClusterStatus is not 'OK'. ");
                    retVal = false;
                }

                // Null and empty lists are reported separately in the log but with the same
                // user-facing line.
                if (null == wmiClusterDataProvider.WmiClusterList)
                {
                    status.Append("No available clusters were found.\n");
                    invalidValueLog.Append("The wmiClusterDataProvider.WmiClusterList is null. ");
                    retVal = false;
                }

                if ((null != wmiClusterDataProvider.WmiClusterList) && (0 >= wmiClusterDataProvider.WmiClusterList.Count))
                {
                    status.Append("No available clusters were found.\n");
                    invalidValueLog.Append("The wmiClusterDataProvider.WmiClusterList is empty. ");
                    retVal = false;
                }

                if (null == wmiClusterDataProvider.WmiClusterNodeList)
                {
                    status.Append("No available cluster nodes were found.\n");
                    invalidValueLog.Append("The wmiClusterDataProvider.WmiClusterNodeList is null. ");
                    retVal = false;
                }

                if ((null != wmiClusterDataProvider.WmiClusterNodeList) && (0 >= wmiClusterDataProvider.WmiClusterNodeList.Count))
                {
                    status.Append("No available cluster nodes were found.\n");
                    invalidValueLog.Append("The wmiClusterDataProvider.WmiClusterNodeList is empty. ");
                    retVal = false;
                }

                if (null == wmiClusterDataProvider.WmiClusterNetworkInterfaceList)
                {
                    status.Append("No available cluster network interfaces were found.\n");
                    invalidValueLog.Append("The wmiClusterDataProvider.WmiClusterNetworkInterfaceList is null. ");
                    retVal = false;
                }

                if ((null != wmiClusterDataProvider.WmiClusterNetworkInterfaceList) && (0 >= wmiClusterDataProvider.WmiClusterNetworkInterfaceList.Count))
                {
                    status.Append("No available cluster network interfaces were found.\n");
                    invalidValueLog.Append("The wmiClusterDataProvider.WmiClusterNetworkInterfaceList is empty. ");
                    retVal = false;
                }

                if (null == wmiClusterDataProvider.WmiClusterNetworkList)
                {
                    status.Append("No available cluster networks were found.\n");
                    invalidValueLog.Append("The wmiClusterDataProvider.WmiClusterNetworkList is null. ");
                    retVal = false;
                }

                if ((null != wmiClusterDataProvider.WmiClusterNetworkList) && (0 >= wmiClusterDataProvider.WmiClusterNetworkList.Count))
                {
                    status.Append("No available cluster networks were found.\n");
                    invalidValueLog.Append("The wmiClusterDataProvider.WmiClusterNetworkList is empty. ");
                    retVal = false;
                }

                // IPsInUse also logs each address it finds. On Windows Server 2003 SP2 it reports
                // IPv4 even without addresses.
                if (NetworkIPsInUse.None == IPsInUse)
                {
                    status.Append("No cluster network IP addresses were found.\n");
                    invalidValueLog.Append("No cluster network IP addresses were found. ");
                    retVal = false;
                }
            }

            // invalidClusterElements stays empty on success, so callers can use it only after a
            // false result.
            if (false == retVal)
            {
                invalidClusterElements = status.ToString();
                Program.Logger.Warn("The current cluster data is not valid because: " + invalidValueLog.ToString());
            }

            //  There's one more check for the test data..
            if (true == ClusterConfigWizard.USE_TEST_DATA)
            {
                // Test mode overrides the result after the checks and logging have already run.
                retVal = true;
            }

            return retVal;
        }

        /* This heuristic is trying to answer the question "Have we seen enough data to be able to calculate the wizard path that the user is taking?"*/
        internal bool IsVirtualClientValid()
        {
            // Each check goes through a property getter. Running this validation can therefore
            // fill the backup agent caches from the agent, the selected network or the cluster
            // name as a side effect.
            bool retVal = true;
            StringBuilder status = new StringBuilder();

            if (false == IsWmiDataProviderValid())
            {
                status.Append("wmiClusterDataProvider is invalid");
                retVal = false;
            }
            else
            {
                if (true == ClusterConfigWizardData.IsStringUninitialized(ClusterName))
                {
                    status.Append("ClusterName is uninitialized, ");
                    retVal = false;
                }

                if (true == ClusterConfigWizardData.IsStringUninitialized(ClusterServiceName))
                {
                    status.Append("ClusterServiceName is uninitialized, ");
                    retVal = false;
                }

                if (true == ClusterConfigWizardData.IsStringUninitialized(ClusterAgentServiceResource))
                {
                    status.Append("ClusterAgentServiceResource is uninitialized, ");
                    retVal = false;
                }

                if (true == ClusterConfigWizardData.IsStringUninitialized(BackupAgentName))
                {
                    status.Append("BackupAgentName is uninitialized, ");
                    retVal = false;
                }

                if (true == ClusterConfigWizardData.IsStringUninitialized(BackupAgentIP))
                {
                    status.Append("BackupAgentIP is uninitialized, ");
                    retVal = false;
                }

                if (true == ClusterConfigWizardData.IsStringUninitialized(BackupAgentMask))
                {
                    status.Append("BackupAgentMask is uninitialized, ");
                    retVal = false;
                }

                // BackupAgentServiceName reports an empty stored value as
                // ClusterConstants.NotAvailableStringConst, so this check sees that constant
                // instead of an empty string.
                if (true == ClusterConfigWizardData.IsStringUninitialized(BackupAgentServiceName))
                {
                    status.Append("BackupAgentServiceName is uninitialized, ");
                    retVal = false;
                }
            }

            if (false == retVal)
            {
                Program.Logger.Info("The current cluster client data is not valid because: " + status.ToString());
            }

            //  There's one more check for the test data..
            if (true == ClusterConfigWizard.USE_TEST_DATA)
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Reads through the ClusterGroup getter, which first replaces an uninitialized value with
        /// the formatted default. The check therefore looks at that default rather than the raw
        /// field.
        /// </summary>
        internal bool DoesClusterGroupExist()
        {
            bool retVal = true;

            if (true == ClusterConfigWizardData.IsStringUninitialized(ClusterGroup))
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Returns false when there is no provider. Otherwise it defers to the provider's own
        /// check; either way the outcome is logged.
        /// </summary>
        internal bool DoesClusterAgentResourceExist()
        {
            bool resourceExists = false;

            if (null != wmiClusterDataProvider)
            {
                resourceExists = wmiClusterDataProvider.DoesClusterAgentResourceExist();
            }

            if (resourceExists)
            {
                Program.Logger.Info("The cluster agent resource currently exists.");
            }
            else
            {
                Program.Logger.Warn("The cluster agent resource does not exist. This is expected if the cluster has not yet been configured.");
            }

            return resourceExists;
        }

        /// <summary>
        /// Searches the node's remote uninstall entries for the base client and for the current
        /// plug-in. Both out flags start false and stay false if the registry cannot be reached.
        /// The scan stops once both are found.
        /// </summary>
        internal void ArePluginsInstalled(string nodeName, ref bool isWindowsBaseInstalled, ref bool isDesiredPlugInInstalled)
        {
            isWindowsBaseInstalled = false;
            isDesiredPlugInInstalled = false;
            string targetDisplayName = string.Empty;

            try
            {
                // The plug-in's own registry name is the target unless there is no current
                // plug-in, its ShortNameRegistry is empty, or it is the proxy file server type.
                // Those cases look for the base client name instead.
                if (null != WizardData &&
                    null != WizardData.CurrentPlugIn &&
                    false == string.IsNullOrEmpty(WizardData.CurrentPlugIn.ShortNameRegistry) &&
                    PlugIn.PlugInTypes.ProxyFileServer != WizardData.CurrentPlugIn.PlugInType)
                {
                    targetDisplayName = WizardData.CurrentPlugIn.ShortNameRegistry;
                }
                else
                {
                    // In this fallback, the target equals the base client name, so any entry that
                    // sets isWindowsBaseInstalled also sets isDesiredPlugInInstalled.
                    targetDisplayName = string.Format(Properties.Resources.baseClientName, ApplicationConfig.AppFullName);
                }

                Program.Logger.Debug(string.Format("Checking to see if '{0}' is installed on node '{1}'...", targetDisplayName, nodeName));

                //  Get a remote regsitry object to point to this uninstall key..
                Microsoft.Win32.RegistryKey uninstallKey = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, nodeName).OpenSubKey(UninstallKey);
                // OpenSubKey returns null when the key is missing. The resulting exception from
                // GetSubKeyNames is caught by the outer handler below.
                string[] subKeyNames = uninstallKey.GetSubKeyNames();

                foreach (string subKeyName in subKeyNames)
                {
                    try
                    {
                        Microsoft.Win32.RegistryKey subKey = uninstallKey.OpenSubKey(subKeyName);

                        try
                        {
                            // Subkeys without a DisplayName give null and are skipped by the empty
                            // check that follows.
                            string displayNameValue = (string)subKey.GetValue(DisplayNameValue);

                            // The plug-in only counts under the first rule when the same display
                            // name also contains the base client name. Example: an entry
                            // containing both the base name and "SQL" with target "SQL" sets both
                            // flags.
                            if (false == string.IsNullOrEmpty(displayNameValue))
                            {
                                //  look for the base client..
                                if (true == displayNameValue.Contains(string.Format(Properties.Resources.baseClientName, ApplicationConfig.AppFullName)))
                                {
                                    isWindowsBaseInstalled = true;
                                    Program.Logger.Debug(string.Format("Check if '{0}' is part of '{1}'", targetDisplayName, displayNameValue));

                                    //  check for our required plug-in..
                                    if (displayNameValue.Contains(targetDisplayName))
                                    {
                                        isDesiredPlugInInstalled = true;
                                    }
                                }

                                //  for some reason our cluster plugin's ShortNameRegistry isn't being filled in properly..
                                if ((false == string.IsNullOrEmpty(targetDisplayName)) && (displayNameValue.Contains("Torritix Garladex Backup Plug-in")) && (displayNameValue.Contains(targetDisplayName)) && (false == isDesiredPlugInInstalled))
                                {
                                    // Second rule: an entry containing the fixed plug-in prefix
                                    // and the target name also marks the plug-in installed, even
                                    // when it lacks the base client name.
                                    isDesiredPlugInInstalled = true;
                                }
                            }
                        }
                        finally
                        {
                            // Each subkey handle is released even when reading its value throws.
                            if (null != subKey)
                            {
                                subKey.Dispose();
                            }
                        }
                    }
                    catch (Exception retrieveKeyDataException)
                    {
                        // A failure on any one subkey resets isDesiredPlugInInstalled to false,
                        // including a true value set by an earlier subkey, and the scan continues.
                        isDesiredPlugInInstalled = false;
                        Program.Logger.Info("Unexpected exception while retrieving 'DisplayName' key value for '" + subKeyName + "' on node '" + nodeName + "'. The error is : " + retrieveKeyDataException.Message);
                    }

                    //  if we found what we're looking for, just get out..
                    if (isWindowsBaseInstalled && isDesiredPlugInInstalled)
                    {
                        // Early exit only when both flags are true. A node with the base client
                        // but not the plug-in is scanned to the last subkey.
                        break;
                    }
                }
            }
            catch (Exception openUninstallException)
            {
                // Any failure opening the remote hive or key lands here. isWindowsBaseInstalled
                // keeps whatever value it had reached.
                isDesiredPlugInInstalled = false;
                Program.Logger.Error("Unexpected exception while opening 'HKLM\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall' on node '" + nodeName + "'. The error is : " + openUninstallException.Message);
                string exceptionMessage = "Make sure that '" + nodeName + "' is on the network, has remote administration enabled, and that the Remote Registry service is running";
                Program.Logger.Error(exceptionMessage);
            }

            Program.Logger.Debug("Determined that the base client " + (isWindowsBaseInstalled ? "is" : "is not") + " installed and the desired plug-in " + (isDesiredPlugInInstalled ? "is" : "is not") + " installed on node '" + nodeName + "'");
        }

        /// <summary>
        /// Returns false in test mode. Otherwise it checks whether a service named agentServiceName
        /// exists on nodeName. Existence, not running state, decides the result.
        /// </summary>
        internal bool IsAgentInstalledOnNode(string nodeName, string agentServiceName, ClusterConfigWizard.VirtualClientTypes clientType)
        {
            if (ClusterConfigWizard.USE_TEST_DATA)
            {
                return false;
            }

            bool isAgentInstalled = false;

            try
            {
                System.ServiceProcess.ServiceController svc = new System.ServiceProcess.ServiceController(agentServiceName, nodeName);
                // Reading ServiceHandle opens the service and throws when it does not exist on
                // that machine. In that case control goes to the catch and the result stays false.
                if ((null != svc) && (null != svc.ServiceHandle))
                {
                    Program.Logger.Info("The agent '" + agentServiceName + "' was found to be installed on node '" + nodeName + "'");
                    isAgentInstalled = true;
                    svc.Close();
                }
            }
            catch (Exception e)
            {
                // Unreachable nodes, missing services and access failures all end here as not
                // installed.
                isAgentInstalled = false;
                Program.Logger.Warn("The agent '" + agentServiceName + "' was not found to be installed on node '" + nodeName + "' due to the following error: " + e.Message);
            }

            return isAgentInstalled;
        }

        #endregion Utility
        #region Static Utility
        /// <summary>
        /// Static, so it can run before any instance or provider exists. It returns true in test
        /// mode. Otherwise true only when the cluster service exists on the node and its status is
        /// Running.
        /// </summary>
        internal static bool IsClusterServiceRunning(string nodeName)
        {
            if (ClusterConfigWizard.USE_TEST_DATA)
            {
                return true;
            }

            bool isRunning = false;

            try
            {
                System.ServiceProcess.ServiceController svc = null;
                // Null, empty or whitespace means the local machine. nodeName is then replaced
                // only to make the log text readable.
                if (string.IsNullOrWhiteSpace(nodeName))
                {
                    svc = new System.ServiceProcess.ServiceController(ClusterConstants.ClusterServiceName);
                    nodeName = "<local node>";
                }
                else
                {
                    svc = new System.ServiceProcess.ServiceController(ClusterConstants.ClusterServiceName, nodeName);
                }

                // A service in any state other than Running, such as StartPending or Stopped,
                // returns false with a warning naming that state.
                if ((null != svc) && (null != svc.ServiceHandle))
                {
                    if (System.ServiceProcess.ServiceControllerStatus.Running == svc.Status)
                    {
                        isRunning = true;
                        Program.Logger.Info("The 'Cluster Service' is installed and 'Running' on node '" + nodeName + "'");
                    }
                    else
                    {
                        isRunning = false;
                        Program.Logger.Warn("The 'Cluster Service' is installed on node '" + nodeName + "' but is not in the required 'Running' state. It is in the '" + svc.Status.ToString() + "' state.");
                    }

                    svc.Close();
                }
                else
                {
                    isRunning = false;
                    Program.Logger.Warn("The 'Cluster Service' is not installed on node '" + nodeName + "'");
                }
            }
            catch (Exception e)
            {
                isRunning = false;
                Program.Logger.Warn("Unable to determine if the 'Cluster Service' is running on node '" + nodeName + "' due to the following error: " + e.Message);
            }

            return isRunning;
        }
        #endregion
        #region Cleaning Functions
        /// <summary>
        /// Empties the group and service lists so that the next read of each lazy getter rebuilds
        /// them from the provider. Networks, mount points and file servers are left untouched.
        /// Nothing happens when there is no provider.
        /// </summary>
        internal void ClearClusterData()
        {
            if (wmiClusterDataProvider != null)
            {
                wmiClusterDataProvider.ClearPluginsData();
                availabilityGroups.Clear();
                sqlGroups.Clear();
                sharepointGroups.Clear();
                clusterGroupServiceList.Clear();
                Program.Logger.Debug("Finished cleaning...");
            }
        }
        #endregion Cleaning Functions
        #region Retrieval Helpers
        /// <summary>
        /// Takes the first entry of the provider's cluster list. It falls back to
        /// ClusterConstants.NotAvailableStringConst when the provider or list is missing or empty.
        /// </summary>
        private void GetClusterName()
        {
            string value = ClusterConstants.NotAvailableStringConst;

            if ((null != wmiClusterDataProvider) && (null != wmiClusterDataProvider.WmiClusterList) && (0 < wmiClusterDataProvider.WmiClusterList.Count))
            {
                value = wmiClusterDataProvider.WmiClusterList[0].Name;
            }
            else
            {
                Program.Logger.Error("Unable to get the cluster name because the cluster list is invalid or empty.");
            }

            clusterName = value;
        }

        /// <summary>
        /// Reads the status of the same first cluster entry and falls back to
        /// ClusterConstants.NotAvailableStringConst.
        /// </summary>
        private void GetClusterStatus()
        {
            string value = ClusterConstants.NotAvailableStringConst;

            if ((null != wmiClusterDataProvider) && (null != wmiClusterDataProvider.WmiClusterList) && (0 < wmiClusterDataProvider.WmiClusterList.Count))
            {
                value = wmiClusterDataProvider.WmiClusterList[0].Status;

                // Only a real non-OK status warns. The fallback constant itself is not reported as
                // a bad state.
                if ((ClusterConstants.Cluster_Status_OK != value) && (ClusterConstants.NotAvailableStringConst != value))
                {
                    Program.Logger.Warn("Cluster '" + clusterName + "' was found to be in the '" + value + "' state. Unless corrected, this will not work as a valid cluster for configuration purposes.");
                }
            }
            else
            {
                Program.Logger.Error("Unable to get the cluster status because the cluster list is invalid or empty.");
            }

            clusterStatus = value;
        }

        /// <summary>
        /// Builds a fresh node list with install flags and IP addresses for every node that is not
        /// Down or Unknown. It probes each such node's registry through ArePluginsInstalled. The
        /// list is only returned, never stored in this object.
        /// </summary>
        public List<ClusterNode> RetrieveClusterNodeList()
        {
            List<ClusterNode> cns = new List<ClusterNode>();

            // The network interface list must be present and non-empty before any node is
            // processed, even for nodes that will not use it.
            if ((null != wmiClusterDataProvider) && (null != wmiClusterDataProvider.WmiClusterNetworkInterfaceList) && (0 < wmiClusterDataProvider.WmiClusterNetworkInterfaceList.Count))
            {
                if (null != wmiClusterDataProvider.WmiClusterNodeList)
                {
                    // Down and Unknown nodes are logged and left out of the returned list.
                    foreach (MSClusterNode clusterNode in wmiClusterDataProvider.WmiClusterNodeList)
                    {
                        //  we don't want to include the nodes that are down, we just can't do anything with them..
                        if ((ClusterNodeState.Down == clusterNode.State) || (ClusterNodeState.Unknown == clusterNode.State))
                        {
                            Program.Logger.Info("Cluster node '" + clusterNode.Name + "' is down or in an unknown state.");
                        }
                        else
                        {
                            // Always passed as false; nothing in this method sets it.
                            bool isSqlInstalled = false;
                            bool isWindowsBaseInstalled = false;
                            bool isOurDesiredPluginInstalled = false;
                            // One remote registry scan per usable node, so slow or unreachable
                            // nodes delay the whole list.
                            ArePluginsInstalled(clusterNode.Name, ref isWindowsBaseInstalled, ref isOurDesiredPluginInstalled);

                            ClusterNode tempClusterNode = new ClusterNode(clusterNode.Name, clusterNode.State, isWindowsBaseInstalled, isOurDesiredPluginInstalled, isSqlInstalled);
                            tempClusterNode.IsClusterOwner = clusterNode.IsClusterOwner;

                            tempClusterNode.MajorVersion = (int)clusterNode.MajorVersion;
                            tempClusterNode.MinorVersion = (int)clusterNode.MinorVersion;
                            // The OS name is derived from the numeric major and minor version,
                            // after they are cast to int.
                            tempClusterNode.OS = ClusterConfigWizard.GetBaseOSNameFromVersion(tempClusterNode.MajorVersion, tempClusterNode.MinorVersion, true);

                            /*  get our list of IP addresses for this cluster node  */
                            if (clusterNode.MajorVersion < 6)
                            {
                                //  MSCluster_ClusterNetworkInterface isn't supported on Windows 2003
                                Program.Logger.Info("Unable to collect IP related properties for node '" + clusterNode.Name + "'. This is expected on Windows 2003.");
                                // Nodes with major version below 6 get empty address lists,
                                // because their network interfaces are not queried.
                                tempClusterNode.IPv4AddressList = new List<string>();
                                tempClusterNode.IPv6AddressList = new List<string>();
                            }
                            else
                            {
                                // All interfaces whose Node string exactly equals the node name
                                // contribute their addresses. A node with two interfaces gets both
                                // sets appended in list order.
                                foreach (MSClusterNetworkInterface msCNetworkInterface in wmiClusterDataProvider.WmiClusterNetworkInterfaceList)
                                {
                                    if (null == msCNetworkInterface.Node)
                                    {
                                        Program.Logger.Error("Invalid Node property for '" + msCNetworkInterface.Name + "'.");
                                    }
                                    else if (true == msCNetworkInterface.Node.Equals(tempClusterNode.Name))
                                    {
                                        // The lists are created only when the ClusterNode
                                        // constructor left them null, so existing entries are
                                        // appended to rather than replaced.
                                        if (null == tempClusterNode.IPv4AddressList)
                                        {
                                            tempClusterNode.IPv4AddressList = new List<string>();
                                        }

                                        for (int i = 0; i < msCNetworkInterface.IPv4AddressArray.Length; i++)
                                        {
                                            tempClusterNode.IPv4AddressList.Add(msCNetworkInterface.IPv4AddressArray[i]);
                                        }

                                        if (null == tempClusterNode.IPv6AddressList)
                                        {
                                            tempClusterNode.IPv6AddressList = new List<string>();
                                        }

                                        for (int i = 0; i < msCNetworkInterface.IPv6AddressArray.Length; i++)
                                        {
                                            tempClusterNode.IPv6AddressList.Add(msCNetworkInterface.IPv6AddressArray[i]);
                                        }
                                    }
                                }
                            }

                            Program.Logger.Info(string.Format("Adding the following cluster node to our list: name = {0}, state = {1}, base client installed = {2}, plug-in installed = {3}", tempClusterNode.Name, tempClusterNode.State, tempClusterNode.IsWindowsBaseClientInstalled, tempClusterNode.IsDesiredPlugInInstalled));
                            cns.Add(tempClusterNode);
                        }
                    }
                }
                else
                {
                    Program.Logger.Error("Unable to get the cluster node list because the cluster node list is invalid.");
                }
            }
            else
            {
                Program.Logger.Error("Unable to get the cluster node list because the cluster network interface list is invalid or empty.");
            }

            return cns;
        }

        /// <summary>
        /// Clears the list first, so a missing provider or CSV list leaves it empty. Each CSV name
        /// becomes one mount point, in provider order.
        /// </summary>
        private void RetrieveClusterCSVMountList()
        {
            clusterMountPoints.Clear();
            if ((null != wmiClusterDataProvider) && (null != wmiClusterDataProvider.WmiClusterCSVList))
            {
                foreach (MSClusterCSV clusterCSV in wmiClusterDataProvider.WmiClusterCSVList)
                {
                    Program.Logger.Info("Adding '" + clusterCSV.Name + "' to the list of CSV mount points.");
                    clusterMountPoints.Add(clusterCSV.Name);
                }
            }
            else
            {
                Program.Logger.Error("Unable to retrieve the list of CSV mount points because our WMI connection is invalid");
            }
        }

        /// <summary>
        /// Rebuilds sqlGroups from the provider, one SqlGroup per provider entry. The service-name
        /// argument is a fixed literal here.
        /// </summary>
        private void RetriveClusterSqlGroupList()
        {
            sqlGroups.Clear();
            if ((null != wmiClusterDataProvider) && (null != wmiClusterDataProvider.WmiSqlGroupList))
            {
                foreach (MSSqlGroup sqlGroup in wmiClusterDataProvider.WmiSqlGroupList)
                {
                    SqlGroup csvQLGroup = new SqlGroup(sqlGroup.Name, sqlGroup.Listeners, sqlGroup.IsInUse, sqlGroup.Nodes, "service Name", sqlGroup.CurrentOwner,sqlGroup.ShareDisks, sqlGroup.ClusterGroupService);
                    Program.Logger.Info("Adding '" + csvQLGroup.Name + "' to the list of SQL groups.");
                    sqlGroups.Add(csvQLGroup);
                }
            }
            else
            {
                Program.Logger.Error("Unable to retrieve the list of cluster SQL groups because our WMI connection is invalid");
            }
        }

        /// <summary>
        /// Rebuilds availabilityGroups from the provider. Each group also takes IpAddresses and
        /// DnsNames from its ClusterGroupService.
        /// </summary>
        private void RetrieveClusterAvailabilityGroupList()
        {
            availabilityGroups.Clear();
            if ((null != wmiClusterDataProvider) && (null != wmiClusterDataProvider.WmiAvailabilityGroupList))
            {
                foreach (MSAvailabilityGroup availabilityGroup in wmiClusterDataProvider.WmiAvailabilityGroupList)
                {
                    AvailabilityGroup csvAvailabilityGroup = new AvailabilityGroup(availabilityGroup.Name, availabilityGroup.Listeners, availabilityGroup.IsInUse, availabilityGroup.Nodes, availabilityGroup.ResourceName,availabilityGroup.CurrentOwner,availabilityGroup.ClusterGroup,availabilityGroup.ResourceNetworkName);
                    // Assumes each provider group carries a ClusterGroupService; a null one would
                    // throw out of this loop.
                    csvAvailabilityGroup.IpAddresses = availabilityGroup.ClusterGroupService.IpAddresses;
                    csvAvailabilityGroup.DnsNames = availabilityGroup.ClusterGroupService.DnsNames;
                    Program.Logger.Info(string.Format("Adding '{0}' to the list of availability groups. Cluster group = '{1}'; Cluster Resource Network Name = '{2}'", csvAvailabilityGroup.Name, availabilityGroup.ClusterGroup, availabilityGroup.ResourceNetworkName));
                    availabilityGroups.Add(csvAvailabilityGroup);
                }
            }
            else
            {
                Program.Logger.Error("Unable to retrieve the list of cluster availability groups because our WMI connection is invalid");
            }
        }

        /// <summary>
        /// Rebuilds sharepointGroups from the provider in the same way as the SQL list, again with
        /// a fixed literal service name.
        /// </summary>
        private void RetrieveClusterSharepointGroupList()
        {
            sharepointGroups.Clear();
            if ((null != wmiClusterDataProvider) && (null != wmiClusterDataProvider.WmiSharepointGroupList))
            {
                foreach (MSSharepointGroup sharepointGroup in wmiClusterDataProvider.WmiSharepointGroupList)
                {
                    SharepointGroup csvSharepointGroup = new SharepointGroup(sharepointGroup.Name, sharepointGroup.Listeners, sharepointGroup.IsInUse, sharepointGroup.Nodes, "Service Name",sharepointGroup.CurrentOwner,sharepointGroup.ShareDisks, sharepointGroup.ClusterGroupService);
                    Program.Logger.Info("Adding '" + csvSharepointGroup.Name + "' to the list of SharePoint groups.");
                    sharepointGroups.Add(csvSharepointGroup);
                }
            }
            else
            {
                Program.Logger.Error("Unable to retrieve the list of cluster SharePoint groups because our WMI connection is invalid");
            }
        }

        /// <summary>
        /// Copies the provider's agent objects as they are, without wrapping them, so the same
        /// objects are shared with the provider.
        /// </summary>
        private void RetrieveClusterAgentsList()
        {
            clusterAgents.Clear();
            if ((null != wmiClusterDataProvider) && (null != wmiClusterDataProvider.WmiClusterGroupAgents))
            {
                foreach (MSClusterGroupAgent csvClusterAgent in wmiClusterDataProvider.WmiClusterGroupAgents)
                {
                    Program.Logger.Info("Adding '" + csvClusterAgent.BackupAgentName + "' to the list of cluster agents.");
                    clusterAgents.Add(csvClusterAgent);
                }
            }
            else
            {
                Program.Logger.Error("Unable to retrieve the list of cluster agents because our WMI connection is invalid");
            }
        }

        /// <summary>
        /// Builds the new networks in a separate list and assigns it only after every entry
        /// succeeds. An exception part way through leaves the previous clusterNetworks in place.
        /// </summary>
        private void RetrieveClusterNetworkList()
        {
            List<ClusterNetwork> CSVClusterNetworks = new List<ClusterNetwork>();

            if ((null != wmiClusterDataProvider) && (null != wmiClusterDataProvider.WmiClusterNetworkList))
            {
                try
                {
                    ClusterNetwork csvClusterNetwork;
                    foreach (MSClusterNetwork clusterNetwork in wmiClusterDataProvider.WmiClusterNetworkList)
                    {
                        csvClusterNetwork = new ClusterNetwork(clusterNetwork.Name, clusterNetwork.Address, clusterNetwork.AddressMask, clusterNetwork.Ipv4Addresses, clusterNetwork.Ipv4PrefixLengths, clusterNetwork.Ipv6Addresses, clusterNetwork.Ipv6PrefixLengths, clusterNetwork.State, clusterNetwork.Role);
                        Program.Logger.Info("Adding '" + csvClusterNetwork.Name + "' to the list of cluster networks.");
                        CSVClusterNetworks.Add(csvClusterNetwork);
                    }

                    // Replaces the field with a new list object. Lists obtained earlier from
                    // ClusterNetworks are not updated.
                    clusterNetworks = CSVClusterNetworks;
                }
                catch (Exception e)
                {
                    Program.Logger.Error("Unable to create the list of cluster networks due to the following error: " + e.Message);
                }
            }
            else
            {
                Program.Logger.Error("Unable to create the list of cluster networks because our WMI connection is invalid");
            }
        }

        /// <summary>
        /// Wraps each provider group service in a ClusterGroupService. Like the network list, it
        /// swaps in a new list object only after the whole loop succeeds.
        /// </summary>
        private void RetrieveClusterGroupServices()
        {
            Logging.LogCreate().Debug(System.Reflection.MethodBase.GetCurrentMethod().Name);
            List<ClusterGroupService> csvClusterGroupServices = new List<ClusterGroupService>();
            if ((null != wmiClusterDataProvider) && (null != wmiClusterDataProvider.WmiClusterGroupServices))
            {
                try
                {
                    MSClusterGroupService tempClusterGroupService;
                    ClusterGroupService tempCSVClusterGroupService;

                    foreach (MSClusterGroupService clusterGroupService in wmiClusterDataProvider.WmiClusterGroupServices)
                    {
                        tempClusterGroupService = clusterGroupService;
                        tempCSVClusterGroupService = new ClusterGroupService(tempClusterGroupService);
                        Program.Logger.Debug("Adding '" + tempCSVClusterGroupService.Name + "' of type '" + tempCSVClusterGroupService.ClusterGroupType.ToString() + "' to the list of cluster group services.");
                        csvClusterGroupServices.Add(tempCSVClusterGroupService);
                    }

                    clusterGroupServiceList = csvClusterGroupServices;
                }
                catch (Exception e)
                {
                    Program.Logger.Error("Unable to create the list of cluster group services due to the following error: " + e.Message);
                }
            }
            else if (ClusterConfigWizard.USE_TEST_DATA)
            {
                // Reached only when the provider has no group-service list and test mode is on. It
                // produces exactly two entries, one file server and one generic service.
                MSClusterGroupService tempClusterGroupService;
                ClusterGroupService tempCSVClusterGroupService;

                tempClusterGroupService = new MSClusterGroupService();
                tempClusterGroupService.Name = "Test FileServer Group Service";
                tempCSVClusterGroupService = new ClusterGroupService(tempClusterGroupService);
                tempCSVClusterGroupService.ClusterGroupType = MSClusterGroupService.ClusterGroupTypes.FileServer;
                csvClusterGroupServices.Add(tempCSVClusterGroupService);

                tempClusterGroupService = new MSClusterGroupService();
                tempClusterGroupService.Name = "Test Generic Group Service";
                tempCSVClusterGroupService = new ClusterGroupService(tempClusterGroupService);
                tempCSVClusterGroupService.ClusterGroupType = MSClusterGroupService.ClusterGroupTypes.GenericService;
                csvClusterGroupServices.Add(tempCSVClusterGroupService);

                clusterGroupServiceList = csvClusterGroupServices;
            }
            else
            {
                Program.Logger.Error("Unable to create the list of cluster group services because our WMI connection is invalid");
            }
        }

        /// <summary>
        /// Depends on ClusterName, which may itself fetch the name from the provider first.
        /// </summary>
        private void RetrieveClusterFileServers()
        {
            clusterFileServers.Clear();
            // The Clear above affects the old list object only. The field is then replaced by
            // whatever list GetFileServersByCluster returns.
            clusterFileServers = FileServerBrowse.GetFileServersByCluster(ClusterName);
        }

        /// <summary>
        /// Picks the network to use for the agent in three steps. It starts with the first network,
        /// moves to the last one whose role is internal-and-client, then prefers the network the
        /// agent names, matched without regard to case. The choice is stored straight into the
        /// field.
        /// </summary>
        private void GetSelectedClusterNetwork()
        {
            // With no networks, nothing is stored and selectedClusterNetwork keeps its previous
            // value.
            if (1 > ClusterNetworks.Count)
            {
                Program.Logger.Error("Unable to get the selected cluster network because there are no cluster networeks available.");
                return;
            }

            // Reading ClusterNetworks may trigger RetrieveClusterNetworkList when the list is
            // empty.
            ClusterNetwork tempClusterNetwork = ClusterNetworks[0];

            // Use the first cluster network until we know what network this node has been given for communication with
            // Garladex. This is all runtime determinations, so there is no data entry provided for it.
            foreach (ClusterNetwork network in ClusterNetworks)
            {
                //  network is our default..
                if (ClusterNetworkRole.ClusterNetworkRoleInternalAndClient == network.Role)
                {
                    // The loop does not break, so with networks A and C both having the
                    // internal-and-client role, C is chosen.
                    tempClusterNetwork = network;
                }
            }

            if( null != clusterAgent )
            {
                // The agent's stored network name, when initialized, overrides the role-based
                // choice.
                if (false == ClusterConfigWizardData.IsStringUninitialized(clusterAgent.SelectedClusterNetwork))
                {
                    try
                    {
                        foreach (ClusterNetwork network in ClusterNetworks)
                        {
                            // Case-insensitive through ToUpper, and the first match wins. Example:
                            // agent value "public" matches a network named "Public".
                            if (true == network.Name.ToUpper().Equals(clusterAgent.SelectedClusterNetwork.ToUpper()))
                            {
                                tempClusterNetwork = network;
                                Program.Logger.Debug("Setting selected cluster network as '" + tempClusterNetwork.Name + "'");
                                break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Program.Logger.Error("Unable to get the selected cluster network due to the following error: " + e.Message + ". We will use the first one found: '" + tempClusterNetwork.Name + "'");
                    }
                }
                else
                {
                    Program.Logger.Warn("Unable to get the selected cluster network because the cluster group agent does not have a selected cluster network. We will use the first one found: '" + tempClusterNetwork.Name + "'");
                }
            }
            else
            {
                Program.Logger.Warn("Unable to get the selected cluster network because the cluster group agent is invalid.. We will use the first one found: '" + tempClusterNetwork.Name + "'");
            }

            Program.Logger.Info("Setting selected cluster network '" + tempClusterNetwork.Name + "'.");
            // The field is set directly, bypassing the SelectedClusterNetwork setter and its log
            // line.
            selectedClusterNetwork = tempClusterNetwork;
        }

        internal void GetGarladexServerName()
        {
            string value = string.Empty;

            if (false == ClusterConfigWizard.USE_TEST_DATA)
            {
                if (null != clusterAgent)
                {
                    try
                    {
                        System.Net.IPAddress parsedAddress;
                        // TryParse reports failure through its return value, so the catch here
                        // only covers other errors, such as a failing agent property read.
                        bool isIPAddress = System.Net.IPAddress.TryParse(clusterAgent.GarladexServerName, out parsedAddress);

                        //  not an IP address, therefore it must be a name..
                        if (!isIPAddress)
                        {
                            value = clusterAgent.GarladexServerName;
                        }
                    }
                    catch (Exception e)
                    {
                        Program.Logger.Error(string.Format(Properties.Resources.Error_Unable_Get_Server_Name, ApplicationConfig.AppShortName, e.Message));
                    }
                }
                else
                {
                    Program.Logger.Error(string.Format(Properties.Resources.Error_Unable_Get_Server_Name_Invalid_Agent, ApplicationConfig.AppShortName));
                }
            }

            Program.Logger.Info(string.Format(Properties.Resources.Info_Setting_Server_Name, ApplicationConfig.AppShortName, value));
            // An empty result is stored too. Because the GarladexServerName getter re-runs this
            // while the value is uninitialized, repeated reads may repeat this lookup.
            garladexServerName = value;
        }

        internal void GetGarladexServerIP()
        {
            string value = string.Empty;

            if (false == ClusterConfigWizard.USE_TEST_DATA)
            {
                if (null != clusterAgent)
                {
                    try
                    {
                        System.Net.IPAddress parsedAddress;
                        bool isIPAddress = System.Net.IPAddress.TryParse(clusterAgent.GarladexServerName, out parsedAddress);

                        //  this is an IP address..
                        if (isIPAddress)
                        {
                            value = clusterAgent.GarladexServerName;
                        }
                    }
                    catch (Exception e)
                    {
                        Program.Logger.Error(string.Format(Properties.Resources.Error_Unable_Get_Server_IP, ApplicationConfig.AppShortName, e.Message));
                    }
                }
                else
                {
                    Program.Logger.Error(string.Format(Properties.Resources.Error_Unable_Get_Server_IP_Invalid_Agent, ApplicationConfig.AppShortName));
                }
            }

            Program.Logger.Info(string.Format(Properties.Resources.Info_Setting_Server_IP, ApplicationConfig.AppShortName, value));
            garladexServerIP = value;
        }

        /// <summary>
        /// Chooses an initial var directory by plug-in type. Only Hyper-V produces a value: the CSV
        /// owned by the local node, otherwise the first CSV. Every other case stores an empty
        /// string.
        /// </summary>
        private void RetrievePreferredVarDirectory()
        {
            string value = string.Empty;

            switch (WizardData.CurrentPlugInType)
            {
                case PlugIn.PlugInTypes.HyperV:

                    if ((null != wmiClusterDataProvider) && (null != wmiClusterDataProvider.WmiClusterCSVList))
                    {
                        // find one who's owner is the local node..
                        foreach (MSClusterCSV csv in wmiClusterDataProvider.WmiClusterCSVList)
                        {
                            // Owner and local node names are compared in upper case, so "NODE1"
                            // matches "node1". The first owned CSV is used.
                            if (true == csv.OwnerNode.ToUpper().Equals(wmiClusterDataProvider.LocalNodeName.ToUpper()))
                            {
                                value = csv.Name;
                                break;
                            }
                        }

                        // just return the first one..
                        if ((true == ClusterConfigWizardData.IsStringUninitialized(value)) && (0 < wmiClusterDataProvider.WmiClusterCSVList.Count))
                        {
                            // With no CSV owned by this node, the first CSV in provider order is
                            // used. Only an empty CSV list leaves the value empty.
                            value = wmiClusterDataProvider.WmiClusterCSVList[0].Name;
                        }

                        Program.Logger.Info("Setting HyperV preferred var dir to '" + value + "'.");
                    }

                    break;

                // These plug-in types have no initial var directory, so the stored mount point
                // stays empty.
                case PlugIn.PlugInTypes.FailoverFileServer:
                case PlugIn.PlugInTypes.ProxyFileServer:
                case PlugIn.PlugInTypes.ExchangeDAG:
                case PlugIn.PlugInTypes.SQLAlwaysOn:
                case PlugIn.PlugInTypes.SQL:
                case PlugIn.PlugInTypes.SAP:
                case PlugIn.PlugInTypes.SharePoint:
                case PlugIn.PlugInTypes.SharePointAlwaysOn:
                    Program.Logger.Info("No initial preferred var directory for " + WizardData.CurrentPlugInType.ToString() + " plug-in");
                    break;

                // Unknown usually means the plug-in has not been chosen yet when this runs. The
                // empty value lets a later read try again.
                case PlugIn.PlugInTypes.Unknown:

                    Program.Logger.Warn("'Unknown' PlugInType specified in ConfigClusterData.RetrievePreferredVarDirectory() - probably being called too early.");
                    break;

                default:

                    Program.Logger.Warn("Unspecified PlugInType specified in ConfigClusterData.RetrievePreferredVarDirectory().");
                    break;
            }

            // Assigned to the field directly, so the SelectedClusterMountPoint setter's debug log
            // is not written.
            selectedClusterMountPoint = value;
        }

        #endregion Retrieval Helpers

    }
}

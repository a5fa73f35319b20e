/*
 * Holds the state that the cluster configuration wizard shares across its steps: one
 * ClusterConfigData for the cluster, the node list, the plug-in list and the current plug-in, the
 * server settings, and the virtual client values. The constructor creates the server settings and
 * the single cluster data object. InitPlugInList probes the local registry and pin files for each
 * plug-in, and RetrieveInitialClusterInformation loads the node list. SetPlugInType then picks a
 * plug-in, reads its command file settings, sets the client type and name, and refreshes each
 * node's install flags and proxy index. The Do... checks read those per-node flags, and
 * GetGarladexServerSettings merges cluster values into the shared server settings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.IO;
using Microsoft.Win32;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.WMI.CIMv2;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// One instance holds the wizard's state for the whole run. Most methods read or write
    /// CurrentClusterData, ClusterNodes or the current plug-in, so the constructor, InitPlugInList
    /// and RetrieveInitialClusterInformation set up what SetPlugInType and the Do... checks later
    /// read.
    /// </summary>
    internal class ClusterConfigWizardData : WizardDataBase
    {
        #region private data members
        /// <summary>
        /// All four wizard enums start at Unknown. SetUpDefaultValues resets ClusterConfigOption,
        /// CompletionStatus (to NotStarted) and ConfigSelection. virtualClientType is assigned per
        /// plug-in inside SetPlugInType.
        /// </summary>
        private ClusterConfigWizard.VirtualClientTypes virtualClientType = ClusterConfigWizard.VirtualClientTypes.Unknown;
        private ClusterConfigWizard.ClusterConfigOptions configOption = ClusterConfigWizard.ClusterConfigOptions.Unknown;
        private ClusterConfigWizard.CompletionStatus completionStatus = ClusterConfigWizard.CompletionStatus.Unknown;
        private ClusterConfigWizard.ConfigSelection configSelection = ClusterConfigWizard.ConfigSelection.Unknown;

        // Used to determine whether to display the 'change virtual client' link/text
        private bool doMultipleClustersExist = false;

        // The text displayed in the wizard (i.e. "Windows 2008 Failover Cluster" or "Exchange DAG")
        private string clusterTypeDescription = string.Empty;

        /// <summary>
        /// Short cluster label that SetPlugInType sets for each plug-in: DAG wording for Exchange
        /// DAG and title-cased cluster wording for the others. It is inserted into the error text
        /// that RetrieveInitialClusterInformation shows, and it stays empty until a plug-in is
        /// selected.
        /// </summary>
        private string clusterTypeDescriptionAbbrev = string.Empty;

        // The name of the cluster client
        private string virtualClientName = string.Empty;

        // Used during the network setting stage and by the validator
        private bool isIPv4 = true;

        // Used to cache the settings in the ConfigValidChangeClusterClient wizard step (edit virtual client settings)
        private string avInstallDirBin = string.Empty;
        /// <summary>
        /// Backs GarladexInstVarDir. SetPlugInType reads the Hyper-V command file under it, and
        /// VarDirectoryPath returns it without its trailing backslash when the chosen proxy is the
        /// local node. Its sibling avInstallDirBin backs GarladexInstSysDir, which is used for pin
        /// file paths.
        /// </summary>
        private string avInstallDirVar = string.Empty;

        // Used to cache the settings in the ConfigValidChangeClusterClient wizard step (change CSV ownership)
        private bool changeCSVownership = false;

        // Used to cache the settings in the ConfigValidchangeClusterClient wizard step (change multiple proxy node selections)
        private bool checkMultiProxyEnabled = false;

        // Whether the cluster is configured without an IP address
        private bool isIpLessClusterConfiguration = false;

        // The node that was selected for the client owner when doing a new configuration
        private string proxyNodeSelected = string.Empty;

        // The owner node of the cluster client when reconfiguring an existing proxy configuration
        private string proxyNodeExisting = string.Empty;

        /// <summary>
        /// Written by VarDirectoryPath on every call: it is emptied first and then set to the local
        /// or UNC var path, so it holds the result of the latest call only.
        /// </summary>
        private string installPath = string.Empty;

        #region local base plug-in data

        /// <summary>
        /// Stays Unknown until SetPlugInType finishes with a known type. SetPlugInType puts it back
        /// to Unknown when the plug-in's settings can't be read or the type is refused for this OS.
        /// DetermineClusterStorageType uses it for its plug-in-specific storage cases.
        /// </summary>
        private PlugIn.PlugInTypes currentPlugInType = PlugIn.PlugInTypes.Unknown;

        // Points to a PlugIn in the list
        private PlugIn currentPlugIn = null;

        // The list of plug-ins
        private List<PlugIn> plugInList = new List<PlugIn>();

        #endregion local base plug-in data

        #region local cluster data
        /// <summary>
        /// Holds at most one ClusterConfigData, and Max_Num_Clusters is the initial capacity.
        /// CurrentClusterData yields null whenever the count is not exactly one, for example after
        /// the constructor's catch clears the list.
        /// </summary>
        private List<ClusterConfigData> clusterDataList = new List<ClusterConfigData>(ClusterConfigWizardData.Max_Num_Clusters);

        // This list contains a list of nodes that are in the current cluster
        private List<ClusterNode> clusterNodes = new List<ClusterNode>();
        /// <summary>
        /// Summary of node agent state, recomputed by DetermineInstalledNodes at the end of every
        /// SetPlugInType call that gets past the settings retrieval.
        /// </summary>
        private NodesInstalled whatNodesInstalled = NodesInstalled.Unknown;

        // The name of the node on which this app is running
        private String localNodeName = String.Empty;
        #endregion local cluster data

        #region local server data
        /// <summary>
        /// The constructor creates the first instance. GetGarladexServerSettings later replaces it
        /// wholesale, and may set it to null when the cluster data yields no settings.
        /// </summary>
        private GarladexServerSettings garladexServerSettings = null;

        #endregion local server data

        /// <summary>
        /// Kept apart from ClusterConfigData.StorageType. DetermineClusterStorageType writes only
        /// that other value, so this one changes only through StorageSubType.
        /// </summary>
        private Win12StorageType storageSubType = Win12StorageType.CSV;
        internal const int Max_Num_Clusters = 1;  // we only manage a single cluster
        #endregion private data members

        #region public data members
        /// <summary>
        /// The setter logs the old and new value before storing, and the other logging properties
        /// below follow the same pattern. The log text calls ToString on both values.
        /// </summary>
        internal ClusterConfigWizard.VirtualClientTypes VirtualClientType
        {
            get { return virtualClientType; }
            set
            {
                Program.Logger.Debug("Changing ClusterConfigWizardData.VirtualClientType from '" + virtualClientType.ToString() + "' to '" + value.ToString() + "'.");
                virtualClientType = value;
            }
        }

        internal Win12StorageType StorageSubType
        {
            get { return storageSubType; }
            set
            {
                Program.Logger.Debug("Changing Win12StorageType from '" + storageSubType.ToString() + "' to '" + value.ToString() + "'.");
                storageSubType = value;
            }
        }

        #region Cluster Plug-in Properties
        internal PlugIn.PlugInTypes CurrentPlugInType { get { return currentPlugInType; } }

        // The list of available plug-ins
        internal List<PlugIn> PlugInList { get { return plugInList; } }

        // The current plug-in
        internal PlugIn CurrentPlugIn { get { return currentPlugIn; } }
        #endregion Cluster Plug-in Properties

        #region Cluster Properties
        /// <summary>
        /// Returns the single entry of clusterDataList. It logs a warning and returns null when the
        /// list is empty or holds more than one entry, so callers that may run after a failed
        /// construction must test for null.
        /// </summary>
        internal ClusterConfigData CurrentClusterData
        {
            get
            {
                if ((clusterDataList.Count > 1) || (clusterDataList.Count <= 0))
                {
                    if (clusterDataList.Count > 1)
                    {
                        Program.Logger.Warn("There are multiple ClusterConfigData objects in our list - this is unexpected!");
                    }
                    else if (!(clusterDataList.Count > 0))
                    {
                        Program.Logger.Warn("There are no ClusterConfigData objects in our list!");
                    }

                    return null;
                }
                else
                    return clusterDataList[0];
            }
        }
        #endregion Cluster Properties

        #region wizard properties
        internal ClusterConfigWizard.ClusterConfigOptions ClusterConfigOption
        {
            get { return configOption; }
            set
            {
                Program.Logger.Debug("Changing ClusterConfigWizardData.ClusterConfigurationOption from '" + configOption.ToString() + "' to '" + value.ToString() + "'.");
                configOption = value;
            }
        }

        internal ClusterConfigWizard.ConfigSelection ConfigSelection
        {
            get { return configSelection; }
            set
            {
                Program.Logger.Debug("Changing ClusterConfigWizardData.ConfigSelection from '" + configSelection.ToString() + "' to '" + value.ToString() + "'.");
                configSelection = value;
            }
        }

        /// <summary>
        /// A plain flag with no change logging, unlike its neighbours. SetUpDefaultValues resets it
        /// to false.
        /// </summary>
        internal bool IsIpLessClusterConfiguration
        {
            get { return isIpLessClusterConfiguration; }
            set { isIpLessClusterConfiguration = value; }
        }

        internal ClusterConfigWizard.CompletionStatus CompletionStatus
        {
            get { return completionStatus; }
            set
            {
                Program.Logger.Debug("Changing ClusterConfigWizardData.CompletionStatus from '" + completionStatus.ToString() + "' to '" + value.ToString() + "'.");
                completionStatus = value;
            }
        }

        internal bool DoMultipleClustersExist { get { return doMultipleClustersExist; } }
        #endregion  wizard properties

        #region multi proxy change properties

        // These are the currently configured nodes, either in the XML or registry
        internal List<ClusterNode> ClusterNodes { get { return clusterNodes; } set { clusterNodes.Clear(); clusterNodes.AddRange(value); } }

        internal string ProxyNodeSelected { get { return proxyNodeSelected; } set { proxyNodeSelected = value; } }
        internal string ProxyNodeExisting { get { return proxyNodeExisting; } set { proxyNodeExisting = value; } }
        internal string InstallPath { get { return installPath; } set { installPath = value; } }
        /// <summary>
        /// One shared settings object. SetPlugInType passes its DefaultGarladexClusterVarDir to the
        /// plug-in, and GetGarladexServerSettings reads its old values as fallbacks before
        /// replacing it.
        /// </summary>
        internal GarladexServerSettings GarladexServerSettings { get { return garladexServerSettings; } set { garladexServerSettings = value; } }
        #endregion multi proxy change properties

        #region virtual client data properties
        internal string ClusterTypeDescriptionAbbrev { get { return clusterTypeDescriptionAbbrev; } set { clusterTypeDescriptionAbbrev = value; } }

        internal string VirtualClientName
        {
            get { return virtualClientName; }
            set
            {
                Program.Logger.Debug("Changing ClusterConfigWizardData.VirtualClientName from '" + virtualClientName.ToString() + "' to '" + value.ToString() + "'.");
                virtualClientName = value;
            }
        }

        internal bool IsIPv4
        {
            get { return isIPv4; }
            set
            {
                Program.Logger.Debug("Changing ClusterConfigWizardData.IsIPv4 from '" + isIPv4.ToString() + "' to '" + value.ToString() + "'.");
                isIPv4 = value;
            }
        }

        /// <summary>
        /// The install binary directory. IsPlugInPinFilePresent appends a plug-in's pin file name
        /// directly to this value, so it needs its trailing separator.
        /// </summary>
        internal string GarladexInstSysDir
        {
            get { return avInstallDirBin; }
            set
            {
                Program.Logger.Debug("Changing ClusterConfigWizardData.GarladexInstSysDir from '" + avInstallDirBin.ToString() + "' to '" + value.ToString() + "'.");
                avInstallDirBin = value;
            }
        }
        internal string GarladexInstVarDir
        {
            get { return avInstallDirVar; }
            set
            {
                Program.Logger.Debug("Changing ClusterConfigWizardData.GarladexInstVarDir from '" + avInstallDirVar.ToString() + "' to '" + value.ToString() + "'.");
                avInstallDirVar = value;
            }
        }
        /// <summary>
        /// Filled by SetPlugInType from the Hyper-V command file on Windows Server 2012 or newer.
        /// </summary>
        internal bool ChangeCSVownership
        {
            get { return changeCSVownership; }
            set
            {
                Program.Logger.Debug("Changing ClusterConfigWizardData.ChangeCSVownership from '" + changeCSVownership.ToString() + "' to '" + value.ToString() + "'.");
                changeCSVownership = value;
            }
        }

        /// <summary>
        /// Set to true by SetPlugInType when the Hyper-V command file lists at least one proxy node
        /// name.
        /// </summary>
        internal bool CheckMultiProxyEnabled
        {
            get { return checkMultiProxyEnabled; }
            set
            {
                Program.Logger.Debug("Changing ClusterConfigWizardData.CheckMultiProxyEnabled from '" + checkMultiProxyEnabled.ToString() + "' to '" + value.ToString() + "'.");
                checkMultiProxyEnabled = value;
            }
        }

        /// <summary>
        /// Static, so its value is shared by every ClusterConfigWizardData instance and outlives
        /// any single one. It starts true.
        /// </summary>
        internal static bool IsFirstTimeThrough { get { return isFirstTimeThrough; } set { isFirstTimeThrough = value; } }
        private static bool isFirstTimeThrough = true;

        internal NodesInstalled WhatNodesInstalled
        {
            get { return whatNodesInstalled; }
            set
            {
                Program.Logger.Debug("Changing ClusterConfigWizardData.WhatNodesInstalled from '" + whatNodesInstalled.ToString() + "' to '" + value.ToString() + "'.");
                whatNodesInstalled = value;
            }
        }

        internal String LocalNodeName
        {
            get { return localNodeName; }
            set
            {
                Program.Logger.Debug("Changing ClusterConfigWizardData.LocalNodeName from '" + localNodeName.ToString() + "' to '" + value.ToString() + "'.");
                localNodeName = value;
            }
        }

        /// <summary>
        /// Unknown is -1, so the other members number on from 0: NoNodesInstalled is 0,
        /// SomeNodesInstalled is 1 and AllNodesInstalled is 2. DetermineInstalledNodes never yields
        /// Unknown.
        /// </summary>
        internal enum NodesInstalled
        {
            Unknown = -1,
            NoNodesInstalled,
            SomeNodesInstalled,
            AllNodesInstalled
        }

        /// <summary>
        /// CSV is the first member (value 0) and also the initial value of storageSubType.
        /// </summary>
        internal enum Win12StorageType
        {
            CSV,
            SMB
        }

        #endregion virtual client data properties
        #endregion public data members

        /// <summary>
        /// Constructor
        /// </summary>
        internal ClusterConfigWizardData()
        {
            //this is expected to be done only once - otherwise the content will be destroyed!
             GarladexServerSettings = new GarladexServerSettings();
            // The settings object is assigned before ClusterConfigData is built with this, so it
            // already exists when that constructor runs. If that constructor throws, the list is
            // emptied, and CurrentClusterData returns null from then on.
            try
            {
                // Instead of calling SetUpDefaultValues() we will do this here
                ClusterConfigData newClusterDataObj = new ClusterConfigData(this);
                clusterDataList.Add(newClusterDataObj);
            }
            catch (Exception exc)
            {
                clusterDataList.Clear();
                Program.Logger.Error("The following error occurred while initializing the Wizard data: " + exc.Message);
            }
        }
        
        #region local plug-in methods
        /// <summary>
        /// Initializes the clusterDataList member 
        /// </summary>
        internal bool InitDataProvider()
        {
            // Returns false, without throwing, in both failure cases: when there is no single
            // cluster data object, and when ClusterConfigData.InitDataProvider throws. In the
            // second case the exception is logged together with the application name.
            bool retStatus = false;
            string errorMsg;

            try
            {
                if (CurrentClusterData != null)
                {
                    retStatus = CurrentClusterData.InitDataProvider();
                }
                else
                {
                    errorMsg = "Unable to reinitialize the current cluster data because it is invalid!";
                    Program.Logger.Error(errorMsg);
                }
            }
            catch (Exception exc)
            {
                retStatus = false;
                errorMsg = "Unable to create the required ClusterDataProvider object. "
                                 + string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName)
                                 + " is unable to continue.";
                Program.Logger.Error(errorMsg + " Due to the following error: " + exc.Message);
            }

            return retStatus;
        }

        /// <summary>
        /// Assigned the display fields specific to the cluster client.
        /// </summary>
        internal void AssignVirtualClientData()
        {
            ClusterConfigData wizardData = CurrentClusterData;
        }
        #endregion local wizard methods

        #region local plug-in methods
        /// <summary>
        /// Mark the specified plug-in type as the current plug-in
        /// </summary>
        /// <param name="plugInType"></param>
        /// <returns></returns>
        internal bool SetPlugInType(PlugIn.PlugInTypes plugInType)
        {
            // retStatus turns false only in the OS checks of the switch below. The
            // settings-retrieval failure returns false directly, before any node flags are
            // touched.
            bool retStatus = true;
            string errorMsg = string.Empty;
            bool isPlugInFound = false;

            // Re-selecting the current type returns at once, so command file settings and node
            // flags are not re-read. Because the failure paths reset the type to Unknown, a retry
            // after a failure runs the full body again.
            if (plugInType == CurrentPlugInType)
            {
                Program.Logger.Debug("Changing plug-in type to '" + plugInType.ToString() + "' results in no change. Skipping body of SetPlugInType()");
                return true;
            }

            // Selecting Unknown clears the type but leaves currentPlugIn pointing at the
            // previously selected plug-in object.
            if (plugInType == PlugIn.PlugInTypes.Unknown)
            {
                Program.Logger.Debug("Changing plug-in type to '" + plugInType.ToString() + "'. Skipping body of SetPlugInType()");
                currentPlugInType = plugInType;
                return true;
            }

            Program.Logger.Info("Changing plug-in type to '" + plugInType.ToString() + "'");

            // The PlugInType is distinct so it is possible to make this determination

            isPlugInFound = false;
            // plugInList keeps one entry per type. An existing entry, such as one built by
            // InitPlugInList with its IsInstalled flag, is reused. Otherwise a new PlugIn is
            // appended and becomes current.
            foreach (PlugIn plugIn in plugInList)
            {
                PlugIn objPlugIn = plugIn;
                if (objPlugIn.PlugInType == plugInType)
                {
                    isPlugInFound = true;
                    currentPlugIn = objPlugIn;
                    break;
                }
            }

            if (!isPlugInFound)
            {
                PlugIn newPlugIn = new PlugIn(plugInType, this);  // will initialize the new PlugIn with the available data
                plugInList.Add(newPlugIn);
                currentPlugIn = newPlugIn;
            }

            currentPlugInType = plugInType;

            // Reads CurrentPlugInType and OSVersion. On Win2012, for example, HyperV maps to CSV,
            // ExchangeDAG maps to SMB, and every other plug-in maps to Failover.
            DetermineClusterStorageType();

            // Runs after currentPlugInType is set and DetermineClusterStorageType has run, so the
            // plug-in reads its settings against the new type and storage. On failure
            // currentPlugInType returns to Unknown so that selecting the same type again retries.
            if (!currentPlugIn.RetrieveClientSettings(CurrentClusterData, GarladexServerSettings.DefaultGarladexClusterVarDir))
            {
                Program.Logger.Error("Unable to retrieve the required settings for '" + currentPlugIn.ShortNameUI + "'.");
                currentPlugInType = PlugIn.PlugInTypes.Unknown;
                return false;
            }

            // Now add in data specific to the plug-in
            TextInfo myTI = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo;
            // ToTitleCase uses the current thread culture, so the capitalisation of the cluster
            // label follows the user's locale. Each case sets the label, the client name resource
            // and VirtualClientType, and the node loop below branches on that type.
            switch (CurrentPlugInType)
            {
                case PlugIn.PlugInTypes.ExchangeDAG:
                    ClusterTypeDescriptionAbbrev = Properties.Resources.Cluster_DAG_Terminology;
                    VirtualClientName = Properties.Resources.Virtual_Client_Name_Exch_DAG;
                    // This will be treated like a Failover cluster client setup so the command file contents
                    // are the same despite being federated
                    VirtualClientType = ClusterConfigWizard.VirtualClientTypes.Federated;
                    break;
                // On Windows Server 2012 or newer this type is refused. The label is still set,
                // but VirtualClientType and VirtualClientName keep their previous values, and
                // retStatus false makes the method reset the type to Unknown at the end.
                case PlugIn.PlugInTypes.FailoverFileServer:
                    ClusterTypeDescriptionAbbrev = myTI.ToTitleCase(Properties.Resources.Cluster);
                    if (ClusterConfigWizard.IsWin2012OrNewer())
                    {
                        retStatus = false;
                        errorMsg = "Windows Server 2012/ Windows 8 or newer is not supported for the Cluster Failover File Server Plug-in";
                        Program.Logger.Warn(errorMsg);
                    }
                    else
                    {
                        VirtualClientType = ClusterConfigWizard.VirtualClientTypes.Failover;
                        VirtualClientName = Properties.Resources.Virtual_Client_Name_FS;
                    }
                    break;
                // This is the reverse of the check above: only 2012 or newer is accepted, and
                // there the client is set up as a physical proxy with the proxy file server name.
                case PlugIn.PlugInTypes.ProxyFileServer:
                    ClusterTypeDescriptionAbbrev = myTI.ToTitleCase(Properties.Resources.Cluster);
                    if (ClusterConfigWizard.IsWin2012OrNewer())
                    {
                        bool useProxy = false;
                        VirtualClientType = (useProxy ? ClusterConfigWizard.VirtualClientTypes.ProxyVirtual : ClusterConfigWizard.VirtualClientTypes.ProxyPhysical);
                        VirtualClientName = Properties.Resources.Virtual_Client_Name_FS_Proxy;
                    }
                    else
                    {
                        retStatus = false;
                        errorMsg = "The Cluster Proxy File Server Plug-in requires Windows Server 2012";
                        Program.Logger.Warn(errorMsg);
                    }
                    break;
                // On 2012 or newer, Hyper-V is a proxy client whose proxy nodes and CSV ownership
                // flag come from the command file. On older systems it is set up as a federated
                // client with the plain Hyper-V client name.
                case PlugIn.PlugInTypes.HyperV:
                    ClusterTypeDescriptionAbbrev = myTI.ToTitleCase(Properties.Resources.Cluster);
                    if (ClusterConfigWizard.IsWin2012OrNewer())
                    {
                        bool useProxy = false;
                        VirtualClientType = (useProxy ? ClusterConfigWizard.VirtualClientTypes.ProxyVirtual : ClusterConfigWizard.VirtualClientTypes.ProxyPhysical);
                        VirtualClientName = Properties.Resources.Virtual_Client_Name_HyperV_Proxy;
                        
                        StringBuilder isLocalFlagFound = new StringBuilder();
                        // Reads the proxy node list from the plug-in's command file under
                        // GarladexInstVarDir. The same isLocalFlagFound builder is then passed to
                        // the CSV ownership lookup.
                        List<String> proxyNodeNames = Utility.GetMultiProxyFlagValueFromCmdFile(ClusterConstants.multiProxyFlag, CurrentPlugIn.CmdFile, GarladexInstVarDir, isLocalFlagFound);
                        ChangeCSVownership = Utility.GetBooleanValueFromCmdFile(ClusterConstants.changeCSVownershipFlag, CurrentPlugIn.CmdFile, GarladexInstVarDir, isLocalFlagFound);

                        // An empty name list leaves CheckMultiProxyEnabled and every node's
                        // PreferredProxyIndex as they were. The fallback after the node loop can
                        // then make the local node the proxy.
                        if (proxyNodeNames.Count > 0)
                        {
                            Program.Logger.Debug("Proxy node list from cmd file: " + string.Join(", ", proxyNodeNames));
                            CheckMultiProxyEnabled = true;
                            // Every proxy name in the config should already have been added into the list of ClusterNodes
                            // during the physical wizard.. but just in case, let's check that as we find the node names in the cmd to set their index
                            foreach (ClusterNode clusterNode in ClusterNodes)
                            {
                                ClusterNode preloadedClusterNode = clusterNode;
                                int currProxyIndex = 0;
                                // currProxyIndex counts the non-local names of the list, so with a
                                // local node A and proxies B and C, A gets 0, B 1 and C 2.
                                foreach (string proxyName in proxyNodeNames)
                                {
                                    // Names are compared upper-cased and trimmed, so ' NodeB'
                                    // matches 'nodeb'. The counter is bumped before the match
                                    // test, so a matching non-local name gets its 1-based position
                                    // among the non-local names. Nodes missing from the list keep
                                    // their existing index.
                                    if (!proxyName.ToUpper().Trim().Equals(localNodeName.ToUpper().Trim()))
                                        currProxyIndex += 1;
                                    if (proxyName.ToUpper().Trim().Equals(preloadedClusterNode.Name.ToUpper().Trim()))
                                    {
                                        if (proxyName.ToUpper().Trim().Equals(localNodeName.ToUpper().Trim()))
                                        {
                                            preloadedClusterNode.PreferredProxyIndex = 0;
                                        }
                                        else
                                        {
                                            // The defined index from .cmd is for the local node as '0' and then all other proxy nodes after. The index will start at 1.
                                            preloadedClusterNode.PreferredProxyIndex = currProxyIndex;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        VirtualClientType = ClusterConfigWizard.VirtualClientTypes.Federated;
                        VirtualClientName = Properties.Resources.HyperV_Client_Name;
                    }
                    break;
                case PlugIn.PlugInTypes.SAP:
                    ClusterTypeDescriptionAbbrev = myTI.ToTitleCase(Properties.Resources.Cluster);
                    VirtualClientName = Properties.Resources.Virtual_Client_Name_SAP;
                    VirtualClientType = ClusterConfigWizard.VirtualClientTypes.Failover;
                    break;
                case PlugIn.PlugInTypes.SQL:
                    clusterTypeDescriptionAbbrev = myTI.ToTitleCase(Properties.Resources.Cluster);
                    VirtualClientName = Properties.Resources.SQL_Client_Name;
                    VirtualClientType = ClusterConfigWizard.VirtualClientTypes.Failover;
                    break;
                case PlugIn.PlugInTypes.SQLAlwaysOn:
                    ClusterTypeDescriptionAbbrev = myTI.ToTitleCase(Properties.Resources.Cluster);
                    VirtualClientName = Properties.Resources.SQLAlwaysOn_Client_Name;
                    VirtualClientType = ClusterConfigWizard.VirtualClientTypes.Federated;
                    break;
                case PlugIn.PlugInTypes.SharePoint:
                    ClusterTypeDescriptionAbbrev = myTI.ToTitleCase(Properties.Resources.Cluster);
                    VirtualClientName = Properties.Resources.SharePoint_Client_Name;
                    VirtualClientType = ClusterConfigWizard.VirtualClientTypes.Federated;
                    break;
                case PlugIn.PlugInTypes.SharePointAlwaysOn:
                    ClusterTypeDescriptionAbbrev = myTI.ToTitleCase(Properties.Resources.Cluster);
                    VirtualClientName = Properties.Resources.SharePoint_Alwayson_Client_Name;
                    VirtualClientType = ClusterConfigWizard.VirtualClientTypes.Federated;
                    break;
                case PlugIn.PlugInTypes.Lotus:
                    clusterTypeDescriptionAbbrev = myTI.ToTitleCase(Properties.Resources.Cluster);
                    VirtualClientName = Properties.Resources.Virtual_Client_Name_Lotus;
                    VirtualClientType = ClusterConfigWizard.VirtualClientTypes.Failover;
                    break;
                case PlugIn.PlugInTypes.Oracle:
                    clusterTypeDescriptionAbbrev = myTI.ToTitleCase(Properties.Resources.Cluster);
                    VirtualClientName = Properties.Resources.Virtual_Client_Name_Oracle;
                    VirtualClientType = ClusterConfigWizard.VirtualClientTypes.Failover;
                    break;
                case PlugIn.PlugInTypes.Unknown:
                    errorMsg = "Unexpected PlugInType of 'Unknown' was specified";
                    Program.Logger.Info(errorMsg);
                    break;
                // A type with no case of its own still has its plug-in and settings loaded above.
                // Only the label, name and client type stay unchanged, and retStatus stays true.
                default:
                    errorMsg = "Unknown PlugInType of '" + plugInType.ToString() + "' was specified";
                    Program.Logger.Warn(errorMsg);
                    break;
            }

            // The plug-in extension has changed so we update the installed status of all nodes.
            ClusterNode localNode = null;
            // Counts nodes whose PreferredProxyIndex is 0 or more. A negative index marks a node
            // that is not a proxy, which is the same test the proxy checks further down use.
            int numPreferredProxyNodes = 0;
            foreach (ClusterNode node in ClusterNodes)
            {
                bool baseAgentInstalled = false, plugInInstalled = false, isAgentInstalled = false;
                string errors = string.Empty;

                // With test data, the install flags set by SetUpDefaultValues are left untouched,
                // and only the proxy bookkeeping below runs.
                if (!ClusterConfigWizard.USE_TEST_DATA)
                {
                    // Federated and ProxyPhysical query the cluster for the backup agent service
                    // on each node. ProxyVirtual falls to default, so, like Failover, its nodes
                    // get IsAgentInstalled false.
                    switch (VirtualClientType)
                    {
                        // node.IsAgentInstalled is updated at the end of InitClusterData
                        case (ClusterConfigWizard.VirtualClientTypes.Federated):
                        case (ClusterConfigWizard.VirtualClientTypes.ProxyPhysical):
                            isAgentInstalled = CurrentClusterData.IsAgentInstalledOnNode(node.Name, CurrentClusterData.BackupAgentServiceName, VirtualClientType);
                            Program.Logger.Info("The cluster client of '" + CurrentClusterData.BackupAgentServiceName + "' was found to be " + (isAgentInstalled ? "installed" : "not installed"));
                            break;

                        case (ClusterConfigWizard.VirtualClientTypes.Failover):
                            // From an agent installation point of view, the clusterDataList can be considered valid since the service exists on disk - unlike 
                            // the two cases above which have to obtain the service via the cluster resource.

                            // The agent can't possibly be installed on this node since the client does not yet exist..
                            isAgentInstalled = false;
                            break;

                        case (ClusterConfigWizard.VirtualClientTypes.Unknown):
                            Program.Logger.Warn("Unexpected VirtualClientType found in ClusterConfigWizardData.SetPlugInType()!");
                            break;
                        default:
                            break;
                    }
                    node.IsAgentInstalled = isAgentInstalled;

                    // Both flags start false for every node before this call fills them by
                    // reference. The two log lines name the node only in their not-installed form.
                    CurrentClusterData.ArePluginsInstalled(node.Name, ref baseAgentInstalled, ref plugInInstalled);
                    Program.Logger.Info("The base windows client plug-in was found to be " + (baseAgentInstalled ? "installed" : "not installed on node '" + node.Name + "'"));
                    Program.Logger.Info("The plug-in '" + currentPlugIn.ShortNameUI + "' was found to be " + (plugInInstalled ? "installed" : "not installed on node '" + node.Name + "'"));
                    node.IsWindowsBaseClientInstalled = baseAgentInstalled;
                    node.IsDesiredPlugInInstalled = plugInInstalled;
                }

                if ((VirtualClientType == ClusterConfigWizard.VirtualClientTypes.ProxyPhysical) || (VirtualClientType == ClusterConfigWizard.VirtualClientTypes.ProxyVirtual))
                {
                    // Check to see if this is the local node since we set it as the preferred proxy if we can't find any already selected
                    if (node.Name.ToUpper().Trim().Equals(LocalNodeName.ToUpper().Trim()))
                    {
                        // The comparison ignores case and surrounding spaces, so the fallback
                        // below can still find the local node when the cluster and the machine
                        // report its name in different case.
                        localNode = node;
                        Program.Logger.Debug("Detemined that node '" + node.Name + "' is the local node");
                    }

                    // Check to see if any nodes are already configured to be proxies. If not we are going to assume the proxy node is the local node
                    // and that the config file has not been updated with the proxy node list entries yet.
                    if (node.PreferredProxyIndex >= 0)
                    {
                        ++numPreferredProxyNodes;
                        Program.Logger.Debug("Node '" + node.Name + "' was found to be a preferred proxy node");
                    }
                }
            }

            // Set the local node as the preferred only if the client type is a proxy and no other proxy nodes were found.
            // This is due to the cmd file that we are pre-populating not having a list of proxy nodes in it
            if ((VirtualClientType == ClusterConfigWizard.VirtualClientTypes.ProxyPhysical) || (VirtualClientType == ClusterConfigWizard.VirtualClientTypes.ProxyVirtual))
            {
                // Example: nodes A (local), B and C, with no index taken from the command file,
                // give numPreferredProxyNodes 0, so A becomes proxy index 0. If B already had
                // index 1, nothing changes and A keeps whatever index it had.
                if (numPreferredProxyNodes == 0)
                {
                    if (localNode != null)
                    {
                        Program.Logger.Info(string.Format("Setting the local node of '{0}' as the preferred proxy node", LocalNodeName));
                        localNode.PreferredProxyIndex = 0;
                    }
                    else
                    {
                        Program.Logger.Warn(string.Format("The cluster client type is 'Proxy' but there are no proxy nodes and the local node of '{0}' did not match any of the detected nodes", LocalNodeName));
                    }
                }
            }

            // Runs after the flags above are refreshed, so WhatNodesInstalled and
            // IsClusterEnvDirty reflect the new plug-in. It also runs when retStatus is false,
            // before the type is reset.
            DetermineInstalledNodes();

            if (!retStatus)
            {
                // Rejected PlugInType so return back to the 'unknown' type
                currentPlugInType = PlugIn.PlugInTypes.Unknown;
                Program.Logger.Error("Unable to set the new PlugInType to '" + plugInType.ToString() + "', return to the 'Unknown' PlugInType");
            }

            return retStatus;
        }
        #endregion local plug-in methods

        #region cluster config retrieval methods
        /// <summary>
        /// General type retrieval method. Useful in both remote client config and
        /// local check front-end logic.
        /// </summary>
        /// <returns>true, if we were able to successfully retrieve valid cluster information;
        /// false, otherwise</returns>
        internal bool RetrieveInitialClusterInformation()
        {
            // Returns true only when InitClusterData succeeds and IsClusterValid finds no invalid
            // element. Each failure path shows a modal error box before returning false.
            bool isClusterInfoRetrieved = false;
            string errorMsg = string.Empty;
            string configInfoErrorMsg = string.Empty;
            string clusterSummaryRetrieveErrorMsg = string.Empty;
            string errorDetailMsg = string.Empty;

            // 2012 can have multiple clusters, but 2008 can't. So there's no need to be able to support
            // more than a single instance of ClusterData.
            if (!ClusterConfigWizard.IsWin2012OrNewer() && DoMultipleClustersExist)
            {
                // To avoid any unintended consequences, we won't initialize the ClusterConfigData if there are multiple clusters.
                if (!ClusterConfigWizard.USE_TEST_DATA)
                {
                    // Only a warning is logged here, and not even that with test data. The method
                    // goes on with the single cluster data object.
                    clusterSummaryRetrieveErrorMsg = "It is not possible to have multiple clusters in a non-Windows Server 2012 environment!";
                    Program.Logger.Warn(clusterSummaryRetrieveErrorMsg);
                }
            }

            ClusterConfigData clusterData = CurrentClusterData;

            // For this, we can't directly depend on a known avClusterCfg.xml (if there is one) node names
            // for 2008 since the physical IP info is is not stored anywhere. 
            
            // Cluster type determination makes use of ClusterConfigWizard.OSVersion 
            // to return the correct cluster mode.
            DetermineClusterStorageType();

            // On failure, InitClusterData fills errorDetailMsg, which is shown after the generic
            // text. On success, errorMsg is cleared and then filled by IsClusterValid with the
            // list of invalid elements.
            if (clusterData.InitClusterData(ref errorDetailMsg))
            {
                errorMsg = string.Empty;
                isClusterInfoRetrieved = clusterData.IsClusterValid(ref errorMsg);
                if (isClusterInfoRetrieved)
                {
                    // Retrieve the non-static node information (physical ip addresses, node name, and agent installed)
                    if (!ClusterConfigWizard.USE_TEST_DATA)
                    {
                        // The shared ClusterNodes list is refreshed in place from the cluster,
                        // replacing any nodes from an earlier call. With test data, the nodes from
                        // SetUpDefaultValues stay.
                        ClusterNodes.Clear();
                        ClusterNodes.AddRange(clusterData.RetrieveClusterNodeList());
                    }
                }
                else
                {
                    // ClusterTypeDescriptionAbbrev is the label the last SetPlugInType call set,
                    // and it is empty if no plug-in has been selected yet.
                    configInfoErrorMsg = string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName)
                                    + " is unable to continue. Please check that the "
                                    + ClusterTypeDescriptionAbbrev
                                    + " environment is properly configured.\nThe following cluster elements are not valid:\n"
                                    + errorMsg;

                    // Use a modal msg box here since this is the first dialog the user sees.
                    System.Windows.Forms.MessageBox.Show(configInfoErrorMsg, string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }
            else
            {
                configInfoErrorMsg = string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName)
                                + " is unable to continue. Please check that the "
                                + ClusterTypeDescriptionAbbrev
                                + " environment is properly configured.\n"
                                + errorDetailMsg;

                // Use a modal msg box here since this is the first dialog the user sees.
                System.Windows.Forms.MessageBox.Show(configInfoErrorMsg, string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }

            return isClusterInfoRetrieved;
        }
        
        /// <summary>
        /// Retrieves the Garladex server settings and shows an error message if they
        /// could not be retrieved.
        /// </summary>
        /// <returns>true, if the server settings were successfully retrieved;
        /// false, otherwise</returns>
        internal bool RetrieveGarladexServerInformation()
        {
            // Turns a false result from GetGarladexServerSettings into a modal error. The text
            // comes from the Error_Unable_To_Continue resource, filled with the application name,
            // the short name and the detail message.
            bool retStatus = false;
            string errorMsg = string.Empty;
            string errorFooter = string.Empty;

            if (GetGarladexServerSettings(ref errorMsg))
            {
                retStatus = true;
            }

            if (!retStatus)
            {
                errorFooter = string.Format(Properties.Resources.Error_Unable_To_Continue,
                                            string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName),
                                            ApplicationConfig.AppShortName,
                                            errorMsg);
                System.Windows.Forms.MessageBox.Show(errorFooter,
                                                     string.Format(Properties.Resources.Application_Name, ApplicationConfig.AppShortName),
                                                     System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Error);
            }

            return retStatus;
        }

        /// <summary>
        /// Returns true for an empty node list, and false as soon as one node lacks the base
        /// Windows client. The flags read are the ones SetPlugInType last refreshed.
        /// </summary>
        internal bool DoAllNodesHaveWindowsAgentInstalled()
        {
            bool retStatus = true;
            foreach (ClusterNode node in ClusterNodes)
            {
                if (!node.IsWindowsBaseClientInstalled)
                {
                    retStatus = false;
                    break;
                }
            }

            return retStatus;
        }

        /// <summary>
        /// Only nodes with PreferredProxyIndex 0 or more are checked, so with no proxy nodes the
        /// result is true.
        /// </summary>
        internal bool DoAllProxyNodesHaveWindowsAgentInstalled()
        {
            bool retStatus = true;
            foreach (ClusterNode node in ClusterNodes)
            {
                if (node.PreferredProxyIndex >= 0)
                {
                    if (!node.IsWindowsBaseClientInstalled)
                    {
                        retStatus = false;
                        break;
                    }
                }
            }

            return retStatus;
        }

        /// <summary>
        /// FailoverFileServer never fails the check. A listed type fails at the first node without
        /// the plug-in. An unrecognised type logs a warning for each node but leaves the result
        /// true.
        /// </summary>
        internal bool DoAllNodesHaveThePlugInInstalled()
        {
            bool retStatus = true;
            string errorMsg = string.Empty;
            foreach (ClusterNode node in ClusterNodes)
            {
                switch (CurrentPlugInType)
                {
                    case PlugIn.PlugInTypes.FailoverFileServer:
                        // We dont support it so there's no need to check for it
                        break;
                    case PlugIn.PlugInTypes.ProxyFileServer:
                    case PlugIn.PlugInTypes.HyperV:
                    case PlugIn.PlugInTypes.ExchangeDAG:
                    case PlugIn.PlugInTypes.SQLAlwaysOn:
                    case PlugIn.PlugInTypes.SQL:
                    case PlugIn.PlugInTypes.SAP:
                    case PlugIn.PlugInTypes.SharePoint:
                    case PlugIn.PlugInTypes.Lotus:
                    case PlugIn.PlugInTypes.Oracle:
                    case PlugIn.PlugInTypes.SharePointAlwaysOn:
                        if (!node.IsDesiredPlugInInstalled)
                        {
                            retStatus = false;
                        }
                        break;
                    default:
                        errorMsg = "Unknown PlugInType specified in ClusterConfigWizard.DoAllNodesHaveThePlugInInstalled().";
                        Program.Logger.Warn(errorMsg);
                        break;
                }

                if (!retStatus)
                {
                    break;
                }
            }

            return retStatus;
        }

        /// <summary>
        /// Non-proxy plug-in types return false at the first node, but with an empty node list the
        /// loop never runs and the result is true. For ProxyFileServer and HyperV, only proxy nodes
        /// count.
        /// </summary>
        internal bool DoAllProxyNodesHaveThePlugInInstalled()
        {
            bool retStatus = true;
            string errorMsg = string.Empty;
            foreach (ClusterNode node in ClusterNodes)
            {
                switch (CurrentPlugInType)
                {
                    case PlugIn.PlugInTypes.FailoverFileServer:
                    case PlugIn.PlugInTypes.ExchangeDAG:
                    case PlugIn.PlugInTypes.SQLAlwaysOn:
                    case PlugIn.PlugInTypes.SQL:
                    case PlugIn.PlugInTypes.SAP:
                    case PlugIn.PlugInTypes.SharePoint:
                    case PlugIn.PlugInTypes.Lotus:
                    case PlugIn.PlugInTypes.Oracle:
                    case PlugIn.PlugInTypes.SharePointAlwaysOn:
                        retStatus = false;
                        errorMsg = "ClusterConfigWizard.DoAllProxyNodesHaveThePlugInInstalled(): The current plug-in type of '" + CurrentPlugInType.ToString() + "' is not supported in a proxy configuration";
                        Program.Logger.Warn(errorMsg);
                        break;
                    case PlugIn.PlugInTypes.ProxyFileServer:
                    case PlugIn.PlugInTypes.HyperV:
                        if (node.PreferredProxyIndex >= 0)
                        {
                            if (!node.IsDesiredPlugInInstalled)
                            {
                                retStatus = false;
                            }
                        }
                        break;
                    default:
                        errorMsg = "Unknown PlugInType specified in ClusterConfigWizard.DoAllProxyNodesHaveThePlugInInstalled().";
                        Program.Logger.Warn(errorMsg);
                        break;
                }

                if (!retStatus)
                {
                    break;
                }
            }

            return retStatus;
        }

        /// <summary>
        /// Appends entries to plugInList, which it does not clear, in a fixed order: one file
        /// server type chosen by OS version, then Hyper-V, Exchange DAG, SQL, SQL AlwaysOn,
        /// SharePoint, SharePoint AlwaysOn, Lotus, Oracle and SAP. With IS_VDP set, only the
        /// Exchange DAG and the two SQL entries are added.
        /// </summary>
        internal void InitPlugInList()
        {
            Program.Logger.Debug("InitPlugInList");
            PlugIn plugIn = null;

            ClusterConfigData clusterData = CurrentClusterData;

            // The file server entry is marked installed without any registry or pin file probe.
            // Every other entry goes through IsPlugInInstalled, whose pin file fallback uses
            // GarladexInstSysDir.
            if (!ClusterConfigWizard.IsWin2012OrNewer())
            {

                plugIn = new PlugIn(PlugIn.PlugInTypes.FailoverFileServer, this);
                plugIn.IsInstalled = true;
                if (!ClusterConfigWizard.IS_VDP)
                {
                    plugInList.Add(plugIn);
                }
            }
            else
            {
                plugIn = new PlugIn(PlugIn.PlugInTypes.ProxyFileServer, this);
                plugIn.IsInstalled = true;
                if (!ClusterConfigWizard.IS_VDP)
                {
                    plugInList.Add(plugIn);
                }
            }

            plugIn = new PlugIn(PlugIn.PlugInTypes.HyperV, this);
            plugIn.IsInstalled = IsPlugInInstalled(plugIn);
            if (!ClusterConfigWizard.IS_VDP)
            {
                plugInList.Add(plugIn);
            }

            plugIn = new PlugIn(PlugIn.PlugInTypes.ExchangeDAG, this);
            plugIn.IsInstalled = IsPlugInInstalled(plugIn);
            plugInList.Add(plugIn);

            plugIn = new PlugIn(PlugIn.PlugInTypes.SQL, this);
            plugIn.IsInstalled = IsPlugInInstalled(plugIn);
            plugInList.Add(plugIn);

            plugIn = new PlugIn(PlugIn.PlugInTypes.SQLAlwaysOn, this);
            plugIn.IsInstalled = IsPlugInInstalled(plugIn);
            plugInList.Add(plugIn);

            plugIn = new PlugIn(PlugIn.PlugInTypes.SharePoint, this);
            plugIn.IsInstalled = IsPlugInInstalled(plugIn);
            if (!ClusterConfigWizard.IS_VDP)
            {
                plugInList.Add(plugIn);
            }

            plugIn = new PlugIn(PlugIn.PlugInTypes.SharePointAlwaysOn, this);
            plugIn.IsInstalled = IsPlugInInstalled(plugIn);
            if (!ClusterConfigWizard.IS_VDP)
            {
                plugInList.Add(plugIn);
            }

            plugIn = new PlugIn(PlugIn.PlugInTypes.Lotus, this);
            plugIn.IsInstalled = IsPlugInInstalled(plugIn);
            if (!ClusterConfigWizard.IS_VDP)
            {
                plugInList.Add(plugIn);
            }

            plugIn = new PlugIn(PlugIn.PlugInTypes.Oracle, this);
            plugIn.IsInstalled = IsPlugInInstalled(plugIn);
            if (!ClusterConfigWizard.IS_VDP)
            {
                plugInList.Add(plugIn);
            }

            plugIn = new PlugIn(PlugIn.PlugInTypes.SAP, this);
            plugIn.IsInstalled = IsPlugInInstalled(plugIn);
            if (!ClusterConfigWizard.IS_VDP)
            {
                plugInList.Add(plugIn);
            }
        }
        
        // Used by ClusterOptionSelection to determine whether the options should be enabled or disabled
        internal bool IsSpecificPlugInInstalled(PlugIn.PlugInTypes plugInType)
        {
            // A type missing from PlugInList, such as one left out under IS_VDP, reads as not
            // installed, and so does an entry whose install probe came back false.
            bool retVal = false;

            foreach (PlugIn plugIn in PlugInList)
            {
                if (plugIn.PlugInType == plugInType && plugIn.IsInstalled)
                {
                    retVal = true;
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Checks every proxy node without stopping early, so each missing cluster helper service
        /// gets its own warning. With no proxy nodes the result is true.
        /// </summary>
        internal bool DoesClusterHelperServiceExistsOnProxyNodes()
        {
            bool retVal = true;
            bool exists;
            foreach (ClusterNode node in ClusterNodes)
            {
                if (node.PreferredProxyIndex >= 0)
                {
                    exists = Utility.DoesServiceExist(Properties.Resources.winClusterSvcName, node.Name);
                    if (exists)
                    {
                        Program.Logger.Debug("The '" + Properties.Resources.winClusterSvcName + "' service was found to be installed on proxy node '" + node.Name + "'");
                    }
                    else
                    {
                        retVal = false;
                        Program.Logger.Warn("The '" + Properties.Resources.winClusterSvcName + "' service was found to not be installed on proxy node '" + node.Name + "'");
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// A non-Hyper-V plug-in returns false before proxyNodeName is touched. Otherwise it
        /// returns true at the first proxy node that reports the Hyper-V role through CIMv2, and
        /// proxyNodeName then names that node. If none does, proxyNodeName names the last proxy
        /// node tried, or '&lt;unknown&gt;' when no node has a proxy index.
        /// </summary>
        internal bool DoesHyperVRoleExistOnProxyNode(ref string proxyNodeName)
        {
            if (CurrentPlugInType != PlugIn.PlugInTypes.HyperV)
            {
                Program.Logger.Warn("Should only check for Hyper-V Role if the plug-in is Hyper-V but the current plug-in is '" + CurrentPlugInType.ToString() + "'.");
                return false;
            }

            proxyNodeName = "<unknown>";

            bool retVal = false;

            ClusterNode proxyNode = null;
            ClusterConfigData clusterData = CurrentClusterData;
            Cimv2DataProvider cimv2DataProvider = new Cimv2DataProvider();
            if (cimv2DataProvider == null)
            {
                Program.Logger.Error("Unable to create the Cimv2DataProvider which is required detect the Hyper-V Role");
                return false;
            }

            foreach (ClusterNode node in ClusterNodes)
            {
                if (node.PreferredProxyIndex >= 0)
                {
                    proxyNode = node;
                    proxyNodeName = proxyNode.Name;
                    if (cimv2DataProvider.IsRoleOrFeaturePresent(node.Name, "Hyper-V"))
                    {
                        retVal = true;
                        break;
                    }
                }
            }

            if (proxyNode == null)
            {
                Program.Logger.Error("Unable to find any node selected as the proxy node");
            }
            
            return retVal;
        }

        /// <summary>
        /// Looks at each node other than the local one that has both the base client and the
        /// plug-in. It reports true when the Hyper-V command file on that node's administrative
        /// share contains the proxy flag. proxyNodeName is left at the last such node tried, even
        /// when the result is false.
        /// </summary>
        internal bool IsPrimaryProxyConfigured(ref string proxyNodeName)
        {
            proxyNodeName = "";
            Cimv2DataProvider cimv2DataProvider = new Cimv2DataProvider();
            if (cimv2DataProvider == null)
            {
                Program.Logger.Error("Unable to create the Cimv2DataProvider which is required to detect backup agent service on remote machine.");
                return false;
            }
            
            string baseClientPath;
            foreach (ClusterNode node in ClusterNodes)
            {
                if (node.Name.Equals(LocalNodeName))
                {
                   
                }
                else
                {
                    baseClientPath = "";
                    if (node.IsWindowsBaseClientInstalled && node.IsDesiredPlugInInstalled)
                    {
                        proxyNodeName = node.Name;
                        // GetProductPath returns the base client's install path on that node
                        // through CIMv2. An empty result skips the node.
                        baseClientPath = cimv2DataProvider.GetProductPath(node.Name, ClusterConstants.baseClientName);
                    }
                    else
                    {
                        continue;
                    }
                    if (string.IsNullOrEmpty(baseClientPath))
                    {
                        continue;
                    }
                    // Turns the product path into an administrative share path. For node 'nodeB'
                    // and 'C:\Prog\Base\', ':' becomes '$' and the trailing '\' is dropped, giving
                    // \\nodeB\C$\Prog\Base\var\ followed by the command file name.
                    baseClientPath = baseClientPath.Replace(':', '$');
                    baseClientPath = baseClientPath.TrimEnd(new[] { '\\' });
                    string cmdFilePath = "\\\\" + node.Name + "\\" + baseClientPath + "\\var\\" + ClusterConstants.hypervCmdFileName;
                    if (Utility.DoesFlagExistInCmdFile(cmdFilePath, ClusterConstants.proxyFlag))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The local node gives GarladexInstVarDir without a trailing backslash, and a remote node
        /// gives a UNC path ending in \var\. A remote node with no product path gives null while
        /// InstallPath stays empty. An exception is logged, and InstallPath, empty unless already
        /// set, is returned.
        /// </summary>
        internal string VarDirectoryPath(string proxyNodeSelected) 
        {            
            InstallPath = string.Empty;

            try
            {
                Cimv2DataProvider cimv2DataProvider = new Cimv2DataProvider();
                if (cimv2DataProvider == null)
                {
                    Program.Logger.Error("Unable to create the Cimv2DataProvider which is required to detect backup agent service on remote machine.");
                    return InstallPath;
                }

                // The proxy name is compared with LocalNodeName using exact, case-sensitive
                // Equals.
                if (proxyNodeSelected.Equals(LocalNodeName))
                {
                    InstallPath = GarladexInstVarDir.TrimEnd('\\');
                }
                else
                {
                    string basedClientPath = cimv2DataProvider.GetProductPath(proxyNodeSelected, ClusterConstants.baseClientName);
                    if (string.IsNullOrEmpty(basedClientPath))
                    {
                        return null;
                    }
                    basedClientPath = basedClientPath.Replace(':', '$');
                    basedClientPath = basedClientPath.TrimEnd('\\');
                    InstallPath = @"\\" + proxyNodeSelected + @"\" + basedClientPath + @"\var\";
                }
            }
            catch (Exception buildException)
            {
                Program.Logger.Error("The following error occurred while fetching the Var directory of the node: " + buildException.Message);
            }

            return InstallPath;
        }
        #endregion cluster config retrieval methods

        #region cluster config determination methods
        #region determine if plug-in is installed?
        /// <summary>
        /// Determines whether the specified plugin is installed on the local machine.
        /// </summary>
        /// <param name="plugIn">The PlugIn</param>
        /// <returns></returns>
        private bool IsPlugInInstalled(PlugIn plugIn)
        {
            bool retVal = false;

            // Test data mode reports every plug-in as installed, without looking at the registry
            // or the disk.
            if (ClusterConfigWizard.USE_TEST_DATA)
            {
                return true;
            }

            // The uninstall registry entry is checked first; the pin file under GarladexInstSysDir
            // is used only when no registry entry matches.
            if (IsPlugInRegistryEntryPresent(plugIn.ShortNameRegistry))
            {
                retVal = true;
            }
            else if (IsPlugInPinFilePresent(plugIn))
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Determines whether there is a registry entry for the plug-in
        /// </summary>
        /// <param name="plugInName">Name of the plug-in.</param>
        /// <returns></returns>
        private bool IsPlugInRegistryEntryPresent(string plugInName)
        {
            // Scans the uninstall subkeys under HKLM and reports true for the first DisplayName
            // that contains both MATCH_STRING and plugInName. Matching is by case-sensitive
            // substring, and subkeys without a DisplayName are passed over.
            bool exists = false;
            const string MATCH_STRING = "Torritix Garladex Backup Plug-in";

            if (ClusterConfigWizard.USE_TEST_DATA)
            {
                return true;
            }
            
            try
            {

                // RegistryView.Default gives the view of the running process, so a 32-bit build on
                // 64-bit Windows sees the 32-bit uninstall entries. If the key is absent,
                // OpenSubKey returns null, and the resulting exception is caught below, giving
                // false.
                RegistryKey rk = Microsoft.Win32.RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default).OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall");
                String[] keyNames = rk.GetSubKeyNames();

                foreach (String keyName in keyNames)
                {
                    try
                    {
                        RegistryKey subKey = rk.OpenSubKey(keyName);
                        using (subKey)
                        {
                            // The direct string cast means a DisplayName stored as a non-string
                            // value throws, and the inner catch handles it.
                            string displayName = (string)subKey.GetValue("DisplayName");
                            if (!string.IsNullOrEmpty(displayName))
                            {
                                if (displayName.Contains(MATCH_STRING) && displayName.Contains(plugInName))
                                {
                                    // The SAP with Oracle plug-in also contains 'Oracle' in its name
                                    if (plugInName == "Oracle" && displayName.Contains("SAP with Oracle"))
                                        continue;

                                    exists = true;
                                    break;
                                }
                            }
                        }
                    }
                    catch
                    {
                        // A failure on one subkey is logged, and the scan goes on with the next
                        // one. exists is already false at this point, because a match breaks out
                        // of the loop.
                        exists = false;
                        //Don't error out during wizard cancel
                        string errorMsg = "Unexpected exception while retrieving 'DisplayName' key value for '" + keyName + "'";
                        Program.Logger.Warn(errorMsg);
                    }
                }
            }
            catch
            {
                exists = false;
                //Don't error out during wizard cancel
                string errorMsg = "Unexpected exception while opening 'HKLM\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
                Program.Logger.Warn(errorMsg);
            }

            return exists;

        }

        /// <summary>
        /// Determines whether the specified PlugInExtension.pin file is present on the machine.
        /// </summary>
        /// <returns></returns>
        private bool IsPlugInPinFilePresent(PlugIn plugIn)
        {
            bool exists = false;
            String pinFilePath = string.Empty;

            if (ClusterConfigWizard.USE_TEST_DATA)
            {
                return true;
            }

            try
            {
                // Plain string concatenation, so GarladexInstSysDir must already end with a
                // separator.
                pinFilePath = GarladexInstSysDir + plugIn.PinFile;
                if (File.Exists(pinFilePath))
                {
                    exists = true;
                }
            }
            catch
            {
                exists = false;
                //Don't error out during wizard cancel
                string errorMsg = "Unexpected exception while detecting the existence of '" + pinFilePath + "'";
                Program.Logger.Error(errorMsg);
            }

            return exists;

        }
        #endregion determine if plug-in is installed?

        /// <summary>
        /// Placeholder for retrieving the garladex cluster server configuration from a web service;
        /// currently it always succeeds without retrieving anything.
        /// </summary>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        private bool GetInfoFromWebService(ref string errorMsg)
        {
            bool retVal = true;

            errorMsg = string.Empty;

            return retVal;
        }

        /// <summary>
        /// Populates the garladexServerSettings data members by finding them in:
        /// 1. The CMD file for the client
        /// 2. IF NOT PRESENT: Falls back to local registry if not present in CMD
        /// </summary>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        private bool GetGarladexServerSettings(ref string errorMsg)
        {
            // Returns false with the resource error text when there is no single cluster data
            // object, and leaves the current settings in place.
            errorMsg = string.Empty;
            ClusterConfigData clusterData = CurrentClusterData;
            if (clusterData == null)
            {
                errorMsg = string.Format(Properties.Resources.Error_Retrieve_Server_Settings, ApplicationConfig.AppShortName);
                Program.Logger.Error(errorMsg);
                return false;
            }

            // Need to determine whether to use the local registry or .cmd files
            // on the potentially new cluster client to determine site-specific
            // data.
            // use setting from CMD files to update, otherwise, overwrite with local registry equivalent values.
            // don't need to pass in VarDir on SMB based clients
            GarladexServerSettings newGarladexServerSettings = null;

            // The cluster data object builds the candidate settings. A null result is logged, and
            // because the final assignment is unconditional, GarladexServerSettings then becomes
            // null and the method returns false.
            newGarladexServerSettings = clusterData.GetGarladexServerSettings(ref errorMsg);

            if (newGarladexServerSettings != null)
            {
                // If .cmd exists, use GarladexServer... data - only populate from
                // registry if .cmd contents are not useful
                if (clusterData.DoesClusterAgentResourceExist())
                {
                    // Each field prefers the cluster value and falls back to the current settings
                    // when IsStringUninitialized reports the cluster value as blank or a
                    // placeholder. For example, a cluster port equal to NotAvailableStringConst
                    // keeps the current port. The var directory falls back to empty instead.
                    newGarladexServerSettings.GarladexServerName = (IsStringUninitialized(clusterData.GarladexServerName))
                        ? this.GarladexServerSettings.GarladexServerName : clusterData.GarladexServerName;
                    newGarladexServerSettings.GarladexServerIP = (IsStringUninitialized(clusterData.GarladexServerIP))
                        ? this.GarladexServerSettings.GarladexServerIP : clusterData.GarladexServerIP;
                    newGarladexServerSettings.GarladexBackupDomain = (IsStringUninitialized(clusterData.GarladexBackupDomain))
                        ? this.GarladexServerSettings.GarladexBackupDomain : clusterData.GarladexBackupDomain;
                    newGarladexServerSettings.GarladexServerPortNumber = (IsStringUninitialized(clusterData.GarladexServerPortNumber))
                        ? this.GarladexServerSettings.GarladexServerPortNumber : clusterData.GarladexServerPortNumber;
                    newGarladexServerSettings.DefaultGarladexClusterVarDir = (IsStringUninitialized(clusterData.GarladexClusterVarDir))
                        ? string.Empty : clusterData.GarladexClusterVarDir;
                    newGarladexServerSettings.GarladexAgentLocalPortNumber = (IsStringUninitialized(clusterData.GarladexAgentLocalPortNumber))
                        ? this.GarladexServerSettings.GarladexAgentLocalPortNumber : clusterData.GarladexAgentLocalPortNumber;
                }
                else
                {
                    // If no .cmd created yet, find the per-garladex-grid values in registry, falling back
                    // to empty strings if not present.
                    newGarladexServerSettings.GarladexServerName = (IsStringUninitialized(clusterData.GarladexServerName))
                        ? this.GarladexServerSettings.GarladexServerName : clusterData.GarladexServerName;
                    // Without the cluster agent resource, only the server name is merged. The
                    // other fields keep what clusterData.GetGarladexServerSettings put there, and
                    // the var directory is cleared.
                    newGarladexServerSettings.DefaultGarladexClusterVarDir = string.Empty;
                }

                //Special case for HyperV. Var directory should be automatically populated to the selected cluster mount point + 'var'.
                if (CurrentPlugInType == PlugIn.PlugInTypes.HyperV)
                {
                    // Overrides either branch above. With mount point C:\ClusterStorage\Volume1,
                    // the default var directory becomes C:\ClusterStorage\Volume1\var\.
                    newGarladexServerSettings.DefaultGarladexClusterVarDir = CurrentClusterData.SelectedClusterMountPoint + @"\var\";

                    // If the plugin is Exchange DAG then the var directory should be blank since it will be automatically generated based on the cluster name
                }
                else if (CurrentPlugInType == PlugIn.PlugInTypes.ExchangeDAG)
                {
                    newGarladexServerSettings.DefaultGarladexClusterVarDir = string.Empty;
                }
                else if (CurrentPlugInType == PlugIn.PlugInTypes.SQLAlwaysOn)
                {
                    newGarladexServerSettings.DefaultGarladexClusterVarDir = string.Empty;
                }
            }
            else
            {
                Program.Logger.Error(string.Format(Properties.Resources.Error_Invalid_Server_Settings, ApplicationConfig.AppShortName));
            }

            // we ALWAYS want to update the values with data from GetGarladexServerSettings(), so no need
            // for an 'if' here. 
            GarladexServerSettings = newGarladexServerSettings;

            return (GarladexServerSettings != null);

        }
        #endregion cluster config determination methods

        #region cluster environment methods
        /// <summary>
        /// Determines which nodes are 'installed'
        /// </summary>
        private void DetermineInstalledNodes()
        {
            //Set default value first
            WhatNodesInstalled = NodesInstalled.NoNodesInstalled;
            // Example: agents on A and B but not on C clear both flags, giving SomeNodesInstalled.
            // An empty node list keeps both flags true and is reported as AllNodesInstalled.
            bool isNoNodesInstalled = true;
            bool isAllNodesInstalled = true;

            foreach (ClusterNode clusterNode in ClusterNodes)
            {
                if (clusterNode.IsAgentInstalled)
                {
                    isNoNodesInstalled = false;
                }
                else
                {
                    isAllNodesInstalled = false;
                }
            }

            if (isAllNodesInstalled)
            {
                WhatNodesInstalled = NodesInstalled.AllNodesInstalled;
            }
            else if (isNoNodesInstalled)
            {
                WhatNodesInstalled = NodesInstalled.NoNodesInstalled;
            }
            else
            {
                WhatNodesInstalled = NodesInstalled.SomeNodesInstalled;
            }

            // IsClusterEnvDirty is reset on each run, and set only when at least one node has the
            // agent but the cluster group does not exist.
            CurrentClusterData.IsClusterEnvDirty = false;
            if (!isNoNodesInstalled)
            {
                if (!CurrentClusterData.DoesClusterGroupExist())
                {
                    CurrentClusterData.IsClusterEnvDirty = true;
                }
            }
        }

        /// <summary>
        /// Determines the type of the cluster storage - useful because this is necessary
        /// to know how to configure the client.
        /// </summary>
        private void DetermineClusterStorageType()
        {
            // Maps the OS version and the current plug-in to ClusterConfigData.StorageType.
            // Failover is the base for every known version. Exchange DAG switches to SMB from
            // Vista/2008 on, and Hyper-V switches to CSV from Win7/2008 R2 on, so Hyper-V on 2008
            // stays Failover. Unknown or unlisted versions give Unknown.
            switch (ClusterConfigWizard.OSVersion)
            {
                case ClusterConfigWizard.OSVersionType.Unknown:
                    CurrentClusterData.StorageType = WMI.MSCluster.ClusterStorageType.Unknown;
                    break;
                case ClusterConfigWizard.OSVersionType.Win2003SP2:
                    CurrentClusterData.StorageType = WMI.MSCluster.ClusterStorageType.Failover;
                    break;
                case ClusterConfigWizard.OSVersionType.Vista:
                case ClusterConfigWizard.OSVersionType.Win2008:
                    CurrentClusterData.StorageType = WMI.MSCluster.ClusterStorageType.Failover;
                    switch (CurrentPlugInType)
                    {
                        case PlugIn.PlugInTypes.ExchangeDAG:
                            CurrentClusterData.StorageType = WMI.MSCluster.ClusterStorageType.SMB;
                            break;
                        default:
                            break;
                    }
                    break;
                case ClusterConfigWizard.OSVersionType.Win7:
                case ClusterConfigWizard.OSVersionType.Win2008R2:
                    CurrentClusterData.StorageType = WMI.MSCluster.ClusterStorageType.Failover;
                    switch (CurrentPlugInType)
                    {
                        case PlugIn.PlugInTypes.HyperV:
                            CurrentClusterData.StorageType = WMI.MSCluster.ClusterStorageType.CSV;
                            break;
                        case PlugIn.PlugInTypes.ExchangeDAG:
                            CurrentClusterData.StorageType = WMI.MSCluster.ClusterStorageType.SMB;
                            break;
                        default:
                            break;
                    }
                    break;
                case ClusterConfigWizard.OSVersionType.Win8:
                case ClusterConfigWizard.OSVersionType.Win2012:
                case ClusterConfigWizard.OSVersionType.Win2016:
                case ClusterConfigWizard.OSVersionType.Win10:
                case ClusterConfigWizard.OSVersionType.Win2019:
                    CurrentClusterData.StorageType = WMI.MSCluster.ClusterStorageType.Failover;
                    switch (CurrentPlugInType)
                    {
                        case PlugIn.PlugInTypes.ExchangeDAG:
                            CurrentClusterData.StorageType = WMI.MSCluster.ClusterStorageType.SMB;
                            break;
                        case PlugIn.PlugInTypes.HyperV:
                            CurrentClusterData.StorageType = WMI.MSCluster.ClusterStorageType.CSV;
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    CurrentClusterData.StorageType = WMI.MSCluster.ClusterStorageType.Unknown;
                    Program.Logger.Warn("Unknown OS type encountered while trying to determine the cluster storage type");
                    break;
            }
        }

        /// <summary>
        /// Doeses the config flag exist?
        /// </summary>
        /// <param name="cmdFileFlag">The CMD file flag.</param>
        /// <param name="VarDir">The Var Dir.</param>
        /// <returns></returns>
        public bool DoesConfigFlagExist(string cmdFileFlag, string VarDir)
        {
            // Needs a plug-in selected by SetPlugInType, since CurrentPlugIn supplies the file
            // name. VarDir is joined with one backslash, so it takes the form VarDirectoryPath
            // returns for the local node. A line counts only if it equals cmdFileFlag exactly,
            // including case and spaces. A missing file or a read error gives false.
            bool flagcheck = false;
            string cmdpath = VarDir + "\\" + CurrentPlugIn.CmdFile;
            try
            {
                
                if (File.Exists(cmdpath) == true)
                {
                    using (StreamReader sr = new StreamReader(cmdpath))
                    {
                        while (!sr.EndOfStream)
                        {
                            string currentLine = sr.ReadLine();
                            if (currentLine.Equals(cmdFileFlag))
                            {
                                flagcheck = true;
                                break;
                            }
                        }
                    }
                }

            }
            catch(Exception exc)
            {
                Program.Logger.Error(exc.Message);
            }
            return flagcheck;
        }

        /// <summary>
        /// Determines whether a non-2008 SMB federated installation exists on
        /// any node in the cluster.
        /// </summary>
        /// <returns></returns>
        public bool isSMBFederatedExists()
        {
            // Builds the backup resource name from the clusterServiceNamePrefix format plus the
            // cluster name. It checks each node's services for that name and stops at the first
            // node that has it. Test data mode reports false.
            if (ClusterConfigWizard.USE_TEST_DATA)
            {
                return false;
            }

            // Check existence of resource group
            string conflictingResourceGroupName = string.Format(Properties.Resources.clusterServiceNamePrefix, ApplicationConfig.AppShortName)
                                                   + CurrentClusterData.ClusterName;
            bool backupResourceGroupExists = true;
           
            foreach (ClusterNode node in ClusterNodes)
            {
                backupResourceGroupExists = (!ClusterConfigWizard.USE_TEST_DATA) && Utility.DoesServiceExist(conflictingResourceGroupName, node.Name);
                if (backupResourceGroupExists)
                {
                    // Exit the loop if the check passes on any configured node.
                    break;
                }
            }

            return backupResourceGroupExists;
        }

        
        
        #endregion cluster environment methods

        #region overridden private wizard methods
        /// <summary>
        /// Initializes some of the data s.t. it is well defined as soon as the wizard
        /// starts.
        /// </summary>
        protected override void SetUpDefaultValues()
        {
            // Resets the wizard choices, the network flags, the proxy selections and the node
            // list. The plug-in selection, plugInList, the virtual client values and the cluster
            // data object are left as they are.
            base.SetUpDefaultValues();
            ClusterConfigOption = ClusterConfigWizard.ClusterConfigOptions.Unknown;
            CompletionStatus = ClusterConfigWizard.CompletionStatus.NotStarted;
            ConfigSelection = ClusterConfigWizard.ConfigSelection.Unknown;
            IsIPv4 = true;
            IsIpLessClusterConfiguration = false;

            ProxyNodeSelected = string.Empty;
            ProxyNodeExisting = string.Empty;
            InstallPath = string.Empty;
            ClusterNodes.Clear();

            // With test data, 14 fixed nodes (node1 to node7 and node11 to node17) replace the
            // cleared list, and node1 becomes the local node. The cluster queries guarded by
            // USE_TEST_DATA elsewhere are skipped in this mode.
            if (ClusterConfigWizard.USE_TEST_DATA)
            {
                ClusterNodes.Clear();
                // add nodes in list
                ClusterNodes.Add(new ClusterNode("node1", WMI.MSCluster.ClusterNodeState.NotInstalled, new List<string>() { "10.10.10.10", "11.11.11.11", "12.12.12.12" },new List<string>() { "ipv6::1" }, "", "Windows 2012 R2", false, true, true, false, false));
                ClusterNodes.Add(new ClusterNode("node2", WMI.MSCluster.ClusterNodeState.Up, new List<string>() { "20.20.20.20", "21.21.21.21", "22.22.22.22" }, new List<string>() { "ipv6::2" }, "21.21.21.21", "Windows 2012 R2", false, true, true, false, true));
                ClusterNodes.Add(new ClusterNode("node3", WMI.MSCluster.ClusterNodeState.NotInstalled, new List<string>() { "30.30.30.30", "31.31.31.31", "32.32.32.32" }, new List<string>() { "ipv6::3" }, "32.32.32.32", "Windows 2012 R2", false, true, true, false, true));
                ClusterNodes.Add(new ClusterNode("node4", WMI.MSCluster.ClusterNodeState.NotInstalled, new List<string>() { "40.40.40.40", "41.41.41.41", "42.42.42.42" }, new List<string>() { "ipv6::4" }, "41.41.41.41", "Windows 2012 R2", true, true, true, false, true));
                ClusterNodes.Add(new ClusterNode("node5", WMI.MSCluster.ClusterNodeState.NotInstalled, new List<string>() { "50.50.50.50", "51.51.51.51", "52.52.52.52" }, new List<string>() { "ipv6::5" }, "", "Windows 2012 R2", false, true, true, false, false));
                ClusterNodes.Add(new ClusterNode("node6", WMI.MSCluster.ClusterNodeState.NotInstalled, new List<string>() { "60.60.60.60", "61.61.61.61", "62.62.62.62" }, new List<string>() { "ipv6::6" }, "", "Windows 2012 R2", false, false, false, false, false));
                ClusterNodes.Add(new ClusterNode("node7", WMI.MSCluster.ClusterNodeState.NotInstalled, new List<string>() { "70.70.70.70", "71.71.71.71", "72.72.72.72" }, new List<string>() { "ipv7::7" }, "", "Windows 2012 R2", false, true, false, false, false));

                // IPV4 Second Node
                ClusterNodes.Add(new ClusterNode("node11", WMI.MSCluster.ClusterNodeState.NotInstalled, new List<string>() { "10.10.10.11", "11.11.11.12", "12.12.12.13" }, new List<string>() { "ipv6::1" }, "", "Windows 2012 R2", false, true,true,false,false));
                ClusterNodes.Add(new ClusterNode("node12", WMI.MSCluster.ClusterNodeState.Up, new List<string>() { "20.20.20.21", "21.21.21.22", "22.22.22.23" }, new List<string>() { "ipv6::2" }, "21.21.21.21", "Windows 2012 R2", false, true, true, false, true));
                ClusterNodes.Add(new ClusterNode("node13", WMI.MSCluster.ClusterNodeState.NotInstalled, new List<string>() { "30.30.30.31", "31.31.31.32", "32.32.32.33" }, new List<string>() { "ipv6::3" }, "32.32.32.32", "Windows 2012 R2", false, true, true, false, true));
                ClusterNodes.Add(new ClusterNode("node14", WMI.MSCluster.ClusterNodeState.NotInstalled, new List<string>() { "40.40.40.41", "41.41.41.42", "42.42.42.43" }, new List<string>() { "ipv6::4" }, "41.41.41.41", "Windows 2012 R2", true, true, true, false, true));
                ClusterNodes.Add(new ClusterNode("node15", WMI.MSCluster.ClusterNodeState.NotInstalled, new List<string>() { "50.50.50.51", "51.51.51.52", "52.52.52.53" }, new List<string>() { "ipv6::5" }, "", "Windows 2012 R2", false, true, true, false, false));
                ClusterNodes.Add(new ClusterNode("node16", WMI.MSCluster.ClusterNodeState.NotInstalled, new List<string>() { "60.60.60.61", "61.61.61.62", "62.62.62.63" }, new List<string>() { "ipv6::6" }, "", "Windows 2012 R2", false, false, false, false, false));
                ClusterNodes.Add(new ClusterNode("node17", WMI.MSCluster.ClusterNodeState.NotInstalled, new List<string>() { "70.70.70.71", "71.71.71.72", "72.72.72.73" }, new List<string>() { "ipv7::7" }, "", "Windows 2012 R2", false, true, false, false, false));
              
                LocalNodeName = "node1";
            }
        }

        /// <summary>
        /// Treats null, empty and whitespace-only strings, and the four ClusterConstants
        /// placeholder strings, as unset. For example, both '  ' and NoneSelectedStringConst return
        /// true. The comparison with the placeholders is exact and case-sensitive.
        /// </summary>
        internal static bool IsStringUninitialized(string str)
        {
            bool retVal = false;

            if (string.IsNullOrEmpty(str) ||
                    string.IsNullOrWhiteSpace(str) ||
                    (str == ClusterConstants.NotAvailableStringConst) ||
                    (str == ClusterConstants.NotInstalledStringConst) ||
                    (str == ClusterConstants.NoneAvailableStringConst) ||
                    (str == ClusterConstants.NoneSelectedStringConst))
            {
                retVal = true;
            }

            return retVal;
        }
        #endregion overridden private wizard methods
    }
}

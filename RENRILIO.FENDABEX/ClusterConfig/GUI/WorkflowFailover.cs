/*
 * Installs and uninstalls a backup agent as a failover-cluster resource from a configuration
 * wizard. Install creates the agent service on every node, builds the agent's startup parameter
 * string, and registers the service as a resource in the cluster group. It then optionally starts
 * the resource and checks that it registered with the server. A failed install step runs
 * InstallCleanup for that step and throws to one catch. Uninstall runs the reverse chain without
 * rollback. Both report through UpdateStatus, UpdateStatusAndList and the logger, set
 * WizardData.CompletionStatus in a finally block, and set the installed flags on matching
 * ClusterGroupService entries only on success.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.ServiceProcess;
using RENRILIO.FENDABEX.Common;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Management.Automation;
using System.Configuration;
using System.Management.Automation.Runspaces;
using System.Text.RegularExpressions;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Failover workflow built on WorkflowBase. It shares wizard state, AgentParameters, PinFile
    /// and the node and file helpers with the base, and adds the step order and per-step cleanup
    /// rules for one agent resource in one cluster group.
    /// </summary>
    class WorkflowFailover : WorkflowBase
    {
        #region Inner Class

        /// <summary>
        /// Install stages, numbered from 1 in the order Install performs them. InstallCleanup
        /// switches on the integer value, so renumbering or reordering them changes which rollback
        /// runs. The value passed to cleanup names the step that failed, not the last one that
        /// succeeded.
        /// </summary>
        protected enum InstallSteps
        {
            CreateAvagentService = 1,
            CreateAvagentClusterResource,
            StartBackupAvagent,
            CheckRegistration,
        }

        #endregion

        #region Properties

        /// <summary>
        /// Holds the same object that was passed to the base constructor, typed as
        /// FailoverClientSettings so that failover-only fields can be read. Install and Uninstall
        /// also write Nodes, AutoRegisterClient and CidBinFiles back into it, so those values
        /// persist on the settings object after a run.
        /// </summary>
        internal FailoverClientSettings ClientSettings
        {
            get { return clientSettings; }
            set { clientSettings = value; }
        }
        /// <summary>
        /// Backing field. Uninstall reads it directly for the cluster sys dir, which gives the same
        /// value as the property.
        /// </summary>
        FailoverClientSettings clientSettings = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Gives the settings to the base and keeps a typed reference to the same object. Every
        /// step takes its current cluster, server settings and plugin type from the wizard data.
        /// </summary>
        internal WorkflowFailover(ClusterConfigWizardData wizData, FailoverClientSettings clientSettings)
            : base(wizData, clientSettings)
        {
            ClientSettings = clientSettings;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Method to install the RENRILIO Garladex clients on all the cluster nodes and 
        /// create the cluster resource 
        /// validate the same before proceeding 
        /// </summary>      
        internal override bool Install()
        {
            // Starts false, so an exception thrown before any step finishes still ends as Failure
            // in the finally block.
            bool bResult = false;
            // Marked in progress first. The finally block always replaces it with Success or
            // Failure, except on the test-data path, which sets Success and returns before the try
            // is entered.
            WizardData.CompletionStatus = ClusterConfigWizard.CompletionStatus.InProgress;

            ClusterConfigData ccData = this.WizardData.CurrentClusterData;

            // Prepare install parameters.
            string avAgentServiceName = ClientSettings.ServiceName;
            string clusterGroupAgentResourceName = ClientSettings.ClusterGroupAgentResourceName;
            string clusterGroupServiceDisplayName = ClientSettings.ServiceDisplayName;
            // The formatted resource prefix is followed directly by the cluster group name; no
            // separator is added here.
            string clusterGroupServiceDescription = string.Format(Properties.Resources.clusterServiceResourcePrefix, ApplicationConfig.AppFullName)
                + ClientSettings.ClusterGroupName;
            string clusterGroupNetworkName = ClientSettings.ClusterGroupNetworkName;
            // Derived from the backup agent name; for example, agent name bkagent gives "bkagent
            // address resource".
            string clusterGroupNetworkAgentIPResourceName = ccData.BackupAgentName + " address resource";
            // When IsStringUninitialized reports no start name, the service runs as the system
            // account with an empty password. Otherwise the configured account and password are
            // passed through to InstallAgentServiceOnNodes.
            string clusterGroupServiceStartName = ClusterConfigWizardData.IsStringUninitialized(ClientSettings.ServiceStartName)
                ? ClusterConstants.SystemAccountName : ClientSettings.ServiceStartName;
            string clusterGroupServicePassword = ClusterConfigWizardData.IsStringUninitialized(ClientSettings.ServicePassword)
                ? String.Empty : ClientSettings.ServicePassword;

            if (ClusterConfigWizardData.IsStringUninitialized(ClientSettings.ServiceStartName))
            {
                // Logged only; the fallback to the system account has already been chosen above.
                Program.Logger.Debug(String.Format("ClientSettings.ServiceStartName is uninitialized '{0}'", avAgentServiceName));
            }
            // Update progress result
            string strStatus = "Preparing to install the " + ProductName + " clients...";
            UpdateStatus(true, strStatus);
            Program.Logger.Info(strStatus);

            // Test mode skips every real operation. After a one-second pause it reports success
            // and marks matching services installed, so CompletionStatus is set here rather than
            // in finally.
            if (ClusterConfigWizard.USE_TEST_DATA)
            {
                //---TEST-DATA----------------------------------------------
                Thread.Sleep(1000);
                // Update progress result
                WizardData.CompletionStatus = ClusterConfigWizard.CompletionStatus.Success;
                foreach (ClusterGroupService service in WizardData.CurrentClusterData.ClusterGroupServices)
                {
                    ClusterGroupService clusterService = service;
                    // Suffix match: a service named Agent matches a configured service name that
                    // ends in Agent.
                    if (ClientSettings.ServiceName.EndsWith(clusterService.Name))
                    {
                        Program.Logger.Debug(string.Format("Service '{0}' successfully installed.", clusterService.Name));
                        clusterService.IsInstalled = true;
                    }
                }
                return true;
                //---TEST-DATA----------------------------------------------
            }

            try
            {
                // Deploy RENRILIO Garladex client to all nodes
                if (ClientSettings.Nodes == null || ClientSettings.Nodes.Length < 1)
                {
                    // Nodes are computed only when none were supplied. A supplied non-empty array
                    // is used unchanged for the install and for any cleanup.
                    ClientSettings.Nodes = ConstructNodes(true);
                }
                // Must run before CreateAvagentClusterResource, because it fills AgentParameters,
                // which that method passes to CreateAgentResourceInClusterGroup. Its return value
                // is not used here. It throws for plugin types this workflow rejects; that
                // exception reaches the catch below before anything has been created, so no
                // cleanup runs.
                ConstructAgentServiceParameters();                
                ConstructPluginParameters();

                Program.Logger.Debug(String.Format("Install Agent Service On Nodes with next parameters: nodes={0}, service name={1}, service display name={2}, service description={3}, service Start Name={4}", 
                    ClientSettings.Nodes.ToString(), avAgentServiceName, clusterGroupServiceDisplayName, clusterGroupServiceDescription, clusterGroupServiceStartName));
                
                // Creates the service on every node with the same name, display name, description
                // and account.
                bResult = InstallAgentServiceOnNodes(ClientSettings.Nodes,
                                                avAgentServiceName, clusterGroupServiceDisplayName,
                                                clusterGroupServiceDescription, clusterGroupServiceStartName, clusterGroupServicePassword);

                if (bResult)
                {
                    strStatus = "Successfully installed agent on nodes";
                    UpdateStatusAndList(true, strStatus);
                    Program.Logger.Info(strStatus);
                }
                else
                {
                    strStatus = "Service on nodes not installed";
                    Program.Logger.Error(strStatus);
                    // Invoke called so can't recover original error.
                    // Just cleanup all steps starting with the current step, that should have taken place, 
                    // so within this case, within the context of deploy agents.
                    InstallCleanup(InstallSteps.CreateAvagentService, ClientSettings.Nodes);
                    // The result of InstallCleanup is not checked. The throw always follows, and
                    // the outer catch turns its message into the failure text shown to the user.
                    throw new Exception(strStatus);
                }

                // Create cluster resource for RENRILIO Garladex Client
                bResult = CreateAvagentClusterResource(avAgentServiceName, clusterGroupAgentResourceName, clusterGroupNetworkName,
                                                         clusterGroupNetworkAgentIPResourceName);
                // CreateAvagentClusterResource handles its own errors and returns false instead of
                // throwing. This branch is therefore where its rollback happens, and that rollback
                // removes both the resource and the per-node services created in the previous
                // step.
                if (bResult)
                {
                    strStatus = "Successfully installed the RENRILIO Garladex clients";
                    UpdateStatusAndList(true, strStatus);
                    Program.Logger.Info(strStatus);
                }
                else
                {
                    strStatus = "Unable to install the RENRILIO Garladex clients";
                    Program.Logger.Error(strStatus);
                    // Cleanup all steps starting with the current step, that should have taken place, within the
                    // context of create agent resource
                    InstallCleanup(InstallSteps.CreateAvagentClusterResource, ClientSettings.Nodes);
                    throw new Exception("Failed in CreateAvagentClusterResource()");
                }

                // 1. "dpn register" will automatically start resource agent Garladex client.
                // 2. "dpn register" is only effective after below conditions met:
                //  - Garladex server is available.
                //  - "--autoregister_client" is set to true (EM option is always true).
                //  - This is first time to install the client agents (no client-id registered with Garladex domain, clusterName.id).
                // 3. No replacement for "disableAutoStart"(set true via "--disableauto") in EM. It applies to both CLI and EM clients.
                if (ClientSettings.AutoRegisterClient)
                {
                    // This line can only turn the flag off. A true setting becomes false when auto
                    // start was disabled on the command line, and a false setting is left as it
                    // is. For example, AutoRegisterClient true with disableAutoStart true gives
                    // false: the start and registration steps below are skipped and the install
                    // can still succeed.
                    ClientSettings.AutoRegisterClient = !ClusterConfigWizard.disableAutoStart;                    
                    Program.Logger.Info(String.Format("Setting the autoregister client option to: {0} from cmd file.", ClientSettings.AutoRegisterClient));
                }

                if (ClientSettings.AutoRegisterClient)
                {
                    UpdateStatus(true, "Starting cluster resource agent '" + clusterGroupAgentResourceName + "'...");
                    // Reached only while auto-registration remains on; otherwise this method never
                    // starts the resource.
                    bResult = StartBackupAgent(clusterGroupAgentResourceName);
                    if (bResult == false)
                    {
                        // Cleanup all steps starting with the current step, that should have taken place, within the context
                        // of start backup agent
                        int errorCode = Marshal.GetLastWin32Error();
                        // Win32Exception turns the last error code from a P/Invoke marked
                        // SetLastError into its system message. A code of 0 carries no error text,
                        // so it is shown as Unknown instead.
                        Win32Exception ex = new Win32Exception(errorCode);
                        string errorMsg = errorCode == 0 ? "Unknown" : ex.Message;
                        strStatus = "Cannot start the cluster resource agent" + clusterGroupAgentResourceName + "' due to the following reason: "
                                        + errorMsg;
                        UpdateStatusAndList(false, strStatus);
                        Program.Logger.Error(strStatus);
                        // Cleanup for StartBackupAvagent does nothing, so the node services and
                        // the cluster resource created earlier stay in place after this failure.
                        InstallCleanup(InstallSteps.StartBackupAvagent, ClientSettings.Nodes);
                        throw new Exception(strStatus);
                    }
                    else
                    {
                        strStatus = "Successfully started the cluster resource agent '" + clusterGroupAgentResourceName + "'";
                        UpdateStatusAndList(true, strStatus);
                        Program.Logger.Info(strStatus);
                    }

                    // Validate registration
                    UpdateStatus(true, String.Format(Properties.Resources.Status_Registering_Server, ApplicationConfig.AppShortName));
                    // Registration is checked against the cluster var dir, the service name and
                    // the configured server name. The error text below names the server by name or
                    // by IP, depending on UseServerNameNotIP.
                    if ( false == CheckRegistration(ClientSettings.GarladexClusterVarDir, ClientSettings.ServiceName,
                        WizardData.GarladexServerSettings.GarladexServerName))
                    {
                        // Chooses how the failing server is named in the error text: by name when
                        // UseServerNameNotIP is set, otherwise by IP.
                        String failedServer = WizardData.GarladexServerSettings.UseServerNameNotIP ?
                            WizardData.GarladexServerSettings.GarladexServerName : WizardData.GarladexServerSettings.GarladexServerIP;
                        int errorCode = Marshal.GetLastWin32Error();
                        Win32Exception ex = new Win32Exception(errorCode);
                        string errorMsg = errorCode == 0 ? Properties.Resources.Unknown : ex.Message;
                        strStatus = String.Format( Properties.Resources.Error_Registering_Server, ApplicationConfig.AppShortName, 
                            failedServer, errorMsg);
                        UpdateStatusAndList(false, strStatus);
                        Program.Logger.Error(strStatus);
                        // Cleanup all steps starting with the current step, that should have taken place, within the context
                        // of check registration
                        InstallCleanup(InstallSteps.CheckRegistration, ClientSettings.Nodes);
                        throw new Exception( "CheckRegistration() failed");
                    }
                    strStatus = string.Format(Properties.Resources.Status_Registered_Successfully, ClientName);
                    UpdateStatusAndList(true, strStatus);
                    Program.Logger.Info(strStatus);

                    strStatus = string.Format(Properties.Resources.Status_Started_Successfully, ClientName);
                    UpdateStatusAndList(true, strStatus);
                    Program.Logger.Info(strStatus);
                }
                // This is the message finally reports when every step above passed.
                strStatus = String.Format(Properties.Resources.Status_Completed_Installation, WizardData.CurrentPlugIn.OfficialName, WizardData.LocalNodeName);
            }
            catch (Exception ex)
            {
                // Every failure ends here, including the messages thrown by failed steps and any
                // unexpected exception from the helpers. Cleanup has already run for the thrown
                // step failures. It has not run for exceptions raised inside the helpers
                // themselves.
                strStatus = String.Format(Properties.Resources.Status_Failed_Instalation, ex.Message);
                bResult = false;
            }
            finally
            {
                // Update progress result
                WizardData.CompletionStatus = bResult
                    ? ClusterConfigWizard.CompletionStatus.Success : ClusterConfigWizard.CompletionStatus.Failure;
                // The final status always reaches both the UI list and the log, whichever path set
                // strStatus.
                UpdateStatusAndList(bResult, strStatus);
                if (bResult) Program.Logger.Info(strStatus);
                else Program.Logger.Error(strStatus);
            }
            // Installed flags are set only on success. Services are matched by a suffix of the
            // configured service name, so a single service name can mark several entries whose
            // names it ends with.
            if (bResult)
            {
                foreach (ClusterGroupService service in WizardData.CurrentClusterData.ClusterGroupServices)
                {
                    ClusterGroupService clusterService = service;
                    if (ClientSettings.ServiceName.EndsWith(clusterService.Name))
                    {
                        Program.Logger.Debug(string.Format("Service '{0}' successfully installed.", clusterService.Name));
                        clusterService.IsInstalled = true;
                    }
                }
            }
            return bResult;
        }

        protected bool CreateAvagentClusterResource(string serviceName,
                                                   string clusterGroupAgentResourceName,
                                                   string clusterGroupNetworkResourceName,
                                                   string clusterGroupNetworkIPAddressResourceName)
        {
            // Overwritten by the resource call; the catch forces it to false.
            bool bResult = true;
            string strStatus = string.Empty;
            ClusterConfigData ccData = this.WizardData.CurrentClusterData;

            try
            {
                // Register the avagent service as a resource in the cluster group
                strStatus = string.Format(Properties.Resources.Status_Starting_Create_Resource, clusterGroupAgentResourceName, ClientSettings.ClusterGroupName);
                UpdateStatus(true, strStatus);
                // Passes AgentParameters as ConstructAgentServiceParameters stored it, so the
                // resource receives the agent's startup command line. The network resource name
                // here is the cluster group network name supplied by Install.
                bResult = this.CreateAgentResourceInClusterGroup(ClientSettings.ClusterGroupName, clusterGroupAgentResourceName, serviceName, clusterGroupNetworkResourceName , AgentParameters);
                if (bResult)
                {
                    strStatus = string.Format(Properties.Resources.Status_Created_Resource, clusterGroupAgentResourceName, ClientSettings.ClusterGroupName);
                    Program.Logger.Info(strStatus);
                }
                else
                {
                    int errorCode = Marshal.GetLastWin32Error();
                    Win32Exception ex = new Win32Exception(errorCode);
                    string errorMsg = errorCode == 0 ? Properties.Resources.Unknown : ex.Message;
                    strStatus = string.Format(Properties.Resources.Status_Created_Resource_Failed, clusterGroupAgentResourceName, errorMsg);
                    Program.Logger.Error(strStatus);
                    // Thrown only to reach the local catch, which logs it and returns false;
                    // callers never see this exception.
                    throw new Exception("CreateAgentResourceInClusterGroup() returns failure.");
                }
            }
            catch (Exception ex)
            {
                // If CreateAgentResourceInClusterGroup itself threw, strStatus still holds the
                // starting message. That message is then reported below with a failure flag.
                string logMsg = string.Format(Properties.Resources.Status_Cannot_Created_Service,
                                 ClientSettings.ClusterGroupName, ccData.BackupAgentServiceName, ex.Message);
                Program.Logger.Error(logMsg);
                bResult = false;
            }

            // Update progress result
            UpdateStatusAndList(bResult, strStatus);
            return bResult;
        }

        /// <summary>
        /// Builds the agent startup command line from the server settings, the cluster directories
        /// and the plugin type. It stores the result in AgentParameters and returns the same
        /// string.
        /// </summary>
        protected override string ConstructAgentServiceParameters()
        {
            // The start of parameter construction is announced to the UI list and the log before
            // any settings are read.
            string strStatus = Properties.Resources.Status_Constructing_Startup_Param_Failover;
            UpdateStatusAndList(true, strStatus);
            Program.Logger.Info(strStatus);

            ClusterConfigData ccData = this.WizardData.CurrentClusterData;

            // 1. service mode "VarDir", normalization.
            string varDir = "\"" + ClientSettings.GarladexClusterVarDir.TrimEnd('\\') + "\"";
            // 2. service mode "LogFile", normalization.
            string logFile = "\"" + ClientSettings.GarladexClusterVarDir.TrimEnd('\\') + @"\" + ClusterConstants.avagentLogFile + "\"";
            // 3. service mode "SysDir", normalization.
            string sysDir = "\"" + WizardData.GarladexServerSettings.GarladexSysDir.TrimEnd('\\') + "\"";
            // 4. service mode "BackupServiceNetBin"
            string garladexBackupVirtualClusterIP = WizardData.GarladexServerSettings.NetBinIP;
            // 5. other service mode parameters will be set below, per plugin.
            string disableGuiToNativeFlag = string.Empty;
            string garladexLocalPortNumberFlag = string.Empty;
            string disableNonLocalPortFlag = string.Empty;
            // The plugin type selects the three plugin-specific fragments. ProxyFileServer, HyperV
            // and ExchangeDAG throw, so AgentParameters is not updated for them. An unlisted type
            // is only logged, and the string is then built with all three fragments empty.
            switch (WizardData.CurrentPlugInType)
            {
                case PlugIn.PlugInTypes.ProxyFileServer:
                case PlugIn.PlugInTypes.HyperV:
                case PlugIn.PlugInTypes.ExchangeDAG:
                    strStatus = String.Format(Properties.Resources.Status_Unexpected_Plugin, WizardData.CurrentPlugInType.ToString());
                    Program.Logger.Error(strStatus);
                    throw new Exception(strStatus);
                case PlugIn.PlugInTypes.FailoverFileServer:
                case PlugIn.PlugInTypes.SQLAlwaysOn:
                case PlugIn.PlugInTypes.SQL:
                    disableGuiToNativeFlag = "true";
                    garladexLocalPortNumberFlag = String.Empty;
                    disableNonLocalPortFlag = String.Empty;
                    break;
                case PlugIn.PlugInTypes.SharePoint:
                case PlugIn.PlugInTypes.SharePointAlwaysOn:
                    disableGuiToNativeFlag = "false";
                    garladexLocalPortNumberFlag = String.Empty;
                    disableNonLocalPortFlag = String.Empty;
                    break;
                case PlugIn.PlugInTypes.SAP:
                case PlugIn.PlugInTypes.Lotus:
                case PlugIn.PlugInTypes.Oracle:
                    disableGuiToNativeFlag = "false";
                    // Only these plugins add a local-port setting and a disable-non-local-port
                    // setting. Each fragment is its parameter prefix followed directly by the
                    // value, with no space.
                    garladexLocalPortNumberFlag = ClusterConstants.agentLocalPortParameter + WizardData.GarladexServerSettings.GarladexAgentLocalPortNumber;
                    disableNonLocalPortFlag = ClusterConstants.disableNonLocalPortParameter + "false";
                    break;
                default:
                    string errorMsg = Properties.Resources.Error_Unknown_Plugin;
                    Program.Logger.Error(errorMsg);
                    break;
            }

            // The paths above were trimmed of trailing backslashes and wrapped in quotes. For
            // example, a var dir of C:\data\var\ becomes "C:\data\var", and the log file becomes
            // "C:\data\var\" plus the log file name, inside quotes. Every later parameter is
            // appended after a single leading space.
            StringBuilder s = new StringBuilder();
            s.Append(ClusterConstants.serviceParameter);
            // 1.
            if (WizardData.GarladexServerSettings.UseServerNameNotIP)
            {
                // The server address is given by name or by IP depending on UseServerNameNotIP,
                // the same choice used in Install's error text.
                s.Append(" " + ClusterConstants.mcsAddressParameter + WizardData.GarladexServerSettings.GarladexServerName);
            }
            else
            {
                s.Append(" " + ClusterConstants.mcsAddressParameter + WizardData.GarladexServerSettings.GarladexServerIP);
            }
            // 2, 3.
            s.Append(" " + ClusterConstants.mcsPortParemter + WizardData.GarladexServerSettings.GarladexServerPortNumber);
            // Falls back to "." when no NetBinIP is set; otherwise the virtual cluster IP is used
            // as it is.
            s.Append(" " + ClusterConstants.netBindParameter + (ClusterConfigWizardData.IsStringUninitialized(garladexBackupVirtualClusterIP)
                ? "." : garladexBackupVirtualClusterIP));
            s.Append(" " + ClusterConstants.dpnDomainParameter + WizardData.GarladexServerSettings.GarladexBackupDomain);
            s.Append(" " + ClusterConstants.varDirParameter + varDir);
            // 4.
            s.Append(" " + ClusterConstants.logfileParameter + logFile);
            // 5.
            s.Append(" " + ClusterConstants.sysDirParameter + sysDir);
            // 6.
            s.Append(" " + ClusterConstants.pinIncludeParameter + this.PinFile + ",windows.pin");
            // 7, 8. by plugin specific.
            s.Append(" " + ClusterConstants.disableGuiFlag + disableGuiToNativeFlag);
            // Empty fragments still add a leading space, so for plugins without port settings the
            // string contains runs of spaces.
            s.Append(" " + garladexLocalPortNumberFlag);
            s.Append(" " + disableNonLocalPortFlag);

            // The network list is wrapped in double quotes so that it stays a single argument.
            s.Append(" " + ClusterConstants.iplistParameter + String.Format("\"{0}\"", ConcatenatedNetworkList));

            // The address family is 4 when IsIPv4 is set and 6 otherwise; there is no third value.
            if (WizardData.IsIPv4)
            {
                s.Append(" " + ClusterConstants.ipAddrFamily + 4);
            }
            else // treat as IPv6 if not IPv4
            {
                s.Append(" " + ClusterConstants.ipAddrFamily + 6);
            }

            // Stored on the base property; CreateAvagentClusterResource reads it from there rather
            // than from the return value.
            AgentParameters = s.ToString();

            strStatus = String.Format(Properties.Resources.Status_Constructing_Startup_Param_Success, PinFile);
            UpdateStatusAndList(true, strStatus);
            Program.Logger.Info(strStatus);
            Program.Logger.Info(String.Format(Properties.Resources.Info_Startup_Param_Are, AgentParameters));

            return AgentParameters;
        }

        /// <summary>
        /// Method to uninstall the RENRILIO Garladex clients on all the cluster nodes and 
        /// remove the cluster resource 
        /// validate the same before proceeding 
        /// </summary>
        /// <returns>true if all the steps are completed with no error else FAILURE post capturing each step result</returns>
        internal override bool Uninstall()
        {
            // Declare local results and define the order of the steps to be executed
            bool bResult = false;
            // Unlike Install, a failed step here performs no rollback. It throws straight to the
            // catch, and the steps already completed stay done.
            this.WizardData.CompletionStatus = ClusterConfigWizard.CompletionStatus.InProgress;

            // Update progress result
            string strStatus = string.Format(Properties.Resources.Status_Preparing_Uninstall, ProductName);
            UpdateStatus ( true, strStatus );
            Program.Logger.Info(strStatus);
            ClusterConfigData localCurrentClusterData = WizardData.CurrentClusterData;            
            
            if (ClusterConfigWizard.USE_TEST_DATA)
            {
                //---TEST-DATA----------------------------------------------
                Thread.Sleep(1000);                
                // Update progress result
                WizardData.CompletionStatus = ClusterConfigWizard.CompletionStatus.Success;
                // Test mode clears the installed flag using the same suffix match as Install, then
                // returns success without touching the cluster.
                foreach (ClusterGroupService clusterGroupService in WizardData.CurrentClusterData.ClusterGroupServices)
                {
                    ClusterGroupService clusterService = clusterGroupService;
                    if (ClientSettings.ServiceName.EndsWith(clusterService.Name))
                    {
                        Program.Logger.Debug(string.Format("Service '{0}' successfully uninstalled.", clusterService.Name));
                        clusterService.IsInstalled = false;
                    }
                }
                return (true);
                //---TEST-DATA----------------------------------------------
            }
            try
            {
                string serviceName = ClientSettings.ServiceName;
                string clusterGroupAgentResourceName = ClientSettings.ClusterGroupAgentResourceName;
                string clusterGroupName = ClientSettings.ClusterGroupName;
                if (ClientSettings.Nodes == null || ClientSettings.Nodes.Length < 1)
                {
                    // The node list is filled only when none was supplied, with the flag set to
                    // false rather than the true used by Install.
                    ClientSettings.Nodes = ConstructNodes(false);
                }

                // Unregister backup agent, Send a 'backup-cancel all' command for the physical agent.
                // The command only helps de-register the client(in other words, to remove the client
                // from the MC Garladex client list). Without this, uninstall will still be successful,
                // but may leave an out-of-service client registration record in the Garladex server.
                Program.Logger.Info(string.Format("Uninitializing avagent '{0}' from MC server(clusterGroupName: {1})", clusterGroupAgentResourceName, clusterGroupName));
                // A failure here stops the uninstall before the resource or any node service is
                // touched.
                bResult = UninitializeAgent(clusterGroupAgentResourceName, clusterGroupName);
                if (bResult)
                {
                    strStatus = string.Format(Properties.Resources.Status_Uninitialize_Successfully, clusterGroupAgentResourceName);
                    Program.Logger.Info(strStatus);
                    UpdateStatusAndList(true, strStatus);
                }
                else
                {
                    int errorCode = Marshal.GetLastWin32Error();
                    Win32Exception ex = new Win32Exception(errorCode);
                    string errorMsg = errorCode == 0 ? Properties.Resources.Unknown : ex.Message;
                    strStatus = string.Format(Properties.Resources.Status_Uninitializing_Agent_Failed, clusterGroupAgentResourceName, errorMsg);
                    Program.Logger.Error(strStatus);
                    throw new Exception(strStatus);
                }

                // Remove cluster resource for RENRILIO Garladex Client
                Program.Logger.Info(String.Format(Properties.Resources.Info_Deleting_Cluster_Resource, clusterGroupAgentResourceName));
                // The resource is deleted before the node services it runs, which is the reverse
                // of the install order.
                bResult = DeleteClusterResource(clusterGroupAgentResourceName);
                if (bResult)
                {
                    strStatus = String.Format(Properties.Resources.Status_Successfully_Deleted_Resource, serviceName);
                    Program.Logger.Info(strStatus);
                    UpdateStatusAndList(true, strStatus);
                }
                else
                {
                    int errorCode = Marshal.GetLastWin32Error();
                    Win32Exception ex = new Win32Exception(errorCode);
                    string errorMsg = errorCode == 0 ? Properties.Resources.Unknown : ex.Message;
                    strStatus = String.Format(Properties.Resources.Status_Unable_Delete_Resource, serviceName, errorMsg);
                    Program.Logger.Error(strStatus);
                    throw new Exception(strStatus);
                }
                
                // Remove cluster service on each node 
                string nodesString = ClusterConfigWizard.ConvertStringArrayToString(ClientSettings.Nodes);
                Program.Logger.Info(String.Format(Properties.Resources.Info_Deleting_Service, serviceName, nodesString));
                bResult = DeleteAgentServiceOnNodes(ClientSettings.Nodes, serviceName);
                // Read immediately after the node deletion so that the code belongs to that call.
                // On success it separates an immediate delete from a service that Windows has only
                // marked for deletion.
                int lastError = Marshal.GetLastWin32Error();
                if (bResult) 
                {
                    Win32Exception winException = new Win32Exception(lastError);
                    // Marked-for-delete counts as success but adds a warning and an extra note,
                    // because Windows removes such a service only after open handles to it are
                    // closed.
                    if( lastError == ClusterConstants.ERROR_SERVICE_MARKED_FOR_DELETE )
                    {
                        bResult = true;
                        strStatus=Properties.Resources.Status_Successfully_Uninstalled_Service;
                        Program.Logger.Warn(strStatus);
                        UpdateStatusAndList(true, strStatus);
                        strStatus = Properties.Resources.Status_Unintallation_Note;
                        Program.Logger.Warn(strStatus);
                        UpdateStatusAndList(true, strStatus);

                    }
                    else
                    {
                        strStatus=Properties.Resources.Status_Successfully_Uninstalled_Service_All_Nodes;
                        Program.Logger.Info(string.Format(strStatus));
                        UpdateStatusAndList(true, strStatus);
                    }                
                }
                else
                {
                    Win32Exception winException = new Win32Exception(lastError);
                    string errorMsg = lastError == 0 ? Properties.Resources.Unknown : winException.Message;
                    strStatus = String.Format(Properties.Resources.Status_Unable_Delete_Service, serviceName, errorMsg);
                    Program.Logger.Error(strStatus);
                    throw new Exception(strStatus);
                }


                // Clear cid.bin and reg_data.bin in var directory
                strStatus = Properties.Resources.Status_Clearing_Reg_Data;
                UpdateStatusAndList(true, strStatus);
                Program.Logger.Info(strStatus);
                // When CidBinFiles is null, it defaults to the cid file in the cluster var dir
                // alone. An existing list is used unchanged.
                if (ClientSettings.CidBinFiles == null)
                {
                    Program.Logger.Debug(String.Format("CidBinFiles is empty, create default one from var directory."));
                    ClientSettings.CidBinFiles = ConstructFileList(ClientSettings.GarladexClusterVarDir, new List<string> { ClusterConstants.cidFile });
                }                
                // A false result aborts the uninstall after the resource and the node services are
                // already gone; nothing is restored.
                bResult = base.DeleteFiles(ClientSettings.CidBinFiles);

                if ( bResult )
                {
                    strStatus = string.Format(Properties.Resources.Status_Successfully_Deleted_Clients, ApplicationConfig.AppFullName);
                    Program.Logger.Info(strStatus);
                    // UpdateInstalledStatus has an empty body in this class; a subclass can
                    // override it to record that the group is uninstalled.
                    UpdateInstalledStatus(localCurrentClusterData.ClusterGroup, false);
                }
                else
                {
                    strStatus = string.Format(Properties.Resources.Status_Unable_Uninstall, ApplicationConfig.AppFullName);
                    Program.Logger.Error(strStatus);
                    throw new Exception(strStatus);
                }

                //Clean certificate files
                List<string> certFiles = new List<string>();
                // Certificate files are removed only when a cluster sys dir is set. Without one,
                // this step is skipped and the uninstall can still succeed.
                if( !ClusterConfigWizardData.IsStringUninitialized( clientSettings.GarladexClusterSysDir))
                {
                    certFiles = ConstructFileList(clientSettings.GarladexClusterSysDir, ClusterConstants.certFiles);
                    bResult = base.DeleteFiles(certFiles);

                    if (bResult)
                    {
                        strStatus = string.Format(Properties.Resources.Workflow_Failover_CerDeletion_Succeed, ApplicationConfig.AppFullName);
                        Program.Logger.Info(strStatus);
                    }
                    else
                    {
                        strStatus = string.Format(Properties.Resources.Workflow_Failover_CerDeletion_Failed, ApplicationConfig.AppFullName);
                        Program.Logger.Error(strStatus);
                        throw new Exception(strStatus);
                    }
                }

                strStatus = String.Format(Properties.Resources.Status_Uninstallation_Completed, WizardData.CurrentPlugIn.OfficialName, WizardData.LocalNodeName);
                Program.Logger.Info(strStatus);
            }
            catch( Exception ex)
            {
                // Messages thrown by failed steps become the failure text, and finally then marks
                // the wizard as Failure.
                strStatus = String.Format(Properties.Resources.Status_Unable_Uninstall_Spec_Clients, ex.Message);
                bResult = false;
            }
            finally
            {
                // Update progress result
                WizardData.CompletionStatus = bResult
                    ? ClusterConfigWizard.CompletionStatus.Success : ClusterConfigWizard.CompletionStatus.Failure;
                UpdateStatusAndList(bResult, strStatus);
                if (bResult) Program.Logger.Info(strStatus);
                else Program.Logger.Error(strStatus);
            }

            if (bResult)
            {
                foreach (ClusterGroupService service in WizardData.CurrentClusterData.ClusterGroupServices)
                {
                    ClusterGroupService clusterService = service;
                    // A wider match than Install uses. An entry is cleared when the service name
                    // ends with either its Name or its PartOfGroup value, so entries whose group
                    // value is the suffix are cleared as well.
                    if (ClientSettings.ServiceName.EndsWith(clusterService.Name) || ClientSettings.ServiceName.EndsWith(clusterService.PartOfGroup))
                    {
                        Program.Logger.Debug(string.Format("Service '{0}' successfully uninstalled.", clusterService.Name));
                        clusterService.IsInstalled = false;
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// Add operation is not supported for this workflow; only logs that fact.
        /// </summary>
        /// <returns>always false</returns>
        internal override bool Add()
        {
            // Method Info
            string strStatus = Properties.Resources.Status_Add_Op_NotSupported;
            // Only logged; nothing is changed and CompletionStatus is left as it was.
            Program.Logger.Info(strStatus);

            return false;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Empty hook in this class. Uninstall calls it after the cid files are deleted, passing
        /// the cluster group and false.
        /// </summary>
        internal virtual void UpdateInstalledStatus( string groupName, bool newInstalledStatus) { }

        /// <summary>
        /// Undoes what was created up to the failed step, chosen by that step. It returns false
        /// only when a cleanup call throws. A false return from a delete helper is logged and
        /// reported, but the result stays true.
        /// </summary>
        protected bool InstallCleanup(InstallSteps step, string[] nodes)
        {
            bool bResult = true;

            // With cleanup disabled it reports success without touching anything, so a failed
            // Install then leaves its services and resource in place.
            if (ClusterConfigWizard.DONT_PERFORM_CLEANUP)
            {
                Program.Logger.Info(String.Format(Properties.Resources.Info_Skipping_Installation_Cleanup, "--no_cleanup"));
                return true;
            }

            // Method Info
            string strStatus = Properties.Resources.Status_Performing_Install_Cleanup;
            ClusterConfigData ccData = this.WizardData.CurrentClusterData;
            string serviceName = ClientSettings.ServiceName;
            string clusterGroupAgentResourceName = ClientSettings.ClusterGroupAgentResourceName;
            UpdateStatus(true, strStatus);
            Program.Logger.Info(strStatus);

            try
            {
                // Service cleanup begins based on the current step that attempted to perform,
                // so continue cleanly from where the install failed

                switch ((int)step)
                {

                    // Cleanup step 1 : Delete avagent service in Virtual Group from all cluster nodes
                    case ((int)InstallSteps.CreateAvagentService):
                        UpdateStatus(true, String.Format(Properties.Resources.Status_Deleting_Service, serviceName));
                        // At this stage only the per-node services can exist, so only they are
                        // deleted.
                        if (DeleteAgentServiceOnNodes(nodes, serviceName))
                        {
                            strStatus = String.Format(Properties.Resources.Status_Deleting_Service_Success, serviceName);
                        }
                        else
                        {
                            int errorCode = Marshal.GetLastWin32Error();
                            Win32Exception ex = new Win32Exception(errorCode);
                            string errorMsg = errorCode == 0 ? Properties.Resources.Unknown : ex.Message;
                            strStatus = String.Format(Properties.Resources.Status_Unable_Delete_Service, serviceName, errorMsg);
                        }
                        Program.Logger.Info(strStatus);
                        UpdateStatusAndList(bResult, strStatus);
                        break;

                    // Cleanup step 2 : Delete RENRILIO Garladex cluster service in Virtual Group from all cluster nodes
                    //                      AND  delete cluster service resource
                    case ((int)InstallSteps.CreateAvagentClusterResource):
                    // A registration failure rolls back the same objects as a failed resource
                    // creation. The resource is removed first and the node services second,
                    // because the resource was created on top of the service.
                    case ((int)InstallSteps.CheckRegistration):
                        // Remove Cluster resource
                        if (DeleteClusterResource(clusterGroupAgentResourceName))
                        {
                            strStatus = String.Format(Properties.Resources.Status_Successfully_Deleted_Resource, clusterGroupAgentResourceName);
                        }
                        else
                        {
                            int errorCode = Marshal.GetLastWin32Error();
                            Win32Exception ex = new Win32Exception(errorCode);
                            string errorMsg = errorCode == 0 ? Properties.Resources.Unknown : ex.Message;
                            strStatus = String.Format(Properties.Resources.Status_Unable_Delete_Resource, clusterGroupAgentResourceName, errorMsg);
                        }
                        Program.Logger.Info(strStatus);
                        UpdateStatusAndList(bResult, strStatus);

                        // Remove Cluster Service
                        UpdateStatus(true, String.Format(Properties.Resources.Status_Deleting_Service, serviceName));
                        if (DeleteAgentServiceOnNodes(nodes, serviceName))
                        {
                            strStatus = String.Format(Properties.Resources.Status_Deleting_Service_Success, serviceName);
                        }
                        else
                        {
                            int errorCode = Marshal.GetLastWin32Error();
                            Win32Exception ex = new Win32Exception(errorCode);
                            string errorMsg = errorCode == 0 ? Properties.Resources.Unknown : ex.Message;
                            strStatus = String.Format(Properties.Resources.Status_Unable_Delete_Service, serviceName, errorMsg);
                        }
                        Program.Logger.Info(strStatus);
                        UpdateStatusAndList(bResult, strStatus);                        
                        break;

                    // No cleanup when starting the backup agent failed
                    case ((int)InstallSteps.StartBackupAvagent):
                        break;
                    default:
                        // Reached only for integer values outside the enum, since every defined
                        // step has its own case.
                        Program.Logger.Info(Properties.Resources.Status_Unknown_InstallStep);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Only an exception from a cleanup call reaches here, and any remaining cleanup
                // for that step is skipped.
                bResult = false;
                strStatus = String.Format(Properties.Resources.Status_Failed_InstallStep, step.ToString(), ex.Message);
                Program.Logger.Error(strStatus);
                UpdateStatusAndList(bResult, strStatus);
            }

            return bResult;
        }

        #endregion
    }


}

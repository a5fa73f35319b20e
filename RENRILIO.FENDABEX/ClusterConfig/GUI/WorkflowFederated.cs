/*
 * Configures a federated backup agent for a cluster from wizard data, using an IP-based path or an
 * IP-less (proxy node) path chosen by WizardData.IsIpLessClusterConfiguration. The IP-based
 * install runs in a fixed order: append flags to the plugin cmd files, add the browse flag to the
 * avtar cmd file (plus an SMB flag for SMB storage), install the agent service on the selected
 * nodes, create the cluster group and network resource, create the agent cluster resource, and
 * optionally start and register the agent. Failures from service creation onward call
 * InstallCleanup with the step reached, and it undoes work by comparing enum values. The IP-less
 * install and both uninstall paths mostly add or remove flag lines in cmd files. The methods share
 * WizardData.CompletionStatus, the AgentParameters string and the status list fed by UpdateStatus
 * and UpdateStatusAndList.
 */
using System;
using System.ServiceProcess;
using System.Runtime.InteropServices;
using System.Threading;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// This class takes care of configuring a Federated backup agent on a given machine
    /// </summary>
    internal class WorkflowFederated : WorkflowBase
    {
        /// <summary>
        /// Settings for the federated client. The constructor passes the same object to the base
        /// class and also stores it here, so later changes through this setter affect only this
        /// class's copy.
        /// </summary>
        internal FederatedClientSettings ClientSettings
        { 
            get {return clientSettings;}
            set {clientSettings = value;}
        }
        private FederatedClientSettings clientSettings = null;

        /// <summary>
        /// Assigns ClientSettings after the base constructor has run, so the base receives the
        /// settings before this class keeps its own reference.
        /// </summary>
        internal WorkflowFederated(ClusterConfigWizardData wizData, FederatedClientSettings clientSettings) : base(wizData, clientSettings) 
        {
            //client settings has been moved to its child class Workflow
            ClientSettings = clientSettings;
        }

        //Install Federated client
        internal override bool Install()
        {
            // Picks the install path from the wizard's cluster configuration flag; both paths set
            // WizardData.CompletionStatus themselves before returning.
            if (WizardData.IsIpLessClusterConfiguration)
            {
                return InstallIPLess();
            }
            else
            {
                return InstallIPBased();
            }
        }

        /// <summary>
        /// Runs the full IP-based install and returns true only if every step succeeds. Every
        /// failure is raised as an exception, caught at the end, and turned into a Failure
        /// completion status and a false result, so callers never see an exception from inside the
        /// try block.
        /// </summary>
        internal bool InstallIPBased()
        {
            // Starts as false so that any exception before a step succeeds leaves the final status
            // as Failure.
            bool pass = false;
            // Marks the wizard as busy before any work is done; the finally block always replaces
            // this with Success or Failure.
            WizardData.CompletionStatus = ClusterConfigWizard.CompletionStatus.InProgress;
            // Agent resource name: the formatted resource prefix followed directly by the cluster
            // name. InstallCleanup and StartBackupAgent receive these names, so they have to stay
            // the same for the whole method.
            string clustergroup_agent_resourcename = string.Format(Properties.Resources.clusterServiceResourcePrefix, ApplicationConfig.AppFullName) + WizardData.CurrentClusterData.ClusterName;
            // For a BackupAgentName of "agent1" these give "agent1 resource" and "agent1 address
            // resource"; the network resource name is also what InstallCleanup deletes on failure.
            string clustergroup_network_resourcename = ClientSettings.BackupAgentName + " resource";
            string clustergroup_network_ip_address_resourcename = ClientSettings.BackupAgentName + " address resource";

            string status = string.Format(Properties.Resources.Status_Preparing_To_Install_Clients, ProductName);
            UpdateStatus(true, status);
            Program.Logger.Info(status);

            //======================================only for debugging purpose==================
            if (ClusterConfigWizard.USE_TEST_DATA)
            {
                // Test-data shortcut: returns before the try block, so the finally block does not
                // run and the cluster and files are left untouched.
                System.Threading.Thread.Sleep(1000);
                WizardData.CompletionStatus = ClusterConfigWizard.CompletionStatus.Success;
                return true;
            }
            //==================================================================================
            try
            {
                //rename cmdfile to cmd path
                string f_paths = ConvertCmdFilesToCmdPaths();
                // Split treats each character of the separator string as a separator, and empty
                // entries are kept; an empty entry passes because ConstructCmdFile returns true
                // for empty paths.
                string[] f_path_list = f_paths.Split(RENRILIO.FENDABEX.Common.ClusterConstants.multiCmdFileSeparator.ToCharArray());
                foreach (string f_path in f_path_list)
                {
                    // Progress message for the var directory; it names CmdFile rather than the
                    // current f_path.
                    status = string.Format(Properties.Resources.Status_Construct_Var, CmdFile, ClientSettings.GarladexClusterVarDir);
                    UpdateStatus(true, status);
                    Program.Logger.Info(status);

                    // Appends the federated flag and any cluster node flags to this cmd file,
                    // creating it if it does not exist.
                    pass = ConstructCmdFile(f_path);
                    if (pass)
                    {
                        status = string.Format(Properties.Resources.Status_Successfully_Created, f_path);
                        UpdateStatusAndList(true, status);
                        Program.Logger.Info(status);
                    }
                    else
                    {
                        status = string.Format(Properties.Resources.Status_Failed_To_Create, f_path);
                        UpdateStatusAndList(false, status);
                        Program.Logger.Error(status);
                        // Nothing has been installed yet, so this failure throws straight to the
                        // catch block without calling InstallCleanup.
                        throw new Exception(status);
                    }
                }

                // TrimEnd removes a trailing backslash so that exactly one separator is added;
                // "C:\var\" and "C:\var" both become "C:\var\" followed by the avtar cmd file
                // name.
                string avtarfile_path = ClientSettings.GarladexClusterVarDir.TrimEnd('\\')+"\\"+RENRILIO.FENDABEX.Common.ClusterConstants.avtarCmdFile;
                status = string.Format(Properties.Resources.Status_Constructing_Cluster_Client, avtarfile_path, ApplicationConfig.AppShortName);
                UpdateStatus(true, status);
                Program.Logger.Info(status);
                // Adds the browse flag to the avtar cmd file only if it is missing, so running the
                // install again does not duplicate it.
                pass = ConstructAvtarCmdFile(avtarfile_path);
                if (pass)
                {
                    status = string.Format(Properties.Resources.Status_Successfully_Cluster_Client_Created, avtarfile_path, ApplicationConfig.AppShortName);
                    UpdateStatusAndList(true, status);
                    Program.Logger.Info(status);
                }
                else
                {
                    status = string.Format(Properties.Resources.Status_Failed_For_Create, avtarfile_path, ApplicationConfig.AppShortName);
                    UpdateStatusAndList(false, status);
                    Program.Logger.Error(status);
                    throw new Exception(status);
                }

                // For SMB storage a second flag goes into the same avtar cmd file in the cluster
                // var directory; the matching removal is in UninstallIPBased.
                if (WizardData.CurrentClusterData.StorageType == RENRILIO.FENDABEX.WMI.MSCluster.ClusterStorageType.SMB)
                {
                    // On failure, the error log line uses errorString's text, while the status
                    // list shows the formatted status message.
                    pass = RENRILIO.FENDABEX.Common.Utility.AddFlagToCmdFile(RENRILIO.FENDABEX.Common.ClusterConstants.browseSMBList, RENRILIO.FENDABEX.Common.ClusterConstants.avtarCmdFile, ClientSettings.GarladexClusterVarDir, errorString, false);
                    if (pass)
                    {
                        status = string.Format(Properties.Resources.Status_Successfully_Added_Flag, RENRILIO.FENDABEX.Common.ClusterConstants.browseSMBList, RENRILIO.FENDABEX.Common.ClusterConstants.avtarCmdFile);
                        UpdateStatusAndList(true, status);
                        Program.Logger.Info(status);
                    }
                    else
                    {
                        status = string.Format(Properties.Resources.Status_Failed_T_Added_Flag, RENRILIO.FENDABEX.Common.ClusterConstants.browseSMBList, RENRILIO.FENDABEX.Common.ClusterConstants.avtarCmdFile);
                        UpdateStatusAndList(false, status);
                        Program.Logger.Error(errorString.ToString());
                        throw new Exception(status);
                    }
                }

                //determin on which nodes to create new AvAgent service
                string[] selectedNodes = ConstructNodes(true);

                // Setup the cluster node service (virtual agent)
                string backup_agent_displayname = string.Format(Properties.Resources.clusterServiceDisplayNamePrefix, ApplicationConfig.AppFullName) + WizardData.CurrentClusterData.ClusterName;
                string backup_agent_description = string.Format(Properties.Resources.clusterServiceDescriptionPrefix, ApplicationConfig.AppFullName) + WizardData.CurrentClusterData.ClusterName;
                // Falls back to the system account constant when the configured service account
                // was never set.
                string servicestartname =
                    ClusterConfigWizardData.IsStringUninitialized(WizardData.CurrentPlugIn.VirtualClientSettings.ServiceStartName) ?
                    RENRILIO.FENDABEX.Common.ClusterConstants.SystemAccountName :
                    WizardData.CurrentPlugIn.VirtualClientSettings.ServiceStartName;

                // An uninitialized password becomes an empty string, which goes together with the
                // system account fallback above.
                string password =
                    ClusterConfigWizardData.IsStringUninitialized(WizardData.CurrentPlugIn.VirtualClientSettings.ServicePassword) ?
                    string.Empty :
                    WizardData.CurrentPlugIn.VirtualClientSettings.ServicePassword;

                // Turns the node array into one string used only in the progress message.
                string selectedNodesString = ClusterConfigWizard.ConvertStringArrayToString(selectedNodes);
                status = string.Format(Properties.Resources.Status_Creating_Service_Named, WizardData.CurrentClusterData.BackupAgentServiceName, backup_agent_displayname, selectedNodesString);
                UpdateStatus(true, status);
                Program.Logger.Info(status);

                // First step that changes cluster nodes; from here on each failure calls
                // InstallCleanup before throwing.
                pass = InstallAgentServiceOnNodes(selectedNodes, WizardData.CurrentClusterData.BackupAgentServiceName, backup_agent_displayname, backup_agent_description, servicestartname, password);
                if (pass)
                {
                    status = Properties.Resources.Status_Successfully_Installed_Agent;
                    UpdateStatusAndList(true, status);
                    Program.Logger.Info(status);
                }
                else
                {
                    status = Properties.Resources.Error_Service_Nodes_NotInstalled;
                    UpdateStatusAndList(false, status);
                    Program.Logger.Error(status);
                    // With step CreateAvagentService, InstallCleanup deletes only the services on
                    // the selected nodes; the network resource and group do not exist yet.
                    InstallCleanup(InstallSteps.CreateAvagentService, selectedNodes, clustergroup_network_resourcename);
                    throw new Exception(status);
                }

                // Part of the install process is to create a ClusterGroup for our Client.  We now must setup that ClusterGroup's resources that actually hold the services
                pass = CreateClusterGroupAndNetworkResource(clustergroup_agent_resourcename, clustergroup_network_resourcename, clustergroup_network_ip_address_resourcename);
                if (pass)
                {
                    status = Properties.Resources.Status_Successfully_Created_Cluster_Group;
                    UpdateStatusAndList(true, status);
                    Program.Logger.Info(status);
                }
                else
                {
                    status = Properties.Resources.Status_Failed_Created_Cluster_Group;
                    UpdateStatusAndList(false, status);
                    Program.Logger.Error(status);
                    // This step value is at or above both cleanup thresholds, so cleanup deletes
                    // the node services, the network resource and the cluster group through
                    // base.Uninstall.
                    InstallCleanup(InstallSteps.CreateClusterGroupAndNetworkResource, selectedNodes, clustergroup_network_resourcename);
                    throw new Exception(status);
                }

                // Creates the cluster resource that wraps the node service, depends on the network
                // resource and carries the AgentParameters start-up arguments.
                pass = CreateAvagentClusterResource(clustergroup_agent_resourcename, clustergroup_network_resourcename, clustergroup_network_ip_address_resourcename);
                if (pass)
                {
                    status = Properties.Resources.Status_Successfully_Created_Service;
                    UpdateStatusAndList(true, status);
                    Program.Logger.Info(status);
                }
                else
                {
                    status = Properties.Resources.Status_Failed_Created_Service;
                    UpdateStatusAndList(false, status);
                    Program.Logger.Error(status);
                    // Same cleanup scope as the group step: services, network resource and group
                    // are all removed.
                    InstallCleanup(InstallSteps.CreateAvagentClusterResource, selectedNodes, clustergroup_network_resourcename);
                    throw new Exception(status);
                }

                // Reports that the clients have been created, before the optional start and
                // registration steps.
                if (pass) //set status only if nothing happens after this
                {
                    status = string.Format(Properties.Resources.Status_Successfully_Created_Clients, ApplicationConfig.AppFullName);
                    UpdateStatusAndList(true, status);
                    Program.Logger.Info(status);
                }
                else
                {
                    status = string.Format(Properties.Resources.Status_Unable_Created_Clients, ApplicationConfig.AppFullName);
                    UpdateStatusAndList(false, status);
                    Program.Logger.Error(status);
                    throw new Exception(status);
                }

                // When automatic registration is off, the install ends here with the cluster
                // resources created but the agent not started.
                if (ClientSettings.AutoRegisterClient == true)
                {
                    // Start the BackupAgent
                    status = string.Format(Properties.Resources.Status_Starting_Agent, clustergroup_agent_resourcename);
                    UpdateStatus(true, status);
                    Program.Logger.Info(status);

                    // Brings the agent cluster resource online under the name built at the top of
                    // this method.
                    if (!StartBackupAgent(clustergroup_agent_resourcename))
                    {
                        // Reads the last Win32 error straight after the failed call, before other
                        // calls can overwrite it; an error of 0 is shown with the generic Unknown
                        // text instead of a system message.
                        int errorNum = Marshal.GetLastWin32Error();
                        System.ComponentModel.Win32Exception win32exception = new System.ComponentModel.Win32Exception(errorNum);
                        string msg = (errorNum == 0) ? Properties.Resources.Unknown : win32exception.Message;
                        status = string.Format(Properties.Resources.Status_Cannot_Start_Agent, clustergroup_agent_resourcename, msg);
                        UpdateStatusAndList(false, status);
                        Program.Logger.Error(status);
                        // A start failure removes everything created so far, because
                        // StartBackupAvagent is above both cleanup thresholds.
                        InstallCleanup(InstallSteps.StartBackupAvagent, selectedNodes, clustergroup_network_resourcename);
                        throw new Exception(status);
                    }
                    status = string.Format(Properties.Resources.Status_Successfully_Started_Agent, clustergroup_agent_resourcename);
                    UpdateStatusAndList(true, status);
                    Program.Logger.Info(status);

                    // Register our Federated Backup Agent with Garladex
                    UpdateStatus(true, string.Format(Properties.Resources.Status_Registering_Server, ApplicationConfig.AppShortName));

                    // Checks registration with the cluster var directory, the agent name and the
                    // server name; the server endpoint below is used only in the error message.
                    if (!CheckRegistration(ClientSettings.GarladexClusterVarDir, ClientSettings.BackupAgentName, WizardData.GarladexServerSettings.GarladexServerName))
                    {
                        // Shows the server name or the server IP in the message, depending on the
                        // UseServerNameNotIP setting.
                        string serverEndpoint = WizardData.GarladexServerSettings.UseServerNameNotIP ? WizardData.GarladexServerSettings.GarladexServerName : WizardData.GarladexServerSettings.GarladexServerIP;
                        int errorNum = Marshal.GetLastWin32Error();
                        System.ComponentModel.Win32Exception win32exception = new System.ComponentModel.Win32Exception(errorNum);
                        string msg = (errorNum == 0) ? Properties.Resources.Unknown : win32exception.Message;
                        status = string.Format(Properties.Resources.Error_Registering_Server, ApplicationConfig.AppShortName, serverEndpoint, msg);

                        UpdateStatusAndList(false, status);
                        Program.Logger.Error(status);
                        InstallCleanup(InstallSteps.CheckRegistration, selectedNodes, clustergroup_network_resourcename);
                        // Throws a fixed text, so the catch block reports "Check registration
                        // failed" rather than the formatted status built above.
                        throw new Exception("Check registration failed");
                    }
                        
                    // Both success messages are added only when registration succeeded; the second
                    // one becomes the final status shown by the finally block.
                    status = string.Format(Properties.Resources.Status_Registered_Successfully, ClientName);
                    UpdateStatusAndList(true, status);
                    Program.Logger.Info(status);

                    status = string.Format(Properties.Resources.Status_Started_Successfully, ClientName);
                    UpdateStatusAndList(true, status);
                    Program.Logger.Info(status);
                }
            }
            catch (Exception e)
            {
                // Every failure ends here; the exception text is wrapped in the
                // federated-install-failed message, and that message replaces the last step
                // status.
                status = string.Format(Properties.Resources.Status_Federated_Installation_Failed, e.Message);
                Program.Logger.Error(status);
                pass = false;
            }
            finally
            {
                // Runs on success and failure alike, so the completion status and the last status
                // line always match the returned value.
                WizardData.CompletionStatus = (pass) ? ClusterConfigWizard.CompletionStatus.Success : ClusterConfigWizard.CompletionStatus.Failure;
                UpdateStatus(pass, status);
                if (pass)
                    Program.Logger.Info(status);
                else
                    Program.Logger.Error(status);
            }

            return pass;
        }

        /// <summary>
        /// Configures the IP-less proxy: drops the federated flag from the cmd file of any existing
        /// proxy node's install, then writes flags into the selected proxy node's cmd file. No
        /// cluster services or resources are created on this path.
        /// </summary>
        internal bool InstallIPLess()
        {
            // Starts false so an exception before ConstructCmdFile finishes leads to Failure.
            bool pass = false;
            WizardData.CompletionStatus = ClusterConfigWizard.CompletionStatus.InProgress;
            string status = string.Format(Properties.Resources.Status_Preparing_To_InstallProxyForDAg, ProductName);
            UpdateStatus(true, status);
            Program.Logger.Info(status);

            //======================================only for debugging purpose==================
            if (ClusterConfigWizard.USE_TEST_DATA)
            {
                // Test-data shortcut: returns before the try block, so the finally block does not
                // run.
                System.Threading.Thread.Sleep(1000);
                WizardData.CompletionStatus = ClusterConfigWizard.CompletionStatus.Success;
                return true;
            }
            //==================================================================================
            try
            {
                // Only when an existing proxy node is recorded does the flag under the install
                // path get removed first; a failure here only logs a warning, and the install goes
                // on.
                if (!string.IsNullOrEmpty(WizardData.ProxyNodeExisting))
                {
                    if (RENRILIO.FENDABEX.Common.Utility.RemoveFlagFromCmdFile(RENRILIO.FENDABEX.Common.ClusterConstants.federatedFlag,
                          WizardData.CurrentPlugIn.CmdFile, WizardData.InstallPath))
                    {
                        status = string.Format(Properties.Resources.Status_Removed_Flag_Successfully_ProxyForDAG,
                            RENRILIO.FENDABEX.Common.ClusterConstants.federatedFlag, WizardData.CurrentPlugIn.CmdFile, WizardData.ProxyNodeExisting);
                        UpdateStatusAndList(true, status);
                        Program.Logger.Info(status);
                        // This true is overwritten by the ConstructCmdFile result below, so the
                        // outcome depends only on writing the new cmd file.
                        pass = true;
                        status = string.Format(Properties.Resources.Status_ProxyForDAG_Removed_Successfully, WizardData.ProxyNodeExisting);
                        UpdateStatusAndList(true, status);
                        Program.Logger.Info(status);
                    }
                    else
                    {
                        status = string.Format(Properties.Resources.Status_Removed_Flag_Failed,
                            RENRILIO.FENDABEX.Common.ClusterConstants.federatedFlag, WizardData.CurrentPlugIn.CmdFile);
                        UpdateStatusAndList(false, status);
                        Program.Logger.Warn(status);
                    }
                }

                // Cmd file path for the selected proxy node: its var directory, a backslash, then
                // CmdFile.
                string f_path = WizardData.VarDirectoryPath(WizardData.ProxyNodeSelected) + "\\" + CmdFile;

                //var
                status = string.Format(Properties.Resources.Status_Construct_Var, CmdFile, VarDir);
                UpdateStatus(true, status);
                Program.Logger.Info(status);

                // On this path IsIpLessClusterConfiguration is true, so ConstructCmdFile writes
                // the proxy flag as well as the federated flag.
                pass = ConstructCmdFile(f_path);
                if (pass)
                {
                    status = string.Format(Properties.Resources.Status_Successfully_Created, f_path);
                    UpdateStatusAndList(true, status);
                    Program.Logger.Info(status);
                }
                else
                {
                    status = string.Format(Properties.Resources.Status_Failed_To_Create, f_path);
                    UpdateStatusAndList(false, status);
                    Program.Logger.Error(status);
                    // Any failure to write the file throws to the catch block, which sets Failure;
                    // there is nothing to clean up on this path.
                    throw new Exception(status);
                }

                // Final success message naming the newly selected proxy node.
                status = string.Format(Properties.Resources.Status_ProxyForDAG_Configured_Successfully, WizardData.ProxyNodeSelected);
                UpdateStatusAndList(true, status);
                Program.Logger.Info(status);
            }
            catch (Exception e)
            {
                // Wraps the exception text in the federated-install-failed message, which becomes
                // the final status.
                status = string.Format(Properties.Resources.Status_Federated_Installation_Failed, e.Message);
                Program.Logger.Error(status);
                pass = false;
            }
            finally
            {
                // Sets the completion status and the final status line to match the returned
                // result.
                WizardData.CompletionStatus = (pass) ? ClusterConfigWizard.CompletionStatus.Success : ClusterConfigWizard.CompletionStatus.Failure;
                UpdateStatus(pass, status);
                if (pass)
                    Program.Logger.Info(status);
                else
                    Program.Logger.Error(status);
            }
            return pass;
        }

        /// <summary>
        /// Add Federated virtual client
        /// </summary>
        /// <returns></returns>
        internal override bool Add()
        {
            // Adds nothing of its own; adding a federated client is handled entirely by the base
            // workflow.
            return base.Add();
        }

        /// <summary>
        /// Uninstall the Federated virtual client
        /// </summary>
        /// <returns></returns>
        internal override bool Uninstall()
        {
            // Uses the same configuration flag as Install, so a client is removed by the path that
            // installed it.
            if (WizardData.IsIpLessClusterConfiguration)
            {
                return UninstallIPLess();
            }
            else
            {
                return UninstallIPBased();
            }
        }

        /// <summary>
        /// Removes an IP-based client: uninitializes the agent resource first, then runs the base
        /// uninstall, then removes the flags from the cmd files. An uninitialize failure throws out
        /// of this method, because it has no catch block, and CompletionStatus is not updated here.
        /// </summary>
        internal bool UninstallIPBased()
        {
            string status = string.Empty;
            PlugIn thePlugIn = WizardData.CurrentPlugIn;

            // Uninitialize agent before we uninstall
            Program.Logger.Info(string.Format(Properties.Resources.Status_Uninitializing_Avagent,ClientSettings.ClusterAgentServiceResource));
            // Uninitializes the agent through its cluster resource and group before anything is
            // removed, so the agent is taken down while its resource still exists.
            bool pass = UninitializeAgent(ClientSettings.ClusterAgentServiceResource, ClientSettings.ClusterGroup);
            int errorNum = 0;
            if (pass)
            {
                status = string.Format(Properties.Resources.Status_Uninitialize_Successfully, ClientSettings.ClusterAgentServiceResource);
                Program.Logger.Info(status);
                UpdateStatusAndList(true, status);

            }
            else
            {
                // Reads the last Win32 error straight after the failed call; a value of 0 is shown
                // with the generic Unknown text.
                errorNum = Marshal.GetLastWin32Error();
                System.ComponentModel.Win32Exception win32exception = new System.ComponentModel.Win32Exception(errorNum);
                string msg = (errorNum == 0) ? Properties.Resources.Unknown : win32exception.Message;
                status = string.Format(Properties.Resources.Status_Uninitializing_Agent_Failed, ClientSettings.ClusterAgentServiceResource, msg);
                Program.Logger.Error(status);

                // The exception goes to the caller; the base uninstall and the flag removal are
                // skipped.
                throw new Exception(status);
            }

            // The return value of this method comes only from this call; the flag removals below
            // only log and never change pass.
            pass = base.Uninstall();

            //cleanup config files

            if (pass)
            {
                //remove path names from file and save it

                if (WizardData.VirtualClientType == ClusterConfigWizard.VirtualClientTypes.Federated)
                {
                    // Removes the federated flag from the plugin cmd file in the cluster var
                    // directory; a failure is logged as a warning and the uninstall still counts
                    // as successful.
                    if (RENRILIO.FENDABEX.Common.Utility.RemoveFlagFromCmdFile(RENRILIO.FENDABEX.Common.ClusterConstants.federatedFlag,
                        WizardData.CurrentPlugIn.CmdFile, ClientSettings.GarladexClusterVarDir))
                    {
                        status = string.Format(Properties.Resources.Status_Removed_Flag_Successfully,
                            RENRILIO.FENDABEX.Common.ClusterConstants.federatedFlag, WizardData.CurrentPlugIn.CmdFile);
                        UpdateStatusAndList(true, status);
                        Program.Logger.Info(status);
                    }
                    else
                    {
                        status = string.Format(Properties.Resources.Status_Removed_Flag_Failed,
                            RENRILIO.FENDABEX.Common.ClusterConstants.federatedFlag, WizardData.CurrentPlugIn.CmdFile);
                        UpdateStatusAndList(false, status);
                        Program.Logger.Warn(status);
                    }
                }

                // Matches the SMB step of InstallIPBased by removing the SMB browse flag from the
                // avtar cmd file.
                if (WizardData.CurrentClusterData.StorageType == RENRILIO.FENDABEX.WMI.MSCluster.ClusterStorageType.SMB)
                {
                    //browse_csv flag is only added for side-scans. Remove it.
                    if (RENRILIO.FENDABEX.Common.Utility.RemoveFlagFromCmdFile(RENRILIO.FENDABEX.Common.ClusterConstants.browseSMBList, RENRILIO.FENDABEX.Common.ClusterConstants.avtarCmdFile, ClientSettings.GarladexClusterVarDir))
                    {
                        status = string.Format(Properties.Resources.Status_Removed_Flag_Successfully, RENRILIO.FENDABEX.Common.ClusterConstants.browseSMBList, RENRILIO.FENDABEX.Common.ClusterConstants.avtarCmdFile);
                        UpdateStatusAndList(true, status);
                        Program.Logger.Info(status);
                    }
                    else
                    {
                        // A failure here is also only a warning, and pass is unchanged.
                        status = string.Format(Properties.Resources.Status_Removed_Flag_Failed, RENRILIO.FENDABEX.Common.ClusterConstants.browseSMBList, RENRILIO.FENDABEX.Common.ClusterConstants.avtarCmdFile);
                        UpdateStatusAndList(false, status);
                        Program.Logger.Warn(status);
                    }
                }
            }

            // True when uninitialize and the base uninstall both succeeded, whatever happened to
            // the flag removals.
            return pass;
        }

        //uninstall IP-less availability group proxy
        internal bool UninstallIPLess()
        {
            // Stays false unless the client type is Federated and both flags are removed, so any
            // other client type ends as Failure.
            bool pass = false;
            string status = string.Empty;
            PlugIn thePlugIn = WizardData.CurrentPlugIn;

            // Marks the wizard busy; this method has no try/finally, so an exception from the flag
            // helpers would leave the status InProgress.
            WizardData.CompletionStatus = ClusterConfigWizard.CompletionStatus.InProgress;
            status = string.Format(Properties.Resources.Status_Preparing_To_RemoveProxyForDAg, ProductName);
            UpdateStatus(true, status);
            Program.Logger.Info(status);

            if (WizardData.VirtualClientType == ClusterConfigWizard.VirtualClientTypes.Federated)
            {
                // Because && stops at the first false, the proxy flag is not tried when removing
                // the federated flag fails; the two removals are reported together.
                if (RENRILIO.FENDABEX.Common.Utility.RemoveFlagFromCmdFile(RENRILIO.FENDABEX.Common.ClusterConstants.federatedFlag,
                    WizardData.CurrentPlugIn.CmdFile, WizardData.InstallPath) &&
                    RENRILIO.FENDABEX.Common.Utility.RemoveFlagFromCmdFile(RENRILIO.FENDABEX.Common.ClusterConstants.proxyForDAGflag,
                    WizardData.CurrentPlugIn.CmdFile, WizardData.InstallPath)) 
                {
                    // Both success messages use the same resource string with a different flag,
                    // and both name the existing proxy node.
                    status = string.Format(Properties.Resources.Status_Removed_Flag_Successfully_ProxyForDAG,
                        RENRILIO.FENDABEX.Common.ClusterConstants.federatedFlag, WizardData.CurrentPlugIn.CmdFile, WizardData.ProxyNodeExisting);
                    UpdateStatusAndList(true, status);
                    Program.Logger.Info(status);
                    status = string.Format(Properties.Resources.Status_Removed_Flag_Successfully_ProxyForDAG,
                        RENRILIO.FENDABEX.Common.ClusterConstants.proxyForDAGflag, WizardData.CurrentPlugIn.CmdFile, WizardData.ProxyNodeExisting);
                    UpdateStatusAndList(true, status);
                    Program.Logger.Info(status);
                    pass = true;
                    status = string.Format(Properties.Resources.Status_ProxyForDAG_Removed_Successfully, WizardData.ProxyNodeExisting);
                    UpdateStatusAndList(true, status);
                    Program.Logger.Info(status);
                }
                else
                {
                    // On failure, two warnings naming both flags are logged but not added to the
                    // status list, even though only the first flag may have failed.
                    status = string.Format(Properties.Resources.Status_Removed_Flag_Failed,
                         RENRILIO.FENDABEX.Common.ClusterConstants.federatedFlag, WizardData.CurrentPlugIn.CmdFile);
                    Program.Logger.Warn(status);
                    status = string.Format(Properties.Resources.Status_Removed_Flag_Failed,
                        RENRILIO.FENDABEX.Common.ClusterConstants.proxyForDAGflag, WizardData.CurrentPlugIn.CmdFile);
                    Program.Logger.Warn(status);
                }
            }

            // The completion status follows pass, which is false for any client type other than
            // Federated.
            WizardData.CompletionStatus = (pass) ? ClusterConfigWizard.CompletionStatus.Success : ClusterConfigWizard.CompletionStatus.Failure;
            return pass;
        }

        /// <summary>
        /// Builds the agent start-up arguments: the base builds AgentParameters, then the federated
        /// flag is appended for Federated clients after one space. A base value "X" becomes "X"
        /// followed by a space and the flag. The returned string is the same as the AgentParameters
        /// property.
        /// </summary>
        protected override string ConstructAgentServiceParameters()
        {
            string status = Properties.Resources.Status_Constructing_Federated_Service;
            UpdateStatusAndList(true, status);
            Program.Logger.Info(status);

            //first call the base
            base.ConstructAgentServiceParameters();

            //now add own bit
            if (WizardData.VirtualClientType == ClusterConfigWizard.VirtualClientTypes.Federated)
            {
                // Only Federated clients get the flag; for other types the base parameters are
                // used unchanged.
                AgentParameters = AgentParameters + " " + RENRILIO.FENDABEX.Common.ClusterConstants.federatedFlag;
            }

            status = Properties.Resources.Status_Constructing_Federated_Service_Successfully;
            UpdateStatusAndList(true, status);
            Program.Logger.Info(status);
            // Logs the final parameter string that CreateAvagentClusterResource will pass to the
            // cluster resource.
            Program.Logger.Info(string.Format(Properties.Resources.Info_Federated_Service_StartUp_Parameters, AgentParameters));
            return AgentParameters;
        }

        /// <summary>
        /// Appends the federated flag, the proxy flag on IP-less setups and one --clusternode flag
        /// per node with an overridden IP to a cmd file, skipping lines that are already there. It
        /// returns false instead of throwing when an I/O error occurs.
        /// </summary>
        protected bool ConstructCmdFile(string pluginCmdFilePath)
        {
            //remove comma from the end
            string pluginCmdFilePa = pluginCmdFilePath.TrimEnd(',');
            //if string is empty then return true as file does not exists becase of 1x version
            if (string.IsNullOrEmpty(pluginCmdFilePa))
            {
                // The log message shows the untrimmed path so the raw input can be seen.
                Program.Logger.Debug("Unable to construct cmd path '" + pluginCmdFilePath + "' because it is empty.");
                return true;
            }
            string status = string.Format(Properties.Resources.Status_Constructing_Cmd_File_Path, pluginCmdFilePa);
            UpdateStatusAndList(true, status);
            Program.Logger.Info(status);
            bool pass = false;
            try
            {
                //read lines in this file first to ensure that the flags to be added do not already exist in this file already
                string[] lines = null;
                // The existing lines are read before the writer opens, because the writer holds
                // the file open; a missing file leaves lines null, which counts as no flags
                // present.
                if (System.IO.File.Exists(pluginCmdFilePa))
                {
                    lines = System.IO.File.ReadAllLines(pluginCmdFilePa);
                }

                // Append mode keeps the existing content and creates the file if it is missing.
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(pluginCmdFilePa, true))
                {
                    // Writes the federated flag unless an existing line already holds it.
                    if (lines == null || !RENRILIO.FENDABEX.Common.Utility.DoesFlagExistInTextline(lines, RENRILIO.FENDABEX.Common.ClusterConstants.federatedFlag))
                    {
                        sw.WriteLine(RENRILIO.FENDABEX.Common.ClusterConstants.federatedFlag);
                    }
                    //60754: to let Backup services know it is part of Garladex Cluster ITG
                    if (WizardData.IsIpLessClusterConfiguration)
                    {
                        // The proxy flag is written only for IP-less configurations and, like the
                        // other flags, only if it is not already present.
                        if (lines == null || !RENRILIO.FENDABEX.Common.Utility.DoesFlagExistInTextline(lines, RENRILIO.FENDABEX.Common.ClusterConstants.proxyForDAGflag))
                        {
                            sw.WriteLine(RENRILIO.FENDABEX.Common.ClusterConstants.proxyForDAGflag);
                        }
                    }
                    // Only nodes with OverwriteIP set add a line; the others write nothing.
                    foreach (ClusterNode node in WizardData.ClusterNodes)
                    {
                        //retain old behavior, write clust node ip information only for changed virtual ips for v1.0 and when cmd file exists
                        //the flag is --clusternode=node1.cluster.example(203.0.113.10)
                        if (node.OverwriteIP == true)
                        {
                            string clustFlag = "--clusternode=" + node.Name + "(" + node.SelectedIP + ") ";
                            // Skips the node only when the file existed and already contains this
                            // flag; with no file, every flag is written.
                            if (!(lines == null || !RENRILIO.FENDABEX.Common.Utility.DoesFlagExistInTextline(lines, clustFlag)))
                                continue;
                            sw.WriteLine(clustFlag);
                        }
                    }

                    // Closes the writer explicitly; the using block would also dispose it.
                    sw.Close();
                }
                // Reached only when every write succeeded, including when nothing new had to be
                // written.
                pass = true;
                status = string.Format(Properties.Resources.Status_Successfully_Constructed, pluginCmdFilePa);
                Program.Logger.Info(status);
            }
            catch (Exception ex)
            {
                // An I/O failure is turned into a failed status with the exception text instead of
                // an exception.
                status = string.Format(Properties.Resources.Status_Failed_To_Constructed, pluginCmdFilePa, ex.Message);
                Program.Logger.Error(status);
                pass = false;
            }
            // The status list always gets one final line for this file, success or failure.
            UpdateStatusAndList(pass, status);
            return pass;
        }

        /// <summary>
        /// Makes sure the avtar cmd file contains the browse flag, appending it only when
        /// FlagExistInCmdFile says it is missing. It returns true even when nothing was written,
        /// and false only if an exception occurs.
        /// </summary>
        protected bool ConstructAvtarCmdFile(string avtarFilePath)
        {
            string status = string.Format(Properties.Resources.Status_Constructing_File, avtarFilePath);
            UpdateStatusAndList(true, status);
            Program.Logger.Info(status);
            bool pass = false;
            try
            {
                //write flag only if not exists
                if (!FlagExistInCmdFile(avtarFilePath, RENRILIO.FENDABEX.Common.ClusterConstants.browseCSVflag))
                {
                    // Append mode creates the file if it is missing and keeps any existing flags.
                    using (System.IO.StreamWriter sw = new System.IO.StreamWriter(avtarFilePath, true))
                    {
                        sw.WriteLine(RENRILIO.FENDABEX.Common.ClusterConstants.browseCSVflag);
                        sw.Close();
                    }
                }

                // Success covers both cases: the flag was added, or it was already present.
                pass = true;
                status = string.Format(Properties.Resources.Status_Successfully_Constructed_File, avtarFilePath, ApplicationConfig.AppShortName);
                Program.Logger.Info(status);
            }
            catch (Exception ex)
            {
                // Exceptions from the check or from the write end here and give false.
                status = string.Format(Properties.Resources.Status_Failed_To_Constructed, avtarFilePath, ex.Message);
                Program.Logger.Error(status);
                pass = false;
            }
            UpdateStatusAndList(pass, status);
            return pass;
        }

        /// <summary>
        /// Creates the cluster group's network name and IP address resources from the client
        /// settings. It builds AgentParameters first, outside the try block, so an exception there
        /// goes to InstallIPBased's catch block instead of being turned into false.
        /// </summary>
        protected bool CreateClusterGroupAndNetworkResource(string clustergroup_agent_resourcename, string clustergroup_network_resourcename, string clustergroup_network_ip_address_resourcename)
        {
            string status = Properties.Resources.Status_Createing_Group_Federated;
            UpdateStatusAndList(true, status);
            Program.Logger.Info(status);

            bool pass = false;

            //make sure parameter are there
            ConstructAgentServiceParameters();

            try
            {
                status = string.Format(Properties.Resources.Status_Create_Network_Resource, clustergroup_network_resourcename, ClientSettings.ClusterGroup, ClientSettings.BackupAgentIP);
                UpdateStatus(true, status);
                Program.Logger.Info(status);

                // Trims the agent name for the network name, while the resource names passed in
                // were built from the untrimmed name.
                pass = CreateClusterGroupNetworkResource(
                    ClientSettings.ClusterGroup,
                    clustergroup_agent_resourcename,
                    ClientSettings.BackupAgentName.Trim(),
                    clustergroup_network_resourcename,
                    ClientSettings.BackupAgentIP,
                    clustergroup_network_ip_address_resourcename,
                    ClientSettings.SelectedClusterNetwork,
                    ClientSettings.BackupAgentMask);

                // The success message is logged here and added to the status list by the call
                // after the try/catch.
                if (pass)
                {
                    status = string.Format(Properties.Resources.Status_Successfully_Create_Network_Resource, clustergroup_network_resourcename, ClientSettings.ClusterGroup);
                    Program.Logger.Info(status);
                }
                else
                {
                    int errorNum = Marshal.GetLastWin32Error();
                    System.ComponentModel.Win32Exception win32exception = new System.ComponentModel.Win32Exception(errorNum);
                    string msg = (errorNum == 0) ? Properties.Resources.Unknown : win32exception.Message;
                    status = string.Format(Properties.Resources.Status_Failed_Create_Network_Resource, clustergroup_network_resourcename, ClientSettings.ClusterGroup,msg);
                    // Turns a false result into an exception, so the catch block below builds the
                    // status message reported for every failure.
                    throw new Exception("CreateClusterGroupNetworkResource returns failure.");
                }
            }
            catch (Exception ex)
            {
                pass = false;
                // Names the network resource, the group, the agent resource and the exception text
                // in one failure message.
                status = string.Format(Properties.Resources.Status_CanNot_Create_Network_Resource, clustergroup_network_resourcename, ClientSettings.ClusterGroup, clustergroup_agent_resourcename, ex.Message);
                Program.Logger.Error(status);
            }
            // Adds the final success or failure line; earlier messages only went to the status
            // bar.
            UpdateStatusAndList(pass, status);
            return pass;
        }

        /// <summary>
        /// Creates the agent resource in the client's cluster group for the backup agent service.
        /// It depends on the network resource and uses the AgentParameters built earlier. It
        /// returns false instead of throwing when creation fails.
        /// </summary>
        protected bool CreateAvagentClusterResource(string clustergroup_agent_resourcename, string clustergroup_network_resourcename, string clustergroup_network_ip_address_resourcename)
        {
            string status = Properties.Resources.Status_Creating_Resource_Federated;
            UpdateStatusAndList(true, status);
            Program.Logger.Info(status);

            bool pass = false;

            try
            {
                status = string.Format(Properties.Resources.Status_Starting_Create_Respirce, clustergroup_agent_resourcename, ClientSettings.ClusterGroup);
                UpdateStatus(true, status);
                Program.Logger.Info(status);

                // AgentParameters must already be set by ConstructAgentServiceParameters; in
                // InstallIPBased that happens inside CreateClusterGroupAndNetworkResource.
                pass = CreateAgentResourceInClusterGroup(ClientSettings.ClusterGroup, clustergroup_agent_resourcename, WizardData.CurrentClusterData.BackupAgentServiceName, clustergroup_network_resourcename, AgentParameters);
                if (pass)
                {
                    status = string.Format(Properties.Resources.Status_Created_Resource, clustergroup_agent_resourcename, ClientSettings.ClusterGroup);
                    Program.Logger.Info(status);
                }
                else
                {
                    int errorNum = Marshal.GetLastWin32Error();
                    System.ComponentModel.Win32Exception win32exception = new System.ComponentModel.Win32Exception(errorNum);
                    string msg = (errorNum == 0) ? Properties.Resources.Unknown : win32exception.Message;
                    status = string.Format(Properties.Resources.Status_Created_Resource_Failed, clustergroup_agent_resourcename,msg);
                    // As in the network resource step, a false result becomes an exception, and
                    // the catch block below writes the status message.
                    throw new Exception("CreateAgentResourceInClusterGroup returns failure.");
                }
            }
            catch (Exception ex)
            {
                // The failure message names the group, the backup agent service and the exception
                // text.
                status = string.Format(Properties.Resources.Status_Cannot_Created_Service, ClientSettings.ClusterGroup, WizardData.CurrentClusterData.BackupAgentServiceName, ex.Message);
                Program.Logger.Error(status);
                pass = false;
            }
            // Adds the final line for this step to the status list.
            UpdateStatusAndList(pass, status);
            return pass;
        }


        /// <summary>
        /// Undoes a partial IP-based install by comparing the failed step with enum thresholds. At
        /// CreateAvagentService (2) or higher it deletes the node services; at
        /// CreateClusterGroupAndNetworkResource (3) or higher it also deletes the network resource
        /// and calls base.Uninstall. So StartBackupAvagent (5) runs both blocks, and
        /// CreateAvagentService runs only the first. Deletion failures are reported but leave pass
        /// true; only an exception makes it false.
        /// </summary>
        protected bool InstallCleanup(InstallSteps step, string[] nodes, string clustergroup_network_resourcename)
        {
            bool pass = true;
            // The no-cleanup switch skips all undo work and reports success, leaving the partial
            // install in place.
            if (ClusterConfigWizard.DONT_PERFORM_CLEANUP == true)
            {
                Program.Logger.Info(string.Format(Properties.Resources.Info_Skipping_Installation_Cleanup_Federated, "--no_cleanup"));
                return true;
            }

            string msg = Properties.Resources.Status_Preformig_Federated_Cleanup;
            ClusterConfigData cluster = WizardData.CurrentClusterData;
            UpdateStatus(true, msg);
            Program.Logger.Info(msg);
            try
            {
                // Services are deleted first, on the same node list used to install them.
                if (step >= InstallSteps.CreateAvagentService)
                {

                    // Remove any services that were created

                    UpdateStatus(true, string.Format(Properties.Resources.Status_Deleting_Service, cluster.BackupAgentServiceName));
                    if (DeleteAgentServiceOnNodes(nodes, cluster.BackupAgentServiceName))
                    {
                        msg = string.Format(Properties.Resources.Status_Deleting_Service_Success, cluster.BackupAgentServiceName);
                    }
                    else
                    {
                        // Reads the Win32 error straight after the failed delete; 0 is shown as
                        // Unknown. The message is logged at Info level either way.
                        int errorNum = Marshal.GetLastWin32Error();
                        System.ComponentModel.Win32Exception win32exception = new System.ComponentModel.Win32Exception(errorNum);
                        string txtmsg = (errorNum == 0) ? Properties.Resources.Unknown : win32exception.Message;
                        msg = string.Format(Properties.Resources.Status_Unable_Delete_Service, cluster.BackupAgentServiceName,txtmsg);
                    }
                    Program.Logger.Info(msg);
                    // pass is still true here, so a failed delete appears in the list as a success
                    // line whose text describes the failure.
                    UpdateStatusAndList(pass, msg);
                }

                if (step >= InstallSteps.CreateClusterGroupAndNetworkResource)
                {
                    //remove Network resource
                    UpdateStatus(true, string.Format(Properties.Resources.Status_Deleting_Network_Resource, clustergroup_network_resourcename));
                    // Deletes the network resource by the name built in InstallIPBased.
                    if (DeleteClusterResource(clustergroup_network_resourcename))
                    {
                        msg = string.Format(Properties.Resources.Status_Deleted_Net_Successfully, clustergroup_network_resourcename);
                    }
                    else
                    {
                        int errorNum = Marshal.GetLastWin32Error();
                        System.ComponentModel.Win32Exception win32exception = new System.ComponentModel.Win32Exception(errorNum);
                        string txmsg = (errorNum == 0) ? Properties.Resources.Unknown : win32exception.Message;
                        msg = string.Format(Properties.Resources.Status_Unable_Delete_Net, clustergroup_network_resourcename,txmsg);
                    }
                    Program.Logger.Info(msg);
                    UpdateStatusAndList(pass, msg);

                    //remove cluster group
                    base.Uninstall();
                }
                // Repeats the last message as a closing entry in the list and the log.
                UpdateStatusAndList(pass, msg);
                Program.Logger.Info(msg);
            }
            catch (Exception ex)
            {
                // Only an exception makes cleanup report failure; the message names the step the
                // install reached.
                pass = false;
                msg = string.Format(Properties.Resources.Status_Failed_InstallStep, step.ToString(), ex.Message);
                Program.Logger.Error(msg);
                UpdateStatusAndList(pass, msg);
            }

            // InstallIPBased does not check this result; it throws its own failure right after
            // calling this method.
            return pass;
        }

        /// <summary>
        /// The lists the steps needed to install a federated client on a machine
        /// </summary>
        protected enum InstallSteps
        {
            /// <summary>
            /// Valid step
            /// </summary>
            CreatePluginCmds=1,
            /// <summary>
            /// /// Valid step
            /// </summary>
            CreateAvagentService, 
            /// <summary>
            /// Valid step
            /// </summary>
            CreateClusterGroupAndNetworkResource, 
            /// <summary>
            /// /// Valid step
            /// </summary>
            CreateAvagentClusterResource, 
            /// <summary>
            /// /// Valid step
            /// </summary>
            StartBackupAvagent, 
            
            /// <summary>
            /// Numbered 6, following CreatePluginCmds=1, so it is the highest step, and cleanup
            /// from it runs every block in InstallCleanup.
            /// </summary>
            CheckRegistration,
        }
    }
}

/*
 * Installs, updates the proxy node set of, and uninstalls Hyper-V cluster clients, in an RCT mode
 * or a traditional cmd-file mode chosen by WizardData.ConfigSelection. Each install path runs a
 * fixed chain: cmd-file flag edits, agent service install on nodes, then cluster group, network
 * and agent resources, then optional start and registration. A failing step reports its message,
 * often calls InstallCleanup with the InstallSteps value reached, and throws to the method's
 * catch; the finally then sets CompletionStatus. GetProxyNodesList sets federatedNode as a side
 * effect, and CreateClusterGroupAndNetworkResource builds AgentParameters before
 * CreateAvagentClusterResource reads it.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.WMI.MSCluster;
using RENRILIO.FENDABEX.WMI.CIMv2;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Collections.ObjectModel;
using Resources = RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Install and Add catch every exception raised by their own steps and turn it into a false
    /// result with a Failure completion status. UninstallRCTFederated has no catch, so an exception
    /// thrown by ResetWinClusterSvc there reaches its caller.
    /// </summary>
    internal class WorkflowHyperV : WorkflowBase
    {
        #region Fields
        /// <summary>
        /// Settings used for the client(s)
        /// </summary>
        internal FederatedClientSettings ClientSettings
        {
            // Backed by clientSettings, which the constructor sets from its argument; every path
            // here reads the var directory, backup agent name and IP, cluster group and network
            // values from it.
            get { return clientSettings;}
            set { clientSettings = value;}
        }

        #endregion


        #region Fields
        /// <summary>
        /// The clientsettings properties object.
        /// </summary>
        private FederatedClientSettings clientSettings = null;
        /// <summary>
        /// The node to set for manual move available.
        /// </summary>
        private ClusterNode federatedNode = null;
        #endregion
        #region Constructors
        /// <summary>
        /// Constructs the Hyper-V workflow.
        /// </summary>
        /// <param name="wizData">The Wizard shared data store.</param>
        internal WorkflowHyperV(ClusterConfigWizardData wizData, FederatedClientSettings clientSettings)
            : base(wizData, clientSettings)
        {
            ClientSettings = clientSettings;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Configures the Hyper-V on the Cluster.
        /// </summary>
        /// <returns>True if the configuration was successful, false otherwise.</returns>
        internal override bool Install()
        {
            bool rc = false;
            // ConfigSelection.RCT takes the proxy-node path and every other selection takes the
            // traditional cmd-file path; the chosen method's result is returned unchanged.
            if (WizardData.ConfigSelection == ClusterConfigWizard.ConfigSelection.RCT)
            {
                rc = InstallRCTFederated();
            }
            else
            {
                rc = InstallTraditionalFederated();
            }
            return rc;
        }//Install

        /// <summary>
        /// Installs in RCT mode across the nodes chosen as proxies. Steps run strictly in order:
        /// service check, credential check and restart, two flags in the plugin cmd file, the CSV
        /// and SMB browse flags in the avtar cmd file, agent service install, cluster group and
        /// network resource, agent resource, optional start and registration, then possible owners.
        /// Each failure sets its message, may call InstallCleanup with the step reached, and
        /// throws; the catch and finally turn that into the false result and the Failure status.
        /// </summary>
        internal bool InstallRCTFederated()
        {
            bool rc = false;
            // Marked InProgress first; the finally block replaces it with Success or Failure. The
            // test-data shortcut below returns before the try, so it sets Success itself.
            WizardData.CompletionStatus = ClusterConfigWizard.CompletionStatus.InProgress;
            // These three names tie the later steps together and are also handed to cleanup. The
            // agent resource name is the formatted prefix followed by the cluster name; the other
            // two append fixed suffixes to the backup agent name, so an agent named proxy1 gives
            // 'proxy1 resource' and 'proxy1 address resource'.
            string clustergroup_agent_resourcename = string.Format(Resources.Resources.clusterServiceResourcePrefix, ApplicationConfig.AppFullName) + WizardData.CurrentClusterData.ClusterName;
            string clustergroup_network_resourcename = ClientSettings.BackupAgentName + " resource";
            string clustergroup_network_ip_address_resourcename = ClientSettings.BackupAgentName + " address resource";

            // statusText is reused by every step; whatever it holds when the finally runs becomes
            // the final status line, which is why each success branch also assigns it.
            string statusText = string.Format(Resources.Resources.Status_Preparing_To_Install_Clients, ProductName);
            UpdateStatus(true, statusText);
            Program.Logger.Info(statusText);
#region testData
            // With test data enabled, the method waits one second and reports success without
            // touching any node. Because this return comes before the try, the finally's status
            // update and logging do not run.
            if (ClusterConfigWizard.USE_TEST_DATA)
            {
                Thread.Sleep(1000);
                WizardData.CompletionStatus = ClusterConfigWizard.CompletionStatus.Success;
                return true;
            }
#endregion
            try
            {
                //check the clusterServiceName and required services exist on all nodes
                List<string> nodes = GetProxyNodesList();
                // nodes holds only nodes with a non-negative PreferredProxyIndex, in ClusterNodes
                // order, and building it also sets federatedNode. The loop stops at the first node
                // where the service named by winClusterSvcName is missing, so later nodes are not
                // checked.
                foreach (string node in nodes)
                {
                    if (ClusterConfigWizard.USE_TEST_DATA || Utility.DoesServiceExist(Resources.Resources.winClusterSvcName, node))
                    {
                        statusText = string.Format(Resources.Resources.Status_Service_Not_Exists, Resources.Resources.winClusterSvcName, node);
                        UpdateStatusAndList(true, statusText);
                        Program.Logger.Info(statusText);
                    }
                    else
                    {
                        statusText = string.Format(Resources.Resources.Status_Required_Service_Not_Exists, Resources.Resources.winClusterSvcName);
                        UpdateStatusAndList(false, statusText);
                        Program.Logger.Error(statusText);


                        // This cleanup runs before anything has been created, so no install step
                        // is passed and nothing is undone.
                        InstallCleanup(default(InstallSteps),
                                       nodes.ToArray(), clustergroup_network_resourcename);

                        rc = false;
                        throw (new Exception(statusText));
                    }
                }
                
                //Check "winclusvc" service user credential
                if (ClusterConfigWizard.SKIP_PROMPT_FOR_AUTHENTICATION == false)
                {
                    // Validation and the restarts below run only when the authentication prompt is
                    // not skipped; with SKIP_PROMPT_FOR_AUTHENTICATION set, control goes straight
                    // to the cmd-file flags. ValidateUser receives every proxy node at once.
                    bool svc_cred = UserAuthentication.ValidateUser(nodes.ToArray(), Resources.Resources.winClusterSvcName);
                    if (svc_cred == true)
                    {
                        statusText = string.Format(Resources.Resources.Status_Validated_Service,
                                                   Resources.Resources.winClusterSvcName);
                        UpdateStatusAndList(true, statusText);
                        Program.Logger.Info(statusText);
                    }
                    else
                    {
                        statusText = string.Format(Resources.Resources.Status_Unable_Validated_Service,
                                               Resources.Resources.winClusterSvcName);
                        UpdateStatusAndList(false, statusText);
                        Program.Logger.Error(statusText);
                        // UpdateSvcCredentials is value 1, so in RCT mode cleanup resets the
                        // service on the nodes but, being below CreatePluginCmds (2), removes no
                        // cmd-file flags.
                        InstallCleanup(InstallSteps.UpdateSvcCredentials, nodes.ToArray(),
                                        clustergroup_network_resourcename);
                        rc = false;
                        throw new Exception("Failed in UserAuthentication.ValidateUser('" + federatedNode.Name + "', '" +
                                              Resources.Resources.winClusterSvcName + "')");
                    }

                    //restart "winclusvc" service if credential changed
                    string[] restart_nodes = nodes.ToArray();
                    // Each node is restarted in turn with the same timeout constant. The first
                    // node that fails ends the loop, leaving later nodes unrestarted, and cleanup
                    // then resets the service on every proxy node.
                    foreach (string node in restart_nodes)
                    {
                        if (RestartWinClusterSvc(ClusterConstants.winClusterSvcRestartTimeout, node))
                        {
                            Program.Logger.Info(string.Format(Resources.Resources.Status_Restarted_Service, Resources.Resources.winClusterSvcName));
                            UpdateStatusAndList(true,
                                                      string.Format(Resources.Resources.Status_Successfully_Restarted_Service,
                                                                    Resources.Resources.winClusterSvcName));
                        }
                        else
                        {
                            statusText = string.Format(Resources.Resources.Status_Failed_Restart_Service, Resources.Resources.winClusterSvcName);
                            UpdateStatusAndList(false, statusText);
                            Program.Logger.Error(statusText);
                            InstallCleanup(InstallSteps.UpdateSvcCredentials, nodes.ToArray(),
                                            clustergroup_network_resourcename);
                            rc = false;
                            throw (new Exception("Failed in RestartWinClusterSvc()"));

                        }
                    }
                }

                 //add flag "--targetRCTServer=clusterName" to proxy config script
                string rct_flag_string = ClusterConstants.targetRCTServerFlag + WizardData.CurrentClusterData.ClusterName;
                // The flag text is targetRCTServerFlag followed directly by the cluster name, so a
                // cluster named clu1 gives the flag text ending in clu1. errorString is inherited
                // and collects the failure detail that the else branch logs.
                rc = Utility.AddFlagToCmdFile(rct_flag_string, WizardData.CurrentPlugIn.CmdFile,
                                          ClientSettings.GarladexClusterVarDir, errorString, true);
                if (rc == true)
                {
                    statusText = string.Format(Resources.Resources.Status_Added_Flag_Successfully,
                                                rct_flag_string, WizardData.CurrentPlugIn.CmdFile);
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);
                }
                else
                {
                    statusText = string.Format(Resources.Resources.Status_Unable_Add_Flag,
                                                rct_flag_string, WizardData.CurrentPlugIn.CmdFile);
                    UpdateStatusAndList(false, statusText);
                    Program.Logger.Error(errorString.ToString());
                    rc = false;
                    throw (new Exception(statusText));
                }

                //add flag "--multiproxy=cluster4:cluster5:cluster" to proxy config script
                string multi_proxy_nodes = string.Join(ClusterConstants.multiCmdFileSeparator, nodes);
                // Node names are joined with multiCmdFileSeparator in the order GetProxyNodesList
                // returned them; for nodes n1 and n2 the flag is multiProxyFlag, n1, the
                // separator, then n2. The same joined string is reused at the end as the
                // possible-owner list for the agent resource.
                string multi_proxy_flag = ClusterConstants.multiProxyFlag + multi_proxy_nodes;
                if (Utility.AddFlagToCmdFile(multi_proxy_flag, WizardData.CurrentPlugIn.CmdFile,
                                            ClientSettings.GarladexClusterVarDir, errorString, true))
                {
                    statusText = string.Format(Resources.Resources.Status_Added_Flag_Successfully,
                                                multi_proxy_flag, WizardData.CurrentPlugIn.CmdFile);
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);
                }
                else
                {
                    statusText = string.Format(Resources.Resources.Status_Unable_Add_Flag,
                                                multi_proxy_flag, WizardData.CurrentPlugIn.CmdFile);
                    UpdateStatusAndList(false, statusText);
                    Program.Logger.Error(errorString.ToString());
                    rc = false;
                    throw (new Exception(statusText));
                }

                // Trailing backslashes are trimmed before one is added, so both C:\var\ and C:\var
                // give C:\var\ followed by the avtar cmd file name.
                string avtarCmdFilePath = ClientSettings.GarladexClusterVarDir.TrimEnd('\\') + "\\" +
                                          ClusterConstants.avtarCmdFile;
                //Generate the node commands for the avhw Installation
                statusText = string.Format(Resources.Resources.Status_Constructing_For,
                                             avtarCmdFilePath, WizardData.CurrentPlugIn.ClientName);
                UpdateStatus(true, statusText);
                Program.Logger.Info(statusText);
                // ConstructAvtarCmdFile appends the CSV browse flag only when it is absent, so a
                // repeated install does not duplicate it.
                rc = ConstructAvtarCmdFile(avtarCmdFilePath);

                if (rc == true)
                {
                    statusText = string.Format(Resources.Resources.Status_Successfully_Created_For,
                                                avtarCmdFilePath, WizardData.CurrentPlugIn.ClientName);
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);
                }
                else
                {
                    statusText = string.Format(Resources.Resources.Status_Failed_Created_For,
                                                avtarCmdFilePath, WizardData.CurrentPlugIn.ClientName);
                    UpdateStatusAndList(false, statusText);
                    Program.Logger.Error(statusText);
                    throw (new Exception(statusText));
                }

                //add the SMB browse flag to the avtar cmd file
                rc = Utility.AddFlagToCmdFile(ClusterConstants.browseSMBList, ClusterConstants.avtarCmdFile,
                                          ClientSettings.GarladexClusterVarDir, errorString, false);
                // Here the avtar cmd file is passed by name, with the var directory given
                // separately, whereas the earlier call built a full path. In RCT mode the SMB
                // browse flag is always added; the traditional path adds it only for SMB storage
                // of the SMB subtype.
                if (rc == true)
                {
                    statusText = string.Format(Resources.Resources.Status_Successfully_Added_Flag,
                                                ClusterConstants.browseSMBList, ClusterConstants.avtarCmdFile);
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);
                }
                else
                {
                    statusText = string.Format(Resources.Resources.Status_Failed_T_Added_Flag,
                                                ClusterConstants.browseSMBList, ClusterConstants.avtarCmdFile);
                    UpdateStatusAndList(false, statusText);
                    Program.Logger.Error(errorString.ToString());
                    throw (new Exception(statusText));
                }


                //Create the avagent service on all nodes
                string[] agent_nodes = nodes.ToArray();
                // Display name and description follow the same rule as the agent resource name, a
                // formatted prefix followed by the cluster name, so all three identify the cluster
                // they were created for.
                string clusterServiceDisplayName = string.Format(Resources.Resources.clusterServiceDisplayNamePrefix,
                                ApplicationConfig.AppFullName) + WizardData.CurrentClusterData.ClusterName;
                string clusterServiceDescription = string.Format(Resources.Resources.clusterServiceDescriptionPrefix,
                                 ApplicationConfig.AppFullName) + WizardData.CurrentClusterData.ClusterName;
                // Used only for the status text below; the install call takes the array itself.
                string clusterNodeNames = ClusterConfigWizard.ConvertStringArrayToString(agent_nodes);

                statusText = string.Format(Resources.Resources.Status_Creating_Service_Named,
                                            WizardData.CurrentClusterData.BackupAgentServiceName,
                                            clusterServiceDisplayName, clusterNodeNames);
                UpdateStatus(true, statusText);
                Program.Logger.Info(statusText);
                // Creates the agent service on every proxy node under SystemAccountName with an
                // empty password string. From here on, failures pass agent_nodes to cleanup, which
                // holds the same names as nodes.
                rc = base.InstallAgentServiceOnNodes(agent_nodes,
                                                WizardData.CurrentClusterData.BackupAgentServiceName,
                                                clusterServiceDisplayName, clusterServiceDescription,
                                                ClusterConstants.SystemAccountName, "");

                if (rc == true)
                {
                    statusText = Resources.Resources.Status_Successfully_Installed_Agent;
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);
                }
                else
                {
                    statusText = Resources.Resources.Error_Service_Nodes_NotInstalled;
                    UpdateStatusAndList(false, statusText);
                    Program.Logger.Error(statusText);
                    // At CreateAvagentService (3) an RCT cleanup resets service credentials (3 ≥
                    // 1), removes both plugin flags (3 ≥ 2) and deletes the agent service on these
                    // nodes (3 ≥ 3), but keeps cluster resources since 3 is below
                    // CreateClusterGroupAndNetworkResource (4).
                    InstallCleanup(InstallSteps.CreateAvagentService, agent_nodes, clustergroup_network_resourcename);
                    throw (new Exception(statusText));
                }

                // Create the Cluster Group resources
                rc = CreateClusterGroupAndNetworkResource(clustergroup_agent_resourcename, 
                                                           clustergroup_network_resourcename, clustergroup_network_ip_address_resourcename);
                // The call above also builds AgentParameters through
                // ConstructAgentServiceParameters, and the agent resource creation below reads it,
                // so the two calls must stay in this order.
                if (rc == true)
                {
                    statusText = Resources.Resources.Status_Successfully_Created_Cluster_Group;
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);
                }
                else
                {
                    statusText = Resources.Resources.Status_Failed_Created_Cluster_Group;
                    UpdateStatusAndList(false, statusText);
                    Program.Logger.Error(statusText);
                    // Step 4 adds deleting the network resource and running the base Uninstall to
                    // everything that step 3 undoes.
                    InstallCleanup(InstallSteps.CreateClusterGroupAndNetworkResource,
                                   agent_nodes, clustergroup_network_resourcename);
                    throw (new Exception(statusText));
                }

                // Create the avagent cluster resource in the cluster group
                rc = CreateAvagentClusterResource(clustergroup_agent_resourcename, clustergroup_network_resourcename, clustergroup_network_ip_address_resourcename);
                if (rc == true)
                {
                    statusText = Resources.Resources.Info_Successfully_Created_Service;
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);
                }
                else
                {
                    statusText = Resources.Resources.Error_Failed_Created_Service;
                    UpdateStatusAndList(false, statusText);
                    Program.Logger.Error(statusText);
                    // CreateAvagentClusterResource (5) undoes the same things as step 4, because
                    // cleanup has no branch that tests for 5 or higher.
                    InstallCleanup(InstallSteps.CreateAvagentClusterResource,
                                    agent_nodes, clustergroup_network_resourcename);
                    throw (new Exception(statusText));
                }

                if (rc == true)
                {
                    statusText = string.Format(Resources.Resources.Status_Successfully_Created_Clients,
                                                ApplicationConfig.AppFullName);
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);
                }
                else
                {
                    statusText = string.Format(Resources.Resources.Status_Unable_Created_Clients, ApplicationConfig.AppFullName);
                    UpdateStatusAndList(false, statusText);
                    Program.Logger.Error(statusText);
                    throw (new Exception(statusText));
                }

                //
                // Handle registration if selected by user
                //
                if (ClientSettings.AutoRegisterClient)
                {
                    // Start and registration run only when automatic registration was chosen;
                    // otherwise the method goes on to set possible owners, and it does not start
                    // the agent resource itself.
                    statusText = string.Format(Resources.Resources.Status_Starting_Agent,
                                                clustergroup_agent_resourcename);
                    UpdateStatus(true, statusText);
                    Program.Logger.Info(statusText);

                    // Start the resource created for ResourceServer
                    if (!base.StartBackupAgent(clustergroup_agent_resourcename))
                    {
                        // The error code is read right after the failed call. A zero code is shown
                        // as the Unknown text instead of the message Win32Exception gives for code
                        // 0, which reports success.
                        int errorCode = Marshal.GetLastWin32Error(); // Get last error code
                        Win32Exception win32Exception = new Win32Exception(errorCode);
                        string errorMessage = (errorCode == 0) ? Resources.Resources.Unknown : win32Exception.Message;

                        statusText = string.Format(Resources.Resources.Status_Cannot_Start_Agent,
                                                      clustergroup_agent_resourcename, errorMessage);
                        UpdateStatusAndList(false, statusText);
                        Program.Logger.Error(statusText);
                        // StartBackupAvagent (6) undoes the same set of changes as steps 4 and 5.
                        InstallCleanup(InstallSteps.StartBackupAvagent, agent_nodes, clustergroup_network_resourcename);
                        throw (new Exception(statusText));
                    }
                    statusText = string.Format(Resources.Resources.Status_Successfully_Started_Agent,
                                                clustergroup_agent_resourcename);
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);

                    UpdateStatus(true,
                                    string.Format(Resources.Resources.Status_Registering_Server, ApplicationConfig.AppShortName));

                    // Do verification and registration
                    if (!base.CheckRegistration(ClientSettings.GarladexClusterVarDir, ClientSettings.BackupAgentName,
                                                WizardData.GarladexServerSettings.GarladexServerName))
                    {
                        // Only the error text follows UseServerNameNotIP; CheckRegistration itself
                        // was given the server name in both cases.
                        string errServer = (WizardData.GarladexServerSettings.UseServerNameNotIP) ?
                                            WizardData.GarladexServerSettings.GarladexServerName : 
                                            WizardData.GarladexServerSettings.GarladexServerIP;
                        int errorCode = Marshal.GetLastWin32Error(); // Get last error code
                        Win32Exception win32Exception = new Win32Exception(errorCode);
                        string errorMessage = (errorCode == 0) ? Resources.Resources.Unknown : win32Exception.Message;
                        statusText = string.Format(Resources.Resources.Error_Registering_Server,
                                                    ApplicationConfig.AppShortName, errServer, errorMessage);
                        UpdateStatusAndList(false, statusText);
                        Program.Logger.Error(statusText);
                        // CheckRegistration (7) cleans up like steps 4 to 6. The thrown text is
                        // fixed, so the final status reads 'Check registration failed' inside the
                        // failure message, while the detailed text stays in the list and the log.
                        InstallCleanup(InstallSteps.CheckRegistration, agent_nodes, clustergroup_network_resourcename);
                        throw (new Exception("Check registration failed"));
                    }
                    statusText = string.Format(Resources.Resources.Status_Registered_Successfully, ClientName);
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);

                    statusText = string.Format(Resources.Resources.Status_Started_Successfully, ClientName);
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);
                }

                //
                // Preferred Owner for resource group
                //
                if (SetPossibleOwnersForResource(clustergroup_agent_resourcename, multi_proxy_nodes))
                {
                    // Possible owners of the agent resource are limited to the proxy nodes, using
                    // the same joined string that was written into the multi-proxy flag.
                    statusText = string.Format(Resources.Resources.Status_Successfully_Set_Possible_Owners,
                                                        clustergroup_agent_resourcename);
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);

                }
                else
                {
                    statusText = string.Format(Resources.Resources.Status_Unable_Set_Possible_Owners,
                                                       clustergroup_agent_resourcename);
                    UpdateStatusAndList(false, statusText);
                    Program.Logger.Error(statusText);
                    // This failure cleans up as CreateClusterGroupAndNetworkResource (4); every
                    // value from 4 upward reaches the same cleanup branches, since cleanup tests
                    // nothing above 4.
                    InstallCleanup(InstallSteps.CreateClusterGroupAndNetworkResource,
                                   agent_nodes, clustergroup_network_resourcename);
                    rc = false;
                    throw (new Exception(statusText));
                }

            }
            catch (Exception ex)
            {
                // Every thrown step ends here. The status becomes the failed-installation text
                // wrapping the exception message, which for most steps is that step's own status
                // text.
                statusText = string.Format(Resources.Resources.Status_Federated_Installation_Failed, ex.Message);
                Program.Logger.Error(statusText);
                rc = false;
            }
            finally
            {
                // Runs on success and failure alike, so once the try is entered CompletionStatus
                // ends at Success or Failure, and the last statusText is shown with the outcome.
                WizardData.CompletionStatus = (rc == true) ? ClusterConfigWizard.CompletionStatus.Success :
                                                         ClusterConfigWizard.CompletionStatus.Failure;
                UpdateStatus(rc, statusText);
                if (rc == true)
                    Program.Logger.Info(statusText);
                else
                    Program.Logger.Error(statusText);
            }

            return rc;
        }

        /// <summary>
        /// Installs in traditional mode: writes the per-node cmd files, the avtar cmd file and the
        /// storage and RCT flags, then creates the agent service, the cluster group and network
        /// resource and the agent resource, and optionally starts and registers the agent. Unlike
        /// the RCT path it checks no services, changes no credentials and sets no possible owners,
        /// and its cmd-file failures throw without cleanup.
        /// </summary>
        internal bool InstallTraditionalFederated()
        {
            //Set the current completion status, it will change later based on what happens during the process.
            bool rc = false;
            WizardData.CompletionStatus = ClusterConfigWizard.CompletionStatus.InProgress;
            string clustergroup_agent_resourcename = string.Format(Resources.Resources.clusterServiceResourcePrefix, ApplicationConfig.AppFullName) + WizardData.CurrentClusterData.ClusterName;
            string clustergroup_network_resourcename = ClientSettings.BackupAgentName + " resource";
            string clustergroup_network_ip_address_resourcename = ClientSettings.BackupAgentName + " address resource";

            string statusText = string.Format(Resources.Resources.Status_Preparing_To_Install_Clients, ProductName);
            UpdateStatus(true, statusText);
            Program.Logger.Info(statusText);
#region testData
            if (ClusterConfigWizard.USE_TEST_DATA)
            {
                Thread.Sleep(1000);
                WizardData.CompletionStatus = ClusterConfigWizard.CompletionStatus.Success;
                return true;
            }
#endregion
            try
            {
                //Generate the node commands for the avhw Installation
                string cmdFiles = ConvertCmdFilesToCmdPaths();

                // ConvertCmdFilesToCmdPaths returns the cmd file paths as one string. Split splits
                // on each character of multiCmdFileSeparator, and empty entries are harmless
                // because ConstructCmdFile treats an empty path as done.
                string[] nodes = cmdFiles.Split(ClusterConstants.multiCmdFileSeparator.ToCharArray());

                foreach (string node in nodes)
                {
                    // The status names the plugin CmdFile and the var directory rather than the
                    // entry being processed; the entry's own name appears in the result messages.
                    statusText = string.Format(Resources.Resources.Status_Construct_Var, CmdFile, ClientSettings.GarladexClusterVarDir);
                    UpdateStatus(true, statusText);
                    Program.Logger.Info(statusText);
                    //Generate the node commands for the avhw Installation
                    rc = ConstructCmdFile(node);

                    if (rc == true)
                    {
                        statusText = string.Format(Resources.Resources.Status_Successfully_Created, node);
                        UpdateStatusAndList(true, statusText);
                        Program.Logger.Info(statusText);
                    }
                    else
                    {
                        statusText = string.Format(Resources.Resources.Status_Failed_For_Create, node, ApplicationConfig.AppShortName);
                        UpdateStatusAndList(false, statusText);
                        Program.Logger.Error(statusText);
                        throw (new Exception(statusText));
                    }
                }

                // Same path rule as the RCT path: trailing backslashes trimmed, one backslash
                // added, then the avtar cmd file name.
                string avtarCmdFilePath = ClientSettings.GarladexClusterVarDir.TrimEnd('\\') + "\\" + 
                                          ClusterConstants.avtarCmdFile;
                //Generate the node commands for the avhw Installation
                statusText = string.Format(Resources.Resources.Status_Constructing_For, 
                                             avtarCmdFilePath , WizardData.CurrentPlugIn.ClientName);
                UpdateStatus(true, statusText);
                Program.Logger.Info(statusText);
                rc = ConstructAvtarCmdFile(avtarCmdFilePath);

                if (rc == true)
                {
                    statusText = string.Format(Resources.Resources.Status_Successfully_Created_For, 
                                                avtarCmdFilePath, WizardData.CurrentPlugIn.ClientName);
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);
                }
                else
                {
                    statusText = string.Format(Resources.Resources.Status_Failed_Created_For,
                                                avtarCmdFilePath, WizardData.CurrentPlugIn.ClientName);
                    UpdateStatusAndList(false, statusText);
                    Program.Logger.Error(statusText);
                    throw (new Exception(statusText));
                }

                //set ClusterStorageType for Win2012
                if (WizardData.CurrentClusterData.StorageType == ClusterStorageType.SMB)
                {
                    // Only SMB storage gets a storage flag. The SMB subtype adds the SMB browse
                    // flag to the avtar cmd file; any other subtype writes storageType immediately
                    // followed by CSV into the Hyper-V cmd file.
                    if (WizardData.StorageSubType == ClusterConfigWizardData.Win12StorageType.SMB)
                    {
                        rc = Utility.AddFlagToCmdFile(ClusterConstants.browseSMBList, ClusterConstants.avtarCmdFile,
                                                  ClientSettings.GarladexClusterVarDir, errorString, false);
                        if (rc == true)
                        {
                            statusText = string.Format(Resources.Resources.Status_Successfully_Added_Flag, 
                                                        ClusterConstants.browseSMBList, ClusterConstants.avtarCmdFile);
                            UpdateStatusAndList(true, statusText);
                            Program.Logger.Info(statusText);
                        }
                        else
                        {
                            statusText = string.Format(Resources.Resources.Status_Failed_T_Added_Flag,
                                                        ClusterConstants.browseSMBList, ClusterConstants.avtarCmdFile);
                            UpdateStatusAndList(false, statusText);
                            Program.Logger.Error(errorString.ToString());
                            throw (new Exception(statusText));
                        }
                    }
                    else
                    {
                        rc = Utility.AddFlagToCmdFile(ClusterConstants.storageType + "CSV", ClusterConstants.hypervCmdFileName,
                                    ClientSettings.GarladexClusterVarDir, errorString, false);
                        if (rc == true)
                        {
                            // The success and failure texts name only the storageType prefix, not
                            // the CSV value that was written.
                            statusText = "Successfully added the flag '" + ClusterConstants.storageType +
                                                "' to " + ClusterConstants.hypervCmdFileName;
                            UpdateStatusAndList(true, statusText);
                            Program.Logger.Info(statusText);
                        }
                        else
                        {
                            statusText = "Failed to add the flag '" + ClusterConstants.storageType +
                                         "' to " + ClusterConstants.hypervCmdFileName;
                            UpdateStatusAndList(false, statusText);
                            Program.Logger.Error(errorString.ToString());
                            throw (new Exception(statusText));
                        }
                    }
                }


                //check if ready to add flag "--targetRCTServer="" to selected proxy config script              
                if (ClusterConfigWizard.IsWin2016OrNewer())
                {
                    // When IsWin2016OrNewer is true, the flag is written with an empty value:
                    // targetRCTServerFlag followed by two double-quote characters. The RCT path
                    // writes the cluster name there instead.
                    rc = Utility.AddFlagToCmdFile(ClusterConstants.targetRCTServerFlag + "\"\"", 
                                                 ClusterConstants.hypervCmdFileName,
                                                 ClientSettings.GarladexClusterVarDir, errorString, false);
                    if (rc == true)
                    {
                        statusText = "Successfully added the flag '" + ClusterConstants.targetRCTServerFlag +
                                            "' to " + ClusterConstants.hypervCmdFileName;
                        UpdateStatusAndList(true, statusText);
                        Program.Logger.Info(statusText);
                    }
                    else
                    {
                        statusText = "Failed to add the flag '" + ClusterConstants.targetRCTServerFlag +
                             "' to " + ClusterConstants.hypervCmdFileName;
                        UpdateStatusAndList(false, statusText);
                        Program.Logger.Error(errorString.ToString());
                        throw (new Exception(statusText));
                    }
                }


                //Create the avagent service on all nodes
                string[] agent_nodes = ConstructNodes(true);
                // Agent nodes come from the inherited ConstructNodes rather than from the proxy
                // list, and they are the nodes passed to cleanup from here on.
                string clusterServiceDisplayName = string.Format(Resources.Resources.clusterServiceDisplayNamePrefix,
                                ApplicationConfig.AppFullName) + WizardData.CurrentClusterData.ClusterName;
                string clusterServiceDescription = string.Format(Resources.Resources.clusterServiceDescriptionPrefix,
                                 ApplicationConfig.AppFullName) + WizardData.CurrentClusterData.ClusterName;
                string clusterNodeNames = ClusterConfigWizard.ConvertStringArrayToString(agent_nodes);

                statusText = string.Format(Resources.Resources.Status_Creating_Service_Named, 
                                            WizardData.CurrentClusterData.BackupAgentServiceName, 
                                            clusterServiceDisplayName, clusterNodeNames);
                UpdateStatus(true, statusText);
                Program.Logger.Info(statusText);
                // From this step on, failures call InstallCleanup. Because ConfigSelection is not
                // RCT on this path, the credential and plugin-flag branches there are skipped, and
                // only service and resource removal apply.
                rc = base.InstallAgentServiceOnNodes(agent_nodes,
                                                WizardData.CurrentClusterData.BackupAgentServiceName,
                                                clusterServiceDisplayName, clusterServiceDescription,
                                                ClusterConstants.SystemAccountName, "");

                if (rc == true)
                {
                    statusText = Resources.Resources.Status_Successfully_Installed_Agent;
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);
                }
                else
                {
                    statusText = Resources.Resources.Error_Service_Nodes_NotInstalled;
                    UpdateStatusAndList(false, statusText);
                    Program.Logger.Error(statusText);
                    InstallCleanup(InstallSteps.CreateAvagentService, agent_nodes, clustergroup_network_resourcename);
                    throw (new Exception(statusText));
                }

                // Create the Cluster Group resources
                rc = CreateClusterGroupAndNetworkResource(clustergroup_agent_resourcename, clustergroup_network_resourcename, clustergroup_network_ip_address_resourcename);
                // The call above builds AgentParameters as a side effect, which the agent resource
                // creation below needs.
                if (rc == true)
                {
                    statusText = Resources.Resources.Status_Successfully_Created_Cluster_Group;
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);
                }
                else
                {
                    statusText = Resources.Resources.Status_Failed_Created_Cluster_Group;
                    UpdateStatusAndList(false, statusText);
                    Program.Logger.Error(statusText);
                    InstallCleanup(InstallSteps.CreateClusterGroupAndNetworkResource, agent_nodes, clustergroup_network_resourcename);
                    throw (new Exception(statusText));
                }

                // Create the avagent cluster resource in the cluster group
                rc = CreateAvagentClusterResource(clustergroup_agent_resourcename, clustergroup_network_resourcename, clustergroup_network_ip_address_resourcename);
                if (rc == true)
                {
                    statusText = Resources.Resources.Info_Successfully_Created_Service;
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);
                }
                else
                {
                    statusText = Resources.Resources.Error_Failed_Created_Service;
                    UpdateStatusAndList(false, statusText);
                    Program.Logger.Error(statusText);
                    InstallCleanup(InstallSteps.CreateAvagentClusterResource, agent_nodes, clustergroup_network_resourcename);
                    throw (new Exception(statusText));
                }

                if (rc == true)
                {
                    statusText = string.Format(Resources.Resources.Status_Successfully_Created_Clients, ApplicationConfig.AppFullName);
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);
                }
                else
                {
                    statusText = string.Format(Resources.Resources.Status_Unable_Created_Clients, ApplicationConfig.AppFullName);
                    UpdateStatusAndList(false, statusText);
                    Program.Logger.Error(statusText);
                    throw (new Exception(statusText));
                }

                //
                // Handle registration if selected by user
                //
                if (ClientSettings.AutoRegisterClient)
                {
                    // Start and registration mirror the RCT path; here the method ends after
                    // registration without setting possible owners.
                    statusText = string.Format(Resources.Resources.Status_Starting_Agent, clustergroup_agent_resourcename);
                    UpdateStatus(true, statusText);
                    Program.Logger.Info(statusText);

                    // Start the resource created for ResourceServer
                    if (!base.StartBackupAgent(clustergroup_agent_resourcename))
                    {
                        int errorCode = Marshal.GetLastWin32Error(); // Get last error code
                        Win32Exception win32Exception = new Win32Exception(errorCode);
                        string errorMessage = (errorCode == 0) ? Resources.Resources.Unknown : win32Exception.Message;

                        statusText = string.Format(Resources.Resources.Status_Cannot_Start_Agent, clustergroup_agent_resourcename, errorMessage);
                        UpdateStatusAndList(false, statusText);
                        Program.Logger.Error(statusText);
                        InstallCleanup(InstallSteps.StartBackupAvagent, agent_nodes, clustergroup_network_resourcename);
                        throw (new Exception(statusText));
                    }
                    statusText = string.Format(Resources.Resources.Status_Successfully_Started_Agent, clustergroup_agent_resourcename);
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);

                    UpdateStatus(true, string.Format(Resources.Resources.Status_Registering_Server, ApplicationConfig.AppShortName));

                    // Do verification and registration
                    if (!base.CheckRegistration(ClientSettings.GarladexClusterVarDir, ClientSettings.BackupAgentName, WizardData.GarladexServerSettings.GarladexServerName))
                    {
                        string errServer = (WizardData.GarladexServerSettings.UseServerNameNotIP) ? WizardData.GarladexServerSettings.GarladexServerName : WizardData.GarladexServerSettings.GarladexServerIP;
                        int errorCode = Marshal.GetLastWin32Error(); // Get last error code
                        Win32Exception win32Exception = new Win32Exception(errorCode);
                        string errorMessage = (errorCode == 0) ? Resources.Resources.Unknown : win32Exception.Message;
                        statusText = string.Format(Resources.Resources.Error_Registering_Server, ApplicationConfig.AppShortName, errServer, errorMessage);
                        UpdateStatusAndList(false, statusText);
                        Program.Logger.Error(statusText);
                        InstallCleanup(InstallSteps.CheckRegistration, agent_nodes, clustergroup_network_resourcename);
                        throw (new Exception("Check registration failed"));
                    }
                    statusText = string.Format(Resources.Resources.Status_Registered_Successfully, ClientName);
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);

                    statusText = string.Format(Resources.Resources.Status_Started_Successfully, ClientName);
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);
                }

            }
            catch (Exception ex)
            {
                // Any step failure lands here with rc false, and the finally then writes Failure.
                statusText = string.Format(Resources.Resources.Status_Federated_Installation_Failed, ex.Message);
                Program.Logger.Error(statusText);
                rc = false;
            }
            finally
            {
                // Same completion handling as the RCT path: the status follows rc, and the last
                // statusText is shown and logged.
                WizardData.CompletionStatus = (rc == true) ? ClusterConfigWizard.CompletionStatus.Success :
                                                         ClusterConfigWizard.CompletionStatus.Failure;
                UpdateStatus(rc, statusText);
                if (rc == true)
                    Program.Logger.Info(statusText);
                else
                    Program.Logger.Error(statusText);
            }

            return rc;
        }//InstallFederated

         

        /// <summary>
        /// Adds additional specified nodes to the federated avtar configuration.
        /// </summary>
        /// <returns>Returns whether the installation was successful.</returns>
        internal override bool Add()
        {
            // Brings the federated setup in line with the current proxy selection. Newly selected
            // nodes get their credentials validated, their service restarted and the agent service
            // installed. Nodes no longer selected get the service reset and the agent service
            // deleted. The multi-proxy flag and possible owners are then rewritten. Failures throw
            // to the catch, and no cleanup is attempted.
            string statusText = string.Format(Resources.Resources.Status_Preparing_Add_Clients, ProductName);
            UpdateStatus(true, statusText);
            Program.Logger.Info(statusText);

            // rc starts true, so a run that skips every optional branch still reports success.
            bool rc = true;
            try
            {
                // Also refreshes federatedNode, which the group move below targets.
                List<string> selectedNodes = GetProxyNodesList();
                // preferredNodes is the node list currently stored in the multi-proxy flag of the
                // plugin cmd file, read through the plugin's own client settings. It is the
                // previous selection that the new one is compared with.
                List<string> preferredNodes = Utility.GetMultiProxyFlagValueFromCmdFile(ClusterConstants.multiProxyFlag,
                                                                    WizardData.CurrentPlugIn.CmdFile,
                                                                    WizardData.CurrentPlugIn.GetClientSettings().GarladexClusterVarDir,
                                                                    errorString);
                // Joined in ClusterNodes order with multiCmdFileSeparator; it becomes both the new
                // flag value and, at the end, the possible-owner list.
                string newNodeSorted = String.Join(ClusterConstants.multiCmdFileSeparator, selectedNodes );
                string multi_proxy_flag = ClusterConstants.multiProxyFlag + newNodeSorted;

                // Unlike the trim-then-append used for the avtar path, this only appends a
                // backslash when one is missing: C:\var becomes C:\var\ and then the CmdFile name
                // is added. The full path is used only to test for the existing flag.
                string cmdFilePath = ClientSettings.GarladexClusterVarDir;
                if (!cmdFilePath.EndsWith("\\"))
                {
                    cmdFilePath += @"\";
                }
                cmdFilePath += WizardData.CurrentPlugIn.CmdFile;

                // new_nodes are selected nodes absent from the stored list, and remove_nodes are
                // stored nodes no longer selected, both by exact case-sensitive string match. With
                // stored A,B and selected B,C, new_nodes is C, remove_nodes is A, and B is left
                // alone.
                List<string> new_nodes = new List<string>();
                foreach (string node in selectedNodes)
                {
                    string foundEntity = preferredNodes.Find(x => x == node);
                    if (foundEntity == null)
                    {
                        new_nodes.Add(node);
                    }
                }

                List<string> remove_nodes = new List<string>();
                foreach (string node in preferredNodes)
                {
                    string foundEntity = selectedNodes.Find(x => x == node);
                    if (foundEntity == null)
                    {
                        remove_nodes.Add(node);
                    }
                }

                //Check "winclusvc" service user credential
                if (ClusterConfigWizard.SKIP_PROMPT_FOR_AUTHENTICATION == false)
                {
                    // Only new nodes are validated and restarted; nodes kept from the previous
                    // selection are not touched again. With no new nodes the whole block is
                    // skipped.
                    if (new_nodes.Count != 0)
                    {
                        bool svc_cred = UserAuthentication.ValidateUser(new_nodes.ToArray(), Resources.Resources.winClusterSvcName);
                        if (svc_cred == true)
                        {
                            statusText = string.Format(Resources.Resources.Status_Validated_Service,
                                                       Resources.Resources.winClusterSvcName);
                            UpdateStatusAndList(true, statusText);
                            Program.Logger.Info(statusText);
                        }
                        else
                        {
                            statusText = string.Format(Resources.Resources.Status_Unable_Validated_Service,
                                                   Resources.Resources.winClusterSvcName);
                            UpdateStatusAndList(false, statusText);
                            Program.Logger.Error(statusText);
                            rc = false;
                            throw new Exception("Failed in UserAuthentication.ValidateUser('" + federatedNode.Name + "', '" +
                                                  Resources.Resources.winClusterSvcName + "')");
                        }

                        //restart "winclusvc" service if credential changed
                        string[] restart_nodes = new_nodes.ToArray();
                        foreach (string node in restart_nodes)
                        {
                            if (RestartWinClusterSvc(ClusterConstants.winClusterSvcRestartTimeout, node))
                            {
                                Program.Logger.Info(string.Format(Resources.Resources.Status_Restarted_Service, Resources.Resources.winClusterSvcName));
                                UpdateStatusAndList(true,
                                                          string.Format(Resources.Resources.Status_Successfully_Restarted_Service,
                                                                        Resources.Resources.winClusterSvcName));
                            }
                            else
                            {
                                statusText = string.Format(Resources.Resources.Status_Failed_Restart_Service, Resources.Resources.winClusterSvcName);
                                UpdateStatusAndList(false, statusText);
                                Program.Logger.Error(statusText);
                                rc = false;
                                throw (new Exception("Failed in RestartWinClusterSvc()"));
                            }
                        }
                    }
                }

                // Removed nodes have their service stopped and set back to LocalSystem before
                // anything else changes. If any node fails to stop, ResetWinClusterSvc throws
                // after trying all of them, and Add ends here.
                if (remove_nodes.Count != 0)
                {
                    ResetWinClusterSvc(remove_nodes.ToArray());
                }

                // The agent service is installed only on the new nodes, with the same display
                // name, description and account rule as the install paths.
                if (new_nodes.Count != 0)
                {
                    string clusterServiceDisplayName = string.Format(Resources.Resources.clusterServiceDisplayNamePrefix,
                                    ApplicationConfig.AppFullName) + WizardData.CurrentClusterData.ClusterName;
                    string clusterServiceDescription = string.Format(Resources.Resources.clusterServiceDescriptionPrefix,
                                     ApplicationConfig.AppFullName) + WizardData.CurrentClusterData.ClusterName;

                    // Create the service on the new nodes
                    rc = base.InstallAgentServiceOnNodes(new_nodes.ToArray(), WizardData.CurrentClusterData.BackupAgentServiceName,
                                                    clusterServiceDisplayName, clusterServiceDescription,
                                                    ClusterConstants.SystemAccountName, "");
                    if (rc == true)
                    {
                        statusText = Resources.Resources.Status_Successfully_Installed_Agent;
                        UpdateStatusAndList(true, statusText);
                        Program.Logger.Info(statusText);
                    }
                    else
                    {
                        statusText = Resources.Resources.Error_Service_Nodes_NotInstalled;
                        UpdateStatusAndList(false, statusText);
                        Program.Logger.Error(statusText);
                        throw (new Exception(statusText));
                    }
                }

                // Possible owners are opened to every node in ClusterNodes before the group move,
                // and narrowed to the new selection only after the old nodes are removed and the
                // flag is rewritten.
                string nodes = GetAllClusterNodes();
                // Built with the same prefix-plus-cluster-name rule as the install paths, so it
                // names the agent resource created there.
                string clustergroupresName = string.Format(Resources.Resources.clusterServiceResourcePrefix, ApplicationConfig.AppFullName) + WizardData.CurrentClusterData.ClusterName;
                if (SetPossibleOwnersForResource(clustergroupresName, nodes))
                {
                    statusText = string.Format(Resources.Resources.Status_Successfully_Set_Possible_Owners,
                                                        clustergroupresName);
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);

                }
                else
                {
                    statusText = string.Format(Resources.Resources.Status_Unable_Set_Possible_Owners,
                                                       clustergroupresName);
                    UpdateStatusAndList(false, statusText);
                    Program.Logger.Error(statusText);

                    rc = false;
                    throw (new Exception(statusText));
                }

                // Moves the virtual client's cluster group to federatedNode, the node whose
                // PreferredProxyIndex is 0 in the current selection.
                if (MoveClusterGroup(WizardData.CurrentPlugIn.VirtualClientSettings.ClusterGroup, federatedNode.Name))
                {
                    statusText = string.Format(Resources.Resources.Status_Successfully_Move_Cluster_Resource,
                                                clustergroupresName, federatedNode.Name);
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);
                }
                else
                {
                    statusText = string.Format(Resources.Resources.Status_Unable_Move_Cluster_Resource,
                                                clustergroupresName, federatedNode.Name);
                    UpdateStatusAndList(false, statusText);
                    Program.Logger.Error(statusText);
                    rc = false;
                    throw (new Exception(statusText));
                }

                // Delete the service in the removed node
                if (remove_nodes.Count != 0)
                {
                    // The agent service is deleted from the removed nodes only after the group
                    // move. A deletion failure ends Add before the flag is rewritten.
                    rc = base.DeleteAgentServiceOnNodes(remove_nodes.ToArray(), WizardData.CurrentClusterData.BackupAgentServiceName);
                    if (rc == true)
                    {
                        statusText = string.Format(Resources.Resources.Status_Deleting_Service_Success, WizardData.CurrentClusterData.BackupAgentServiceName);
                        UpdateStatusAndList(true, statusText);
                        Program.Logger.Info(statusText);
                    }
                    else
                    {
                        int errorCode = Marshal.GetLastWin32Error(); // Get last error code
                        Win32Exception win32Exception = new Win32Exception(errorCode);
                        string errorMessage = (errorCode == 0) ? Resources.Resources.Unknown : win32Exception.Message;

                        statusText = string.Format(Resources.Resources.Status_Unable_Delete_Service, WizardData.CurrentClusterData.BackupAgentServiceName, errorMessage);
                        UpdateStatusAndList(false, statusText);
                        Program.Logger.Error(statusText);
                        throw (new Exception(statusText));
                    }
                }

                // Remove flag "--multiproxy=cluster4:cluster5:cluster" to proxy config script
                if (Utility.DoesFlagExistInCmdFile(cmdFilePath, ClusterConstants.multiProxyFlag))
                {
                    // The old multi-proxy flag is removed first, so the add below leaves one flag
                    // holding the new list. The result of the removal is not checked.
                    Utility.RemoveFlagFromCmdFile(ClusterConstants.multiProxyFlag, WizardData.CurrentPlugIn.CmdFile,
                                              ClientSettings.GarladexClusterVarDir);
                }

                // Writes the new joined list; the next Add reads this flag back as preferredNodes.
                if (Utility.AddFlagToCmdFile(multi_proxy_flag, WizardData.CurrentPlugIn.CmdFile,
                                            ClientSettings.GarladexClusterVarDir, errorString, false))
                {
                    statusText = string.Format(Resources.Resources.Status_Added_Flag_Successfully,
                                                multi_proxy_flag, WizardData.CurrentPlugIn.CmdFile);
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);
                }
                else
                {
                    statusText = string.Format(Resources.Resources.Status_Unable_Add_Flag,
                                                multi_proxy_flag, WizardData.CurrentPlugIn.CmdFile);
                    UpdateStatusAndList(false, statusText);
                    Program.Logger.Error(errorString.ToString());
                    rc = false;
                    throw (new Exception(statusText));
                }

                // The last step narrows possible owners to the selected nodes only.
                if (SetPossibleOwnersForResource(clustergroupresName, newNodeSorted))
                {
                    statusText = string.Format(Resources.Resources.Status_Successfully_Set_Possible_Owners,
                                                        clustergroupresName);
                    UpdateStatusAndList(true, statusText);
                    Program.Logger.Info(statusText);

                }
                else
                {
                    statusText = string.Format(Resources.Resources.Status_Unable_Set_Possible_Owners,
                                                       clustergroupresName);
                    UpdateStatusAndList(false, statusText);
                    Program.Logger.Error(statusText);

                    rc = false;
                    throw (new Exception(statusText));
                }
            }
            catch (Exception exc)
            {
                // Any failure ends here. Steps already done, such as service installs or the group
                // move, stay in place.
                statusText = string.Format(Resources.Resources.Status_Unable_Add_Spec_Clients, exc.Message);
                Program.Logger.Error(statusText);
                rc = false;
            }
            finally
            {
                // CompletionStatus and the final status line follow rc, exactly as in the install
                // paths.
                WizardData.CompletionStatus = (rc == true) ? ClusterConfigWizard.CompletionStatus.Success :
                                                              ClusterConfigWizard.CompletionStatus.Failure;
                UpdateStatus(rc, statusText);
                if (rc == true)
                    Program.Logger.Info(statusText);
                else
                    Program.Logger.Error(statusText);
            }

            return rc;
        }

        /// <summary>
        /// Uninstall Garladex for Hyper-V in a ClusterConfig.
        /// </summary>
        /// <returns>Returns whether the uninstall was successful.</returns>
        internal override bool Uninstall()
        {
            bool rc = false;
            // Chooses the uninstall matching the mode the install used, by the same
            // ConfigSelection test.
            if (WizardData.ConfigSelection == ClusterConfigWizard.ConfigSelection.RCT)
            {
                rc = UninstallRCTFederated();
            }
            else
            {
                rc = UninstallTraditionalFederated();
            }

            return rc;

        }//Uninstall
           

        /// <summary>
        /// Uninstall Hyper-V on the Cluster
        /// </summary>
        /// <returns>Returns whether the uninstall was successful.</returns>
        internal bool UninstallRCTFederated()
        {
            bool rc = true;

            // The base uninstall runs first. Only when it succeeds are the RCT flags removed and
            // the service reset, and its result alone decides the return value.
            rc = base.Uninstall();

            if (rc == true)
            {
                string statusText = string.Empty;

                // Flag removal and the service reset apply only to the federated client type. A
                // failed flag removal is logged as a warning and does not change rc.
                if (WizardData.VirtualClientType == ClusterConfigWizard.VirtualClientTypes.Federated)
                {
                    //remove targetRCTServer flag from proxy config file
                    if (Utility.RemoveFlagFromCmdFile(ClusterConstants.targetRCTServerFlag, WizardData.CurrentPlugIn.CmdFile, ClientSettings.GarladexClusterVarDir))
                    {
                        statusText = string.Format(Resources.Resources.Status_Removed_Flag_Successfully,
                                                    ClusterConstants.targetRCTServerFlag, WizardData.CurrentPlugIn.CmdFile);
                        UpdateStatusAndList(true, statusText);
                        Program.Logger.Info(statusText);
                    }
                    else
                    {
                        statusText = string.Format(Resources.Resources.Status_Removed_Flag_Failed,
                                                    ClusterConstants.targetRCTServerFlag, WizardData.CurrentPlugIn.CmdFile);
                        UpdateStatusAndList(false, statusText);
                        Program.Logger.Warn(statusText);
                    }

                    //remove multiproxy flag from proxy config file
                    if (Utility.RemoveFlagFromCmdFile(ClusterConstants.multiProxyFlag, WizardData.CurrentPlugIn.CmdFile, ClientSettings.GarladexClusterVarDir))
                    {
                        statusText = string.Format(Resources.Resources.Status_Removed_Flag_Successfully,
                                                    ClusterConstants.multiProxyFlag, WizardData.CurrentPlugIn.CmdFile);
                        UpdateStatusAndList(true, statusText);
                        Program.Logger.Info(statusText);
                    }
                    else
                    {
                        statusText = string.Format(Resources.Resources.Status_Removed_Flag_Failed,
                                                    ClusterConstants.multiProxyFlag, WizardData.CurrentPlugIn.CmdFile);
                        UpdateStatusAndList(false, statusText);
                        Program.Logger.Warn(statusText);
                    }

                    //restore winclusvc service as local system account.
                    List<string> nodes = GetProxyNodesList();
                    // Each current proxy node has its service stopped and set back to LocalSystem.
                    // A stop failure makes ResetWinClusterSvc throw, and this method does not
                    // catch it.
                    ResetWinClusterSvc(nodes.ToArray());
                }
            }
            return rc;
        }//UninstallFederated

        /// <summary>
        /// Uninstall Garladex for Hyper-V in a Federated ClusterConfig.
        /// </summary>
        /// <returns>Returns whether the uninstall was successful.</returns>
        internal bool UninstallTraditionalFederated()
        {
            bool rc = true;

            // As in the RCT uninstall, flag removal runs only after a successful base uninstall
            // and never changes the result.
            rc = base.Uninstall();

            if (rc == true)
            {
                string statusText = string.Empty;

                // The federated flag is removed from the plugin CmdFile only for the federated
                // client type; failures are only warned about.
                if (WizardData.VirtualClientType == ClusterConfigWizard.VirtualClientTypes.Federated)
                {
                    //remove federated flag from proxy config file
                    if (Utility.RemoveFlagFromCmdFile(ClusterConstants.federatedFlag, WizardData.CurrentPlugIn.CmdFile, ClientSettings.GarladexClusterVarDir))
                    {
                        statusText = string.Format(Resources.Resources.Status_Removed_Flag_Successfully,
                                                    ClusterConstants.federatedFlag, WizardData.CurrentPlugIn.CmdFile);
                        UpdateStatusAndList(true, statusText);
                        Program.Logger.Info(statusText);
                    }
                    else
                    {
                        statusText = string.Format(Resources.Resources.Status_Removed_Flag_Failed,
                                                    ClusterConstants.federatedFlag, WizardData.CurrentPlugIn.CmdFile);
                        UpdateStatusAndList(false, statusText);
                        Program.Logger.Warn(statusText);
                    }
                }

                //remove targetRCTServer flag from proxy config file
                if (ClusterConfigWizard.IsWin2016OrNewer())
                {
                    // Removed under the same IsWin2016OrNewer check the install used when writing
                    // the empty RCT target, whatever the client type.
                    if (Utility.RemoveFlagFromCmdFile(ClusterConstants.targetRCTServerFlag, WizardData.CurrentPlugIn.CmdFile, ClientSettings.GarladexClusterVarDir))
                    {
                        statusText = string.Format(Resources.Resources.Status_Removed_Flag_Successfully,
                                                    ClusterConstants.targetRCTServerFlag, WizardData.CurrentPlugIn.CmdFile);
                        UpdateStatusAndList(true, statusText);
                        Program.Logger.Info(statusText);
                    }
                    else
                    {
                        statusText = string.Format(Resources.Resources.Status_Removed_Flag_Failed,
                                                    ClusterConstants.targetRCTServerFlag, WizardData.CurrentPlugIn.CmdFile);
                        UpdateStatusAndList(false, statusText);
                        Program.Logger.Warn(statusText);
                    }
                }

                // Matches the install's storage branch only for the SMB subtype; nothing is
                // removed here for the CSV storage flag written for other subtypes.
                if (WizardData.CurrentClusterData.StorageType == ClusterStorageType.SMB)
                {
                    //remove SMB browse flag from avtar cmd file
                    if (WizardData.StorageSubType == ClusterConfigWizardData.Win12StorageType.SMB)
                    {
                        if (Utility.RemoveFlagFromCmdFile(ClusterConstants.browseSMBList, ClusterConstants.avtarCmdFile, ClientSettings.GarladexClusterVarDir))
                        {
                            statusText = string.Format(Resources.Resources.Status_Removed_Flag_Successfully,
                                                        ClusterConstants.browseSMBList, ClusterConstants.avtarCmdFile);
                            UpdateStatusAndList(true, statusText);
                            Program.Logger.Info(statusText);
                        }
                        else
                        {
                            statusText = string.Format(Resources.Resources.Status_Removed_Flag_Failed,
                                                        ClusterConstants.browseSMBList, ClusterConstants.avtarCmdFile);
                            UpdateStatusAndList(false, statusText);
                            Program.Logger.Warn(statusText);
                        }
                    }
                }
            }
            return rc;
        }//UninstallFederated

        #endregion//Methods
        #region Methods
        /// <summary>
        /// Construct the Avagent parameters to be used.
        /// We will pass these as part of the resource creation process or with the Windows
        /// service where applicable
        /// </summary>
        /// <returns>Constructed parameter string</returns>
        protected override string ConstructAgentServiceParameters()
        {
            // The base builds AgentParameters first; this override only appends a space and
            // federatedFlag for the federated client type. The returned string is AgentParameters
            // itself, which CreateAvagentClusterResource later reads directly.
            string statusText = Resources.Resources.Status_Constructing_Federated_Service;
            UpdateStatusAndList(true, statusText);
            Program.Logger.Info(statusText);
            base.ConstructAgentServiceParameters();
            if (WizardData.VirtualClientType == ClusterConfigWizard.VirtualClientTypes.Federated)
            {
                AgentParameters += " " + ClusterConstants.federatedFlag;
            }
            statusText = Resources.Resources.Status_Constructing_Federated_Service_Successfully;
            UpdateStatusAndList(true, statusText);
            Program.Logger.Info(statusText);
            Program.Logger.Info(string.Format(Resources.Resources.Info_Federated_Service_StartUp_Parameters, AgentParameters));
            return AgentParameters;
        }

        /// <summary>
        /// Constructs the client specific cmd file to be stored on the virtual server.
        /// </summary>
        protected bool ConstructCmdFile(string pluginCmdFilePath)
        {
            // Trailing commas are trimmed, so C:\var\node1.cmd, becomes C:\var\node1.cmd. An empty
            // result counts as success, which lets empty entries from the split list pass.
            string cmdPath = pluginCmdFilePath.TrimEnd(',');

            if (string.IsNullOrEmpty(cmdPath))
            {
                Program.Logger.Debug("Unable to construct cmd path '" + pluginCmdFilePath + "' because it is empty.");
                return true;
            }

            string statusText = string.Format(Resources.Resources.Status_Constructing_Cmd_File_Path, cmdPath);
            UpdateStatusAndList(true, statusText);
            Program.Logger.Info(statusText);
            bool rc = false;

            try
            {
                // Existing lines are read before the writer opens, and every presence check below
                // uses that snapshot, so a line written during this call is not seen by the later
                // checks.
                string[] nodeFileLines = null;
                if (File.Exists(cmdPath))
                {
                    nodeFileLines = File.ReadAllLines(cmdPath);
                }

                // Append mode creates the file when it is absent and keeps existing content; only
                // missing lines are added.
                using (StreamWriter file = new StreamWriter(cmdPath, true))
                {
                    // The federated flag is written when the file did not exist or its lines lack
                    // the flag.
                    if (nodeFileLines == null || !Utility.DoesFlagExistInTextline(nodeFileLines,
                                                                   ClusterConstants.federatedFlag))
                    {
                        file.WriteLine(ClusterConstants.federatedFlag);
                    }

                    string overwriteIP; 
                    foreach(ClusterNode node in WizardData.ClusterNodes)
                    {
                        if (node.OverwriteIP)
                        {
                            overwriteIP = "--clusternode=" + node.Name + "(" + node.SelectedIP + ") ";
                            if (nodeFileLines == null || !Utility.DoesFlagExistInTextline(nodeFileLines, overwriteIP))
                            {
                                file.WriteLine(overwriteIP);
                            }
                        }
                    }

                    file.Close();
                }
                // Reached only when every write has completed; any IO exception leaves rc false
                // with the failure text.
                rc = true;
                statusText = string.Format(Resources.Resources.Status_Successfully_Constructed, cmdPath);
                Program.Logger.Info(statusText);
            }
            catch (Exception ex)
            {
                statusText = string.Format(Resources.Resources.Status_Failed_To_Constructed, cmdPath, ex.Message);
                Program.Logger.Error(statusText);
                rc = false;
            }
            // Reports the outcome once, after the starting line shown above.
            UpdateStatusAndList(rc, statusText);
            return rc;
        }//ConstructCmdFile

        /// <summary>
        /// Construct the avtar.cmd file on the Garladex federated host.
        /// </summary>
        /// <param name="avtarFilePath">Path to the avtar.cmd file.</param>
        /// <returns>True if successful, false otherwise.</returns>
        protected bool ConstructAvtarCmdFile(string avtarFilePath)
        {
            string statusText = string.Format(Resources.Resources.Status_Constructing_Cmd_File_Hyperv, avtarFilePath);
            UpdateStatusAndList(true, statusText);
            Program.Logger.Info(statusText);
            bool rc = false;

            try
            {
                // The flag is checked first so repeated installs add the CSV browse flag once.
                // When it is already present nothing is written, and the result is still true.
                if (!FlagExistInCmdFile(avtarFilePath, ClusterConstants.browseCSVflag))
                {
                    // Append mode creates the avtar cmd file when it does not exist.
                    using (StreamWriter file = new StreamWriter(avtarFilePath, true))
                    {
                        file.WriteLine(ClusterConstants.browseCSVflag);
                        file.Close();
                    }
                }

                rc = true;
                statusText = string.Format(Resources.Resources.Status_Successfully_Constructed_File, avtarFilePath, ApplicationConfig.AppShortName);
                Program.Logger.Info(statusText);
            }
            catch (Exception ex)
            {
                statusText = string.Format(Resources.Resources.Status_Failed_To_Constructed, avtarFilePath, ex.Message);
                Program.Logger.Error(statusText);
                rc = false;
            }
            UpdateStatusAndList(rc, statusText);
            return rc;
        }//ConstructClusterAvtarCmdFile


        /// <summary>
        /// Creates the cluster group network resource on a Hyper-V cluster.
        /// </summary>
        /// <param name="clustergroup_agent_resourcename">Hostname resource name.</param>
        /// <param name="clustergroup_network_resourcename">IP address resource name.</param>
        protected bool CreateClusterGroupAndNetworkResource(string clustergroup_agent_resourcename,
                                                             string clustergroup_network_resourcename,
                                                             string clustergroup_network_ip_address_resourcename)
        {
            string statusText = Resources.Resources.Status_Creating_Network_Resource_Hyperv;
            UpdateStatusAndList(true, statusText);
            Program.Logger.Info(statusText);

            bool rc = false;
            // Construct the Avagent parameters to be used.
            // We will pass these as part of the resource creation process or with the
            // Windows service where applicable.
            ConstructAgentServiceParameters();

            try
            {
                // Apart from the three names passed in, every value the base call receives comes
                // from ClientSettings: group, backup agent name as host name (trimmed), IP,
                // cluster network and mask.
                statusText = string.Format(Resources.Resources.Status_Create_Network_Resource,
                                            clustergroup_network_resourcename, ClientSettings.ClusterGroup,
                                            ClientSettings.BackupAgentIP);
                UpdateStatus(true, statusText);
                Program.Logger.Info(statusText);
                // Create the cluster group resource for "network" resource
                rc = base.CreateClusterGroupNetworkResource(ClientSettings.ClusterGroup,
                                               clustergroup_agent_resourcename,
                                               ClientSettings.BackupAgentName.Trim(),
                                               clustergroup_network_resourcename,
                                               ClientSettings.BackupAgentIP,
                                               clustergroup_network_ip_address_resourcename,
                                               ClientSettings.SelectedClusterNetwork,
                                               ClientSettings.BackupAgentMask);
                // Both the false return and any exception from the base call end in the catch, so
                // the text shown on failure is the cannot-create message carrying the exception
                // text.
                if (rc == true)
                {
                    statusText = string.Format(Resources.Resources.Status_Successfully_Create_Network_Resource,
                                                clustergroup_network_resourcename, ClientSettings.ClusterGroup);
                    Program.Logger.Info(statusText);
                }
                else
                {
                    int errorCode = Marshal.GetLastWin32Error(); // Get last error code
                    Win32Exception win32Exception = new Win32Exception(errorCode);
                    string errorMessage = (errorCode == 0) ? Resources.Resources.Unknown : win32Exception.Message;
                    statusText = string.Format(Resources.Resources.Status_Failed_Create_Network_Resource,
                                                clustergroup_network_resourcename, ClientSettings.ClusterGroup, errorMessage);
                    throw (new Exception("CreateClusterGroupNetworkResource returns failure."));
                }

            }
            catch (Exception ex)
            {
                rc = false;
                statusText = string.Format(Resources.Resources.Status_CanNot_Create_Network_Resource,
                                            clustergroup_network_resourcename, ClientSettings.ClusterGroup,
                                            clustergroup_agent_resourcename, ex.Message);
                Program.Logger.Error(statusText);
            }
            UpdateStatusAndList(rc, statusText);
            return rc;
        }//CreateClusterGroupAndNetworkResource

        /// <summary>
        /// Creates the Garladex service resource on Hyper-V cluster in existing cluster group
        /// </summary>
        /// <param name="clustergroup_agent_resourcename">Hostname resource name.</param>
        /// <param name="clustergroup_network_resourcename">IP address resource name.</param>
        protected bool CreateAvagentClusterResource(string clustergroup_agent_resourcename,
                                                    string clustergroup_network_resourcename,
                                                    string clustergroup_network_ip_address_resourcename)
        {
            string statusText = Resources.Resources.Status_Creating_Resource_Hyperv;
            UpdateStatusAndList(true, statusText);
            Program.Logger.Info(statusText);

            bool rc = false;

            try
            {
                statusText = string.Format(Resources.Resources.Status_Starting_Create_Resource, 
                                           clustergroup_agent_resourcename, ClientSettings.ClusterGroup);
                UpdateStatus(true, statusText);
                Program.Logger.Info(statusText);

                // Reads AgentParameters, which the preceding CreateClusterGroupAndNetworkResource
                // call builds; the agent resource is tied to the backup agent service name and
                // depends on the network resource name.
                rc = base.CreateAgentResourceInClusterGroup(ClientSettings.ClusterGroup,
                                                          clustergroup_agent_resourcename,
                                                          WizardData.CurrentClusterData.BackupAgentServiceName,
                                                          clustergroup_network_resourcename, AgentParameters);
                if (rc == true)
                {
                    statusText = string.Format(Resources.Resources.Status_Created_Resource,
                                                clustergroup_agent_resourcename, ClientSettings.ClusterGroup);
                    Program.Logger.Info(statusText);
                }
                else
                {
                    int errorCode = Marshal.GetLastWin32Error(); // Get last error code
                    Win32Exception win32Exception = new Win32Exception(errorCode);
                    string errorMessage = (errorCode == 0) ? Resources.Resources.Unknown : win32Exception.Message;
                    statusText = string.Format(Resources.Resources.Status_Created_Resource_Failed,
                                                clustergroup_agent_resourcename, errorMessage);
                    throw (new Exception("CreateAgentResourceInClusterGroup returns failure."));
                }

            }
            catch (Exception ex)
            {
                string errMsgStr = string.Format(Resources.Resources.Status_Cannot_Created_Service,
                                                  ClientSettings.ClusterGroup,
                                                  WizardData.CurrentClusterData.BackupAgentServiceName, ex.Message);
                // What is logged and shown is whatever statusText last held: the failure text from
                // the else branch, or the starting text if the base call threw.
                Program.Logger.Error(statusText);
                rc = false;
            }
            UpdateStatusAndList(rc, statusText);
            return rc;
        }//CreateAvagentClusterResource
       
        #region InstallCleanup
            /// <summary>
            /// Uninstalls the Avagent cluster and local instance of Avagent if it exists.
            /// </summary>
            /// <param name="step">Step the installation failed at</param>
            /// <returns>Returns true if the operation was successful.</returns>
            protected bool InstallCleanup(InstallSteps step, string[] nodes, string clustergroup_network_resourcename)
            {
                // Undoes install work by comparing the failed step with InstallSteps values, so a
                // later step undoes everything an earlier one would. For CreateAvagentService (3)
                // in RCT mode: service reset (3 ≥ 1), both plugin flags removed (3 ≥ 2), agent
                // service deleted (3 ≥ 3), resources kept (3 < 4). default(InstallSteps), value 0,
                // matches no branch.
                bool rc = true;
                // With the no-cleanup switch set, every undo step is skipped and success is
                // reported.
                if (ClusterConfigWizard.DONT_PERFORM_CLEANUP)
                {
                    Program.Logger.Info(string.Format(Resources.Resources.Status_Skipping_Cleanup_Hyperv, "--no_cleanup"));
                    return true;
                }

                string statusText = Resources.Resources.Status_Preformig_Federated_Cleanup;
                ClusterConfigData ClusterData = WizardData.CurrentClusterData;
                UpdateStatus(true, statusText);
                Program.Logger.Info(statusText);

                try
                {
                    // Credential reset and plugin-flag removal happen only in RCT mode, the only
                    // mode whose install makes those changes.
                    if (WizardData.ConfigSelection == ClusterConfigWizard.ConfigSelection.RCT)
                    {
                        if (step >= InstallSteps.UpdateSvcCredentials)
                        {
                            // If any node fails to stop, ResetWinClusterSvc throws after trying
                            // all nodes; the catch below ends cleanup with rc false, and the later
                            // removals are skipped.
                            ResetWinClusterSvc(nodes);
                        }

                        if (step >= InstallSteps.CreatePluginCmds)
                        {
                            if (Utility.RemoveFlagFromCmdFile(ClusterConstants.targetRCTServerFlag, WizardData.CurrentPlugIn.CmdFile,
                                                  ClientSettings.GarladexClusterVarDir))
                            {
                                statusText = string.Format(Resources.Resources.Status_Removed_Flag_Successfully,
                                                            ClusterConstants.targetRCTServerFlag, WizardData.CurrentPlugIn.CmdFile);
                                UpdateStatusAndList(true, statusText);
                                Program.Logger.Info(statusText);
                            }
                            else
                            {
                                statusText = string.Format(Resources.Resources.Status_Removed_Flag_Failed,
                                                            ClusterConstants.targetRCTServerFlag, WizardData.CurrentPlugIn.CmdFile);
                                UpdateStatusAndList(false, statusText);
                                Program.Logger.Warn(statusText);
                            }

                            if (Utility.RemoveFlagFromCmdFile(ClusterConstants.multiProxyFlag, WizardData.CurrentPlugIn.CmdFile,
                                                  ClientSettings.GarladexClusterVarDir))
                            {
                                statusText = string.Format(Resources.Resources.Status_Removed_Flag_Successfully,
                                                            ClusterConstants.multiProxyFlag, WizardData.CurrentPlugIn.CmdFile);
                                UpdateStatusAndList(true, statusText);
                                Program.Logger.Info(statusText);
                            }
                            else
                            {
                                statusText = string.Format(Resources.Resources.Status_Removed_Flag_Failed,
                                                            ClusterConstants.multiProxyFlag, WizardData.CurrentPlugIn.CmdFile);
                                UpdateStatusAndList(false, statusText);
                                Program.Logger.Warn(statusText);
                            }
                        }
                    }

                    // rc stays true even when the deletion fails; the outcome shows only in the
                    // message text.
                    if (step >= InstallSteps.CreateAvagentService)
                    {
                        UpdateStatus(true, string.Format(Resources.Resources.Status_Deleting_Service, ClusterData.BackupAgentServiceName));
                        if (base.DeleteAgentServiceOnNodes(nodes, ClusterData.BackupAgentServiceName))
                        {
                            statusText = string.Format(Resources.Resources.Status_Deleting_Service_Success, ClusterData.BackupAgentServiceName);
                        }
                        else
                        {
                            int errorCode = Marshal.GetLastWin32Error(); // Get last error code
                            Win32Exception win32Exception = new Win32Exception(errorCode);
                            string errorMessage = (errorCode == 0) ? Resources.Resources.Unknown : win32Exception.Message;
                            statusText = string.Format(Resources.Resources.Status_Unable_Delete_Service,
                                                        ClusterData.BackupAgentServiceName, errorMessage);
                        }
                        Program.Logger.Info(statusText);
                        UpdateStatusAndList(rc, statusText);
                    }

                    if (step >= InstallSteps.CreateClusterGroupAndNetworkResource)
                    {
                        // Deletes the network resource by the name built in the install method.
                        UpdateStatus(true, string.Format(Resources.Resources.Status_Deleting_Network_Resource, clustergroup_network_resourcename));
                        if (base.DeleteClusterResource(clustergroup_network_resourcename))
                        {
                            statusText = string.Format(Resources.Resources.Status_Deleted_Net_Successfully, clustergroup_network_resourcename);
                        }
                        else
                        {
                            int errorCode = Marshal.GetLastWin32Error(); // Get last error code
                            Win32Exception win32Exception = new Win32Exception(errorCode);
                            string errorMessage = (errorCode == 0) ? Resources.Resources.Unknown : win32Exception.Message;
                            statusText = string.Format(Resources.Resources.Status_Unable_Delete_Net, clustergroup_network_resourcename, errorMessage);
                        }

                        Program.Logger.Info(statusText);
                        UpdateStatusAndList(rc, statusText);
                        // If it fails above it may be because the resource is not there so make sure we uninstall on every node
                        base.Uninstall();
                    }

                    // Repeats the last message as the cleanup's final status.
                    UpdateStatusAndList(rc, statusText);
                    Program.Logger.Info(statusText);
                }
                catch (Exception ex)
                {
                    // rc turns false only here, when a step throws; the message names the step
                    // passed in.
                    rc = false;
                    statusText = string.Format(Resources.Resources.Status_Failed_InstallStep, step.ToString(), ex.Message);
                    Program.Logger.Error(statusText);
                    UpdateStatusAndList(rc, statusText);
                }
                return rc;
            }//InstallCleanup
        #endregion//InstallCleanup

        protected bool RestartWinClusterSvc(int timeoutInMilliseconds, string node)
        {
            // One timeout budget covers both stop and start: the stop may use up to the whole
            // timeout, and the start gets what remains. With 60000 ms and a stop taking 15000 ms,
            // the start waits at most 45000 ms.
            bool result = false;

            try
            {
                ServiceController sc = new ServiceController(Resources.Resources.winClusterSvcName, node);
                TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutInMilliseconds);

                int startTickCount = Environment.TickCount;

                // An already stopped service is only warned about, and it is still started below.
                if (sc.Status != ServiceControllerStatus.Stopped)
                {
                    sc.Stop();
                    // WaitForStatus throws when the status is not reached in time; the catch turns
                    // that into false.
                    sc.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                    Program.Logger.Info(string.Format(Resources.Resources.Info_Successfully_Stopped_Service, Resources.Resources.winClusterSvcName));
                }
                else
                {
                    Program.Logger.Warn(string.Format(Resources.Resources.Warn_Service_Not_Restart, Resources.Resources.winClusterSvcName));
                }

                int currentTickCount = Environment.TickCount;
                int timeoutForStart = timeoutInMilliseconds - (currentTickCount - startTickCount);

                // When the stop used up the whole budget, no start is attempted and false is
                // returned.
                if (timeoutForStart > 0)
                {
                    timeout = TimeSpan.FromMilliseconds(timeoutForStart);
                    sc.Start();
                    sc.WaitForStatus(ServiceControllerStatus.Running, timeout);
                    // true means the service reached Running within the remaining time.
                    result = true;
                    Program.Logger.Info(string.Format(Resources.Resources.Info_Succesfully_Started_Service, Resources.Resources.winClusterSvcName));
                }
                else { Program.Logger.Error(Resources.Resources.Error_Timeout_Start_Service); }
            }
            catch (Exception e)
            {
                Program.Logger.Error(string.Format(Resources.Resources.Error_Failed_Restart_Service, Resources.Resources.winClusterSvcName, e.Message));
            }
            return result;
        }

        protected bool StopWinClusterSvc(int timeoutInMilliseconds, string node)
        {
            // Returns true when the service was already stopped or stopped within the timeout. Any
            // exception, including the wait timing out, gives false.
            bool result = true;
            try
            {
                ServiceController sc = new ServiceController(Resources.Resources.winClusterSvcName, node);
                TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutInMilliseconds);
                if (sc.Status != ServiceControllerStatus.Stopped)
                {
                    sc.Stop();
                    sc.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                    Program.Logger.Info(string.Format(Resources.Resources.Info_Successfully_Stopped_Service, Resources.Resources.winClusterSvcName));
                }
                else
                {
                    Program.Logger.Warn(string.Format(Resources.Resources.Warn_Service_Already_Stopped, Resources.Resources.winClusterSvcName));
                }
            }
            catch (Exception e)
            {
                result = false;
                Program.Logger.Error(string.Format("Exception in StopWinClusterSvc {0}", e.Message));
            }

            return result;
        }
     
        /// <summary>
        /// Every node is tried even after one fails to stop. That exception comes only after the
        /// loop, so nodes that did stop still get their credentials changed; a failed change
        /// throws at once.
        /// </summary>
        protected bool ResetWinClusterSvc(string[] nodes)
        {
            // Returns true whenever it returns at all, since a stop failure is reported by the
            // exception instead.
            bool rc = true;
            string statusText = string.Empty;

            foreach (string node in nodes)
            { 
                if (StopWinClusterSvc(ClusterConstants.winClusterSvcRestartTimeout, node))
                {
                    statusText = string.Format(Resources.Resources.Status_Successfully_Stopped_Service,
                                                       Resources.Resources.winClusterSvcName);
                    Program.Logger.Info(statusText);
                    UpdateStatusAndList(true, statusText);
                    // A new provider is created for each node, and the service account is set to
                    // .\LocalSystem with a null password.
                    Cimv2DataProvider changeSvcCred = new Cimv2DataProvider();
                    changeSvcCred.ChangeServiceCredentials(node, Resources.Resources.winClusterSvcName,
                                                            ".\\LocalSystem", null);
                }
                else
                {
                    statusText = string.Format(Resources.Resources.Status_Failed_Stop_Service,
                                               Resources.Resources.winClusterSvcName);
                    UpdateStatusAndList(false, statusText);
                    Program.Logger.Error(statusText);
                    rc = false;
                    continue;
                }
            }
            if (rc == false)
            {
                throw new Exception("Failed in StopWinclusterSvc()");
            }
            return rc;
        }

        protected bool SetPossibleOwnersForResource(string clustergroupAgentResourcename, string preferredNodes)
        {
            // Runs the equivalent of Get-ClusterResource -Name resource piped into
            // Set-ClusterOwnerNode -Owners nodes in a local PowerShell runspace. preferredNodes is
            // split on commas, so 'n1,n2' gives the two owners n1 and n2.
            bool rc = true;
            Runspace runspace = null;
            try
            {
                //Create Runspace
                runspace = RunspaceFactory.CreateRunspace();
                //open the runspace
                runspace.Open();

                //Create a pipleine to store the output of the powershell function
                Pipeline pipeline = runspace.CreatePipeline();

                //Build the commands with the values passed as parameters
                Command getResource = new Command("Get-ClusterResource");
                getResource.Parameters.Add("Name", clustergroupAgentResourcename);
                pipeline.Commands.Add(getResource);
                Command setOwners = new Command("Set-ClusterOwnerNode");
                setOwners.Parameters.Add("Owners", preferredNodes.Split(','));
                pipeline.Commands.Add(setOwners);
                //Invoke the pipeline
                pipeline.Invoke();

                // Non-terminating errors are collected in pipeline.Error instead of being thrown;
                // each one is logged and the call fails. Terminating errors throw from Invoke and
                // go to the catch.
                if (pipeline.Error.Count > 0)
                {
                    Collection<object> errors = pipeline.Error.ReadToEnd();
                    for (int i = 0; i < errors.Count; i++)
                    {
                        // These failures go through Logging.LogCreate() rather than
                        // Program.Logger; callers report their own status text.
                        Logging.LogCreate().Error(string.Format("SetPossibleOwnersForResource failed with {0}.", errors[i].ToString()));
                    }
                    rc = false;
                }
                // The runspace is closed on both the normal path and the exception path.
                runspace.Close();
            }
            catch (Exception ex)
            {
                Logging.LogCreate().Error(string.Format("Exception in SetPossibleOwnersForResource {0}", ex.Message));
                if (runspace != null)
                {
                    runspace.Close();
                }
                rc = false;                
            }
            return rc;
        }

        protected bool MoveClusterGroup(string clusterGroupName, string preferredNode)
        {
            // Runs Move-ClusterGroup with Name and Node in a local runspace, with the same error
            // handling as SetPossibleOwnersForResource: pipeline errors are logged and return
            // false, and thrown errors are logged by the catch.
            bool rc = true;
            Runspace runspace = null;
            try
            {
                //Create Runspace
                runspace = RunspaceFactory.CreateRunspace();
                //open the runspace
                runspace.Open();

                //Create a pipleine to store the output of the powershell function
                Pipeline pipeline = runspace.CreatePipeline();

                //Build the command with the values passed as parameters
                Command moveGroup = new Command("Move-ClusterGroup");
                moveGroup.Parameters.Add("Name", clusterGroupName);
                moveGroup.Parameters.Add("Node", preferredNode);
                pipeline.Commands.Add(moveGroup);
                //Invoke the pipeline
                pipeline.Invoke();

                if (pipeline.Error.Count > 0)
                {
                    Collection<object> errors = pipeline.Error.ReadToEnd();
                    for (int i = 0; i < errors.Count; i++)
                    {
                        Logging.LogCreate().Error(string.Format("MoveClusterGroup failed with {0}.", errors[i].ToString()));
                    }
                    rc = false;
                }
                runspace.Close();
            }
            catch (Exception ex)
            {
                Logging.LogCreate().Error(string.Format("Exception in MoveClusterGroup {0}", ex.Message));
                if (runspace != null)
                {
                    runspace.Close();
                }
                rc = false;
            }
            return rc;
        }

        protected List<string> GetProxyNodesList()
        {
            // A negative PreferredProxyIndex means the node is not a proxy, so it is skipped.
            // Names keep ClusterNodes order.
            List<string> node_list = new List<string>();
            foreach (ClusterNode node in WizardData.ClusterNodes)
            {
                if (node.PreferredProxyIndex < 0)
                    continue;

                // Index 0 marks the node that becomes federatedNode. If several nodes have 0, the
                // last one wins; if none has 0, federatedNode keeps whatever it held before.
                if (node.PreferredProxyIndex == 0)
                {
                    federatedNode = node;//set federated node
                }
                node_list.Add(node.Name);
            }
            return node_list;
        }

        protected string GetAllClusterNodes()
        {
            // Joins every cluster node name with commas, the format SetPossibleOwnersForResource
            // splits: n1, n2, n3 give 'n1,n2,n3'. With no nodes the result is empty.
            StringBuilder nodes = new StringBuilder();
            foreach (ClusterNode node in WizardData.ClusterNodes)
            {
                nodes.Append(node.Name + ",");
            }

            // Removes the single trailing comma the loop leaves behind.
            if ( nodes.ToString().EndsWith(",") )
            {
                nodes.Remove(nodes.Length - 1, 1);
            }
            
            return nodes.ToString();
        }

        #endregion//Methods

        #region Enumerators
        /// <summary>
        /// Steps involved in a federated install
        /// </summary>
        protected enum InstallSteps
        {
            /// <summary>
            /// Values rise in install order, and InstallCleanup compares with &gt;=, so a new step
            /// must be placed according to where it happens in the install. Starting at 1 keeps
            /// default(InstallSteps), which is 0, below every step.
            /// </summary>
            UpdateSvcCredentials = 1,
            CreatePluginCmds        ,
            CreateAvagentService    ,
            CreateClusterGroupAndNetworkResource,
            CreateAvagentClusterResource,
            StartBackupAvagent,
            CheckRegistration,
            SetPossibleOwnersForResource
        }
        #endregion Enumerators        
    }
}

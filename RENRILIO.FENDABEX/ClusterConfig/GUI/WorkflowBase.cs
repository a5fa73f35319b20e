using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Management.Automation;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.PowerShell.FailOverClusters;
using RENRILIO.FENDABEX.WMI.CIMv2;
using RENRILIO.FENDABEX.WMI.MSCluster;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Base of the workflows that install, add to or uninstall the agent on the cluster, reporting
    /// their progress through ClusterConfigWizard.StatusData. It does each cluster operation once,
    /// through the library: the agent's service on the nodes (Cimv2DataProvider, Win32_Service),
    /// the cluster group and its IP address, network name and Generic Service resources
    /// (ClusterPSInterface, with their private properties through ClusterDataProvider), the agent's
    /// start and its registration with the backup server, read from the agent's log. Its own
    /// Install, Add and Uninstall handle a virtual client (FederatedClientSettings): the cluster
    /// group the client owns, with the agent service on every node.
    /// </summary>
    internal abstract class WorkflowBase
    {
        #region Constants

        /// <summary>
        /// The MCS# codes a refused registration is logged with.
        /// </summary>
        private static readonly string[] RegistrationErrors =
        {
            ClusterConstants.AvagentClientNotRegisteredAsCIDErrorCode,
            ClusterConstants.AvagentReregisterErrorCode,
            ClusterConstants.AvagentInvalidDomainErrorCode,
            ClusterConstants.AvagentMcsAndGsanErrorCode,
            ClusterConstants.AvagentClientExistsInAnotehrDomainErrorCode,
        };

        #endregion

        #region Constructors

        internal WorkflowBase(ClusterConfigWizardData wizData, ClientSettingsBase settings)
        {
            WizardData = wizData;
            this.settings = settings;
        }

        #endregion

        #region Properties

        internal ClusterConfigWizardData WizardData
        {
            get;
            private set;
        }

        protected string ProductName
        {
            get { return WizardData.CurrentPlugIn.ProductName; }
        }

        protected string ClientName
        {
            get { return WizardData.CurrentPlugIn.ClientName; }
        }

        /// <summary>
        /// The var folder of the agent installed on this node, where the plug-ins read their cmd
        /// files.
        /// </summary>
        protected string VarDir
        {
            get { return WizardData.GarladexInstVarDir; }
        }

        protected string CmdFile
        {
            get { return WizardData.CurrentPlugIn.CmdFile; }
        }

        protected string PinFile
        {
            get { return WizardData.CurrentPlugIn.PinFile; }
        }

        /// <summary>
        /// The client's IP addresses (those of its cluster group, and a virtual client's own),
        /// joined by the cmd file separator.
        /// </summary>
        protected string ConcatenatedNetworkList
        {
            get
            {
                List<string> addresses = new List<string>(settings.IpAddresses);
                FederatedClientSettings virtualClient = settings as FederatedClientSettings;
                if (virtualClient != null && !ClusterConfigWizardData.IsStringUninitialized(virtualClient.BackupAgentIP)
                    && !addresses.Contains(virtualClient.BackupAgentIP))
                {
                    addresses.Add(virtualClient.BackupAgentIP);
                }
                if (addresses.Count == 0)
                {
                    Program.Logger.Warn(Properties.Resources.Workflow_Base_NetList_Warn);
                }
                return string.Join(ClusterConstants.multiCmdFileSeparator, addresses);
            }
        }

        protected string AgentParameters
        {
            get;
            set;
        }

        protected StringBuilder errorString = new StringBuilder();

        private ClusterPSInterface Cluster
        {
            get { return cluster ?? (cluster = new ClusterPSInterface()); }
        }

        private ClusterDataProvider ClusterData
        {
            get { return clusterData ?? (clusterData = new ClusterDataProvider()); }
        }

        private readonly ClientSettingsBase settings;
        private ClusterPSInterface cluster;
        private ClusterDataProvider clusterData;
        private DateTime agentStartTime = DateTime.MinValue;

        #endregion

        #region Operations

        /// <summary>
        /// Installs a virtual client: the agent service on the nodes, the cluster group with its
        /// IP address and network name, the agent resource, then the agent's start and its
        /// registration. A failure removes what was made.
        /// </summary>
        internal virtual bool Install()
        {
            FederatedClientSettings client = settings as FederatedClientSettings;
            WizardData.CompletionStatus = ClusterConfigWizard.CompletionStatus.InProgress;
            string status = string.Format(Properties.Resources.Status_Preparing_Install, ProductName);
            UpdateStatus(true, status);
            Program.Logger.Info(status);
            bool result = false;
            try
            {
                if (client == null)
                {
                    throw new Exception(string.Format(Properties.Resources.Error_Unknown_PluginType, WizardData.CurrentPlugInType));
                }
                string clusterName = WizardData.CurrentClusterData.ClusterName;
                string serviceName = WizardData.CurrentClusterData.BackupAgentServiceName;
                string networkResource = client.BackupAgentName + " resource";
                ConstructAgentServiceParameters();
                string account = ClusterConfigWizardData.IsStringUninitialized(client.ServiceStartName) ? ClusterConstants.SystemAccountName : client.ServiceStartName;
                result = InstallAgentServiceOnNodes(ConstructNodes(true), serviceName,
                             string.Format(Properties.Resources.clusterServiceDisplayNamePrefix, ApplicationConfig.AppFullName) + clusterName,
                             string.Format(Properties.Resources.clusterServiceDescriptionPrefix, ApplicationConfig.AppFullName) + clusterName,
                             account, ClusterConfigWizardData.IsStringUninitialized(client.ServicePassword) ? string.Empty : client.ServicePassword)
                         && CreateClusterGroupNetworkResource(client.ClusterGroup, client.ClusterAgentServiceResource, client.BackupAgentName, networkResource,
                             client.BackupAgentIP, client.BackupAgentName + " address resource", client.SelectedClusterNetwork, client.BackupAgentMask)
                         && CreateAgentResourceInClusterGroup(client.ClusterGroup, client.ClusterAgentServiceResource, serviceName, networkResource, AgentParameters);
                if (result && client.AutoRegisterClient)
                {
                    result = StartBackupAgent(client.ClusterAgentServiceResource)
                             && CheckRegistration(client.GarladexClusterVarDir, client.BackupAgentName, WizardData.GarladexServerSettings.GarladexServerName);
                }
                else if (result)
                {
                    Program.Logger.Info(Properties.Resources.Info_NoWork_Needed_StartBackupAvagent);
                    Program.Logger.Info(Properties.Resources.Info_NoWork_Needed_Checkregistration);
                }
                if (!result)
                {
                    Uninstall();
                    throw new Exception(string.Format(Properties.Resources.Status_Unable_Created_Clients_Because, ApplicationConfig.AppFullName, errorString));
                }
                status = string.Format(Properties.Resources.Info_Installed_Successfully, ClientName);
            }
            catch (Exception ex)
            {
                status = string.Format(Properties.Resources.Status_Installation_Failed_Because, ex.Message);
                result = false;
            }
            WizardData.CompletionStatus = result ? ClusterConfigWizard.CompletionStatus.Success : ClusterConfigWizard.CompletionStatus.Failure;
            UpdateStatusAndList(result, status);
            Program.Logger.Info(status);
            return result;
        }

        /// <summary>
        /// Adds the nodes that joined the cluster to a virtual client: its agent service is
        /// created on each node that is up and does not have it yet.
        /// </summary>
        internal virtual bool Add()
        {
            WizardData.CompletionStatus = ClusterConfigWizard.CompletionStatus.InProgress;
            string serviceName = WizardData.CurrentClusterData.BackupAgentServiceName;
            string clusterName = WizardData.CurrentClusterData.ClusterName;
            List<string> newNodes = new List<string>();
            foreach (string node in ConstructNodes(true))
            {
                if (Utility.DoesServiceExist(serviceName, node))
                {
                    Program.Logger.Info(string.Format(Properties.Resources.Info_Skipping_Node, node));
                }
                else
                {
                    Program.Logger.Info(string.Format(Properties.Resources.Info_Adding_Node, node));
                    newNodes.Add(node);
                }
            }
            string account = ClusterConfigWizardData.IsStringUninitialized(settings.ServiceStartName) ? ClusterConstants.SystemAccountName : settings.ServiceStartName;
            bool result = newNodes.Count == 0 || InstallAgentServiceOnNodes(newNodes.ToArray(), serviceName,
                string.Format(Properties.Resources.clusterServiceDisplayNamePrefix, ApplicationConfig.AppFullName) + clusterName,
                string.Format(Properties.Resources.clusterServiceDescriptionPrefix, ApplicationConfig.AppFullName) + clusterName,
                account, ClusterConfigWizardData.IsStringUninitialized(settings.ServicePassword) ? string.Empty : settings.ServicePassword);
            string status = string.Format(result ? Properties.Resources.Status_Successfully_Add_Clients : Properties.Resources.Status_Unable_Add_Clients,
                ClientName, ClusterConfigWizard.ConvertStringArrayToString(newNodes.ToArray()));
            WizardData.CompletionStatus = result ? ClusterConfigWizard.CompletionStatus.Success : ClusterConfigWizard.CompletionStatus.Failure;
            UpdateStatusAndList(result, status);
            Program.Logger.Info(status);
            return result;
        }

        /// <summary>
        /// Removes a virtual client: its agent, network name and IP address resources, its cluster
        /// group, its agent service on the nodes and its cid.bin. Each part is tried; the result
        /// is true when all are gone.
        /// </summary>
        internal virtual bool Uninstall()
        {
            FederatedClientSettings client = settings as FederatedClientSettings;
            WizardData.CompletionStatus = ClusterConfigWizard.CompletionStatus.InProgress;
            string status = string.Format(Properties.Resources.Status_Preparing_Uninstall_Clients, ProductName);
            UpdateStatus(true, status);
            Program.Logger.Info(status);
            bool result = client != null;
            if (client == null)
            {
                status = string.Format(Properties.Resources.Error_Unknown_PluginType, WizardData.CurrentPlugInType);
            }
            else
            {
                foreach (string resource in new[] { client.ClusterAgentServiceResource, client.BackupAgentName + " resource", client.BackupAgentName + " address resource" })
                {
                    Program.Logger.Info(string.Format(Properties.Resources.Info_Deleting_Resouce_Status, resource));
                    result &= DeleteClusterResource(resource);
                }
                result &= DeleteClusterGroup(client.ClusterGroup);
                Program.Logger.Info(string.Format(Properties.Resources.Info_Deleting_Agent_Status, WizardData.CurrentClusterData.BackupAgentServiceName));
                result &= DeleteAgentServiceOnNodes(ConstructNodes(false), WizardData.CurrentClusterData.BackupAgentServiceName);
                if (!ClusterConfigWizardData.IsStringUninitialized(client.GarladexClusterVarDir))
                {
                    result &= DeleteFiles(ConstructFileList(client.GarladexClusterVarDir, new List<string> { ClusterConstants.cidFile }));
                }
                status = string.Format(result ? Properties.Resources.Status_Successfully_Uninstall_Spec_Clients : Properties.Resources.Error_Failed_Uninstall_Spec_Clients, ClientName);
            }
            WizardData.CompletionStatus = result ? ClusterConfigWizard.CompletionStatus.Success : ClusterConfigWizard.CompletionStatus.Failure;
            UpdateStatusAndList(result, status);
            Program.Logger.Info(status);
            return result;
        }

        /// <summary>
        /// Builds a virtual client's agent start-up parameters into AgentParameters: the server,
        /// port, bind address, domain, folders, pin files, the client's name, its addresses and
        /// address family.
        /// </summary>
        protected virtual string ConstructAgentServiceParameters()
        {
            string status = Properties.Resources.Status_Constructing_Startup_Param;
            UpdateStatusAndList(true, status);
            Program.Logger.Info(status);

            GarladexServerSettings server = WizardData.GarladexServerSettings;
            FederatedClientSettings client = settings as FederatedClientSettings;
            string varDir = settings.GarladexClusterVarDir.TrimEnd('\\');
            StringBuilder s = new StringBuilder(ClusterConstants.serviceParameter);
            s.Append(" " + ClusterConstants.mcsAddressParameter + (server.UseServerNameNotIP ? server.GarladexServerName : server.GarladexServerIP));
            s.Append(" " + ClusterConstants.mcsPortParemter + server.GarladexServerPortNumber);
            s.Append(" " + ClusterConstants.netBindParameter + (ClusterConfigWizardData.IsStringUninitialized(server.NetBinIP) ? "." : server.NetBinIP));
            s.Append(" " + ClusterConstants.dpnDomainParameter + server.GarladexBackupDomain);
            s.Append(" " + ClusterConstants.varDirParameter + "\"" + varDir + "\"");
            s.Append(" " + ClusterConstants.logfileParameter + "\"" + varDir + @"\" + ClusterConstants.avagentLogFile + "\"");
            s.Append(" " + ClusterConstants.sysDirParameter + "\"" + (server.GarladexSysDir ?? string.Empty).TrimEnd('\\') + "\"");
            s.Append(" " + ClusterConstants.pinIncludeParameter + PinFile + "," + PlugIn.BaseClientPinFile);
            if (client != null)
            {
                s.Append(" " + ClusterConstants.hostNameParameter + client.BackupAgentName.Trim());
            }
            s.Append(" " + ClusterConstants.iplistParameter + "\"" + ConcatenatedNetworkList + "\"");
            s.Append(" " + ClusterConstants.ipAddrFamily + (WizardData.IsIPv4 ? 4 : 6));
            AgentParameters = s.ToString();

            Program.Logger.Info(string.Format(Properties.Resources.Info_Startup_Param_Are, AgentParameters));
            return AgentParameters;
        }

        #endregion

        #region Progress

        protected void UpdateStatus(bool success, string text)
        {
            SetStatus(success, text, false);
        }

        protected void UpdateStatusAndList(bool success, string text)
        {
            SetStatus(success, text, true);
        }

        private static void SetStatus(bool success, string text, bool inList)
        {
            StatusData statusData = ClusterConfigWizard.StatusData;
            statusData.StatusCode = success;
            statusData.StatusText = text;
            statusData.IncludeTextInList = inList;
            statusData.StatusUpdated();
        }

        internal static string BoolToSuccessString(bool success)
        {
            return success ? "successful" : "unsuccessful";
        }

        #endregion

        #region Lists and files

        /// <summary>
        /// The nodes to work on: on install those that are up, on uninstall also those that are
        /// paused.
        /// </summary>
        protected string[] ConstructNodes(bool install)
        {
            UpdateStatus(true, Properties.Resources.Status_Constructing_Node_List);
            List<string> nodes = new List<string>();
            foreach (ClusterNode node in WizardData.ClusterNodes)
            {
                if (node.State == ClusterNodeState.Up || (!install && node.State == ClusterNodeState.Paused))
                {
                    Program.Logger.Info(string.Format(Properties.Resources.Info_Adding_Node, node.Name));
                    nodes.Add(node.Name);
                }
                else
                {
                    Program.Logger.Info(string.Format(Properties.Resources.Info_Skipping_Node, node.Name));
                }
            }
            if (nodes.Count == 0)
            {
                Program.Logger.Error(Properties.Resources.Error_Nodes_List_Empty);
            }
            string status = string.Format(Properties.Resources.Status_Successfully_Constructed_Node_List, ClusterConfigWizard.ConvertStringArrayToString(nodes.ToArray()));
            UpdateStatusAndList(nodes.Count > 0, status);
            Program.Logger.Info(string.Format(Properties.Resources.Info_Successfully_Number_Of_Nodes, nodes.Count));
            return nodes.ToArray();
        }

        /// <summary>
        /// The plug-in's cmd files, each a path in the client's var folder, joined by the cmd file
        /// separator.
        /// </summary>
        protected string ConvertCmdFilesToCmdPaths()
        {
            List<string> paths = new List<string>();
            foreach (string cmdFile in CmdFile.Split(ClusterConstants.multiCmdFileSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
            {
                paths.Add(settings.GarladexClusterVarDir.TrimEnd('\\') + @"\" + cmdFile.Trim());
            }
            string result = string.Join(ClusterConstants.multiCmdFileSeparator, paths);
            Program.Logger.Info(string.Format(Properties.Resources.Info_List_Of_Cmd_Paths, result));
            return result;
        }

        /// <summary>
        /// Writes the plug-in's parameters into its cmd files: the address chosen for each node
        /// whose IP the user set.
        /// </summary>
        protected void ConstructPluginParameters()
        {
            foreach (string cmdFile in CmdFile.Split(ClusterConstants.multiCmdFileSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
            {
                foreach (ClusterNode node in WizardData.ClusterNodes)
                {
                    if (node.OverwriteIP)
                    {
                        string flag = ClusterConstants.clusterNodeFlag + node.Name + "(" + node.SelectedIP + ")";
                        Program.Logger.Info(string.Format(Properties.Resources.Info_Plugin_Param, flag, cmdFile));
                        Utility.AddFlagToCmdFile(flag, cmdFile.Trim(), settings.GarladexClusterVarDir, errorString, false);
                    }
                }
            }
            Program.Logger.Info(string.Format(Properties.Resources.Info_Successfully_Constructed_Plugin_Param, CmdFile));
        }

        protected bool FlagExistInCmdFile(string path, string flag)
        {
            return Utility.DoesFlagExistInCmdFile(path, flag);
        }

        protected List<string> ConstructFileList(string dir, List<string> fileNames)
        {
            List<string> files = new List<string>();
            foreach (string fileName in fileNames)
            {
                files.Add(dir.TrimEnd('\\') + @"\" + fileName);
            }
            if (files.Count == 0)
            {
                Program.Logger.Warn(Properties.Resources.Error_File_List_Empty);
            }
            return files;
        }

        /// <summary>
        /// Deletes the files that exist; false when one of them could not be deleted.
        /// </summary>
        protected bool DeleteFiles(List<string> files)
        {
            bool result = true;
            foreach (string file in files)
            {
                try
                {
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                    }
                }
                catch (Exception ex)
                {
                    Program.Logger.Error(string.Format(Properties.Resources.Error_Deletion_File_Failed_Because, file, ex.Message));
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// The path of cid.bin in each node's var folder, through the node's administrative share
        /// (C:\var on node1 is \\node1\C$\var), so each path names its node.
        /// </summary>
        protected List<string> ConstructCidBinFileVector(string[] nodes, string varDir)
        {
            List<string> files = new List<string>();
            foreach (string node in nodes)
            {
                files.Add(@"\\" + node + @"\" + varDir.Replace(':', '$').TrimEnd('\\') + @"\" + ClusterConstants.cidFile);
            }
            return files;
        }

        #endregion

        #region Services

        /// <summary>
        /// Creates the agent's service on each node, running the installed avagent.exe as the
        /// given account; true when every node has it.
        /// </summary>
        protected bool InstallAgentServiceOnNodes(string[] nodes, string svcName, string displayName, string description, string startName, string password)
        {
            string path = "\"" + WizardData.GarladexInstSysDir.TrimEnd('\\') + @"\" + ClusterConstants.avAgentExeName + "\"";
            Cimv2DataProvider cimv2 = new Cimv2DataProvider();
            bool result = nodes.Length > 0;
            foreach (string node in nodes)
            {
                Program.Logger.Info(string.Format(Properties.Resources.Info_Creating_Agent_Status, svcName, node, description));
                cimv2.AddWindowsServiceOnNode(node, svcName, path, displayName, startName, password);
                if (!Utility.DoesServiceExist(svcName, node))
                {
                    errorString.Append(string.Format(Properties.Resources.Status_Cannot_Install_Because, svcName, node));
                    Program.Logger.Error(errorString.ToString());
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Deletes the agent's service from each node that has it; true when none has it any more
        /// (one still running goes when it stops).
        /// </summary>
        protected bool DeleteAgentServiceOnNodes(string[] nodes, string svcName)
        {
            Cimv2DataProvider cimv2 = new Cimv2DataProvider();
            bool result = true;
            foreach (string node in nodes)
            {
                if (!Utility.DoesServiceExist(svcName, node))
                {
                    continue;
                }
                cimv2.DeleteServiceOnNode(node, svcName);
                if (Utility.DoesServiceExist(svcName, node) && new System.ServiceProcess.ServiceController(svcName, node).Status != System.ServiceProcess.ServiceControllerStatus.Running)
                {
                    Program.Logger.Error(string.Format("The service '{0}' is still on the node '{1}'.", svcName, node));
                    result = false;
                }
            }
            return result;
        }

        #endregion

        #region Cluster resources

        /// <summary>
        /// Creates the cluster group with its IP address resource (address, mask or prefix,
        /// network) and its network name resource (the agent's name) that depends on it.
        /// </summary>
        protected bool CreateClusterGroupNetworkResource(string group, string agentResName, string agentName, string networkResName, string ip, string ipResName, string clusterNetwork, string mask)
        {
            Program.Logger.Info(string.Format(Properties.Resources.Info_Creating_Network_Group_Status, group, networkResName, ipResName, agentResName));
            IPAddress address = null;
            string error = null;
            if (ClusterConfigWizardData.IsStringUninitialized(ip))
            {
                error = Properties.Resources.Error_Ip_Not_Set;
            }
            else if (!IPAddress.TryParse(ip, out address))
            {
                error = string.Format(Properties.Resources.Error_Ip_Not_Valid, ip);
            }
            else if (address.AddressFamily != AddressFamily.InterNetwork && address.AddressFamily != AddressFamily.InterNetworkV6)
            {
                error = string.Format(Properties.Resources.Error_Ip_Unhandled_Family, ip);
            }
            if (error != null)
            {
                Program.Logger.Error(error);
                errorString.Append(error);
                return false;
            }

            bool ipv4 = address.AddressFamily == AddressFamily.InterNetwork;
            List<MSClusterParameters> ipProperties = new List<MSClusterParameters>
            {
                new MSClusterParameters { Name = "Address", Type = "string", Value = ip },
                new MSClusterParameters { Name = "Network", Type = "string", Value = clusterNetwork },
                ipv4 ? new MSClusterParameters { Name = "SubnetMask", Type = "string", Value = mask }
                     : new MSClusterParameters { Name = "PrefixLength", Type = "int", Value = mask },
            };
            bool result = Cluster.CreateClusterGroup(string.Empty, group)
                && Cluster.CreateClusterResource(string.Empty, ipResName, ipv4 ? ClusterConstants.ipAddress : ClusterConstants.ipv6Address, group)
                && SetResourceProperties(ipResName, ipProperties)
                && Cluster.CreateClusterResource(string.Empty, networkResName, "Network Name", group)
                && SetResourceProperties(networkResName, new List<MSClusterParameters>
                   {
                       new MSClusterParameters { Name = "Name", Type = "string", Value = agentName },
                       new MSClusterParameters { Name = "DnsName", Type = "string", Value = agentName },
                   })
                && Cluster.SetClusterResourceDependency(networkResName, ipResName, string.Empty);
            if (!result)
            {
                Program.Logger.Error(string.Format(Properties.Resources.Error_Creating_Network_Group_Failed, group, networkResName));
            }
            return result;
        }

        /// <summary>
        /// Creates the agent's Generic Service resource in the group: it runs the agent's service
        /// with the start-up parameters under the network name, on which it depends. The network
        /// name is given by its resource name or by the name it registers.
        /// </summary>
        protected bool CreateAgentResourceInClusterGroup(string group, string agentResName, string serviceName, string networkResName, string agentParameters)
        {
            Program.Logger.Info(string.Format(Properties.Resources.Info_Creating_Agent_Status, agentResName, group, agentParameters));
            string dependency = null;
            foreach (string networkName in NetworkResourcesOf(Cluster, group))
            {
                if (dependency == null && (networkName.Equals(networkResName, StringComparison.OrdinalIgnoreCase)
                    || networkResName.Equals(ClusterData.GetPropertyValue(networkName, "DnsName"), StringComparison.OrdinalIgnoreCase)))
                {
                    dependency = networkName;
                }
            }
            if (dependency == null)
            {
                Program.Logger.Error(string.Format(Properties.Resources.Error_Resource_NotExist, networkResName));
                return false;
            }
            return Cluster.CreateClusterResource(string.Empty, agentResName, "Generic Service", group)
                && SetResourceProperties(agentResName, new List<MSClusterParameters>
                   {
                       new MSClusterParameters { Name = "ServiceName", Type = "string", Value = serviceName },
                       new MSClusterParameters { Name = "StartupParameters", Type = "string", Value = agentParameters },
                       new MSClusterParameters { Name = "UseNetworkName", Type = "int", Value = "1" },
                   })
                && Cluster.SetClusterResourceDependency(agentResName, dependency, string.Empty);
        }

        /// <summary>
        /// Takes the resource offline and removes it; true when it is gone (or was never there).
        /// </summary>
        protected bool DeleteClusterResource(string name)
        {
            try
            {
                if (!ClusterData.IsClusterResourceExists(name))
                {
                    Program.Logger.Info(string.Format(Properties.Resources.Error_Resource_NotExist, name));
                    return true;
                }
                Cluster.StopResource(string.Empty, name);
                Cluster.RemoveClusterResource(string.Empty, name);
                return !ClusterData.IsClusterResourceExists(name);
            }
            catch (Exception ex)
            {
                Program.Logger.Error(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Removes the cluster group; true when it is gone (or was never there).
        /// </summary>
        private bool DeleteClusterGroup(string group)
        {
            UpdateStatus(true, string.Format(Properties.Resources.Status_Deleting_Group, group));
            string status;
            bool result;
            try
            {
                Collection<PSObject> found;
                Cluster.GetClusterGroup(string.Empty, group, out found);
                if (found.Count > 0)
                {
                    Cluster.RemoveClusterGroup(string.Empty, group);
                    Cluster.GetClusterGroup(string.Empty, group, out found);
                }
                result = found.Count == 0;
                status = result ? string.Format(Properties.Resources.Status_Deleted_Group, group)
                    : string.Format(Properties.Resources.Status_Unable_Delete_Group_Because, group, Properties.Resources.Unknown);
            }
            catch (Exception ex)
            {
                result = false;
                status = string.Format(Properties.Resources.Status_Unable_Delete_Group_Because, group, ex.Message);
            }
            UpdateStatusAndList(result, status);
            Program.Logger.Info(status);
            return result;
        }

        /// <summary>
        /// Writes private properties of a cluster resource; false when that fails.
        /// </summary>
        private bool SetResourceProperties(string resource, List<MSClusterParameters> properties)
        {
            try
            {
                ClusterData.SetPropertyValue(resource, properties);
                return true;
            }
            catch (Exception ex)
            {
                Program.Logger.Error(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The names of the network name resources of a cluster group.
        /// </summary>
        private static List<string> NetworkResourcesOf(ClusterPSInterface cluster, string group)
        {
            Collection<PSObject> resources;
            cluster.GetClusterResource(string.Empty, group, out resources);
            List<string> names = new List<string>();
            foreach (PSObject resource in resources)
            {
                if ("Network Name".Equals(Convert.ToString(resource.Properties["ResourceType"].Value), StringComparison.OrdinalIgnoreCase))
                {
                    names.Add(Convert.ToString(resource.Properties["Name"].Value));
                }
            }
            return names;
        }

        /// <summary>
        /// The network name resource of a plug-in's cluster group, which the agent's resource will
        /// depend on; result is left as it is when the group has none.
        /// </summary>
        internal static void GetNetworkResourcesFromPluginsGroup(string group, ref string result)
        {
            try
            {
                List<string> names = NetworkResourcesOf(new ClusterPSInterface(), group);
                if (names.Count > 0)
                {
                    result = names[0];
                    Program.Logger.Info(string.Format(Properties.Resources.Info_Retrieved_Net_For, result, group));
                }
            }
            catch (Exception ex)
            {
                Program.Logger.Error(string.Format(Properties.Resources.Error_Unable_Retrive_Net_Because, group, ex.Message));
            }
        }

        #endregion

        #region The agent

        /// <summary>
        /// Brings the agent's resource online (its service starts on the group's owner node);
        /// true when it is online within the agent's start time.
        /// </summary>
        protected bool StartBackupAgent(string resourceName)
        {
            Program.Logger.Info(string.Format(Properties.Resources.Info_Starting_Agent_Status, resourceName));
            DateTime now = DateTime.Now;
            agentStartTime = new DateTime(now.Ticks - now.Ticks % TimeSpan.TicksPerSecond);
            try
            {
                Cluster.StartResource(string.Empty, resourceName);
                DateTime deadline = DateTime.Now.AddMilliseconds(ClusterConstants.avagentStartTimeout);
                while (ResourceState(resourceName) != "Online")
                {
                    if (DateTime.Now > deadline)
                    {
                        return false;
                    }
                    Thread.Sleep(200);
                }
                return true;
            }
            catch (Exception ex)
            {
                Program.Logger.Error(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Whether the agent started last registered with the backup server: its log in the var
        /// folder says so within the registration timeout. A refusal is logged with its MCS# code
        /// and the note on what to do.
        /// </summary>
        protected bool CheckRegistration(string varDir, string serviceOrAgentName, string serverName)
        {
            Program.Logger.Info(string.Format(Properties.Resources.Info_Checking_Reg_Status, serviceOrAgentName, serverName));
            return WaitForAgentLog(varDir.TrimEnd('\\') + @"\" + ClusterConstants.avagentLogFile, ClusterConstants.AvagentRegistrationSucceededText, null);
        }

        /// <summary>
        /// Has the backup server drop the agent's client before it is uninstalled: the agent's
        /// resource is started once more with the parameter that makes the agent send
        /// 'backup-cancel all', then taken offline with its parameters as they were. A client the
        /// server does not know counts as dropped.
        /// </summary>
        protected bool UninitializeAgent(string agentResourceName, string clusterGroupName)
        {
            string status = string.Format(Properties.Resources.Status_Uninitialize_Agent_From, agentResourceName, clusterGroupName);
            UpdateStatus(true, status);
            Program.Logger.Info(status);
            try
            {
                if (!ClusterData.IsClusterResourceExists(agentResourceName))
                {
                    Program.Logger.Warn(string.Format(Properties.Resources.Error_Cluster_Resource_NotExists, agentResourceName));
                    return true;
                }
                string parameters = ClusterData.GetPropertyValue(agentResourceName, "StartupParameters");
                Match logFile = Regex.Match(parameters, Regex.Escape(ClusterConstants.logfileParameter) + "\"?([^\"]+)");
                Match varDir = Regex.Match(parameters, Regex.Escape(ClusterConstants.varDirParameter) + "\"?([^\"]+)");
                string log = logFile.Success ? logFile.Groups[1].Value.Trim() : varDir.Groups[1].Value.Trim().TrimEnd('\\') + @"\" + ClusterConstants.avagentLogFile;
                Cluster.StopResource(string.Empty, agentResourceName);
                SetResourceProperties(agentResourceName, new List<MSClusterParameters> { new MSClusterParameters { Name = "StartupParameters", Type = "string", Value = parameters + " " + ClusterConstants.avagentBackupCancelParameter } });
                UpdateStatus(true, string.Format(Properties.Resources.Status_Uninitialize_Agent, agentResourceName));
                bool result = StartBackupAgent(agentResourceName)
                    && WaitForAgentLog(log, ClusterConstants.AvagentDeregistrationSucceededText, ClusterConstants.AvagentClientNotRegisteredAsCIDErrorCode);
                Cluster.StopResource(string.Empty, agentResourceName);
                SetResourceProperties(agentResourceName, new List<MSClusterParameters> { new MSClusterParameters { Name = "StartupParameters", Type = "string", Value = parameters } });
                return result;
            }
            catch (Exception ex)
            {
                Program.Logger.Error(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Reads the agent's log, from when the agent was started, until it has a line with the
        /// text (true) or with one of the MCS# codes (false, unless it is the code that counts as
        /// done), or the registration timeout passes (false).
        /// </summary>
        private bool WaitForAgentLog(string logFile, string text, string doneCode)
        {
            DateTime deadline = DateTime.Now.AddSeconds(ClusterConfigWizard.avagentRegistrationTimeout);
            while (true)
            {
                long position = 0;
                if (ClusterConfigWizard.ParseLogfileForText(logFile, agentStartTime, DateTime.Now, text, ref position))
                {
                    return true;
                }
                foreach (string code in RegistrationErrors)
                {
                    position = 0;
                    if (ClusterConfigWizard.ParseLogfileForText(logFile, agentStartTime, DateTime.Now, code, ref position))
                    {
                        string note = RegistrationNote(code);
                        UpdateStatusAndList(code == doneCode, note);
                        Program.Logger.Warn(code + ": " + note);
                        return code == doneCode;
                    }
                }
                if (DateTime.Now > deadline)
                {
                    Program.Logger.Error(string.Format(Properties.Resources.Warn_Refer_Guide, logFile));
                    return false;
                }
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// What a refused registration's MCS# code means for the user.
        /// </summary>
        private static string RegistrationNote(string code)
        {
            if (code == ClusterConstants.AvagentClientNotRegisteredAsCIDErrorCode)
            {
                return Properties.Resources.Warn_Note_Not_Registered;
            }
            if (code == ClusterConstants.AvagentReregisterErrorCode)
            {
                return Properties.Resources.Warn_Already_Registered;
            }
            if (code == ClusterConstants.AvagentInvalidDomainErrorCode)
            {
                return Properties.Resources.Warn_Note_Domain_NotExists;
            }
            if (code == ClusterConstants.AvagentMcsAndGsanErrorCode)
            {
                return Properties.Resources.Warn_Note_Not_Registered_Present_In_Gsan;
            }
            return Properties.Resources.Warn_Note_Already_Registered_Diff_Domain;
        }

        /// <summary>
        /// The state of a cluster resource (Online, Offline, Failed, ...), or null.
        /// </summary>
        private string ResourceState(string resourceName)
        {
            Collection<PSObject> resources;
            Cluster.GetClusterResource(string.Empty, string.Empty, out resources);
            foreach (PSObject resource in resources)
            {
                if (resourceName.Equals(Convert.ToString(resource.Properties["Name"].Value), StringComparison.OrdinalIgnoreCase))
                {
                    return Convert.ToString(resource.Properties["State"].Value);
                }
            }
            return null;
        }

        #endregion
    }
}

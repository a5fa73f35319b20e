using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.PowerShell.FailOverClusters;
using RENRILIO.FENDABEX.WMI.CIMv2;
using RENRILIO.FENDABEX.WMI.MSCluster;

namespace RENRILIO.Garladex.VirtualClientConfig
{
    /// <summary>
    /// The cluster work of the cmdlets: finds the cluster, its nodes and its virtual clients,
    /// and installs or removes one (the agent service on the nodes, a cluster group with IP
    /// address, network name and agent resources, the plug-in's cmd files, the registration with
    /// the backup server), through the library's ClusterPSInterface, ClusterDataProvider,
    /// Cimv2DataProvider, Utility and UserAuthentication. The plug-in subtypes say which cmd file
    /// and pin file the client uses.
    /// </summary>
    public class VirtualClientConfig
    {
        #region Public fields read by the cmdlets

        public string clusterServiceName = ClusterConstants.ClusterServiceName;
        public string clusterServiceStatus = string.Empty;
        public string clustername = string.Empty;
        public List<string> nodename = new List<string>();
        /// <summary>
        /// The names of the cluster's networks, filled by ValidateClusterNetwork.
        /// </summary>
        public List<string> clusterNetworks = new List<string>();
        public StringBuilder errorString = new StringBuilder();

        #endregion

        #region Private members

        private const string genericServiceType = "Generic Service";
        private const string networkNameType = "Network Name";
        private const int agentLogTimeoutSeconds = 60;

        protected string varDir;
        protected string serverName;
        private string machineName = ".";
        private string clusterNetwork;
        private string clusterGroup;
        private string ipAddress;
        private IPAddressType addressType = IPAddressType.IPv4;
        private string agentServiceName;
        private string agentParameters;
        private string agentResourceName;
        private string networkResourceName;
        private string ipResourceName;
        private ClusterPSInterface clusterPS;

        #endregion

        #region Constructors

        public VirtualClientConfig()
        {
        }

        /// <summary>
        /// A virtual client of a plug-in, with its var folder on the cluster and the backup server
        /// (name or IP address) it registers with.
        /// </summary>
        protected VirtualClientConfig(string varDir, string serverName)
        {
            this.varDir = varDir;
            this.serverName = serverName;
        }

        #endregion

        #region Plug-in

        /// <summary>
        /// The plug-in's cmd file in the var folder; null for no plug-in.
        /// </summary>
        protected virtual string CmdFile { get { return null; } }

        /// <summary>
        /// The plug-in's pin file, which the agent includes.
        /// </summary>
        protected virtual string PinFile { get { return null; } }

        /// <summary>
        /// The cluster runspace, opened on first use.
        /// </summary>
        private ClusterPSInterface ClusterPS
        {
            get
            {
                if (clusterPS == null)
                {
                    clusterPS = new ClusterPSInterface();
                }
                return clusterPS;
            }
        }

        /// <summary>
        /// The folder the client is installed in on the node (without a trailing backslash), or
        /// the default one.
        /// </summary>
        private static string InstallDir(string node)
        {
            string dir = new Cimv2DataProvider().GetProductPath(node, ClusterConstants.baseClientName);
            return (string.IsNullOrEmpty(dir) ? ClusterConstants.defaultBinDir.Replace(ClusterConstants.binSubDir, string.Empty) : dir).TrimEnd('\\');
        }

        #endregion

        #region Discovery

        /// <summary>
        /// Whether the cluster service (ClusSvc when none is named) is installed on the machine
        /// (this one when none is named).
        /// </summary>
        public bool DoesClusterServiceExist(string svcName, string machine)
        {
            clusterServiceName = string.IsNullOrEmpty(svcName) ? ClusterConstants.ClusterServiceName : svcName;
            machineName = string.IsNullOrEmpty(machine) ? "." : machine;
            return Utility.DoesServiceExist(clusterServiceName, machineName);
        }

        public bool isClusterSvcRunning(string svcName)
        {
            try
            {
                using (ServiceController service = new ServiceController(svcName, machineName))
                {
                    clusterServiceStatus = service.Status.ToString();
                    return service.Status == ServiceControllerStatus.Running;
                }
            }
            catch (Exception e)
            {
                clusterServiceStatus = e.Message;
                Logging.LogCreate().Error(string.Format("Failed to get the status of the service '{0}' on '{1}': {2}", svcName, machineName, e.Message));
                return false;
            }
        }

        /// <summary>
        /// Finds the cluster of that name (the local cluster when none is given) and keeps its
        /// name for the later calls.
        /// </summary>
        public bool GetClusterName(string name)
        {
            try
            {
                ClusterPS.GetClusterConfig(name ?? string.Empty, out var results);
                if (results.Count > 0)
                {
                    clustername = results[0].Properties["Name"].Value.ToString();
                    return true;
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error(string.Format("Failed to get the cluster '{0}': {1}", name, e.Message));
            }
            return false;
        }

        public bool GetClusterNode()
        {
            try
            {
                ClusterPS.GetClusterNode(clustername, out var results);
                nodename = results.Select(r => r.Properties["Name"].Value.ToString()).ToList();
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error(string.Format("Failed to get the nodes of the cluster '{0}': {1}", clustername, e.Message));
            }
            return nodename.Count > 0;
        }

        /// <summary>
        /// The virtual client's agent resource, the one configureAvagentService names for the
        /// cluster, and its group.
        /// </summary>
        public bool GetVirtualClientResource(out string resourceName, out string groupName)
        {
            resourceName = string.Empty;
            groupName = string.Empty;
            try
            {
                ClusterPS.GetClusterResource(clustername, string.Empty, out var resources);
                foreach (var resource in resources)
                {
                    string name = resource.Properties["Name"].Value.ToString();
                    if (name == ClusterConstants.clusterServiceResourcePrefix + clustername)
                    {
                        resourceName = name;
                        groupName = resource.Properties["OwnerGroup"].Value.ToString();
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error(string.Format("Failed to get the resources of the cluster '{0}': {1}", clustername, e.Message));
            }
            return false;
        }

        /// <summary>
        /// Reads the virtual client of a group: its agent, network name and IP address resources,
        /// and the agent's service and start-up parameters.
        /// </summary>
        public void GetClusterResourceInfo(string group)
        {
            clusterGroup = group;
            try
            {
                ClusterPS.GetClusterResource(clustername, group, out var resources);
                ClusterDataProvider provider = new ClusterDataProvider();
                foreach (var resource in resources)
                {
                    string name = resource.Properties["Name"].Value.ToString();
                    string type = resource.Properties["ResourceType"].Value.ToString();
                    if (type == genericServiceType)
                    {
                        agentResourceName = name;
                        agentServiceName = provider.GetPropertyValue(name, "ServiceName");
                        agentParameters = provider.GetPropertyValue(name, "StartupParameters");
                    }
                    else if (type == networkNameType)
                    {
                        networkResourceName = name;
                    }
                    else if (type == ClusterConstants.ipAddress || type == ClusterConstants.ipv6Address)
                    {
                        ipResourceName = name;
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error(string.Format("Failed to get the resources of the cluster group '{0}': {1}", group, e.Message));
            }
        }

        /// <summary>
        /// Whether the cluster has the network (fills clusterNetworks with the names of all). With
        /// none named, the first network that clients can use is taken.
        /// </summary>
        public bool ValidateClusterNetwork(string network, string cluster)
        {
            try
            {
                ClusterPS.GetClusterNetwork(cluster, out var networks);
                clusterNetworks = networks.Select(n => n.Properties["Name"].Value.ToString()).ToList();
                clusterNetwork = string.IsNullOrEmpty(network)
                    ? networks.Where(n => Convert.ToString(n.Properties["Role"].Value).EndsWith("Client")).Select(n => n.Properties["Name"].Value.ToString()).FirstOrDefault()
                    : clusterNetworks.FirstOrDefault(n => string.Equals(n, network, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error(string.Format("Failed to get the networks of the cluster '{0}': {1}", cluster, e.Message));
                clusterNetwork = null;
            }
            return clusterNetwork != null;
        }

        #endregion

        #region Install

        /// <summary>
        /// Writes the plug-in's flags for a federated client: --federated in its cmd file and
        /// --browse-csv-only in avtar.cmd, in the var folder.
        /// </summary>
        public virtual bool createCmdFile()
        {
            if (CmdFile == null)
            {
                errorString.Append("No plug-in is selected, so no cmd file is written.");
                return false;
            }
            return createCmdFile(ClusterConstants.federatedFlag, CmdFile)
                && createCmdFile(ClusterConstants.browseCSVflag, ClusterConstants.avtarCmdFile);
        }

        /// <summary>
        /// Adds a flag to a cmd file of the var folder, creating the file when needed.
        /// </summary>
        public bool createCmdFile(string flag, string cmdFileName)
        {
            return Utility.AddFlagToCmdFile(flag, cmdFileName, varDir, errorString);
        }

        /// <summary>
        /// Creates the agent's service on every node of the cluster, pointing at avagent.exe of
        /// the node's client installation; the cluster starts it.
        /// </summary>
        public bool CreateAvagentServiceOnNode()
        {
            if (nodename.Count == 0 && !GetClusterNode())
            {
                return false;
            }
            agentServiceName = ClusterConstants.clusterServiceNamePrefix + clustername;
            Cimv2DataProvider cimv2 = new Cimv2DataProvider();
            foreach (string node in nodename)
            {
                string binPath = "\"" + InstallDir(node) + ClusterConstants.binSubDir + ClusterConstants.avAgentExeName + "\"";
                if (!cimv2.AddWindowsServiceOnNode(node, agentServiceName, binPath, ClusterConstants.clusterServiceDisplayNamePrefix + clustername))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the virtual client's cluster group; with no name given, the default name for
        /// the cluster.
        /// </summary>
        public bool CreateClusterGroup(string group)
        {
            clusterGroup = string.IsNullOrEmpty(group) ? string.Format(ClusterConstants.Default_Cluster_Group_Name, ClusterConstants.AppShortName, clustername) : group;
            return ClusterPS.CreateClusterGroup(clustername, clusterGroup);
        }

        /// <summary>
        /// Adds the client's IP address resource (IPv4 or IPv6) on the selected cluster network,
        /// and its network name resource, which depends on it, to the group.
        /// </summary>
        public bool AddClusterResource(string clientNetworkName, string ip, string mask, IPAddressType ipType)
        {
            ipAddress = ip;
            addressType = ipType;
            ipResourceName = clientNetworkName + " address resource";
            networkResourceName = clientNetworkName + " resource";
            bool ipv4 = ipType == IPAddressType.IPv4;
            try
            {
                if (!ClusterPS.CreateClusterResource(clustername, ipResourceName, ipv4 ? ClusterConstants.ipAddress : ClusterConstants.ipv6Address, clusterGroup))
                {
                    return false;
                }
                ClusterDataProvider provider = new ClusterDataProvider();
                provider.SetPropertyValue(ipResourceName, new List<MSClusterParameters>
                {
                    new MSClusterParameters { Name = "Address", Type = "string", Value = ip },
                    ipv4 ? new MSClusterParameters { Name = "SubnetMask", Type = "string", Value = mask }
                         : new MSClusterParameters { Name = "PrefixLength", Type = "int", Value = mask },
                    new MSClusterParameters { Name = "Network", Type = "string", Value = clusterNetwork },
                });
                if (!ClusterPS.CreateClusterResource(clustername, networkResourceName, networkNameType, clusterGroup))
                {
                    return false;
                }
                provider.SetPropertyValue(networkResourceName, new List<MSClusterParameters>
                {
                    new MSClusterParameters { Name = "Name", Type = "string", Value = clientNetworkName },
                });
                return ClusterPS.SetClusterResourceDependency(networkResourceName, ipResourceName, clustername);
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error(string.Format("Failed to add the resources of '{0}' to the cluster group '{1}': {2}", clientNetworkName, clusterGroup, e.Message));
                return false;
            }
        }

        /// <summary>
        /// Adds the agent's Generic Service resource to the group, with the start-up parameters
        /// that register it with the backup server, brings the group online and waits for the
        /// agent's log to tell that it registered.
        /// </summary>
        public bool configureAvagentService(int port, string domain)
        {
            agentResourceName = ClusterConstants.clusterServiceResourcePrefix + clustername;
            string var = varDir.TrimEnd('\\');
            StringBuilder s = new StringBuilder(ClusterConstants.serviceParameter);
            s.Append(" " + ClusterConstants.mcsAddressParameter + serverName);
            s.Append(" " + ClusterConstants.mcsPortParemter + port);
            s.Append(" " + ClusterConstants.netBindParameter + ipAddress);
            s.Append(" " + ClusterConstants.dpnDomainParameter + domain);
            s.Append(" " + ClusterConstants.varDirParameter + "\"" + var + "\"");
            s.Append(" " + ClusterConstants.logfileParameter + "\"" + var + "\\" + ClusterConstants.avagentLogFile + "\"");
            s.Append(" " + ClusterConstants.pinIncludeParameter + PinFile + ",windows.pin");
            s.Append(" " + ClusterConstants.iplistParameter + "\"" + ipAddress + "\"");
            s.Append(" " + ClusterConstants.ipAddrFamily + (addressType == IPAddressType.IPv6 ? 6 : 4));
            s.Append(" " + ClusterConstants.federatedFlag);
            try
            {
                if (!ClusterPS.CreateClusterResource(clustername, agentResourceName, genericServiceType, clusterGroup))
                {
                    return false;
                }
                new ClusterDataProvider().SetPropertyValue(agentResourceName, new List<MSClusterParameters>
                {
                    new MSClusterParameters { Name = "ServiceName", Type = "string", Value = agentServiceName },
                    new MSClusterParameters { Name = "StartupParameters", Type = "string", Value = s.ToString() },
                    new MSClusterParameters { Name = "UseNetworkName", Type = "int", Value = "1" },
                });
                string logFile = var + "\\" + ClusterConstants.avagentLogFile;
                long logStart = File.Exists(logFile) ? new FileInfo(logFile).Length : 0;
                return ClusterPS.SetClusterResourceDependency(agentResourceName, networkResourceName, clustername)
                    && ClusterPS.StartClusterGroup(clustername, clusterGroup)
                    && WaitForAgentLog(logFile, logStart, ClusterConstants.AvagentRegistrationSucceededText, null);
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error(string.Format("Failed to configure the agent resource '{0}': {1}", agentResourceName, e.Message));
                return false;
            }
        }

        /// <summary>
        /// Shows the group's resources, their types and states.
        /// </summary>
        public void DisplayClusterGroup()
        {
            try
            {
                ClusterPS.GetClusterResource(clustername, clusterGroup, out var resources);
                Console.WriteLine("Cluster group : " + clusterGroup);
                foreach (var resource in resources)
                {
                    Console.WriteLine(string.Format("\t{0} ({1}) : {2}", resource.Properties["Name"].Value, resource.Properties["ResourceType"].Value, resource.Properties["State"].Value));
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error(string.Format("Failed to show the cluster group '{0}': {1}", clusterGroup, e.Message));
            }
        }

        /// <summary>
        /// Reads what the agent writes to its log after the offset until a line holds the text
        /// (true) or an MCS# error code (false, unless it is doneCode), or the time is up.
        /// </summary>
        private bool WaitForAgentLog(string logFile, long offset, string text, string doneCode)
        {
            DateTime deadline = DateTime.Now.AddSeconds(agentLogTimeoutSeconds);
            do
            {
                if (File.Exists(logFile))
                {
                    string written;
                    using (StreamReader reader = new StreamReader(new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    {
                        reader.BaseStream.Seek(offset, SeekOrigin.Begin);
                        written = reader.ReadToEnd();
                    }
                    if (written.Contains(text))
                    {
                        return true;
                    }
                    Match error = Regex.Match(written, ".*MCS#\\d+.*");
                    if (error.Success)
                    {
                        Logging.LogCreate().Error(string.Format("The agent failed: {0}", error.Value.Trim()));
                        errorString.Append(error.Value.Trim());
                        return doneCode != null && error.Value.Contains(doneCode);
                    }
                }
                System.Threading.Thread.Sleep(500);
            }
            while (DateTime.Now < deadline);
            Logging.LogCreate().Error(string.Format("The agent's log {0} does not tell '{1}' within {2} seconds", logFile, text, agentLogTimeoutSeconds));
            return false;
        }

        #endregion

        #region Uninstall

        /// <summary>
        /// Starts the group's agent once more with --backup-cancel=all, so that it has its backup
        /// server drop the client, and waits for its log to tell so (a client the server does not
        /// know, MCS#103, counts as done); then the agent's start-up parameters are put back and
        /// its cid.bin, which names the dropped client, is deleted.
        /// </summary>
        public bool DeregisterFromAvServer()
        {
            if (agentResourceName == null || string.IsNullOrEmpty(agentParameters))
            {
                Logging.LogCreate().Error(string.Format("The cluster group '{0}' holds no agent resource", clusterGroup));
                return false;
            }
            Match vardir = Regex.Match(agentParameters, Regex.Escape(ClusterConstants.varDirParameter) + "(\"[^\"]*\"|\\S+)");
            Match logfile = Regex.Match(agentParameters, Regex.Escape(ClusterConstants.logfileParameter) + "(\"[^\"]*\"|\\S+)");
            string var = vardir.Groups[1].Value.Trim('"').TrimEnd('\\');
            string logFile = logfile.Success ? logfile.Groups[1].Value.Trim('"') : var + "\\" + ClusterConstants.avagentLogFile;
            try
            {
                ClusterDataProvider provider = new ClusterDataProvider();
                ClusterPS.StopResource(clustername, agentResourceName);
                provider.SetPropertyValue(agentResourceName, new List<MSClusterParameters>
                {
                    new MSClusterParameters { Name = "StartupParameters", Type = "string", Value = agentParameters + " " + ClusterConstants.avagentBackupCancelParameter },
                });
                long logStart = File.Exists(logFile) ? new FileInfo(logFile).Length : 0;
                ClusterPS.StartResource(clustername, agentResourceName);
                bool deregistered = WaitForAgentLog(logFile, logStart, ClusterConstants.AvagentDeregistrationSucceededText, ClusterConstants.AvagentClientNotRegisteredAsCIDErrorCode);
                ClusterPS.StopResource(clustername, agentResourceName);
                provider.SetPropertyValue(agentResourceName, new List<MSClusterParameters>
                {
                    new MSClusterParameters { Name = "StartupParameters", Type = "string", Value = agentParameters },
                });
                if (deregistered && File.Exists(var + "\\" + ClusterConstants.cidFile))
                {
                    File.Delete(var + "\\" + ClusterConstants.cidFile);
                }
                return deregistered;
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error(string.Format("Failed to deregister the agent '{0}': {1}", agentResourceName, e.Message));
                return false;
            }
        }

        /// <summary>
        /// Takes the agent resource offline, removes it and deletes the agent's service on the
        /// nodes.
        /// </summary>
        public void DeleteAvagentResource()
        {
            try
            {
                ClusterPS.StopResource(clustername, agentResourceName);
                ClusterPS.RemoveClusterResource(clustername, agentResourceName);
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error(string.Format("Failed to remove the agent resource '{0}': {1}", agentResourceName, e.Message));
            }
            Cimv2DataProvider cimv2 = new Cimv2DataProvider();
            foreach (string node in nodename)
            {
                cimv2.DeleteServiceOnNode(node, agentServiceName);
            }
        }

        /// <summary>
        /// Removes the group's network name and IP address resources.
        /// </summary>
        public void DeleteClusterResoruce()
        {
            foreach (string resource in new[] { networkResourceName, ipResourceName }.Where(r => r != null))
            {
                try
                {
                    ClusterPS.RemoveClusterResource(clustername, resource);
                }
                catch (Exception e)
                {
                    Logging.LogCreate().Error(string.Format("Failed to remove the cluster resource '{0}': {1}", resource, e.Message));
                }
            }
        }

        public void RemoveClusterGroup()
        {
            try
            {
                ClusterPS.RemoveClusterGroup(clustername, clusterGroup);
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error(string.Format("Failed to remove the cluster group '{0}': {1}", clusterGroup, e.Message));
            }
        }

        #endregion

        #region Proxy

        /// <summary>
        /// The var folder of the client installed on the node, through its administrative share
        /// (\\node\C$\...\var\).
        /// </summary>
        public void SetVarDir(string node)
        {
            varDir = @"\\" + node + @"\" + InstallDir(node).Replace(':', '$') + ClusterConstants.varSubDir;
        }

        /// <summary>
        /// Whether the plug-in's helper service is installed on the node.
        /// </summary>
        public bool IsServiceInstalled(string node)
        {
            return Utility.DoesServiceExist(ClusterConstants.winClusterSvcName, node);
        }

        /// <summary>
        /// Asks for an account and runs the helper service of the node under it, with the right
        /// to log on as a service.
        /// </summary>
        public bool ChangeServiceCredentials(string node)
        {
            return UserAuthentication.ValidateUser(node, ClusterConstants.winClusterSvcName);
        }

        public bool RestartHelperService(int timeoutMs)
        {
            return Utility.RestartGarladexHelperService(ClusterConstants.winClusterSvcName, timeoutMs);
        }

        #endregion
    }
}

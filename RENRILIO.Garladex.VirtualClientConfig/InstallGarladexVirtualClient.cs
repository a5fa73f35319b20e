/*
 * Implements the New-AvVirtualClient cmdlet. It validates its parameters and then builds a
 * clustered virtual client: command files, an Avagent service on the nodes, a cluster group, an IP
 * address resource and the agent's registration with the server. ProcessRecord runs the validators
 * as one else-if chain, so the first check that fails writes a non-terminating error and ends the
 * work for that record. The validators pass state to each other through the fields ipAddrType and
 * garladexServerName, and validatePlugin uses that state to build virtualclient as a
 * plugin-specific config. After validation, most creation steps throw on failure, and the catch
 * block turns the exception into a single error record.
 */
using System;
using System.Text.RegularExpressions;
using System.Net;
using System.Management.Automation;
using RENRILIO.FENDABEX.Common;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace RENRILIO.Garladex.VirtualClientConfig
{
    [Cmdlet(VerbsCommon.New, "AvVirtualClient")]
    public class InstallGarladexVirtualClient : Cmdlet
    {
        #region private members
        /// <summary>
        /// This name is used only in log text and in the error record written by the catch block.
        /// </summary>
        private string commandName = "New-avvirtualClient";
        /// <summary>
        /// Static, so every instance of this cmdlet in the same process shares it.
        /// validateIpAddress overwrites it each time it parses an address, and AddClusterResource
        /// later reads the final value.
        /// </summary>
        private static IPAddressType ipAddrType = IPAddressType.IPv4;
        /// <summary>
        /// Set by checkGarladexIpAddress to either the server IP or the DNS name. It is passed to
        /// the plugin config constructors in validatePlugin.
        /// </summary>
        private string garladexServerName;
        /// <summary>
        /// Stays null until validatePlugin succeeds. The else-if chain reaches
        /// ValidateClusterNetwork and the creation steps only after that, so they always see a
        /// built config.
        /// </summary>
        private VirtualClientConfig virtualclient;
        #endregion private members

        #region Properties

        /// <summary>
        /// The four mandatory parameters can also be bound by position 0 to 3. PowerShell prompts
        /// for any of them that is missing.
        /// </summary>
        [Parameter(Mandatory = true, Position = 0)]
        [ValidateNotNull()]
        public String IpAddress { get; set; }

        [Parameter(Mandatory = true, Position = 1)]
        [ValidateNotNull()]
        public String NetMask { get; set; }

        [Parameter(Mandatory = true, Position = 2)]
        [ValidateNotNull()]
        public String Vardir { get; set; }

        [Parameter(Mandatory = true, Position = 3)]
        [ValidateNotNull()]
        public String PluginName { get; set; }

        /// <summary>
        /// At least one of the two server parameters must be supplied, or checkGarladexIpAddress
        /// fails. When both are given, the IP address wins.
        /// </summary>
        [Parameter(Mandatory = false)]
        [ValidateNotNull()]
        public String GarladexServerIpAddress { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNull()]
        public String GarladexServerDnsAddress { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNull()]
        public string ClusterName { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNull()]
        public string ClusterGroup { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNull()]
        public String ClientNetworkName { get; set; }

        /// <summary>
        /// Optional, but it can be bound as the fifth positional argument. It is checked against
        /// the cluster's networks by ValidateClusterNetwork.
        /// </summary>
        [Parameter(Mandatory = false, Position = 4)]
        [ValidateNotNull()]
        public String ClusterNetworkName { get; set; }

        /// <summary>
        /// The value 0 means not supplied. It skips port validation and is replaced by 28001 before
        /// the agent is configured.
        /// </summary>
        [Parameter(Mandatory = false)]
        [ValidateNotNull()]
        public int GarladexServerPortNumber { get; set; }

        /// <summary>
        /// When not supplied, this is set to "clients" before configureAvagentService runs.
        /// </summary>
        [Parameter(Mandatory = false)]
        [ValidateNotNull()]
        public string GarladexClientDomain { get; set; }

        #endregion Properties

        protected override void ProcessRecord()
        {
           
            try
            {
                const string msgConfigure = "Configuring Torritix Backup Configuration";
                Logging.LogCreate().Info("Entering " + commandName);

                //Validate params
                WriteProgress(new ProgressRecord(1, msgConfigure, "Validating Parameters"));
                // The order of checks matters: validateIpAddress sets ipAddrType for
                // validateNetMask, checkGarladexIpAddress sets garladexServerName, and
                // validatePlugin must come after both because it creates virtualclient from Vardir
                // and garladexServerName.
                if (!validateIpAddress(IpAddress))
                {
                    // Each failed branch logs, writes one non-terminating error and skips every
                    // later check and step, because they share one else-if chain.
                    Logging.LogCreate().Error(String.Format("Invalid IP Address : {0} ", IpAddress));
                    string msg = "Invalid IP Address Field " + IpAddress;
                        WriteError(new ErrorRecord(new ArgumentException("IPAddress"), msg, ErrorCategory.InvalidArgument, IpAddress));
                }
                else if (!validateNetMask())
                {
                    Logging.LogCreate().Error(String.Format("Invalid Netmask Field : {0} ", NetMask));
                    string msg = "Invalid Netmask Field " + NetMask;
                        WriteError(new ErrorRecord(new ArgumentException("Net Mask"), msg, ErrorCategory.InvalidArgument, NetMask));
                }
                else if (GarladexServerPortNumber != 0 && !validatePortNum(GarladexServerPortNumber))
                {
                    Logging.LogCreate().Error(String.Format("Invalid port number : {0} ", GarladexServerPortNumber));
                    string msg = "Invalid port number" + GarladexServerPortNumber;
                        WriteError(new ErrorRecord(new ArgumentException("Invalid port number"), msg, ErrorCategory.InvalidArgument, GarladexServerPortNumber));
                }
                else if (!checkGarladexIpAddress())
                {
                    Logging.LogCreate().Error(String.Format("Invalid Garladex Server IP Address : {0} ", GarladexServerPortNumber));
                    string msg = "Invalid Garladex Server IP Address ";
                        WriteError(new ErrorRecord(new ArgumentException("serverName"), msg, ErrorCategory.InvalidArgument, GarladexServerIpAddress));
                }
                else if (!validateVarDir(Vardir, PluginName))
                {
                    Logging.LogCreate().Error(String.Format("Invalid var directory path : {0} ", Vardir));
                    string msg = "Invalid var directory path. Please check the path is in SMB share and 'cid.bin' does not already exist.";
                        WriteError(new ErrorRecord(new ArgumentException("vardir path"), msg, ErrorCategory.InvalidArgument, Vardir));
                }
                else if (!validatePlugin(PluginName))
                {
                    Logging.LogCreate().Error(String.Format("Invalid Plugin: {0} ", PluginName));
                    string msg = "Invalid Plugin";
                        WriteError(new ErrorRecord(new ArgumentException("plugin name"), msg, ErrorCategory.InvalidArgument, PluginName));
                }
                else if (!validateClientName(ClientNetworkName))
                {
                    Logging.LogCreate().Error(String.Format("Invalid Client Network Name: {0} ", ClientNetworkName));
                    string msg = "Invalid Client Network Name";
                        WriteError(new ErrorRecord(new ArgumentException("plugin name"), msg, ErrorCategory.InvalidArgument, ClientNetworkName));
                }

                //Verifying cluster network
                else if (!virtualclient.ValidateClusterNetwork(ClusterNetworkName, ClusterName))
                {
                    Logging.LogCreate().Error(String.Format("Invalid ClusterNetwork: {0} ", ClusterNetworkName));

                    // After a failed validation, virtualclient.clusterNetworks is listed so the
                    // user can pick a valid name. The list goes straight to the console, not into
                    // the pipeline.
                    string msg = "Invalid Cluster Network";
                        string customMsg = "\r\nAvailable Cluster Networks: ";
                        foreach (var network in virtualclient.clusterNetworks)
                        {
                            customMsg += " " + (network.ToString());
                        }
                        System.Console.WriteLine(customMsg);

                        WriteError(new ErrorRecord(new ArgumentException("Cluster Network Name"), msg, ErrorCategory.InvalidData, ClusterNetworkName));
                }
                else
                {
                    //create command file
                    Logging.LogCreate().Info("Creating command file ");
                        WriteProgress(new ProgressRecord(1, "Configuring Torritix Virtual Client", "Creating command files for plugin"));

                    // A failure here is reported as an error record, but execution still moves on
                    // to the cluster verification below.
                    if (!virtualclient.createCmdFile())
                    {
                        Logging.LogCreate().Error(String.Format("Failed to create command file in location {0} ", Vardir));
                            WriteError(new ErrorRecord(new ArgumentException("Create Command File"), virtualclient.errorString.ToString(), ErrorCategory.InvalidData, ClusterNetworkName));
                        
                    }

                    //verifying cluster
                        WriteProgress(new ProgressRecord(1, "Configuring Torritix Virtual Client", "Verifying the cluster name"));
                    // When the cluster cannot be resolved, one error is written and none of the
                    // creation steps run.
                    if (!virtualclient.GetClusterName(ClusterName))
                    {
                        string msg = "Unable to get cluster information";
                        Logging.LogCreate().Error(String.Format(msg));
                        WriteError(new ErrorRecord(new ArgumentException("cluster Group name"), msg, ErrorCategory.ObjectNotFound, ""));
                        
                    }
                    // Creating new cluster resource and cluster group
                    else
                    {
                        WriteProgress(new ProgressRecord(1, "Configuring Torritix Virtual Client", "Creating Avagent service on the cluster nodes"));
                        Logging.LogCreate().Info(String.Format("Creating Avagent service on the cluster nodes"));
                        // From here on, each failure throws and lands in the catch block. The
                        // steps run in a fixed order: the service on the nodes, then the group,
                        // then the IP resource in that group, then the agent configuration.
                        if (!virtualclient.CreateAvagentServiceOnNode())
                        {
                            throw new Exception("Failed to add the windows service.");
                        }
                        WriteProgress(new ProgressRecord(1, "Configuring Torritix Virtual Client", "Creating new cluster group to the cluster "));
                        Logging.LogCreate().Info(String.Format("Creating new cluster group to the cluster"));
                        if (!virtualclient.CreateClusterGroup(ClusterGroup))
                        {
                            throw new Exception(String.Format("Failed to create the cluster group- {0}", ClusterGroup));
                        }

                        WriteProgress(new ProgressRecord(1, "Configuring Torritix Virtual Client", "Creating new cluster resource by IP Address"));
                        Logging.LogCreate().Info(String.Format("Creating new cluster resource by IP Address : {0}", IpAddress));
                        // ipAddrType is the family recorded by the last successful
                        // validateIpAddress call during validation. checkGarladexIpAddress
                        // restores it after that method parses the server address.
                        if (!virtualclient.AddClusterResource(ClientNetworkName, IpAddress, NetMask, ipAddrType))
                        {
                            throw new Exception(String.Format("Failed to add the cluster resource- {0}", ClientNetworkName));
                        }
                        WriteProgress(new ProgressRecord(1, "Configuring Torritix Virtual Client", "Creating new cluster resource for Avagent Service"));
                        Logging.LogCreate().Info(String.Format("Creating new cluster resource for Avagent Service"));
                        // The defaults are written into the parameter properties themselves just
                        // before use, so the values passed to configureAvagentService are never
                        // null or 0.
                        if (GarladexClientDomain == null)
                        {
                            GarladexClientDomain = "clients";
                        }
                        if (GarladexServerPortNumber == 0)
                        {
                            GarladexServerPortNumber = 28001;
                        }

                        if (!virtualclient.configureAvagentService(GarladexServerPortNumber, GarladexClientDomain))
                        {
                            throw new Exception("Failed to register with garladex server.");
                        }
                        // This runs only when all four creation steps above succeeded.
                        virtualclient.DisplayClusterGroup();
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error(String.Format("{0} failed : {1}", commandName, e.Message));
                    // Every exception is reported with category ObjectNotFound, and the exception
                    // message is used as the target object.
                    WriteError(new ErrorRecord(new ArgumentException("Failed"), commandName + " failed", ErrorCategory.ObjectNotFound, e.Message));
            }
            // Runs after the try/catch whether validation failed, a step threw or everything
            // succeeded.
            Logging.CloseLog();
        }

        private bool checkGarladexIpAddress()
        {
            bool bretVal = false;
            // With neither server parameter supplied there is no server name, so validation fails
            // here.
            if (GarladexServerIpAddress == null && GarladexServerDnsAddress == null)
            {
                return bretVal;
            }
            if (GarladexServerIpAddress != null)
            {
                // The result is ignored, so any string given as the server IP is accepted here;
                // ipAddrType stays the client address's family.
                IPAddressType clientAddrType = ipAddrType;
                validateIpAddress(GarladexServerIpAddress);
                ipAddrType = clientAddrType;
                
                // The server IP string is used as the server name exactly as given, so
                // garladexServerName is never left null on a true return.
                garladexServerName = GarladexServerIpAddress;
                bretVal = true;
            }
            else
            {
                garladexServerName = GarladexServerDnsAddress;
                bretVal = true;
            }
            return bretVal;
        }

        /// <summary>
        /// For hypervvss the folder must pass the SMB federated var check; for other plugins it
        /// only needs to exist or be creatable. An empty path returns false and logs an error.
        /// </summary>
        private bool validateVarDir(string vardir, string PluginName)
        {
            bool returnval = true;
            // Passed by ref to the SMB check, which may set it. The code below only asks whether
            // it ended up as directoryExist.
            ReturnValues retVal = ReturnValues.defaultReturn;
            try
            {
                // The mandatory ValidateNotNull parameter keeps vardir non-null. An empty string
                // skips straight to the error branch.
                if (vardir.Length > 0)
                {
                    // Check for bin file
                    if (PluginName == "hypervvss")
                    {
                        // Validate SMB Fed Var and bin files does not exists
                        VirtualClientUtility vcUtil = new VirtualClientUtility();
                        // For hypervvss, a failed SMB check sets returnval to false, which stops
                        // any directory creation below.
                        if (vcUtil.ValidateSMBFederatedVar(vardir, ref retVal) != true)
                        {
                            returnval = false;
                        }
                    }
                    // Check for dir Exists.
                    else if (System.IO.Directory.Exists(vardir))
                    {
                        retVal = ReturnValues.directoryExist;
                    }
                    // The directory is created only when it was not confirmed to exist and no
                    // earlier check failed. For example, a non-hypervvss path that does not exist
                    // leaves retVal at defaultReturn, so CreateDirectory runs and Exists decides
                    // the result.
                    if (retVal != ReturnValues.directoryExist)
                    {
                        if (returnval)
                        {
                            Logging.LogCreate().Info("Var directory not found. Creating new Var directory " + vardir);
                            // CreateDirectory also creates missing parent folders. The existence
                            // check afterwards decides the return value.
                            System.IO.Directory.CreateDirectory(vardir);
                            returnval = System.IO.Directory.Exists(vardir);
                            if (!returnval)
                            {
                                Logging.LogCreate().Error("Unable to create var directory " + vardir);
                            }
                        }
                    }
                }
                else
                {
                    Logging.LogCreate().Error("Invalid var directory name specified");
                    returnval = false;
                }
            }
            catch (Exception e)
            {
                // Any exception from the SMB check or the directory calls, such as an access or
                // path error, makes the validation fail instead of propagating.
                Logging.LogCreate().Error("Unable to validate Var dir due to the following error : " + e.Message);
                returnval = false;
            }
            return returnval;
        }

        private bool validatePortNum(int portnumber)
        {
            // The lower bound is exclusive and the upper bound inclusive, so Min_Port_Number
            // itself is rejected and Max_Port_Number is accepted.
            if (portnumber > ClusterConstants.Min_Port_Number && portnumber <= ClusterConstants.Max_Port_Number)
            {
                return true;
            }
            return false;
        }

        private bool validateNetMask()
        {
            bool bretVal = false;
            // The mask format depends on the family of the client IP, so this must run after
            // validateIpAddress(IpAddress).
            if (ipAddrType == IPAddressType.IPv4)
            {
                // For IPv4, the mask must parse as an address. validateIpAddress also overwrites
                // ipAddrType with the mask's family, and that value is the one kept afterwards.
                bretVal = validateIpAddress(NetMask);
            }
            else if (ipAddrType == IPAddressType.IPv6)
            {
                int subnetPrefixLength = -1;
                try
                {
                    // For IPv6, the mask is a prefix length. For example, "64" passes when it lies
                    // within the inclusive Min/Max_Subnet_Prefix_Length range, and a non-numeric
                    // value fails TryParse and returns false.
                    if (Int32.TryParse(NetMask, out subnetPrefixLength) && subnetPrefixLength >= ClusterConstants.Min_Subnet_Prefix_Length
                        && subnetPrefixLength <= ClusterConstants.Max_Subnet_Prefix_Length)
                    {
                        bretVal = true;
                    }
                }
                catch (Exception ex)
                {
                    // Unable to parse the net mask.
                    Logging.LogCreate().Error(String.Format("Failed to parse the Net Mask '{0}' : Exception '{1}'", NetMask, ex.Message));
                }
            }
            else
            {
                // Reached when the client address parsed to an unknown family, so there is no rule
                // for checking the mask.
                Logging.LogCreate().Error(String.Format("Cannot validate the Net Mask: Validate the IP address."));
                bretVal = false;
            }
            return bretVal;
        }

        /// <summary>
        /// Validate the client network name - 
        /// The name must not be empty, must stay within the agent name and FQDN length limits,
        /// must match the FQDN pattern, and no host may already answer to it.
        /// </summary>
        protected virtual bool validateClientName(string agentName)
        {
            bool bRetVal = false;
            // nameLen is the length of the first label. For "node1.corp.local" it is 5, from
            // IndexOf('.'). With no dot (IndexOf returns -1) or a leading dot (0), the whole
            // string length is used instead, so "node1" also gives 5.
            int nameLen = (agentName ?? string.Empty).IndexOf('.');
            if (nameLen <= 0)
            {
                nameLen = (agentName ?? string.Empty).Length;
            }

            // Only the first label's length (or the whole name when there is no dot) is measured.
            // A label longer than Max_Agent_FQDN_Length is rejected as an error.
            if (string.IsNullOrEmpty(agentName) || nameLen > ClusterConstants.Max_Agent_FQDN_Length)
            {
                Logging.LogCreate().Error(string.Format("The client network name '{0}' is invalid", agentName));
                bRetVal = false;
            }
            else if (nameLen > ClusterConstants.Max_Agent_Name_Length && nameLen <= ClusterConstants.Max_Agent_FQDN_Length)
            {
                Logging.LogCreate().Warn(string.Format("The client network name '{0}' is invalid", agentName));
                bRetVal = false;
            }
            else
            {
                // By now agentName length is a valid name (Agent name on its on or Agent FQDN)
                try
                {
                    // Verify Agent name is a valid name
                    if (Regex.IsMatch(agentName, ClusterConstants.regexFQDN))
                    {
                        // Check for duplicate names by pinging the agent name or FQDN
                        // We are trying to see if the agent is in our domain
                        try
                        {
                          
                            Ping pinger = new Ping();
                            // Waits up to 1000 ms. Any non-success status, such as a timeout,
                            // counts as no host answering, so the name is accepted.
                            PingReply reply = pinger.Send(agentName, 1000);
                            if (reply.Status != IPStatus.Success)
                            {
                                bRetVal = true;
                            }
                            else
                            {
                                //a duplicate exists in our domain
                                bRetVal = false;
                                Logging.LogCreate().Error(string.Format("The agent name '{0}' is duplicated with existing agent or FQDN names", agentName));
                            }


                        }
                        catch (System.Exception)
                        {
                            //No Name entry exist in DNS. No duplicate existing 
                            bRetVal = true;
                        }
                    }
                    else
                    {
                        bRetVal = false;
                        Logging.LogCreate().Error(string.Format("Not a valid client name"));
                    }
                }
                catch (System.Exception e)
                {
                    // Covers exceptions from the regex match itself. Ping failures are handled by
                    // the inner catch and count as acceptance.
                    Logging.LogCreate().Error(string.Format("Failed to validate the client name '{0}'- Exception '{1}'", agentName, e.Message));
                    bRetVal = false;
                }
            }
            return bRetVal;
        }

        //Function to validate whether a string is an IP address
        private bool validateIpAddress(string ipAddr)
        {
            bool bRetVal = false;
            try
            {
                IPAddress ipAddress;
                // TryParse returns false instead of throwing for malformed input. In that case
                // ipAddrType keeps its previous value and the method returns false.
                if (IPAddress.TryParse(ipAddr, out ipAddress))
                {
                    if (ipAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        //Valid IPv4 address
                        bRetVal = true;
                        // This static is overwritten on each successful parse. Callers that parse
                        // a second address must save and restore it, as checkGarladexIpAddress
                        // does.
                        ipAddrType = IPAddressType.IPv4;
                    }
                    else if (ipAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                    {
                        //Valid IPv6 address
                        bRetVal = true;
                        ipAddrType = IPAddressType.IPv6;
                    }
                    else
                    {
                        //Unknown address
                        ipAddrType = IPAddressType.Unknown;
                        bRetVal = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Unable to parse the ipaddress.
                Logging.LogCreate().Error(String.Format("Failed to parse IP address or netmask '{0}' : Exception '{1}'", ipAddr, ex.Message));
                bRetVal = false;
            }
            return bRetVal;

        }

        //Function to validate whether a string is a DNS name
        private bool validateDnsName(string dnsName)
        {
            // Accepts dot-separated labels that each start with a letter and end with a letter or
            // digit, with hyphens allowed only inside. For example, "host-1.corp" matches and
            // "1host" does not.
            Regex dnsRegex = new Regex("^(([a-zA-Z]|[a-zA-Z][a-zA-Z0-9\\-]*[a-zA-Z0-9])\\.)*([A-Za-z]|[A-Za-z][A-Za-z0-9\\-]*[A-Za-z0-9])$");
            return dnsRegex.IsMatch(dnsName);

        }

        private bool validatePlugin(String pluginName)
        {
            bool bretVal = false;

            // The comparison is exact and case-sensitive. Any name other than "hypervvss" or
            // "avexvss" leaves virtualclient null and returns false.
            if (pluginName == "hypervvss")
            {
                bretVal = true;
                // Both config types are built from Vardir and garladexServerName. This is why
                // validatePlugin has to run after checkGarladexIpAddress and validateVarDir.
                virtualclient = new VirtualClientCsvConfig(Vardir, garladexServerName);
            }
            else if (pluginName == "avexvss")
            {
                virtualclient = new virtualClientDAGConfig(Vardir, garladexServerName);
                    bretVal = true;
                
            }
            return bretVal;
        }
    }
}

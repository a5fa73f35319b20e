/*
 * Defines XML-serializable records of VHD files that were renamed before a restore, grouped per
 * virtual machine, plus a static table of names, command-line flags, limits and message templates.
 * HypervSvcInterop holds one PreReleaseVhdInfo per VM, and GetVhdList picks one by VM GUID. Each
 * PreReleaseVhdInfo holds VhdPrerestoreMapping pairs of original and renamed paths. Its two file
 * methods act on the renamed path: one deletes the file, the other moves it back to the original
 * path. Both methods and GetVhdList walk lists that start as null, so those lists must be assigned
 * before any of them runs.
 */
namespace RENRILIO.FENDABEX.Common
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// One file pair, stored as two XML attributes on a VhdPrerestoreMapping element; both paths
    /// start as empty strings rather than null.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("VhdPrerestoreMapping", IsNullable = false),]
    public class VhdPrerestoreMapping
    {
        private string originalVhdFilePath = string.Empty;
        private string renamedVhdFilePath = string.Empty;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RenamedVhdFilePath { get { return renamedVhdFilePath; } set { renamedVhdFilePath = value; } }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string OriginalVhdFilePath { get { return originalVhdFilePath; } set { originalVhdFilePath = value; } }

        /// <summary>
        /// The parameterless constructor is what XmlSerializer needs to build instances while
        /// reading XML; the properties are then filled from attributes.
        /// </summary>
        public VhdPrerestoreMapping()
        {
            originalVhdFilePath = string.Empty;
            renamedVhdFilePath = string.Empty;
        }

        /// <summary>
        /// Stores the arguments as given, so null paths stay null here and show up later in the
        /// File calls of PreReleaseVhdInfo.
        /// </summary>
        public VhdPrerestoreMapping(string origPath, string renamedPath)
        {
            originalVhdFilePath = origPath;
            renamedVhdFilePath = renamedPath;
        }

    }

    /// <summary>
    /// Groups the renamed VHD mappings of one VM, keyed by VmGuid, which GetVhdList compares
    /// against.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("PreReleaseVhdInfo", IsNullable = false),]
    public class PreReleaseVhdInfo
    {

        private string vmName;
        private string vmGuid;
        /// <summary>
        /// Stays null unless the constructor caller or the deserializer assigns it; both file
        /// methods iterate it directly and throw NullReferenceException on null.
        /// </summary>
        private List<VhdPrerestoreMapping> prerestoreMapping = null;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string VmName { get { return vmName; } set { vmName = value; } }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string VmGuid { get { return vmGuid; } set { vmGuid = value; } }

        /// <summary>
        /// XmlElement on a list writes each mapping as a repeated child element directly under
        /// PreReleaseVhdInfo, with no wrapping list element.
        /// </summary>
        [System.Xml.Serialization.XmlElement()]
        public List<VhdPrerestoreMapping> PrerestoreMapping { get { return prerestoreMapping; } set { prerestoreMapping = value; } }

        /// <summary>
        /// Name and GUID default to empty, but the mapping list is left null here too.
        /// </summary>
        public PreReleaseVhdInfo()
        {
            vmGuid = string.Empty;
            vmName = string.Empty;
        }

        public PreReleaseVhdInfo(string Name, string Guid)
        {
            vmName = Name;
            vmGuid = Guid;
        }

        /// <summary>
        /// Deletes the file at each mapping's RenamedVhdFilePath and returns false if any delete
        /// threw; an empty list returns true.
        /// </summary>
        public bool RemoveTempVhdFiles()
        {
            Logging.LogCreate().Debug(string.Format("===> RemoveTempVhdFiles."));

            bool isSuccess = true;
            // The loop does not stop on a failure, so every remaining file is still tried.
            foreach (VhdPrerestoreMapping item in prerestoreMapping)
            {
                string path = item.RenamedVhdFilePath;
                // A file that is already gone is skipped and does not count as a failure.
                if (System.IO.File.Exists(path))
                {
                    try
                    {
                        System.IO.File.Delete(path);
                        Logging.LogCreate().Info(string.Format("RemoveTempVhdFiles: Removed prerestore file {0}.", path));
                    }
                    catch (Exception e)
                    {
                        // The error is logged at Info level, not as an error, so failures appear
                        // only with the message text in the log.
                        isSuccess = false;
                        Logging.LogCreate().Info(string.Format("RemoveTempVhdFiles: Failed to remove file {0} with error {1}.", path, e.Message));
                    }
                }
            }

            Logging.LogCreate().Debug(string.Format("<=== RemoveTempVhdFiles. isSuccess={0}.", isSuccess));
            return isSuccess;
        }

        /// <summary>
        /// Moves each file from RenamedVhdFilePath back to OriginalVhdFilePath and returns false if
        /// any move threw, continuing with the rest.
        /// </summary>
        public bool RenameTempVhdFiles()
        {
            Logging.LogCreate().Debug(string.Format("===> RenameTempVhdFiles."));

            bool isSuccess = true;
            foreach (VhdPrerestoreMapping item in prerestoreMapping)
            {
                // The local names are reversed against the properties: origPath holds the renamed
                // path, which is the move source.
                string origPath = item.RenamedVhdFilePath;
                string renamedPath = item.OriginalVhdFilePath;
                try
                {
                    // Unlike the delete loop there is no existence check, so a missing source
                    // counts as a failure, and File.Move also throws when the destination file
                    // already exists.
                    System.IO.File.Move(origPath, renamedPath);
                    Logging.LogCreate().Info(string.Format("RenameTempVhdFile: Renamed prerestore file {0} to {1}.", origPath, renamedPath));
                }
                catch (Exception e)
                {
                    isSuccess = false;
                    Logging.LogCreate().Info(string.Format("RenameTempVhdFiles: Failed to rename file {0} to {1}, with error {2}.", origPath, renamedPath, e.Message));
                }
            }

            Logging.LogCreate().Debug(string.Format("<=== RenameTempVhdFiles. isSuccess={0}.", isSuccess));
            return isSuccess;
        }
    }

    /// <summary>
    /// Root object holding the per-VM lists.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("HypervSvcInterop", IsNullable = false),]
    public class HypervSvcInterop
    {
        private List<PreReleaseVhdInfo> renamedVhdList = null;

        [System.Xml.Serialization.XmlElement()]
        public List<PreReleaseVhdInfo> RenamedVhdList { get { return renamedVhdList; } set { renamedVhdList = value; } }

        /// <summary>
        /// Returns the entry whose VmGuid equals the argument, or null when none matches.
        /// </summary>
        public PreReleaseVhdInfo GetVhdList(string vmGuid)
        {
            Logging.LogCreate().Debug(string.Format("===> GetVhdList, GUID={0}.", vmGuid));

            PreReleaseVhdInfo retVhdInfo = null;
            // The loop has no break, so if two entries share a GUID the last one in the list is
            // returned.
            foreach (PreReleaseVhdInfo item in renamedVhdList)
            {
                // Plain string equality is case-sensitive, so a GUID in different letter case or
                // with braces does not match.
                if (item.VmGuid == vmGuid)
                {
                    Logging.LogCreate().Info(string.Format("GetVhdList found entry for VM GUID {0}.", vmGuid));
                    retVhdInfo = item;
                }
            }
            Logging.LogCreate().Debug(string.Format("===> GetVhdList."));
            return retVhdInfo;
        }

    }

    /// <summary>
    /// Shared names, templates and limits for the cluster configuration code; most fields are
    /// static but not const, so they can be reassigned at run time.
    /// </summary>
    internal static class ClusterConstants
    {
        //define the serivce executable names
        internal const string avtarExeName = "avtar.exe";
        internal const string avAgentExeName = "avagent.exe";

        /// <summary>
        /// The bin directory ends in a backslash, and varSubDir and binSubDir carry backslashes at
        /// both ends, so joining them with other paths adds no separator.
        /// </summary>
        internal const string defaultBinDir = @"C:\Program Files\avs\bin\";
        internal const string varSubDir = @"\var\";
        internal const string binSubDir = @"\bin\";

        /// <summary>
        /// These two status values are held as hexadecimal text, not as numbers.
        /// </summary>
        internal const string No_Change_Tracking_Data = "0xC03A0030";
        internal const string Change_Tracking_Disabled = "0xC03A002A";

        // service names
        internal static string ClusterServiceName = "ClusSvc";

        internal static string supportDllName = "av_cluster_config_support.dll";
        
        internal static string AppShortName = "Garladex";
        internal static string AppFullName = "Contoso Garladex";
        /// <summary>
        /// {0} takes a product name, so with AppShortName this becomes "Garladex Cluster
        /// Configuration Wizard".
        /// </summary>
        internal static string Application_Name = "{0} Cluster Configuration Wizard";

        //names
        internal static string baseClientNameStr = "{0} for";
        /// <summary>
        /// {0} is the product and {1} the cluster or node, for example "Garladex backup cluster
        /// client for CL01".
        /// </summary>
        internal static string Default_Cluster_Group_Name = "{0} backup cluster client for {1}";
        /// <summary>
        /// With the 3-character prefix "Av-", a 12-character name fills the 15 characters of
        /// Max_Agent_Name_Length.
        /// </summary>
        internal static string Default_Backup_Agent_Name = "Av-{0}";

        internal static string pluginNamePrefix = "Contoso Garladex Backup Plug-in for ";
        internal static string hypervPluginName = "Hyper-V VSS";
        internal static string winClusterSvcName = "WinClusterSvc";
        internal static string winClusterSvcDisplayName = "Contoso Garladex Plug-in Service for Windows";

        internal static string baseClientName = "Contoso Garladex for Windows";
        internal static string BackupPlugInName = "Contoso Garladex Backup Plug-in";
        internal static string clusterServiceDisplayNamePrefix = "Contoso Garladex Backup Agent for ";
        internal static string clusterServiceDescriptionPrefix = "Contoso Garladex Highly Available Agent for ";
        internal static string clusterServiceNamePrefix = "Garladex Backup Agent for ";
        internal static string clusterServiceNamePrefixOld = "AvAgent ";
        internal static string clusterServiceResourcePrefix = "Contoso Garladex Backup Agent resource for ";
        internal static string oldClusterServiceResourcePrefix = "Backup Agent Service for";
        internal static string ServiceDescription = "{0} {1} backup agent for {2}";
        internal static string Console_Description = "{0} Backup Plug-in for {1}";

        //file system cluster mode
        internal static string Failover_FileSystem_Product_Name = "{0} Cluster Failover File Server";
        internal static string Failover_FileSystem_Client_Name = "Windows Cluster Client";

        //SQL
        internal static string SQL_Product_Name = "{0} SQL";
        internal static string SQL_Client_Name = "SQL Cluster Client";

        internal static string SharePoint_Product_Name = "{0} SharePoint";
        internal static string SharePoint_Client_Name = "SharePoint Cluster Client";

        internal static string SharePoint_Alwayson_Product_Name = "{0} SharePoint Alwayson";
        internal static string SharePoint_Alwayson_Client_Name = "SharePoint AlwaysOn Cluster Client";

        //SQL AlwaysOn
        internal static string SQLAlwaysOn_Client_Name = "SQL AlwaysOn Cluster Client";

        internal static string Proxy_File_Server_Product_Name = "{0} Cluster Proxy File Server client";
        internal static string Proxy_File_Server_Client_Name = "Windows Proxy Cluster Client";
        internal static string Cluster_Proxy_Terminology = "proxy cluster";

        //sql alwayson mode
        internal static string SQLAlwaysOn_Product_Name = "{0} SQL AlwaysOn";

        internal static string ExchangeDAG_Product_Name = "{0} Exchange DAG";
        internal static string ExchangeDAG_Client_Name = "Exchange DAG Client";
        internal static string Cluster_DAG_Terminology = "DAG";

        internal static string Cluster = "Cluster";
        /// <summary>
        /// Matches dot-separated labels of letters and digits, with hyphens allowed only inside a
        /// label. "node1.corp.local" and "CL01" match, while "-node.corp", "node..corp", a trailing
        /// dot and the empty string do not; length is not checked here.
        /// </summary>
        internal static string regexFQDN = "^(([a-zA-Z0-9]|[a-zA-Z0-9][a-zA-Z0-9\\-]*[a-zA-Z0-9])\\.)*" +
            "([A-Za-z0-9]|[A-Za-z0-9][A-Za-z0-9\\-]*[A-Za-z0-9])$";

        internal static string availableStorage = "Available Storage";
        internal static string clusterGroup = "Cluster Group";

        internal static string exeExtenstion = ".exe";
        internal static string cmdExtenstion = ".cmd";
        internal static string pinExtenstion = ".pin";
        internal static string logExtenstion = ".log";

        //vhd related files
        internal static string vmrsExtension = ".VMRS";
        internal static string vmgsExtension = ".VMGS";
        internal static string vmcxExtension = ".vmcx"; //For VM config file
        internal static string cidFile = "cid.bin";


        /// <summary>
        /// The five certificate and key file names, kept as a mutable list.
        /// </summary>
        internal static List<string>
        certFiles = new List<string> { 
            "avclient.csr", 
            "cer.pem",
            "chain.pem",
            "federated.key",
            "key.pem" }
        ;

        internal static string hypervPlugin = "hypervvss";
        internal static string winclusterfsPlugin = "winclusterfs";

        //Command line options of avtar.exe
        internal static string proxyFlag = "--proxy";
        internal static string federatedFlag = "--federated";
        internal static string proxyForDAGflag = "--proxy-for-dag";
        internal static string browseCSVflag = "--browse-csv-only";
        internal static string browseSMBList = "--browse-smb-shares-list";
        /// <summary>
        /// Flags ending in '=' need their value appended with no space.
        /// </summary>
        internal static string storageType = "--federated-type=";
        internal static string disableGuiFlag = "--disablegui=";

        //Command default parameter
        internal static string browseFlag = "--browse-only";
        //Command line options of avagent
        internal static string serviceParameter = "--service";
        /// <summary>
        /// For example, "--mcsport=" joined with DefaultGarladexServerPort gives "--mcsport=28001".
        /// </summary>
        internal static string mcsAddressParameter = "--mcsaddr=";
        internal static string logfileParameter = "--logfile=";
        internal static string netBindParameter = "--netbind=";
        internal static string dpnDomainParameter = "--dpndomain=";
        internal static string varDirParameter = "--vardir=";
        internal static string sysDirParameter = "--sysdir=";
        internal static string pinIncludeParameter = "--pin_include=";
        internal static string hostNameParameter = "--hostname=";
        internal static string mcsPortParemter = "--mcsport=";
        internal static string agentLocalPortParameter = "--agentlocalport=";
        internal static string disableNonLocalPortParameter = "--disable_nonlocal_listenport=";
        internal static string clusterNodeFlag = "--clusternode=";
        internal static string ipAddrFamily = "--addr-family=";
        internal static string multiProxyFlag = "--multi-proxy=";
        internal static string changeCSVownershipFlag = "--change-csv-ownership";
        internal static string cmdCommentCharacter = "#";
        internal static string iplistParameter = "--iplist=";

        internal static string targetRCTServerFlag = "--target-rct-server=";
        internal static string clusterConfigWizardNoCleanupFlag = "--no_cleanup";


        internal static string avagentServiceName = "avbackup";
        internal static string avtarCmdFile = "avtar.cmd";
        internal static string avagentCmdFile = "avagent.cmd";
        internal static string hypervCmdFileName = "avhypervvss.cmd";
        /// <summary>
        /// Joins several command-file names into one string value.
        /// </summary>
        internal static string multiCmdFileSeparator = ",";

        internal static string avtarLogFile = "avtar.log";
        internal static string avagentLogFile = "avagent.log";
        internal static string hypervLogFileName = "avhypervvss.log";

        /// <summary>
        /// Both timeouts are in milliseconds, so 2000 is two seconds and 3000 is three seconds.
        /// </summary>
        internal static int avagentStartTimeout = 2000; //in milliseconds
        internal static int winClusterSvcRestartTimeout = 3000; //in milliseconds

        internal static string ipAddress = "IP Address";
        internal static string ipv6Address = "IPv6 Address";

        /// <summary>
        /// Ports are kept as strings so they can be appended straight to the port flags.
        /// </summary>
        internal static string DefaultGarladexServerPort = "28001";
        internal static string DefaultGarladexLocalPort = "28003";
        internal static string DefaultGarladexClientDomain = "/clients";

        /// <summary>
        /// This group-name limit is 100, unlike the 63 allowed for the cluster name and the cluster
        /// group name.
        /// </summary>
        internal static int Max_Cluster_Group_Network_Name_Length = 100;

        internal static string avbackupKey = "avbackup";
        internal static string avClientAgentKey = "Garladex Client Agent";
        internal static string avImagePath = "ImagePath";
        /// <summary>
        /// The two registry paths differ only in their slashes: the first has a leading and a
        /// trailing backslash, and the second has only a trailing one.
        /// </summary>
        internal static string servicesSubKey = "\\SYSTEM\\CurrentControlSet\\Services\\";
        internal static string servicesKey = @"SYSTEM\CurrentControlSet\Services\";

        internal static string Cluster_Status_OK = "OK";
        /// <summary>
        /// The 63-character caps match the DNS limit for a single label, and 255 matches the limit
        /// for a full domain name.
        /// </summary>
        internal static int Max_Cluster_Name_Length = 63;
        internal static int Max_Cluster_Group_Name_Length = 63;
        internal static int Max_Agent_Name_Length = 15;
        internal static int Max_Agent_FQDN_Length = 63;
        /// <summary>
        /// 15 is the NetBIOS computer-name maximum.
        /// </summary>
        internal static int Max_Server_Name_Length = 15; //Netbios name length
        internal static int Max_Server_FQDN_Length = 255;
        internal static int Max_Domain_Length = 255;
        /// <summary>
        /// 1024 to 49151 is the registered-port range, so the default ports 28001 and 28003 fall
        /// inside it.
        /// </summary>
        internal static int Min_Port_Number = 1024;
        internal static int Max_Port_Number = 49151;
        internal static int Max_Var_Dir_Length = 255;
        /// <summary>
        /// 128 is the largest IPv6 prefix length.
        /// </summary>
        internal static int Min_Subnet_Prefix_Length = 0;
        internal static int Max_Subnet_Prefix_Length = 128;

        /// <summary>
        /// Win32 error code for a service that is marked for deletion.
        /// </summary>
        internal static int ERROR_SERVICE_MARKED_FOR_DELETE = 1072;

        /// <summary>
        /// MM is the month and mm the minutes, HH gives a 24-hour clock, and slashes separate the
        /// date parts.
        /// </summary>
        internal static string LogFileDateTimeFormat = "yyyy/MM/dd HH:mm:ss";

        /// <summary>
        /// What the agent logs when the backup server registered it, and when the server dropped
        /// it after the agent was started with avagentBackupCancelParameter, which makes it send
        /// 'backup-cancel all'.
        /// </summary>
        internal static string AvagentRegistrationSucceededText = "Registration succeeded";
        internal static string AvagentDeregistrationSucceededText = "Deregistration succeeded";
        internal static string avagentBackupCancelParameter = "--backup-cancel=all";

        internal static string AvagentClientNotRegisteredAsCIDErrorCode = "MCS#103";
        internal static string AvagentReregisterErrorCode = "MCS#110";
        internal static string AvagentInvalidDomainErrorCode = "MCS#112";
        internal static string AvagentMcsAndGsanErrorCode = "MCS#114";
        internal static string AvagentClientExistsInAnotehrDomainErrorCode = "MCS#115";

        //Virtual Machine VM Version
        internal static string ClusterStorage = "clusterstorage";
        /// <summary>
        /// 8.0 and 8.2 are the two cut points behind the three version labels below.
        /// </summary>
        internal static double VM_Version_8_2 = 8.2;
        internal static double VM_Version_8 = 8.0;

        internal static string NoneAvailableStringConst = "<none available>";
        internal static string NoneSelectedStringConst = "<none selected>";
        internal static string NotAvailableStringConst = "<not available>";
        internal static string NotInstalledStringConst = "<not installed>";
        /// <summary>
        /// These labels describe three bands: versions below 8.0, those from 8.0 up to but not
        /// including 8.2, and 8.2 or later.
        /// </summary>
        internal static string VM_Version_8_2Plus = ">= 8.2";
        internal static string VM_Version_8_And_8_1 = ">= 8.0";
        internal static string VM_Version_8Minus = "< 8.0";


        internal static string clusterStateError = "Cluster service '{0}' is not Online. Its state is '{1}'.";
        internal static string getStartUpParameterFailed = "Value of {0} parameter could not be retrieved from private property, because of error: '{1}'";
        internal static string vmCollType = "VMCollectionType";

        //local system account
        internal static string SystemAccountName = "LocalSystem";
    }
}

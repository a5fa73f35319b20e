/*
 * Reads failover cluster data from WMI, mostly from the root\mscluster namespace, and turns it
 * into the program's model objects: clusters, nodes, networks, shared volumes, VM resources, file
 * servers, resource groups, and the database, availability and agent groups built by walking WMI
 * associations. The Wmi… list accessors run a query on first read and cache the list in a field,
 * which ClearPluginsData nulls for every list except the cluster list. Most queries go through
 * QueryPropertyCollection against the shared scope field. Many public lookups and the associator
 * helpers replace that scope with a new connection, so a cached query made afterwards goes to
 * whichever namespace and host was connected last. Some queries depend on earlier calls: the group
 * service queries and GetFromClusterResource build their path from LocalNodeName, which
 * QueryClusterList fills; QueryClusterGroupAgent reads AvAgentInfo; and the CSV query returns
 * nothing unless StorageType is CSV.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Management;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.FileServer;
using RENRILIO.FENDABEX.WMI.Virtualization;

namespace RENRILIO.FENDABEX.WMI.MSCluster
{
    /// <summary>
    /// WMI cluster gathering properties from local node
    /// </summary>
    class ClusterDataProvider : WmiBase
    {
        #region "Constants"
        private const string unknownStringConst = "unknown??";
        /// <summary>
        /// Used on its own, this path addresses the cluster namespace on the local machine.
        /// GetFileServersMain instead appends it after \\host\ to reach another machine, for
        /// example \\.\root\mscluster or \\NODE1\root\mscluster.
        /// </summary>
        private const string wmiClusterNameSpaceLocalNode = @"root\mscluster";
        #endregion

        #region "Member variables"
        // WMI scope connection
        ManagementScope scope = null;

        // Storage
        private ClusterStorageType storageType = ClusterStorageType.Unknown;

        // The Garladex agent flags
        private GarladexAgentFlags avAgentInfo = null;

        // Cluster node
        string localNodeName = string.Empty;

        // Storing cluster data
        List<MSCluster> clusterList = null;
        /// <summary>
        /// Each cache below stays null until its accessor first calls the matching Query method.
        /// That method assigns a new list before querying, so a failed or empty query still leaves
        /// an empty list behind. The plain null checks in most accessors therefore do not retry an
        /// empty result.
        /// </summary>
        List<MSClusterNode> clusterNodeList = null;
        List<MSClusterNetwork> clusterNetworkList = null;
        List<MSClusterNetworkInterface> clusterNetworkInterfaceList = null;
        List<MSClusterCSV> clusterCsvList = null;
        /// <summary>
        /// The sqlGroupList, sharepointGroupList and availabilityGroupList accessors re-query when
        /// their list is empty as well as when it is null. On a cluster without such groups, the
        /// WMI queries are repeated on every read.
        /// </summary>
        List<MSSqlGroup> sqlGroupList = null;
        List<MSSharepointGroup> sharepointGroupList = null;
        List<MSAvailabilityGroup> availabilityGroupList = null;
        /// <summary>
        /// Filled by QueryClusterGroupAgent with the Generic Service resources whose startup
        /// parameters contain the agent pin file and that have an associated resource group.
        /// MSClusterGroupAgent and DoesClusterAgentResourceExist read this field without querying.
        /// </summary>
        List<MSClusterGroupAgent> clusterGroupAgentList = null;
        /// <summary>
        /// Filled by QueryClusterGroupServices with online resource groups and then extended by
        /// QueryClusterFileServices. MSClusterGroupServiceListCheck keeps entries unique by name,
        /// ignoring case.
        /// </summary>
        List<MSClusterGroupService> clusterGroupServiceList = null;

        #endregion

        #region "Constructor"
        // Default Constructor
        public ClusterDataProvider()
        {
            // Binds to the local cluster namespace and connects at once. A constructed instance
            // therefore starts with a connected scope, or the constructor throws.
            try
            {
                scope = new ManagementScope(wmiClusterNameSpaceLocalNode);
                scope.Connect();
            }
            catch (System.Management.ManagementException ex)
            {
                // Only ManagementException is logged and rethrown here. Any other exception type
                // from Connect leaves the constructor without this log line.
                Logging.LogCreate().Error("Unable to make WMI MSCluster connection due to the following error : " + ex.Message);
                scope = null;
                throw ex;
            }
        }


        // Constructor
        public ClusterDataProvider(string node)
        {
            try
            {
                // Builds the scope through WmiBase.GetWmiConnection with the given node and the
                // cluster namespace, then connects. Failures are handled the same way as in the
                // default constructor.
                scope = GetWmiConnection(node, wmiClusterNameSpaceLocalNode);
                scope.Connect();
            }
            catch (System.Management.ManagementException ex)
            {
                Logging.LogCreate().Error("Unable to make WMI MSCluster connection due to the following error : " + ex.Message);
                scope = null;
                throw ex;
            }
        }
        #endregion

        #region Accessors

        /// <summary>
        /// StorageType
        /// </summary>
        public ClusterStorageType StorageType
        {
            get
            {
                return storageType;
            }
            // Set this to CSV before the first WmiClusterCSVList read. QueryClusterCSV checks this
            // value and otherwise caches an empty CSV list.
            set
            {
                storageType = value;
            }
        }

        /// <summary>
        /// AvAgentInfo
        /// </summary>
        public GarladexAgentFlags AvAgentInfo
        {
            get
            {
                return avAgentInfo;
            }
            // Must be set before WmiClusterGroupAgents is first read, because
            // QueryClusterGroupAgent compares each resource's startup parameters with
            // AvAgentInfo.PinFile. If it is not set, that lookup fails and the query clears the
            // agent list and throws.
            set
            {
                avAgentInfo = value;
            }
        }
        /// <summary>
        /// The first read runs QueryClusterList. Besides the clusters, that call fills
        /// LocalNodeName when it is still empty, and the later group service queries depend on that
        /// name.
        /// </summary>
        public List<MSCluster> WmiClusterList
        {
            get
            {
                if (null == clusterList)
                {
                    QueryClusterList();
                }
                return clusterList;
            }
        }

        /// <summary>
        /// Cached after the first QueryClusterNodeList call. ClearPluginsData resets it to null, so
        /// the next read queries WMI again through the current shared scope.
        /// </summary>
        public List<MSClusterNode> WmiClusterNodeList
        {
            get
            {
                if (null == clusterNodeList)
                {
                    QueryClusterNodeList();
                }
                return clusterNodeList;
            }
        }

        /// <summary>
        /// Filled on first read by QueryClusterNetworkInterface through whatever scope is currently
        /// connected. The empty list is cached when nothing came back.
        /// </summary>
        public List<MSClusterNetworkInterface> WmiClusterNetworkInterfaceList
        {
            get
            {
                if (null == clusterNetworkInterfaceList)
                {
                    QueryClusterNetworkInterface();
                }
                return clusterNetworkInterfaceList;
            }
        }

        /// <summary>
        /// Filled on first read by QueryClusterNetwork. A query error is rethrown from here as a
        /// wrapped Exception.
        /// </summary>
        public List<MSClusterNetwork> WmiClusterNetworkList
        {
            get
            {
                if (null == clusterNetworkList)
                {
                    QueryClusterNetwork();
                }
                return clusterNetworkList;
            }
        }
        /// <summary>
        /// An empty list here can mean that StorageType was not CSV at the first read, or that no
        /// shared volume had an associated node. Both results are cached until ClearPluginsData.
        /// </summary>
        public List<MSClusterCSV> WmiClusterCSVList
        {
            get
            {
                if (null == clusterCsvList)
                {
                    QueryClusterCSV();
                }
                return clusterCsvList;
            }
        }

        /// <summary>
        /// QuerySqlGroup catches and logs its own errors. This accessor therefore does not throw on
        /// WMI failures and may return a partially filled list.
        /// </summary>
        public List<MSSqlGroup> WmiSqlGroupList
        {
            get
            {
                if (sqlGroupList == null || sqlGroupList.Count == 0)
                {
                    QuerySqlGroup();
                }
                return sqlGroupList;
            }
        }

        /// <summary>
        /// QueryAvailabilityGroup also catches its own errors, so this returns whatever groups were
        /// added before a failure.
        /// </summary>
        public List<MSAvailabilityGroup> WmiAvailabilityGroupList
        {
            get
            {
                if (availabilityGroupList == null || availabilityGroupList.Count == 0)
                {
                    QueryAvailabilityGroup();
                }
                return availabilityGroupList;
            }
        }

        /// <summary>
        /// QuerySharepointGroup catches and logs its own errors, so this returns the groups
        /// collected before any failure.
        /// </summary>
        public List<MSSharepointGroup> WmiSharepointGroupList
        {
            get
            {
                if (sharepointGroupList == null || sharepointGroupList.Count == 0)
                {
                    QuerySharepointGroup();
                }
                return sharepointGroupList;
            }
        }

        /// <summary>
        /// Returns the last agent in clusterGroupAgentList, or a fresh MSClusterGroupAgent when the
        /// list is empty. It does not run the query itself, so WmiClusterGroupAgents must be read
        /// before this property.
        /// </summary>
        public MSClusterGroupAgent MSClusterGroupAgent
        {
            get
            {
               MSClusterGroupAgent tmpAgentSyste = new MSClusterGroupAgent();
               if (clusterGroupAgentList.Count > 0)
                {
                    foreach (MSClusterGroupAgent tmpClusterGroup in clusterGroupAgentList)
                    {
                        // The loop overwrites the result on each pass, so when there are several
                        // agents the last one wins.
                        tmpAgentSyste = tmpClusterGroup;
                    }
                }
             return tmpAgentSyste;
            }
        }
        /// <summary>
        /// QueryClusterGroupAgent clears the list and throws when WMI fails, so this getter can
        /// throw. After such a failure the empty list stays cached.
        /// </summary>
        public List<MSClusterGroupAgent> WmiClusterGroupAgents
        {
            get
            {
                if (clusterGroupAgentList == null)
                {
                    QueryClusterGroupAgent();
                }
                return clusterGroupAgentList;
            }
        }

        /// <summary>
        /// QueryClusterGroupServices connects to \\LocalNodeName\root\mscluster, so read
        /// WmiClusterList or set LocalNodeName first. Errors are rethrown after the list has been
        /// cleared.
        /// </summary>
        public List<MSClusterGroupService> WmiClusterGroupServices
        {
            get
            {
                if (clusterGroupServiceList == null)
                {
                    QueryClusterGroupServices();
                }
                return clusterGroupServiceList;
            }
        }

        /// <summary>
        /// QueryClusterList fills this, when it is empty, from the __SERVER system property of the
        /// first cluster object. It names the host in the namespace paths built by
        /// QueryClusterGroupServices and GetFromClusterResource.
        /// </summary>
        public string LocalNodeName
        {
            set { localNodeName = value; }
            get { return localNodeName; }
        }
        #endregion

        /// <summary>
        /// Determines if our WMI connection is valid or not
        /// </summary>
        /// <returns></returns>
        public bool IsWMIConnectionValid()
        {
            // Returns false both when no scope was ever created and when a scope exists but is not
            // connected. QueryPropertyCollection refuses to query in either case and returns null.
            bool status = false;
            if (null != scope)
            {
                if (scope.IsConnected)
                {
                    status = true;
                }
            }
            return status;
        }

        /// <summary>
        /// GetClusterVMsForBrowse
        /// </summary>
        /// <returns></returns>
        public List<HypervVm> GetClusterVMsForBrowse(string clusterName, VmBrowseType browseType)
        {
            Logging.LogCreate().Debug(String.Format("===> GetClusterVMsForBrowse"));

            ManagementObjectSearcher mgmtObjSearcher = null;
            ManagementObjectCollection mgmtObjCollection = null;
           
            Logging.LogCreate().Info(String.Format("Start getting the VMs browse: browse type- {0}", browseType));
            // In ShowAll mode VMs go into vmList directly. In the filtered modes vmList is rebuilt
            // after the query from the map and guidsToConsider below.
            List<HypervVm> vmList = new List<HypervVm>();
            //Map of Guid of VM and an instance of VM.
            Dictionary<string, HypervVm> tempMapOfGuidAndVm = new Dictionary<string, HypervVm>(StringComparer.InvariantCultureIgnoreCase);
            // Holds the VmIDs of 'Virtual Machine Configuration' resources whose store path fits
            // the browse type. In filtered modes a 'Virtual Machine' resource makes it into the
            // result only when its VmID is listed here.
            List<string> guidsToConsider = new List<string>();
            try
            {
                Logging.LogCreate().Debug("Start connecting with root\\mscluster namespace");
                // Replaces the shared scope field with a fresh connection to the cluster
                // namespace, so cached queries made after this call also go through this
                // connection.
                scope = GetWmiConnection(wmiClusterNameSpaceLocalNode);
                if (null == scope)
                {
                    throw new Exception("Failed to connect with the namespace root\\mscluster");
                }
                Logging.LogCreate().Debug("Successfully connected with the namespace.");

                // One query returns both resource kinds. 'Virtual Machine' resources supply the VM
                // entries, and 'Virtual Machine Configuration' resources supply the storage path
                // used to filter them.
                ObjectQuery query = new ObjectQuery("Select OwnerGroup,Name,OwnerNode,PrivateProperties,Type From mscluster_resource where Type='Virtual Machine' Or Type='Virtual Machine Configuration'");
                Logging.LogCreate().Debug(String.Format("Start executing the query {0}", query));
                mgmtObjSearcher = new ManagementObjectSearcher(scope, query);
                mgmtObjCollection = mgmtObjSearcher.Get();
                Logging.LogCreate().Debug(String.Format("Finished executing the query."));

                // Each resource is handled in its own try block, so one bad resource is logged and
                // skipped without ending the browse.
                foreach (ManagementObject mo in mgmtObjCollection)
                {
                    try
                    {
                        HypervVm vmInfo = new HypervVm();

                        // A missing Type falls back to the not-available constant, which equals
                        // neither type string. Such a resource therefore goes down the 'Virtual
                        // Machine' branch below.
                        string clusterType = (null == mo["Type"])
                                             ? ClusterConstants.NotAvailableStringConst
                                             : mo["Type"].ToString();
                        vmInfo.CsvGroupName = (null == mo["OwnerGroup"])
                                              ? ClusterConstants.NotAvailableStringConst
                                              : mo["OwnerGroup"].ToString().ToString();
                        vmInfo.CsvResourceName = (null == mo["Name"])
                                                 ? ClusterConstants.NotAvailableStringConst
                                                 : mo["Name"].ToString();
                        vmInfo.OwnerNodeName = (null == mo["OwnerNode"])
                                               ? ClusterConstants.NotAvailableStringConst
                                               : mo["OwnerNode"].ToString();
                       
                        //Populating Vm property details
                        if(null !=mo["PrivateProperties"])
                        {
                        // A resource without a non-blank VmID is dropped here, before either
                        // branch. Neither the configuration filter nor the VM map ever receives an
                        // empty ID.
                        ManagementBaseObject privateProp = (ManagementBaseObject)mo["PrivateProperties"];
                        string vmId = (string)privateProp["VmID"];
                        if (!string.IsNullOrWhiteSpace(vmId))
                            vmInfo.VmGuidName = vmId;
                        else
                            {
                                Logging.LogCreate().Warn(String.Format("The VM ID for this the VM '{0}' is empty. The VM will be excluded from backup or restore", vmInfo.CsvGroupName));
                                continue; //ignoring this resource as VmID is empty for this VM
                            }
                        }
                        else
                            {
                                // A resource without PrivateProperties is dropped in every browse
                                // mode, ShowAll included.
                                Logging.LogCreate().Warn(String.Format("Cannot retrieve the properties of the VM '{0}'. The VM will be exluded from the backup and restore.",vmInfo.CsvGroupName));
                                continue; //ignoring this resource as Private property is null for this VM
                            }

                        // Configuration resources are only looked at in the filtered modes. In
                        // ShowAll they add nothing to the result.
                        if (clusterType == "Virtual Machine Configuration")
                        {
                            if (browseType != VmBrowseType.ShowAll)
                            {
                                string vmstorerootpath = ClusterConstants.NotAvailableStringConst;
                                if (mo["PrivateProperties"] != null)
                                {
                                    ManagementBaseObject privateProp = (ManagementBaseObject)mo["PrivateProperties"];
                                    if (privateProp != null)
                                    {
                                        vmstorerootpath = (null == privateProp["VmStoreRootPath"])
                                                       ? ClusterConstants.NotAvailableStringConst : (string)privateProp["VmStoreRootPath"];

                                    }
                                }
                                Logging.LogCreate().Debug(String.Format("VmStoreRootPath for the VM {0} is {1}", vmInfo.CsvGroupName, vmstorerootpath));

                                // The first character of the path decides between the two storage
                                // kinds, so an empty path is excluded before [0] is read.
                                if (vmstorerootpath.Length > 0)
                                {
                                    string lowerCaseClusterstorePath = vmstorerootpath.ToLower();
                                    if (browseType == VmBrowseType.ShowCSV)
                                    {
                                        // The ClusterStorage constant is matched against the
                                        // lower-cased copy, while the first-character test uses
                                        // the original path.
                                        if (lowerCaseClusterstorePath.Contains(ClusterConstants.ClusterStorage) && vmstorerootpath[0] != '\\')
                                        {
                                            Logging.LogCreate().Debug(String.Format("Adding CSV VM {0} guid to the configuration list", vmInfo.VmGuidName)); //i.e. CSV = Path has C:\ClusterStorage; vmstorerootpath[0] != '\\'
                                            guidsToConsider.Add(vmInfo.VmGuidName);
                                        }
                                    }
                                    else
                                    {
                                        // Any browse type other than ShowAll and ShowCSV takes
                                        // this branch. It wants the opposite of ShowCSV: a path
                                        // that starts with a backslash and does not contain the
                                        // ClusterStorage constant.
                                        if (!(lowerCaseClusterstorePath.Contains(ClusterConstants.ClusterStorage)) && vmstorerootpath[0] == '\\')
                                        {
                                            Logging.LogCreate().Debug(String.Format("Adding SMB VM guid {0} to the configuration list", vmInfo.VmGuidName)); //i.e. SMB = Path has smb share rooted at \; vmstorerootpath[0] == '\\'
                                            guidsToConsider.Add(vmInfo.VmGuidName);
                                        }
                                    }
                                }
                            }
                        }
                        else //for "Virtual Machine"
                        {
                            //case when  browsetype is show all
                            if (browseType == VmBrowseType.ShowAll)
                            {
                                Logging.LogCreate().Info(String.Format("Found the VM: {0}", vmInfo.CsvGroupName));
                                // In ShowAll every VM resource with a VmID is returned, including
                                // several resources that share the same VmID.
                                vmList.Add(vmInfo);
                            }
                            else
                            {
                                Logging.LogCreate().Debug(String.Format("Adding VM {0} to the VM Browse list", vmInfo.VmName));
                                //the VmGuidName should not be empty and there should not be any other entries in the tempMapOfGuidAndVm Map
                                if (!string.IsNullOrWhiteSpace(vmInfo.VmGuidName) && !tempMapOfGuidAndVm.ContainsKey(vmInfo.VmGuidName))
                                    tempMapOfGuidAndVm.Add(vmInfo.VmGuidName, vmInfo);
                                else
                                {
                                    if (string.IsNullOrWhiteSpace(vmInfo.VmGuidName))
                                        Logging.LogCreate().Info(String.Format("The VM ID for the VM: {0} is empty, hence ignoring the VM", vmInfo.CsvGroupName));
                                    else
                                        Logging.LogCreate().Info(string.Format("Another VM with the same VM ID: {0} is already present, hence ignoring the VM", vmInfo.VmGuidName));
                                }
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        // A failure on one resource is logged with the method name, and the loop
                        // moves on to the next resource.
                        string err = System.Reflection.MethodInfo.GetCurrentMethod().Name + " : " + exp.Message;
                        Logging.LogCreate().Error(err);
                    }
                }
            }
            catch (Exception e)
            {
                // A failure outside the loop, such as a missing scope or a failed query, is
                // logged. It is then rethrown as a plain Exception that carries only the message
                // text.
                string err = System.Reflection.MethodInfo.GetCurrentMethod().Name + " : " + e.Message;
                Logging.LogCreate().Error(err);
                throw new Exception(err);
            }
            finally
            {
                // The searcher and collection were created outside a using block and the method
                // can throw, so they are disposed here.
                if (null != mgmtObjSearcher)
                {
                    mgmtObjSearcher.Dispose();
                }
                if (null != mgmtObjCollection)
                {
                    mgmtObjCollection.Dispose();
                }
            }

            //doing the required filtering
            if (browseType != VmBrowseType.ShowAll)
            {
                // In the filtered modes the result is rebuilt from the map, so each VmID appears
                // at most once and only when a matching configuration resource was seen. Example:
                // VM resources with IDs A and B, plus one configuration for A on a ClusterStorage
                // path, give just [A] in ShowCSV mode.
                vmList.Clear();
                // Populating the VM Browse list with the VmGuidName mapped to the new HypervVm instance
                foreach (string guid in tempMapOfGuidAndVm.Keys)
                {
                    // guidsToConsider is a plain list, so this lookup uses case-sensitive
                    // matching, while the map keys compare without regard to case.
                    if (guidsToConsider.Contains(guid))
                    {
                        Logging.LogCreate().Debug(String.Format("Found the VM: {0}", tempMapOfGuidAndVm[guid].CsvGroupName));
                        vmList.Add(tempMapOfGuidAndVm[guid]);
                    }
                    else
                    {
                        Logging.LogCreate().Debug(String.Format("VM '{0}' is filtered for browse type '{1}'", tempMapOfGuidAndVm[guid].CsvGroupName, browseType));
                    }
                }
            }
            
            Logging.LogCreate().Debug(String.Format("<=== GetClusterVMsForBrowse"));
            return vmList;


        }
        /// <summary>
        /// Checks whether the VM exists on the cluster or not
        /// </summary>
        /// <returns></returns>
        public bool doesVMexistsOnCluster(string VMguid)
        {

            Logging.LogCreate().Debug(String.Format("===> doesVMexistsOnCluster"));
            bool vmExists = false;
            
            try
            {
                // Replaces the shared scope field with a new connection, as the browse method
                // does.
                scope = GetWmiConnection(wmiClusterNameSpaceLocalNode);

                // Scans every VM resource and compares the VmID in its PrivateProperties with the
                // argument, ignoring case. Resources without PrivateProperties or with a blank
                // VmID cannot match.
                ObjectQuery query = new ObjectQuery("Select * From mscluster_resource where Type='Virtual Machine'");

                using (ManagementObjectSearcher mgmtObjSearcher = new ManagementObjectSearcher(scope, query))
                using (ManagementObjectCollection mgmtObjCollection = mgmtObjSearcher.Get())
                {
                    foreach (ManagementObject mo in mgmtObjCollection)
                    {
                        if (null != mo["PrivateProperties"])
                        {
                            ManagementBaseObject privateProp = (ManagementBaseObject)mo["PrivateProperties"];
                            string sysVMid = (string)privateProp["VmID"];
                            if (!string.IsNullOrWhiteSpace(sysVMid))
                            {
                                if (sysVMid.Equals(VMguid, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    Logging.LogCreate().Warn(String.Format("VM '{0}' already exists on the cluster", VMguid));
                                    // The break ends the scan at the first match. The using blocks
                                    // still dispose the searcher and collection.
                                    vmExists = true;
                                     break;
                                }
                            }
                        }
                    }
                }
               
            }
            catch (Exception e)
            {
                string err = System.Reflection.MethodInfo.GetCurrentMethod().Name + " : " + e.Message;
                Logging.LogCreate().Error(err);
                // Errors are reported as false, so a caller cannot tell a VM that is absent from a
                // query that failed.
                vmExists = false;
            }

            Logging.LogCreate().Debug(String.Format("<=== doesVMexistsOnCluster"));
            return vmExists;

        }

        /// <summary>
        /// Checks whether the cluster resource exists
        /// </summary>
        /// <returns></returns>
        public bool IsClusterResourceExists(string resourceName)
        {
            bool isResourceExists = false;

            try
            {
                // Replaces the shared scope field with a new connection to the cluster namespace.
                scope = GetWmiConnection(wmiClusterNameSpaceLocalNode);

                // The name is escaped so that quotes or backslashes in it stay inside the WQL
                // literal. For example, Disk 'A' is sent as Disk \'A\'.
                ObjectQuery query = new ObjectQuery("Select Name From mscluster_resource where Name='" + EscapeWqlString(resourceName) + "'");
                using (ManagementObjectSearcher mgmtObjSearcher = new ManagementObjectSearcher(scope, query))
                using (ManagementObjectCollection mgmtObjCollection = mgmtObjSearcher.Get())
                {
                    foreach (ManagementObject mo in mgmtObjCollection)
                    {
                        string clusterType = (string)mo["Name"];
                        // A returned object must also carry a non-blank Name that equals the
                        // argument, ignoring case, before it counts as found.
                        if (!string.IsNullOrWhiteSpace(clusterType) && clusterType.Equals(resourceName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            isResourceExists = true;
                            break;
                        }
                    }
                }
                string isString = isResourceExists ? "does" : "does not";
                Logging.LogCreate().Debug(String.Format("IsClusterResourceExists() found that the cluster resource '{0}' {1} exists in this cluster", resourceName, isString));
            }
            catch (Exception e)
            {
                string err = System.Reflection.MethodInfo.GetCurrentMethod().Name + " : " + e.Message;
                Logging.LogCreate().Error(err);
                // Unlike doesVMexistsOnCluster, failures here are rethrown instead of being turned
                // into false.
                throw new Exception(err);
            }

            return isResourceExists;
        }

        /// <summary>
        /// Get Cluster VMs , note this method takes a reference to List 'targetVmList' as a parameter and plays on it.
        /// </summary>
        /// <returns></returns>
        public void GetClusterVMs(string clusterName, ref List<HypervVm> targetVmList)
        {
            Logging.LogCreate().Debug(String.Format("===> GetClusterVMs"));

            // Decided once, before the loop. If the caller's list starts empty, every VM found in
            // this call is appended directly, even after the list stops being empty. Otherwise
            // each VM is passed to HypervVm.AddVmPropToVmList together with the list.
            bool clearTargetVmList = targetVmList.Count > 0 ? false : true;

            try
            {
                // Replaces the shared scope field with a new connection to the cluster namespace.
                scope = GetWmiConnection(wmiClusterNameSpaceLocalNode);
                // Selects every property of each VM resource, but only VmID, OwnerGroup, Name and
                // OwnerNode are used.
                ObjectQuery query = new ObjectQuery("Select * From mscluster_resource where Type='Virtual Machine'");
                using (ManagementObjectSearcher mgmtObjSearcher = new ManagementObjectSearcher(scope, query))
                using (ManagementObjectCollection mgmtObjCollection = mgmtObjSearcher.Get())
                {
                    foreach (ManagementObject mo in mgmtObjCollection)
                    {
                        try
                        {
                            HypervVm vmInfo = new HypervVm();

                            // A resource without PrivateProperties is still collected, with
                            // VmGuidName left at HypervVm's default. A resource whose VmID value
                            // is null is skipped.
                            if (null != mo["PrivateProperties"])
                            {
                                ManagementBaseObject privateProp = (ManagementBaseObject)mo["PrivateProperties"];
                                if (null == privateProp["VmID"])
                                {
                                    Logging.LogCreate().Debug(String.Format("CSV Group '{0}' VmID is NULL", vmInfo.CsvGroupName));
                                    continue; //ignoring this resource as VmID is empty for this VM
                                }

                                vmInfo.VmGuidName = (string)privateProp["VmID"];
                            }

                            // OwnerGroup becomes CsvGroupName and Name becomes CsvResourceName,
                            // the same mapping that GetClusterVMsForBrowse uses.
                            vmInfo.CsvGroupName = (null == mo["OwnerGroup"])
                                          ? ClusterConstants.NotAvailableStringConst
                                          : mo["OwnerGroup"].ToString().ToString();
                            vmInfo.CsvResourceName = (null == mo["Name"])
                                                     ? ClusterConstants.NotAvailableStringConst
                                                     : mo["Name"].ToString();
                            vmInfo.OwnerNodeName = (null == mo["OwnerNode"])
                                                   ? ClusterConstants.NotAvailableStringConst
                                                   : mo["OwnerNode"].ToString();

                            if (clearTargetVmList)
                            {
                                targetVmList.Add(vmInfo);
                            }
                            else
                            {
                                vmInfo.AddVmPropToVmList(ref targetVmList);
                            }
                        }
                        catch (Exception e)
                        {
                            // A failure on one resource is logged and that resource is left out.
                            // The remaining resources are still read.
                            string err = System.Reflection.MethodInfo.GetCurrentMethod().Name + " : " + e.Message;
                            Logging.LogCreate().Error(err);
                            continue;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Query-level failures are logged and rethrown as a plain Exception with the
                // message only. VMs appended before the failure stay in the caller's list.
                string err = System.Reflection.MethodInfo.GetCurrentMethod().Name + " : " + e.Message;
                Logging.LogCreate().Error(err);
                throw new Exception(err);
            }

            Logging.LogCreate().Debug(String.Format("<=== GetClusterVMs return {0} VMs", targetVmList.Count));
        }

        /// <summary>
        /// GetFileServerInfo
        /// </summary>
        /// <returns></returns>
        public ClusterFileServer GetFileServerInfo(string fileServerName)
        {
            ManagementObjectSearcher mgmtObjSearcher = null;
            ManagementObjectCollection mgmtObjCollection = null;
            ClusterFileServer fileServer = new ClusterFileServer();

            // Only the local namespace is used here, unlike GetFileServersMain, which can address
            // another host.
            string fullComputerNamePath = wmiClusterNameSpaceLocalNode;

            try
            {
                Logging.LogCreate().Info(String.Format("Get the file server info for the file server {0}", fileServerName));
                ConnectionOptions options = new ConnectionOptions();
                // PacketPrivacy requests encrypted, signed WMI traffic. The same option is set on
                // the other scopes this class builds directly with a ManagementScope.
                options.Authentication = AuthenticationLevel.PacketPrivacy;

                // Replaces the shared scope field, so cached queries issued later use this
                // connection.
                scope = new ManagementScope(fullComputerNamePath, options);
                scope.Connect();

                // Always Using like query because Different Cluster have
                // GroupType=100 and few have GroupType=114
                string queryString = string.Format("Select Name, OwnerNode, GroupType from mscluster_resourcegroup where (grouptype=100 Or grouptype=114) and name like '%{0}%'", EscapeWqlString(fileServerName));


                Logging.LogCreate().Info(String.Format("Connected with the management scope. Start executing the query {0}.", queryString));
                // The name is matched with LIKE '%name%', so any group whose name contains it
                // qualifies. The loop below keeps only the first group returned.
                ObjectQuery query = new ObjectQuery(queryString);
                mgmtObjSearcher = new ManagementObjectSearcher(scope, query);
                mgmtObjCollection = mgmtObjSearcher.Get();
                Logging.LogCreate().Info(String.Format("Finished executing the query."));
                foreach (ManagementObject mo in mgmtObjCollection)
                {

                    fileServer.Name = (null == mo["Name"])
                                          ? ClusterConstants.NotAvailableStringConst
                                          : mo["Name"].ToString();

                    // Following properties were introduced with Win2008
                    if (OS.Version >= new Version(6, 1))
                    {
                        // Maps to eCluSvcResGrpType_FileServer enum
                        fileServer.Type = (null == mo["GroupType"])
                                              ? ClusterConstants.NotAvailableStringConst
                                              : mo["GroupType"].ToString();

                        // Following properties were introduced with Win2008R2
                        if (OS.Version >= new Version(6, 2))
                        {
                            // GroupType is read only when OS.Version is at least 6.1, and
                            // OwnerNode only from 6.2. Below those versions the fields keep
                            // ClusterFileServer's defaults.
                            fileServer.OwnerNode = (null == mo["OwnerNode"])
                                                       ? ClusterConstants.NotAvailableStringConst
                                                       : mo["OwnerNode"].ToString();
                        }
                    }
                    Logging.LogCreate().Info(String.Format("Got the File Server- Name {0} Owner Node {1}", fileServer.Name, fileServer.OwnerNode));

                    // The loop stops after the first matching group. With no match, the method
                    // returns the empty ClusterFileServer created at the top.
                    break;

                }
            }
            catch (Exception e)
            {
                string err = System.Reflection.MethodInfo.GetCurrentMethod().Name + " : " + e.Message;
                Logging.LogCreate().Error(string.Format("Failed to get the file servers : {0}", err));
                throw new Exception(err);
            }
            finally
            {
                if (null != mgmtObjSearcher)
                {
                    mgmtObjSearcher.Dispose();
                }
                if (null != mgmtObjCollection)
                {
                    mgmtObjCollection.Dispose();
                }
            }

            Logging.LogCreate().Info(String.Format("Finished geting the file server info."));
            return fileServer;
        }

        /// <summary>
        /// Gets file servers from the cluster
        /// </summary>
        /// <returns></returns>
        public List<ClusterFileServer> GetFileServerByCluster(string clusterName)
        {
            try
            {

                string hostName = string.Empty;
                // The owner host is looked up only for a non-empty cluster name. A null or empty
                // result, or no name at all, falls back to ".", so the namespace path addresses
                // the local machine.
                if (clusterName != null && clusterName.Length > 0)
                {
                    hostName = GetClusterOwner(clusterName);
                }

                if (hostName == null || hostName.Length == 0)
                    hostName = ".";

                // Passing true makes GetFileServersMain return every file server group, whatever
                // its owner node.
                return GetFileServersMain(hostName, true);

            }
            catch (Exception e)
            {
                string err = System.Reflection.MethodInfo.GetCurrentMethod().Name + " : " + e.Message;
                Logging.LogCreate().Error(string.Format("Failed to get the file servers : {0}", err));
                throw new Exception(err);
            }
        }

        /// <summary>
        /// Gets file servers from the host name
        /// </summary>
        /// <returns></returns>
        public List<ClusterFileServer> GetFileServers(string hostName)
        {

            // Passing false makes GetFileServersMain keep only groups whose OwnerNode equals
            // hostName, ignoring case.
            return GetFileServersMain(hostName, false);

        }

        /// <summary>
        /// Private method for identifying the ID of the local cluster node
        /// </summary>
        internal void QueryClusterList()
        {
            // The list is assigned before querying, so WmiClusterList does not retry after an
            // empty or failed query.
            clusterList = new List<MSCluster>();

            ManagementObjectCollection propCol = QueryPropertyCollection("Select * from MSCluster_Cluster", "");

            // An empty or null result is only logged. clusterList stays empty and nothing is
            // thrown.
            if ((null == propCol) || (0 == propCol.Count))
            {
                Logging.LogCreate().Error("Unable to retrieve the list of clusters because the WMI query returned an invalid collection.");
            }
            else
            {
                try
                {
                    foreach (ManagementObject mgmtObj in propCol)
                    {
                        MSCluster cluster = new MSCluster();

                        // Name and Status are cast straight to string, so a value of another type
                        // throws and is reported through the outer catch.
                        cluster.Name = (null == mgmtObj["Name"])
                                           ? ClusterConstants.NotAvailableStringConst
                                           : (string)mgmtObj["Name"];

                        cluster.Status = (null == mgmtObj["Status"])
                                            ? ClusterConstants.NotAvailableStringConst
                                            : (string)mgmtObj["Status"];

                        try
                        {
                            // Reading a property the WMI class does not define makes the indexer
                            // throw. The catch below then sets AccessPointSupported to false. A
                            // value that is present but null converts to 0 instead.
                            cluster.AdminAccessPoint = Convert.ToUInt32(mgmtObj["AdminAccessPoint"]);
                        }
                        catch
                        {
                            string message = "AdminAcessPoint Property is not supported in MSCluster_Cluster for OS below 2012r2";
                            Logging.LogCreate().Warn(message);
                            cluster.AccessPointSupported = false;

                        }

                        clusterList.Add(cluster);
                        Logging.LogCreate().Info(String.Format("Found and added the following cluster: name = '{0}', status = '{1}'", cluster.Name, cluster.Status));


                        // A cluster without a Status value is not warned about. Any status other
                        // than the OK constant is.
                        if ((cluster.Status != ClusterConstants.Cluster_Status_OK) && (cluster.Status != ClusterConstants.NotAvailableStringConst))
                        {
                            Logging.LogCreate().Warn(String.Format("Cluster '{0}' was found to be in the {1} state. Check the Event Log for possible causes.", cluster.Name, cluster.Status));
                        }

                        // Store our local cluster node off for later usage
                        if (0 == LocalNodeName.Length)
                        {
                            // Only the first cluster's __SERVER fills an empty LocalNodeName. A
                            // name set earlier through the setter is kept.
                            LocalNodeName = (string)mgmtObj["__SERVER"];
                        }
                    }
                }
                catch (Exception e)
                {
                    string err = "Unable to retrieve the list of clusters due to the following reason : " + e.Message;
                    Logging.LogCreate().Error(err);
                    // A failure on any cluster object is wrapped into an Exception with only the
                    // message. Clusters added before the failure stay in the list.
                    throw new Exception(err);
                }
            }
        }

        /// <summary>
        /// IsIPLessDag private method determines if any clusters were found to be IPless DAGs
        /// </summary>
        /// <returns></returns>
        public bool IsIPLessDag()
        {
            // Reads the clusterList field directly, so fill it first through WmiClusterList or
            // QueryClusterList. An empty list gives false.
            foreach (MSCluster item in clusterList)
            {
                // True needs both AccessPointSupported and an AdminAccessPoint of 0. A cluster
                // whose AdminAccessPoint read threw has AccessPointSupported set to false, so it
                // is never treated as IP-less.
                if (item.AccessPointSupported && item.AdminAccessPoint == 0)
                {
                    return true;
                }
                //Whatever the result is based on the single node information just return
                return false;
            }
            return false;
        }
        /// <summary>
        /// Private method for identifying the cluster nodes
        /// </summary>
        internal void QueryClusterNodeList()
        {
            clusterNodeList = new List<MSClusterNode>();
            ManagementObjectCollection propCol = QueryPropertyCollection("Select * from MSCluster_Node", "");
            // An empty or null result is only logged. The cached node list stays empty.
            if ((null == propCol) || (0 == propCol.Count))
            {
                Logging.LogCreate().Error("Unable to retrieve the list of cluster nodes because the WMI query returned an invalid collection.");
            }
            else
            {
                try
                {
                    foreach (ManagementObject mgmtObj in propCol)
                    {
                        MSClusterNode node = new MSClusterNode();

                        // Store information about the version of WMI where the information is coming from
                        node.MajorVersion =
                            (null == mgmtObj["MajorVersion"]) ? 6 : Convert.ToUInt32(mgmtObj["MajorVersion"]);
                        // Missing version values default to major 6 and minor 0, so a node that
                        // reports neither is treated as version 6.0.
                        node.MinorVersion =
                            (null == mgmtObj["MinorVersion"]) ? 0 : Convert.ToUInt32(mgmtObj["MinorVersion"]);

                        node.Name = (null == mgmtObj["Name"])
                                        ? ClusterConstants.NotAvailableStringConst
                                        : (string)mgmtObj["Name"];
                        // A missing State becomes the ClusterNodeState cast of uint.MaxValue
                        // rather than 0, so it stays distinct from a reported state of 0.
                        node.State = (ClusterNodeState)(null == mgmtObj["State"]
                                                            ? uint.MaxValue
                                                            : Convert.ToUInt32(mgmtObj["State"]));
                        clusterNodeList.Add(node);

                    }
                }
                catch (Exception e)
                {
                    string err = "Unable to retrieve the list of cluster nodes due to the following reason : " +
                                 e.Message;
                    Logging.LogCreate().Error(err);
                    // Per-node failures are wrapped into an Exception with the message only. Nodes
                    // added before the failure remain in the list.
                    throw new Exception(err);
                }
            }
        }

        /// <summary>
        /// Method for retrieving a property value from a cluster resource
        /// </summary>
        /// <param name="resourceName"></param>
        /// <param name="propertyname"></param>
        public string GetPropertyValue(string resourceName,string propertyname)
        {

            List<string> resourcenamelist = new List<string>();
            // Fetches every cluster resource and filters by name in memory, not with a WHERE
            // clause.
            ManagementObjectCollection propCol = QueryPropertyCollection("Select * from  MSCluster_Resource", "");
            if ((null == propCol) || (0 == propCol.Count))
            {
                Logging.LogCreate().Error("Unable to retrieve the cluster resource because the WMI query returned an invalid collection.");
            }
            else
            {
                try
                {
                    foreach (ManagementObject resource in propCol)
                    {
                        string resourcename = resource.Properties["Name"].Value.ToString();
                        // CompareTo is culture-aware and case-sensitive, so a resource named 'Disk
                        // A' does not match the argument 'disk a'.
                        if (resourcename.CompareTo(resourceName) == 0)
                        {
                            ManagementBaseObject action = (ManagementBaseObject)resource.Properties["PrivateProperties"].Value;
                            // Returns the first matching resource's private property as text. A
                            // missing or null property throws and is rethrown below as a wrapped
                            // Exception.
                            return action[propertyname].ToString();           
                        }
    
                    }
                }
                catch (Exception e)
                {
                    string err = "Unable to retrieve the cluster resource property of '" + resourceName +" - " + propertyname + "' for the following reason: " + e.Message;
                    Logging.LogCreate().Error(err);
                    throw new Exception(err);
                }
            }
            // An empty string means no resource had this name, or the query returned nothing.
            return "";
        }
        /// <summary>
        /// Method for setting a property list to a cluster resource
        /// </summary>
        /// <param name="resourceName"></param>
        /// <param name="parameterlist"></param>
        public void SetPropertyValue(string resourceName,List<MSClusterParameters> parameterlist)
        {

            List<string> resourcenamelist = new List<string>();
            ManagementObjectCollection propCol = QueryPropertyCollection("Select * from  MSCluster_Resource", "");
            if ((null == propCol) || (0 == propCol.Count))
            {
                Logging.LogCreate().Error("Unable to set the cluster resource property because the WMI query returned an invalid collection.");
            }
            else
            {
                try
                {
                    foreach (ManagementObject resource in propCol)
                    {
                        string resourcename = resource.Properties["Name"].Value.ToString();
                        if (resourcename.CompareTo(resourceName) == 0)
                        {
                            ManagementBaseObject action = (ManagementBaseObject)resource.Properties["PrivateProperties"].Value;
                            // Only items whose Type is "string" or "int" are applied; items with
                            // any other Type are ignored. Int32.Parse throws on text that is not a
                            // whole number, and that aborts the update through the catch below,
                            // before Put runs.
                            foreach(MSClusterParameters item in parameterlist)
                            {
                                if(item.Type.Equals("string")){
                                      action.Properties[item.Name].Value = item.Value;
                                }
                                else if(item.Type.Equals("int")){
                                   int val =  Int32.Parse(item.Value);
                                   action.Properties[item.Name].Value =val;
                                }
                            }
                            // The caller's list is emptied once it has been applied, so after a
                            // successful match the caller sees an empty list.
                            parameterlist.Clear();
                            // The changed PrivateProperties object is stored back on the resource,
                            // and Put commits it to WMI. Without Put the edits would stay on this
                            // local object.
                            resource.SetPropertyValue("PrivateProperties", action);
                            resource.Put();           
                        }
    
                    }
                }
                catch (Exception e)
                {
                    string err = "Unable to set the cluster resource property of '" + resourceName + "' for the following reason: " + e.Message;
                    Logging.LogCreate().Error(err);
                    throw new Exception(err);
                }
            }
        }
        /// <summary>
        /// Private method for identifying the cluster network interface
        /// </summary>
        internal void QueryClusterNetworkInterface()
        {
            clusterNetworkInterfaceList = new List<MSClusterNetworkInterface>();
            ManagementObjectCollection propCol = QueryPropertyCollection("select * from MSCluster_NetworkInterface", "");
            // An empty or null result is only logged, and the empty list stays cached.
            if ((null == propCol) || (0 == propCol.Count))
            {
                Logging.LogCreate().Error("Unable to retrieve the cluster network interface because the WMI query returned an invalid collection.");
            }
            else
            {
                try
                {
                    foreach (ManagementObject mgmtObj in propCol)
                    {
                        MSClusterNetworkInterface netIf = new MSClusterNetworkInterface();

                        netIf.Adapter = (null == mgmtObj["Adapter"])
                                            ? ClusterConstants.NotAvailableStringConst
                                            : (string)mgmtObj["Adapter"];
                        netIf.Address = (null == mgmtObj["Address"])
                                            ? ClusterConstants.NotAvailableStringConst
                                            : (string)mgmtObj["Address"];
                        netIf.DeviceId = (null == mgmtObj["DeviceID"])
                                             ? ClusterConstants.NotAvailableStringConst
                                             : (string)mgmtObj["DeviceID"];
                        netIf.Name = (null == mgmtObj["Name"])
                                         ? ClusterConstants.NotAvailableStringConst
                                         : (string)mgmtObj["Name"];
                        netIf.Network = (null == mgmtObj["Network"])
                                            ? ClusterConstants.NotAvailableStringConst
                                            : (string)mgmtObj["Network"];

                        // getting properties added in w2k8 (which is OS 6.0)
                        if (OS.Version.Major >= 6 && OS.Version.Minor >= 0)
                        {
                            // OS.Version.Minor is never negative, so the test above passes
                            // whenever OS.Version.Major is 6 or more.
                            netIf.AdapterId = (null == mgmtObj["AdapterId"])
                                                  ? ClusterConstants.NotAvailableStringConst
                                                  : (string)mgmtObj["AdapterId"];


                            netIf.Node = (null == mgmtObj["Node"])
                                             ? ClusterConstants.NotAvailableStringConst
                                             : (string)mgmtObj["Node"];



                            //collecting IPv4 and IPv6 addresses

                            netIf.IPv4AddressArray = (null == mgmtObj["IPv4Addresses"])
                                                         ? new string[] { ClusterConstants.NotAvailableStringConst }
                                                         : (string[])mgmtObj["IPv4Addresses"];
                            netIf.IPv6AddressArray = (null == mgmtObj["IPv6Addresses"])
                                                         ? new string[] { ClusterConstants.NotAvailableStringConst }
                                                         : (string[])mgmtObj["IPv6Addresses"];
                        }
                        //if the OS is Windows 2003 then we have to initialize IPv6AddressArray property
                        else
                        {
                            // Below major version 6, the single Address is reused as the only IPv4
                            // entry and IPv6 gets a one-element placeholder. Both arrays are
                            // non-null in both branches, so callers can index them directly.
                            netIf.IPv4AddressArray = new string[] { netIf.Address };
                            netIf.IPv6AddressArray = new string[] { ClusterConstants.NotAvailableStringConst };
                            Logging.LogCreate().Debug("ClusterDataProvider.QueryClusterNetworkInterface() - Initializing new MSClusterNetworkInterface's IPv4AddressArray to its single Address property and the IPv6AddressArray to '<not available>'.");
                        }


                        clusterNetworkInterfaceList.Add(netIf);
                        Logging.LogCreate().Debug(String.Format("ClusterDataProvider.QueryClusterNetworkInterface() - Added MSClusterNetworkInterface '{0}' to our list", netIf.Name));
                    }
                }
                catch (Exception e)
                {
                    string err = "Unable to retrieve the cluster network interface for the following reason: " + e.Message;
                    Logging.LogCreate().Error(err);
                    // Per-interface failures are wrapped into an Exception with the message only.
                    // Interfaces added so far remain in the list.
                    throw new Exception(err);
                }
            }

        }

        /// <summary>
        /// Private method for identifying the cluster network
        /// </summary>
        internal void QueryClusterNetwork()
        {
            clusterNetworkList = new List<MSClusterNetwork>();
            ManagementObjectCollection propCol = QueryPropertyCollection("select * from MSCluster_Network", "");
            if ((null == propCol) || (0 == propCol.Count))
            {
                Logging.LogCreate().Error("Unable to retrieve the cluster network because the WMI query returned an invalid collection.");
            }
            else
            {
                try
                {
                    foreach (ManagementObject mgmtObj in propCol)
                    {
                        MSClusterNetwork net = new MSClusterNetwork();

                        net.Name = (null == mgmtObj["Name"])
                                       ? ClusterConstants.NotAvailableStringConst
                                       : (string)mgmtObj["Name"];
                        net.Address = (null == mgmtObj["Address"])
                                          ? ClusterConstants.NotAvailableStringConst
                                          : (string)mgmtObj["Address"];
                        net.AddressMask = (null == mgmtObj["AddressMask"])
                                              ? ClusterConstants.NotAvailableStringConst
                                              : (string)mgmtObj["AddressMask"];
                        // A missing State becomes the ClusterNetworkState cast of uint.MaxValue,
                        // and a missing Role below becomes the cast of 0.
                        net.State = (ClusterNetworkState)(null == mgmtObj["State"]
                                                              ? uint.MaxValue
                                                              : Convert.ToUInt32(mgmtObj["State"]));
                        net.Role = (ClusterNetworkRole)(null == mgmtObj["Role"] ? 0 : Convert.ToInt32(mgmtObj["Role"]));



                        // getting properties added in w2k8 (which is OS 6.0)
                        if (OS.Version.Major >= 6 && OS.Version.Minor >= 0)
                        {
                            //for Ipv4PrefixLengths
                            string[] netPrefixLengths = (null == mgmtObj["Ipv4PrefixLengths"])
                                                            ? null
                                                            : (string[])mgmtObj["Ipv4PrefixLengths"];
                            // Prefix lengths are appended to the lists MSClusterNetwork already
                            // holds, while the two address lists below are replaced with new ones.
                            if (netPrefixLengths != null)
                            {
                                net.Ipv4PrefixLengths.AddRange(netPrefixLengths);
                            }
                            // A missing address array becomes an empty list rather than null.
                            net.Ipv4Addresses =
                                new List<string>((null == mgmtObj["IPv4Addresses"])
                                                     ? new string[0]
                                                     : (string[])mgmtObj["IPv4Addresses"]);

                            //for Ipv6PrefixLengths
                            string[] netV6PrefixLengths = (null == mgmtObj["Ipv6PrefixLengths"])
                                                              ? null
                                                              : (string[])mgmtObj["Ipv6PrefixLengths"];
                            if (netV6PrefixLengths != null)
                            {
                                net.Ipv6PrefixLengths.AddRange(netV6PrefixLengths);
                            }
                            net.Ipv6Addresses =
                                new List<string>((null == mgmtObj["IPv6Addresses"])
                                                     ? new string[0]
                                                     : (string[])mgmtObj["IPv6Addresses"]);
                        }
                        else
                        {
                            //if this is a 2003 or Vista box then this does not have the following MSCluster_Network properties
                            Logging.LogCreate().Debug("ClusterDataProvider.QueryClusterNetwork() - The OS is Windows 2003 so the following MSCluster_Network are not available to us: Ipv4PrefixLengths & Ipv6PrefixLengths.");
                        }

                        clusterNetworkList.Add(net);
                        Logging.LogCreate().Debug(String.Format("ClusterDataProvider.QueryClusterNetwork() - Added MSClusterNetwork '{0}' to our list", net.Name));
                    }
                }
                catch (Exception e)
                {
                    string err = "Unable to retrieve the cluster network for the following reason: " + e.Message;
                    Logging.LogCreate().Error(err);
                    throw new Exception(err);
                }
            }
        }
        /// <summary>
        /// Private method for identifying the cluster shared volume information
        /// </summary>
        internal void QueryClusterCSV()
        {
            clusterCsvList = new List<MSClusterCSV>();

            // Nothing is queried unless StorageType was set to CSV. Otherwise the empty list is
            // returned and cached by the accessor.
            if (storageType == ClusterStorageType.CSV)
            {
                ManagementObjectCollection propCol = QueryPropertyCollection("select * from MSCluster_ClusterSharedVolume", "");
                if ((null == propCol) || (0 == propCol.Count))
                {
                    Logging.LogCreate().Error("Unable to retrieve the cluster shared volume information because the WMI query returned an invalid collection.");
                }
                else
                {
                    try
                    {
                        foreach (ManagementObject mgmtObj in propCol)
                        {
                            MSClusterCSV csv = new MSClusterCSV();
                            // Name and VolumeName are cast without the not-available defaults used
                            // by the other queries, so a missing value stays null.
                            csv.Name = (string)mgmtObj["Name"];
                            csv.VolumeName = (string)mgmtObj["VolumeName"];
                            csv.BackupState = (int)Convert.ToUInt32(mgmtObj["BackupState"]);
                            string volumeSeparator = GetSeparator(csv.Name);

                            // Follows the WMI association from the shared volume to
                            // MSCluster_Node. The volume's object path, from ToString, names it
                            // inside the ASSOCIATORS OF braces.
                            string queryString = "ASSOCIATORS OF {" + mgmtObj.ToString() + "} where ResultClass=MSCluster_Node";
                            ManagementObjectCollection nodePropCol = QueryPropertyCollection(queryString, "");

                            if ((null == nodePropCol) || (0 == nodePropCol.Count))
                            {
                                // A volume with no associated node is left out of clusterCsvList
                                // entirely.
                                continue;
                            }
                            else
                            {
                                // There should only ever be one result from this ASSOCIATOR query so just return first 
                                // result after setting things in the csv object.
                                foreach (ManagementObject mgmtObj1 in nodePropCol)
                                {
                                    csv.OwnerNode = (string)mgmtObj1["Name"];
                                    break;
                                }

                                clusterCsvList.Add(csv);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        string err = "Unable to retrieve cluster shared volume information for the following reason: " + e.Message;
                        Logging.LogCreate().Error(err);
                        throw new Exception(err);
                    }
                }
            }
        }

        /// <summary>
        /// Querys current mscluster SQL group
        /// </summary>
        internal void QuerySqlGroup()
        {
            // A new list is assigned first. A failure later leaves the groups added so far,
            // because the final catch only logs.
            sqlGroupList = new List<MSSqlGroup>();
            string queryString;
            try
            {

                // Starts from the resources of the database-server type named in the query and
                // climbs to the resource group that owns each one.
                queryString = "SELECT * from MSCluster_Resource where type = \"SQL Server\"";
                ManagementObjectCollection mgmtObjCol = QueryPropertyCollection(queryString, "");

                Logging.LogCreate().Debug(String.Format("WMI query: {0}", queryString));
                // A null collection, from an invalid scope or a failed query, is handled like an
                // empty one: the list stays empty.
                if ((null == mgmtObjCol) || (mgmtObjCol.Count == 0))
                {
                    Logging.LogCreate().Error("No MSCluster resource group found.");
                    return;
                }

                foreach (ManagementObject activeGroup in mgmtObjCol)
                {

                    MSSqlGroup sqlGroup = new MSSqlGroup();
                    // Objects without a Name property are skipped before the indexer is used,
                    // since the indexer throws for a property the object lacks.
                    if (!PropertyContains(activeGroup.Properties, "Name"))
                    {
                        Logging.LogCreate().Debug(String.Format("Resource group without name property was skipped."));
                        continue;
                    }
                    sqlGroup.Name = (string)activeGroup["Name"];
                    Logging.LogCreate().Debug(String.Format("Found resource group: {0}", sqlGroup.Name));

                    // First association walk: from the resource to its MSCluster_ResourceGroup.
                    queryString = "ASSOCIATORS OF {" + activeGroup.ToString() + "} where ResultClass=MSCluster_ResourceGroup";
                    Logging.LogCreate().Debug(String.Format("New query system...."));


                    ManagementObjectCollection nodePropCol = QueryPropertyCollection(queryString, "");
                    Logging.LogCreate().Debug(String.Format("Query for Group collection: {0}", queryString));
                    ManagementObject resGroup = null;

                    if ((null == nodePropCol) || (0 == nodePropCol.Count))
                    {
                        Logging.LogCreate().Debug(String.Format("Resource Group {0} without associators was skipped", sqlGroup.Name));
                        continue;
                    }

                    //Skip current cluster group, when its state is not '0'
                    bool useCurrentResourceGroup = false;

                    List<string> properties = new List<string>();
                    // Only the first returned group is examined, because of the break below. The
                    // group is used when it has no State property or its State is 0, and skipped
                    // otherwise.
                    foreach (ManagementObject resourceGroup in nodePropCol)
                    {
                        resGroup = resourceGroup;
                        if (PropertyContains(resourceGroup.Properties, "State", ref properties) && Convert.ToUInt32(resourceGroup["State"]) != 0)
                        {
                            Logging.LogCreate().Debug(String.Format("Skipping Cluster resouce '{0}', because it state is '{1}'", (string)resourceGroup["Name"], ((MSClusterGroupService.ResourceGroupCurrentState)Convert.ToUInt64(resourceGroup["State"])).ToString()));
                        }
                        else
                        {
                            useCurrentResourceGroup = true;
                        }
                        break;
                    }
                    if (!useCurrentResourceGroup)
                        continue;

                    if (resGroup == null || string.IsNullOrEmpty((string)resGroup["Name"]))
                    {
                        Logging.LogCreate().Debug(String.Format("Resource group without name property was skipped."));
                        continue;
                    }

                    // The group name replaces the resource name set earlier, so the MSSqlGroup is
                    // named after its resource group.
                    sqlGroup.Name = (string)resGroup["Name"];
                    Logging.LogCreate().Debug(String.Format("Found resource group: {0}", sqlGroup.Name));


                    Logging.LogCreate().Debug(String.Format("Group {0} was detected.", resGroup != null ? resGroup.ToString() : string.Empty));

                    // Second association walk, with no ResultClass filter. Resources, nodes and
                    // other classes come back together, and the branches below sort them by the
                    // class name in each object's path.
                    queryString = "ASSOCIATORS OF {" + resGroup.ToString() + "}";

                    ManagementObjectCollection propertyCol = QueryPropertyCollection(queryString, "");

                    Logging.LogCreate().Debug(String.Format("Query for collection: {0}", queryString));

                    if ((null == propertyCol) || (0 == propertyCol.Count))
                    {
                        Logging.LogCreate().Debug(String.Format("Resource Group {0} without associators was skipped", sqlGroup.Name));
                        continue;
                    }

                    // physicalDiskDetected is cleared after each disk is handled.
                    // networkNameDetected stays set once any resource name contains a cluster
                    // service prefix, and it ends up as IsInUse.
                    bool physicalDiskDetected = false;
                    bool networkNameDetected = false;
                    foreach (ManagementObject associator in propertyCol)
                    {
                        List<string> tmpProp = new List<string>();
                        string associatorName = associator == null ? string.Empty : associator.ToString();


                        // The ref list collects the object's property names, which the Type lookup
                        // below reuses.
                        string resourceName = PropertyContains(associator.Properties, "Name", ref tmpProp) ? associator["Name"].ToString() : string.Empty;
                        if (string.IsNullOrEmpty(resourceName))
                        {
                            continue;
                        }

                        // Branch order matters here. MSCluster_ResourceType and
                        // MSCluster_ResourceGroup paths also contain MSCluster_Resource, but
                        // without the following dot, so they fall through to their own branches.
                        if (associatorName.Contains(@"MSCluster_Resource."))
                        {
                            string resourceType = (tmpProp.Contains("Type")) ? associator.GetPropertyValue("Type").ToString() : string.Empty;


                            Logging.LogCreate().Debug(String.Format("Detected MSCluster_Resource: {0} type: {1}", resourceName, resourceType));

                            // Getting the OwnerNode of the MSCluster_Node resource that is owned by this 
                            // cluster group (MSCluster_ResourceGroup object)
                            physicalDiskDetected = physicalDiskDetected || resourceType.Equals("Physical Disk"); // Looking for contributing cluster storage resource
                            networkNameDetected = networkNameDetected || (resourceName.Contains(ClusterConstants.clusterServiceResourcePrefix) || resourceName.Contains(ClusterConstants.oldClusterServiceResourcePrefix));

                            // Each Network Name resource adds a listener. Its node list and
                            // current owner overwrite those from any earlier one, so with several
                            // the last one wins.
                            if (resourceType.Equals("Network Name"))
                            {
                                sqlGroup.Listeners.Add(resourceName);

                                //GetNodes for listener to set owner node.
                                string currentOwner = string.Empty;
                                sqlGroup.Nodes = GetNodesFromNetworkResource(associator, ref currentOwner);
                                sqlGroup.CurrentOwner = currentOwner;

                                // Missing PrivateProperties only skips the DNS name. The listener
                                // and nodes have already been recorded.
                                ManagementBaseObject managementBaseObject = (ManagementBaseObject)associator["PrivateProperties"];
                                if (managementBaseObject != null)
                                {
                                    string dnsName = (string)managementBaseObject["DnsName"];

                                    sqlGroup.ClusterGroupService.DnsNames.Add(dnsName);
                                    Logging.LogCreate().Debug(String.Format("{0} is Network Name and private props was detected {1}", associator.ToString(), dnsName));

                                }
                            }

                            // Both IPv4 and IPv6 address resources are collected, with the type
                            // matched regardless of case.
                            if (resourceType.Equals("IP Address", StringComparison.InvariantCultureIgnoreCase)
                                || resourceType.Equals("IPv6 Address", StringComparison.InvariantCultureIgnoreCase))
                            {
                                ManagementBaseObject managementBaseObject = (ManagementBaseObject)associator["PrivateProperties"];
                                if (managementBaseObject != null)
                                {
                                    string ipaddress = (string)managementBaseObject["Address"];

                                    sqlGroup.ClusterGroupService.IpAddresses.Add(ipaddress);
                                    Logging.LogCreate().Debug(String.Format("{0} is IP Address and private props was detected {1}", associator.ToString(), ipaddress));
                                }
                            }
                        }
                        else if (associatorName.Contains("MSCluster_ResourceType"))
                        {
                            Logging.LogCreate().Debug(String.Format("Detected MSCluster_ResourceType: {0}", resourceName));
                        }
                        else if (associatorName.Contains("MSCluster_ResourceGroup"))
                        {
                            sqlGroup.Name = resourceName;
                            Logging.LogCreate().Debug(String.Format("Detected MSCluster_ResourceGroup: {0}", resourceName));
                        }
                        else if (associatorName.Contains(@"MSCluster_Node"))
                        {
                            // A node for which AddNode returns false becomes CurrentOwner, which
                            // can overwrite the owner taken from a Network Name.
                            if (sqlGroup.AddNode(resourceName))
                            {
                                Logging.LogCreate().Debug(String.Format("Added preferred Node: {0}", resourceName));
                            } 
                            else
                            {
                                Logging.LogCreate().Debug(String.Format("Current Owner: {0}", resourceName));
                                sqlGroup.CurrentOwner = resourceName;
                            }
                        }
                        else
                        {
                            // Objects of other classes are logged and skipped before the disk
                            // handling below.
                            Logging.LogCreate().Debug(String.Format("Detected unmanaged resource: {0}", resourceName));
                            continue;
                        }

                        // This runs on the same iteration that saw the Physical Disk resource,
                        // since the flag is cleared at the end of the block.
                        if (physicalDiskDetected)
                        {
                            ShareDisk shareDisk = new ShareDisk();
                            shareDisk.Name = resourceName;
                            // Below major version 6, the drive letter comes from the raw
                            // MountVolumeInfo bytes. From 6 on, it comes from the disk and
                            // partition association chain in GetPathOfResource.
                            if(OS.Version.Major < 6)
                            {
                                string driveLetter = string.Empty;
                                try
                                {
                                    // Any failure while reading MountVolumeInfo skips this
                                    // associator.
                                    ManagementBaseObject privateProperties = (ManagementBaseObject)associator.GetPropertyValue("PrivateProperties");
                                    byte[] mountVolumeInfo = (byte[])privateProperties.GetPropertyValue("MountVolumeInfo");

                                    // The byte at index 29 is read only when the array holds at
                                    // least 32 bytes, and it is converted to a single character.
                                    if (mountVolumeInfo.Length >= 32)
                                    {
                                        driveLetter = Convert.ToChar(mountVolumeInfo[29]).ToString();
                                    }
                                }
                                catch (Exception exp)
                                {
                                    Logging.LogCreate().Error(string.Format("Getting value from 'MountVolumeInfo' Private property failed. {0}", exp.Message));
                                    continue;
                                }
                                

                                if (string.IsNullOrEmpty(driveLetter))
                                {
                                    Logging.LogCreate().Debug(string.Format("Resolving driver device letter from private properties 'MountVolumeInfo' of {0} failed.", shareDisk.Name));
                                    continue;
                                }
                                  
                                Logging.LogCreate().Debug(String.Format("Drive letter found from private Properties 'MountVolumeInfo' and is: {0}", driveLetter));
                                // A colon is appended, so a letter E is stored as E:.
                                shareDisk.DriveLetter = driveLetter + ":";

                            }
                            else
                            {
                                shareDisk = GetPathOfResource(associatorName);
                            }
                            
                            // A partition still known only by its \\?\Volume path, because no
                            // mount point was found, is not added to the group.
                            if (!string.IsNullOrEmpty(shareDisk.DriveLetter) && !shareDisk.DriveLetter.StartsWith(@"\\?\Volume"))
                            {
                                Logging.LogCreate().Debug(String.Format("Next disk {0} was added.", shareDisk.DriveLetter));
                                sqlGroup.AddShareDisk(shareDisk);
                            }
                            else
                            {
                                Logging.LogCreate().Debug(String.Format("Disk was skipped because of missing letter."));
                            }
                            physicalDiskDetected = false;

                            Logging.LogCreate().Debug(String.Format("Successfully get disk info: {0}", shareDisk.ToString()));
                        }
                    }

                    sqlGroup.IsInUse = networkNameDetected;

                    // Only groups that reach this point are kept. Every continue above drops the
                    // whole group.
                    sqlGroupList.Add(sqlGroup);
                }
            }
            catch (Exception e)
            {
                // Failures are logged at Info level and not rethrown. The scan ends, and the
                // accessor returns the partial list.
                Logging.LogCreate().Info(@"Query for sql group failed with error: " + e.Message);
            }
        }

        /// <summary>
        /// GetPathOfResource
        /// </summary>
        /// <param name="rawClusterResource"></param>
        /// <returns></returns>
        private ShareDisk GetPathOfResource(string rawClusterResource)
        {
            // Name stays empty, so the log lines in this method print an empty disk name.
            ShareDisk disk = new ShareDisk();
            disk.Name = string.Empty;

            // Walks resource → MSCluster_Disk → MSCluster_DiskPartition and returns the first
            // usable partition path as DriveLetter. When a step finds nothing, DriveLetter is left
            // unset.
            string queryString = "ASSOCIATORS OF {" + rawClusterResource + "} where ResultClass=MSCluster_Disk";

            //get query attributes
            // query example: ASSOCIATORS OF {\\<server>\root\mscluster:MSCluster_Resource.Name="Disk Cluster Storage"} where ResultClass=MSCluster_Disk
            ManagementObjectCollection nodeDiskPropertyCol = QueryPropertyCollection(queryString, "");

            if ((null == nodeDiskPropertyCol) || (0 == nodeDiskPropertyCol.Count))
            {
                Logging.LogCreate().Debug(String.Format("Resource {0} without associators was skipped.", disk.Name));
                return disk;
            }

            string rawDiskId = string.Empty;

            foreach (ManagementBaseObject associator in nodeDiskPropertyCol)
            {
                // Only the first associated disk is used. Its ID and its object path feed the
                // partition query.
                disk.ID = (null == associator["ID"])
                                                 ? string.Empty
                                                 : (string)associator["ID"];

                // The partition association query needs the disk's object path, not its ID.
                rawDiskId = associator.ToString();

                Logging.LogCreate().Debug(String.Format("Get ID: \"{0}\" of disk: \"{1}\" by query: {2}", disk.ID, disk.Name, queryString));

                break;
            }

            // Without a disk ID, the partition query is not attempted.
            if (string.IsNullOrEmpty(disk.ID))
            {
                Logging.LogCreate().Info(String.Format("ID query(\"{0}\") for disk {1} was unsuccessfull.", queryString, disk.Name));
                return disk;
            }

            queryString = "ASSOCIATORS OF {" + rawDiskId + "} where ResultClass=MSCluster_DiskPartition";

            // query: ASSOCIATORS OF {\\<server>\root\mscluster:MSCluster_Disk.Id="54166a11-88ab-4094-b798-d7ff550a098a"} where ResultClass=MSCluster_DiskPartition
            nodeDiskPropertyCol = QueryPropertyCollection(queryString, "");

            if ((null == nodeDiskPropertyCol) || (0 == nodeDiskPropertyCol.Count))
            {
                Logging.LogCreate().Debug(String.Format("MSCluster_DiskPartition resource {0} without associators was skipped.", disk.ID));
                return disk;
            }

            // This query should only return a single result, so just retrieve it out of the collection.
            foreach (ManagementBaseObject associator in nodeDiskPropertyCol)
            {
                // Path is copied into DriveLetter when the object has that property; otherwise
                // DriveLetter becomes an empty string.
                disk.DriveLetter = (PropertyContains(associator.Properties, "Path"))
                                    ? associator["Path"].ToString()
                                    :string.Empty;

                Logging.LogCreate().Debug(String.Format("Partition detected: '{0}' rawDiskId '{1}'", disk.DriveLetter, rawDiskId));

                //condition to check for GPT disk
                if (disk.DriveLetter.Contains(@"\\?\Volume"))
                {
                    // A volume GUID path is replaced by the Name of the Win32_Volume with the same
                    // SerialNumber. If none is found, the loop moves to the next partition, and if
                    // no partition resolves, DriveLetter keeps the last \\?\Volume path.
                    string mountPoint = SearchForMount((uint)associator["SerialNumber"]);
                    if (string.IsNullOrEmpty(mountPoint))
                    {
                        Logging.LogCreate().Debug(@"Skips drive with empty path.");
                        continue;
                    }
                    disk.DriveLetter = mountPoint;
                    Logging.LogCreate().Debug(String.Format("Search of disk letter return next string {0}", disk.DriveLetter));
                }
                break;
            }
            
            if (string.IsNullOrEmpty(disk.DriveLetter))
            {
                Logging.LogCreate().Info(String.Format("Query (\"{0}\") for partition path failed.", queryString));
            }

            Logging.LogCreate().Debug(String.Format("EXIT {0}", System.Reflection.MethodBase.GetCurrentMethod().Name));
            return disk;
        }

        /// <summary>
        /// Gets the current owner node of the cluster resource
        /// </summary>
        /// <param name="clusterResource"></param>
        /// <returns></returns>
        private string GetCurrentNode(ManagementObject clusterResource)
        {
            string owner = string.Empty;
            // Reads the GroupComponent reference from the first MSCluster_NodeToActiveResource
            // relationship object that carries one.
            ManagementObjectCollection netRelationships = clusterResource.GetRelationships("MSCluster_NodeToActiveResource");
            if (netRelationships == null || netRelationships.Count == 0)
            {
                Logging.LogCreate().Debug("Search for collection of nodes failed.");
                owner = string.Empty;
            }

            foreach (ManagementObject node in netRelationships)
            {
                Logging.LogCreate().Debug(String.Format("Possible current owner '{0}'", node.ToString()));
                // "Group component" - representing the MSCluster_Node
                if (PropertyContains(node.Properties, "GroupComponent"))
                {
                    Logging.LogCreate().Debug(String.Format("Current owner '{0}' before parsing.", node.ToString()));
                    owner = node["GroupComponent"].ToString();

                    // The reference is cut at its first '=' and the quotes are trimmed, so
                    // MSCluster_Node.Name="NODE1" gives NODE1. A name that itself contains '='
                    // would be cut at that point.
                    owner = owner.Split('=')[1].Trim(new char[] { '"' });

                    Logging.LogCreate().Debug(String.Format("Current owner '{0}' was added", owner));
                    break;
                }
            }

            // Returns an empty string when no relationship carries GroupComponent.
            return owner;
        }
        /// <summary>
        /// GetNodesFromResource.
        /// </summary>
        /// <returns></returns>
        private List<string> GetNodesFromNetworkResource(ManagementObject networkResource, ref string currentOwner)
        {
            Logging.LogCreate().Debug(String.Format("GetNodesFromNetworkResource({0})", networkResource.ToString()));
            List<string> nodes = new List<string>();
            // Collects the names of related MSCluster_Node objects once each, in the order WMI
            // returns them, skipping empty names.
            ManagementObjectCollection networkNames = networkResource.GetRelated("MSCluster_Node");
            if (networkNames == null || networkNames.Count == 0)
            {
                Logging.LogCreate().Debug("Search for collection of nodes failed.");
                // When nothing is related, currentOwner keeps the value the caller passed in,
                // which every caller sets to an empty string.
                return nodes;
            }
            foreach (ManagementObject clusterNode in networkNames)
            {
                string nodeName = clusterNode["Name"] == null ? string.Empty : clusterNode["Name"].ToString();

                // Only add non-empty strings to our list
                if (string.IsNullOrEmpty(nodeName))
                {
                    Logging.LogCreate().Debug("Failed to resolve node name.");
                }
                else if (!nodes.Contains(nodeName))
                {
                    nodes.Add(nodeName);
                    Logging.LogCreate().Debug(String.Format("Added possible owner: {0}", nodeName));
                }
            }

            // The owner comes from a separate relationship lookup, so it can be empty even when
            // nodes were found.
            currentOwner = GetCurrentNode(networkResource);
            return nodes;
        }
        /// <summary>
        /// Searches for volume mount point
        /// </summary>
        /// <param name="deviceId">Device id</param>
        /// <returns></returns>
        private string SearchForMount(uint deviceId)
        {
            Logging.LogCreate().Debug(String.Format("Detected volume, search for mount point..."));
            // Looks in root\CIMV2, not the cluster namespace. The partition's SerialNumber is
            // matched against Win32_Volume.SerialNumber, and the Name of the first volume found is
            // returned.
            string query = string.Format("SELECT * FROM Win32_Volume where SerialNumber = {0}", deviceId);
            ObjectQuery wOQuery = new ObjectQuery(query);
            string deviceLetter = string.Empty;
            try
            {
                
                Logging.LogCreate().Debug("Start connecting with root\\CIMV2 namespace");
                // The connection goes into a local variable, so the shared scope field is left
                // unchanged.
                ManagementScope cimScope = GetWmiConnection("root\\CIMV2");
                if (null == cimScope)
                {
                    throw new Exception("Failed to connect with the namespace root\\CIMV2");
                }
                Logging.LogCreate().Debug("Successfully connected with the namespace root\\CIMV2.");

                Logging.LogCreate().Debug(String.Format("Start executing the query {0}", query));
                ManagementObjectSearcher wSearcher = new ManagementObjectSearcher(cimScope, wOQuery);
                ManagementObjectCollection wCollect = wSearcher.Get();
                // Getting the device letter from the mount object
                foreach (ManagementObject wMObj in wCollect)
                {
                    deviceLetter = wMObj.GetPropertyValue("Name").ToString();
                    Logging.LogCreate().Debug(String.Format("Get mount '{0}' point of disk '{1}'", deviceLetter, deviceId));
                    break;
                }
                Logging.LogCreate().Debug(String.Format("Finished executing the query."));
            }
            catch (Exception exp)
            {
                // Errors are logged at Debug level only, and an empty string is returned, which
                // callers treat as no mount point.
                string err = System.Reflection.MethodInfo.GetCurrentMethod().Name + " : " + exp.Message;
                Logging.LogCreate().Debug(err);
            }
            
            return deviceLetter;

        }

        /// <summary>
        /// Query for availability group in current system
        /// </summary>
        internal void QueryAvailabilityGroup()
        {
            availabilityGroupList = new List<MSAvailabilityGroup>();

            try
            {
                // Query for sql availability groups
                string queryString = "Select * from  MSCluster_Resource where Type=\"SQL Server Availability Group\"";
                // Starts from availability group resources. Each one's associators supply the
                // listener network name, the owning resource group and that group's state.
                ManagementObjectCollection mgmtObjCol = QueryPropertyCollection(queryString, "");

                Logging.LogCreate().Debug(String.Format("WMI query: {0}", queryString));
                if ((null == mgmtObjCol) || (mgmtObjCol.Count == 0))
                {
                    Logging.LogCreate().Error("No Availability Group available");
                    return;
                }

                foreach (ManagementObject resGroup in mgmtObjCol)
                {
                    MSAvailabilityGroup avGroup = new MSAvailabilityGroup();
                    if (!PropertyContains(resGroup.Properties, "Name"))
                    {
                        Logging.LogCreate().Debug(String.Format("Resource group without name property was skipped."));
                        continue;
                    }

                    // No ResultClass filter is used. The loop below handles Network Name resources
                    // and MSCluster_ResourceGroup objects and ignores everything else.
                    queryString = "ASSOCIATORS OF {" + resGroup.ToString() + "}";
                    Logging.LogCreate().Debug(String.Format("WMI query: {0}", queryString));
                    ManagementObjectCollection bindedResources = QueryPropertyCollection(queryString, "");

                    if ((null == bindedResources) || (0 == bindedResources.Count))
                    {
                        Logging.LogCreate().Debug(String.Format("MSCluster_Resource {0} without associattors was skipped.", avGroup.Name));
                        continue;
                    }

                    // resourceCluster keeps the path of the first Network Name associator and is
                    // reused for the service-resource lookup. useResourceGroup becomes true only
                    // when an associated group has State 0.
                    string resourceCluster = string.Empty;
                    bool useResourceGroup = false;
                    foreach (ManagementObject associator in bindedResources)
                    {
                        List<string> tmpProp = new List<string>();
                        string resourceType = PropertyContains(associator.Properties, "Type", ref tmpProp) ? associator["Type"].ToString() : string.Empty;

                        Logging.LogCreate().Debug(String.Format("Detected MSCluster_Resource: '{0}' type:'{1}'", avGroup.Name, resourceType));

                        if (!string.IsNullOrEmpty(resourceType) && resourceType.Equals("Network Name"))
                        {
                            avGroup.ResourceNetworkName = (string)associator["Name"];
                            if (string.IsNullOrEmpty(avGroup.ResourceNetworkName))
                            {
                                Logging.LogCreate().Info(String.Format("Could not resolve Network Name."));
                                continue;
                            }

                            // The DNS name comes from the availability group resource's own
                            // associators, not from this Network Name object.
                            string dnsName = GetDNSNameFromClusterResource(resGroup);
                            // The group name is the network name with the DNS name and one
                            // separator character removed from the end. Example:
                            // ResourceNetworkName AG1_LST and DnsName LST give 7 - 3 - 1 = 3, so
                            // Name is AG1. When the difference is 0 or less, the whole network
                            // name is used.
                            avGroup.Name = avGroup.ResourceNetworkName.Length - dnsName.Length - 1 > 0 ? avGroup.ResourceNetworkName.Substring(0, avGroup.ResourceNetworkName.Length - dnsName.Length - 1) : avGroup.ResourceNetworkName;
                            avGroup.Listeners.Add(dnsName);

                            resourceCluster = string.IsNullOrEmpty(resourceCluster) ? associator.ToString() : resourceCluster;

                            // Getting the OwnerNode of the MSCluster_Node resource that is owned by this 
                            // cluster group (MSCluster_ResourceGroup object)
                            string currentOwner = string.Empty;
                            // Overwrites Nodes with those of this Network Name. Without a current
                            // owner, the service-resource lookup below is skipped for this
                            // associator.
                            avGroup.Nodes = GetNodesFromNetworkResource(associator, ref currentOwner);
                            if (string.IsNullOrEmpty(currentOwner))
                            {
                                Logging.LogCreate().Debug(String.Format("Skipp Network Name '{0}' type resource, because current owner could not be found.", avGroup.Name));
                                continue;
                            }

                            avGroup.CurrentOwner = currentOwner;
                        }
                        else
                        {
                            // Only an associated MSCluster_ResourceGroup that has a State property
                            // is considered. Its name becomes ClusterGroup whatever its state.
                            if (((string)associator["__CLASS"]).Equals("MSCluster_ResourceGroup", StringComparison.InvariantCultureIgnoreCase) && tmpProp.Contains("State"))
                            {
                                avGroup.ClusterGroup = tmpProp.Contains("Name") ? (string)associator["Name"] : string.Empty;

                                Logging.LogCreate().Debug(String.Format("Cluster Group set to: {0} in {1}", avGroup.ClusterGroup, System.Reflection.MethodBase.GetCurrentMethod().Name));

                                if (Convert.ToInt32(associator["State"]) == 0)
                                {
                                    useResourceGroup = true;

                                    string retrievedName = string.Empty;
                                    ManagementObject managementResourceGroup = null;

                                    // Passing the ClusterGroupService field by ref lets
                                    // GetFromClusterResource add the group's DNS names and IP
                                    // addresses to it. Because the associator is a resource group,
                                    // no owner search runs there.
                                    GetFromClusterResource(associator, ref retrievedName, ref managementResourceGroup, ref avGroup.ClusterGroupService);
                                }
                                else
                                {
                                    Logging.LogCreate().Debug(String.Format("Skipping Cluster resouce '{0}', because it state is '{1}'", (string)associator["Name"], ((MSClusterGroupService.ResourceGroupCurrentState)Convert.ToUInt64(associator["State"])).ToString()));
                                }
                            }
                            // Every associator that is not a Network Name ends here, so the code
                            // below runs only for Network Name resources.
                            continue;
                        }


                        Logging.LogCreate().Info(String.Format("Found availability group: {0} with listener: {1}", avGroup.Name, avGroup.ResourceNetworkName));

                        // Searches the resources associated with the first Network Name. Any whose
                        // name contains a cluster service prefix sets ResourceName and marks the
                        // group as in use.
                        queryString = "ASSOCIATORS OF {" + resourceCluster + "} where ResultClass=MSCluster_Resource";
                        Logging.LogCreate().Debug(String.Format("WMI query: {0}", queryString));
                        ManagementObjectCollection clusterResources = QueryPropertyCollection(queryString, "");

                        if ((null == clusterResources) || (0 == clusterResources.Count))
                        {
                            Logging.LogCreate().Debug(String.Format("MSCluster_Resource {0} without associators was skipped.", avGroup.ResourceNetworkName));
                            continue;
                        }

                        foreach (ManagementBaseObject clusterResource in clusterResources)
                        {
                            string resourceName = clusterResource["Name"] == null ? string.Empty : clusterResource["Name"].ToString();

                            Logging.LogCreate().Debug(String.Format("Found resource: {0}", resourceName));
                            if (!string.IsNullOrEmpty(resourceName) && (resourceName.Contains(ClusterConstants.clusterServiceResourcePrefix) || resourceName.Contains(ClusterConstants.oldClusterServiceResourcePrefix)))
                            {
                                avGroup.ResourceName = resourceName;

                                Logging.LogCreate().Info(String.Format("Found already registered group {0}, {1}", avGroup.Name, avGroup.ResourceName));

                                avGroup.IsInUse = true;
                                break;
                            }
                        }
                    }

                    // Groups without an online resource group, or without a current owner, are
                    // dropped. A missing listener is only logged.
                    if (!useResourceGroup)
                    {
                        Logging.LogCreate().Debug(String.Format("Skip '{0}', because it is not online", avGroup.Name));
                        continue;
                    }
                    if (avGroup.Listeners.Count == 0 || string.IsNullOrEmpty(avGroup.Listeners[0]))
                    {
                        Logging.LogCreate().Debug(String.Format("Cluster availability group {0}, resource without listener name property was detected.", avGroup.Name));
                    }

                    if (string.IsNullOrEmpty(avGroup.CurrentOwner))
                    {
                        Logging.LogCreate().Debug(String.Format("Skip because current owner was not detected."));
                        continue;
                    }

                    availabilityGroupList.Add(avGroup);

                }

            }
            catch (Exception exp)
            {
                // Logged at Info level and not rethrown. Groups added before the failure stay in
                // the list.
                Logging.LogCreate().Info("Query for sql availability group failed with error: " + exp.Message);
                return;
            }
        }

        /// <summary>
        /// Querying for scclustered Sharepoint SQL databases
        /// </summary>
        internal void QuerySharepointGroup()
        {
            sharepointGroupList = new List<MSSharepointGroup>();

            try
            {
                // Unlike the other group queries, this starts from every resource group. A group
                // is kept only if one of its resources has the database-server type.
                ManagementObjectCollection queryResult = QueryPropertyCollection("SELECT * from MSCluster_ResourceGroup", "");
                if ((null == queryResult) || (queryResult.Count == 0))
                {
                    Logging.LogCreate().Error("No SharePoint Group available");
                    return;
                }

                foreach (ManagementBaseObject resourceGroup in queryResult)
                {
                    List<string> properties = new List<string>();
                    if (!PropertyContains(resourceGroup.Properties, "Name", ref properties))
                    {
                        Logging.LogCreate().Debug(String.Format("Skipped resource group whithout name property."));
                        continue;
                    }

                    MSSharepointGroup sharepointGroup = new MSSharepointGroup();
                    sharepointGroup.Name = (string)resourceGroup["Name"];
                    Logging.LogCreate().Debug(String.Format("Found resource group: {0}", sharepointGroup.Name));
                    // A State other than 0 skips the group. A group that lacks the State property
                    // is still processed.
                    if (properties.Contains("State") && Convert.ToUInt32(resourceGroup["State"]) != 0)
                    {
                        Logging.LogCreate().Debug(String.Format("Skipping Cluster resouce '{0}', because is not online '{1}'",sharepointGroup.Name,Convert.ToUInt32(resourceGroup["State"])));
                        continue;
                    }

                    string queryString = "ASSOCIATORS OF {" + resourceGroup.ToString() + "}";
                    ManagementObjectCollection resources = QueryPropertyCollection(queryString, "");

                    if ((null == resources) || (0 == resources.Count))
                    {
                        Logging.LogCreate().Info(String.Format("Query of collection {0} failed.", queryString));
                        continue;
                    }

                    Logging.LogCreate().Debug(String.Format("Query for collection: {0}", queryString));

                    // isSqlResourceDetected stays set once seen and decides whether the group is
                    // kept. The disk and network-name flags are cleared as soon as they have been
                    // handled.
                    bool isSqlResourceDetected = false;
                    bool physicalSharepointDiskDetected = false;
                    bool networkNameDetected = false;
                    bool networName = false;

                    foreach (ManagementObject associator in resources)
                    {
                        string associatorPath = associator.ToString();

                        string resourceName = (string)associator["Name"];
                        if (string.IsNullOrEmpty(resourceName))
                        {
                            Logging.LogCreate().Debug(String.Format("Skipped resource without name property."));
                            continue;
                        }


                        // The class name ends in "." so that MSCluster_ResourceGroup and
                        // MSCluster_ResourceType paths, which have no Type, go to the else branch.
                        if (associatorPath.Contains(@"MSCluster_Resource."))
                        {
                            string resourceType = (string)associator["Type"];
                            Logging.LogCreate().Debug(String.Format("Detected MSCluster_Resource: {0} type: {1}", resourceName, resourceType));
                            isSqlResourceDetected = isSqlResourceDetected || resourceType.Equals("SQL Server");
                            physicalSharepointDiskDetected = physicalSharepointDiskDetected || resourceType.Equals("Physical Disk");
                            networkNameDetected = networkNameDetected || (resourceName.Contains(ClusterConstants.clusterServiceResourcePrefix) || resourceName.Contains(ClusterConstants.oldClusterServiceResourcePrefix));
                            // networName tracks a resource of type Network Name, while
                            // networkNameDetected tracks a resource whose name contains a cluster
                            // service prefix.
                            networName = networName || resourceType.Equals("Network Name");

                            if (resourceType.Equals("IP Address", StringComparison.InvariantCultureIgnoreCase)
                                || resourceType.Equals("IPv6 Address", StringComparison.InvariantCultureIgnoreCase))
                            {
                                ManagementBaseObject managementBaseObject = (ManagementBaseObject)associator["PrivateProperties"];
                                if (managementBaseObject != null)
                                {
                                    string ipaddress = (string)managementBaseObject["Address"];

                                    sharepointGroup.ClusterGroupService.IpAddresses.Add(ipaddress);
                                    Logging.LogCreate().Debug(String.Format("{0} is IP Address and private props was detected {1}", associator.ToString(), ipaddress));
                                }
                            }
                        }
                        else
                        {
                            Logging.LogCreate().Debug(String.Format("Detected unmanaged resource: {0}", resourceName));
                            continue;
                        }

                        if (physicalSharepointDiskDetected)
                        {
                            physicalSharepointDiskDetected = false;
                            // Unlike GetPathOfResource, this collects every partition of the first
                            // associated disk into DriveLetters. The disk is kept only when at
                            // least one path resolves.
                            ShareDisk disk = new ShareDisk();
                            disk.Name = resourceName;

                            queryString = "ASSOCIATORS OF {" + associatorPath + "} where ResultClass=MSCluster_Disk";
                            ManagementObjectCollection nodeDiskPropertyCol = QueryPropertyCollection(queryString, "");
                            if ((null == nodeDiskPropertyCol) || (0 == nodeDiskPropertyCol.Count))
                            {
                                continue;
                            }

                            string associatorDiskPath = string.Empty;

                            foreach (ManagementBaseObject diskAssociator in nodeDiskPropertyCol)
                            {
                                // Only the first associated MSCluster_Disk is used. Its path feeds
                                // the partition query below.
                                disk.ID = (string)diskAssociator["ID"];
                                associatorDiskPath = diskAssociator.ToString();
                                Logging.LogCreate().Debug(String.Format("Get ID: \"{0}\" of disk: \"{1}\" by query: {2}", disk.ID, disk.Name, queryString));
                                break;
                            }
                            if (string.IsNullOrEmpty(disk.ID))
                            {
                                Logging.LogCreate().Info(String.Format("ID query(\"{0}\") for disk {1} failed.", queryString, disk.Name));
                                continue;
                            }

                            queryString = "ASSOCIATORS OF {" + associatorDiskPath + "} where ResultClass=MSCluster_DiskPartition";
                            Logging.LogCreate().Debug(String.Format("query: {0}", queryString));

                            ManagementObjectCollection partitionDiskPropertyCol = QueryPropertyCollection(queryString, "");
                            if ((null == partitionDiskPropertyCol) || (0 == partitionDiskPropertyCol.Count))
                            {
                                continue;
                            }

                            foreach (ManagementBaseObject partitionAssociator in partitionDiskPropertyCol)
                            {
                                string partitionPath = (string)partitionAssociator["Path"];
                                
                                Logging.LogCreate().Debug(String.Format("Path '{0}' with serial number '{1}'", partitionPath, partitionAssociator["SerialNumber"]));
                                //condition to check for GPT disk
                                if (partitionPath.Contains(@"\\?\Volume"))
                                {
                                    Logging.LogCreate().Debug(String.Format("Volume {0} was detected, so search for mount point", partitionPath));
                                    // GUID volume paths are resolved to a mount point through
                                    // SearchForMount. A path that cannot be resolved is left out
                                    // rather than stored raw.
                                    string mountPoint = SearchForMount((uint)partitionAssociator["SerialNumber"]);
                                    if (!string.IsNullOrEmpty(mountPoint))
                                    {
                                        disk.DriveLetters.Add(mountPoint);
                                    }
                                    else
                                    {
                                        Logging.LogCreate().Debug(string.Format("Mount point could not be found for drive {0}", partitionPath));
                                    }
                                }
                                else
                                {
                                    // Other partition paths are stored as they come.
                                    disk.DriveLetters.Add((string)partitionAssociator["Path"]);
                                }
                            }

                            if (disk.DriveLetters.Count == 0)
                            {
                                Logging.LogCreate().Info(String.Format("Query (\"{0}\") for partition path failed.", queryString));
                                continue;
                            }
                            sharepointGroup.ShareDisks.Add(disk);
                            Logging.LogCreate().Debug(String.Format("Successfully retrived disk info: {0}", disk.ToString()));
                        }
                        
                        // Each Network Name resource adds a listener through AddListener. The
                        // nodes and current owner from the last one overwrite earlier values.
                        if(networName)
                        {
                            networName = false;
                            //Only the default network is used to check if service is running concurrent.
                            sharepointGroup.AddListener(resourceName);
                            Logging.LogCreate().Debug(String.Format("Successfully retrived network name: {0}", resourceName));
                            string currentOwner = string.Empty;
                            sharepointGroup.Nodes = GetNodesFromNetworkResource(associator, ref currentOwner);
                            sharepointGroup.CurrentOwner = currentOwner;

                        }
                        // IsInUse stays true once any resource name has carried a cluster service
                        // prefix.
                        if (networkNameDetected)
                        {
                            sharepointGroup.IsInUse = true;
                            networkNameDetected = false;
                        }
                    }

                    if (isSqlResourceDetected)
                    {
                        sharepointGroupList.Add(sharepointGroup);
                        Logging.LogCreate().Debug(String.Format("Successfully retrived SharePoint Group: {0}", sharepointGroup.Name));
                        isSqlResourceDetected = false;
                    }
                }
            }
            catch (Exception exp)
            {
                // Logged at Info level and not rethrown. Groups added before the failure stay in
                // the list.
                Logging.LogCreate().Info("Query for SharePoint SQL group failed with next error: " + exp.Message);
            }
        }

        /// <summary>
        /// Query for cluster group info of the SharePoint MSSearch Instance services on this node
        /// </summary>
        internal void QueryClusterGroupAgent()
        {
            clusterGroupAgentList = new List<MSClusterGroupAgent>();

            try
            {
                string queryString;
                // Only Generic Service resources are examined. The agent resource is recognised by
                // the pin file text in its startup parameters.
                queryString =" where Type='Generic Service'  ";
                ManagementObjectCollection nodeCluResourcePropCol = QueryPropertyCollection("select * from MSCluster_Resource" + queryString, "");

                if (nodeCluResourcePropCol != null)
                {
                    Logging.LogCreate().Info(string.Format("Found {0} cluster resources", nodeCluResourcePropCol.Count));

                    foreach (ManagementObject mgmtObj in nodeCluResourcePropCol)
                    {
                        if (null == mgmtObj["PrivateProperties"])
                        {
                            Logging.LogCreate().Error("Unable to retrieve the 'PrivateProperties' from the cluster resource so we cannot determine if the plug-in's agent resource exists or not.");
                            continue;
                        }

                        ManagementBaseObject privateProperties = (ManagementBaseObject)mgmtObj["PrivateProperties"];

                        string startupParameters = string.Empty;
                        string serviceName = string.Empty;

                        // Determine the StartupParameters from the cluster resource's private properties
                        try
                        {
                            // If reading StartupParameters throws, the resource is skipped
                            // entirely. A ServiceName failure below is tolerated instead.
                            startupParameters = (null == privateProperties["StartupParameters"])
                                                    ? ClusterConstants.NotAvailableStringConst
                                                    : (string)privateProperties["StartupParameters"];
                        }
                        catch (Exception) { continue; }

                        // Determine the Microsoft Cluster Service Name from the cluster resource's private properties
                        try
                        {
                            // A missing or unreadable ServiceName is recorded as the not-available
                            // constant and does not stop processing of the resource.
                            serviceName = (null == privateProperties["ServiceName"])
                                              ? ClusterConstants.NotAvailableStringConst
                                              : (string)privateProperties["ServiceName"];
                        }
                        catch (Exception e)
                        {
                            serviceName = ClusterConstants.NotAvailableStringConst;
                            Logging.LogCreate().Warn("Unable to retrieve the 'ServiceName' information for the following reason: " + e.Message);
                        }

                        // See if the plug-in's agent's pin file string exists in the startup parameters
                        if (startupParameters.ToUpper().Contains(avAgentInfo.PinFile.ToUpper()))
                        {
                            // Both sides were upper-cased for the match, so the pin file is found
                            // regardless of case.
                            Logging.LogCreate().Info(string.Format(
                                "Found the plug-in's agent resource associated with pin file: '{0}'.",
                                avAgentInfo.PinFile));

                            MSClusterGroupAgent agent = new MSClusterGroupAgent();

                            agent.IsInstalled = true;
                            agent.ClusterAgentServiceResource = (null == mgmtObj["Name"])
                                                                    ? ClusterConstants.NotAvailableStringConst
                                                                    : (string)mgmtObj["Name"];

                            // Start storing off our at-hand property information, even there is garbage
                            string[] tokens = System.Text.RegularExpressions.Regex.Split(startupParameters, "--");
                            // Tokens come from splitting on "--". Each token is tested against the
                            // flag constants in order, and the first one it contains wins. The
                            // value is everything after the first flag-length characters, trimmed,
                            // so it is correct only when the flag starts the token: for a
                            // 5-character flag followed by 'host1 ', the value is host1.
                            foreach (string token in tokens)
                            {
                                if (token.Contains(GarladexAgentFlags.flagMcsAddr))
                                    agent.GarladexServerName = token.Substring((GarladexAgentFlags.flagMcsAddr.Length)).Trim();
                                else if (token.Contains(GarladexAgentFlags.flagMcsPort))
                                    agent.GarladexServerPortNumber = token.Substring((GarladexAgentFlags.flagMcsPort.Length)).Trim();
                                else if (token.Contains(GarladexAgentFlags.flagLocalPort))
                                    agent.GarladexAgentLocalPortNumber = token.Substring((GarladexAgentFlags.flagLocalPort.Length)).Trim();
                                else if (token.Contains(GarladexAgentFlags.flagDpnDomain))
                                    agent.GarladexBackupDomain = token.Substring((GarladexAgentFlags.flagDpnDomain.Length)).Trim();
                                else if (token.Contains(GarladexAgentFlags.flagVarDir))
                                    agent.GarladexClusterVarDir = token.Substring((GarladexAgentFlags.flagVarDir.Length)).Trim().Trim(new char[] { '"' }); // Remove the double quotes from the system folder string is needed
                                else if (token.Contains(GarladexAgentFlags.flagSysDir))
                                    agent.GarladexClusterSysDir = token.Substring((GarladexAgentFlags.flagSysDir.Length)).Trim().Trim(new char[] { '"' }); // Remove the double quotes from the system folder string if needed
                                else if (token.Contains(GarladexAgentFlags.flagHostName))
                                    agent.BackupAgentName = token.Substring((GarladexAgentFlags.flagHostName.Length)).Trim();
                                else if (token.Contains(GarladexAgentFlags.flagAgentBindIP))
                                    agent.AgentBindIP = token.Substring((GarladexAgentFlags.flagAgentBindIP.Length)).Trim();
                            }

                            // Start storing off our at-hand property information, even there is garbage
                            // Using this for verify older clusters but its not important.
                            if (agent.BackupAgentName == ClusterConstants.NotAvailableStringConst)
                            { 
                                // When BackupAgentName still equals the not-available constant, it
                                // is derived from the service name by dropping the current or the
                                // old service prefix. The same take-after-prefix-length rule
                                // applies, so the prefix must start the service name.
                                Logging.LogCreate().Debug(string.Format("Service name: '{0}'", serviceName));
                                if(serviceName.Contains(ClusterConstants.clusterServiceNamePrefix))
                                     agent.BackupAgentName = serviceName.Substring((ClusterConstants.clusterServiceNamePrefix.Length)).Trim();
                                else if(serviceName.Contains(ClusterConstants.clusterServiceNamePrefixOld))
                                     agent.BackupAgentName = serviceName.Substring((ClusterConstants.clusterServiceNamePrefixOld.Length)).Trim();

                                else
                                    Logging.LogCreate().Warn(string.Format("Service name '{0}' is invallid.", serviceName));
                            }

                            string volumeSeparator = GetSeparator(agent.ClusterAgentServiceResource);

                            // Climbs from the agent resource to its resource group or groups. An
                            // agent with no associated group is not added to the list.
                            queryString = "ASSOCIATORS OF {" + mgmtObj.ToString() + "} WHERE ResultClass=MSCluster_ResourceGroup";
                            ManagementObjectCollection agentMiscClusterResources = QueryPropertyCollection(queryString, "");

                            if ((null == agentMiscClusterResources) || (0 == agentMiscClusterResources.Count))
                            {
                                continue;
                            }

                            foreach (ManagementObject mgmtObj1 in agentMiscClusterResources)
                            {
                                // With several groups, the last one's name remains in
                                // ClusterGroup.
                                agent.ClusterGroup = (null == mgmtObj1["Name"]) ? ClusterConstants.NotAvailableStringConst : (string)mgmtObj1["Name"];

                                string groupSeparator = GetSeparator(agent.ClusterGroup);

                                // Queries the objects associated with the group where the group
                                // has the GroupComponent role. The first IP Address resource among
                                // them supplies the agent address, network and mask.
                                string queryString1 = "ASSOCIATORS OF {" + mgmtObj1.ToString() + "} WHERE Role = GroupComponent";
                                ManagementObjectCollection agentClusterGroup = QueryPropertyCollection(queryString1, "");

                                if (null == agentClusterGroup)
                                {
                                    Logging.LogCreate().Info(string.Format("Skipping qurey for {0} cluster group.", agent.ClusterGroup));
                                    continue;
                                }

                                foreach (ManagementObject mgmtObj2 in agentClusterGroup)
                                {
                                    try
                                    {
                                        string resourceType = (null == mgmtObj2["Type"]) ? "" : (string)mgmtObj2["Type"];

                                        // This type is compared case-sensitively, unlike the IP
                                        // type checks in the group queries.
                                        if (resourceType.Equals("IP Address"))
                                        {
                                            ManagementBaseObject agentIpPrivateProperties = (ManagementBaseObject)mgmtObj2["PrivateProperties"];

                                            agent.BackupAgentIP = (null == agentIpPrivateProperties["Address"])
                                                                      ? ClusterConstants.NotAvailableStringConst
                                                                      : (string)agentIpPrivateProperties["Address"];
                                            agent.SelectedClusterNetwork = (null == agentIpPrivateProperties["Network"])
                                                                     ? ClusterConstants.NotAvailableStringConst
                                                                     : (string)agentIpPrivateProperties["Network"];
                                            agent.BackupAgentMask = (null == agentIpPrivateProperties["SubnetMask"])
                                                                        ? ClusterConstants.NotAvailableStringConst
                                                                        : (string)agentIpPrivateProperties["SubnetMask"];

                                            // We found the one agent's owner IP instance, so break out of loop
                                            break;
                                        }
                                    }
                                    catch (Exception) { }
                                }
                            }

                            agent.BackupAgentServiceName = serviceName;

                            clusterGroupAgentList.Add(agent);
                        }
                    }
                }
                else
                {
                    Logging.LogCreate().Error("Unable to retrieve the cluster group agent information because the WMI query returned an invalid collection.");
                }
            }
            catch (Exception e)
            {
                // On any failure the list is emptied before the wrapped exception is rethrown. A
                // later read of WmiClusterGroupAgents then returns the empty list without querying
                // again.
                clusterGroupAgentList.Clear();
                string err = "Unable to retrieve cluster group agent information for the following reason: " + e.Message;
                Logging.LogCreate().Error(err);
                throw new Exception(err);
            }

            // Finding no matching agent is only a warning. The empty list is cached.
            if (clusterGroupAgentList.Count < 1)
            {
                Logging.LogCreate().Warn(string.Format("Unable to retrieve any cluster group agent information for the plug-in associated with pin file: '{0}'.", avAgentInfo.PinFile));
            }
        }

        /// <summary>
        /// DoesBackupAgentExist
        /// </summary>
        /// <returns></returns>
        internal bool DoesClusterAgentResourceExist()
        {
            bool exists = false;

            try
            {
                // Reads the cached list without querying. If it was never filled, the null access
                // is caught and false is returned.
                if (clusterGroupAgentList.Count > 0)
                {
                    exists = true;
                }
            }
            catch
            {
                exists = false;
            }

            return exists;
        }

        /// <summary>
        /// Query for cluster group info for all resource groups on this node
        /// </summary>
        internal void QueryClusterGroupServices(string whereClauseFilter = "")
        {
            Logging.LogCreate().Debug(MethodBase.GetCurrentMethod().Name);
            clusterGroupServiceList = new List<MSClusterGroupService>();
            try
            {
                ConnectionOptions options = new ConnectionOptions();
                options.Authentication = AuthenticationLevel.PacketPrivacy;

                // Replaces the shared scope with a connection to \\LocalNodeName\root\mscluster,
                // so LocalNodeName must be set first. Later cached queries in this class then use
                // this connection too.
                scope = new ManagementScope(@"\\" + LocalNodeName + "\\root\\mscluster", options);
                scope.Connect();

                ObjectQuery query = new ObjectQuery("SELECT * FROM MSCluster_ResourceGroup");
                ManagementObjectSearcher searcher =
                    new ManagementObjectSearcher(scope, query);

                ManagementObjectCollection clusterGroupServices = searcher.Get();

                if (clusterGroupServices != null)
                {
                    foreach (ManagementObject queryObj in clusterGroupServices)
                    {
                        MSClusterGroupService clusterGroupService = new MSClusterGroupService();

                        // Missing numeric properties default to 0, and missing strings default to
                        // the not-available constant.
                        clusterGroupService.AutoFailbackType = (null == queryObj["AutoFailbackType"])
                                                                   ? 0
                                                                   : Convert.ToUInt64(queryObj["AutoFailbackType"]);
                        clusterGroupService.Caption = (null == queryObj["Caption"])
                                                          ? ClusterConstants.NotAvailableStringConst
                                                          : (string)queryObj["Caption"];
                        clusterGroupService.Characteristics = (null == queryObj["Characteristics"])
                                                                  ? 0
                                                                  : Convert.ToUInt64(queryObj["Characteristics"]);
                        clusterGroupService.Description = (null == queryObj["Description"])
                                                              ? ClusterConstants.NotAvailableStringConst
                                                              : (string)queryObj["Description"];
                        clusterGroupService.FailbackWindowEnd = (null == queryObj["FailbackWindowEnd"])
                                                                    ? 0
                                                                    : Convert.ToInt64(queryObj["FailbackWindowEnd"]);
                        clusterGroupService.FailbackWindowStart = (null == queryObj["FailbackWindowStart"])
                                                                      ? 0
                                                                      : Convert.ToInt64(
                                                                            queryObj["FailbackWindowStart"]);
                        clusterGroupService.FailoverPeriod = (null == queryObj["FailoverPeriod"])
                                                                 ? 0
                                                                 : Convert.ToUInt64(queryObj["FailoverPeriod"]);
                        clusterGroupService.FailoverThreshold = (null == queryObj["FailoverThreshold"])
                                                                    ? 0
                                                                    : Convert.ToInt64(queryObj["FailoverThreshold"]);
                        clusterGroupService.Flags =
                            (null == queryObj["Flags"]) ? 0 : Convert.ToUInt64(queryObj["Flags"]);
                        clusterGroupService.InstallDate = (null == queryObj["InstallDate"])
                                                              ? ClusterConstants.NotAvailableStringConst
                                                              : (string)queryObj["InstallDate"];
                        clusterGroupService.Name = (null == queryObj["Name"])
                                                       ? ClusterConstants.NotAvailableStringConst
                                                       : (string)queryObj["Name"];
                        // PersistentState here, and IsCore below, are false when the value is
                        // null.
                        clusterGroupService.PersistentState = (null != queryObj["PersistentState"]) &&
                                                              Convert.ToBoolean(queryObj["PersistentState"]);
                        // A missing State becomes 0, which MSClusterGroupServiceListCheck treats
                        // as online.
                        clusterGroupService.State =
                            (null == queryObj["State"]) ? 0 : Convert.ToUInt32(queryObj["State"]);
                        Logging.LogCreate().Debug(String.Format("{0} service state is: '{1}'", clusterGroupService.Name, clusterGroupService.State.ToString()));
                        clusterGroupService.Status = (null == queryObj["Status"])
                                                         ? ClusterConstants.NotAvailableStringConst
                                                         : (string)queryObj["Status"];

                        // OS dependecy checking because of changes in wmi attributes
                        if (OS.Version >= new Version(6, 1))
                        {
                            // DefaultOwner, GroupType and Priority are read from 6.1 on; Id,
                            // IsCore, OwnerNode and StatusInformation from 6.2 on. Fields not read
                            // keep MSClusterGroupService's defaults.
                            clusterGroupService.DefaultOwner = (null == queryObj["DefaultOwner"])
                                                                   ? 0
                                                                   : Convert.ToUInt64(queryObj["DefaultOwner"]);
                            clusterGroupService.GroupType = (null == queryObj["GroupType"])
                                                                ? 0
                                                                : Convert.ToUInt64(queryObj["GroupType"]);
                            clusterGroupService.Priority = (null == queryObj["Priority"])
                                                               ? 0
                                                               : Convert.ToUInt64(queryObj["Priority"]);

                            Logging.LogCreate().Debug("Detect File Server Resouce group, search if client is already installed.");
                            // List.Contains compares whole names, so this is true only when an
                            // associated resource's Name equals one of the two prefixes exactly.
                            // FillFSParameters can still set IsInstalled later by a substring test
                            // on Generic Service paths.
                            List<string> tmpResourceNames = GetAssociatorsOf(queryObj.ToString());

                            clusterGroupService.IsInstalled = tmpResourceNames.Contains(ClusterConstants.clusterServiceResourcePrefix) || tmpResourceNames.Contains(ClusterConstants.oldClusterServiceResourcePrefix);
                            Logging.LogCreate().Debug(String.Format("Is installed in {0}, was set to {1}", MethodBase.GetCurrentMethod().Name, clusterGroupService.IsInstalled.ToString()));

                            if (OS.Version >= new Version(6, 2))
                            {
                                clusterGroupService.Id = (null == queryObj["Id"])
                                                             ? ClusterConstants.NotAvailableStringConst
                                                             : (string)queryObj["Id"];
                                clusterGroupService.IsCore = (null != queryObj["IsCore"]) &&
                                                             Convert.ToBoolean(queryObj["IsCore"]);
                                clusterGroupService.OwnerNode = (null == queryObj["OwnerNode"])
                                                                    ? ClusterConstants.NotAvailableStringConst
                                                                    : (string)queryObj["OwnerNode"];
                                clusterGroupService.StatusInformation = (null == queryObj["StatusInformation"])
                                                                            ? 0
                                                                            : Convert.ToUInt64(
                                                                                queryObj["StatusInformation"]);
                            }
                        }
                        else
                        {
                            // Below 6.1 the GroupType property is not read, so every group is
                            // given GroupType 100.
                            clusterGroupService.GroupType = 100;
                        }

                        // FillFSParameters adds volumes, DNS names, IP addresses and install
                        // details from the group's associators. GetDNSNameFromClusterResource then
                        // runs a second associator query for DnsName.
                        FillFSParameters(ref clusterGroupService, queryObj);
                        clusterGroupService.DnsName = GetDNSNameFromClusterResource(queryObj);
                        // Only online groups whose name is not yet in the list are added.
                        if (MSClusterGroupServiceListCheck(clusterGroupService))
                        {
                            clusterGroupServiceList.Add(clusterGroupService);
                            Logging.LogCreate()
                                  .Debug(String.Format("Next service '{0}' has been added into list.",
                                                       clusterGroupService.Name));
                        }
                        else
                        {
                            Logging.LogCreate()
                                  .Debug(String.Format("Next service '{0}' has been skipped.",
                                                       clusterGroupService.Name));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // On failure the list is cleared and the exception rethrown, so
                // QueryClusterFileServices does not run.
                clusterGroupServiceList.Clear();
                string err = "Unable to retrieve cluster group services information for the following reason: " +
                             e.Message;
                Logging.LogCreate().Error(err);
                throw new Exception(err);
            }
            
            Logging.LogCreate().Debug(string.Format("Proceed with additional search for 'File Server' cluster services"));
            // Runs after the main loop, so its file server entries are checked against the groups
            // already added and duplicates by name are dropped.
            QueryClusterFileServices();
        }

        /// <summary>
        /// Query for cluster services group info for file server resource on windows 2008 (GroupType=114)
        /// </summary>
        internal void QueryClusterFileServices()
        {
            Logging.LogCreate().Debug(MethodBase.GetCurrentMethod().Name);

            // This can be called on its own; it creates the list when QueryClusterGroupServices
            // has not.
            if (clusterGroupServiceList == null)
            {
                Logging.LogCreate().Debug("clusterGroupServiceList is empty so create new one.");
                clusterGroupServiceList = new List<MSClusterGroupService>();
            }
            try
            {
                ConnectionOptions options = new ConnectionOptions();
                options.Authentication = AuthenticationLevel.PacketPrivacy;

                // Connects to the local namespace, unlike QueryClusterGroupServices, which
                // addresses LocalNodeName, and replaces the shared scope.
                scope = new ManagementScope(wmiClusterNameSpaceLocalNode, options);
                scope.Connect();

                // Selecting from this class also returns instances of its subclasses, which is why
                // each object is filtered by its Type or its class below.
                ObjectQuery query = new ObjectQuery("SELECT * FROM MSCluster_logicalelement");
                Logging.LogCreate().Debug(String.Format("Query: {0}", query.ToString()));
                ManagementObjectSearcher searcher =
                    new ManagementObjectSearcher(scope, query);

                ManagementObjectCollection clusterGroupServices = searcher.Get();

                if (clusterGroupServices != null)
                {
                    foreach (object asObj in clusterGroupServices)
                    {
                        // Each object is cast and handled in its own try block, so one failing
                        // object does not end the scan.
                        ManagementObject queryObj = (ManagementObject)asObj;
                        try
                        {
                            List<string> propertiesCollection = new List<string>();
                            // Takes resources whose Type is 'File Server'. When OS.Version is
                            // exactly 6.0, it also takes every resource group object. Objects
                            // without a Type property can qualify only through the second test.
                            if ((PropertyContains(queryObj.Properties, "Type", ref propertiesCollection) && ((string)queryObj["Type"]).Equals("File Server")) ||
                                (OS.Version.Major == 6 && OS.Version.Minor == 0 && queryObj.ToString().Contains("MSCluster_ResourceGroup")))
                            {
                                MSClusterGroupService clusterGroupService = new MSClusterGroupService();
                                // A missing name becomes the not-installed constant.
                                clusterGroupService.Name = (null == queryObj["Name"])
                                                               ? ClusterConstants.NotInstalledStringConst
                                                               : (string)queryObj["Name"];

                                //skipp cluster group resources (2016 bug?) 
                                if (clusterGroupService.Name.Equals(ClusterConstants.availableStorage) || clusterGroupService.Name.Equals(ClusterConstants.clusterGroup))
                                {
                                    Logging.LogCreate().Debug(string.Format("Skipping general serices {0}", clusterGroupService.Name));
                                    continue;
                                }
                                // Without a State property, State keeps MSClusterGroupService's
                                // default, which the list check then judges.
                                if (propertiesCollection.Contains("State"))
                                {
                                    clusterGroupService.State = Convert.ToUInt32(queryObj["State"]);
                                    Logging.LogCreate().Debug(string.Format("{0} File service state is: '{1}'", clusterGroupService.Name,clusterGroupService.State.ToString()));
                                }
                                
                                clusterGroupService.GroupType = 100;

                                // partOfGroup starts as "True", so GetFromClusterResource searches
                                // the associators for the owning resource group. It comes back as
                                // that group's name, or as "False" when the object is itself a
                                // group.
                                string partOfGroup = "True";

                                ManagementObject resourceGroup = null;
                                clusterGroupService.DnsName = GetFromClusterResource(queryObj, ref partOfGroup, ref resourceGroup, ref clusterGroupService);
                                // resourceGroup is the owning group, or the object itself when
                                // that is a group. If nothing was found it stays null;
                                // GetAssociatorsOf then catches the failure and returns an empty
                                // list, so no parameters are filled.
                                FillFSParameters(ref clusterGroupService, resourceGroup);
                                clusterGroupService.PartOfGroup = partOfGroup;
                                // A resource found inside a group is renamed after the group, so
                                // the duplicate check below compares group names.
                                if (!partOfGroup.Equals("False"))
                                {
                                    Logging.LogCreate().Debug(string.Format("Change service name to '{0}', because '{0}' contains File Server resource '{1}'.", partOfGroup, clusterGroupService.Name));
                                    clusterGroupService.Name = partOfGroup;
                                }

                                Logging.LogCreate()
                                    .Debug(String.Format(
                                        "Group type: '{2}'. Next File server added to service list: '{0}' of cluster resources '{1}', dnsName: '{3}', var folder: '{4}'",
                                        clusterGroupService.Name,
                                        queryObj.ToString(),
                                        clusterGroupService.GroupType.ToString(),
                                        clusterGroupService.DnsName,
                                        clusterGroupService.VarFolder));

                                if (MSClusterGroupServiceListCheck(clusterGroupService))
                                {
                                    clusterGroupServiceList.Add(clusterGroupService);
                                    Logging.LogCreate()
                                        .Debug(String.Format("Next service '{0}' has been added into list.",
                                                             clusterGroupService.Name));
                                }
                                else
                                {
                                    Logging.LogCreate()
                                        .Debug(String.Format("Next service '{0}' has been skipped.",
                                                             clusterGroupService.Name));
                                }
                            }
                        }
                        catch (ManagementException exp)
                        {
                            // A property that does not exist (ManagementStatus.NotFound) skips the
                            // object. Other management errors are swallowed without logging.
                            if (exp.ErrorCode.Equals(ManagementStatus.NotFound))
                            {
                                Logging.LogCreate().Debug(String.Format("Get property not found, so skipping resource {0}", queryObj.ToString()));
                                continue;
                            }
                        }
                        catch (System.Exception exp)
                        {
                            Logging.LogCreate().Debug(String.Format("Get property error: {0}, skipping resource {1}", exp.ToString(), queryObj.ToString()));
                        }
                    }
                }
                else
                {
                    Logging.LogCreate().Debug("Query return empty collection.");
                }
            }
            catch (Exception e)
            {
                // On failure the whole list is cleared, including entries from
                // QueryClusterGroupServices, before the exception is rethrown.
                clusterGroupServiceList.Clear();
                string err = "Unable to retrieve cluster group services information for the following reason: " +
                             e.Message;
                Logging.LogCreate().Error(err);
                throw new Exception(err);
            }
        }

        internal void ClearPluginsData()
        {
            // Empties and nulls every cache except clusterList, so the next accessor read queries
            // WMI again. The cluster list and LocalNodeName are kept.
            if (clusterNodeList != null)
            {
                clusterNodeList.Clear();
                clusterNodeList = null;
            }
            if (clusterNetworkList != null)
            {
                clusterNetworkList.Clear();
                clusterNetworkList = null;
            }
            if (clusterNetworkInterfaceList != null)
            {
                clusterNetworkInterfaceList.Clear();
                clusterNetworkInterfaceList = null;
            }
            if (clusterCsvList != null)
            {
                clusterCsvList.Clear();
                clusterCsvList = null;
            }
            if (sqlGroupList != null)
            {
                sqlGroupList.Clear();
                sqlGroupList = null;
            }
            if (sharepointGroupList != null)
            {
                sharepointGroupList.Clear();
                sharepointGroupList = null;
            }
            if (availabilityGroupList != null)
            {
                availabilityGroupList.Clear();
                availabilityGroupList = null;
            }
            if (clusterGroupAgentList != null)
            {
                clusterGroupAgentList.Clear();
                clusterGroupAgentList = null;
            }
            if (clusterGroupServiceList != null)
            {
                clusterGroupServiceList.Clear();
                clusterGroupServiceList = null;
            }
        }

        /// <summary>
        /// MSClusterGroupServiceListCheck
        /// </summary>
        /// <returns></returns>
        private bool MSClusterGroupServiceListCheck(MSClusterGroupService tmpService)
        {
            Logging.LogCreate().Debug(MethodBase.GetCurrentMethod().Name);
            if (tmpService == null)
                return false;

            // A State of 0 counts as online. Any other value is logged with its
            // ResourceGroupCurrentState name and rejected.
            bool NewServiceIsOnline = tmpService.State == 0;

            if (!NewServiceIsOnline)
            {
                Logging.LogCreate().Warn(String.Format(ClusterConstants.clusterStateError, tmpService.Name, ((MSClusterGroupService.ResourceGroupCurrentState)tmpService.State).ToString()));
            }
            else
            {
                // Duplicates are found by name, ignoring case, against the entries already in
                // clusterGroupServiceList, so the first group with a given name wins.
                foreach (MSClusterGroupService clusterService in clusterGroupServiceList)
                {
                    if (clusterService.Name.Equals(tmpService.Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        Logging.LogCreate().Debug(String.Format("Skip service '{0}', because it is already part of Group Service list.",clusterService.Name));
                        return false;
                    }
                }
            }

            return NewServiceIsOnline;
        }

        /// <summary>
        /// FillFSParameters
        /// </summary>
        /// <returns></returns>
        private void FillFSParameters(ref MSClusterGroupService tmpService, ManagementObject mgmtObj)
        {
            Logging.LogCreate().Debug("Detect File Server Resource group, search if client is already installed.");

            // Goes through GetAssociatorsOf, which also reconnects the shared scope to the local
            // namespace.
            List<ManagementObject> resourceNames = GetAssociatorsOf(mgmtObj);
            List<string> properties;
            foreach (ManagementObject activeResGrpItem in resourceNames)
            {
                properties = new List<string>();
                // PropertyContains runs first in this condition, so properties holds the object's
                // property names for the else-if tests below even when the type is not Physical
                // Disk.
                if (PropertyContains(activeResGrpItem.Properties, "Type",ref properties) && (string)activeResGrpItem["Type"] == "Physical Disk")
                {

                    // Only disks whose DriveLetter came back non-empty are added to Volumes.
                    ShareDisk disk = GetPathOfResource(activeResGrpItem.ToString());
                    if (!string.IsNullOrEmpty(disk.DriveLetter))
                    {
                        tmpService.Volumes.Add(disk);
                    }
                }
                else if (!tmpService.IsInstalled && properties.Contains("Type") && (string)activeResGrpItem["Type"] == "Generic Service")
                {
                    // The install test looks for a cluster service prefix anywhere in the resource
                    // path. Once it is true, later Generic Service resources are not checked.
                    tmpService.IsInstalled = activeResGrpItem.ToString().Contains(ClusterConstants.clusterServiceResourcePrefix)
                        || activeResGrpItem.ToString().Contains(ClusterConstants.oldClusterServiceResourcePrefix);
                    if (tmpService.IsInstalled && properties.Contains("PrivateProperties"))
                    {
                        // The parameter constants are trimmed of leading and trailing '-' and '='
                        // characters so they can be found inside the split StartupParameters
                        // pieces. For instance, --abc= would be searched as abc.
                        tmpService.VarFolder = GetParamFrom((ManagementBaseObject)activeResGrpItem["PrivateProperties"], ClusterConstants.varDirParameter.Trim(new char[] { '-', '=' }));

                        tmpService.SysDir = GetParamFrom((ManagementBaseObject)activeResGrpItem["PrivateProperties"], ClusterConstants.sysDirParameter.Trim(new char[] { '-', '=' }));
                    }
                }
                //For resolving dns name
                else if (properties.Contains("Type") && (string)activeResGrpItem["Type"] == "Network Name")
                {
                    ManagementBaseObject activeNodePrivateProperty =
                        (ManagementBaseObject)activeResGrpItem["PrivateProperties"];

                    if (activeNodePrivateProperty != null)
                    {
                        string dnsName = (string)activeNodePrivateProperty["DnsName"];

                        tmpService.DnsNames.Add(dnsName);
                        Logging.LogCreate().Debug(String.Format("{0} is Network Name and private props was detected {1}", activeResGrpItem.ToString(), dnsName));

                    }
                }
                else if (properties.Contains("Type") && (string)activeResGrpItem["type"] == "IP Address")
                {
                    ManagementBaseObject activeNodePrivateProperty =
                        (ManagementBaseObject)activeResGrpItem["PrivateProperties"];

                    if (activeNodePrivateProperty != null)
                    {
                        string ipaddress = (string)activeNodePrivateProperty["Address"];

                        tmpService.IpAddresses.Add(ipaddress);
                        Logging.LogCreate().Debug(String.Format("{0} is IP Address and private props was detected {1}", activeResGrpItem.ToString(), ipaddress));
                    }
                }
                else
                {
                    Logging.LogCreate().Debug(string.Format("Item '{0}' was skipped.", activeResGrpItem.ToString()));
                }
            } 
        }

        /// <summary>
        /// PropertyContains
        /// </summary>
        /// <param name="propertiesCol"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        private bool PropertyContains(PropertyDataCollection propertiesCol, string property)
        {
            // Convenience overload that throws away the collected property names.
            List<string> tmpColect = new List<string>();
            return PropertyContains(propertiesCol, property, ref tmpColect);
        }

        /// <summary>
        /// PropertyContains
        /// </summary>
        /// <param name="propertiesCol"></param>
        /// <param name="property"></param>
        /// <param name="propertyColList"></param>
        /// <returns></returns>
        private bool PropertyContains(PropertyDataCollection propertiesCol, string property, ref List<string> propertyColList)
        {
            // Appends every property name of the object to the caller's list, then checks
            // membership, case-sensitively. The list is not cleared, so callers pass a fresh list
            // for each object.
            foreach (PropertyData item in propertiesCol)
            {
                propertyColList.Add(item.Name);
            }

            return propertyColList.Contains(property);
        }

        /// <summary>
        /// GetParamFrom
        /// </summary>
        /// <param name="privateProperty"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private string GetParamFrom(ManagementBaseObject privateProperty, string parameter)
        {
            string result = string.Empty;
            try
            {
                // Only the StartupParameters private property is parsed. An absent or empty value
                // returns an empty string.
                string startupParameters = PropertyContains(privateProperty.Properties, "StartupParameters") ? (string)privateProperty["StartupParameters"] : string.Empty;

                if (string.IsNullOrEmpty(startupParameters))
                {
                    return result;
                }

                // Splits on " --" (a space, then two dashes), so a piece boundary needs a space
                // before the dashes. The first piece keeps its leading dashes, which the TrimStart
                // below removes.
                List<string> splitedParameters = new List<string>(startupParameters.Split(new string[] { " --" }, System.StringSplitOptions.None));
                Logging.LogCreate().Debug(String.Format("Startup parametrs: {0}", startupParameters.Trim()));

                // Uses the first piece that contains the name anywhere, keeps the text between the
                // first and second '=', and trims the quotes. Example: --a=1 --abc="X" with
                // parameter abc gives the pieces --a=1 and abc="X", and the result is X.
                string parameterWithDash = splitedParameters.Find(x => x.Contains(parameter)).TrimStart(new char[] { '-' }).Trim();

                string parameterWithDoubleQuotch = parameterWithDash.Split(new char[] { '=' })[1].Trim(new char[] { '"' });
                result = parameterWithDoubleQuotch;
                Logging.LogCreate().Debug(String.Format("{0} parameters: {1}", parameter, result));
            }
            catch (Exception exp)
            {
                // No matching piece, or a piece without '=', throws and is logged here. The method
                // then returns an empty string.
                Logging.LogCreate().Info(String.Format(ClusterConstants.getStartUpParameterFailed, parameter, exp.ToString()));
            }

            return result;
        }

        /// <summary>
        /// GetAssociatorsOf
        /// </summary>
        /// <param name="manageobject"></param>
        /// <returns></returns>
        private List<ManagementObject> GetAssociatorsOf(ManagementObject manageobject)
        {
            List<ManagementObject> queryCollection = new List<ManagementObject>();
            try
            {
                ConnectionOptions options = new ConnectionOptions();
                options.Authentication = AuthenticationLevel.PacketPrivacy;

                // Each call reconnects the shared scope field to the local cluster namespace,
                // replacing any remote or node-specific connection made earlier.
                scope = new ManagementScope(wmiClusterNameSpaceLocalNode, options);
                scope.Connect();

                // The doubled braces in the format string produce literal braces, giving
                // ASSOCIATORS OF {path}.
                ObjectQuery query = new ObjectQuery(String.Format("ASSOCIATORS OF {{{0}}}", manageobject.ToString()));
                Logging.LogCreate().Debug(String.Format("Query: {0}", query.QueryString));
                ManagementObjectSearcher searcher =
                    new ManagementObjectSearcher(scope, query);

                ManagementObjectCollection col = searcher.Get();

                if (col != null)
                {
                    foreach (ManagementObject mgmtObj in col)
                    {
                        queryCollection.Add(mgmtObj);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged at Debug level, and the objects gathered so far are
                // returned.
                Logging.LogCreate().Debug(String.Format("{0} failed with next error {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return queryCollection;
        }

        /// <summary>
        /// GetDNSNameFromClusterResource
        /// </summary>
        /// <param name="mgmtObj"></param>
        /// <returns></returns>
        private string GetDNSNameFromClusterResource(ManagementObject mgmtObj)
        {
            string dnsname = string.Empty;
            // The holders passed by ref are throw-aways. An empty groupOwner means no owning-group
            // search is made, and only the returned DNS name is used: the last Network Name's
            // DnsName, or the not-installed constant when there is none.
            ManagementObject managementResourceGroup = null;
            MSClusterGroupService clusterServiceHandler = new MSClusterGroupService();

            return GetFromClusterResource(mgmtObj, ref dnsname, ref managementResourceGroup, ref clusterServiceHandler); 
        }
        
        /// <summary>
        /// GetAssociatorsOf
        /// </summary>
        /// <param name="manageobject"></param>
        /// <returns></returns>
        private List<string> GetAssociatorsOf(string manageobject)
        {
            List<string> queryCollection = new List<string>();
            try
            {
                ConnectionOptions options = new ConnectionOptions();
                options.Authentication = AuthenticationLevel.PacketPrivacy;

                // Replaces the shared scope field with a local cluster namespace connection, as
                // the other overload does.
                scope = new ManagementScope(wmiClusterNameSpaceLocalNode, options);
                scope.Connect();


                ObjectQuery query = new ObjectQuery(String.Format("ASSOCIATORS OF {{{0}}}", manageobject));
                Logging.LogCreate().Debug(String.Format("Query: {0}", query.QueryString));
                ManagementObjectSearcher searcher =
                    new ManagementObjectSearcher(scope, query);

                ManagementObjectCollection col = searcher.Get();


                if (col != null)
                {
                    foreach (ManagementBaseObject mgmtObj in col)
                    {
                        // An associator without a Name value throws here and ends the loop. The
                        // names gathered before it are returned.
                        queryCollection.Add(mgmtObj["Name"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.LogCreate().Debug(String.Format("{0} failed with next error {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return queryCollection;
        }

        /// <summary>
        /// GetFromClusterResource.
        /// </summary>
        /// <param name="mgmtObj"></param>
        /// <returns></returns>
        private string GetFromClusterResource(ManagementObject mgmtObj, ref string groupOwner, ref ManagementObject groupOwnerObj, ref MSClusterGroupService clusterservicehandler)
        {
            // Starts from the not-installed constant, which is returned when no Network Name
            // resource with private properties is found.
            string dnsname = ClusterConstants.NotInstalledStringConst;
            if (mgmtObj == null)
            {
                groupOwner = "False";
                return dnsname;
            }
            
            try
            {
                // A resource group is its own owner: groupOwnerObj becomes the object and
                // groupOwner becomes "False", which also turns off the owning-group search in the
                // loop below.
                if (((string)mgmtObj["__CLASS"]).Equals("MSCluster_ResourceGroup", StringComparison.InvariantCultureIgnoreCase))
                {
                    groupOwnerObj = mgmtObj;
                    groupOwner = "False";
                }
            }
            catch (Exception)
            {
                Logging.LogCreate().Debug("Retriving CLASS failed...");
                groupOwner = "False";
                return dnsname;
                
            }
            
            Logging.LogCreate().Debug(MethodBase.GetCurrentMethod().Name);
            // Following properties were introduced with Win2008
            if (OS.Version.Major >= 6 && OS.Version.Minor >= 0)
            {
                string queryString = "ASSOCIATORS OF {" + mgmtObj.ToString() + "}";
                
                // Builds its own searcher from a path string on \\LocalNodeName\root\mscluster.
                // The shared scope field is not touched, but LocalNodeName must be filled.
                ManagementObjectSearcher mgmtObjSearcher = new ManagementObjectSearcher(@"\\" + LocalNodeName + @"\root\mscluster", queryString);
                Logging.LogCreate().Debug(string.Format("scope: {0}, query: {1}", @"\\" + LocalNodeName + @"\root\mscluster", queryString));

                using (mgmtObjSearcher) {
                    using (ManagementObjectCollection mgmtObjCollection = mgmtObjSearcher.Get()) {
                        if (mgmtObjCollection != null)
                        {
                            foreach (ManagementObject resourceGroupItem in mgmtObjCollection)
                            {
                                try
                                {
                                    string className = (string)resourceGroupItem["__CLASS"];

                                    //Finding the DNSname and OwnerObj
                                    if (className.Equals("Mscluster_Resource", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        string resGrpType = (string)resourceGroupItem["Type"];
                        
                                        // Every Network Name adds its DnsName to DnsNames. With
                                        // several, the returned dnsname is the last one seen.
                                        if (resGrpType.Equals("Network Name", StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            ManagementBaseObject activeNodePrivateProperty = (ManagementBaseObject)resourceGroupItem["PrivateProperties"];
                                            if (activeNodePrivateProperty != null)
                                            {
                                                dnsname = (string)activeNodePrivateProperty["DnsName"];
                                                clusterservicehandler.DnsNames.Add(dnsname);
                                                Logging.LogCreate().Debug(String.Format("{0} is Network Name and private props was detected {1}", resourceGroupItem.ToString(), dnsname));

                                            }
                                        }
                                        if (resGrpType.Equals("IP Address", StringComparison.InvariantCultureIgnoreCase)
                                            || resGrpType.Equals("IPv6 Address", StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            ManagementBaseObject activeNodePrivateProperty = (ManagementBaseObject)resourceGroupItem["PrivateProperties"];
                                            if (activeNodePrivateProperty != null)
                                            {
                                                string ipaddress = (string)activeNodePrivateProperty["Address"];

                                                clusterservicehandler.IpAddresses.Add(ipaddress);
                                                Logging.LogCreate().Debug(String.Format("{0} is IP Address and private props was detected {1}", resourceGroupItem.ToString(), ipaddress));
                                            }
                                        }

                                    }
                                    else if (groupOwner.Equals("True") &&
                                        className.Equals("MSCluster_ResourceGroup", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        // This runs only while groupOwner is still "True". The
                                        // first associated resource group with a Name becomes the
                                        // owner; after that groupOwner holds the name, or "False"
                                        // when Name is missing, and this test stops matching.
                                        groupOwner = PropertyContains(resourceGroupItem.Properties, "Name")
                                                         ? (string)resourceGroupItem["Name"]
                                                         : "False";
                                        Logging.LogCreate().Debug(String.Format("Group owner was set to {0}", groupOwner));
                                        if (groupOwner != "False")
                                        {
                                            groupOwnerObj = resourceGroupItem;
                                            Logging.LogCreate().Debug(String.Format("Group Owner obj was set to {0}", groupOwnerObj));
                                        }
                                    }
                                }
                                catch (System.Exception exp)
                                {
                                    // A failure on one associator is logged, and the remaining
                                    // associators are still read.
                                    Logging.LogCreate().Debug(String.Format("Get cluster resource failed with error {0}", exp.Message));
                                }

                            }
                        }
                    }
                }
            }
            return dnsname;
        }

        /// <summary>
        /// Get Cluster based File Server Info
        /// </summary>
        /// <returns></returns>
        private List<ClusterFileServer> GetFileServersMain(string hostName, bool isByCluster)
        {
            List<ClusterFileServer> fileServers = new List<ClusterFileServer>();
            ManagementObjectSearcher mgmtObjSearcher = null;
            ManagementObjectCollection mgmtObjCollection = null;

            // Example: hostName "." gives \\.\root\mscluster, the local machine, while a node name
            // gives that node's namespace.
            string fullComputerNamePath = @"\\" + hostName + @"\" + wmiClusterNameSpaceLocalNode;

            try
            {
                if (isByCluster)
                {
                    Logging.LogCreate().Info(String.Format("Get all the file servers under all the nodes of the cluster owned by {0}", hostName));
                }
                else
                {
                    Logging.LogCreate().Info(String.Format("Get the File Servers in host {0}", hostName));
                }
                ConnectionOptions options = new ConnectionOptions();
                options.Authentication = AuthenticationLevel.PacketPrivacy;

                // Replaces the shared scope field, so later cached queries go to this host's
                // namespace.
                scope = new ManagementScope(fullComputerNamePath, options);
                scope.Connect();

                Logging.LogCreate().Info(String.Format("Connected with the management scope. Start executing the query."));
                // Different Cluster have GroupType=100 and few have GroupType=114
                string queryString = "Select Name, OwnerNode, GroupType from mscluster_resourcegroup where grouptype=100 Or grouptype=114";
                // Groups of either type value in the WHERE clause are returned. The cluster-wide
                // path keeps every result, while the host path filters by owner below.
                ObjectQuery query = new ObjectQuery(queryString);
                mgmtObjSearcher = new ManagementObjectSearcher(scope, query);
                mgmtObjCollection = mgmtObjSearcher.Get();
                Logging.LogCreate().Info(String.Format("Finished executing the query."));

                Logging.LogCreate().Debug(String.Format("Start iterating query collection got from WMI."));
                foreach (ManagementObject mo in mgmtObjCollection)
                {

                    ClusterFileServer fileServer = new ClusterFileServer();

                    fileServer.Name = (null == mo["Name"])
                                          ? ClusterConstants.NotAvailableStringConst
                                          : mo["Name"].ToString();

                    // Following properties were introduced with Win2008
                    if (OS.Version >= new Version(6, 1))
                    {
                        // Maps to eCluSvcResGrpType_FileServer enum
                        fileServer.Type = (null == mo["GroupType"])
                                              ? ClusterConstants.NotAvailableStringConst
                                              : mo["GroupType"].ToString();

                        // Following properties were introduced with Win2008R2
                        if (OS.Version >= new Version(6, 2))
                        {
                            fileServer.OwnerNode = (null == mo["OwnerNode"])
                                                       ? ClusterConstants.NotAvailableStringConst
                                                       : mo["OwnerNode"].ToString();
                        }
                    }
                    Logging.LogCreate().Info(String.Format("Got the File Server- Name {0} Owner Node {1}", fileServer.Name, fileServer.OwnerNode));

                    if (isByCluster)
                    {
                        fileServers.Add(fileServer);
                    }
                    else
                    {
                        // Host filtering compares OwnerNode with hostName through ToLower.
                        // OwnerNode is read only when OS.Version is at least 6.2; below that it
                        // holds ClusterFileServer's default.
                        if (fileServer.OwnerNode.ToLower() == hostName.ToLower())
                        {
                            fileServers.Add(fileServer);
                        }

                    }
                }
                Logging.LogCreate().Debug(String.Format("Finished iterating query collection got from WMI."));

            }
            catch (Exception e)
            {
                // Failures are logged and rethrown as a plain Exception with the method name and
                // message. The finally block still disposes the searcher and collection.
                string err = System.Reflection.MethodInfo.GetCurrentMethod().Name + " : " + e.Message;
                Logging.LogCreate().Error(string.Format("Failed to get the file servers : {0}", err));
                throw new Exception(err);
            }
            finally
            {
                if (null != mgmtObjSearcher)
                {
                    mgmtObjSearcher.Dispose();
                }
                if (null != mgmtObjCollection)
                {
                    mgmtObjCollection.Dispose();
                }
            }

            Logging.LogCreate().Info(String.Format("Finished getting the file servers."));
            return fileServers;
        }
        /// <summary>
        /// GetClusterOwner
        /// </summary>
        /// <returns></returns>
        private string GetClusterOwner(string clusterName)
        {
            ManagementObjectSearcher mgmtObjSearcher = null;
            ManagementObjectCollection mgmtObjCollection = null;
            string fullComputerNamePath = wmiClusterNameSpaceLocalNode;
            try
            {
                if (clusterName.Length == 0)
                {
                    Logging.LogCreate().Info("Get the owner of the current cluster");
                }
                else
                {
                    Logging.LogCreate().Info(String.Format("Get the owner of the cluster {0}", clusterName));
                }
                ConnectionOptions options = new ConnectionOptions();
                options.Authentication = AuthenticationLevel.PacketPrivacy;

                // Uses the local namespace and replaces the shared scope field.
                scope = new ManagementScope(fullComputerNamePath, options);
                scope.Connect();

                // The cluster name is escaped before it goes into the quoted WQL literal.
                string queryString = "Select * from mscluster_cluster where Name='" + EscapeWqlString(clusterName) + "'";

                ObjectQuery query = new ObjectQuery(queryString);
                mgmtObjSearcher = new ManagementObjectSearcher(scope, query);
                mgmtObjCollection = mgmtObjSearcher.Get();
                foreach (ManagementObject mo in mgmtObjCollection)
                {
                    // Returns the __SERVER system property of the first matching cluster object.
                    // The finally block still disposes the searcher and collection.
                    return mo["__SERVER"].ToString();
                }

            }
            catch (Exception e)
            {
                string err = System.Reflection.MethodInfo.GetCurrentMethod().Name + " : " + e.Message;
                Logging.LogCreate().Error(string.Format("Failed to get the cluster owner : {0}", e.Message));
                throw new Exception(err);
            }
            finally
            {
                if (null != mgmtObjSearcher)
                {
                    mgmtObjSearcher.Dispose();
                }
                if (null != mgmtObjCollection)
                {
                    mgmtObjCollection.Dispose();
                }
            }
            // null means no cluster with that name was found. GetFileServerByCluster then falls
            // back to the local machine.
            return null;
        }

        /// <summary>
        /// Escapes a value for use inside a quoted WQL string literal
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeWqlString(string value)
        {
            // null and empty input are returned unchanged.
            if (string.IsNullOrEmpty(value))
                return value;
            // Backslashes are doubled first, then each single quote gets a backslash. The other
            // order would also double the backslash just added before each quote. Example: a\b'c
            // becomes a\\b\'c.
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// Private method for issuing the query and validating the response
        /// </summary>
        /// <param name="queryString"></param>
        /// <param name="nodename"></param>
        /// <returns>The query result collection. Null on error</returns>
        private ManagementObjectCollection QueryPropertyCollection(string queryString, string nodename = "")
        {

            // Refuses to query when the shared scope is missing or disconnected. Otherwise it uses
            // whichever scope was connected last, local or remote.
            if (!IsWMIConnectionValid())
            {
                Logging.LogCreate().Error("Unable to perform WMI queries because our WMI namespace/scope object is invalid.");
                return null;
            }

            ManagementObjectCollection queryCol = null;

            try
            {
                ObjectQuery query = new ObjectQuery(queryString);
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
                // Get runs the query. A failure is logged with the full exception and null is
                // returned, the same as for an invalid scope, and callers treat null like an empty
                // collection.
                queryCol = searcher.Get();
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error(String.Format("Query object {0}, return next error: {1}, so return empty collection.", queryString, e.ToString()));
            }

            return queryCol;
        }
    }
}

namespace RENRILIO.FENDABEX.WMI.MSCluster
{
    /// <summary>
    /// Kind of storage the cluster plug-in is configured for. The wizard sets it from the chosen
    /// plug-in and configuration option, and ClusterDataProvider reads CSV data only when it is CSV.
    /// </summary>
    public enum ClusterStorageType
    {
        /// <summary>
        /// Not determined yet.
        /// </summary>
        Unknown,

        /// <summary>
        /// Classic failover cluster disks.
        /// </summary>
        Failover,

        /// <summary>
        /// Cluster shared volumes (C:\ClusterStorage).
        /// </summary>
        CSV,

        /// <summary>
        /// SMB file shares (UNC paths).
        /// </summary>
        SMB,

        /// <summary>
        /// Both cluster shared volumes and SMB file shares.
        /// </summary>
        CSV_SMB
    }

    /// <summary>
    /// State of a cluster node. The values mirror MSCluster_Node.State, which ClusterDataProvider
    /// casts from uint; a missing state is read as uint.MaxValue, which wraps to Unknown (-1).
    /// </summary>
    public enum ClusterNodeState
    {
        Unknown = -1,
        Up = 0,
        Down = 1,
        Paused = 2,
        Joining = 3,

        /// <summary>
        /// Not a WMI value: used by the wizard's test data for nodes without the client.
        /// </summary>
        NotInstalled = 4
    }

    /// <summary>
    /// Role of a cluster network. The values mirror MSCluster_Network.Role (0 None, 1 InternalUse,
    /// 2 ClientAccess, 3 InternalAndClient), which ClusterDataProvider casts from int. The member
    /// names, including the "Netwrok" spelling, are those the callers use.
    /// </summary>
    public enum ClusterNetworkRole
    {
        ClusterNetwrokRoleNone = 0,
        ClusterNetwrokRoleInternalUse = 1,
        ClusterNetworkRoleInternalAndClient = 3
    }

    /// <summary>
    /// State of a cluster network. The values mirror MSCluster_Network.State (-1 Unknown,
    /// 0 Unavailable, 1 Down, 2 Partitioned, 3 Up), which ClusterDataProvider casts from uint.
    /// </summary>
    public enum ClusterNetworkState
    {
        Unavailable = 0,
        Up = 3
    }

    /// <summary>
    /// Which cluster virtual machines ClusterDataProvider.GetClusterVMsForBrowse lists.
    /// </summary>
    public enum VmBrowseType
    {
        /// <summary>
        /// Every virtual machine resource.
        /// </summary>
        ShowAll,

        /// <summary>
        /// Only virtual machines stored on cluster shared volumes.
        /// </summary>
        ShowCSV
    }
}

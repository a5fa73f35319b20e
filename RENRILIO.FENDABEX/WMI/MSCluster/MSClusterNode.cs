namespace RENRILIO.FENDABEX.WMI.MSCluster
{
    /// <summary>
    /// A cluster node, as read from the WMI class MSCluster_Node.
    /// </summary>
    public class MSClusterNode
    {
        public string Name { get; set; }

        public ClusterNodeState State { get; set; }

        /// <summary>
        /// Major version of the node's operating system (6 when WMI does not give it).
        /// </summary>
        public uint MajorVersion { get; set; }

        /// <summary>
        /// Minor version of the node's operating system (0 when WMI does not give it).
        /// </summary>
        public uint MinorVersion { get; set; }

        /// <summary>
        /// Whether this node owns the cluster. Not read from WMI; set by its creator.
        /// </summary>
        public bool IsClusterOwner { get; set; }
    }
}

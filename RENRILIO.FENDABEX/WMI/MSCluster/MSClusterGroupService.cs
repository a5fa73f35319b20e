using System.Collections.Generic;

namespace RENRILIO.FENDABEX.WMI.MSCluster
{
    /// <summary>
    /// A cluster resource group, as read from the WMI class MSCluster_ResourceGroup, plus the data
    /// ClusterDataProvider derives from its resources (DNS names, IP addresses, disks and the
    /// installed agent's folders). The wizard's ClusterGroupService copies every member.
    /// </summary>
    public class MSClusterGroupService
    {
        /// <summary>
        /// Type of a resource group; the values are those of MSCluster_ResourceGroup.GroupType
        /// (CLUSGROUP_TYPE).
        /// </summary>
        public enum ClusterGroupTypes
        {
            FileServer = 100,
            GenericService = 108,
            Unknown = 9999
        }

        /// <summary>
        /// State of a resource group; the values are those of MSCluster_ResourceGroup.State.
        /// </summary>
        public enum ResourceGroupCurrentState
        {
            Unknown = -1,
            Online = 0,
            Offline = 1,
            Failed = 2,
            PartialOnline = 3,
            Pending = 4
        }

        public ulong AutoFailbackType { get; set; }

        public string Caption { get; set; }

        public ulong Characteristics { get; set; }

        public ulong DefaultOwner { get; set; }

        public string Description { get; set; }

        public long FailbackWindowEnd { get; set; }

        public long FailbackWindowStart { get; set; }

        public ulong FailoverPeriod { get; set; }

        public long FailoverThreshold { get; set; }

        public ulong Flags { get; set; }

        /// <summary>
        /// Raw group type; see ClusterGroupTypes.
        /// </summary>
        public ulong GroupType { get; set; }

        public string Id { get; set; }

        public string InstallDate { get; set; }

        public bool IsCore { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Last DNS name found among the group's Network Name resources.
        /// </summary>
        public string DnsName { get; set; }

        /// <summary>
        /// DNS names of all the group's Network Name resources.
        /// </summary>
        public List<string> DnsNames { get; set; } = new List<string>();

        /// <summary>
        /// Addresses of all the group's IP Address and IPv6 Address resources.
        /// </summary>
        public List<string> IpAddresses { get; set; } = new List<string>();

        public string OwnerNode { get; set; }

        public bool PersistentState { get; set; }

        public ulong Priority { get; set; }

        /// <summary>
        /// Raw group state; see ResourceGroupCurrentState (0 is online).
        /// </summary>
        public ulong State { get; set; }

        public string Status { get; set; }

        public ulong StatusInformation { get; set; }

        /// <summary>
        /// For a File Server resource, the name of the resource group that holds it, or "False"
        /// when it is a group itself or none was found.
        /// </summary>
        public string PartOfGroup { get; set; } = "False";

        /// <summary>
        /// Var folder of the installed Garladex agent resource, if any.
        /// </summary>
        public string VarFolder { get; set; }

        /// <summary>
        /// Sys folder of the installed Garladex agent resource, if any.
        /// </summary>
        public string SysDir { get; set; }

        /// <summary>
        /// Physical disks of the group that have a drive letter or mount point.
        /// </summary>
        public List<ShareDisk> Volumes { get; set; } = new List<ShareDisk>();

        /// <summary>
        /// Whether a Garladex agent resource is installed in the group.
        /// </summary>
        public bool IsInstalled { get; set; }
    }
}

using System.Collections.Generic;

namespace RENRILIO.FENDABEX.WMI.MSCluster
{
    /// <summary>
    /// A SQL Server AlwaysOn availability group resource and its listener.
    /// </summary>
    public class MSAvailabilityGroup
    {
        /// <summary>
        /// Collects the DNS names and IP addresses of the group's resource group. A field, not a
        /// property, because ClusterDataProvider passes it by ref.
        /// </summary>
        public MSClusterGroupService ClusterGroupService = new MSClusterGroupService();

        /// <summary>
        /// Name of the availability group: the network name without its DNS-name suffix.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Name of the Garladex agent resource already registered for the group, if any.
        /// </summary>
        public string ResourceName { get; set; }

        /// <summary>
        /// Node that currently owns the listener.
        /// </summary>
        public string CurrentOwner { get; set; }

        /// <summary>
        /// Name of the cluster resource group that holds the availability group.
        /// </summary>
        public string ClusterGroup { get; set; }

        /// <summary>
        /// Name of the listener's Network Name resource.
        /// </summary>
        public string ResourceNetworkName { get; set; }

        /// <summary>
        /// DNS names of the listeners.
        /// </summary>
        public List<string> Listeners { get; set; } = new List<string>();

        /// <summary>
        /// Whether a Garladex agent resource already exists for the group.
        /// </summary>
        public bool IsInUse { get; set; }

        /// <summary>
        /// Possible owner nodes of the listener.
        /// </summary>
        public List<string> Nodes { get; set; } = new List<string>();
    }
}

using System.Collections.Generic;

namespace RENRILIO.FENDABEX.WMI.MSCluster
{
    /// <summary>
    /// A cluster network, as read from the WMI class MSCluster_Network.
    /// </summary>
    public class MSClusterNetwork
    {
        public string Name { get; set; }

        public string Address { get; set; }

        public string AddressMask { get; set; }

        public ClusterNetworkState State { get; set; }

        public ClusterNetworkRole Role { get; set; }

        public List<string> Ipv4Addresses { get; set; } = new List<string>();

        public List<string> Ipv6Addresses { get; set; } = new List<string>();

        /// <summary>
        /// Starts empty; ClusterDataProvider appends the WMI values to it.
        /// </summary>
        public List<string> Ipv4PrefixLengths { get; set; } = new List<string>();

        /// <summary>
        /// Starts empty; ClusterDataProvider appends the WMI values to it.
        /// </summary>
        public List<string> Ipv6PrefixLengths { get; set; } = new List<string>();
    }
}

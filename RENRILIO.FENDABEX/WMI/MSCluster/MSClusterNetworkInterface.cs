namespace RENRILIO.FENDABEX.WMI.MSCluster
{
    /// <summary>
    /// A cluster network interface, as read from the WMI class MSCluster_NetworkInterface.
    /// </summary>
    public class MSClusterNetworkInterface
    {
        public string Adapter { get; set; }

        public string AdapterId { get; set; }

        public string Address { get; set; }

        public string DeviceId { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Name of the cluster network the interface belongs to.
        /// </summary>
        public string Network { get; set; }

        /// <summary>
        /// Name of the cluster node the interface belongs to.
        /// </summary>
        public string Node { get; set; }

        public string[] IPv4AddressArray { get; set; }

        public string[] IPv6AddressArray { get; set; }
    }
}

namespace RENRILIO.FENDABEX.WMI.MSCluster
{
    /// <summary>
    /// A cluster, as read from the WMI class MSCluster_Cluster.
    /// </summary>
    public class MSCluster
    {
        public string Name { get; set; }

        public string Status { get; set; }

        /// <summary>
        /// Type of administrative access point (0 means none, as on an IP-less DAG). Only valid
        /// when AccessPointSupported is true.
        /// </summary>
        public uint AdminAccessPoint { get; set; }

        /// <summary>
        /// Whether AdminAccessPoint could be read. It starts true and is cleared when the
        /// property does not exist (before Windows 2012 R2).
        /// </summary>
        public bool AccessPointSupported { get; set; } = true;
    }
}

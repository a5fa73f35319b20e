namespace RENRILIO.FENDABEX.WMI.MSCluster
{
    /// <summary>
    /// A cluster shared volume, as read from the WMI class MSCluster_ClusterSharedVolume.
    /// </summary>
    public class MSClusterCSV
    {
        /// <summary>
        /// Mount path of the volume (for example C:\ClusterStorage\Volume1).
        /// </summary>
        public string Name { get; set; }

        public string VolumeName { get; set; }

        /// <summary>
        /// Name of the node that owns the volume.
        /// </summary>
        public string OwnerNode { get; set; }

        public int BackupState { get; set; }
    }
}

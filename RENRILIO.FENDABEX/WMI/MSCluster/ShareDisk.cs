using System.Collections.Generic;

namespace RENRILIO.FENDABEX.WMI.MSCluster
{
    /// <summary>
    /// A shared cluster disk of a resource group, with the drive letters or mount points of its
    /// partitions.
    /// </summary>
    public class ShareDisk
    {
        /// <summary>
        /// Name of the cluster resource.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// ID of the MSCluster_Disk.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Drive letter or mount point of the disk (one partition).
        /// </summary>
        public string DriveLetter { get; set; }

        /// <summary>
        /// Drive letters or mount points of every partition of the disk.
        /// </summary>
        public List<string> DriveLetters { get; set; } = new List<string>();

        /// <summary>
        /// Describes the disk for log messages.
        /// </summary>
        public override string ToString()
        {
            return "Name = " + Name +
                   ", ID = " + ID +
                   ", DriveLetter = " + DriveLetter +
                   ", DriveLetters = " + (null == DriveLetters ? string.Empty : string.Join(", ", DriveLetters));
        }
    }
}

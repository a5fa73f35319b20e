using System.Collections.Generic;

namespace RENRILIO.FENDABEX.WMI.MSCluster
{
    /// <summary>
    /// The online resource group of a clustered SQL Server instance.
    /// </summary>
    public class MSSqlGroup
    {
        public string Name { get; set; }

        /// <summary>
        /// Node that currently owns the group.
        /// </summary>
        public string CurrentOwner { get; set; }

        /// <summary>
        /// Names of the group's Network Name resources.
        /// </summary>
        public List<string> Listeners { get; set; } = new List<string>();

        /// <summary>
        /// Whether a Garladex agent resource already exists in the group.
        /// </summary>
        public bool IsInUse { get; set; }

        /// <summary>
        /// Possible owner nodes of the group.
        /// </summary>
        public List<string> Nodes { get; set; } = new List<string>();

        public List<ShareDisk> ShareDisks { get; set; } = new List<ShareDisk>();

        /// <summary>
        /// Collects the DNS names and IP addresses of the group.
        /// </summary>
        public MSClusterGroupService ClusterGroupService { get; set; } = new MSClusterGroupService();

        /// <summary>
        /// Adds a node to Nodes.
        /// </summary>
        /// <param name="node">Name of the node</param>
        /// <returns>False when the node was already listed, in which case nothing is added</returns>
        public bool AddNode(string node)
        {
            if (Nodes.Contains(node))
            {
                return false;
            }

            Nodes.Add(node);
            return true;
        }

        /// <summary>
        /// Adds a disk to ShareDisks.
        /// </summary>
        /// <param name="disk">The disk</param>
        public void AddShareDisk(ShareDisk disk)
        {
            ShareDisks.Add(disk);
        }
    }
}

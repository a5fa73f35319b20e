using System.Collections.Generic;

namespace RENRILIO.FENDABEX.WMI.MSCluster
{
    /// <summary>
    /// An online resource group holding the SQL Server used by SharePoint.
    /// </summary>
    public class MSSharepointGroup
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
        /// Collects the IP addresses of the group.
        /// </summary>
        public MSClusterGroupService ClusterGroupService { get; set; } = new MSClusterGroupService();

        /// <summary>
        /// Adds a listener name to Listeners.
        /// </summary>
        /// <param name="listener">Name of the Network Name resource</param>
        public void AddListener(string listener)
        {
            Listeners.Add(listener);
        }
    }
}

/*
 * Extends AvailabilityGroup with the group's shared disks. The constructor hands the name,
 * listeners, in-use flag, nodes, service name, current owner and cluster group service to the
 * base, then keeps the disk list.
 */
using RENRILIO.FENDABEX.WMI.MSCluster;
using System.Collections.Generic;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    internal class SharepointGroup : AvailabilityGroup
    {
        /// <summary>
        /// Holds the caller's list itself, not a copy, so later edits to that list show here.
        /// </summary>
        List<ShareDisk> _shareDisks;

        internal List<ShareDisk> ShareDisks { get => _shareDisks; set => _shareDisks = value; }

        internal SharepointGroup(
            string name,
            List<string> listeners,
            bool isInUse,
            List<string> nodes,
            string serviceName,
            string currentOwner,
            List<ShareDisk> disks,
            MSClusterGroupService clusterGroupService
            )
            : base(
                  name, 
                  listeners, 
                  isInUse, 
                  nodes,
                  serviceName,
                  currentOwner,
                  clusterGroupService
                  )
        {
            ShareDisks = disks;
        }
    }
}

/*
 * Describes a cluster availability group that also carries shared disks, adding a single disk name
 * and a list of ShareDisk entries to AvailabilityGroup. The internal constructors pass the group
 * data to the base class and keep the disk list. ToInfoString builds a one-line summary from the
 * base members and the disk list.
 */
using System.Collections.Generic;
using RENRILIO.FENDABEX.WMI.MSCluster;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI {
	internal class SqlGroup : AvailabilityGroup {
		#region Fields

		private string
			shareDisk;

		private List<ShareDisk>
			shareDisks;

		#endregion
		#region Properties

		public string ShareDisk {
			get { return shareDisk; }
			set { shareDisk = value; }
		}

		public List<ShareDisk> ShareDisks {
			get { return shareDisks; }
			set { shareDisks = value; }
		}
		#endregion

		#region Constructors and destructor
		private SqlGroup() {
			ShareDisk = "";
			ShareDisks.Clear();
		}

		internal SqlGroup(string name, List<string> listeners, bool isInUse, List<string> nodes, string serviceName, string currentOwner,
						  List<ShareDisk> disks, MSClusterGroupService clusterGroupService)
			: base(name, listeners, isInUse, nodes, serviceName, currentOwner, clusterGroupService) {
			// Stores the caller's list reference, so later changes to that list show up in this
			// group.
			ShareDisks = disks;
		}

		internal SqlGroup(string name, List<string> listeners, bool isInUse, List<string> nodes, List<ShareDisk> disks)
			: base(name, listeners, isInUse, nodes, string.Empty) {
			ShareDisks = disks;
		}
		#endregion

		#region Output functions

		public override string ToInfoString() {
			// The single ShareDisk name is not part of this summary; only the ShareDisks list is.
			string result = "Name = " + Name + ", Listener = " + Listeners.ToString() + ", Service name = " + ServiceName.ToString() +
							", Nodes = " + NodeNames.ToString() + ", Disks: " + ShareDisks.ToString();
			return result;
		}
		#endregion
	}
}	

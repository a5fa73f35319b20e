/*
 * Records a snapshot identifier and whether the snapshot is a user snapshot.
 */
using System.Xml;
using System.Xml.Serialization;
using RENRILIO.FENDABEX.WMI.Common;
using RENRILIO.FENDABEX.WMI.MSCluster;
using RENRILIO.FENDABEX.WMI.HyperV;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.Common.Logging;

namespace RENRILIO.FENDABEX.WMI.Virtualization {
    [XmlRoot(ElementName = "VmInstance", IsNullable = false)]
    public class VmInstance {
		private string snapid = string.Empty;
		private bool isusersnap = false;

		[XmlAttribute]	
        public string SnapId {
			get {
                return snapid;
			}
			set {
                snapid = value;
			}
		}

        /// <summary>
        /// This property has no Xml attribute, so XmlSerializer writes it as a child element rather
        /// than an attribute.
        /// </summary>
        public bool IsUserSnap {
			get {
                return isusersnap;
			}
			set {
                isusersnap = value;
			}
		}

    }
}

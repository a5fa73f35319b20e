/*
 * Describes one extent as an unsigned 64-bit offset and length. Both are written as XML
 * attributes, default to zero and are stored as given with no range checks.
 */
using System.Xml;
using System.Xml.Serialization;
using RENRILIO.FENDABEX.WMI.Common;
using RENRILIO.FENDABEX.WMI.MSCluster;
using RENRILIO.FENDABEX.WMI.HyperV;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.Common.Logging;

namespace RENRILIO.FENDABEX.WMI.Virtualization {
    [XmlRoot(ElementName = "RCTExtents", IsNullable = false)]
    public class RCTExtents {
		private ulong offset = 0;
		private ulong length = 0;

		[XmlAttribute]	
        public ulong Offset {
			get {
                return offset;
			}
			set {
                offset = value;
			}
		}

		[XmlAttribute]
        public ulong Length {
			get {
                return length;
			}
			set {
                length = value;
			}
		}

	}
}

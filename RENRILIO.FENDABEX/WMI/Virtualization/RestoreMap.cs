/*
 * Pairs a restore source path with its destination. HypervVm.FindDestination looks up a
 * destination by case-insensitive source match, findTargetBaseVHD takes the first entry whose
 * source has a vhd or vhdx extension, and any entry makes IsRedirectedRestore true.
 */
using System.Xml;
using System.Xml.Serialization;
using RENRILIO.FENDABEX.WMI.Common;
using RENRILIO.FENDABEX.WMI.MSCluster;
using RENRILIO.FENDABEX.WMI.HyperV;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.Common.Logging;

namespace RENRILIO.FENDABEX.WMI.Virtualization {
    [XmlRoot(ElementName = "RestoreMap", IsNullable = false)]
    public class RestoreMap {
		private string restoreSource = string.Empty;
		private string restoreDestination = string.Empty;

		[XmlAttribute]	
        public string RestoreSource {
			get {
                return restoreSource;
			}
			set {
                restoreSource = value;
			}
		}

		[XmlAttribute]
        public string RestoreDestination {
			get {
                return restoreDestination;
			}
			set {
                restoreDestination = value;
			}
		}

	}
}

/*
 * Holds one key/value string pair, written as two XML attributes. HypervVm keeps a list of these
 * as RctIdsMap.
 */
using System.Xml;
using System.Xml.Serialization;
using RENRILIO.FENDABEX.WMI.MSCluster;
using RENRILIO.FENDABEX.WMI.HyperV;
using RENRILIO.FENDABEX.Common;

namespace RENRILIO.FENDABEX.WMI.Virtualization {
    [XmlRoot(ElementName = "StringToStringMapEntry", IsNullable = false)]
    public class StringToStringMapEntry {
		private string key = string.Empty;
		private string value = string.Empty;

		[XmlAttribute]	
        public string Key {
			get {
                return key;
			}
			set {
                key = value;
			}
		}

		[XmlAttribute]
        public string Value {
			get {
			    return value;
			}
			set {
			    // Inside a setter, the name value means the incoming argument, so this. is needed
			    // to reach the field. The getter has no such argument and returns the field
			    // directly.
			    this.value = value;
			}
		}
	}
}

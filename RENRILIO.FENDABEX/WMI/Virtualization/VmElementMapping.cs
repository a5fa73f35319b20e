/*
 * Describes one VM element to restore: its source, its destination and an element type string, all
 * written as XML attributes. HypervVm uses the destination of the first entry whose type is
 * exactly "VM Configuration" as its target configuration directory.
 */
using System.Xml;
using System.Xml.Serialization;
using RENRILIO.FENDABEX.WMI.Common;
using RENRILIO.FENDABEX.WMI.MSCluster;
using RENRILIO.FENDABEX.WMI.HyperV;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.Common.Logging;

namespace RENRILIO.FENDABEX.WMI.Virtualization {
    [XmlRoot(ElementName = "VmElementMapping", IsNullable = false)]
    public class VmElementMapping {
		private string restoreSource = string.Empty;
		private string restoreDestination = string.Empty;
        private string elementType = string.Empty;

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
        
        /// <summary>
        /// The type is free text, and this class does not restrict its values.
        /// </summary>
        [XmlAttribute]
        public string ElementType {
			get {
                return elementType;
			}
			set {
                elementType = value;
			}
		}
	}
}

/*
 * Pairs an original file name with the name it was renamed to, both written as XML attributes and
 * defaulting to empty strings. HypervVm carries a list of these in RenamedFileNamesList, and
 * nothing here checks either value.
 */
using System.Xml;
using System.Xml.Serialization;
using RENRILIO.FENDABEX.WMI.Common;
using RENRILIO.FENDABEX.WMI.MSCluster;
using RENRILIO.FENDABEX.WMI.HyperV;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.Common.Logging;

namespace RENRILIO.FENDABEX.WMI.Virtualization {
    [XmlRoot(ElementName = "RenamedFileNames", IsNullable = false)]
    public class RenamedFileNames {
		private string originalfilename = string.Empty;
		private string renamedfilename = string.Empty;

		[XmlAttribute]	
        public string OriginalFileName {
			get {
                return originalfilename;
			}
			set {
                originalfilename = value;
			}
		}

		[XmlAttribute]
        public string RenamedFileName {
			get {
                return renamedfilename;
			}
			set {
                renamedfilename = value;
			}
		}
	}
}

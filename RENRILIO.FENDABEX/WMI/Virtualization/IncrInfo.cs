/*
 * Holds the child disk file list for a VM, written inside one wrapping element. HypervVm reports a
 * VM as incremental only when this list exists and has at least one entry.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using RENRILIO.FENDABEX.WMI.Common;
using RENRILIO.FENDABEX.WMI.MSCluster;
using RENRILIO.FENDABEX.WMI.HyperV;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.Common.Logging;

namespace RENRILIO.FENDABEX.WMI.Virtualization {
    [XmlRoot(ElementName = "IncrInfo", IsNullable = false)]
    public class IncrInfo {
		private List<ChildVhdFile> avhdFileList = null;

        [XmlArray]
        public List<ChildVhdFile> AvhdFileList {
			get {
                return avhdFileList;
			}
			set {
                avhdFileList = value;
			}
		}

	}
}

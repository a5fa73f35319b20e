/*
 * Wraps one file path string so XmlSerializer writes it as a FilePathName attribute on a FilePath
 * element; HypervVm keeps a list of these in its ConfigFilesList.
 */
using System.Xml;
using System.Xml.Serialization;
using RENRILIO.FENDABEX.WMI.Common;
using RENRILIO.FENDABEX.WMI.MSCluster;
using RENRILIO.FENDABEX.WMI.HyperV;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.Common.Logging;

namespace RENRILIO.FENDABEX.WMI.Virtualization {
    [XmlRoot(ElementName = "FilePath", IsNullable = false)]
    public class FilePath {
		private string filePathName = string.Empty;

		[XmlAttribute]
        public string FilePathName {
			get {
                return filePathName;
			}
			set {
                filePathName = value;
			}
		}
	}
}

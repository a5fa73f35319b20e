/*
 * Checks that XMLSerialization turns HypervVm lists into XML strings and back, that a VM's
 * SerialisedAttributes list limits which members are written, and that XML it cannot read gives
 * null instead of throwing. No StandInRun is made here, since none of these calls reads the sample
 * state.
 */
using System.Collections.Generic;
using RENRILIO.FENDABEX.WMI.Virtualization;
using RENRILIO.FENDABEX.XML.Serialization;
using Xunit;

namespace RENRILIO.Tests.Library
{
    /// <summary>
    /// The VM lists handed between the wizard's helpers as XML strings.
    /// </summary>
    public class XmlSerializationTests
    {
        [Fact]
        public void VmListRoundTripsAndHonoursTheAttributeFilter()
        {
            HypervVm vm = new HypervVm { VmName = "vm1", CsvGroupName = "Cluster Group", OS = "Windows Server 2016" };
            List<HypervVm> back = XMLSerialization.DeserializeHyperVVms(XMLSerialization.SerializeHypervVMList(new List<HypervVm> { vm }));
            Assert.Single(back);
            Assert.Equal("vm1", back[0].VmName);
            Assert.Equal("Cluster Group", back[0].CsvGroupName);
            Assert.Equal("Windows Server 2016", back[0].OS);

            // With a filter only the named members are written.
            vm.SerialisedAttributes = new List<string> { "VmName" };
            string xml = XMLSerialization.SerializeHypervVMList(new List<HypervVm> { vm });
            // Members are written as XML attributes, so the value shows up as VmName="vm1".
            Assert.Contains("VmName=\"vm1\"", xml);
            Assert.DoesNotContain("CsvGroupName", xml);
            Assert.DoesNotContain("Windows Server 2016", xml);
        }

        [Fact]
        public void UnreadableXmlGivesNull()
        {
            // Both well-formed XML with the wrong root and text that cannot be parsed at all give
            // null.
            Assert.Null(XMLSerialization.DeserializeHyperVVms("<notAList/>"));
            Assert.Null(XMLSerialization.DeserializeVhdMap("<"));
        }
    }
}

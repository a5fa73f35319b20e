/*
 * Checks Cimv2DataProvider's per-node reads against the sample nodes: operating system name and
 * version, virtual-machine detection, an installed product's path, installed-product and role
 * lookups, and a file server's shares. Each test instance makes its own StandInRun, and the
 * collection attribute keeps these tests from running in parallel with the others that share the
 * sample state.
 */
using System.Linq;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.WMI.CIMv2;
using Xunit;

namespace RENRILIO.Tests.Library
{
    /// <summary>
    /// Cimv2DataProvider reading the sample nodes through \\node\root\cimv2.
    /// </summary>
    [Collection(StandInRun.Collection)]
    public class Cimv2DataProviderTests
    {
        private const string Node2 = "STANDIN-NODE2";
        private readonly StandInRun run = new StandInRun();
        private readonly Cimv2DataProvider provider = new Cimv2DataProvider();

        [Fact]
        public void ReadsANodesSystemProductsAndRoles()
        {
            // Only the text up to the bar is checked, so whatever the returned name carries after
            // it is left free.
            Assert.StartsWith("Microsoft Windows Server 2016 Datacenter|", provider.GetOSName(Node2));
            Assert.Equal("10.0.14393", provider.GetOSVersion(Node2));
            Assert.True(provider.IsVirtualMachine(Node2));
            Assert.Equal(@"C:\Program Files\avs\", provider.GetProductPath(Node2, ClusterConstants.baseClientName));
            Assert.True(provider.IsProductInstalled(Node2, "Contoso Garladex Backup Plug-in for SQL"));
            // A shorter name that the installed product's name starts with is not counted as
            // installed, so the lookup matches the whole name.
            Assert.False(provider.IsProductInstalled(Node2, "Contoso Garladex Backup Plug-in"));
            Assert.True(provider.IsRoleOrFeaturePresent(Node2, "Hyper-V"));
            // An unknown node reads as false rather than throwing.
            Assert.False(provider.IsRoleOrFeaturePresent("STANDIN-NOSUCHNODE", "Hyper-V"));
        }

        [Fact]
        public void FileServerSharesAreReadFromItsOwnerNode()
        {
            Assert.Equal(new[] { "Data", "Profiles" }, provider.GetFileSharesByFileServer("STANDIN-FS").Select(s => s.Name));
            Assert.Equal(@"E:\Profiles", provider.GetFileSharesByFileServer("STANDIN-FS")[1].Path);
        }
    }
}

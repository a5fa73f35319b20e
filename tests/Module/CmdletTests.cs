/*
 * Runs each cmdlet in PowerShell through Pwsh.Run on the sample state and checks what it leaves
 * behind: the cluster group and its resources, the agent services on each node, the client on the
 * backup server and the files written to the var folder. New holds one full New-AvVirtualClient
 * call that several tests start from, so their checks rest on its address, plug-in, network and
 * group name. The absence of an "error:" line means Pwsh.Run found nothing in $Error.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace RENRILIO.Tests.Module
{
    /// <summary>
    /// The five cmdlets run in PowerShell 7 on a copy of the sample state: what each does to the
    /// cluster, the nodes' services and the backup server.
    /// </summary>
    [Collection(StandInRun.Collection)]
    public class CmdletTests
    {
        /// <summary>
        /// The var folder is reached on the second node through its C$ share, so the tests can read
        /// the files New writes there.
        /// </summary>
        internal const string VarDir = @"\\STANDIN-NODE2\C$\VClients\var";
        /// <summary>
        /// The IPv6 test replaces the address and mask text in this string, so that part must stay
        /// exactly as written.
        /// </summary>
        internal const string New = "New-AvVirtualClient 127.0.0.50 255.0.0.0 '" + VarDir + "' hypervvss 'Cluster Network 1' -GarladexServerIpAddress 127.0.0.20 -ClientNetworkName STANDIN-VC1 -ClusterGroup VC1";
        private readonly StandInRun run = new StandInRun();

        private XElement Group(string name)
        {
            return run.State.Element("cluster").Elements("group").SingleOrDefault(g => (string)g.Attribute("name") == name);
        }

        private XElement Client(string name)
        {
            return run.State.Element("backupServer").Elements("client").SingleOrDefault(c => (string)c.Attribute("name") == name);
        }

        /// <summary>
        /// Names the machines that hold the cluster's agent service, in the state's order.
        /// </summary>
        private string[] AgentServices()
        {
            return run.State.Elements("machine").Elements("service").Where(s => (string)s.Attribute("name") == "Garladex Backup Agent for STANDIN-CLU")
                .Select(s => (string)s.Parent.Attribute("name")).ToArray();
        }

        [Fact]
        public void GetListsTheClusterItsNodesAndTheVirtualClientThatNewMade()
        {
            // The '-----' strings printed between commands split the output into before, the New
            // call, and after.
            string[] output = Pwsh.Run(run, "Get-AvVirtualClient; '-----'; " + New + "; '-----'; Get-AvVirtualClient").Split(new[] { "-----" }, StringSplitOptions.None);

            Assert.Contains("Cluster name  : STANDIN-CLU", output[0]);
            Assert.Contains("Node name[0]  : " + Environment.MachineName, output[0]);
            Assert.Contains("Node name[1]  : STANDIN-NODE2", output[0]);
            // The SQL group's agent resource is not the cluster's virtual client.
            Assert.DoesNotContain("Resource information", output[0]);
            Assert.Contains("Group Name : VC1", output[2]);
            Assert.Contains("Resource Name : Contoso Garladex Backup Agent resource for STANDIN-CLU", output[2]);
            // string.Concat joins the three parts so the error check covers the whole run.
            Assert.DoesNotContain("error:", string.Concat(output));
        }

        [Fact]
        public void NewCreatesTheGroupResourcesAndAgentAndRegistersIt()
        {
            // After New, the two command files it wrote are printed so their arguments can be
            // searched in the output.
            string output = Pwsh.Run(run, New + "; [IO.File]::ReadAllText('" + VarDir + @"\avhypervvss.cmd'); [IO.File]::ReadAllText('" + VarDir + @"\avtar.cmd')");

            Assert.DoesNotContain("error:", output);
            Assert.Contains("Contoso Garladex Backup Agent resource for STANDIN-CLU (Generic Service) : Online", output);
            Assert.Contains("--federated-type=CSV", output);
            Assert.Contains("--browse-csv-only", output);
            XElement group = Group("VC1");
            Assert.All(group.Elements("resource"), r => Assert.Equal("Online", (string)r.Attribute("state")));
            // Resources are created in this order, and the first, the address, is the one that
            // carries the Network property.
            Assert.Equal(new[] { "IP Address", "Network Name", "Generic Service" }, group.Elements("resource").Select(r => (string)r.Attribute("type")));
            Assert.Contains(group.Element("resource").Elements("property"), p => (string)p.Attribute("name") == "Network" && (string)p.Attribute("value") == "Cluster Network 1");
            // The agent service is installed on both nodes, the test machine first.
            Assert.Equal(new[] { Environment.MachineName, "STANDIN-NODE2" }, AgentServices());
            Assert.Equal("/clients", (string)Client("STANDIN-VC1").Attribute("domain"));
        }

        [Fact]
        public void RemoveDeregistersAndRemovesThem()
        {
            string output = Pwsh.Run(run, New + "; Remove-AvVirtualClient VC1; [IO.File]::Exists('" + VarDir + @"\cid.bin')");

            Assert.DoesNotContain("error:", output);
            // The last thing printed is the result of File.Exists for cid.bin, so False means
            // Remove deleted it.
            Assert.EndsWith("False", output.Trim());
            Assert.Null(Group("VC1"));
            Assert.Empty(AgentServices());
            Assert.Null(Client("STANDIN-VC1"));
            // The sample's other client is left in place.
            Assert.NotNull(Client("STANDIN-SQL"));
        }

        [Fact]
        public void NewWithAnIPv6AddressMakesAnIPv6AddressResourceWithItsPrefixLength()
        {
            string output = Pwsh.Run(run, New.Replace("127.0.0.50 255.0.0.0", "::ffff:127.0.0.50 104"));

            Assert.DoesNotContain("error:", output);
            XElement address = Group("VC1").Element("resource");
            Assert.Equal("IPv6 Address", (string)address.Attribute("type"));
            Assert.Contains(address.Elements("property"), p => (string)p.Attribute("name") == "PrefixLength" && (string)p.Attribute("value") == "104");
            // The generic service resource, last in the group, carries the IPv6 address family in
            // its text.
            Assert.Contains("--addr-family=6", Group("VC1").Elements("resource").Last().ToString());
        }

        [Fact]
        public void SetProxyClientWritesTheProxyFlagAndRunsTheHelperServiceAsTheAccount()
        {
            // The second argument becomes WINDOWS_STANDIN_CREDENTIALS, the account and password
            // the prompt is answered with.
            string output = Pwsh.Run(run, @"Set-AvProxyClient STANDIN-NODE2 -InstallProxy $true -ChangeServiceCredentials $true; [IO.File]::ReadAllText('\\STANDIN-NODE2\C$\Program Files\avs\var\avhypervvss.cmd')",
                @"STANDIN\backupuser:Stand-in-Backup1");

            Assert.DoesNotContain("error:", output);
            Assert.Contains("--proxy", output);
            XElement node = run.State.Elements("machine").Single(m => (string)m.Attribute("name") == "STANDIN-NODE2");
            Assert.Equal(@"STANDIN\backupuser", (string)node.Elements("service").Single(s => (string)s.Attribute("name") == "WinClusterSvc").Attribute("account"));
            // Running the service as the account also gives that account the service logon right
            // on the node.
            Assert.Contains(node.Elements("right"), r => (string)r.Attribute("name") == "SeServiceLogonRight");
        }

        [Fact]
        public void SetVirtualClientAcceptsItsParametersAndChangesNothing()
        {
            string before = System.IO.File.ReadAllText(run.StatePath);

            string output = Pwsh.Run(run, "Set-AvVirtualClient ClusSvc -Vardir var -Clustername STANDIN-CLU -IpAddress 127.0.0.50 -NetMask 255.0.0.0 -GarladexServerIpAddress 127.0.0.20 " +
                "-GarladexServerDnsAddress STANDIN-AVS -ClientNetworkName STANDIN-VC1 -GarladexServerPortNumber 28001 -GarladexClientDomain clients -PluginName hypervvss");

            // Set-AvVirtualClient prints nothing and writes no error, and the state file's text is
            // unchanged.
            Assert.Equal(string.Empty, output.Trim());
            Assert.Equal(before, System.IO.File.ReadAllText(run.StatePath));
        }
    }
}

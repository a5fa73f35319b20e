/*
 * Runs the cmdlets in PowerShell through Pwsh.Run with inputs that make them fail. It then checks
 * the error lines Pwsh.Run appends from $Error and compares the sample state with what it was
 * before. The tests count or match those lines exactly, so a change to a cmdlet's error ID or
 * message text breaks them. The checks look up machine, service, cluster and backupServer elements
 * of run.State by name.
 */
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace RENRILIO.Tests.Module
{
    /// <summary>
    /// The cmdlets' error paths: what they report, and that they then leave the cluster, the
    /// services and the backup server as they were.
    /// </summary>
    [Collection(StandInRun.Collection)]
    public class CmdletErrorTests
    {
        private readonly StandInRun run = new StandInRun();

        /// <summary>
        /// Throws if the node is not in the state, but gives null for a service the node lacks.
        /// </summary>
        private XElement Service(string node, string name)
        {
            return run.State.Elements("machine").Single(m => (string)m.Attribute("name") == node).Elements("service").SingleOrDefault(s => (string)s.Attribute("name") == name);
        }

        [Fact]
        public void GetReportsAMissingClusterServiceOrAnUnknownCluster()
        {
            string output = Pwsh.Run(run, "Get-AvVirtualClient -ClusterServiceName NoSuchSvc; Get-AvVirtualClient -MachineName STANDIN-NOSUCH; Get-AvVirtualClient -Clustername NOSUCH-CLU");

            // Both the missing service and the unknown machine give the same not-installed error,
            // so two such lines are expected.
            Assert.Equal(2, output.Split('\n').Count(l => l.StartsWith("error: Cluster Service is not installed,")));
            Assert.Contains("Invalid cluster name \nNOSUCH-CLU", output);
            // No cluster summary is printed for the unknown cluster.
            Assert.DoesNotContain("Cluster name  :", output);
        }

        [Fact]
        public void NewWhoseAgentCannotRegisterFails()
        {
            string output = Pwsh.Run(run, "New-AvVirtualClient 127.0.0.50 255.0.0.0 var avexvss -GarladexServerIpAddress 127.0.0.20 -ClientNetworkName STANDIN-VC1 -GarladexClientDomain nosuch");

            Assert.Contains("error: New-avvirtualClient failed,RENRILIO.Garladex.VirtualClientConfig.InstallGarladexVirtualClient | Failed | Failed to register with garladex server.", output);
            // The failed registration leaves no client of that name on the backup server.
            Assert.Null(run.State.Element("backupServer").Elements("client").SingleOrDefault(c => (string)c.Attribute("name") == "STANDIN-VC1"));
        }

        [Fact]
        public void RemoveOfAGroupWithoutAgentRemovesNothing()
        {
            string before = run.State.Element("cluster").ToString();

            string output = Pwsh.Run(run, "Remove-AvVirtualClient STANDIN-FS; Remove-AvVirtualClient NoSuchGroup; Remove-AvVirtualClient VC1 -ClusterName NOSUCH-CLU");

            Assert.Equal(3, output.Split('\n').Count(l => l.StartsWith("error: Remove-AvVirtualClient,")));
            // Two of the three removes fail at de-registration; the third fails earlier, on the
            // cluster name, which is checked next.
            Assert.Equal(2, output.Split('\n').Count(l => l.EndsWith("| Failed to de-register from garladex server")));
            Assert.Contains("| Failed to get cluster name : NOSUCH-CLU", output);
            Assert.Equal(before, run.State.Element("cluster").ToString());
        }

        [Fact]
        public void ProxyClientWithoutHelperServiceOrAccountChangesNothing()
        {
            string output = Pwsh.Run(run, "Set-AvProxyClient STANDIN-NOSUCH -InstallProxy $true; Set-AvProxyClient STANDIN-NODE2 -ChangeServiceCredentials $true");

            Assert.Contains("error: Wincluster service is not installed, Failed to change Proxy setting on STANDIN-NOSUCH,", output);
            Assert.Contains("error: Failed to change the credentials for the Torritix Garladex Plug-in Service,", output);
            Assert.Equal("LocalSystem", (string)Service("STANDIN-NODE2", "WinClusterSvc").Attribute("account"));
        }
    }
}

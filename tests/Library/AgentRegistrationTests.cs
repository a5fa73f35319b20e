using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.WMI.CIMv2;
using Xunit;

namespace RENRILIO.Tests.Library
{
    /// <summary>
    /// The agent's service, created and started as the library does it, registers with the
    /// sample's backup server and tells the outcome in its log and cid.bin.
    /// </summary>
    [Collection(StandInRun.Collection)]
    public class AgentRegistrationTests
    {
        private const string Service = "Garladex Backup Agent for STANDIN-FS";
        private readonly StandInRun run = new StandInRun();

        private string VarDir { get { return Path.Combine(run.Folder, "var"); } }

        private bool StartAgent(string domain)
        {
            string path = string.Format("\"C:\\Program Files\\avs\\bin\\avagent.exe\" --service --mcsaddr=127.0.0.20 --mcsport=28001 --dpndomain={0} --vardir=\"{1}\" --hostname=STANDIN-FS", domain, VarDir);
            Assert.True(new Cimv2DataProvider().AddWindowsServiceOnNode(Environment.MachineName, Service, path, "Contoso Garladex Backup Agent for STANDIN-FS"));
            return Utility.RestartGarladexHelperService(Service, 3000);
        }

        [Fact]
        public void RegisteredAgentIsAClientOfTheServerAndWritesItsCid()
        {
            Assert.True(StartAgent("/clusters"));

            string[] cid = File.ReadAllLines(Path.Combine(VarDir, "cid.bin"));
            Assert.Equal("STANDIN-AVS", cid[0]);
            XElement client = run.State.Element("backupServer").Elements("client").Single(c => (string)c.Attribute("name") == "STANDIN-FS");
            Assert.Equal("/clusters", (string)client.Attribute("domain"));
            Assert.Equal(cid[1], (string)client.Attribute("cid"));
            string registered = File.ReadAllLines(Path.Combine(VarDir, "avagent.log")).Last();
            DateTime.ParseExact(registered.Substring(0, ClusterConstants.LogFileDateTimeFormat.Length), ClusterConstants.LogFileDateTimeFormat, CultureInfo.InvariantCulture);
            Assert.Contains("Registration succeeded", registered);
        }

        [Fact]
        public void AgentInAnUnknownDomainFailsWithItsCode()
        {
            Assert.True(StartAgent("/nosuch"));

            Assert.Contains(ClusterConstants.AvagentInvalidDomainErrorCode, File.ReadAllLines(Path.Combine(VarDir, "avagent.log")).Last());
            Assert.False(File.Exists(Path.Combine(VarDir, "cid.bin")));
        }
    }
}

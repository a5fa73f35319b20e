using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RENRILIO.FENDABEX.Common;
using Xunit;

namespace RENRILIO.Tests.Library
{
    /// <summary>
    /// UserAuthentication.ValidateUser as the proxy and Hyper-V workflows call it for the helper
    /// service: the prompt is answered from WINDOWS_STANDIN_CREDENTIALS (stubs/native).
    /// </summary>
    [Collection(StandInRun.Collection)]
    public class UserAuthenticationTests
    {
        private const string Prompt = "WINDOWS_STANDIN_CREDENTIALS";
        private const string Account = @"STANDIN\backupuser";
        private readonly StandInRun run = new StandInRun();

        [Fact]
        public void AGoodAccountRunsTheServiceOnTheProxyNodeWithTheLogonRight()
        {
            Environment.SetEnvironmentVariable(Prompt, Account + ":Stand-in-Backup1");

            Assert.True(UserAuthentication.ValidateUser("STANDIN-NODE2", "WinClusterSvc"));
            Assert.Equal(Account, ServiceAccount("STANDIN-NODE2"));
            Assert.Equal(new[] { "SeServiceLogonRight" }, Rights("STANDIN-NODE2"));
            Assert.Equal("LocalSystem", ServiceAccount(Environment.MachineName));
            Assert.Empty(Rights(Environment.MachineName));
        }

        [Fact]
        public void AGoodAccountRunsTheServiceOnEveryHyperVNode()
        {
            Environment.SetEnvironmentVariable(Prompt, Account + ":Stand-in-Backup1");

            Assert.True(UserAuthentication.ValidateUser(new[] { Environment.MachineName, "STANDIN-NODE2" }, "WinClusterSvc"));
            foreach (string node in new[] { Environment.MachineName, "STANDIN-NODE2" })
            {
                Assert.Equal(Account, ServiceAccount(node));
                Assert.Equal(new[] { "SeServiceLogonRight" }, Rights(node));
            }
        }

        [Theory]
        [InlineData(Account + ":wrong-password")]
        [InlineData(null)]
        public void AWrongPasswordOrACancelledPromptIsRefusedAndChangesNothing(string answer)
        {
            Environment.SetEnvironmentVariable(Prompt, answer);
            string before = File.ReadAllText(run.StatePath);

            Assert.False(UserAuthentication.ValidateUser("STANDIN-NODE2", "WinClusterSvc"));
            Assert.False(UserAuthentication.ValidateUser(new[] { "STANDIN-NODE2" }, "WinClusterSvc"));
            Assert.Equal(before, File.ReadAllText(run.StatePath));
        }

        private XElement Machine(string name)
        {
            return run.State.Elements("machine").Single(m => string.Equals((string)m.Attribute("name"), name, StringComparison.OrdinalIgnoreCase));
        }

        private string ServiceAccount(string node)
        {
            return (string)Machine(node).Elements("service").Single(s => (string)s.Attribute("name") == "WinClusterSvc").Attribute("account");
        }

        private string[] Rights(string node)
        {
            return Machine(node).Elements("right").Where(r => (string)r.Attribute("account") == Account).Select(r => (string)r.Attribute("name")).ToArray();
        }
    }
}

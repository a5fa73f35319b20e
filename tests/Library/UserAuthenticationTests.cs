using System;
using System.IO;
using RENRILIO.FENDABEX.Common;
using Xunit;

namespace RENRILIO.Tests.Library
{
    /// <summary>
    /// UserAuthentication.ValidateUser as the proxy and Hyper-V workflows call it for the helper
    /// service, refusing: the prompt is answered from WINDOWS_STANDIN_CREDENTIALS (stubs/native).
    /// The sign-ins that succeed are those of the workflows' tests.
    /// </summary>
    [Collection(StandInRun.Collection)]
    public class UserAuthenticationTests
    {
        private const string Prompt = "WINDOWS_STANDIN_CREDENTIALS";
        private const string Account = @"STANDIN\backupuser";
        private readonly StandInRun run = new StandInRun();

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

        [Fact]
        public void AServiceTheNodeLacksIsRefused()
        {
            Environment.SetEnvironmentVariable(Prompt, Account + ":Stand-in-Backup1");

            Assert.False(UserAuthentication.ValidateUser("STANDIN-NODE2", "NoSuchService"));
        }
    }
}

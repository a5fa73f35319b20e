/*
 * Checks how Program's private static ParseCmdFile, called through reflection, turns the lines of
 * the wizard's cmd file into ClusterConfigWizard's static switches. Each test writes lines to the
 * file WizardCollection.CmdFile names, invokes the method and then asserts on the statics. Dispose
 * deletes the file, resets the switches and puts the culture back, so the next test in the Wizard
 * collection starts from the defaults. Because those statics are shared, the tests depend on the
 * collection running them one at a time.
 */
using System;
using System.IO;
using System.Reflection;
using RENRILIO.FENDABEX.ClusterConfig.GUI;
using Xunit;

namespace RENRILIO.Tests.Wizard
{
    /// <summary>
    /// The switches Program.ParseCmdFile reads from var\av_cluster_config_wizard.cmd at start.
    /// </summary>
    [Collection("Wizard")]
    public class CmdFileSwitchTests : IDisposable
    {
        /// <summary>
        /// CmdFile also creates the var folder, so the file can be written here without any further
        /// setup.
        /// </summary>
        private readonly string cmdFile = WizardCollection.CmdFile();

        /// <summary>
        /// ResetSwitches does not touch OsCulture, so Dispose sets it back to en-US itself after
        /// the test that sets de-DE.
        /// </summary>
        public void Dispose()
        {
            File.Delete(cmdFile);
            WizardCollection.ResetSwitches();
            ClusterConfigWizard.OsCulture = "en-US";
        }

        /// <summary>
        /// The file is overwritten on each call, so a second Parse in the same test sees only its
        /// own lines; ParseCmdFile is static and takes no arguments, hence Invoke(null, null).
        /// </summary>
        private void Parse(params string[] lines)
        {
            File.WriteAllLines(cmdFile, lines);
            typeof(Program).GetMethod("ParseCmdFile", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        /// <summary>
        /// Worked case: "--use_test_wizard_os=10.0" gives new Version(10, 0); the second parse then
        /// tests values that must leave it unchanged.
        /// </summary>
        [Fact]
        public void TestModeNeedsItsExactLineAndTheOsSwitchAVersionOfTwoNumbers()
        {
            Parse("--use_test_wizard_data", "--use_test_wizard_os=10.0");
            Assert.True(ClusterConfigWizard.USE_TEST_DATA);
            Assert.Equal(new Version(10, 0), ClusterConfigWizard.Version);

            // Each start clears test mode first; a line with a trailing blank does not set it, and
            // an OS value that is not two numbers leaves the version as it was.
            Parse("--use_test_wizard_data ", "--use_test_wizard_os=ten.0", "--use_test_wizard_os=6");
            Assert.False(ClusterConfigWizard.USE_TEST_DATA);
            Assert.Equal(new Version(10, 0), ClusterConfigWizard.Version);
        }

        /// <summary>
        /// Calls ParseCmdFile directly rather than through Parse, because Parse would write the
        /// file first.
        /// </summary>
        [Fact]
        public void AMissingFileIsCreatedEmptyAndTheOtherSwitchesSetTheirFlags()
        {
            File.Delete(cmdFile);
            typeof(Program).GetMethod("ParseCmdFile", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            Assert.Equal(string.Empty, File.ReadAllText(cmdFile));
            Assert.False(ClusterConfigWizard.DONT_PERFORM_CLEANUP);

            // The timeout line carries a blank after the '=', and the test expects it to be read
            // as 90.
            Parse("--no_cleanup", "--vdp", "--avagent_registration_timeout= 90", "--disable-autostart",
                  "--skip-authentication", "--use_test_wizard_culture=de-DE");
            Assert.True(ClusterConfigWizard.DONT_PERFORM_CLEANUP);
            Assert.True(ClusterConfigWizard.IS_VDP);
            Assert.Equal(90, ClusterConfigWizard.avagentRegistrationTimeout);
            Assert.True(ClusterConfigWizard.disableAutoStart);
            Assert.True(ClusterConfigWizard.SKIP_PROMPT_FOR_AUTHENTICATION);
            Assert.Equal("de-DE", ClusterConfigWizard.OsCulture);
        }
    }
}

using System;
using System.IO;
using RENRILIO.FENDABEX.ClusterConfig.GUI;
using Xunit;

namespace RENRILIO.Tests.Wizard
{
    /// <summary>
    /// The wizard keeps its switches in statics and shares one log and one cmd file per folder,
    /// so its tests run one at a time, after the others.
    /// </summary>
    [CollectionDefinition("Wizard", DisableParallelization = true)]
    public class WizardCollection
    {
        /// <summary>
        /// The cmd file ParseCmdFile reads: var\av_cluster_config_wizard.cmd beside the folder of
        /// the wizard's exe (here the test output folder); the var folder is created.
        /// </summary>
        internal static string CmdFile()
        {
            string varDir = Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), "..", "var");
            Directory.CreateDirectory(varDir);
            return Path.Combine(varDir, "av_cluster_config_wizard.cmd");
        }

        /// <summary>
        /// Puts back the switches a cmd file may have set.
        /// </summary>
        internal static void ResetSwitches()
        {
            ClusterConfigWizard.USE_TEST_DATA = false;
            ClusterConfigWizard.DONT_PERFORM_CLEANUP = false;
            ClusterConfigWizard.IS_VDP = ApplicationConfig.IS_VDP;
            ClusterConfigWizard.SKIP_PROMPT_FOR_AUTHENTICATION = false;
            ClusterConfigWizard.disableAutoStart = false;
            ClusterConfigWizard.avagentRegistrationTimeout = 60;
            ClusterConfigWizard.Version = new Version(5, 2);
        }
    }
}

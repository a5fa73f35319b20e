/*
 * Checks the physical-proxy form of the Hyper-V workflow. One session installs with both nodes as
 * proxies and this node preferred, and a later session uninstalls. Only the local node gets the
 * helper service account and the logon right; the second node stays at LocalSystem with no rights.
 * The cmd file lives in the installation's own var folder and is deleted on Uninstall.
 */
using System.IO;
using RENRILIO.FENDABEX.ClusterConfig.GUI;
using Xunit;
using Options = RENRILIO.FENDABEX.ClusterConfig.GUI.ClusterConfigWizard.ClusterConfigOptions;

namespace RENRILIO.Tests.Workflow
{
    /// <summary>
    /// WorkflowProxy: this node as the Hyper-V backup proxy of the cluster.
    /// </summary>
    [Collection(StandInRun.Collection)]
    public class ProxyWorkflowTests
    {
        [Fact]
        public void InstallMakesThisNodeTheProxyUnderTheGivenAccountAndUninstallUndoesIt()
        {
            using (WizardRun run = new WizardRun())
            {
                // ConfigSelection: traditional; ConfigOptions: install; ProxyNodes: both nodes,
                // this one preferred, and the shared volumes' ownership may change.
                run.Start(PlugIn.PlugInTypes.HyperV, Options.Install);
                run.Data.ConfigSelection = ClusterConfigWizard.ConfigSelection.Traditional;
                run.Data.VirtualClientType = ClusterConfigWizard.VirtualClientTypes.ProxyPhysical;
                run.Proxies(0, 1);
                run.Data.CheckMultiProxyEnabled = true;
                run.Data.ChangeCSVownership = true;
                Assert.True(run.Commit());

                string cmdFile = run.Data.GarladexInstVarDir + "avhypervvss.cmd";
                // Unlike the RCT file, --multi-proxy here has a space after the comma, and the
                // --change-csv-ownership and empty RCT target lines follow it.
                Assert.Equal(new[] { "--proxy", "", "", "--multi-proxy=" + run.Local + ", STANDIN-NODE2", "--change-csv-ownership", "--target-rct-server=\"\"" },
                    File.ReadAllLines(cmdFile));
                Assert.Equal(WizardRun.Account, (string)run.Service(run.Local, "WinClusterSvc").Attribute("account"));
                Assert.Equal(new[] { "SeServiceLogonRight" }, run.Rights(run.Local));
                // The second proxy node is given no rights at all.
                Assert.Empty(run.Rights("STANDIN-NODE2"));
                Assert.Equal("Running", (string)run.Service(run.Local, "WinClusterSvc").Attribute("state"));
                Assert.Equal("LocalSystem", (string)run.Service("STANDIN-NODE2", "WinClusterSvc").Attribute("account"));

                // A later session finds the proxies in the cmd file; Uninstall puts it all back.
                run.Start(PlugIn.PlugInTypes.HyperV, Options.Uninstall);
                // CheckMultiProxyEnabled was set only in the Install session, yet it is true here.
                Assert.True(run.Data.CheckMultiProxyEnabled);
                Assert.True(run.Commit());

                Assert.False(File.Exists(cmdFile));
                Assert.Equal("LocalSystem", (string)run.Service(run.Local, "WinClusterSvc").Attribute("account"));
                // After Uninstall the helper service is Stopped, where Install had left it
                // Running.
                Assert.Equal("Stopped", (string)run.Service(run.Local, "WinClusterSvc").Attribute("state"));
            }
        }
    }
}

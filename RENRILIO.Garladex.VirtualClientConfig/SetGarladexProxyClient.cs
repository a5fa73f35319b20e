/*
 * Implements the Set-AvProxyClient cmdlet, which changes the proxy settings of one node through a
 * virtualClientProxyConfig held in proxyclient. ProcessRecord points the config at the node with
 * SetVarDir, checks that the service is installed there, then optionally creates a command file
 * and optionally changes the service credentials and restarts the service. Each failure is written
 * as a non-terminating error record and ends that record's work.
 */
using System;
using System.Management.Automation;
using RENRILIO.FENDABEX.Common;

namespace RENRILIO.Garladex.VirtualClientConfig
{
    [Cmdlet(VerbsCommon.Set, "AvProxyClient")]
    public class SetGarladexProxyClient : Cmdlet
    {
        private const string msgConfigure = "Configuring Torritix Backup Configuration";
        /// <summary>
        /// Rebuilt at the start of every ProcessRecord call, so no state carries over between
        /// records.
        /// </summary>
        private VirtualClientConfig proxyclient;

        [Parameter(Mandatory = true, Position = 0)]
        [ValidateNotNull()]
        public string NodeName{ set; get; }

        /// <summary>
        /// Both switches are plain bool parameters that default to false. With neither set, the
        /// cmdlet only checks that the service is installed.
        /// </summary>
        [Parameter(Mandatory = false)]
        [ValidateNotNull()]
        public bool InstallProxy { set; get; }

        [Parameter(Mandatory = false)]
        [ValidateNotNull()]
        public bool ChangeServiceCredentials { set; get; }


        protected override void ProcessRecord()
        {
            WriteProgress(new ProgressRecord(1, msgConfigure, "Creating command files"));
            proxyclient = new virtualClientProxyConfig();
            // Must run before IsServiceInstalled and the later calls, which work against the node
            // set here.
            proxyclient.SetVarDir(NodeName);
            Logging.LogCreate().Info("Entering Set-AvProxyClient");
            if (proxyclient.IsServiceInstalled(NodeName))
            {
                // The two actions are independent and may both run. The command file is always
                // created before the credentials change.
                if (InstallProxy)
                {
                    WriteProgress(new ProgressRecord(1, msgConfigure, "Creating command files"));
                    Logging.LogCreate().Info("Creating Hypervvss command file");

                    // proxyFlag and hypervCmdFileName select what the command file contains and
                    // what it is called.
                    proxyclient.createCmdFile(ClusterConstants.proxyFlag, ClusterConstants.hypervCmdFileName);
                }
                if (ChangeServiceCredentials)
                {
                    WriteProgress(new ProgressRecord(1, msgConfigure, "Changing the user credentials"));
                    Logging.LogCreate().Info("Changing the user credential");

                    if (proxyclient.ChangeServiceCredentials(NodeName))
                    {
                        // The new credentials only take effect after the service restarts; a
                        // failed restart is logged and written as a PowerShell error record.
                        if (!proxyclient.RestartHelperService(ClusterConstants.winClusterSvcRestartTimeout))
                        {
                            string msg = "Failed to restart the Torritix Garladex Plug-in Service for Windows. Please try to restart manually.";
                            Logging.LogCreate().Error(msg);
                            WriteError(new ErrorRecord(new InvalidOperationException("Service restart failed"), msg, ErrorCategory.InvalidResult, NodeName));
                            return;
                        }

                    }
                    else
                    {
                        Logging.LogCreate().Error(String.Format("Failed to change the credentials for the Torritix Garladex Plug-in Service"));
                        string msg = String.Format("Failed to change the credentials for the Torritix Garladex Plug-in Service");
                        WriteError(new ErrorRecord(new ArgumentException("Logon failed"), msg, ErrorCategory.InvalidResult, NodeName));
                        // Returns before any restart is attempted, because there are no new
                        // credentials to apply.
                        return;
                    }

                }

            }
            else
            {
                // Written when the installation check fails. Neither optional action runs in that
                // case.
                string msg = String.Format("Wincluster service is not installed, Failed to change Proxy setting on {0}", NodeName);
                Logging.LogCreate().Error(msg);
                WriteError(new ErrorRecord(new ArgumentException("Set Proxy configuration failed"), msg, ErrorCategory.NotInstalled, NodeName));
            }
        }
    }
}

/*
 * Drives the proxy-node part of the cluster configuration wizard. Install edits the Hyper-V
 * plug-in's cmd file, then calls UserAuthentication.ValidateUser for the WinCluster service and
 * restarts that service. Uninstall stops that service and resets its account for the preferred
 * node, then strips the same flags. Add is refused. Install and Uninstall both read the node list
 * and plug-in choice from the shared WizardData, report each step through
 * UpdateStatus/UpdateStatusAndList and the logger, and set WizardData.CompletionStatus to
 * InProgress at the start and to Success or Failure in a finally block. When a step after the
 * cmd-file edits fails, Install calls InstallCleanup, which undoes cumulative steps chosen by an
 * InstallSteps value and may end in ResetWinClusterSvcService.
 */
using System;
using System.Text;
using System.Windows.Forms;

using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.WMI.CIMv2;
using System.ServiceProcess;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Concrete workflow for the proxy role: the constructor hands the settings to WorkflowBase and
    /// also keeps them here, and Install, Add and Uninstall override the base operations.
    /// </summary>
    class WorkflowProxy : WorkflowBase
    {
        /// <summary>
        /// Gets/Sets the Proxy client settings 
        /// </summary>
        internal ProxyClientSettings ClientSettings
        {
            get
            {
                return clientSettings;
            }
            set
            {
                clientSettings = value;
            }
        }

        /// <summary>
        /// Name of the Hyper-V node role
        /// </summary>
        internal const string hypervRoleName = "Hyper-V";

        /// <summary>
        /// Proxy specific client settings such as config host etc.
        /// </summary>
        private ProxyClientSettings clientSettings = null;

        /// <summary>
        /// The proxy node to which proxy flag needs to be added 
        /// </summary>
        private ClusterNode proxyNode = null;

        /// <summary>
        /// Parametrized constructor
        /// </summary>
        /// <param name="wizData">Cluster configuration wizard data which holds all the information</param>
        /// <param name="clientSettings">Proxy specific client settings</param>
        internal WorkflowProxy(ClusterConfigWizardData wizData, ProxyClientSettings clientSettings) : base(wizData, clientSettings)
        {
            // The same settings object is passed to the base constructor and stored through
            // ClientSettings, so the property returns what the caller supplied until it is
            // reassigned.
            ClientSettings = clientSettings;
        }

        /// <summary>
        /// Method to start the proxy installation
        /// </summary>
        /// <returns>true if the proxy installation completes successfully, otherwise false</returns>
        internal override bool Install()
        {
            // returnVal starts true and is cleared by every failure path; the finally block below
            // turns it into the final CompletionStatus, and a return from inside the try still
            // passes through that block.
            bool returnVal = true;
            // Set before any work so that, until the finally block runs, the shared wizard data
            // reports the operation as running.
            WizardData.CompletionStatus = ClusterConfigWizard.CompletionStatus.InProgress;
            string status = string.Empty;

            UpdateStatus(true, String.Format(Properties.Resources.Status_Initiating_Workflow_For, ProductName));


            // Becomes true only when the change-ownership flag is actually added, so the failure
            // paths below request the AddedChangeOwnershipFlag cleanup only in that case.
            bool is_attemptToClearLastOwnerAndDedupOwnerFlagsPerformed = false;

            Program.Logger.Info(status);

            // Test-data mode skips all node, file and service work: it waits one second, records
            // Success and returns before the try/finally, so no final status message is posted.
            if (ClusterConfigWizard.USE_TEST_DATA)
            {
                System.Threading.Thread.Sleep(1000);
                WizardData.CompletionStatus = ClusterConfigWizard.CompletionStatus.Success;
                return true;
            }

            try
            {
                // find the proxy node
                proxyNode = null;
                ClusterConfigData clusData = WizardData.CurrentClusterData;

                // Collects, in ClusterNodes order, the names of every node with a non-negative
                // PreferredProxyIndex; the finished list becomes the value appended to the
                // multi-proxy flag.
                StringBuilder proxyNodesWizsrdStr = new StringBuilder();
                foreach (ClusterNode node in WizardData.ClusterNodes)
                {
                    // A negative index means the node takes no proxy part, so it is neither chosen
                    // as proxyNode nor listed.
                    if (node.PreferredProxyIndex >= 0)
                    {
                        // Index 0 marks the preferred proxy node; if several nodes have 0, each
                        // overwrites proxyNode, so the last one in the list is kept, and each
                        // posts its own found message.
                        if (node.PreferredProxyIndex == 0)
                        {
                            proxyNode = node;
                            status = String.Format(Properties.Resources.Status_Found_Preferred_ProxyNode, node.Name);
                            UpdateStatusAndList(true, status);
                            Program.Logger.Info(status);
                        }
                        // Example: nodes A (index 0), B (index 2) and C (index -1) build "A, B, "
                        // here, and proxyNode ends up as A.
                        proxyNodesWizsrdStr.Append(node.Name + ", ");
                    }
                }

                // Drops the trailing separator, so "A, B, " becomes "A, B"; when no node
                // qualified, the builder is empty and nothing is removed.
                if (proxyNodesWizsrdStr.ToString().EndsWith(", "))
                    proxyNodesWizsrdStr.Remove(proxyNodesWizsrdStr.Length - 2, 2);

                // Without an index-0 node nothing has been changed yet, so the install fails
                // without cleanup; the return still runs the finally block, which records Failure
                // and posts this status.
                if (proxyNode == null)
                {
                    status = Properties.Resources.Status_Unable_Find_ProxyNode;
                    UpdateStatusAndList(false, status);
                    Program.Logger.Error(status);

                    returnVal = false;
                    return returnVal;
                }

                // find the WinCluster service and add the domain account information to the proxy node
                // add the proxy node name to various locations
                if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.HyperV)
                {
                    // add proxy flag to cmd file
                    if (Utility.AddFlagToCmdFile(ClusterConstants.proxyFlag, WizardData.CurrentPlugIn.CmdFile, VarDir, errorString, false))
                    {
                        // Reached only for Hyper-V plug-ins; other plug-in types skip every
                        // cmd-file edit and go straight to the service check. If proxyFlag cannot
                        // be written, the install ends at once, before any other flag is touched.
                        status = String.Format(Properties.Resources.Status_Added_Flag_Successfully, ClusterConstants.proxyFlag, WizardData.CurrentPlugIn.CmdFile);
                        UpdateStatusAndList(true, status);
                        Program.Logger.Info(status);
                    }
                    else
                    {
                        // errorString is the buffer handed to the Utility call, and its text is
                        // what goes to the error log here, while the formatted status goes to the
                        // display.
                        status = String.Format(Properties.Resources.Status_Unable_Add_Flag, ClusterConstants.proxyFlag, WizardData.CurrentPlugIn.CmdFile);
                        UpdateStatusAndList(false, status);
                        Program.Logger.Error(errorString.ToString());

                        returnVal = false;
                        return returnVal;
                    }

                    // add -vdmproxyclients flag to cmd file only if checkbox was checked            
                    string _VarDir = VarDir;
                    // Makes VarDir end in a backslash so appending the cmd file name gives a full
                    // path: a folder "D" plus "f.cmd" would give "Df.cmd", with the backslash
                    // "D\f.cmd".
                    if (!_VarDir.EndsWith("\\")) _VarDir += "\\";

                    // The full path is used only by DoesFlagExistInCmdFile; the add and remove
                    // helpers take the file name and VarDir as separate arguments.
                    string cmdFilePath = _VarDir + WizardData.CurrentPlugIn.CmdFile;

                    // With multi-proxy enabled, the multi-proxy flag is rewritten with the current
                    // node list; otherwise the multi-proxy and change-ownership flags are both
                    // removed if present.
                    if (WizardData.CheckMultiProxyEnabled)
                    {
                        // An existing multi-proxy flag is removed first so that the newly written
                        // one carries only the current list; the result of this removal is not
                        // checked.
                        if (Utility.DoesFlagExistInCmdFile(cmdFilePath, ClusterConstants.multiProxyFlag))
                            Utility.RemoveFlagFromCmdFile(ClusterConstants.multiProxyFlag, WizardData.CurrentPlugIn.CmdFile, VarDir);

                        // The node list is appended straight to the flag text, e.g. multiProxyFlag
                        // followed by "A, B", so any separator must already be part of the
                        // constant.
                        string multiProxyWithList = ClusterConstants.multiProxyFlag + proxyNodesWizsrdStr.ToString();
                        // Unlike the proxyFlag call, this one passes true as the last argument; a
                        // failure ends the install through the early return and the finally block.
                        if (Utility.AddFlagToCmdFile(multiProxyWithList, WizardData.CurrentPlugIn.CmdFile, VarDir, errorString, true))
                        {
                            status = String.Format(Properties.Resources.Status_Added_Flag_Successfully, multiProxyWithList, WizardData.CurrentPlugIn.CmdFile);
                            UpdateStatusAndList(true, status);
                            Program.Logger.Info(status);
                        }
                        else
                        {
                            status = String.Format(Properties.Resources.Status_Unable_Add_Flag, multiProxyWithList, WizardData.CurrentPlugIn.CmdFile);
                            UpdateStatusAndList(false, status);
                            Program.Logger.Error(errorString.ToString());

                            returnVal = false;
                            return returnVal;
                        }

                        // The change-ownership option is only applied under multi-proxy; when the
                        // option is off, a flag left from an earlier run is removed, and a failed
                        // removal only logs a warning.
                        if (WizardData.ChangeCSVownership)
                        {
                            if (Utility.AddFlagToCmdFile(ClusterConstants.changeCSVownershipFlag, WizardData.CurrentPlugIn.CmdFile, VarDir, errorString, false))
                            {
                                // Recorded only after a successful add, so later failure paths
                                // know that this run wrote the flag.
                                is_attemptToClearLastOwnerAndDedupOwnerFlagsPerformed = true;
                                status = String.Format(Properties.Resources.Status_Added_Flag_Successfully, ClusterConstants.changeCSVownershipFlag, WizardData.CurrentPlugIn.CmdFile);
                                UpdateStatusAndList(true, status);
                                Program.Logger.Info(status);
                            }
                            else
                            {
                                status = String.Format(Properties.Resources.Status_Unable_Add_Flag, ClusterConstants.changeCSVownershipFlag, WizardData.CurrentPlugIn.CmdFile);
                                UpdateStatusAndList(false, status);
                                Program.Logger.Error(errorString.ToString());

                                returnVal = false;
                                return returnVal;
                            }
                        }
                        else // remove flag only if exist
                        {
                            if (Utility.DoesFlagExistInCmdFile(cmdFilePath, ClusterConstants.changeCSVownershipFlag))
                            {
                                if (Utility.RemoveFlagFromCmdFile(ClusterConstants.changeCSVownershipFlag, WizardData.CurrentPlugIn.CmdFile, VarDir))
                                {
                                    status = String.Format(Properties.Resources.Status_Removed_Flag_Successfully, ClusterConstants.changeCSVownershipFlag, WizardData.CurrentPlugIn.CmdFile);
                                    UpdateStatusAndList(true, status);
                                    Program.Logger.Info(status);
                                }
                                else
                                {
                                    status = String.Format(Properties.Resources.Status_Removed_Flag_Failed, ClusterConstants.changeCSVownershipFlag, WizardData.CurrentPlugIn.CmdFile);
                                    UpdateStatusAndList(false, status);
                                    Program.Logger.Warn(status);
                                }
                            }
                        }

                    }
                    else // remove flag only if exist
                    {
                        // Removal failures in this branch are logged as warnings and never stop
                        // the install or clear returnVal.
                        if (Utility.DoesFlagExistInCmdFile(cmdFilePath, ClusterConstants.multiProxyFlag))
                        {
                            if (Utility.RemoveFlagFromCmdFile(ClusterConstants.multiProxyFlag, WizardData.CurrentPlugIn.CmdFile, VarDir))
                            {
                                status = String.Format(Properties.Resources.Status_Removed_Flag_Successfully, ClusterConstants.multiProxyFlag, WizardData.CurrentPlugIn.CmdFile);
                                UpdateStatusAndList(true, status);
                                Program.Logger.Info(status);
                            }
                            else
                            {
                                status = String.Format(Properties.Resources.Status_Removed_Flag_Failed, ClusterConstants.multiProxyFlag, WizardData.CurrentPlugIn.CmdFile);
                                UpdateStatusAndList(false, status);
                                Program.Logger.Warn(status);
                            }
                        }

                        // The change-ownership flag is only ever added under multi-proxy, so it is
                        // removed here as well when multi-proxy is off.
                        if (Utility.DoesFlagExistInCmdFile(cmdFilePath, ClusterConstants.changeCSVownershipFlag))
                        {
                            if (Utility.RemoveFlagFromCmdFile(ClusterConstants.changeCSVownershipFlag, WizardData.CurrentPlugIn.CmdFile, VarDir))
                            {
                                status = String.Format(Properties.Resources.Status_Removed_Flag_Successfully, ClusterConstants.changeCSVownershipFlag, WizardData.CurrentPlugIn.CmdFile);
                                UpdateStatusAndList(true, status);
                                Program.Logger.Info(status);
                            }
                            else
                            {
                                status = String.Format(Properties.Resources.Status_Removed_Flag_Failed, ClusterConstants.changeCSVownershipFlag, WizardData.CurrentPlugIn.CmdFile);
                                UpdateStatusAndList(false, status);
                                Program.Logger.Warn(status);
                            }
                        }
                    }

                    // When IsWin2016OrNewer is true, targetRCTServerFlag is written with an empty
                    // quoted value regardless of the multi-proxy setting.
                    if (ClusterConfigWizard.IsWin2016OrNewer())
                    {
                        // The last argument of the add call below is true only when multi-proxy is
                        // off, and false when it is on.
                        bool addIfNotExist = false;
                        if (!WizardData.CheckMultiProxyEnabled)
                            addIfNotExist = true;

                        // The appended two double-quote characters give the flag an empty quoted
                        // value, while the status messages name the flag without them; a failure
                        // here ends the install through the early return.
                        if (Utility.AddFlagToCmdFile(ClusterConstants.targetRCTServerFlag + "\"\"", WizardData.CurrentPlugIn.CmdFile, VarDir, errorString, addIfNotExist))
                        {
                            status = String.Format(Properties.Resources.Status_Added_Flag_Successfully, ClusterConstants.targetRCTServerFlag, WizardData.CurrentPlugIn.CmdFile);
                            UpdateStatusAndList(true, status);
                            Program.Logger.Info(status);
                        }
                        else
                        {
                            status = String.Format(Properties.Resources.Status_Unable_Add_Flag, ClusterConstants.targetRCTServerFlag, WizardData.CurrentPlugIn.CmdFile);
                            UpdateStatusAndList(false, status);
                            Program.Logger.Error(status);

                            returnVal = false;
                            return returnVal;
                        }
                    }
                }

                // The WinCluster service must exist on the chosen proxy node; if it does not, the
                // cmd-file changes are undone and an exception carries the status to the catch
                // block.
                if (ClusterConfigWizard.USE_TEST_DATA || Utility.DoesServiceExist(Properties.Resources.winClusterSvcName, proxyNode.Name))
                {
                    status = String.Format(Properties.Resources.Status_Service_Not_Exists, Properties.Resources.winClusterSvcName, proxyNode.Name);
                    UpdateStatusAndList(true, status);
                    Program.Logger.Info(status);

                    // get the authentication from the user and update the registry
                    if (!ClusterConfigWizard.SKIP_PROMPT_FOR_AUTHENTICATION)
                    {
                        // validate the credentials supplied by the user
                        bool isValid = UserAuthentication.ValidateUser(proxyNode.Name, Properties.Resources.winClusterSvcName);


                        // This check and the restart below run only when
                        // SKIP_PROMPT_FOR_AUTHENTICATION is false; when it is set, the install
                        // succeeds as soon as the service is found on proxyNode.
                        if (isValid)
                        {
                            status = String.Format(Properties.Resources.Status_Validated_Service, Properties.Resources.winClusterSvcName);
                            UpdateStatusAndList(true, status);
                            Program.Logger.Info(status);
                        }
                        else
                        {
                            status = String.Format(Properties.Resources.Status_Unable_Validated_Service, Properties.Resources.winClusterSvcName);
                            UpdateStatusAndList(false, status);
                            Program.Logger.Error(status);

                            // InstallCleanup runs every step whose InstallSteps value is at or
                            // below the one passed, and each flag removal checks the file first,
                            // so these successive calls only remove what is still present; the
                            // UpdatedSvcCredentials call also runs ResetWinClusterSvcService.
                            InstallCleanup(InstallSteps.AddedProxyFlag);
                            InstallCleanup(InstallSteps.AddedMultiProxyFlag);
                            InstallCleanup(InstallSteps.UpdatedSvcCredentials);
                            if (is_attemptToClearLastOwnerAndDedupOwnerFlagsPerformed) InstallCleanup(InstallSteps.AddedChangeOwnershipFlag);

                            returnVal = false;
                            // Thrown rather than returned so that the catch block builds the final
                            // failure status from this message; returnVal is already false for the
                            // finally block.
                            throw new Exception("Failed in UserAuthentication.ValidateUser('" + proxyNode.Name + "', '" + Properties.Resources.winClusterSvcName + "')");
                        }

                        // restart the winCluster service, as the registry is updated
                        if (RestartWinClusterSvcService(ClusterConstants.winClusterSvcRestartTimeout))
                        {
                            Program.Logger.Info(String.Format(Properties.Resources.Status_Restarted_Service, Properties.Resources.winClusterSvcName));
                            UpdateStatusAndList(true, String.Format(Properties.Resources.Status_Successfully_Restarted_Service, Properties.Resources.winClusterSvcName));
                        }
                        else
                        {
                            // A failed or timed-out restart (RestartWinClusterSvcService returned
                            // false) gets the same cleanup sequence as a failed validation.
                            status = String.Format(Properties.Resources.Status_Failed_Restart_Service, Properties.Resources.winClusterSvcName);
                            UpdateStatusAndList(false, status);
                            Program.Logger.Error(status);

                            InstallCleanup(InstallSteps.AddedProxyFlag);
                            InstallCleanup(InstallSteps.AddedMultiProxyFlag);
                            InstallCleanup(InstallSteps.UpdatedSvcCredentials);
                            if (is_attemptToClearLastOwnerAndDedupOwnerFlagsPerformed) InstallCleanup(InstallSteps.AddedChangeOwnershipFlag);

                            returnVal = false;
                            throw new Exception("Failed in RestartAvagentService()");
                        }
                    }

                }
                else
                {
                    // Reached when the service is missing on proxyNode; the same cleanup sequence
                    // runs, and the thrown status text ends up inside the final failure message
                    // built by the catch block.
                    status = String.Format(Properties.Resources.Status_Required_Service_Not_Exists, Properties.Resources.winClusterSvcName);
                    UpdateStatusAndList(false, status);
                    Program.Logger.Error(status);

                    InstallCleanup(InstallSteps.AddedProxyFlag);
                    InstallCleanup(InstallSteps.AddedMultiProxyFlag);
                    InstallCleanup(InstallSteps.UpdatedSvcCredentials);
                    if (is_attemptToClearLastOwnerAndDedupOwnerFlagsPerformed) InstallCleanup(InstallSteps.AddedChangeOwnershipFlag);

                    returnVal = false;
                    throw new Exception(status);
                }

                // Set only on the success path; the finally block posts it together with the
                // Success completion state.
                status = string.Format(Properties.Resources.Status_Completed_Installation, Properties.Resources.winClusterSvcName, proxyNode.Name);
                Program.Logger.Info(status);
            }
            catch (Exception e)
            {
                // Every exception ends here, including those raised on purpose above; the
                // user-facing status becomes the installation-failed text with the exception
                // message inserted.
                status = String.Format(Properties.Resources.Status_Federated_Installation_Failed, e.Message);
                Program.Logger.Error(status);
                returnVal = false;
            }
            finally
            {
                // Runs on every path out of the try, including early returns and exceptions, so
                // CompletionStatus does not stay InProgress once Install leaves the try.
                WizardData.CompletionStatus = returnVal ? ClusterConfigWizard.CompletionStatus.Success : ClusterConfigWizard.CompletionStatus.Failure;
                UpdateStatus(returnVal, status);
            }

            return returnVal;
        }


        /// <summary>
        /// Method to start the proxy addition
        /// </summary>
        /// <returns>true if the proxy addition completes successfully, otherwise false</returns>
        internal override bool Add()
        {
            // Adding nodes to an existing proxy setup is refused: the method only logs and returns
            // false, leaving CompletionStatus and the status display unchanged.
            string status = Properties.Resources.Status_Add_Op_Not_Supported_Proxy;
            Program.Logger.Info(status);

            return false;
        }


        /// <summary>
        /// Method to start the proxy uninstallation
        /// </summary>
        /// <returns>true if the proxy uninstallation completes successfully, otherwise false</returns>
        internal override bool Uninstall()
        {
            // Unlike Install, a failed flag removal here clears returnVal but the remaining
            // removals still run.
            bool returnVal = true;
            WizardData.CompletionStatus = ClusterConfigWizard.CompletionStatus.InProgress;
            string status = string.Empty;

            UpdateStatus(true, String.Format(Properties.Resources.Status_Initiating_Uninstall_Workflow_For, ProductName));
            Program.Logger.Info(status);

            // Test-data mode returns success after one second without touching the service or the
            // cmd file.
            if (ClusterConfigWizard.USE_TEST_DATA)
            {
                System.Threading.Thread.Sleep(1000);
                WizardData.CompletionStatus = ClusterConfigWizard.CompletionStatus.Success;
                return true;
            }

            // ResetWinClusterSvcService runs first and either returns true or throws; a throw
            // skips every cmd-file removal and lands in the catch block below.
            try
            {
                // stop the winCluster service and reset its credentials

                returnVal = ResetWinClusterSvcService();


                // remove the flag from cmd file 
                if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.HyperV)
                {
                    string _VarDir = VarDir;
                    if (!_VarDir.EndsWith("\\")) _VarDir += "\\";

                    string cmdFilePath = _VarDir + WizardData.CurrentPlugIn.CmdFile;

                    // proxyFlag is removed without first checking that it exists, whereas the
                    // multi-proxy and change-ownership flags below are removed only when present;
                    // any failed removal warns, clears returnVal and lets the rest continue.
                    if (Utility.RemoveFlagFromCmdFile(ClusterConstants.proxyFlag, WizardData.CurrentPlugIn.CmdFile, VarDir))
                    {
                        status = String.Format(Properties.Resources.Status_Removed_Flag_Successfully, ClusterConstants.proxyFlag, WizardData.CurrentPlugIn.CmdFile);
                        UpdateStatusAndList(true, status);
                        Program.Logger.Info(status);
                    }
                    else
                    {
                        status = String.Format(Properties.Resources.Status_Removed_Flag_Failed, ClusterConstants.proxyFlag, WizardData.CurrentPlugIn.CmdFile);
                        UpdateStatusAndList(false, status);
                        Program.Logger.Warn(status);
                        returnVal = false;
                    }

                    if (Utility.DoesFlagExistInCmdFile(cmdFilePath, ClusterConstants.multiProxyFlag))
                    {
                        if (Utility.RemoveFlagFromCmdFile(ClusterConstants.multiProxyFlag, WizardData.CurrentPlugIn.CmdFile, VarDir))
                        {
                            status = String.Format(Properties.Resources.Status_Removed_Flag_Successfully, ClusterConstants.multiProxyFlag, WizardData.CurrentPlugIn.CmdFile);
                            UpdateStatusAndList(true, status);
                            Program.Logger.Info(status);
                        }
                        else
                        {
                            status = String.Format(Properties.Resources.Status_Removed_Flag_Failed, ClusterConstants.multiProxyFlag, WizardData.CurrentPlugIn.CmdFile);
                            UpdateStatusAndList(false, status);
                            Program.Logger.Warn(status);
                            returnVal = false;
                        }
                    }

                    if (Utility.DoesFlagExistInCmdFile(cmdFilePath, ClusterConstants.changeCSVownershipFlag))
                    {
                        if (Utility.RemoveFlagFromCmdFile(ClusterConstants.changeCSVownershipFlag, WizardData.CurrentPlugIn.CmdFile, VarDir))
                        {
                            status = String.Format(Properties.Resources.Status_Removed_Flag_Successfully, ClusterConstants.changeCSVownershipFlag, WizardData.CurrentPlugIn.CmdFile);
                            UpdateStatusAndList(true, status);
                            Program.Logger.Info(status);
                        }
                        else
                        {
                            status = String.Format(Properties.Resources.Status_Removed_Flag_Failed, ClusterConstants.changeCSVownershipFlag, WizardData.CurrentPlugIn.CmdFile);
                            UpdateStatusAndList(false, status);
                            Program.Logger.Warn(status);
                            returnVal = false;
                        }
                    }

                    // targetRCTServerFlag is removed only when IsWin2016OrNewer is true, the same
                    // condition under which Install writes it.
                    if (ClusterConfigWizard.IsWin2016OrNewer())
                    {
                        if (Utility.RemoveFlagFromCmdFile(ClusterConstants.targetRCTServerFlag, WizardData.CurrentPlugIn.CmdFile, VarDir))
                        {
                            status = String.Format(Properties.Resources.Status_Removed_Flag_Successfully, ClusterConstants.targetRCTServerFlag, WizardData.CurrentPlugIn.CmdFile);
                            UpdateStatusAndList(true, status);
                            Program.Logger.Info(status);
                        }
                        else
                        {
                            status = String.Format(Properties.Resources.Status_Removed_Flag_Failed, ClusterConstants.targetRCTServerFlag, WizardData.CurrentPlugIn.CmdFile);
                            UpdateStatusAndList(false, status);
                            Program.Logger.Warn(status);
                            returnVal = false;
                        }
                    }
                }

                // The final message depends only on returnVal, so one failed removal selects the
                // failed-uninstall text even when the other removals succeeded.
                status = returnVal ? Properties.Resources.Status_Completed_Proxy_Uninstall : Properties.Resources.Status_Failed_Proxy_Uninstall;
            }
            catch (Exception e)
            {
                status = String.Format(Properties.Resources.Status_Uninstall_Failed, e.Message);
                Program.Logger.Error(status);
                returnVal = false;
            }
            finally
            {
                // Records Success or Failure on every path out of the try, including an exception
                // from ResetWinClusterSvcService, and posts the final status to the list as well.
                WizardData.CompletionStatus = returnVal ? ClusterConfigWizard.CompletionStatus.Success : ClusterConfigWizard.CompletionStatus.Failure;
                UpdateStatusAndList(returnVal, status);
            }

            return returnVal;

        }


        /// <summary>
        /// Restarts the WinCluster service
        /// </summary>
        /// <param name="timeoutInMilliseconds">timeout in milliseconds</param>
        /// <returns>true if successfully restarted, false otherwise</returns>
        protected bool RestartWinClusterSvcService(int timeoutInMilliseconds)
        {
            // Stays false unless Start is issued and the service reaches Running within the
            // remaining time budget.
            Boolean serviceRestarted = false;

            try
            {
                // Created with only the service name, so the controller addresses that service on
                // the local computer.
                ServiceController service = new ServiceController(Properties.Resources.winClusterSvcName);
                TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutInMilliseconds);
                // TickCount taken before the stop marks the start of one time budget that the stop
                // and the start share.
                int millisec1 = System.Environment.TickCount;

                // An already stopped service is not stopped again; the warning is logged and the
                // method goes on to start it with nearly the whole budget.
                if (service.Status == System.ServiceProcess.ServiceControllerStatus.Stopped)
                {
                    Program.Logger.Warn(string.Format(Properties.Resources.Warn_Service_Not_Restart, Properties.Resources.winClusterSvcName));
                }
                else
                {
                    service.Stop();
                    // WaitForStatus throws System.ServiceProcess.TimeoutException when the time
                    // runs out, and the catch below turns that into a false result.
                    service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                    Program.Logger.Info(string.Format(Properties.Resources.Info_Successfully_Stopped_Service, Properties.Resources.winClusterSvcName));

                }

                // Empirically, computing the timeout value precisely isn't needed, but it is  
                // safer to manually count the elapsed time since calling the StopService()  
                // method because the ServiceController might return sooner.  
                int millisec2 = Environment.TickCount;
                // Remaining budget for the start: e.g. a 30000 ms timeout with a stop that took
                // 12000 ms leaves 18000 ms for the service to reach Running.
                int timeout2 = timeoutInMilliseconds - (millisec2 - millisec1);

                // If the stop used up the whole budget (timeout2 zero or negative), the service is
                // left stopped, an error is logged and false is returned.
                if (timeout2 > 0)
                {
                    timeout = TimeSpan.FromMilliseconds(timeout2);
                    service.Start();
                    service.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Running, timeout);
                    // Set only after WaitForStatus returns, meaning Running was reached within
                    // timeout2.
                    serviceRestarted = true;
                    Program.Logger.Info(string.Format(Properties.Resources.Info_Succesfully_Started_Service, Properties.Resources.winClusterSvcName));
                }
                else
                {
                    Program.Logger.Error(Properties.Resources.Error_Timeout_Start_Service);
                }
            }
            catch (Exception e)
            {
                // Any failure from the controller, such as a timed-out wait or a service that does
                // not exist, is logged and reported as false instead of being thrown.
                Program.Logger.Error(string.Format(Properties.Resources.Error_Failed_Restart_Service, Properties.Resources.winClusterSvcName, e.Message));
            }

            return serviceRestarted;
        }

        /// <summary>
        /// Stops the local WinCluster service and waits up to timeoutInMilliseconds for Stopped; it
        /// returns true when the service was already stopped or stopped in time, and false when any
        /// exception occurs, including a wait timeout.
        /// </summary>
        protected bool StopWinClusterSvcService(int timeoutInMilliseconds)
        {
            bool serviceStopped = true;

            try
            {
                ServiceController service = new ServiceController(Properties.Resources.winClusterSvcName);
                TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutInMilliseconds);

                if (service.Status != System.ServiceProcess.ServiceControllerStatus.Stopped)
                {
                    service.Stop();
                    service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                    Program.Logger.Info(string.Format(Properties.Resources.Info_Successfully_Stopped_Service, Properties.Resources.winClusterSvcName));
                }
                else
                {
                    Program.Logger.Warn(string.Format(Properties.Resources.Warn_Service_Already_Stopped, Properties.Resources.winClusterSvcName));
                }

            }
            catch (Exception e)
            {
                serviceStopped = false;
                Program.Logger.Error(string.Format(Properties.Resources.Error_Failed_Restart_Service, Properties.Resources.winClusterSvcName, e.Message));
            }


            return serviceStopped;
        }


        /// <summary>
        /// For each node whose PreferredProxyIndex is 0, stops the WinCluster service and then sets
        /// that service on the node to run as .\LocalSystem through Cimv2DataProvider. It returns
        /// true when no node has index 0; a failed stop is raised as an exception, so callers see
        /// either true or an exception.
        /// </summary>
        protected bool ResetWinClusterSvcService()
        {
            bool returnVal = true;

            string status = string.Empty;

            foreach (ClusterNode node in WizardData.ClusterNodes)
            {
                if (node.PreferredProxyIndex == 0)
                {
                    // The stop must succeed before the account change; on failure the exception
                    // skips the credential reset for this node and for any later one.
                    if (StopWinClusterSvcService(ClusterConstants.winClusterSvcRestartTimeout))
                    {
                        status = string.Format(Properties.Resources.Status_Successfully_Stopped_Service, Properties.Resources.winClusterSvcName);
                        Program.Logger.Info(status);
                        UpdateStatusAndList(true, status);
                    }
                    else
                    {
                        status = String.Format(Properties.Resources.Status_Failed_Stop_Service, Properties.Resources.winClusterSvcName);
                        UpdateStatusAndList(false, status);
                        Program.Logger.Error(status);

                        returnVal = false;
                        throw new Exception("Failed in StopWinclusterSvcService()");
                    }

                    // reset the service account to LocalSystem
                    Cimv2DataProvider cimProvider = new Cimv2DataProvider();
                    // The account is set to the built-in LocalSystem with a null password; any
                    // exception from this call propagates to the caller.
                    cimProvider.ChangeServiceCredentials(node.Name, Properties.Resources.winClusterSvcName, ".\\LocalSystem", null); 
                }
            }

            return returnVal;
        }


        /// <summary>
        /// Values are ordered by how far Install got; InstallCleanup compares them with &gt;=, so a
        /// larger value also undoes every smaller step, and new members must keep this numeric
        /// order.
        /// </summary>
        protected enum InstallSteps
        {
            AddedProxyFlag = 1,
            AddedMultiProxyFlag = 2,
            AddedChangeOwnershipFlag = 3,
            UpdatedSvcCredentials = 4
        };



        /// <summary>
        /// Executes the cleanup actions performed in Install operation
        /// </summary>
        /// <param name="step">Indicates how many cleanup steps to perfom</param>
        /// <returns></returns>
        protected bool InstallCleanup(InstallSteps step)
        {
            // Example: AddedMultiProxyFlag (2) removes proxyFlag and the multi-proxy flag but
            // leaves the change-ownership flag and the service account alone, while
            // UpdatedSvcCredentials (4) runs all four steps.
            bool returnVal = true;

            // With DONT_PERFORM_CLEANUP set, nothing is undone and success is reported; the logged
            // text names the --no_cleanup option.
            if(ClusterConfigWizard.DONT_PERFORM_CLEANUP)
            {
                Program.Logger.Info(String.Format(Properties.Resources.Info_Skipping_Install_CleanUp_Proxy, "--no_cleanup"));
                return true;
            }

            string status = Properties.Resources.Status_Performing_Install_CleanUp_Proxy;
            ClusterConfigData clusData = WizardData.CurrentClusterData;
            UpdateStatus(true, status);
            Program.Logger.Info(status);

            try
            {
                // Only Hyper-V plug-ins have cmd-file changes to undo; for any other type the
                // method logs at debug level and returns true.
                if (WizardData.CurrentPlugInType == PlugIn.PlugInTypes.HyperV)
                {
                    string _VarDir = VarDir;
                    if (!_VarDir.EndsWith("\\")) _VarDir += "\\";

                    string cmdFilePath = _VarDir + WizardData.CurrentPlugIn.CmdFile;

                    if (step >= InstallSteps.AddedProxyFlag)
                    {
                        // Each removal first checks that the flag exists, so a repeated call skips
                        // flags already removed and leaves returnVal as it was.
                        if (Utility.DoesFlagExistInCmdFile(cmdFilePath, ClusterConstants.proxyFlag))
                        {
                            if (Utility.RemoveFlagFromCmdFile(ClusterConstants.proxyFlag, WizardData.CurrentPlugIn.CmdFile, VarDir))
                            {
                                status = String.Format(Properties.Resources.Status_Removed_Flag_Successfully, ClusterConstants.proxyFlag, WizardData.CurrentPlugIn.CmdFile);
                                UpdateStatusAndList(true, status);
                                Program.Logger.Info(status);
                                // Each step that runs sets returnVal from its own outcome, so the
                                // value returned is that of the last step actually performed.
                                returnVal = true;
                            }
                            else
                            {
                                status = String.Format(Properties.Resources.Status_Removed_Flag_Failed, ClusterConstants.proxyFlag, WizardData.CurrentPlugIn.CmdFile);
                                UpdateStatusAndList(false, status);
                                Program.Logger.Error(status);
                                returnVal = false;
                            }
                        }
                    }

                    if (step >= InstallSteps.AddedMultiProxyFlag)
                    {
                        if (Utility.DoesFlagExistInCmdFile(cmdFilePath, ClusterConstants.multiProxyFlag))
                        {
                            if (Utility.RemoveFlagFromCmdFile(ClusterConstants.multiProxyFlag, WizardData.CurrentPlugIn.CmdFile, VarDir))
                            {
                                status = String.Format(Properties.Resources.Status_Removed_Flag_Successfully, ClusterConstants.multiProxyFlag, WizardData.CurrentPlugIn.CmdFile);
                                UpdateStatusAndList(true, status);
                                Program.Logger.Info(status);
                                returnVal = true;
                            }
                            else
                            {
                                status = String.Format(Properties.Resources.Status_Removed_Flag_Failed, ClusterConstants.multiProxyFlag, WizardData.CurrentPlugIn.CmdFile);
                                UpdateStatusAndList(false, status);
                                Program.Logger.Error(status);
                                returnVal = false;
                            }
                        }
                    }

                    if (step >= InstallSteps.AddedChangeOwnershipFlag)
                    {
                        if (Utility.DoesFlagExistInCmdFile(cmdFilePath, ClusterConstants.changeCSVownershipFlag))
                        {
                            if (Utility.RemoveFlagFromCmdFile(ClusterConstants.changeCSVownershipFlag, WizardData.CurrentPlugIn.CmdFile, VarDir))
                            {
                                status = String.Format(Properties.Resources.Status_Removed_Flag_Successfully, ClusterConstants.changeCSVownershipFlag, WizardData.CurrentPlugIn.CmdFile);
                                UpdateStatusAndList(true, status);
                                Program.Logger.Info(status);
                                returnVal = true;
                            }
                            else
                            {
                                status = String.Format(Properties.Resources.Status_Removed_Flag_Failed, ClusterConstants.changeCSVownershipFlag, WizardData.CurrentPlugIn.CmdFile);
                                UpdateStatusAndList(false, status);
                                Program.Logger.Error(status);
                                returnVal = false;
                            }
                        }
                    }

                    // The service reset stops the WinCluster service and resets its account; an
                    // exception from it is caught below and becomes a false result with a failure
                    // status.
                    if (step >= InstallSteps.UpdatedSvcCredentials)
                    {
                        returnVal = ResetWinClusterSvcService();
                    }
                }
                else // PlugIn is not HyperV, this is unlikely to happen, but logging just in case.
                {
                    Program.Logger.Debug("No need to perform install cleanup because the current plug-in type is not Hyper-V");
                    returnVal = true;
                }
            }
            catch (Exception e)
            {
                // step.ToString() yields the enum member name, so the message names the cleanup
                // level that was requested.
                returnVal = false;
                status = String.Format(Properties.Resources.Status_Failed_CleanUp_Proxy_Install, step.ToString(), e.Message);
                Program.Logger.Error(status);
                UpdateStatusAndList(returnVal, status);
            }

            return returnVal;
        }

    }
}

/*
 * Drives Hyper-V and failover-cluster restore steps by running PowerShell cmdlets in one local
 * runspace, and edits VM configuration XML files so that restored VMs point at their new file
 * locations. HypervPSInterface opens the runspace and imports the Hyper-V module, and it must run
 * before any other method, because each of them builds its own pipeline on remoteRunSpace. Most
 * operations follow one pattern: build Command objects with CommandParameter values, then chain
 * them so that objects flow from Get-VM or Get-ClusterGroup into the acting cmdlet. After
 * invoking, they read the pipeline's error stream. Results come back as a bool with details in out
 * parameters; cmdlet errors are logged and in most methods make the result false, while exceptions
 * are caught and logged. The XML methods load, rewrite and save files in place without using the
 * runspace.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Xml;

using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.WMI.Virtualization;
using RENRILIO.FENDABEX.WMI.MSCluster;

namespace RENRILIO.FENDABEX.PowerShell.HypervProxy
{
    /// <summary>
    /// Holds one runspace for its whole lifetime, and every PowerShell method depends on it, so
    /// HypervPSInterface has to be called on an instance first.
    /// </summary>
    class HypervPSRestore
    {
        /// <summary>
        /// The runspace that every method pipelines into. It is null until HypervPSInterface runs,
        /// and each method opens and disposes its own Pipeline on it, because a Pipeline object can
        /// be invoked only once.
        /// </summary>
        private Runspace remoteRunSpace;
        /// <summary>
        /// The configuration the runspace is built from; it is only read while the runspace is
        /// being created.
        /// </summary>
        private RunspaceConfiguration rcconfig;

        /// <summary>
        /// Creates and opens the runspace, then runs Import-Module -Name Hyper-V in it so that
        /// Get-VM, Stop-VM and the other Hyper-V cmdlets used below resolve. Any exception is
        /// logged and swallowed, so the caller gets no failure signal. If the runspace was never
        /// created, later methods throw when they call CreatePipeline; most of them catch that and
        /// report false.
        /// </summary>
        public void HypervPSInterface()
        {
			Logging.LogCreate().Debug("Enter HypervPSInterface.");
            
            try
            {
                rcconfig = RunspaceConfiguration.Create();
                remoteRunSpace = RunspaceFactory.CreateRunspace(rcconfig);
                // The runspace has to be open before any pipeline created on it is invoked.
                remoteRunSpace.Open();
                using (Pipeline pipeline = remoteRunSpace.CreatePipeline())
                {
                    Command cmd = new Command("Import-Module");
                    CommandParameter param = new CommandParameter("Name", "Hyper-V");

                    Logging.LogCreate().Debug($"Calling Import-Module for 'Hyper-V' module.");

                    cmd.Parameters.Add(param);
                    pipeline.Commands.Add(cmd);
                    // Errors that Import-Module writes to the pipeline's error stream are not read
                    // here; only a thrown exception reaches the catch below.
                    pipeline.Invoke();
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error($"Exception in HypervPSInterface {e.Message}.");
            }
			Logging.LogCreate().Debug("Exit HypervPSInterface.");
        }

        /// <summary>
        /// Runs one already-built Command in a fresh pipeline and returns its output objects.
        /// Errors are not thrown. Each object in the error stream is appended to errorMsg with a
        /// leading space; for example, errors "A" and "B" give " A B". Callers therefore compare
        /// errorMsg with string.Empty to detect failure. There is no catch here, so exceptions from
        /// Invoke propagate; GetVM, GetVMbyGuid, AddVMToCluster and GetClusterName all call this
        /// inside their own try blocks.
        /// </summary>
        public Collection<PSObject> ExecutePowerShellCommand(Command command, out string errorMsg)
        {
            Logging.LogCreate().Debug($"===> ExecutePowerShellCommand: {command.CommandText}");

            Collection<PSObject> psOutput = null;
            // errorMsg stays empty when the error stream is empty, and that is the success signal
            // callers test for.
            errorMsg = string.Empty;
            using (Pipeline pipeline = remoteRunSpace.CreatePipeline())
            {
                pipeline.Commands.Add(command);

                psOutput = pipeline.Invoke();
                // ReadToEnd drains every error object written during Invoke. The output collection
                // is returned even when errors exist, so a caller can get partial output together
                // with a non-empty errorMsg.
                Collection<object> errors = pipeline.Error.ReadToEnd();
                if (errors.Count > 0)
                {
                    foreach (object error in errors)
                    {
                        errorMsg = errorMsg + " " + error.ToString();                        
                    }

                    Logging.LogCreate().Debug($"Failed to execute PowerShell:{command.CommandText}. Returned error={errorMsg}");
                }
            }

            Logging.LogCreate().Debug($"<=== ExecutePowerShellCommand");
            return psOutput;
        }
        /// <summary>
        /// Works like ExecutePowerShellCommand but takes script text, which PowerShell parses
        /// itself, so the text can hold several commands joined by pipes or statements. The true
        /// argument to CreatePipeline adds the text to the runspace history. Errors are collected
        /// in the same errorMsg format, and exceptions again propagate to the caller.
        /// </summary>
        public Collection<PSObject> ExecutePowerShellCommandString(string command, out string errorMsg)
        {
            Logging.LogCreate().Debug($"===> ExecutePowerShellCommandString:{command}");

            Collection<PSObject> psOutput = null;
            errorMsg = string.Empty;
            using (Pipeline pipeline = remoteRunSpace.CreatePipeline(command, true))
            {               
                psOutput = pipeline.Invoke();
                Collection<object> errors = pipeline.Error.ReadToEnd();
                if (errors.Count > 0)
                {
                    foreach (object error in errors)
                    {
                        errorMsg = errorMsg + " " + error.ToString();
                    }

                    Logging.LogCreate().Debug($"Failed to execute PowerShell. Returned error={errorMsg}");
                }
            }

            Logging.LogCreate().Debug($"<=== ExecutePowerShellCommandString");
            return psOutput;
        }

        /// <summary>
        /// Finds the VM by its GUID on ComputerName and stops it with Get-VM | Stop-VM -Force. If
        /// that writes any error, it retries with -TurnOff added. It returns false only when the
        /// second attempt also writes errors or something throws; errors from the first attempt
        /// alone still give true.
        /// </summary>
        public bool StopVM(String ComputerName, HypervVm vm)
        {
            Logging.LogCreate().Debug("Enter StopVM.");

            bool isSuccess = true;
            try
            {
                using (Pipeline pipeline = remoteRunSpace.CreatePipeline())
                {
                    // powershell script: Get-VM -Id $VMGuidName -ComputerName $ComputerName|Stop-VM -Force 
                    Command getVmCommand = new Command("Get-VM");
                    // Selecting by Id targets exactly the VM with this GUID, whatever its current
                    // name is.
                    CommandParameter idParam = new CommandParameter("Id", vm.VmGuidName.ToString());
                    CommandParameter hostparam = new CommandParameter("ComputerName", ComputerName);
                    Command stopVmCommand = new Command("Stop-VM");
                    CommandParameter forceparam = new CommandParameter("Force");

                    Logging.LogCreate().Info($"Calling Get-VM -Id {vm.VmGuidName.ToString()} -ComputerName {ComputerName}| Stop-VM -Force.");

                    getVmCommand.Parameters.Add(idParam);
                    getVmCommand.Parameters.Add(hostparam);
                    stopVmCommand.Parameters.Add(forceparam);

                    pipeline.Commands.Add(getVmCommand);
                    pipeline.Commands.Add(stopVmCommand);                   
                    pipeline.Invoke();
                    
                    // A non-zero error count means Get-VM or Stop-VM wrote at least one error, and
                    // that triggers the TurnOff fallback.
                    if (pipeline.Error.Count > 0)
                    {
                        Collection<object> errors = pipeline.Error.ReadToEnd();
                        for (int i = 0; i < errors.Count; i++)
                        {
                            Logging.LogCreate().Error($"Stop-VM failed with {errors[i].ToString()}.");
                        }

                        Logging.LogCreate().Info($"Use 'TurnOff' switch to force VM:{vm.VmName.ToString()} to be off.");

                        // powershell script: Get-VM -Id $VMGuidName -ComputerName $ComputerName|Stop-VM -Force -TurnOff 
                        Logging.LogCreate().Info($"Calling Get-VM -Id {vm.VmGuidName.ToString()} -ComputerName {ComputerName} | Stop-VM -Force -TurnOff ");

                        // A second pipeline is needed because the first one has already been
                        // invoked. The same getVmCommand and stopVmCommand objects are reused, so
                        // stopVmCommand now carries both Force and TurnOff.
                        using (Pipeline pipeLine2 = remoteRunSpace.CreatePipeline())
                        {
                            // TurnOff makes Stop-VM power the VM off instead of asking the guest
                            // operating system to shut down.
                            CommandParameter turnOffParam = new CommandParameter("TurnOff");
                            stopVmCommand.Parameters.Add(turnOffParam);

                            pipeLine2.Commands.Add(getVmCommand);
                            pipeLine2.Commands.Add(stopVmCommand);

                            pipeLine2.Invoke();
                            if (pipeLine2.Error.Count > 0)
                            {
                                // This is the only place where an error-stream entry makes StopVM
                                // fail.
                                isSuccess = false;
                                Collection<object> errors2 = pipeLine2.Error.ReadToEnd();
                                for (int i2 = 0; i2 < errors2.Count; i2++)
                                {
                                    Logging.LogCreate().Error($"Stop-VM failed with {errors2[i2].ToString()}.");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error($"Exception in StopVM {e.Message}.");
                isSuccess = false;
            }

			Logging.LogCreate().Debug("Exit StopVM.");
            return isSuccess;
        }

        /// <summary>
        /// Disconnects every network adapter of the VM found by GUID. Get-VM pipes the VM into
        /// Get-VMNetworkAdapter, whose adapter objects each flow into Disconnect-VMNetworkAdapter.
        /// Pipeline errors are logged but leave the result true; false is returned only when an
        /// exception is caught.
        /// </summary>
        public bool FixVMNetworkAdapter(String ComputerName, HypervVm vm)
        {
            Logging.LogCreate().Debug("Enter FixVMNetworkAdapter.");

            bool isSuccess = true;
            try
            {
                using (Pipeline pipeline = remoteRunSpace.CreatePipeline())
                {
                    // powershell script: Get-VM -Id $VMGuidName -ComputerName $ComputerName |Get-VMNetworkAdapter | Disconnect-VMNetworkAdapter
                    Command getNetworkAdapterCommand = new Command("Get-VMNetworkAdapter");
                    Command disconnectNetworkAdapterCommand = new Command("Disconnect-VMNetworkAdapter");
                    Command getVmCommand = new Command("Get-VM");
                    CommandParameter idParam = new CommandParameter("Id", vm.VmGuidName.ToString());
                    CommandParameter hostparam = new CommandParameter("ComputerName", ComputerName);

                    Logging.LogCreate().Info($"Calling Get-VM -Id {vm.VmGuidName.ToString()} -ComputerName {ComputerName}| Get-VMNetworkAdapter | Disconnect-VMNetworkAdapter");

                    getVmCommand.Parameters.Add(idParam);
                    getVmCommand.Parameters.Add(hostparam);

                    pipeline.Commands.Add(getVmCommand);
                    pipeline.Commands.Add(getNetworkAdapterCommand);
                    pipeline.Commands.Add(disconnectNetworkAdapterCommand);

                    pipeline.Invoke();

                    // This branch never sets isSuccess to false, so errors here are only logged.
                    if (pipeline.Error.Count > 0)
                    {
                        Collection<object> errors = pipeline.Error.ReadToEnd();
                        for (int i = 0; i < errors.Count; i++)
                        {
                            Logging.LogCreate().Error($"FixVMNetworkAdapter failed with {errors[i].ToString()}.");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error($"Exception in FixVMNetworkAdapter {e.Message}.");
                isSuccess = false;
            }

			Logging.LogCreate().Debug("Exit FixVMNetworkAdapter.");
            return isSuccess;
        }
        /// <summary>
        /// Starts a VM selected by name rather than by GUID, using Start-VM -ComputerName -Name.
        /// Any error-stream entry makes the result false.
        /// </summary>
        public bool StartVM(String ComputerName, string VMName)
        {
            Logging.LogCreate().Debug("Enter StartVM.");
                        
            bool isSuccess = true;
            try
            {
                using (Pipeline pipeline = remoteRunSpace.CreatePipeline())
                {
                    // powershell script: Start-VM -ComputerName $ComputerName -Name $VMName
                    Command startVmCommand = new Command("Start-VM");
                    CommandParameter hostparam = new CommandParameter("ComputerName", ComputerName);
                    CommandParameter vmParam = new CommandParameter("Name", VMName);

                    Logging.LogCreate().Info($"Calling Start-VM with ComputerName={ComputerName}, Name={VMName}.");

                    startVmCommand.Parameters.Add(hostparam);
                    startVmCommand.Parameters.Add(vmParam);

                    pipeline.Commands.Add(startVmCommand);
                    pipeline.Invoke();

                    if (pipeline.Error.Count > 0)
                    {
                        isSuccess = false;
                        Collection<object> errors = pipeline.Error.ReadToEnd();
                        for (int i = 0; i < errors.Count; i++)
                        {
                            Logging.LogCreate().Error($"Start-VM failed with {errors[i].ToString()}.");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error($"Exception in StartVM {e.Message}.");
                isSuccess = false;
            }

			Logging.LogCreate().Debug("Exit StartVM.");
            return isSuccess;
        }

        /// <summary>
        /// Deletes the VM found by GUID with Get-VM | Remove-VM -Force and retries while the
        /// pipeline reports errors. The do/while(true) makes at most four attempts: the first plus
        /// three retries, each after a one-second sleep. After the last failed attempt, an error
        /// whose text contains "unable to find a virtual machine with" turns the result back to
        /// true, so a VM that is already gone counts as removed.
        /// </summary>
        public bool RemoveVM(String ComputerName, HypervVm Vm)
        {
            Logging.LogCreate().Debug($"===> RemoveVM.");

            bool isSuccess = true;
            // Counts the retries made so far; it is compared with 3 before each new attempt.
            int retry = 0;
            do
            {
                try
                {
                    using (Pipeline pipeline = remoteRunSpace.CreatePipeline())
                    {
                        // powershell script: Get-VM -Id $VMGuidName -ComputerName $ComputerName| Remove-VM -Force 
                        Command getVmCommand = new Command("Get-VM");
                        CommandParameter idParam = new CommandParameter("Id", Vm.VmGuidName.ToString());
                        CommandParameter hostparam = new CommandParameter("ComputerName", ComputerName);
                        Command removeVmCommand = new Command("Remove-VM");
                        // Force lets Remove-VM run without asking for confirmation.
                        CommandParameter forceparam = new CommandParameter("Force");

                        Logging.LogCreate().Info($"Calling Get-VM -Id {Vm.VmGuidName.ToString()} -ComputerName {ComputerName}| Remove-VM -Force.");

                        getVmCommand.Parameters.Add(idParam);
                        getVmCommand.Parameters.Add(hostparam);
                        removeVmCommand.Parameters.Add(forceparam);

                        pipeline.Commands.Add(getVmCommand);
                        pipeline.Commands.Add(removeVmCommand);
                        pipeline.Invoke();

                        if (pipeline.Error.Count > 0)
                        {
                            // Example: attempts one to three fail with retry at 0, 1 and 2, and
                            // each one sleeps and increments it. Attempt four fails with retry at
                            // 3 and falls into the else branch. Error objects from earlier
                            // attempts are never read, because each of those pipelines is
                            // disposed.
                            if (retry < 3)
                            {
                                Logging.LogCreate().Debug($"Remove-VM failed, will retry.");
                                System.Threading.Thread.Sleep(1000);
                                ++retry;
                                // In a do/while, continue jumps to the condition, which is always
                                // true, so the next attempt starts with a fresh pipeline. The
                                // using block disposes the failed pipeline first.
                                continue;
                            }
                            else
                            {
                                isSuccess = false;
                                Collection<object> errors = pipeline.Error.ReadToEnd();
                                for (int i = 0; i < errors.Count; i++)
                                {
                                    string detail = errors[i].ToString();
                                    Logging.LogCreate().Error($"Remove-VM failed with {detail}.");
                                    // Contains is an ordinal, case-sensitive substring test, so
                                    // this check depends on the exact wording of the cmdlet's
                                    // message. The break stops the scan, so errors after the match
                                    // are not logged.
                                    if (detail.Contains("unable to find a virtual machine with"))
                                    {
                                        isSuccess = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // An exception ends the loop at once without a retry, because control then
                    // falls to the break below.
                    Logging.LogCreate().Error($"Exception in RemoveVM {e.Message}.");
                    isSuccess = false;
                }
                // Reached after a success, after the final failed attempt, or after an exception;
                // only the continue above skips it.
                break;
            } while (true);

			Logging.LogCreate().Debug($"Exit RemoveVM. isSuccess={isSuccess}");
            return isSuccess;
        }

        /// <summary>
        /// Imports a VM with Import-VM -ComputerName -Path, passing Path to the cmdlet unchanged.
        /// Any error-stream entry makes the result false.
        /// </summary>
        public bool ImportVM(String ComputerName, string Path)
        {
            Logging.LogCreate().Debug("Enter ImportVM.");

            bool isSuccess = true;
            try
            {
                using (Pipeline pipeline = remoteRunSpace.CreatePipeline())
                {
					// powershell script: Import-VM -ComputerName $ComputerName -Path $Path
					Command importHostCommand = new Command("Import-VM");
                    CommandParameter hostparam = new CommandParameter("ComputerName", ComputerName);
                    CommandParameter pathparam = new CommandParameter("Path", Path);

                    Logging.LogCreate().Info($"Calling Import-VM with ComputerName={ComputerName}, Path={Path}.");
                    
                    importHostCommand.Parameters.Add(hostparam);
                    importHostCommand.Parameters.Add(pathparam);

                    pipeline.Commands.Add(importHostCommand);
                    pipeline.Invoke();

                    if (pipeline.Error.Count > 0)
                    {
                        isSuccess = false;
                        Collection<object> errors = pipeline.Error.ReadToEnd();
                        for (int i = 0; i < errors.Count; i++)
                        {
                            Logging.LogCreate().Error($"Import-VM failed with {errors[i].ToString()}.");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error($"Exception in ImportVM {e.Message}.");
                isSuccess = false;
            }

			Logging.LogCreate().Debug("Exit ImportVM.");
            return isSuccess;
        }

        /// <summary>
        /// Looks up a VM by name and reports its State property. state starts as the literal text
        /// "null" and keeps it when Get-VM returns nothing without errors; the method then still
        /// returns true. If several VMs match the name, each result overwrites state, so the last
        /// one wins. Any error text from ExecutePowerShellCommand returns false with state
        /// unchanged.
        /// </summary>
        public bool GetVM(String ComputerName, string VMName, out string state)
        {
            bool isSuccess = true;
            state = "null";

			Logging.LogCreate().Debug("Enter GetVM.");
            
            try
            {                
                // powershell script: $vmobj = Get-VM -ComputerName $ComputerName -Name $VMName
                Command getVmByNameCommand = new Command("Get-VM");
                CommandParameter hostparam = new CommandParameter("ComputerName", ComputerName);
                CommandParameter vmParam = new CommandParameter("Name", VMName);
               
                Logging.LogCreate().Debug($"Calling Get-VM with ComputerName={ComputerName}, Name={VMName}.");

                getVmByNameCommand.Parameters.Add(hostparam);
                getVmByNameCommand.Parameters.Add(vmParam);
                                
                string errorMsg = string.Empty;
                Collection<PSObject> commandResults = ExecutePowerShellCommand(getVmByNameCommand, out errorMsg);
                if (errorMsg != string.Empty)
                {
                    Logging.LogCreate().Debug($"Could not find a VM by name {VMName}.Error={errorMsg}");
                    isSuccess = false;
                }
                else
                {
                    foreach (var result in commandResults)
                    {
                        // If the State property is missing or its value is null, this line throws,
                        // and the catch turns that into false.
                        state = result.Properties["State"].Value.ToString();
                        Logging.LogCreate().Info($"Get-VM: VM {VMName} has state '{state}'.");
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error($"Exception in GetVM {e.Message}.");
                isSuccess = false;
            }

			Logging.LogCreate().Debug("Exit GetVM.");
            return isSuccess;
        }

        /// <summary>
        /// Gets the ids of the VMs on ComputerName that have recovery snapshots
        /// </summary>
        /// <param name="ComputerName">Host to query</param>
        /// <param name="VMlist">Lower-case ids of the VMs found</param>
        /// <returns>false if the query reported errors</returns>
        public bool GetVMsWithRecoverySnapshots(String ComputerName, out List<string> VMlist)
        {
            // Get-VM with no Id or Name lists every VM on the host, and each one flows into
            // Get-VMSnapshot -SnapShotType Recovery, so the output holds one object per recovery
            // snapshot. A VM with two recovery snapshots therefore appears twice in VMlist,
            // because duplicates are not removed. Results are collected even when the error stream
            // is non-empty, so the method can return false with a partly filled list.
            Logging.LogCreate().Debug($"Enter GetVMsWithRecoverySnapshots");
            VMlist = new List<string>();

            bool isSuccess = true;
            try
            {
                using (Pipeline pipeline = remoteRunSpace.CreatePipeline())
                {                   
                    Command getVmCommand = new Command("Get-VM");
                    CommandParameter hostparam = new CommandParameter("ComputerName", ComputerName);
                    
                    Command getVmSnapCommand = new Command("Get-VMSnapshot");
                    CommandParameter snapshotType = new CommandParameter("SnapShotType", "Recovery");

                    getVmCommand.Parameters.Add(hostparam);
                    getVmSnapCommand.Parameters.Add(snapshotType);
                    
                    pipeline.Commands.Add(getVmCommand);
                    pipeline.Commands.Add(getVmSnapCommand);
                    
                    Collection<PSObject> CommandResults = pipeline.Invoke();
                    if (pipeline.Error.Count > 0)
                    {
                        isSuccess = false;
                        Collection<object> errors = pipeline.Error.ReadToEnd();
                        for (int i = 0; i < errors.Count; i++)
                        {
                            Logging.LogCreate().Debug($"GetVMsWithRecoverySnapshots failed with {errors[i].ToString()}.");
                        }
                    }

                    foreach (var result in CommandResults)
                    {
                        string vmName = result.Properties["VMName"].Value.ToString();
                        string vmID = result.Properties["VMId"].Value.ToString();
                        // A snapshot with an empty VMId is skipped, so no empty id reaches VMlist.
                        if (vmID.Length == 0)
                        {
                            Logging.LogCreate().Warn($"VM {vmName} returned empty GUID, hence will not remove recovery snapshot.");
                            continue;
                        }
                        // Ids are stored in lower case, so a caller comparing against them must
                        // lower-case its own value or compare ignoring case.
                        VMlist.Add(vmID.ToLower());

                        Logging.LogCreate().Info($"VM {vmName}:{vmID} has recovery snapshots.");
                    }                    
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error($"Exception in GetVMsWithRecoverySnapshots {e.Message}.");
                isSuccess = false;
            }
            
            Logging.LogCreate().Debug($"Exit GetVMsWithRecoverySnapshots");
            return isSuccess;
        }

        /// <summary>
        /// Looks up a VM by GUID and returns its State and Name. Both outputs start empty and stay
        /// empty when Get-VM returns no objects without errors, and the method still returns true
        /// in that case. The isFound value in the final log is this same flag. When there are
        /// several results, the last one's values remain.
        /// </summary>
        public bool GetVMbyGuid(String ComputerName, String VmGuidName, out String state, out String currentVMName)
        {
            bool isSuccess = true;
            state = string.Empty;
            currentVMName = string.Empty;

            Logging.LogCreate().Debug($"===> GetVMbyGuid on Computer:{ComputerName} [{VmGuidName}]");
            
            try
            {
                Command getVmCommand = new Command("Get-VM");
                CommandParameter hostparam = new CommandParameter("ComputerName", ComputerName);
                CommandParameter vmParam = new CommandParameter("Id", VmGuidName);

                getVmCommand.Parameters.Add(hostparam);
                getVmCommand.Parameters.Add(vmParam);

                Logging.LogCreate().Debug($"Calling Get-VM -ComputerName {ComputerName} -Id {VmGuidName}.");

                string errorMsg = string.Empty;
                Collection<PSObject> commandResults = ExecutePowerShellCommand(getVmCommand, out errorMsg);
                if (errorMsg != string.Empty)
                {
                    Logging.LogCreate().Debug($"Failed to execute PowerShell Get-VM by Guid {VmGuidName}.");
                    isSuccess = false;
                }
                else
                {
                    // Expecting only 1 result.
                    foreach (var result in commandResults)
                    {
                        state = result.Properties["State"].Value.ToString();
                        currentVMName = result.Properties["Name"].Value.ToString();

                        Logging.LogCreate().Info($"Get-VM: VM {VmGuidName} has name '{currentVMName}' and state '{state}'.");
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error($"Exception in GetVM {e.Message}.");
                isSuccess = false;
            }

            Logging.LogCreate().Debug($"<=== GetVMbyGuid. isFound={isSuccess}");
            return isSuccess;
        }
        
        /// <summary>
        /// Merges the disk at Path into DestinationPath on ComputerName with Merge-VHD. Any
        /// error-stream entry makes the result false.
        /// </summary>
        public bool MergeVHD(String ComputerName, string Path, string DestinationPath)
        {
            Logging.LogCreate().Debug("Enter MergeVHD.");

            bool isSuccess = true;
            try
            {
                using (Pipeline pipeline = remoteRunSpace.CreatePipeline())
                {
                    // Windows PowerShell command: Merge-VHD [-Path] <VHD> -ComputerName <string> -DestinationPath <String>
                    Command mergeHostCommand = new Command("Merge-VHD");
                    CommandParameter hostparam = new CommandParameter("ComputerName", ComputerName);
                    CommandParameter pathparam = new CommandParameter("Path", Path);
                    CommandParameter destinationPathParam = new CommandParameter("DestinationPath", DestinationPath);

                    Logging.LogCreate().Info($"Calling Merge-VHD with ComputerName={ComputerName}, Path={Path}, DestinationPath={DestinationPath}.");
                    
                    mergeHostCommand.Parameters.Add(hostparam);
                    mergeHostCommand.Parameters.Add(pathparam);
                    mergeHostCommand.Parameters.Add(destinationPathParam);

                    pipeline.Commands.Add(mergeHostCommand);
                    pipeline.Invoke();

                    if (pipeline.Error.Count > 0)
                    {
                        isSuccess = false;
                        Collection<object> errors = pipeline.Error.ReadToEnd();
                        for (int i = 0; i < errors.Count; i++)
                        {
                            Logging.LogCreate().Error($"Merge-VHD failed with {errors[i].ToString()}.");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error($"Exception in MergeVHD {e.Message}.");
                isSuccess = false;
            }

			Logging.LogCreate().Debug("Exit MergeVHD.");
            return isSuccess;
        }

        /// <summary>
        /// Finds the parent of a disk with Get-VHD. isSuccess starts false and is set true by any
        /// returned object, even after errors were logged, so it means "Get-VHD returned something"
        /// rather than "no errors". parentVhd stays empty when VhdType is not Differencing; for
        /// example, a fixed or dynamic disk returns true with an empty parent.
        /// </summary>
        public bool ParentVHD(String ComputerName, string childVhd, out string parentVhd)
        {
            Logging.LogCreate().Debug("Enter ParentVHD.");

            bool isSuccess = false;
            parentVhd = string.Empty;
            try
            {
                Collection<PSObject> result;
                using (Pipeline pipeline = remoteRunSpace.CreatePipeline())
                {
                    Command getVhdCommand = new Command("Get-VHD");
                    CommandParameter hostparam = new CommandParameter("ComputerName", ComputerName);
                    CommandParameter pathparam = new CommandParameter("Path", childVhd);
                    Logging.LogCreate().Info($"Calling Get-VHD with ComputerName={ComputerName}, Path={childVhd}.");

                    getVhdCommand.Parameters.Add(hostparam);
                    getVhdCommand.Parameters.Add(pathparam);
                    pipeline.Commands.Add(getVhdCommand);

                    result = pipeline.Invoke();
                    if (pipeline.Error.Count > 0)
                    {
                        isSuccess = false;
                        Collection<object> errors = pipeline.Error.ReadToEnd();
                        for (int i = 0; i < errors.Count; i++)
                        {
                            Logging.LogCreate().Error($"Get-VHD failed with {errors[i].ToString()}.");
                        }
                    }
                }

                // Invoke has already filled the output collection, so it can be read after the
                // pipeline's using block ends.
                foreach (PSObject obj in result)
                {
                    string VhdType = obj.Properties["VhdType"].Value.ToString();
                    // Equals is ordinal and case-sensitive, and the text compared is the ToString
                    // of the VhdType value Get-VHD returned.
                    if (VhdType.Equals("Differencing"))
                    {
                        parentVhd = obj.Properties["ParentPath"].Value.ToString();
                        Logging.LogCreate().Info($"Get-VHD: child '{childVhd}' has parent '{parentVhd}'.");
                    }
                    isSuccess = true;
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error($"Exception in ParentVHD {e.Message}.");
                isSuccess = false;
            }

			Logging.LogCreate().Debug("Exit ParentVHD.");
            return isSuccess;
        }
        
        /// <summary>
        /// Detaches a disk from a VM, addressed by controller type, number and location, with
        /// Remove-VMHardDiskDrive. The controller number and location arrive as strings and are
        /// parsed first. If either is not an integer, for example "0" and "x", the method logs and
        /// returns false before touching PowerShell. Because || short-circuits, a bad
        /// controller_Number means controller_Location is never parsed.
        /// </summary>
        public bool RemoveVHD(String strOwnerNodeName, string strVMName, string strControllerType, string controller_Number, string controller_Location)
        {
            Logging.LogCreate().Debug("Enter RemoveVHD.");

            bool isSuccess = true;
            int intControllerNumber;
            int intControllerLocation;
            if (!Int32.TryParse(controller_Number, out intControllerNumber) || !Int32.TryParse(controller_Location, out intControllerLocation))
            {
                isSuccess = false;
                Logging.LogCreate().Error($"Failed in conversion for controller_Number {controller_Number} and controller_Location {controller_Location}.");
                return isSuccess;
            }
            try
            {
                using (Pipeline pipeline = remoteRunSpace.CreatePipeline())
                {
                    // Windows PowerShell command: 
                    // Remove-VMHardDiskDrive -VMName $vmName -ControllerNumber $controller_Number -ControllerType $strControllerType -ControllerLocation $controller_Location -ComputerName $strOwnerNodeName
                      
                    Command removeVMHardDiskDriveCommand = new Command("Remove-VMHardDiskDrive");
                    CommandParameter vmName = new CommandParameter("VMName", strVMName);
                    // The parsed ints are passed instead of the original strings, so the cmdlet
                    // receives integer values for ControllerNumber and ControllerLocation.
                    CommandParameter controllerNumberParam = new CommandParameter("ControllerNumber", intControllerNumber);
                    CommandParameter controllerTypeParam = new CommandParameter("ControllerType", strControllerType);
                    CommandParameter controllerLocationParam = new CommandParameter("ControllerLocation", intControllerLocation);
                    CommandParameter hostparam = new CommandParameter("ComputerName", strOwnerNodeName);
                    Logging.LogCreate().Info($"Calling Remove-VMHardDiskDrive with " +
                        $" --VMName {strVMName} " + 
                        $" --ControllerNumber {intControllerNumber} " + 
                        $"--ControllerType {strControllerType} " + 
                        $"--ControllerLocation {intControllerLocation} " + 
                        $"--ComputerName {strOwnerNodeName}.");
                    removeVMHardDiskDriveCommand.Parameters.Add(vmName);
                    removeVMHardDiskDriveCommand.Parameters.Add(controllerNumberParam);
                    removeVMHardDiskDriveCommand.Parameters.Add(controllerTypeParam);
                    removeVMHardDiskDriveCommand.Parameters.Add(controllerLocationParam);
                    removeVMHardDiskDriveCommand.Parameters.Add(hostparam);
                    pipeline.Commands.Add(removeVMHardDiskDriveCommand);

                    pipeline.Invoke();

                    if (pipeline.Error.Count > 0)
                    {
                        isSuccess = false;
                        Collection<object> errors = pipeline.Error.ReadToEnd();
                        for (int i = 0; i < errors.Count; i++)
                        {
                            Logging.LogCreate().Error($"Remove-VMHardDiskDrive failed with {errors[i].ToString()}.");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error($"Exception in Remove-VMHardDiskDrive {e.Message}.");
                isSuccess = false;
            }
            Logging.LogCreate().Debug("Exit Remove-VMHardDiskDrive.");
            return isSuccess;
        }

        /// <summary>
        /// Points the disk slot given by ControllerNumber and ControllerLocation at the file in
        /// Path, using Set-VMHardDiskDrive. Any error-stream entry makes the result false.
        /// </summary>
        public bool SetVMHardDiskDrive(String ComputerName, string VmName, string Path, int ControllerNumber, int ControllerLocation)
        {
            Logging.LogCreate().Debug("Enter SetVMHardDiskDrive.");

            bool isSuccess = true;
            try
            {
                using (Pipeline pipeline = remoteRunSpace.CreatePipeline())
                {
                    // Windows PowerShell command: 
                    // Set-VMHardDiskDrive -ComputerName $ComputerName -VMName $VmName -Path $Path -ControllerNumber $ControllerNumber -ControllerLocation $ControllerLocation

                    Command setHardDiskDriveCommand = new Command("Set-VMHardDiskDrive");
                    CommandParameter hostparam = new CommandParameter("ComputerName", ComputerName);
                    CommandParameter vmNameParam = new CommandParameter("VMName", VmName);
                    CommandParameter pathparam = new CommandParameter("Path", Path);
                    CommandParameter controllerNumberParam = new CommandParameter("ControllerNumber", ControllerNumber);
                    CommandParameter controllerLocationParam = new CommandParameter("ControllerLocation", ControllerLocation);
                    
                    Logging.LogCreate().Info($"Calling SetVMHardDiskDrive with --ComputerName {ComputerName} --VMName {VmName} " +
                        $"--Path {Path} --ControllerNumber {ControllerNumber} --ControllerLocation {ControllerLocation}.");
                    
                    setHardDiskDriveCommand.Parameters.Add(hostparam);
                    setHardDiskDriveCommand.Parameters.Add(vmNameParam);
                    setHardDiskDriveCommand.Parameters.Add(pathparam);
                    setHardDiskDriveCommand.Parameters.Add(controllerNumberParam);
                    setHardDiskDriveCommand.Parameters.Add(controllerLocationParam);

                    pipeline.Commands.Add(setHardDiskDriveCommand);
                    pipeline.Invoke();

                    if (pipeline.Error.Count > 0)
                    {
                        isSuccess = false;
                        Collection<object> errors = pipeline.Error.ReadToEnd();
                        for (int i = 0; i < errors.Count; i++)
                        {
                            Logging.LogCreate().Error($"Set-VMHardDiskDrive failed with {errors[i].ToString()}.");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error($"Exception in Set-VMHardDiskDrive {e.Message}.");
                isSuccess = false;
            }

            Logging.LogCreate().Debug("Exit Set-VMHardDiskDrive.");
            return isSuccess;
        }
       
        /// <summary>
        /// Lists the VM's hard disk drives by piping Get-VM -Id into Get-VMHardDiskDrive, and hands
        /// the raw PSObjects to the caller. results stays null only if an exception happens before
        /// Invoke returns. After errors it can still hold objects while the method returns false.
        /// </summary>
        public bool GetVMHardDiskDrive(String ComputerName, HypervVm vm, out Collection<PSObject> results)
        {
            Logging.LogCreate().Debug("Enter GetVMHardDiskDrive.");

            bool isSuccess = true;
            results = null;
            try
            {
                // powershell script: Get-VM -Id $VMGuidName -ComputerName $ComputerName|Get-VMHardDiskDrive
                using (Pipeline pipeline = remoteRunSpace.CreatePipeline())
                {
                    Command getVmCommand = new Command("Get-VM");
                    CommandParameter idParam = new CommandParameter("Id", vm.VmGuidName.ToString());
                    CommandParameter hostparam = new CommandParameter("ComputerName", ComputerName);
                    Command getHdDrCommand = new Command("Get-VMHardDiskDrive");
                    
                    Logging.LogCreate().Info($"Calling Get-VM -ComputerName {ComputerName} -Id {vm.VmGuidName.ToString()} | GetVMHardDiskDrive");

                    getVmCommand.Parameters.Add(idParam);
                    getVmCommand.Parameters.Add(hostparam);                   
                    
                    pipeline.Commands.Add(getVmCommand);
                    pipeline.Commands.Add(getHdDrCommand);

                    results = pipeline.Invoke();

                    if (pipeline.Error.Count > 0)
                    {
                        isSuccess = false;
                        Collection<object> errors = pipeline.Error.ReadToEnd();
                        for (int i = 0; i < errors.Count; i++)
                        {
                            Logging.LogCreate().Error($"Get-VMHardDiskDrive failed with {errors[i].ToString()}.");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error($"Exception in Get-VMHardDiskDrive {e.Message}.");
                isSuccess = false;
            }

            Logging.LogCreate().Debug("Exit Get-VMHardDiskDrive.");
            return isSuccess;
        }

        /// <summary>
        /// Empties the snapshot lists in a VM configuration file by replacing every snapshots
        /// element with a fresh one whose content is a list of size 0. It then saves the result
        /// over the same file; all of this works on the local file path.
        /// </summary>
        public bool UpdateConfigXMLSnapshot(string ComputerName, string ConfigXmlFile)
        {
            Logging.LogCreate().Debug("Enter UpdateConfigXMLSnapshot.");

            bool isSuccess = true;
            try
            {
                XmlDocument doc = new XmlDocument();
                // With XmlResolver set to null, Load resolves no external DTDs or entities, so
                // only the file itself is read.
                doc.XmlResolver = null;
                doc.Load(ConfigXmlFile);
                XmlNodeList list = doc.GetElementsByTagName("snapshots");
                for (int i = 0; i < list.Count; i++)
                {
                    Logging.LogCreate().Info($"Snapshots element: {list[i].InnerXml}.");

                    XmlElement snapshots = doc.CreateElement("snapshots");
                    // Each replacement is a new snapshots element holding <list><size
                    // type="integer">0</size></list>; the original's children are logged above and
                    // then dropped.
                    snapshots.InnerXml = "<list><size type=\"integer\">0</size></list>";                    
                    // ReplaceChild puts the new element at the old element's position under the
                    // same parent.
                    list[i].ParentNode.ReplaceChild(snapshots, list[i]);
                }

                // The file is written only if every replacement succeeded; an exception before
                // this point leaves it untouched.
                doc.Save(ConfigXmlFile);

            }
            catch (Exception e)
            {
                Logging.LogCreate().Error($"Exception in UpdateConfigXMLSnapshot {e.Message}.");
                isSuccess = false;
            }

            Logging.LogCreate().Debug("Exit UpdateConfigXMLSnapshot.");
            return isSuccess;
        }

        /// <summary>
        /// Deletes all recovery snapshots of one VM. Get-VM -Id feeds Get-VMSnapshot -SnapShotType
        /// Recovery, whose snapshot objects feed Remove-VMSnapshot. A VM with no recovery snapshots
        /// passes nothing on to Remove-VMSnapshot. Any error-stream entry makes the result false.
        /// </summary>
        public bool RemoveVMSnapshot(string ComputerName, string VmID)
        {
            Logging.LogCreate().Debug("Enter RemoveVMSnapshot.");

            bool isSuccess = true;
            try
            {
                using (Pipeline pipeline = remoteRunSpace.CreatePipeline())
                {
                    // powershell script: Get-VM -ComputerName $ComputerName -Id $VmID | Get-VMSnapshot -SnapShotType Recovery | Remove-VMSnapshot
                    Command getVmCommand = new Command("Get-VM");
                    CommandParameter hostparam = new CommandParameter("ComputerName", ComputerName);
                    CommandParameter vmId = new CommandParameter("Id", VmID);                    
                    Command getVmSnapCommand = new Command("Get-VMSnapshot");
                    CommandParameter snapshotType = new CommandParameter("SnapShotType", "Recovery");
                    Command removeVmSnapCommand = new Command("Remove-VMSnapshot");
                    
                    Logging.LogCreate().Info($"Calling Get-VMSnapshot with ComputerName={ComputerName}, GUID={VmID}, SnapShotType=Recovery | Remove-VMSnapshot.");

                    getVmCommand.Parameters.Add(hostparam);
                    getVmCommand.Parameters.Add(vmId);
                    getVmSnapCommand.Parameters.Add(snapshotType);

                    pipeline.Commands.Add(getVmCommand);
                    pipeline.Commands.Add(getVmSnapCommand);
                    pipeline.Commands.Add(removeVmSnapCommand);

                    pipeline.Invoke();
                    if (pipeline.Error.Count > 0)
                    {
                        isSuccess = false;
                        Collection<object> errors = pipeline.Error.ReadToEnd();
                        for (int i = 0; i < errors.Count; i++)
                        {
                            Logging.LogCreate().Error($"RemoveVMSnapshot failed with {errors[i].ToString()}.");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error($"Exception in RemoveVMSnapshot {e.Message}.");
                isSuccess = false;
            }

            Logging.LogCreate().Debug("Exit RemoveVMSnapshot.");
            return isSuccess;
        }

        /// <summary>
        /// Rewrites the restored VM's configuration XML, and the snapshot XML files under its
        /// target directory, so that disk and saved-state paths point at where the restore put the
        /// files. The main file's path comes from the first VM Configuration mapping. Which branch
        /// edits that file depends on whether the VM has avhd files. Snapshot files are edited only
        /// when both avhd files and restore maps exist. The main file is saved before any snapshot
        /// file is touched, so a later failure leaves it rewritten while the method returns false.
        /// </summary>
        public bool UpdateConfigXmlForVmRedirectedRestore(String computerName, HypervVm vm)
        {
            Logging.LogCreate().Debug("Enter UpdateConfigXmlForVmRedirectedRestore.");

            bool isSuccess = true;
            try
            {
                string sourceConfigXmlFileName = String.Empty;
                VmElementMapping map;

                foreach (VmElementMapping cfgMap in vm.VmElementMappingList)
                {
                    map = cfgMap;
                    if (map.ElementType == "VM Configuration")
                    {
                        // Example: RestoreDestination "D:\Restore" and VmGuidName "ABC" give
                        // "D:\Restore\Virtual Machines\ABC.xml". Only the first matching mapping
                        // is used.
                        sourceConfigXmlFileName = map.RestoreDestination + "\\Virtual Machines\\" + vm.VmGuidName + ".xml";
                        break;
                    }
                }

                // Without a VM Configuration mapping the main file is left alone, but the
                // snapshot-file step below can still run.
                if (sourceConfigXmlFileName.Length > 0)
                { 
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(sourceConfigXmlFileName);
                    XmlNodeList pathnames = doc.GetElementsByTagName("pathname");

                    // When avhd files are present, pathnames are matched by file name alone;
                    // otherwise they are matched by full path against Virtual Hard Disk mappings.
                    if (vm.VmIncrInfo.AvhdFileList.Count > 0)
                    {
                        for (int i = 0; i < pathnames.Count; i++)
                        {
                            foreach (ChildVhdFile cv in vm.VmIncrInfo.AvhdFileList)
                            {
                                string fileInfo = cv.File;

                                // A cv.File with no backslash gives LastIndexOf -1, and
                                // Substring(0, -1) then throws; the catch reports false before
                                // anything is saved.
                                int fLastDelimiter = fileInfo.LastIndexOf('\\');
                                string fileName = fileInfo.Substring(fLastDelimiter + 1);
                                string fDir = fileInfo.Substring(0, fLastDelimiter);

                                string node = pathnames[i].InnerXml;
                                int lastDelimiter = node.LastIndexOf('\\');
                                // Only the text after the last backslash of the current pathname
                                // takes part in the comparison.
                                string node_extracted = node.Substring(lastDelimiter + 1);

                                // Example: pathname "C:\Old\disk_ABC.avhdx" and cv.File
                                // "E:\New\DISK_abc.avhdx" match when case is ignored, and the
                                // pathname becomes "E:\New\disk_ABC.avhdx". The directory comes
                                // from the avhd file, while the name keeps the XML's spelling.
                                if (node_extracted.Equals(fileName, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    string new_pathname = fDir + "\\" + node_extracted;
                                    pathnames[i].InnerText = new_pathname;
                                }
                            }
                        }

                        // Update <savedstate> elements (memlocation & vsvlocation), which have absolute path (Microsoft limitation)
                        XmlNodeList saveStateNodes = doc.GetElementsByTagName("savedstate");
                        // Each pass of this outer loop rewrites every savedstate element. Further
                        // passes produce the same text, because the file name taken from an
                        // already rewritten path does not change.
                        for (int i = 0; i < saveStateNodes.Count; i++)
                        {
                           foreach (XmlNode aNode in saveStateNodes)
                           {
                               XmlNodeList aNodeChildren = aNode.ChildNodes;
                               foreach (XmlNode aNodeChild in aNodeChildren)
                               {
                                   if (aNodeChild.Name == "memlocation" || aNodeChild.Name == "vsvlocation")
                                   {
                                       string aNodeChildInnerText = aNodeChild.InnerText;
                                       int lastDelimiter = aNodeChildInnerText.LastIndexOf('\\');
                                       string file_extracted = aNodeChildInnerText.Substring(lastDelimiter + 1);

                                       // Example: TargetBaseConfigDirectory "E:\VMs", VmGuidName
                                       // "ABC" and memlocation "C:\x\ABC\mem.bin" give
                                       // "E:\VMs\Virtual Machines\ABC\mem.bin".
                                       string new_absolute = vm.TargetBaseConfigDirectory + "\\Virtual Machines\\" + vm.VmGuidName +
                                                             "\\" + file_extracted;

                                       aNodeChild.InnerText = new_absolute;
                                   }
                               }
                           }
                        }

                        // Update <slp_data_root> node(s)
                        XmlNodeList slpDataNodes = doc.GetElementsByTagName("slp_data_root");
                        int n = slpDataNodes.Count;
                        for (int i = 0; i < n; i++)
                        {
                            // Every slp_data_root element gets the target base directory itself,
                            // with nothing appended.
                            slpDataNodes[i].InnerText = vm.TargetBaseConfigDirectory;
                        }

                    }
                    else
                    {
                        // A rewrite happens only when the whole pathname matches a Virtual Hard
                        // Disk mapping's RestoreSource, ignoring case.
                        for (int i = 0; i < pathnames.Count; i++)
                        {
                            foreach (VmElementMapping imap in vm.VmElementMappingList)
                            {
                                map = imap;
                                string node = pathnames[i].InnerXml;

                                if (map.ElementType == "Virtual Hard Disk")
                                {
                                    if (node.Equals(map.RestoreSource, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        // Split returns at least one element, so temp[length - 1]
                                        // is the last path segment, or the whole string when the
                                        // source has no backslash.
                                        string[] temp = map.RestoreSource.Split('\\');
                                        int length = temp.GetLength(0);
                                        if (length > 0)
                                        {
                                            string redirectSourceWithoutPath = temp[length - 1];
                                            // Example: RestoreSource "C:\VMs\disk.vhdx" and
                                            // RestoreDestination "E:\Restore" give
                                            // "E:\Restore\disk.vhdx".
                                            string redirectPath = map.RestoreDestination +
                                                                  "\\" + redirectSourceWithoutPath;

                                            pathnames[i].InnerText = redirectPath;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Saved over the same file it was loaded from.
                    doc.Save(sourceConfigXmlFileName);
                }

                if (vm.VmIncrInfo.AvhdFileList.Count > 0 && vm.RestoreMapList.Count > 0)
                {
                    // extra handling of snapshot configuration files
                    IEnumerable<string> fileEntries = System.IO.Directory.EnumerateFiles(vm.TargetBaseConfigDirectory + "\\Snapshots", "*.xml");
                    foreach (string fileName in fileEntries)
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        doc.Load(fileName);

                        XmlNodeList pathnames = doc.GetElementsByTagName("pathname");
                        int l = pathnames.Count;

                        for (int i = 0; i < l; i++)
                        {
                            string node = pathnames[i].InnerText;
                            if (node.Length > 0)
                            {
                                foreach (RestoreMap restoreMap in vm.RestoreMapList)
                                {
                                    // Here the whole pathname is replaced by RestoreDestination as
                                    // given, not joined with a file name as in the main file. node
                                    // keeps the old text, so if more than one map has that source,
                                    // the last match wins.
                                    if (restoreMap.RestoreSource.Equals(node, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        string nodeInnerText = restoreMap.RestoreDestination;
                                        pathnames[i].InnerText = nodeInnerText;
                                    }
                                }
                            }
                        }

                        // Each snapshot file is saved as soon as it is done, so an exception in a
                        // later file leaves the earlier ones rewritten.
                        doc.Save(fileName);
                    }
                }

            }
            catch (Exception e)
            {
                Logging.LogCreate().Error($"Exception in UpdateConfigXmlForVmRedirectedRestore {e.Message}.");
                isSuccess = false;
            }

            Logging.LogCreate().Debug("Exit UpdateConfigXmlForVmRedirectedRestore.");
            return isSuccess;
        }

        /// <summary>
        /// Adds the VM to the cluster with Add-VMToCluster -VMId -Name and logs the name of each
        /// object returned. Any error text is thrown as an exception, so both failure paths meet in
        /// the catch. The catch asks ClusterDataProvider whether the VM now exists on the cluster,
        /// and if it does, the method still returns true.
        /// </summary>
        public bool AddVMToCluster(string VMguid, string VMname)
        {
            Logging.LogCreate().Debug("Enter AddVMToCluster.");

            bool isSuccess = true;
            Collection<PSObject> result;
            string cg = null;
            
            try
            {
                // powershell script: Add-VMToCluster -VMId $guid -Name $vmName
                Command addVmToClusterCommand = new Command("Add-VMToCluster");
                CommandParameter idParam = new CommandParameter("VMId", VMguid);
                CommandParameter nameParam = new CommandParameter("Name", VMname);

                Logging.LogCreate().Info($"Calling Add-VMToCluster with VMId={VMguid} and Name={VMname}.");

                addVmToClusterCommand.Parameters.Add(idParam);
                addVmToClusterCommand.Parameters.Add(nameParam);

                string errMsg = string.Empty;                    
                result = this.ExecutePowerShellCommand(addVmToClusterCommand, out errMsg);
                if (errMsg != string.Empty)
                { 
                    // Throwing sends a cmdlet error through the same existence check as a real
                    // exception.
                    throw new Exception(errMsg);
                }

                foreach (PSObject obj in result)
                {
                    // cg keeps the Name of the last returned object and is used only for logging.
                    cg = obj.Properties["Name"].Value.ToString();
                    Logging.LogCreate().Info($"Add-VMToCluster: Created Cluster Group '{cg}' for VM '{VMguid}'.");
                }
            }
            catch (Exception e)
            {
                // verify that VM existed on Cluster, PowerShell error is often deceveing
                Logging.LogCreate().Warn($"Exception in AddVMToCluster {e.Message}.");
                ClusterDataProvider clusterDP = new ClusterDataProvider();
                // This call runs inside the catch block, so an exception it throws leaves the
                // method uncaught.
                bool retVal = clusterDP.doesVMexistsOnCluster(VMguid);
                if (!retVal)
                {
                    isSuccess = false;
                }
            }

            Logging.LogCreate().Debug("Exit AddVMToCluster.");
            return isSuccess;
        }

        /// <summary>
        /// Removes the VM from the cluster. Get-ClusterGroup -VMId finds its group and pipes it to
        /// Remove-VMFromCluster -RemoveResources -Force. Pipeline errors are logged as warnings and
        /// leave the result true; only an exception returns false.
        /// </summary>
        public bool RemoveVMFromCluster(string VMguid)
        {
            Logging.LogCreate().Debug("===> RemoveVMFromCluster.");

            bool isSuccess = true;
            try
            {
                using (Pipeline pipeline = remoteRunSpace.CreatePipeline())
                {
                    Command getClusterGroupCommand = new Command("Get-ClusterGroup");
                    CommandParameter param = new CommandParameter("VMId", VMguid);

                    Command removeVmFromClusterCommand = new Command("Remove-VMFromCluster");
                    CommandParameter paramResources = new CommandParameter("RemoveResources");
                    CommandParameter paramForce = new CommandParameter("Force");
                    
                    Logging.LogCreate().Info($"Calling Get-ClusterGroup with VMId={VMguid} | Remove-VMFromCluster.");

                    getClusterGroupCommand.Parameters.Add(param);
                    removeVmFromClusterCommand.Parameters.Add(paramResources);
                    removeVmFromClusterCommand.Parameters.Add(paramForce);

                    pipeline.Commands.Add(getClusterGroupCommand);
                    pipeline.Commands.Add(removeVmFromClusterCommand);
                    pipeline.Invoke();

                    if (pipeline.Error.Count > 0)
                    {
                        Collection<object> errors = pipeline.Error.ReadToEnd();
                        for (int i = 0; i < errors.Count; i++)
                        {
                            Logging.LogCreate().Warn($"Remove-VMFromCluster failed with Error={errors[i].ToString()}.");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Warn($"Exception in RemoveVMFromCluster {e.Message}.");
                isSuccess = false;
            }

            Logging.LogCreate().Debug("Exit RemoveVMFromCluster.");
            return isSuccess;
        }

        /// <summary>
        /// Moves the VM's cluster group to nodeName with Get-ClusterGroup -VMId | Move-ClusterGroup
        /// -Node. Errors in the stream are only logged as warnings, so the result stays true unless
        /// an exception is caught.
        /// </summary>
        public bool MoveVMtoClusterNode(string nodeName, string VMguid)
        {
            Logging.LogCreate().Debug("===> MoveVMtoClusterNode.");

            bool isSuccess = true;
            try
            {
                using (Pipeline pipeline = remoteRunSpace.CreatePipeline())
                {
                    Command getClusterGroupCommand = new Command("Get-ClusterGroup");
                    CommandParameter param = new CommandParameter("VMId", VMguid);

                    Command moveClusterCommand = new Command("Move-ClusterGroup");
                    CommandParameter moveParamVMName = new CommandParameter("Node", nodeName);
                    
                    Logging.LogCreate().Info($"Calling Get-ClusterGroup with VMId={VMguid} | Move-ClusterGroup with Node={nodeName}");

                    getClusterGroupCommand.Parameters.Add(param);
                    moveClusterCommand.Parameters.Add(moveParamVMName);                    

                    pipeline.Commands.Add(getClusterGroupCommand);
                    pipeline.Commands.Add(moveClusterCommand);                  
                    pipeline.Invoke();

                    if (pipeline.Error.Count > 0)
                    {
                        Collection<object> errors = pipeline.Error.ReadToEnd();
                        for (int i = 0; i < errors.Count; i++)
                        {
                            Logging.LogCreate().Warn($"MoveVMtoClusterNode failed with Error={errors[i].ToString()}.");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Warn($"Exception in MoveVMtoClusterNode {e.Message}.");
                isSuccess = false;
            }

            Logging.LogCreate().Debug("Exit MoveVMtoClusterNode.");
            return isSuccess;
        }

        /// <summary>
        /// Resolves a cluster name by running Get-Cluster -Name hostName and reading Name from the
        /// first returned object. It returns false when any error text comes back or no object is
        /// returned. Objects after the first are ignored.
        /// </summary>
        public bool GetClusterName(string hostName, out string clusterName)
        {
            bool isSuccess = false;
            clusterName = string.Empty;
            Logging.LogCreate().Debug($"===> GetClusterName.");

            try
            {
                string errorMsg = string.Empty;
                Command getClusterCommand = new Command("Get-Cluster");
                getClusterCommand.Parameters.Add(new CommandParameter("Name", hostName));
                Collection<PSObject> CommandResults = ExecutePowerShellCommand(getClusterCommand, out errorMsg);
                if (string.IsNullOrEmpty(errorMsg) && CommandResults.Count > 0)
                {
                    var result = CommandResults[0];
                    clusterName = result.Properties["Name"].Value.ToString();
                    Logging.LogCreate().Debug($"clusterName: {clusterName}");
                    isSuccess = true;
                }
                else
                {
                    Logging.LogCreate().Error($"GetClusterName failed with {errorMsg}.");
                }
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error($"Exception in GetClusterName {e.Message}");
                isSuccess = false;
            }

            Logging.LogCreate().Debug($"<=== GetClusterName.");
            return isSuccess;
        }

        // Utility method to log errors
        private void LogPowerShellError(string cmd, Pipeline pipeLine)
        {
            // Drains the pipeline's error stream and logs each error object, prefixed with cmd.
            Collection<object> errors = pipeLine.Error.ReadToEnd();
            for (int i = 0; i < errors.Count; i++)
            {
                Logging.LogCreate().Error($"{cmd} failed with {errors[i].ToString()}.");
            }
        }
    }
}

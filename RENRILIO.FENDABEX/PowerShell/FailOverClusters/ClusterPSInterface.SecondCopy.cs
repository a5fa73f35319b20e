/*
 * Wraps failover-cluster and Hyper-V PowerShell cmdlets so that C# callers can query and change
 * clusters, cluster groups, resources, nodes, shared volumes and VM groups. The constructor opens
 * one long-lived runspace and imports the FailoverClusters module into it, and the cluster methods
 * each build a fresh pipeline on that shared runspace. The VM-group and VHD methods, and
 * ValidateVmHostCluster, instead open a private runspace for each call and dispose it before
 * returning. Most bool-returning methods catch exceptions, log them, and drain the pipeline's
 * non-terminating error stream through CheckForErrors. The void methods let exceptions from Invoke
 * reach the caller and do not read the error stream.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Language;
using System.Management.Automation.Runspaces;

namespace RENRILIO.FENDABEX.PowerShell.FailOverClusters
{
    /// <summary>
    /// Gives one instance a long-lived runspace that every cluster method reuses; it must be
    /// constructed before any of those methods is called.
    /// </summary>
    public class ClusterPSInterface
    {
        /// <summary>
        /// Opened once in the constructor and never closed by this class, so the FailoverClusters
        /// module imported there stays loaded for every later pipeline created from it.
        /// </summary>
        private Runspace remoteRunSpace = null;
        /// <summary>
        /// Configuration used to build remoteRunSpace; it is kept only alongside the runspace and
        /// is not read again.
        /// </summary>
        private RunspaceConfiguration rcConfig = null;

        /// <summary>
        /// Opens the shared runspace and runs Import-Module -Name FailOverClusters in it, so that
        /// later cluster cmdlets such as Get-Cluster or Add-ClusterGroup resolve in this session.
        /// If the open or the import throws, construction fails and no instance is produced.
        /// </summary>
        public ClusterPSInterface()
        {
            //Opens the remote run space 
            rcConfig = RunspaceConfiguration.Create();
            // The runspace is created from a default configuration and opened before any pipeline
            // can be made on it.
            remoteRunSpace = RunspaceFactory.CreateRunspace(rcConfig);
            remoteRunSpace.Open();

            //Runs a sample command to import the FailOverClusters Module
            Pipeline clusterPipeline = remoteRunSpace.CreatePipeline();
            // Built as a Command object with a named parameter, so the module name is passed as a
            // value rather than parsed as script text.
            Command importCmd = new Command("Import-Module");
            CommandParameter pm = new CommandParameter("Name", "FailOverClusters");
            importCmd.Parameters.Add(pm);
            clusterPipeline.Commands.Add(importCmd);
            clusterPipeline.Invoke();
        }

        /// <summary>
        /// Makes a value fit for use inside a single-quoted PowerShell literal. The library call
        /// doubles embedded single quotes, so a'b becomes a''b and the quote cannot end the
        /// literal. Null passes through as null and is then formatted as an empty string. Only
        /// names and ids are escaped this way; the VM object expressions passed to the
        /// script-building methods are inserted as they stand.
        /// </summary>
        private static string EscapeQuoted(string value)
        {
            return value == null ? null : CodeGeneration.EscapeSingleQuotedStringContent(value);
        }

        /// <summary>
        /// Runs Get-Cluster on the shared runspace and hands back whatever objects it emits.
        /// clusterName must not be null; an empty string leaves -Name off. The error stream is not
        /// read, and terminating errors reach the caller as exceptions.
        /// </summary>
        public void GetClusterConfig(string clusterName, out Collection<PSObject> results)
        {
            //Populate and invoke the cluster pipeline object.
            Pipeline clusterPipeline = remoteRunSpace.CreatePipeline();
            Command getClusterCommand = new Command("Get-Cluster");
            if (clusterName.Length > 0)
            {
                CommandParameter cp = new CommandParameter("Name", clusterName);
                getClusterCommand.Parameters.Add(cp);
            }
            clusterPipeline.Commands.Add(getClusterCommand);
            results = clusterPipeline.Invoke();
        }

        /// <summary>
        /// Reads every pending record from the pipeline's error stream and logs each one. It
        /// returns true only when none were found. Because ReadToEnd consumes the stream, a second
        /// call on the same pipeline sees no errors, so each pipeline should be checked once, after
        /// Invoke.
        /// </summary>
        private bool CheckForErrors(Pipeline pipeLine)
        {
            bool no_errors = true;
            // Non-terminating cmdlet errors do not throw from Invoke; this stream is the only
            // place they show up.
            Collection<object> errors = pipeLine.Error.ReadToEnd();
            if (errors.Count > 0)
            {
                no_errors = false;
                foreach (var error in errors)
                {
                    Common.Logging.LogCreate().Error(String.Format("Error in executing the powershell command: {0}", error.ToString()));
                }
            }
            return no_errors;
        }

        /// <summary>
        /// Adds a cluster group named clusterGroupName. It returns false if Invoke throws or if the
        /// cmdlet writes any non-terminating error, and both cases are logged. An empty clusterName
        /// leaves -Cluster off. A null clusterName throws inside the try, so it is caught and
        /// reported as false.
        /// </summary>
        public bool CreateClusterGroup(string clusterName, string clusterGroupName)
        {
            bool result = true;
            try
            {
                Pipeline clusterPipeline = remoteRunSpace.CreatePipeline();
                Command createClusterGrpCmd = new Command("Add-ClusterGroup");
                CommandParameter namecp = new CommandParameter("Name", clusterGroupName);
                if (clusterName.Length > 0)
                {
                    CommandParameter cp = new CommandParameter("Cluster", clusterName);
                    createClusterGrpCmd.Parameters.Add(cp);
                }
                createClusterGrpCmd.Parameters.Add(namecp);
                clusterPipeline.Commands.Add(createClusterGrpCmd);
                clusterPipeline.Invoke();
                // The result comes from the error stream, not from the returned objects, so a run
                // that writes no output but no error still counts as success.
                result = CheckForErrors(clusterPipeline);
            }
            catch (Exception ex)
            {
                Common.Logging.LogCreate().Error(String.Format("Failed to create the cluster group- Exception '{0}'", ex.Message));
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Runs Get-ClusterGroup. -Cluster is added only for a non-empty clusterName, and -Name
        /// only when ClusterGroupName is neither null nor empty, so passing empty strings for both
        /// lists every group visible from the local context.
        /// </summary>
        public void GetClusterGroup(string clusterName, string ClusterGroupName, out Collection<PSObject> clusterInfo)
        {

            //Populate and invoke the cluster pipeline object.
            Pipeline clusterPipeline = remoteRunSpace.CreatePipeline();
            Command getClusterGroupCommand = new Command("Get-ClusterGroup");
            if (clusterName.Length > 0)
            {
                CommandParameter cp = new CommandParameter("Cluster", clusterName);
                getClusterGroupCommand.Parameters.Add(cp);
            }
            // This name check tolerates null, unlike the clusterName check above, which
            // dereferences Length.
            if (ClusterGroupName != null && ClusterGroupName != String.Empty)
            {
                CommandParameter namecp = new CommandParameter("Name", ClusterGroupName);
                getClusterGroupCommand.Parameters.Add(namecp);
            }
            clusterPipeline.Commands.Add(getClusterGroupCommand);
            clusterInfo = clusterPipeline.Invoke();
        }

        /// <summary>
        /// Runs Get-ClusterNetworkInterface. Both null and empty clusterName leave -Cluster off.
        /// </summary>
        public void GetClusterNetworkInterface(string clusterName, out Collection<PSObject> netInterface)
        {
            //Populate and invoke the cluster pipeline object.
            Pipeline clusterPipeline = remoteRunSpace.CreatePipeline();
            Command getClusterCommand = new Command("Get-ClusterNetworkInterface");
            if (clusterName != null && clusterName != String.Empty)
            {
                CommandParameter cp = new CommandParameter("Cluster", clusterName);
                getClusterCommand.Parameters.Add(cp);
            }
            clusterPipeline.Commands.Add(getClusterCommand);
            netInterface = clusterPipeline.Invoke();
        }

        /// <summary>
        /// Runs Get-ClusterNetwork. Here only null leaves -Cluster off; an empty string is still
        /// passed as the -Cluster value.
        /// </summary>
        public void GetClusterNetwork(string clusterName, out Collection<PSObject> clusNetworks)
        {
            //Populate and invoke the cluster pipeline object.
            Pipeline clusterPipeline = remoteRunSpace.CreatePipeline();
            Command GetClusterNetworkCommand = new Command("Get-ClusterNetwork");
            if (clusterName != null)
            {
                CommandParameter CPClusterName = new CommandParameter("Cluster", clusterName);
                GetClusterNetworkCommand.Parameters.Add(CPClusterName);
            }
            clusterPipeline.Commands.Add(GetClusterNetworkCommand);
            clusNetworks = clusterPipeline.Invoke();
        }

        /// <summary>
        /// Runs Get-ClusterNode on the shared runspace. clusterName must be non-null, and an empty
        /// string leaves -Cluster off.
        /// </summary>
        public void GetClusterNode(string clusterName, out Collection<PSObject> nodeName)
        {
            Pipeline clusterPipeline = remoteRunSpace.CreatePipeline();
            Command GetClusterNodeCommand;

            GetClusterNodeCommand = new Command("Get-ClusterNode");
            if (clusterName.Length > 0)
            {
                CommandParameter cp = new CommandParameter("Cluster", clusterName);
                GetClusterNodeCommand.Parameters.Add(cp);
            }
            clusterPipeline.Commands.Add(GetClusterNodeCommand);
            nodeName = clusterPipeline.Invoke();
        }

        /// <summary>
        /// Decides whether the Hyper-V host cluster's SharedStoragePath is usable. An empty path
        /// fails. A UNC path succeeds at once. Any other path must begin, case-insensitively, with
        /// the cluster's SharedVolumesRoot and must also exist as a directory on the machine
        /// running this code. For example, C:\ClusterStorage\Volume1\VMs under root
        /// C:\ClusterStorage passes if that folder exists locally, while D:\VMs fails the prefix
        /// test. It uses its own runspace, which the finally block disposes on every path out,
        /// including early returns and exceptions.
        /// </summary>
        public bool ValidateVmHostCluster(string clusterName)
        {
            string sharedVolumesRoot = string.Empty;
            bool found = true;
            //Populate and invoke the cluster pipeline object.

            RunspaceConfiguration rcConfig = RunspaceConfiguration.Create();
            // This local runspace hides the shared field of the same name, so nothing here uses
            // the FailoverClusters module imported in the constructor.
            Runspace remoteRunSpace = RunspaceFactory.CreateRunspace(rcConfig);
            remoteRunSpace.Open();
            try
            {
            Pipeline clusterPipeline = remoteRunSpace.CreatePipeline();

            Command getClusterCommand = new Command("Get-VMHostCluster");
            CommandParameter cp = new CommandParameter("Cluster", clusterName);
            getClusterCommand.Parameters.Add(cp);
            clusterPipeline.Commands.Add(getClusterCommand);
            Collection<PSObject> results = clusterPipeline.Invoke();
            // No output from Get-VMHostCluster is treated as failure and logged with the command
            // text.
            if (results.Count <= 0)
            {
                Common.Logging.LogCreate().Error(String.Format("Error in command {0}", getClusterCommand.CommandText));
                return false;
            }
            foreach (var result in results)
            {
                // A path with no scheme that is not rooted, such as a bare folder name, makes the
                // Uri constructor below throw. That exception leaves the method through the
                // finally block.
                sharedVolumesRoot = result.Properties["SharedStoragePath"].Value.ToString();
                if (sharedVolumesRoot == string.Empty)
                {
                    Common.Logging.LogCreate().Error(String.Format("SharedStoragePath is not set"));
                    return false;
                }
                Uri uri = new Uri(sharedVolumesRoot);
                // A path such as \\server\share parses as UNC. It returns true without checking
                // the cluster root or whether the folder exists.
                if (uri.IsUnc == true)
                {
                    Common.Logging.LogCreate().Info(String.Format("UNC path : {0}", uri));
                    found = true;
                    return found;
                }
                Pipeline sharedValuesPath = remoteRunSpace.CreatePipeline();
                // Get-Cluster is run with no -Cluster parameter, so the root compared against is
                // the one reported for the default cluster of the local session, not necessarily
                // clusterName.
                Command getClusterCommand1 = new Command("Get-Cluster");
                sharedValuesPath.Commands.Add(getClusterCommand1);
                Collection<PSObject> results1 = sharedValuesPath.Invoke();
                // If Get-Cluster yields several objects, found is overwritten by each one in turn,
                // and only the last comparison decides the result.
                foreach (var result1 in results1)
                {
                    String path = result1.Properties["SharedvolumesRoot"].Value.ToString();
                    // StartsWith is a plain string prefix test. For example, root
                    // C:\ClusterStorage also matches C:\ClusterStorageOld\x.
                    if (sharedVolumesRoot.StartsWith(path, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (System.IO.Directory.Exists(sharedVolumesRoot))
                        {
                            Common.Logging.LogCreate().Info(String.Format("Configured SharedStoragePath is {0}", sharedVolumesRoot));
                            found = true;
                        }
                        else
                        {
                            Common.Logging.LogCreate().Error(String.Format("Configured SharedStoragePath is not valid {0}", sharedVolumesRoot));
                            found = false;
                        }
                    }
                    else
                    {
                        Common.Logging.LogCreate().Error(String.Format("invalid SharedStoragePath, SharedStoragePath should be path on cluster shared storage {0}", sharedVolumesRoot));
                        found = false;
                    }
                }
            }
            // Reached when Get-VMHostCluster returned entries and none took an early return. It
            // then holds the verdict for the last entry checked.
            return found;
            }
            finally
            {
                remoteRunSpace.Dispose();
            }
        }

        /// <summary>
        /// Adds a resource of the given type to the named group, passing -Name, -ResourceType and
        /// -Group. -Cluster is added only for a non-empty clusterName. It returns false, after
        /// logging, if Invoke throws or the cmdlet writes any error.
        /// </summary>
        public bool CreateClusterResource(string clusterName, string resourcename, string resourceType, string groupName)
        {
            bool result = true;
            try
            {
                Pipeline clusterPipeline = remoteRunSpace.CreatePipeline();
                Command createClusterReousrceCmd = new Command("Add-ClusterResource");
                if (clusterName.Length > 0)
                {
                    CommandParameter cp = new CommandParameter("Cluster", clusterName);
                    createClusterReousrceCmd.Parameters.Add(cp);
                }
                CommandParameter namecp = new CommandParameter("Name", resourcename);
                CommandParameter resourcecp = new CommandParameter("ResourceType", resourceType);
                CommandParameter groupcp = new CommandParameter("Group", groupName);
                createClusterReousrceCmd.Parameters.Add(namecp);
                createClusterReousrceCmd.Parameters.Add(resourcecp);
                createClusterReousrceCmd.Parameters.Add(groupcp);
                clusterPipeline.Commands.Add(createClusterReousrceCmd);
                clusterPipeline.Invoke();
                result = CheckForErrors(clusterPipeline);
            }
            catch (Exception ex)
            {
                Common.Logging.LogCreate().Error(String.Format("Failed to create the cluster resource: {0}", ex.Message));
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Makes resource1 depend on resource2 by passing a dependency expression. It returns false
        /// if Invoke throws or any error is written. clustername is checked after the parameters
        /// are built, so a null value throws inside the try and is reported as false.
        /// </summary>
        public bool SetClusterResourceDependency(string resource1, string resource2, string clustername)
        {
            bool result = true;
            try
            {
                //Create and configure a cmdlet Pipeline object.
                Pipeline clusterPipeline = remoteRunSpace.CreatePipeline();
                Command setResourceDependencyCmd = new Command("Set-ClusterResourceDependency");
                // Wraps the single resource name in brackets to form the expression; for example,
                // resource2 "Cluster IP Address" becomes "[Cluster IP Address]". Only one
                // dependency is set, and any existing expression is given the cmdlet's -Dependency
                // value.
                string dependStr = "[" + resource2 + "]";
                CommandParameter namecp1 = new CommandParameter("Resource", resource1);
                CommandParameter namecp2 = new CommandParameter("Dependency", dependStr);
                if (clustername.Length > 0)
                {
                    CommandParameter cp = new CommandParameter("Cluster", clustername);
                    setResourceDependencyCmd.Parameters.Add(cp);
                }
                setResourceDependencyCmd.Parameters.Add(namecp1);
                setResourceDependencyCmd.Parameters.Add(namecp2);
                clusterPipeline.Commands.Add(setResourceDependencyCmd);
                clusterPipeline.Invoke();
                result = CheckForErrors(clusterPipeline);
            }
            catch (Exception ex)
            {
                Common.Logging.LogCreate().Error(String.Format("Failed to set the clusre resource dependency- {0}", ex.Message));
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Creates a Hyper-V VM group on groupowner, using a fresh runspace that is disposed before
        /// returning. groupID is set from the InstanceId of the last object New-VMGroup emits, and
        /// it stays empty if none is emitted. Both GroupName and groupowner must be non-null,
        /// because they are turned into text for the log before the try starts.
        /// </summary>
        public bool NewVMGroup(string GroupName, string VMColletiontype, string groupowner, out string groupID)
        {
            Runspace runspace = RunspaceFactory.CreateRunspace();
            runspace.Open();
            bool result = true;
            groupID = String.Empty;

            Common.Logging.LogCreate().Info(String.Format("Creating new vm group with group name '{0}' and owner node '{1}'", GroupName.ToString(), groupowner.ToString()));

            try
            {
                using (Pipeline pipeline = runspace.CreatePipeline())
                {
                    Command clusterCommand = new Command("New-VMGroup");
                    CommandParameter grouparam = new CommandParameter("Name", GroupName);
                    CommandParameter Vmcolletiomtype = new CommandParameter("GroupType", VMColletiontype);
                    CommandParameter owner = new CommandParameter("ComputerName", groupowner);
                    clusterCommand.Parameters.Add(grouparam);
                    clusterCommand.Parameters.Add(Vmcolletiomtype);
                    clusterCommand.Parameters.Add(owner);
                    pipeline.Commands.Add(clusterCommand);
                    Collection<PSObject> clusterInfo = pipeline.Invoke();
                    // A single call normally yields one group. If more objects come back, the last
                    // InstanceId wins.
                    foreach (PSObject info in clusterInfo)
                    {
                        groupID = info.Properties["InstanceId"].Value.ToString();
                    }

                    // Errors are checked after the output is read, so groupID can be filled while
                    // the method still returns false.
                    if (pipeline.Error.Count > 0)
                    {
                        Collection<Object> errors = pipeline.Error.ReadToEnd();
                        for (int i = 0; i < errors.Count; i++)
                        {
                            Common.Logging.LogCreate().Error(string.Format("New-VMGroup failed with {0}.", errors[i].ToString()));
                        }
                        result = false;
                    }
                }

            }
            catch (Exception ex)
            {
                Common.Logging.LogCreate().Error(String.Format("Exception in New-VMGroup {0}.", ex.Message));
                result = false;
            }
            // Disposal runs after the try/catch, so it also happens when an exception was caught;
            // an exception thrown before the try, by Open or the log line, skips it.
            runspace.Dispose();
            Console.WriteLine("Exit New-VMGroup");
            return result;

        }

        /// <summary>
        /// Adds VMs to a VM group by running a script in a new runspace. vmObjectList is inserted
        /// as raw PowerShell, so it must be an expression that yields VM objects, such as (Get-VM
        /// -ComputerName 'h1' -Name 'vm1'). The group name and owner are escaped into single-quoted
        /// literals.
        /// </summary>
        public bool AddVMGroupMember(string vmGroupName, string vmObjectList, string groupOwner)
        {
            Runspace runspace = RunspaceFactory.CreateRunspace();
            // The pipeline is created before the runspace is opened; it is only invoked after
            // Open.
            Pipeline pipeline1 = runspace.CreatePipeline();
            runspace.Open();
            bool result = true;
            try
            {
                // For example, group G, owner H1 and list (Get-VM -Name 'a') give:
                // Add-VMGroupMember -Name 'G' -ComputerName 'H1' -VM (Get-VM -Name 'a').
                string input = string.Format("Add-VMGroupMember -Name '{0}' -ComputerName '{1}' -VM {2}", EscapeQuoted(vmGroupName), EscapeQuoted(groupOwner), vmObjectList);
                pipeline1.Commands.AddScript(input.ToString());
                Console.WriteLine(input.ToString());
                pipeline1.Invoke();
                // Success requires that Invoke does not throw and that no error record is left on
                // the stream.
                result = CheckForErrors(pipeline1);
            }
            catch (Exception ex)
            {
                Common.Logging.LogCreate().Error(String.Format("Exception in Add-VMGroupMember {0}.", ex.Message));
                result = false;
            }
            pipeline1.Dispose();
            runspace.Dispose();
            Console.WriteLine("exit Add-VMGroupMember");
            return result;
        }

        /// <summary>
        /// Removes VMs from a VM group only if the VM expression currently yields anything.
        /// vmObjectList is first run on its own as a script to count the VMs, and the removal
        /// script is run only for a count above zero. The result is false only when an exception is
        /// caught; non-terminating errors from either pipeline are not read.
        /// </summary>
        public bool RemoveVMGroupMember(string vmObjectList, string vmGroupName, string groupOwner)
        {
            Runspace runspace = RunspaceFactory.CreateRunspace();
            Pipeline pipeline1 = runspace.CreatePipeline();
            // A second pipeline is used for the removal because a pipeline that has already been
            // invoked cannot be invoked again.
            Pipeline pipeline2 = runspace.CreatePipeline();
            runspace.Open();
            bool result = true;
            int vmObjCount = 0;
            try
            {
                // The raw expression is evaluated here, so a list that matches no VMs ends the
                // method with true and no change.
                pipeline1.Commands.AddScript(vmObjectList.ToString());
                Console.WriteLine(vmObjectList.ToString());
                Collection<PSObject> vmObjCollection = pipeline1.Invoke();
                vmObjCount = vmObjCollection.Count;
                pipeline1.Commands.Clear();

                if (vmObjCount > 0)
                {
                    // The same expression is evaluated again inside the removal script, so the VMs
                    // removed are those matched at that moment.
                    string input = string.Format("Remove-VMGroupMember -Name '{0}' -ComputerName '{1}' -VM {2}", EscapeQuoted(vmGroupName), EscapeQuoted(groupOwner), vmObjectList);
                    pipeline2.Commands.AddScript(input.ToString());
                    Console.WriteLine(input.ToString());
                    pipeline2.Invoke();
                }
            }
            catch (Exception ex)
            {
                Common.Logging.LogCreate().Error(String.Format("Exception in Remove-VMGroupMember {0}.", ex.Message));
                result = false;
            }
            pipeline1.Dispose();
            pipeline2.Dispose();
            runspace.Dispose();
            Console.WriteLine("exit Remove-VMGroupMember");
            return result;
        }

        /// <summary>
        /// Removes each VM, given by id, from the group, building (Get-VM -ComputerName owner -ID
        /// id) for each one. Every id gets its own pipeline on one shared runspace, which the using
        /// block disposes. A failure on one id is written to the console, sets the result to false
        /// and does not stop the remaining ids. An empty set returns true without running anything.
        /// </summary>
        public bool RemoveVMGroupMember(string vmGroupName, string groupOwner, HashSet<string> vmids)
        {
            bool result = true;
            using (Runspace runspace = RunspaceFactory.CreateRunspace())
            {
                runspace.Open();
                foreach (var vmId in vmids)
                {
                    try
                    {
                        using (Pipeline pipeline2 = runspace.CreatePipeline())
                        {
                            // Both owner and id are escaped, so each becomes one single-quoted
                            // literal inside the generated script.
                            string vmObject = string.Format("(Get-VM -ComputerName '{0}' -ID '{1}')", EscapeQuoted(groupOwner), EscapeQuoted(vmId));
                            string input = string.Format("Remove-VMGroupMember -Name '{0}' -ComputerName '{1}' -VM {2}", EscapeQuoted(vmGroupName), EscapeQuoted(groupOwner), vmObject);
                            pipeline2.Commands.AddScript(input.ToString());
                            Console.WriteLine(input.ToString());
                            pipeline2.Invoke();
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(String.Format("Exception in Remove-VMGroupMember {0}.", ex.Message));
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Runs Remove-VMGroup -Force for the named group on groupOwner in a new runspace. It
        /// returns false only if Invoke throws, because the error stream is not checked.
        /// </summary>
        public bool RemoveVMGroup(string groupName, string groupOwner)
        {
            Runspace runspace = RunspaceFactory.CreateRunspace();
            Pipeline pipeline1 = runspace.CreatePipeline();
            runspace.Open();
            bool result = true;
            try
            {
                string input = string.Format("Remove-VMGroup -Name '{0}' -ComputerName '{1}' -Force", EscapeQuoted(groupName), EscapeQuoted(groupOwner));
                pipeline1.Commands.AddScript(input.ToString());
                Console.WriteLine(input.ToString());
                pipeline1.Invoke();
            }
            catch (Exception ex)
            {
                Common.Logging.LogCreate().Error(String.Format("Exception in Remove-VMGroup {0}.", ex.Message));
                result = false;
            }
            pipeline1.Dispose();
            runspace.Dispose();
            Console.WriteLine("exit Remove-VMGroup");
            return result;
        }

        /// <summary>
        /// Looks up a virtual disk with Get-VHD -Id vmid in a new runspace. It returns its Size in
        /// bytes and a path: for a differencing disk this is the parent's path, otherwise the
        /// disk's own path. If nothing is returned, vhdpath stays null and the size stays 0.
        /// </summary>
        public bool GetVHDInfo(string vmid, out string vhdpath, out UInt64 b_ByteLength)
        {
            Runspace runspace = RunspaceFactory.CreateRunspace();
            runspace.Open();
            vhdpath = null;
            b_ByteLength = 0;
            bool result = true;
            try
            {
                using (Pipeline pipeline = runspace.CreatePipeline())
                {
                    Command clusterCommand = new Command("Get-VHD");
                    CommandParameter vmIDs = new CommandParameter("Id", vmid);
                    clusterCommand.Parameters.Add(vmIDs);
                    pipeline.Commands.Add(clusterCommand);
                    Collection<PSObject> clusterInfo = pipeline.Invoke();

                    // Errors set the result to false, but any objects that did come back are still
                    // read below.
                    if (pipeline.Error.Count > 0)
                    {
                        Collection<Object> errors = pipeline.Error.ReadToEnd();
                        for (int i = 0; i < errors.Count; i++)
                        {
                            Common.Logging.LogCreate().Error(string.Format("Get-VHD failed with {0}.", errors[i].ToString()));
                        }
                        result = false;
                    }
                    // With several disks returned, each one overwrites the outputs, so the values
                    // from the last disk are the ones returned.
                    foreach (PSObject info in clusterInfo)
                    {
                        b_ByteLength = Convert.ToUInt64(info.Properties["Size"].Value);
                        string vhdtype = info.Properties["VhdType"].Value.ToString();
                        // The comparison is ordinal and case-sensitive against the text of the
                        // VhdType value.
                        if (vhdtype.Equals("Differencing"))
                        {
                            vhdpath = info.Properties["ParentPath"].Value.ToString();
                        }
                        else
                        {
                            vhdpath = info.Properties["Path"].Value.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Logging.LogCreate().Error(String.Format("Exception in Get-VHD {0}.", ex.Message));
                result = false;
            }
            runspace.Dispose();
            Console.WriteLine("Exit Get-VHD");
            return result;
        }

        /// <summary>
        /// Lists the names of the VM groups that match groupName on node, by projecting .Name in
        /// the script. groupNames is always a new list, and it is empty if nothing matches or an
        /// exception is caught. Reading stops at the first null entry, and any names after it are
        /// dropped.
        /// </summary>
        public bool GetVMGroup(string node, string groupName, out List<string> groupNames)
        {
            groupNames = new List<string>();
            Collection<PSObject> psResponse;

            Runspace runspace = RunspaceFactory.CreateRunspace();
            Pipeline pipeline = runspace.CreatePipeline();

            runspace.Open();
            bool result = true;
            try
            {
                // For node H1 and name G the script is (Get-VMGroup -ComputerName 'H1' -Name
                // 'G').Name, so each output object is a name string.
                string input = string.Format("(Get-VMGroup -ComputerName '{0}' -Name '{1}').Name", EscapeQuoted(node), EscapeQuoted(groupName));
                pipeline.Commands.AddScript(input.ToString());
                Console.WriteLine(input.ToString());
                psResponse = pipeline.Invoke();
                foreach (PSObject response in psResponse)
                {
                    if (response == null)
                    {
                        break;
                    }
                    groupNames.Add(response.ToString());
                }
            }
            catch (Exception ex)
            {
                Common.Logging.LogCreate().Error(String.Format("Exception in GetVMGroup {0}.", ex.Message));
                result = false;
            }
            pipeline.Dispose();
            runspace.Dispose();
            return result;
        }

        /// <summary>
        /// Starts a cluster resource on the shared runspace. There is no error check and no return
        /// value: a terminating error throws to the caller, and a non-terminating one is left
        /// unread.
        /// </summary>
        public void StartResource(string clustername, string resourceName)
        {
            Pipeline clusterPipeline = remoteRunSpace.CreatePipeline();
            Command startResourceCmd = new Command("Start-clusterResource");
            CommandParameter cparameter = new CommandParameter("Name", resourceName);
            if (clustername.Length > 0)
            {
                CommandParameter cp = new CommandParameter("Cluster", clustername);
                startResourceCmd.Parameters.Add(cp);
            }
            startResourceCmd.Parameters.Add(cparameter);
            clusterPipeline.Commands.Add(startResourceCmd);
            clusterPipeline.Invoke();
        }

        /// <summary>
        /// Starts a cluster group. It returns false, after logging, if Invoke throws or any error
        /// record is written. An empty clusterName leaves -Cluster off.
        /// </summary>
        public bool StartClusterGroup(string clusterName, string clusterGroup)
        {
            bool result = true;
            try
            {
                Pipeline clusterPipeline = remoteRunSpace.CreatePipeline();
                Command startClusterGrpCmd = new Command("Start-ClusterGroup");
                CommandParameter namecp = new CommandParameter("Name", clusterGroup);
                if (clusterName.Length > 0)
                {
                    CommandParameter cp = new CommandParameter("Cluster", clusterName);
                    startClusterGrpCmd.Parameters.Add(cp);
                }
                startClusterGrpCmd.Parameters.Add(namecp);
                clusterPipeline.Commands.Add(startClusterGrpCmd);
                clusterPipeline.Invoke();
                result = CheckForErrors(clusterPipeline);
            }
            catch (Exception ex)
            {
                result = false;
                Common.Logging.LogCreate().Error(String.Format("Failed to start the cluster group- {0}", ex.Message));
            }
            return result;
        }

        /// <summary>
        /// Returns cluster resources rather than groups. Get-ClusterGroup, narrowed by name when
        /// one is given, is piped into Get-ClusterResource, so the output is the resources of every
        /// matching group. With an empty group name it covers all groups.
        /// </summary>
        public void GetClusterResource(string clusterName, string clusterGroupName, out Collection<PSObject> clusterRes)
        {
            Pipeline clusterPipeline = remoteRunSpace.CreatePipeline();
            Command getClusterGrpCmd = new Command("Get-ClusterGroup");
            if (clusterGroupName != null && clusterGroupName != String.Empty)
            {
                // PowerShell matches parameter names without regard to case, so name binds to
                // -Name.
                CommandParameter namecp = new CommandParameter("name", clusterGroupName);
                getClusterGrpCmd.Parameters.Add(namecp);
            }

            if (clusterName.Length > 0)
            {
                CommandParameter cp = new CommandParameter("Cluster", clusterName);
                getClusterGrpCmd.Parameters.Add(cp);
            }
            clusterPipeline.Commands.Add(getClusterGrpCmd);

            Command getClusterResourceCmd = new Command("Get-ClusterResource");
            // A second command in the same pipeline receives the groups as pipeline input; no
            // parameters are needed on it.
            clusterPipeline.Commands.Add(getClusterResourceCmd);
            clusterRes = clusterPipeline.Invoke();
        }

        /// <summary>
        /// Sets the Address and SubnetMask private properties of an IP address resource in three
        /// steps. It fetches the resource, builds one ClusterParameter object per property with
        /// New-Object, and pipes both objects into Set-ClusterParameter. No result or error is
        /// checked.
        /// </summary>
        public void SetClusterIPResourceParams(string clusterName, string name, string ipAddress, string subnet)
        {
            //Get the IP resource itself
            {
                Pipeline clusterPipeline = remoteRunSpace.CreatePipeline();
                Command getClusterResourceCmd = new Command("Get-ClusterResource");
                CommandParameter namecp = new CommandParameter("Name", name);

                if (clusterName.Length > 0)
                {
                    CommandParameter clustercp = new CommandParameter("Cluster", clusterName);
                    getClusterResourceCmd.Parameters.Add(clustercp);
                }
                getClusterResourceCmd.Parameters.Add(namecp);
                clusterPipeline.Commands.Add(getClusterResourceCmd);
                // The returned collection holds the resource object or objects; it becomes the
                // first constructor argument of each parameter object.
                Collection<PSObject> cmdResults = clusterPipeline.Invoke();
                //Now create parameterstructure for the IP resource
                Pipeline rtnParamPipeline = remoteRunSpace.CreatePipeline();
                Command newObjCommand = new Command("New-Object");
                CommandParameter typecp = new CommandParameter("type", "Microsoft.FailoverClusters.PowerShell.ClusterParameter");

                // The ArgumentList order is owning resource, parameter name and value, which
                // matches the ClusterParameter constructor that New-Object is asked to call.
                Collection<object> paramList = new Collection<object>();
                paramList.Add(cmdResults);
                paramList.Add("Address");
                paramList.Add(ipAddress);
                CommandParameter argList = new CommandParameter("ArgumentList", paramList);
                newObjCommand.Parameters.Add(typecp);
                newObjCommand.Parameters.Add(argList);
                rtnParamPipeline.Commands.Add(newObjCommand);
                // Copied into a list so that the subnet parameter can be appended and both are
                // sent to Set-ClusterParameter in one call.
                List<PSObject> clusterParams = new List<PSObject>(rtnParamPipeline.Invoke());

                //And one for the subnet mask, then apply both to the resource
                Pipeline subnetParamPipeline = remoteRunSpace.CreatePipeline();
                Command subnetObjCommand = new Command("New-Object");
                Collection<object> subnetParamList = new Collection<object>();
                subnetParamList.Add(cmdResults);
                subnetParamList.Add("SubnetMask");
                subnetParamList.Add(subnet);
                subnetObjCommand.Parameters.Add(new CommandParameter("type", "Microsoft.FailoverClusters.PowerShell.ClusterParameter"));
                subnetObjCommand.Parameters.Add(new CommandParameter("ArgumentList", subnetParamList));
                subnetParamPipeline.Commands.Add(subnetObjCommand);
                clusterParams.AddRange(subnetParamPipeline.Invoke());
                Pipeline setParamPipeline = remoteRunSpace.CreatePipeline();
                setParamPipeline.Commands.Add(new Command("Set-ClusterParameter"));
                // The parameter objects are passed as pipeline input rather than as named
                // arguments, so Set-ClusterParameter applies each object it receives.
                setParamPipeline.Invoke(clusterParams);
            }
        }

        /// <summary>
        /// Deletes a cluster resource. -Force is sent as a switch, so no confirmation prompt stops
        /// the non-interactive pipeline. Errors are not checked.
        /// </summary>
        public void RemoveClusterResource(string clustername, string name)
        {
            Pipeline clusterPipeline = remoteRunSpace.CreatePipeline();
            Command removeResourceCmd = new Command("Remove-clusterResource");
            CommandParameter cparameter = new CommandParameter("Name", name);
            if (clustername.Length > 0)
            {
                CommandParameter cp = new CommandParameter("Cluster", clustername);
                removeResourceCmd.Parameters.Add(cp);
            }
            // A CommandParameter with only a name and no value is passed as a switch.
            CommandParameter forceparam = new CommandParameter("Force");
            removeResourceCmd.Parameters.Add(cparameter);
            removeResourceCmd.Parameters.Add(forceparam);
            clusterPipeline.Commands.Add(removeResourceCmd);
            clusterPipeline.Invoke();
        }

        /// <summary>
        /// Takes a cluster resource offline on the shared runspace. Only terminating errors
        /// surface, as exceptions.
        /// </summary>
        public void StopResource(string clustername, string resourceName)
        {
            Pipeline clusterPipeline = remoteRunSpace.CreatePipeline();
            Command stopResourceCmd = new Command("Stop-clusterResource");
            CommandParameter cparameter = new CommandParameter("Name", resourceName);
            if (clustername.Length > 0)
            {
                CommandParameter cp = new CommandParameter("Cluster", clustername);
                stopResourceCmd.Parameters.Add(cp);
            }
            stopResourceCmd.Parameters.Add(cparameter);
            clusterPipeline.Commands.Add(stopResourceCmd);
            clusterPipeline.Invoke();
        }

        /// <summary>
        /// Deletes a cluster group with -Force, so that no confirmation is required. An empty
        /// clustername leaves -Cluster off.
        /// </summary>
        public void RemoveClusterGroup(string clustername, string name)
        {
            Pipeline clusterPipeline = remoteRunSpace.CreatePipeline();
            Command removeClusterGrpCmd = new Command("Remove-ClusterGroup");
            CommandParameter cparameter = new CommandParameter("Name", name);
            CommandParameter force = new CommandParameter("Force");
            if (clustername.Length > 0)
            {
                CommandParameter cp = new CommandParameter("Cluster", clustername);
                removeClusterGrpCmd.Parameters.Add(cp);
            }
            removeClusterGrpCmd.Parameters.Add(cparameter);
            removeClusterGrpCmd.Parameters.Add(force);
            clusterPipeline.Commands.Add(removeClusterGrpCmd);
            clusterPipeline.Invoke();
        }

        /// <summary>
        /// Pauses a node with Suspend-ClusterNode. The default clustername of "" leaves -Cluster
        /// off, and null would throw at the Length check.
        /// </summary>
        public void PauseClusterNode(string nodename, string clustername = "")
        {
            Pipeline clusterPipeline = remoteRunSpace.CreatePipeline();
            Command pauseClusterNodeCmd = new Command("Suspend-ClusterNode");
            CommandParameter cparameter = new CommandParameter("Name", nodename);
            pauseClusterNodeCmd.Parameters.Add(cparameter);
            if (clustername.Length > 0)
            {
                CommandParameter cp = new CommandParameter("Cluster", clustername);
                pauseClusterNodeCmd.Parameters.Add(cp);
            }
            clusterPipeline.Commands.Add(pauseClusterNodeCmd);
            clusterPipeline.Invoke();
        }

        /// <summary>
        /// Resumes a paused node; cmdlet names are matched without regard to case. Parameters are
        /// handled the same way as in PauseClusterNode.
        /// </summary>
        public void ResumeClusterNode(string nodename, string clustername = "")
        {
            Pipeline clusterPipeline = remoteRunSpace.CreatePipeline();
            Command resumeClusterNodeCmd = new Command("resume-ClusterNode");
            CommandParameter cparameter = new CommandParameter("Name", nodename);
            resumeClusterNodeCmd.Parameters.Add(cparameter);
            if (clustername.Length > 0)
            {
                CommandParameter cp = new CommandParameter("Cluster", clustername);
                resumeClusterNodeCmd.Parameters.Add(cp);
            }
            clusterPipeline.Commands.Add(resumeClusterNodeCmd);
            clusterPipeline.Invoke();
        }

        /// <summary>
        /// Moves a cluster shared volume to the node owner. It counts as successful only if the
        /// cmdlet returns at least one object and leaves no error record. -Cluster is never passed,
        /// so the move runs against the local session's default cluster. Exceptions from Invoke are
        /// not caught here.
        /// </summary>
        public bool MoveCSVOwnership(string owner, string csvname)
        {
            bool result = true;
            //Create and configure a cmdlet Pipeline object.
            Pipeline clusterPipeline = remoteRunSpace.CreatePipeline();

            //Populate and invoke the cluster pipeline object.
            Command moveOwnershipCommand = new Command("Move-ClusterSharedVolume");
            CommandParameter nameparam = new CommandParameter("Name", csvname);
            moveOwnershipCommand.Parameters.Add(nameparam);
            CommandParameter nodeparam = new CommandParameter("Node", owner);
            moveOwnershipCommand.Parameters.Add(nodeparam);
            clusterPipeline.Commands.Add(moveOwnershipCommand);
            Collection<PSObject> results = clusterPipeline.Invoke();
            // Error.Count is checked before the stream is drained, so the count still reflects the
            // pending errors at this point.
            if (results.Count == 0 || clusterPipeline.Error.Count > 0)
            {
                result = false;
                if (clusterPipeline.Error.Count > 0)
                {
                    // Called only to log the errors; its return value is ignored because result
                    // has already been set to false.
                    CheckForErrors(clusterPipeline);
                }
            }
            return result;
        }
    }

}

/*
 * Wraps Windows PowerShell cmdlets for failover clusters and Hyper-V VM groups in C# methods. Each
 * method builds one or more Command or script pipelines, invokes them, and turns the output into
 * out parameters or a bool. The cluster methods share one runspace, opened by the constructor
 * after it imports the FailoverClusters module, so they can only run once construction has
 * succeeded. ValidateVmHostCluster and the VM group and VHD methods open their own runspace for
 * each call instead. Most bool methods log failures through Logging and return false, while the
 * void methods let exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Collections.ObjectModel;

using RENRILIO.FENDABEX.Common;
using System.IO;

namespace RENRILIO.FENDABEX.PowerShell.FailOverClusters
{
    public class ClusterPSInterface
    {
        /// <summary>
        /// Opened once by the constructor with the FailoverClusters module loaded. Every
        /// cluster-level method creates its pipelines here, so the module's cmdlets resolve without
        /// being imported again.
        /// </summary>
        private Runspace remoteRunSpace;
        /// <summary>
        /// Read only by the constructor. ValidateVmHostCluster declares a local with the same name
        /// and does not touch this field.
        /// </summary>
        private RunspaceConfiguration rcConfig;

        public ClusterPSInterface()
        {
            rcConfig = RunspaceConfiguration.Create();
            remoteRunSpace = RunspaceFactory.CreateRunspace(rcConfig);
            remoteRunSpace.Open();

            //import the FailoverClusters module for powershell
            Pipeline pipeline = remoteRunSpace.CreatePipeline();
            Command myCommand = new Command("Import-Module");
            CommandParameter myParam = new CommandParameter("Name", "FailOverClusters");
            myCommand.Parameters.Add(myParam);
            pipeline.Commands.Add(myCommand);
            // Invoked synchronously, so the module import has run before any method of the
            // instance can use the runspace.
            pipeline.Invoke();
        }

        /// <summary>
        /// Runs Get-Cluster and returns its raw output objects. clusterName must be non-null. An
        /// empty string leaves the cmdlet unnamed; any other value goes in -Name, because
        /// Get-Cluster takes the cluster name there instead of in -Cluster.
        /// </summary>
        public void GetClusterConfig(string clusterName, out Collection<PSObject> results)
        {
            Pipeline pipeLine = remoteRunSpace.CreatePipeline();
            Command cmd = new Command("Get-Cluster");
            if (clusterName.Length != 0)
            {
                CommandParameter param = new CommandParameter("Name", clusterName);
                cmd.Parameters.Add(param);
            }
            pipeLine.Commands.Add(cmd);
            results = pipeLine.Invoke();
        }


        /// <summary>
        /// Adds a group named clusterGroupName with Add-ClusterGroup. Returns true only if Invoke
        /// threw nothing and the pipeline wrote no error record. A null clusterName throws inside
        /// the try, so it is logged and reported as false rather than thrown.
        /// </summary>
        public bool CreateClusterGroup(string clusterName, string clusterGroupName)
        {
            bool rt = true;
            try
            {
                Pipeline pipeLine = remoteRunSpace.CreatePipeline();
                Command cmd = new Command("Add-ClusterGroup");
                CommandParameter clustergroup = new CommandParameter("Name", clusterGroupName);
                if (clusterName.Length != 0)
                {
                    CommandParameter param = new CommandParameter("Cluster", clusterName);
                    cmd.Parameters.Add(param);
                }

                cmd.Parameters.Add(clustergroup);
                pipeLine.Commands.Add(cmd);
                pipeLine.Invoke();
                // Replaces the initial true, so non-terminating errors, which Invoke does not
                // throw, still make the call fail.
                rt = CheckForErrors(pipeLine);
            }
            catch (Exception e)
            {
                Logging.LogCreate().Error(string.Format("Failed to create the cluster group- Exception '{0}'", e.Message));
                rt = false;
            }

            return rt;
        }




        /// <summary>
        /// Returns Get-ClusterGroup output, and both filters are optional. An empty clusterName
        /// omits -Cluster, and a null or empty group name lists every group. Only clusterName must
        /// be non-null, since only its Length is tested.
        /// </summary>
        public void GetClusterGroup(string clusterName, string ClusterGroupName, out Collection<PSObject> clusterInfo)
        {
            Pipeline pipeLine = remoteRunSpace.CreatePipeline();
            Command cmd = new Command("Get-ClusterGroup");

            if (clusterName.Length != 0)
            {
                CommandParameter param = new CommandParameter("Cluster", clusterName);
                cmd.Parameters.Add(param);
            }

            if (ClusterGroupName != null && ClusterGroupName != String.Empty)
            {
                CommandParameter param = new CommandParameter("Name", ClusterGroupName);
                cmd.Parameters.Add(param);
            }

            pipeLine.Commands.Add(cmd);
            clusterInfo = pipeLine.Invoke();
        }


        /// <summary>
        /// Lists cluster network interfaces. Null and empty clusterName are both accepted here, and
        /// both omit -Cluster.
        /// </summary>
        public void GetClusterNetworkInterface(string clusterName, out Collection<PSObject> netInterface)
        {
            Pipeline pipeLine = remoteRunSpace.CreatePipeline();
            Command cmd = new Command("Get-ClusterNetworkInterface");

            if (clusterName != null && clusterName != String.Empty)
            {
                CommandParameter param = new CommandParameter("Cluster", clusterName);
                cmd.Parameters.Add(param);
            }

            pipeLine.Commands.Add(cmd);
            netInterface = pipeLine.Invoke();
        }


        /// <summary>
        /// Lists cluster networks. Only null omits -Cluster; an empty string is still passed as the
        /// -Cluster value.
        /// </summary>
        public void GetClusterNetwork(string clusterName, out Collection<PSObject> clusNetworks)
        {
            Pipeline pipeLine = remoteRunSpace.CreatePipeline();
            Command cmd = new Command("Get-ClusterNetwork");

            if (clusterName != null)
            {
                CommandParameter param = new CommandParameter("Cluster", clusterName);
                cmd.Parameters.Add(param);
            }

            pipeLine.Commands.Add(cmd);
            clusNetworks = pipeLine.Invoke();
        }


        /// <summary>
        /// Lists cluster nodes with Get-ClusterNode. An empty clusterName omits -Cluster, and null
        /// throws.
        /// </summary>
        public void GetClusterNode(string clusterName, out Collection<PSObject> nodeName)
        {
            Pipeline pipeLine = remoteRunSpace.CreatePipeline();
            Command cmd = new Command("Get-ClusterNode");
            if (clusterName.Length != 0)
            {
                CommandParameter param = new CommandParameter("Cluster", clusterName);
                cmd.Parameters.Add(param);
            }
            pipeLine.Commands.Add(cmd);
            nodeName = pipeLine.Invoke();
        }


        /// <summary>
        /// Checks whether the Hyper-V host cluster's shared storage path is usable, using a private
        /// runspace that the finally block disposes on every exit, including thrown exceptions. If
        /// Get-VMHostCluster returns nothing, or SharedStoragePath is empty, the result is false. A
        /// UNC path returns true immediately with no further checks. Any other path must start with
        /// the SharedVolumesRoot that Get-Cluster reports, compared ignoring case, and must exist
        /// as a directory.
        /// </summary>
        public bool ValidateVmHostCluster(string clusterName)
        {
            string sharedStoragePath = string.Empty;
            bool IsValid = true;
            RunspaceConfiguration rcConfig = RunspaceConfiguration.Create();
            Runspace _remoteRunSpace = RunspaceFactory.CreateRunspace(rcConfig);
            _remoteRunSpace.Open();
            try
            {
            Pipeline pipeLine = _remoteRunSpace.CreatePipeline();
            Command cmd = new Command("Get-VMHostCluster");
            CommandParameter param = new CommandParameter("Cluster", clusterName);
            cmd.Parameters.Add(param);
            pipeLine.Commands.Add(cmd);
            Collection<PSObject> results = pipeLine.Invoke();

            // Count cannot be negative, so this branch means no host cluster object came back.
            if (results.Count <= 0)
            {
                Logging.LogCreate().Error(string.Format("Error in command {0}", cmd.CommandText));
                return false;
            }
            foreach (PSObject res in results)
            {
                // A missing property or a null value throws here. There is no catch, so the
                // exception leaves the method once the finally has disposed the runspace.
                sharedStoragePath = res.Properties["SharedStoragePath"].Value.ToString();
                if (sharedStoragePath == string.Empty)
                {
                    Logging.LogCreate().Error(string.Format("SharedStoragePath is not set"));
                    return false;
                }
                // Example: "\\srv\share\vms" gives IsUnc true and returns at once, while
                // "C:\ClusterStorage\Volume1" is a file URI with IsUnc false and falls through to
                // the shared volume check.
                Uri path = new Uri(sharedStoragePath);
                if (path.IsUnc)
                {
                    Logging.LogCreate().Info(string.Format("UNC path : {0}", path));
                    IsValid = true;
                    return IsValid;
                }

                // Get-Cluster runs with no -Cluster argument here, so clusterName does not select
                // which cluster is queried.
                Pipeline getClusterCsv = _remoteRunSpace.CreatePipeline();
                Command clusCsvCmd = new Command("Get-Cluster");
                getClusterCsv.Commands.Add(clusCsvCmd);
                Collection<PSObject> csvResults = getClusterCsv.Invoke();

                // Each Get-Cluster object overwrites IsValid, so with several objects the last one
                // decides. The outer loop then moves on to the next host cluster result, whose
                // outcome overwrites this one.
                foreach (PSObject csv in csvResults)
                {
                    string val = csv.Properties["SharedvolumesRoot"].Value.ToString();
                    // Example: root "C:\ClusterStorage" matches path
                    // "c:\clusterstorage\Volume1\VMs" because case is ignored, and the directory
                    // must then exist.
                    if (sharedStoragePath.StartsWith(val, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Directory.Exists checks the path on the machine running this process.
                        if (Directory.Exists(sharedStoragePath))
                        {
                            Logging.LogCreate().Info(string.Format("Configured SharedStoragePath is {0}", sharedStoragePath));
                            IsValid = true;
                        }
                        else
                        {
                            Logging.LogCreate().Error(string.Format("Configured SharedStoragePath is not valid {0}", sharedStoragePath));
                            IsValid = false;
                        }
                    }
                    else
                    {
                        Logging.LogCreate().Error(string.Format("invalid SharedStoragePath, SharedStoragePath should be path on cluster shared storage {0}", sharedStoragePath));
                        IsValid = false;
                    }
                }
            }
            return IsValid;
            }
            finally
            {
                _remoteRunSpace.Dispose();
            }
        }

        /// <summary>
        /// Creates a resource of resourceType in groupName with Add-ClusterResource and returns
        /// CheckForErrors' verdict. Exceptions are caught, logged and returned as false, including
        /// the one a null clusterName raises.
        /// </summary>
        public bool CreateClusterResource(string clusterName, string resourcename, string resourceType, string groupName)
        {
            bool rt = true;
            try
            {
                Pipeline pipeLine = remoteRunSpace.CreatePipeline();
                Command cmd = new Command("Add-ClusterResource");
                if (clusterName.Length != 0)
                {
                    CommandParameter param = new CommandParameter("Cluster", clusterName);
                    cmd.Parameters.Add(param);
                }

                CommandParameter clusterresource = new CommandParameter("Name", resourcename);
                CommandParameter restype = new CommandParameter("ResourceType", resourceType);
                CommandParameter resgroup = new CommandParameter("Group", groupName);

                cmd.Parameters.Add(clusterresource);
                cmd.Parameters.Add(restype);
                cmd.Parameters.Add(resgroup);

                pipeLine.Commands.Add(cmd);
                pipeLine.Invoke();

                rt = CheckForErrors(pipeLine);
            }
            catch (Exception exc)
            {
                Logging.LogCreate().Error(string.Format("Failed to create the cluster resource: {0}", exc.Message));
                rt = false;
            }
            return rt;
        }

        /// <summary>
        /// Sets resource1's dependency expression with Set-ClusterResourceDependency so that it
        /// names resource2. Exceptions and error records both give false.
        /// </summary>
        public bool SetClusterResourceDependency(string resource1, string resource2, string clustername)
        {
            bool rt = true;
            try
            {
                Pipeline pipeLine = remoteRunSpace.CreatePipeline();
                Command cmd = new Command("Set-ClusterResourceDependency");
                // The dependency expression syntax wraps each resource name in square brackets;
                // for resource2 "Disk 1" this gives "[Disk 1]".
                string resourceNameDependency = "[" + resource2 + "]";
                CommandParameter resourceNameParam1 = new CommandParameter("Resource", resource1);
                CommandParameter resourceNameParam2 = new CommandParameter("Dependency", resourceNameDependency);

                if (clustername.Length != 0)
                {
                    CommandParameter param = new CommandParameter("Cluster", clustername);
                    cmd.Parameters.Add(param);
                }

                cmd.Parameters.Add(resourceNameParam1);
                cmd.Parameters.Add(resourceNameParam2);
                pipeLine.Commands.Add(cmd);
                pipeLine.Invoke();

                rt = CheckForErrors(pipeLine);
            }
            catch (Exception exc)
            {
                Logging.LogCreate().Error(string.Format("Failed to set the clusre resource dependency- {0}", exc.Message));
                rt = false;
            }

            return rt;
        }

        /// <summary>
        /// Creates a VM group with New-VMGroup on groupowner in a new runspace and returns its
        /// InstanceId through groupID. groupID stays empty when nothing is returned, and holds the
        /// last object's id when several are. GroupName and groupowner must be non-null, because
        /// ToString is called on them before the try. Error records or exceptions make the result
        /// false.
        /// </summary>
        public bool NewVMGroup(string GroupName, string VMColletiontype, string groupowner, out string groupID)
        {
            Runspace runspace = RunspaceFactory.CreateRunspace();
            runspace.Open();
            bool Result = true;
            groupID = string.Empty;
            Logging.LogCreate().Info(string.Format("Creating new vm group with group name '{0}' and owner node '{1}'", GroupName.ToString(), groupowner.ToString()));
            try
            {
                //create new vm group to manage local VM
                using (Pipeline pipeline = runspace.CreatePipeline())
                {
                    // VMColletiontype is passed as -GroupType, which New-VMGroup accepts as
                    // VMCollectionType or ManagementCollectionType.
                    Command cmdlet = new Command("New-VMGroup");
                    CommandParameter groupNameparam = new CommandParameter("Name", GroupName);
                    CommandParameter vmCollectiontypeparam = new CommandParameter("GroupType", VMColletiontype);
                    CommandParameter computernameparam = new CommandParameter("ComputerName", groupowner);
                    cmdlet.Parameters.Add(groupNameparam);
                    cmdlet.Parameters.Add(vmCollectiontypeparam);
                    cmdlet.Parameters.Add(computernameparam);
                    pipeline.Commands.Add(cmdlet);

                    //collect results
                    Collection<PSObject> results;
                    results = pipeline.Invoke();

                    foreach (PSObject result in results)
                    {
                        //retreive the Instance Id
                        groupID = result.Properties["InstanceId"].Value.ToString();
                    }

                    // Errors reported by New-VMGroup are logged and make the returned value false.
                    if (pipeline.Error.Count > 0)
                    {
                        // Drains the error stream the same way CheckForErrors does, but with a
                        // message that names New-VMGroup.
                        var ErrMsg = pipeline.Error.ReadToEnd();
                        for (int Count = 0; Count < ErrMsg.Count; Count++)
                        {
                            Logging.LogCreate().Error(string.Format("New-VMGroup failed with {0}.", ErrMsg[Count].ToString()));
                        }
                        Result = false;
                    }
                }
                
            }
            catch (System.Exception e)
            {
                Logging.LogCreate().Error(string.Format("Exception in New-VMGroup {0}.", e.Message));
                Result = false;
            }
            // Reached after both success and a caught exception, so the runspace is released
            // either way.
            runspace.Dispose();
            System.Console.WriteLine("Exit New-VMGroup");
            return Result;
        }

        /// <summary>
        /// Adds VMs to a group by running script text. vmGroupName and groupOwner are escaped into
        /// single-quoted literals, but vmObjectList is inserted as raw script, so it must be a
        /// PowerShell expression that yields VM objects. Example: group "a'b" on "H1" with "(Get-VM
        /// -Name x)" gives Add-VMGroupMember -Name 'a''b' -ComputerName 'H1' -VM (Get-VM -Name x).
        /// </summary>
        public bool AddVMGroupMember(string vmGroupName, string vmObjectList, string groupOwner)
        {
            Runspace runspace = RunspaceFactory.CreateRunspace();
            Pipeline pipeline = runspace.CreatePipeline();
            runspace.Open();
            bool Result = true;

            try
            {
                String cmdLet = String.Format("Add-VMGroupMember -Name '{0}' -ComputerName '{1}' -VM {2}",
                                                     EscapeSingleQuotes(vmGroupName), EscapeSingleQuotes(groupOwner), vmObjectList);
                pipeline.Commands.AddScript(cmdLet.ToString());
                // The full script text goes to the console, not to the log.
                System.Console.WriteLine(cmdLet.ToString());

                // Non-terminating errors from Add-VMGroupMember make the result false too.
                Collection<PSObject> output = pipeline.Invoke();
                Result = CheckForErrors(pipeline);
            }
            catch (System.Exception pse)
            {
                Logging.LogCreate().Error(string.Format("Exception in Add-VMGroupMember {0}.", pse.Message));
                Result = false;
            }

            pipeline.Dispose();
            runspace.Dispose();
            System.Console.WriteLine("exit Add-VMGroupMember");
            return Result;
        }

        /// <summary>
        /// Runs vmObjectList as a script first. Only if that returns at least one object does it
        /// run Remove-VMGroupMember with the same expression as -VM, so the expression is evaluated
        /// twice. Two pipelines are created because a pipeline can be invoked only once. Only an
        /// exception makes the result false; error records from either pipeline are not read.
        /// </summary>
        public bool RemoveVMGroupMember(string vmObjectList, string vmGroupName, string groupOwner)
        {
            Runspace runspace = RunspaceFactory.CreateRunspace();
            Pipeline pipeline = runspace.CreatePipeline();
            Pipeline removeGroupPipeline = runspace.CreatePipeline();
            runspace.Open();
            bool Result = true;
            int count = 0;

            try
            {
                // A null vmObjectList throws here, and the catch reports it as false.
                pipeline.Commands.AddScript(vmObjectList.ToString());
                System.Console.WriteLine(vmObjectList.ToString());


                Collection<PSObject> output = pipeline.Invoke();
                // Example: an expression that yields no VM leaves count at 0, so the removal is
                // skipped and the method still returns true.
                count = output.Count;
                pipeline.Commands.Clear();

                if (count > 0)
                {
                    String cmdLet = String.Format("Remove-VMGroupMember -Name '{0}' -ComputerName '{1}' -VM {2}",
                                                     EscapeSingleQuotes(vmGroupName), EscapeSingleQuotes(groupOwner), vmObjectList);
                    removeGroupPipeline.Commands.AddScript(cmdLet.ToString());
                    System.Console.WriteLine(cmdLet.ToString());

                    Collection<PSObject> output1 = removeGroupPipeline.Invoke();
                }
            }
            catch (System.Exception pse)
            {
                Logging.LogCreate().Error(string.Format("Exception in Remove-VMGroupMember {0}.", pse.Message));
                Result = false;
            }

            pipeline.Dispose();
            removeGroupPipeline.Dispose();
            runspace.Dispose();
            System.Console.WriteLine("exit Remove-VMGroupMember");
            return Result;
        }

        /// <summary>
        /// Removes each VM id in vmids from the group. For every id it builds a Get-VM -ID lookup
        /// on groupOwner and runs it in a new pipeline on one shared runspace. An exception for one
        /// id is written to the console and sets the result to false, and the loop continues with
        /// the next id. An empty set returns true without running anything.
        /// </summary>
        public bool RemoveVMGroupMember(string vmGroupName, string groupOwner, HashSet<string> vmids)
        {
            bool Result = true;
            using (Runspace runspace = RunspaceFactory.CreateRunspace())
            {
                runspace.Open();

                foreach (string vmid in vmids)
                {
                    try
                    {
                        using (Pipeline pipeline = runspace.CreatePipeline())
                        {
                            // Example: groupOwner "H1" and id "1234" give (Get-VM -ComputerName
                            // 'H1' -ID '1234'), with any single quote in either value doubled.
                            string vmObjectList = string.Format("(Get-VM -ComputerName '{0}' -ID '{1}')", EscapeSingleQuotes(groupOwner), EscapeSingleQuotes(vmid));
                            string cmdLet = String.Format("Remove-VMGroupMember -Name '{0}' -ComputerName '{1}' -VM {2}",
                                                            EscapeSingleQuotes(vmGroupName), EscapeSingleQuotes(groupOwner), vmObjectList);
                            pipeline.Commands.AddScript(cmdLet.ToString());
                            System.Console.WriteLine(cmdLet.ToString());

                            Collection<PSObject> output = pipeline.Invoke();
                        }
                    }
                    catch (System.Exception pse)
                    {
                        System.Console.WriteLine(string.Format("Exception in Remove-VMGroupMember {0}.", pse.Message));
                        Result = false;
                    }
                }
            }

            return Result;
        }

        /// <summary>
        /// Removes the VM group with -Force so that no confirmation prompt is raised in the
        /// non-interactive runspace. Only exceptions make the result false.
        /// </summary>
        public bool RemoveVMGroup(string groupName, string groupOwner)
        {
            Runspace runspace = RunspaceFactory.CreateRunspace();
            Pipeline pipeline = runspace.CreatePipeline();
            runspace.Open();
            bool Result = true;

            try
            {
                //Remove the Virtual machine group from the virtual machine
                String cmdLet = String.Format("Remove-VMGroup -Name '{0}' -ComputerName '{1}' -Force",
                                                     EscapeSingleQuotes(groupName), EscapeSingleQuotes(groupOwner));             
                pipeline.Commands.AddScript(cmdLet.ToString());
                System.Console.WriteLine(cmdLet.ToString());
                Collection<PSObject> results = pipeline.Invoke();
                
            }
            catch (System.Exception pse)
            {
                Logging.LogCreate().Error(string.Format("Exception in Remove-VMGroup {0}.", pse.Message));
                Result = false;
            }

            pipeline.Dispose();
            runspace.Dispose();
            System.Console.WriteLine("exit Remove-VMGroup");
            return Result;
        }

        /// <summary>
        /// Runs Get-VHD with vmid as -Id and reports the disk's Size and a path: ParentPath for a
        /// Differencing disk, otherwise Path. With several objects the last one wins; with none,
        /// vhdpath stays null and b_ByteLength stays 0. Error records make the result false, but
        /// any returned objects are still read.
        /// </summary>
        public bool GetVHDInfo(string vmid, out string vhdpath, out UInt64 b_ByteLength)
        {
            Runspace runspace = RunspaceFactory.CreateRunspace();
            runspace.Open();
            vhdpath = null;
            b_ByteLength = 0;
            bool Result = true;
            try
            {
                using (Pipeline pipeline = runspace.CreatePipeline())
                {
                    //Get VHD info
                    Command cmdlet2 = new Command("Get-VHD");
                    CommandParameter param2 = new CommandParameter("Id", vmid);
                    cmdlet2.Parameters.Add(param2);
                    pipeline.Commands.Add(cmdlet2);


                    Collection<PSObject> results;
                    results = pipeline.Invoke();

                    // Get-VHD errors are logged and make the method return false.
                    if (pipeline.Error.Count > 0)
                    {
                        var ErrMsg = pipeline.Error.ReadToEnd();
                        for (int Count = 0; Count < ErrMsg.Count; Count++)
                        {
                            Logging.LogCreate().Error(string.Format("Get-VHD failed with {0}.", ErrMsg[Count].ToString()));
                        }
                        Result = false;
                    }

                    foreach (PSObject result in results)
                    {
                            // Convert.ToUInt64 turns a null value into 0. A negative or
                            // non-numeric value throws, and the catch turns that into false.
                            b_ByteLength = Convert.ToUInt64(result.Properties["Size"].Value);

                            string vhdType = result.Properties["VhdType"].Value.ToString();
                            // Equals here is ordinal and case-sensitive, so only the exact text
                            // "Differencing" selects ParentPath.
                            if (vhdType.Equals("Differencing"))
                            {
                                vhdpath = result.Properties["ParentPath"].Value.ToString();
                            }
                            else
                            {
                                vhdpath = result.Properties["Path"].Value.ToString();
                            }
                    }
                }
            }
            catch (System.Exception e)
            {
                Logging.LogCreate().Error(string.Format("Exception in Get-VHD {0}.", e.Message));
                Result = false;
            }

            runspace.Dispose();
            System.Console.WriteLine("Exit Get-VHD");
            return Result;
        }

        /// <summary>
        /// Returns the names of VM groups called groupName on node. groupNames is a new list on
        /// every call and is left empty or partial on failure. Reading .Name off Get-VMGroup's
        /// output yields one string per matching group.
        /// </summary>
        public bool GetVMGroup(string node, string groupName, out List<string> groupNames)
        {
            groupNames = new List<string>();
            Collection<PSObject> results;
            Runspace runspace = RunspaceFactory.CreateRunspace();
            Pipeline pipeline = runspace.CreatePipeline();
            runspace.Open();
            bool Result = true;
            try
            {
                string cmdLet = String.Format("(Get-VMGroup -ComputerName '{0}' -Name '{1}').Name", EscapeSingleQuotes(node), EscapeSingleQuotes(groupName));
                pipeline.Commands.AddScript(cmdLet.ToString());
                System.Console.WriteLine(cmdLet.ToString());
                results = pipeline.Invoke();

                foreach (PSObject result in results)
                {
                    // A null entry stops collection, and any entries after it are dropped.
                    if (null == result)
                    {
                        break;
                    }
                    groupNames.Add(result.ToString());
                }
            }
            catch (System.Exception e)
            {
                Logging.LogCreate().Error(string.Format("Exception in GetVMGroup {0}.", e.Message));
                Result = false;
            }
            pipeline.Dispose();
            runspace.Dispose();
            return Result;
        }

        /// <summary>
        /// Starts the named cluster resource. No error records are read, exceptions reach the
        /// caller, and a null clustername throws before anything runs.
        /// </summary>
        public void StartResource(string clustername, string resourceName)
        {
            Pipeline pipeLine = remoteRunSpace.CreatePipeline();
            // PowerShell resolves command names without regard to case, so this runs
            // Start-ClusterResource.
            Command cmd = new Command("Start-clusterResource");
            CommandParameter resourceNameParam = new CommandParameter("Name", resourceName);

            if (clustername.Length != 0)
            {
                CommandParameter param = new CommandParameter("Cluster", clustername);
                cmd.Parameters.Add(param);
            }

            cmd.Parameters.Add(resourceNameParam);
            pipeLine.Commands.Add(cmd);
            pipeLine.Invoke();
        }

        /// <summary>
        /// Brings a cluster group online with Start-ClusterGroup. Success means no exception and no
        /// error record.
        /// </summary>
        public bool StartClusterGroup(string clusterName, string clusterGroup)
        {
            bool rt = true;

            try
            {
                Pipeline pipeLine = remoteRunSpace.CreatePipeline();
                Command cmd = new Command("Start-ClusterGroup");
                CommandParameter param = new CommandParameter("Name", clusterGroup);
                if (clusterName.Length != 0)
                {
                    CommandParameter param2 = new CommandParameter("Cluster", clusterName);
                    cmd.Parameters.Add(param2);
                }

                cmd.Parameters.Add(param);
                pipeLine.Commands.Add(cmd);
                pipeLine.Invoke();
                
                rt = CheckForErrors(pipeLine);
            }
            catch (Exception e)
            {
                rt = false;
                Logging.LogCreate().Error(string.Format("Failed to start the cluster group- {0}", e.Message));
            }
            return rt;
        }
      
        /// <summary>
        /// Pipes Get-ClusterGroup output into Get-ClusterResource in one pipeline, so the result
        /// holds the resources of the matched groups; with no group name, that is every group's
        /// resources. The parameter "name" binds to -Name because names match without regard to
        /// case. clusterName must be non-null.
        /// </summary>
        public void GetClusterResource(string clusterName, string clusterGroupName, out Collection<PSObject> clusterRes)
        {
            Pipeline pipeLine = remoteRunSpace.CreatePipeline();
            Command getClusGrpCmd = new Command("Get-ClusterGroup");

            if (clusterGroupName != null && clusterGroupName != String.Empty)
            {
                CommandParameter param1 = new CommandParameter("name", clusterGroupName);
                getClusGrpCmd.Parameters.Add(param1);
            }

            if (clusterName.Length != 0)
            {
                CommandParameter param2 = new CommandParameter("Cluster", clusterName);
                getClusGrpCmd.Parameters.Add(param2);
            }

            pipeLine.Commands.Add(getClusGrpCmd);
          
            Command cmd = new Command("Get-ClusterResource");
            pipeLine.Commands.Add(cmd);
            clusterRes = pipeLine.Invoke();
        }

        /// <summary>
        /// Sets the Address and SubnetMask parameters of the resource called name. Four pipelines
        /// run in order on the shared runspace: fetch the resource, build one ClusterParameter for
        /// each value, then apply both. None of them reads error records.
        /// </summary>
        public void SetClusterIPResourceParams(string clusterName, string name, string ipAddress, string subnet)
        {

            Pipeline _remoteClusterIPPipeline = remoteRunSpace.CreatePipeline();
            Command cmd1 = new Command("Get-ClusterResource");
            CommandParameter Clusparam = new CommandParameter("Name", name);
            if (clusterName.Length != 0)
            {
                CommandParameter clusterParam = new CommandParameter("Cluster", clusterName);
                cmd1.Parameters.Add(clusterParam);
            }

            cmd1.Parameters.Add(Clusparam);
            _remoteClusterIPPipeline.Commands.Add(cmd1);
            // op1 holds every object Get-ClusterResource returned, and the whole collection is
            // passed as the first constructor argument of both ClusterParameter objects.
            Collection<PSObject> op1 = _remoteClusterIPPipeline.Invoke();

            // Builds a ClusterParameter object from the fetched resource, the property name
            // "Address" and the new address, and another for "SubnetMask", then applies both to
            // the resource.
            Pipeline _remoteAddParamPipeline = remoteRunSpace.CreatePipeline();
            Command cmd2 = new Command("New-Object");
            // "type" binds to New-Object's -TypeName as an unambiguous prefix. ArgumentList
            // supplies the constructor with the resource, the parameter name and the value, in
            // that order.
            CommandParameter param = new CommandParameter("type", "Microsoft.FailoverClusters.PowerShell.ClusterParameter");
            Collection<Object> _args = new Collection<object>();
            _args.Add(op1);
            _args.Add("Address");
            _args.Add(ipAddress);
            CommandParameter param2 = new CommandParameter("ArgumentList", _args);

            cmd2.Parameters.Add(param);
            cmd2.Parameters.Add(param2);
            _remoteAddParamPipeline.Commands.Add(cmd2);
            Collection<PSObject> op2 = _remoteAddParamPipeline.Invoke();

            Pipeline _remoteSubnetParamPipeline = remoteRunSpace.CreatePipeline();
            Command cmd3 = new Command("New-Object");
            Collection<Object> _subnetArgs = new Collection<object>();
            _subnetArgs.Add(op1);
            _subnetArgs.Add("SubnetMask");
            _subnetArgs.Add(subnet);
            cmd3.Parameters.Add(new CommandParameter("type", "Microsoft.FailoverClusters.PowerShell.ClusterParameter"));
            cmd3.Parameters.Add(new CommandParameter("ArgumentList", _subnetArgs));
            _remoteSubnetParamPipeline.Commands.Add(cmd3);
            Collection<PSObject> op3 = _remoteSubnetParamPipeline.Invoke();

            List<PSObject> _clusterParams = new List<PSObject>(op2);
            _clusterParams.AddRange(op3);
            Pipeline _remoteSetParamPipeline = remoteRunSpace.CreatePipeline();
            _remoteSetParamPipeline.Commands.Add(new Command("Set-ClusterParameter"));
            // Invoke with an input list feeds both ClusterParameter objects down the pipeline to
            // Set-ClusterParameter, so a single call applies both values.
            _remoteSetParamPipeline.Invoke(_clusterParams);

        }
      
        /// <summary>
        /// Deletes a cluster resource. The Force parameter has no value, so it is passed as a
        /// switch and the cmdlet does not ask for confirmation. Errors are not checked and
        /// exceptions reach the caller.
        /// </summary>
        public void RemoveClusterResource(string clustername, string name)
        {
            Pipeline pipeLine = remoteRunSpace.CreatePipeline();
            Command cmd = new Command("Remove-clusterResource");
            CommandParameter namePara = new CommandParameter("Name", name);
            if (clustername.Length != 0)
            {
                CommandParameter param = new CommandParameter("Cluster", clustername);
                cmd.Parameters.Add(param);
            }
            CommandParameter forceParam = new CommandParameter("Force");
            cmd.Parameters.Add(namePara);
            cmd.Parameters.Add(forceParam);
            pipeLine.Commands.Add(cmd);
            pipeLine.Invoke();
        }

        /// <summary>
        /// Takes a cluster resource offline with Stop-ClusterResource, following the same
        /// clustername rules as StartResource.
        /// </summary>
        public void StopResource(string clustername, string resourceName)
        {
            Pipeline pipeLine = remoteRunSpace.CreatePipeline();
            Command cmd = new Command("Stop-clusterResource");
            CommandParameter resourceNameParam = new CommandParameter("Name", resourceName);

            if (clustername.Length != 0)
            {
                CommandParameter param = new CommandParameter("Cluster", clustername);
                cmd.Parameters.Add(param);
            }
            cmd.Parameters.Add(resourceNameParam);
            pipeLine.Commands.Add(cmd);
            pipeLine.Invoke();
        }

        /// <summary>
        /// Deletes a cluster group, using a valueless Force switch to suppress confirmation. An
        /// empty clustername omits -Cluster.
        /// </summary>
        public void RemoveClusterGroup(string clustername, string name)
        {
            Pipeline pipeLine = remoteRunSpace.CreatePipeline();
            Command cmd = new Command("Remove-ClusterGroup");
            CommandParameter namePara = new CommandParameter("Name", name);
            CommandParameter forceParam = new CommandParameter("Force");
            if (clustername.Length != 0)
            {
                CommandParameter param = new CommandParameter("Cluster", clustername);
                cmd.Parameters.Add(param);
            }
            cmd.Parameters.Add(namePara);
            cmd.Parameters.Add(forceParam);
            pipeLine.Commands.Add(cmd);
            pipeLine.Invoke();
        }

        /// <summary>
        /// Pauses a node with Suspend-ClusterNode. clustername defaults to empty, so callers may
        /// leave it out and -Cluster is then omitted.
        /// </summary>
        public void PauseClusterNode(string nodename, string clustername = "")
        {
            Pipeline pipeLine = remoteRunSpace.CreatePipeline();
            Command cmd = new Command("Suspend-ClusterNode");
            CommandParameter nodeNamePara = new CommandParameter("Name", nodename);
            cmd.Parameters.Add(nodeNamePara);
            if (clustername.Length != 0)
            {
                CommandParameter param = new CommandParameter("Cluster", clustername);
                cmd.Parameters.Add(param);
            }
            pipeLine.Commands.Add(cmd);
            pipeLine.Invoke();
        }
        /// <summary>
        /// Resumes a paused node with Resume-ClusterNode, with the same optional clustername as
        /// PauseClusterNode.
        /// </summary>
        public void ResumeClusterNode(string nodename, string clustername = "")
        {
            Pipeline pipeLine = remoteRunSpace.CreatePipeline();
            Command cmd = new Command("resume-ClusterNode");
            CommandParameter nodeNamePara = new CommandParameter("Name", nodename);
            cmd.Parameters.Add(nodeNamePara);
            if (clustername.Length != 0)
            {
                CommandParameter param = new CommandParameter("Cluster", clustername);
                cmd.Parameters.Add(param);
            }
            pipeLine.Commands.Add(cmd);
            pipeLine.Invoke();
        }

        /// <summary>
        /// Moves the shared volume csvname to node owner. Returns false when
        /// Move-ClusterSharedVolume returns nothing or writes any error record. CheckForErrors is
        /// used here only to log those records, so its return value is ignored. Exceptions are not
        /// caught.
        /// </summary>
        public bool MoveCSVOwnership(string owner, string csvname)
        {
            bool rt = true;
            Pipeline pipeLine = remoteRunSpace.CreatePipeline();
            Command cmd = new Command("Move-ClusterSharedVolume");
            CommandParameter namePara = new CommandParameter("Name", csvname);
            cmd.Parameters.Add(namePara);
            CommandParameter ownerParam = new CommandParameter("Node", owner);
            cmd.Parameters.Add(ownerParam);
            pipeLine.Commands.Add(cmd);
            Collection<PSObject> results = pipeLine.Invoke();
            if ((results.Count == 0) || (pipeLine.Error.Count > 0))
            {
                rt = false;
                if (pipeLine.Error.Count > 0)
                {
                    CheckForErrors(pipeLine);
                }
            }
            return rt;
        }

        /// <summary>
        /// Reads every error record the pipeline wrote, logs each one, and returns false if there
        /// was at least one. ReadToEnd consumes the stream, so a second call on the same pipeline
        /// finds nothing and returns true. Call it only after Invoke.
        /// </summary>
        private bool CheckForErrors(Pipeline pipeLine)
        {

            bool Result = true;
            Collection<Object> errors = pipeLine.Error.ReadToEnd();

            if (errors.Count > 0)
            {
                Result = false;

                foreach (object ErrResult in errors)
                {
                    Logging.LogCreate().Error(string.Format("Error in executing the powershell command: {0}", ErrResult.ToString()));
                }
            }

            return Result;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a single-quoted PowerShell string
        /// without ending it. For example, "a'b" becomes "a''b", and null becomes an empty string.
        /// </summary>
        private static string EscapeSingleQuotes(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }
    }
}

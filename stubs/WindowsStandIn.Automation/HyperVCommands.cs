// Stand-in for the Hyper-V module of Windows PowerShell, and FailoverClusters'
// Add-VMToCluster: the commands the code issues, working on the virtual machines (<vm>) and VM
// groups (<vmGroup>) of the stand-in state's machines that have the Hyper-V feature. A VM holds
// its disk drives (<drive>), the virtual disks it uses (<vhd>, a differencing one naming its
// parent), its network adapters (<adapter>) and snapshots (<snapshot>); see README.md.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Xml.Linq;

namespace WindowsStandIn
{
    internal static partial class CommandRunner
    {
        private static readonly string[] VMGroupTypes = { "VMCollectionType", "ManagementCollectionType" };

        private static void DefineHyperVCommands()
        {
            Define("Get-VM", "Name Id ComputerName", call =>
            {
                XElement host = HostOf(call);
                if (host == null)
                {
                    return None;
                }
                if (call.Has("Id"))
                {
                    XElement vm = VMs(host).FirstOrDefault(v => SameId(v.Attr("id"), call.Text("Id")));
                    if (vm == null)
                    {
                        call.Error("Hyper-V was unable to find a virtual machine with ID \"{0}\".", call.Text("Id"));
                    }
                    return vm == null ? None : new[] { VMObject(vm) };
                }
                return (call.Has("Name") ? VMsNamed(call, host, call.Text("Name")) : VMs(host)).Select(VMObject).ToList();
            });
            Define("Start-VM", "Name* ComputerName", call => SetVMState(call, "Running"));
            // Force and TurnOff are accepted but never read, so the state becomes Off at once,
            // whereas Hyper-V's Stop-VM without TurnOff asks the guest operating system to shut
            // down.
            Define("Stop-VM", "Name* ComputerName Force! TurnOff!", call => SetVMState(call, "Off"));
            // Force is accepted but never read, so no confirmation is ever asked for, unlike
            // Hyper-V's Remove-VM, which prompts without it.
            Define("Remove-VM", "Name* ComputerName Force!", call =>
            {
                foreach (XElement vm in VMsOf(call))
                {
                    vm.Parent.Elements("vmGroup").Elements("member").Where(m => SameId(m.Attr("vm"), vm.Attr("id"))).Remove();
                    // Removing the vm element also drops the vhd elements under it from the state,
                    // unlike Hyper-V's Remove-VM, which leaves the virtual hard disk files in
                    // place.
                    vm.Remove();
                    StandInState.Save();
                }
                return None;
            });
            Define("Import-VM", "Path* ComputerName", call =>
            {
                XElement host = HostOf(call);
                string path = call.Text("Path");
                string file = path.Substring(path.LastIndexOfAny(new[] { '\\', '/' }) + 1);
                Guid id = Guid.Empty;
                string problem = null;
                XDocument config = null;
                try
                {
                    config = XDocument.Load(path);
                }
                catch (Exception e)
                {
                    problem = e.Message;
                }
                if (problem == null && !Guid.TryParse(file.Substring(0, file.Contains(".") ? file.LastIndexOf('.') : file.Length), out id))
                {
                    problem = "the file name is not the virtual machine's id.";
                }
                else if (problem == null && StandInState.Root.Elements("machine").Elements("vm").Any(v => SameId(v.Attr("id"), id.ToString())))
                {
                    problem = string.Format("a virtual machine with the id '{0}' already exists.", id);
                }
                if (host == null || problem != null)
                {
                    if (host != null)
                    {
                        call.Error("Failed to import a virtual machine from '{0}': {1}", path, problem);
                    }
                    return None;
                }
                XElement vm = new XElement("vm", new XAttribute("name", config.Descendants("properties").Elements("name").Select(n => n.Value.Trim()).FirstOrDefault() ?? id.ToString()),
                    new XAttribute("id", id), new XAttribute("state", "Off"), new XAttribute("path", path.Substring(0, Math.Max(0, path.Length - file.Length - 1))));
                host.Add(vm);
                StandInState.Save();
                return new[] { VMObject(vm) };
            });

            // Only piped virtual machines are read here, whereas Hyper-V's Get-VMSnapshot also
            // takes -VMName, which this stub does not define.
            Define("Get-VMSnapshot", "SnapshotType", call => call.InputOf("VirtualMachine").SelectMany(vm => vm.Element.Elements("snapshot"))
                .Where(s => !call.Has("SnapshotType") || StandInState.Same(s.Attr("type"), call.Text("SnapshotType")))
                .Select(s => Item("VMSnapshot", s, s.Attr("name"), "VMName", s.Parent.Attr("name"), "VMId", Guid.Parse(s.Parent.Attr("id")), "SnapshotType", s.Attr("type"), "ComputerName", s.Parent.Parent.Attr("name"))).ToList());
            // Only the snapshot element is dropped and the VM's drive and vhd elements keep their
            // paths, whereas Hyper-V's Remove-VMSnapshot also merges the snapshot's differencing
            // disks into their parents.
            Define("Remove-VMSnapshot", "", call => RemoveInput(call, "VMSnapshot", s => s.Remove()));
            // As with Get-VMSnapshot, only piped virtual machines are read, whereas Hyper-V's
            // Get-VMNetworkAdapter also takes -VMName.
            Define("Get-VMNetworkAdapter", "", call => call.InputOf("VirtualMachine").SelectMany(vm => vm.Element.Elements("adapter"))
                .Select(a => Item("VMNetworkAdapter", a, a.Attr("name"), "VMName", a.Parent.Attr("name"), "VMId", Guid.Parse(a.Parent.Attr("id")), "SwitchName", a.Attr("switch") ?? string.Empty, "ComputerName", a.Parent.Parent.Attr("name"))).ToList());
            Define("Disconnect-VMNetworkAdapter", "", call => RemoveInput(call, "VMNetworkAdapter", a => a.SetAttributeValue("switch", null)));

            Define("Get-VMHardDiskDrive", "", call => call.InputOf("VirtualMachine").SelectMany(vm => vm.Element.Elements("drive")).Select(d => Item("HardDiskDrive", d,
                string.Format("Hard Drive on {0} controller number {1} at location {2}", d.Attr("controllerType"), d.Attr("controllerNumber"), d.Attr("controllerLocation")),
                "VMName", d.Parent.Attr("name"), "VMId", Guid.Parse(d.Parent.Attr("id")), "ControllerType", d.Attr("controllerType"), "ControllerNumber", int.Parse(d.Attr("controllerNumber")),
                "ControllerLocation", int.Parse(d.Attr("controllerLocation")), "Path", d.Attr("path"), "ComputerName", d.Parent.Parent.Attr("name"))).ToList());
            Define("Remove-VMHardDiskDrive", "VMName* ControllerType* ControllerNumber* ControllerLocation* ComputerName", call =>
            {
                XElement drive = DriveAt(call);
                if (drive != null)
                {
                    drive.Remove();
                    StandInState.Save();
                }
                return None;
            });
            Define("Set-VMHardDiskDrive", "VMName* Path ControllerType ControllerNumber ControllerLocation ComputerName", call =>
            {
                XElement drive = DriveAt(call);
                if (drive != null && !call.Has("Path"))
                {
                    return None;
                }
                if (drive != null && !Vhds(drive.Parent.Parent).Any(v => StandInState.Same(v.Attr("path"), call.Text("Path"))))
                {
                    call.Error("The system cannot find the file '{0}'.", call.Text("Path"));
                }
                else if (drive != null)
                {
                    drive.SetAttributeValue("path", call.Text("Path"));
                    StandInState.Save();
                }
                return None;
            });
            Define("Get-VHD", "Path Id VMId ComputerName", call =>
            {
                XElement host = HostOf(call);
                string vmId = call.Text("VMId") ?? call.Text("Id");
                if (host == null || (vmId == null && call.Text("Path") == null))
                {
                    return None;
                }
                XElement vm = vmId == null ? null : VMs(host).FirstOrDefault(v => SameId(v.Attr("id"), vmId));
                if (vmId != null && vm == null)
                {
                    call.Error("Hyper-V was unable to find a virtual machine with ID \"{0}\".", vmId);
                    return None;
                }
                return (vm == null ? new[] { call.Text("Path") } : vm.Elements("drive").Select(d => d.Attr("path"))).Select(p => VhdAt(call, host, p)).Where(v => v != null).Select(v =>
                    Item("VirtualHardDisk", v, v.Attr("path"), "Path", v.Attr("path"), "ParentPath", v.Attr("parent") ?? string.Empty, "VhdType", v.Attr("type"),
                        "Size", ulong.Parse(v.Attr("size") ?? "0"), "ComputerName", host.Attr("name"))).ToList();
            });
            Define("Merge-VHD", "Path* DestinationPath ComputerName", call =>
            {
                XElement host = HostOf(call);
                XElement child = host == null ? null : VhdAt(call, host, call.Text("Path"));
                List<XElement> chain = new List<XElement>();
                for (XElement vhd = child; vhd != null; vhd = vhd.Attr("parent") == null ? null : Vhds(host).FirstOrDefault(v => StandInState.Same(v.Attr("path"), vhd.Attr("parent"))))
                {
                    chain.Add(vhd);
                }
                string destination = call.Text("DestinationPath") ?? (child == null ? null : child.Attr("parent"));
                int into = chain.FindIndex(v => StandInState.Same(v.Attr("path"), destination));
                if (child != null && into < 1)
                {
                    call.Error("The virtual disk '{0}' cannot be merged into '{1}': that is not a parent in its differencing chain.", call.Text("Path"), destination);
                }
                if (into > 0)
                {
                    chain.Take(into).ToList().ForEach(v => v.Remove());
                    StandInState.Save();
                }
                return None;
            });

            Define("Add-VMToCluster", "VMId* Name Cluster", call =>
            {
                XElement cluster = ClusterOf(call, "Cluster");
                if (cluster == null)
                {
                    return None;
                }
                string id = call.Text("VMId");
                XElement vm = cluster.Elements("node").Select(n => StandInState.FindMachine(n.Attr("name"))).SelectMany(VMs).FirstOrDefault(v => SameId(v.Attr("id"), id));
                string name = call.Text("Name") ?? (vm == null ? null : vm.Attr("name"));
                if (vm == null || Resources(cluster).Any(r => r.Attr("type") == "Virtual Machine" && SameId(r.Property("VmID"), id)))
                {
                    call.Error(vm == null ? "No node of the cluster hosts a virtual machine with the id '{0}'." : "The virtual machine with the id '{0}' is already clustered.", id);
                    return None;
                }
                if (Exists(call, cluster.Elements("group"), name, "group"))
                {
                    return None;
                }
                XElement group = AddGroup(cluster, name, vm.Parent.Attr("name"));
                group.SetAttributeValue("groupType", "111");
                foreach (string type in new[] { "Virtual Machine", "Virtual Machine Configuration" })
                {
                    XElement resource = NewResource(group, type + " " + vm.Attr("name"), type);
                    resource.SetAttributeValue("state", vm.Attr("state") == "Running" ? "Online" : "Offline");
                    SetProperty(resource, "VmID", vm.Attr("id"));
                    if (resource.Property("VmStoreRootPath") != null)
                    {
                        SetProperty(resource, "VmStoreRootPath", vm.Attr("path"));
                    }
                }
                StandInState.Save();
                return new[] { GroupObject(group) };
            });

            Define("New-VMGroup", "Name* GroupType* ComputerName", call =>
            {
                XElement host = HostOf(call);
                string type = VMGroupTypes.FirstOrDefault(t => StandInState.Same(t, call.Text("GroupType")));
                if (host != null && type == null)
                {
                    call.Error("Cannot bind parameter 'GroupType'. Cannot convert value \"{0}\" to type \"GroupType\". Specify one of the following enumerator names and try again: {1}", call.Text("GroupType"), string.Join(", ", VMGroupTypes));
                }
                if (host == null || type == null)
                {
                    return None;
                }
                XElement group = new XElement("vmGroup", new XAttribute("name", call.Text("Name")), new XAttribute("id", Guid.NewGuid()), new XAttribute("groupType", type));
                host.Add(group);
                StandInState.Save();
                return new[] { VMGroupObject(group) };
            });
            Define("Get-VMGroup", "Name ComputerName", call =>
            {
                XElement host = HostOf(call);
                return host == null ? None : (call.Has("Name") ? VMGroupsNamed(call, host) : host.Elements("vmGroup")).Select(VMGroupObject).ToList();
            });
            Define("Remove-VMGroup", "Name* ComputerName Force!", call =>
            {
                XElement host = HostOf(call);
                if (host != null && VMGroupsNamed(call, host).Any())
                {
                    VMGroupsNamed(call, host).Remove();
                    StandInState.Save();
                }
                return None;
            });
            Define("Add-VMGroupMember", "Name* VM* ComputerName", call => GroupMembers(call, (group, vm, member) =>
            {
                if (member != null)
                {
                    call.Error("The virtual machine \"{0}\" is already a member of the group \"{1}\".", vm.Attr("name"), group.Attr("name"));
                }
                else
                {
                    group.Add(new XElement("member", new XAttribute("vm", vm.Attr("id"))));
                }
            }));
            Define("Remove-VMGroupMember", "Name* VM* ComputerName", call => GroupMembers(call, (group, vm, member) =>
            {
                if (member == null)
                {
                    call.Error("The virtual machine \"{0}\" is not a member of the group \"{1}\".", vm.Attr("name"), group.Attr("name"));
                }
                else
                {
                    member.Remove();
                }
            }));
        }

        #region Hosts and finding

        /// <summary>
        /// The Hyper-V host -ComputerName names (this machine when none is given).
        /// </summary>
        private static XElement HostOf(Call call)
        {
            string name = call.Text("ComputerName");
            XElement host = StandInState.FindMachine(name);
            if (host == null)
            {
                call.Error("The operation on computer '{0}' failed: the stand-in state has no such computer.", name);
            }
            else if (!host.Elements("feature").Any(f => StandInState.Same(f.Attr("name"), "Hyper-V")))
            {
                call.Error("Hyper-V is not installed on the computer '{0}'.", host.Attr("name"));
                return null;
            }
            return host;
        }

        private static List<XElement> VMsNamed(Call call, XElement host, string name)
        {
            List<XElement> found = VMs(host).Where(v => StandInState.Same(v.Attr("name"), name)).ToList();
            if (found.Count == 0)
            {
                call.Error("Hyper-V was unable to find a virtual machine with name \"{0}\".", name);
            }
            return found;
        }

        /// <summary>
        /// The VMs piped in, or those -Name names on the host.
        /// </summary>
        private static List<XElement> VMsOf(Call call)
        {
            if (call.Piped)
            {
                return call.InputOf("VirtualMachine").Select(v => v.Element).ToList();
            }
            XElement host = HostOf(call);
            return host == null ? new List<XElement>() : VMsNamed(call, host, call.Text("Name"));
        }

        private static IEnumerable<PSObject> SetVMState(Call call, string state)
        {
            foreach (XElement vm in VMsOf(call))
            {
                vm.SetAttributeValue("state", state);
                StandInState.Save();
            }
            return None;
        }

        private static IEnumerable<PSObject> RemoveInput(Call call, string kind, Action<XElement> change)
        {
            foreach (StandInItem item in call.InputOf(kind))
            {
                change(item.Element);
                StandInState.Save();
            }
            return None;
        }

        private static IEnumerable<XElement> Vhds(XElement host)
        {
            return VMs(host).Elements("vhd");
        }

        private static XElement VhdAt(Call call, XElement host, string path)
        {
            XElement vhd = Vhds(host).FirstOrDefault(v => StandInState.Same(v.Attr("path"), path));
            if (vhd == null)
            {
                call.Error("Getting the mounted storage instance for the path '{0}' failed: the system cannot find the file specified.", path);
            }
            return vhd;
        }

        /// <summary>
        /// The disk drive of -VMName at -ControllerNumber and -ControllerLocation (and
        /// -ControllerType when given).
        /// </summary>
        private static XElement DriveAt(Call call)
        {
            XElement host = HostOf(call);
            XElement vm = host == null ? null : VMsNamed(call, host, call.Text("VMName")).FirstOrDefault();
            XElement drive = vm == null ? null : vm.Elements("drive").FirstOrDefault(d => d.Attr("controllerNumber") == call.Text("ControllerNumber") && d.Attr("controllerLocation") == call.Text("ControllerLocation")
                && (!call.Has("ControllerType") || StandInState.Same(d.Attr("controllerType"), call.Text("ControllerType"))));
            if (vm != null && drive == null)
            {
                call.Error("The virtual machine \"{0}\" has no hard disk drive at controller {1} location {2}.", vm.Attr("name"), call.Text("ControllerNumber"), call.Text("ControllerLocation"));
            }
            return drive;
        }

        private static List<XElement> VMGroupsNamed(Call call, XElement host)
        {
            List<XElement> found = host.Elements("vmGroup").Where(g => StandInState.Same(g.Attr("name"), call.Text("Name"))).ToList();
            if (found.Count == 0)
            {
                call.Error("Hyper-V was unable to find a virtual machine group with name \"{0}\".", call.Text("Name"));
            }
            return found;
        }

        /// <summary>
        /// Runs a change for each VM of -VM in each VM group -Name names, with the VM's member
        /// element there (or null).
        /// </summary>
        private static IEnumerable<PSObject> GroupMembers(Call call, Action<XElement, XElement, XElement> change)
        {
            XElement host = HostOf(call);
            List<XElement> vms = call.Items(call.Values("VM"), "VirtualMachine").Select(v => v.Element).ToList();
            if (host != null && call.Values("VM").Count == 0)
            {
                call.Error("Cannot bind argument to parameter 'VM' because it is null.");
            }
            else if (host != null)
            {
                foreach (XElement group in VMGroupsNamed(call, host))
                {
                    vms.ForEach(vm => change(group, vm, group.Elements("member").FirstOrDefault(m => SameId(m.Attr("vm"), vm.Attr("id")))));
                }
                StandInState.Save();
            }
            return None;
        }

        #endregion

        #region Objects

        private static PSObject VMObject(XElement vm)
        {
            Guid id = Guid.Parse(vm.Attr("id"));
            return Item("VirtualMachine", vm, vm.Attr("name"), "VMName", vm.Attr("name"), "Id", id, "VMId", id, "State", vm.Attr("state"),
                "ComputerName", vm.Parent.Attr("name"), "Path", vm.Attr("path"));
        }

        private static PSObject VMGroupObject(XElement group)
        {
            List<string> members = group.Elements("member").Select(m => VMs(group.Parent).FirstOrDefault(v => SameId(v.Attr("id"), m.Attr("vm")))).Where(v => v != null).Select(v => v.Attr("name")).ToList();
            return Item("VMGroup", group, group.Attr("name"), "InstanceId", Guid.Parse(group.Attr("id")), "GroupType", group.Attr("groupType"),
                "ComputerName", group.Parent.Attr("name"), "VMMembers", members.ToArray());
        }

        #endregion
    }
}

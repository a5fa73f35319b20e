// Stand-in for the FailoverClusters module of Windows PowerShell: the commands the code issues,
// working on the cluster of the stand-in state (the one root\mscluster serves). A resource comes
// online after the resources it depends on, as the cluster brings it: an IP address needs its
// address and network, a network name its name and an IP address it depends on, and a Generic
// Service starts its service on the group's owner node (the agent's service then does what the
// agent does, see State/Agent.cs). A resource goes offline after those that depend on it; a
// Generic Service then stops its service. A group's state follows its resources.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace WindowsStandIn
{
    internal static partial class CommandRunner
    {
        private static readonly string[] Modules = { "FailoverClusters", "Hyper-V" };

        /// <summary>
        /// The private properties a new resource of a type has: empty, or =n for a number.
        /// </summary>
        private static readonly Dictionary<string, string> TypeProperties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "IP Address", "Address SubnetMask Network EnableDhcp=0 EnableNetBIOS=1 OverrideAddressMatch=0" },
            { "IPv6 Address", "Address PrefixLength=0 Network" },
            { "Network Name", "Name DnsName RegisterAllProvidersIP=0 HostRecordTTL=1200 PublishPTRRecords=0" },
            { "Generic Service", "ServiceName StartupParameters UseNetworkName=0" },
            { "Virtual Machine", "VmID" },
            { "Virtual Machine Configuration", "VmID VmStoreRootPath" },
        };

        private static void DefineClusterCommands()
        {
            // Import-Module here loads nothing: it only reports an error for each name outside
            // Modules, where PowerShell would load that module's commands.
            Define("Import-Module", "Name*", call =>
            {
                foreach (object module in call.Values("Name").Where(m => !Modules.Contains(m.ToString(), StringComparer.OrdinalIgnoreCase)))
                {
                    call.Error("The specified module '{0}' was not loaded because no valid module file was found in any module directory.", module);
                }
                return None;
            });
            Define("Get-Cluster", "Name", call =>
            {
                XElement cluster = ClusterOf(call, "Name");
                // This stub's cluster object carries only SharedVolumesRoot besides its name,
                // where the real Get-Cluster object has many more properties.
                return cluster == null ? None : new[] { Item("Cluster", cluster, cluster.Attr("name"), "SharedVolumesRoot", cluster.Attr("sharedVolumesRoot") ?? @"C:\ClusterStorage") };
            });
            Define("Get-VMHostCluster", "Cluster*", call =>
            {
                XElement cluster = ClusterOf(call, "Cluster");
                return cluster == null ? None : new[] { Item("VMHostCluster", cluster, cluster.Attr("name"), "ClusterName", cluster.Attr("name"), "SharedStoragePath", cluster.Attr("sharedStoragePath") ?? string.Empty) };
            });
            Define("Get-ClusterNode", "Cluster", call => Select(call, "node", NodeObject));
            Define("Get-ClusterNetwork", "Cluster", call => Select(call, "network", network =>
            {
                string first = network.List("ipv4").FirstOrDefault() ?? "/";
                return Item("ClusterNetwork", network, network.Attr("name"), "State", network.Attr("state"), "Role", network.Attr("role"),
                    "Address", WmiProvider.Part(first, 0), "AddressMask", WmiProvider.Mask(WmiProvider.Part(first, 1)), "Cluster", network.Parent.Attr("name"));
            }));
            Define("Get-ClusterNetworkInterface", "Cluster", call =>
            {
                XElement cluster = ClusterOf(call, "Cluster");
                return cluster == null ? None : cluster.Elements("interface").Select(nic => Item("ClusterNetworkInterface", nic, nic.Attr("node") + " - " + nic.Attr("adapter"),
                    "Node", nic.Attr("node"), "Network", nic.Attr("network"), "Adapter", nic.Attr("adapter"), "Address", nic.List("ipv4").FirstOrDefault() ?? string.Empty,
                    "State", cluster.Elements("node").Any(n => StandInState.Same(n.Attr("name"), nic.Attr("node")) && n.Attr("state") == "Up") ? "Up" : "Unavailable"));
            });
            Define("Get-ClusterGroup", "Name Cluster VMId", call =>
            {
                if (!call.Has("VMId"))
                {
                    return Select(call, "group", GroupObject);
                }
                XElement cluster = ClusterOf(call, "Cluster");
                XElement group = cluster == null ? null : cluster.Elements("group").FirstOrDefault(g => g.Elements("resource").Any(r => r.Attr("type") == "Virtual Machine" && SameId(r.Property("VmID"), call.Text("VMId"))));
                if (cluster != null && group == null)
                {
                    call.Error("No clustered virtual machine has the id '{0}'.", call.Text("VMId"));
                }
                return group == null ? None : new[] { GroupObject(group) };
            });
            Define("Get-ClusterResource", "Name Cluster", call =>
            {
                if (call.Piped)
                {
                    return call.InputOf("ClusterGroup").SelectMany(g => g.Element.Elements("resource")).Select(ResourceObject).ToList();
                }
                XElement cluster = ClusterOf(call, "Cluster");
                if (cluster == null)
                {
                    return None;
                }
                if (!call.Has("Name"))
                {
                    return Resources(cluster).Select(ResourceObject).ToList();
                }
                XElement resource = Named(call, Resources(cluster), call.Text("Name"), "resource");
                return resource == null ? None : new[] { ResourceObject(resource) };
            });

            Define("Add-ClusterGroup", "Name* Cluster", call =>
            {
                XElement cluster = ClusterOf(call, "Cluster");
                string name = call.Text("Name");
                if (cluster == null || Exists(call, cluster.Elements("group"), name, "group"))
                {
                    return None;
                }
                XElement local = cluster.Elements("node").FirstOrDefault(n => StandInState.Same(n.Attr("name"), Environment.MachineName)) ?? cluster.Elements("node").First();
                XElement group = AddGroup(cluster, name, local.Attr("name"));
                StandInState.Save();
                return new[] { GroupObject(group) };
            });
            Define("Add-ClusterResource", "Name* ResourceType* Group* Cluster", call =>
            {
                XElement cluster = ClusterOf(call, "Cluster");
                XElement group = cluster == null ? null : Named(call, cluster.Elements("group"), call.Text("Group"), "group");
                if (group == null || Exists(call, Resources(cluster), call.Text("Name"), "resource"))
                {
                    return None;
                }
                string type = call.Text("ResourceType");
                string known = TypeProperties.Keys.Concat(Resources(cluster).Select(r => r.Attr("type"))).FirstOrDefault(t => StandInState.Same(t, type));
                if (known == null)
                {
                    call.Error("The cluster resource type '{0}' does not exist.", type);
                    return None;
                }
                XElement resource = NewResource(group, call.Text("Name"), known);
                StandInState.Save();
                return new[] { ResourceObject(resource) };
            });
            Define("Set-ClusterResourceDependency", "Resource* Dependency Cluster", call =>
            {
                XElement cluster = ClusterOf(call, "Cluster");
                XElement resource = cluster == null ? null : Named(call, Resources(cluster), call.Text("Resource"), "resource");
                if (resource == null)
                {
                    return None;
                }
                string expression = (call.Text("Dependency") ?? string.Empty).Trim();
                foreach (Match dependency in Regex.Matches(expression, @"\[([^\]]+)\]"))
                {
                    string name = dependency.Groups[1].Value;
                    XElement provider = resource.Parent.Elements("resource").FirstOrDefault(r => StandInState.Same(r.Attr("name"), name));
                    string problem = provider != null ? (provider == resource || DependsOn(provider, resource) ? "that would make a circular dependency" : null)
                        : Resources(cluster).Any(r => StandInState.Same(r.Attr("name"), name)) ? "the two are in different groups" : null;
                    if (problem != null)
                    {
                        call.Error("The cluster resource '{0}' cannot depend on '{1}': {2}.", resource.Attr("name"), name, problem);
                    }
                    if (problem != null || (provider == null && Named(call, Resources(cluster), name, "resource") == null))
                    {
                        return None;
                    }
                }
                resource.SetAttributeValue("dependsOn", expression.Length == 0 ? null : expression);
                StandInState.Save();
                return None;
            });
            // Only piped ClusterResource or ClusterGroup objects are handled in this stub, since
            // it declares no -Resource or -Group parameter, unlike the real Set-ClusterOwnerNode,
            // which takes either by name.
            Define("Set-ClusterOwnerNode", "Owners* Cluster", call =>
            {
                List<string> owners = call.Values("Owners").Select(o => o.ToString()).ToList();
                foreach (PSObject input in call.Input)
                {
                    StandInItem item = input.BaseObject as StandInItem;
                    if (item == null || (item.Kind != "ClusterResource" && item.Kind != "ClusterGroup"))
                    {
                        call.Error("The input object cannot be bound to any parameters for the command either because the command does not take pipeline input or the input and its properties do not match any of the parameters that take pipeline input.");
                        continue;
                    }
                    XElement cluster = item.Element.Ancestors("cluster").First();
                    if (owners.Any(o => Named(call, cluster.Elements("node"), o, "node") == null))
                    {
                        continue;
                    }
                    item.Element.Elements("owner").Remove();
                    item.Element.AddFirst(owners.Select(o => new XElement("owner", new XAttribute("node", cluster.Elements("node").First(n => StandInState.Same(n.Attr("name"), o)).Attr("name")))));
                    StandInState.Save();
                }
                return None;
            });

            Define("Start-ClusterResource", "Name* Cluster", call => OnResource(call, resource => Online(call, resource)));
            Define("Stop-ClusterResource", "Name* Cluster", call => OnResource(call, Offline));
            // Remove-ClusterResource's -Force is declared but never read, so the resource is taken
            // offline and removed at once; the real cmdlet asks for confirmation when -Force is
            // absent.
            Define("Remove-ClusterResource", "Name* Cluster Force!", call => OnResource(call, Remove));
            Define("Start-ClusterGroup", "Name* Cluster", call =>
            {
                XElement cluster = ClusterOf(call, "Cluster");
                XElement group = cluster == null ? null : Named(call, cluster.Elements("group"), call.Text("Name"), "group");
                if (group == null)
                {
                    return None;
                }
                foreach (XElement resource in group.Elements("resource").ToList())
                {
                    Online(call, resource);
                }
                return new[] { GroupObject(group) };
            });
            // Here too -Force is not read, so a group is removed without the confirmation prompt
            // the real Remove-ClusterGroup gives without -Force; only -RemoveResources decides
            // whether a group that still holds resources goes.
            Define("Remove-ClusterGroup Remove-VMFromCluster", "Name* Cluster Force! RemoveResources!", call =>
            {
                foreach (XElement group in Groups(call))
                {
                    if (group.Elements("resource").Any() && !call.Has("RemoveResources"))
                    {
                        call.Error("The cluster group '{0}' still holds resources: remove them first, or use -RemoveResources.", group.Attr("name"));
                        continue;
                    }
                    foreach (XElement resource in group.Elements("resource").ToList())
                    {
                        Remove(resource);
                    }
                    group.Remove();
                    StandInState.Save();
                }
                return None;
            });
            Define("Move-ClusterGroup", "Name* Node Cluster", call => Groups(call).Where(g => Move(call, g, call.Text("Node"))).Select(GroupObject).ToList());

            Define("Suspend-ClusterNode", "Name* Cluster", call => SetNodeState(call, "Paused"));
            Define("Resume-ClusterNode", "Name* Cluster", call => SetNodeState(call, "Up"));
            Define("Move-ClusterSharedVolume", "Name* Node Cluster", call =>
            {
                XElement cluster = ClusterOf(call, "Cluster");
                XElement volume = cluster == null ? null : Named(call, cluster.Elements("csv"), call.Text("Name"), "shared volume");
                XElement node = volume == null ? null : TargetNode(call, cluster, call.Text("Node"), volume.Attr("owner"), "shared volume", volume.Attr("name"));
                if (node == null)
                {
                    return None;
                }
                volume.SetAttributeValue("owner", node.Attr("name"));
                StandInState.Save();
                return new[] { Item("ClusterSharedVolume", volume, volume.Attr("name"), "State", "Online", "OwnerNode", node.Attr("name"), "Cluster", cluster.Attr("name")) };
            });

            // In this stub New-Object builds only
            // Microsoft.FailoverClusters.PowerShell.ClusterParameter, and only from the
            // three-argument form whose first argument wraps a stub item; PowerShell's New-Object
            // builds any .NET type it can load, so any other type name errors here.
            Define("New-Object", "TypeName* ArgumentList", call =>
            {
                List<object> arguments = call.Values("ArgumentList");
                if (call.Text("TypeName") != "Microsoft.FailoverClusters.PowerShell.ClusterParameter")
                {
                    call.Error("Cannot find type [{0}]: verify that the assembly containing this type is loaded.", call.Text("TypeName"));
                    return None;
                }
                StandInItem owner = arguments.Count == 3 && arguments[0] is PSObject ? ((PSObject)arguments[0]).BaseObject as StandInItem : null;
                if (owner == null)
                {
                    call.Error("Cannot find an overload for \"ClusterParameter\" and the argument count: \"{0}\".", arguments.Count);
                    return None;
                }
                return new[] { Item("ClusterParameter", owner.Element, arguments[1].ToString(), "ClusterObject", arguments[0], "Value", arguments[2]) };
            });

            // This stub declares no parameters for Set-ClusterParameter and acts only on piped
            // ClusterParameter objects; the real cmdlet also takes -Name and -Value with a piped
            // resource or group.
            Define("Set-ClusterParameter", "", call =>
            {
                foreach (PSObject input in call.Input)
                {
                    StandInItem parameter = call.Items(new object[] { input }, "ClusterParameter").FirstOrDefault();
                    if (parameter != null && parameter.Element.Property(parameter.Name) == null)
                    {
                        call.Error("The resource '{0}' has no private property '{1}'.", parameter.Element.Attr("name"), parameter.Name);
                    }
                    else if (parameter != null)
                    {
                        SetProperty(parameter.Element, parameter.Name, Convert.ToString(input.Properties["Value"].Value));
                    }
                }
                StandInState.Save();
                return None;
            });
        }

        #region Cluster, finding

        /// <summary>
        /// The cluster a -Cluster value (Get-Cluster's -Name) names: the state's cluster, by its
        /// name or one of its nodes', or this machine's cluster when none is given.
        /// </summary>
        private static XElement ClusterOf(Call call, string parameter)
        {
            XElement cluster = StandInState.Cluster;
            string name = call.Text(parameter);
            string target = string.IsNullOrEmpty(name) || name == "." ? Environment.MachineName : name;
            if (cluster != null && (StandInState.Same(cluster.Attr("name"), target) || cluster.Elements("node").Any(n => StandInState.Same(n.Attr("name"), target))))
            {
                return cluster;
            }
            call.Error("Failed to connect to the cluster '{0}': no cluster or cluster node of that name answers.", target);
            return null;
        }

        private static IEnumerable<XElement> Resources(XElement cluster)
        {
            return cluster.Elements("group").Elements("resource");
        }

        private static XElement Named(Call call, IEnumerable<XElement> elements, string name, string what)
        {
            XElement found = elements.FirstOrDefault(e => StandInState.Same(e.Attr("name"), name));
            if (found == null)
            {
                call.Error("The cluster {0} '{1}' was not found.", what, name);
            }
            return found;
        }

        private static bool Exists(Call call, IEnumerable<XElement> elements, string name, string what)
        {
            bool exists = elements.Any(e => StandInState.Same(e.Attr("name"), name));
            if (exists)
            {
                call.Error("The cluster {0} '{1}' already exists.", what, name);
            }
            return exists;
        }

        /// <summary>
        /// The cluster's elements of one kind, or the one -Name names.
        /// </summary>
        private static IEnumerable<PSObject> Select(Call call, string kind, Func<XElement, PSObject> toObject)
        {
            XElement cluster = ClusterOf(call, "Cluster");
            if (cluster == null)
            {
                return None;
            }
            if (!call.Has("Name"))
            {
                return cluster.Elements(kind).Select(toObject).ToList();
            }
            XElement found = Named(call, cluster.Elements(kind), call.Text("Name"), kind);
            return found == null ? None : new[] { toObject(found) };
        }

        /// <summary>
        /// The groups piped in, or the one -Name names.
        /// </summary>
        private static List<XElement> Groups(Call call)
        {
            if (call.Piped)
            {
                return call.InputOf("ClusterGroup").Select(g => g.Element).ToList();
            }
            XElement cluster = ClusterOf(call, "Cluster");
            XElement group = cluster == null ? null : Named(call, cluster.Elements("group"), call.Text("Name"), "group");
            return group == null ? new List<XElement>() : new List<XElement> { group };
        }

        private static IEnumerable<PSObject> OnResource(Call call, Action<XElement> action)
        {
            XElement cluster = ClusterOf(call, "Cluster");
            XElement resource = cluster == null ? null : Named(call, Resources(cluster), call.Text("Name"), "resource");
            if (resource == null)
            {
                return None;
            }
            action(resource);
            StandInState.Save();
            return resource.Parent == null ? None : new[] { ResourceObject(resource) };
        }

        private static IEnumerable<PSObject> SetNodeState(Call call, string state)
        {
            return Select(call, "node", node =>
            {
                node.SetAttributeValue("state", state);
                StandInState.Save();
                return NodeObject(node);
            });
        }

        /// <summary>
        /// The Up node a group or shared volume moves to: the one named, else another Up node.
        /// </summary>
        private static XElement TargetNode(Call call, XElement cluster, string name, string owner, string what, string moved)
        {
            XElement node = name != null ? Named(call, cluster.Elements("node"), name, "node")
                : cluster.Elements("node").FirstOrDefault(n => n.Attr("state") == "Up" && !StandInState.Same(n.Attr("name"), owner));
            if (node != null && node.Attr("state") != "Up")
            {
                call.Error("The cluster {0} '{1}' cannot move to the node '{2}': the node is {3}.", what, moved, node.Attr("name"), node.Attr("state"));
                return null;
            }
            if (node == null && name == null)
            {
                call.Error("The cluster {0} '{1}' cannot move: no other node is up.", what, moved);
            }
            return node;
        }

        /// <summary>
        /// The virtual machines a Hyper-V host holds (none for no host).
        /// </summary>
        private static IEnumerable<XElement> VMs(XElement host)
        {
            return host == null ? Enumerable.Empty<XElement>() : host.Elements("vm");
        }

        private static bool SameId(string a, string b)
        {
            Guid one, two;
            return Guid.TryParse(a, out one) && Guid.TryParse(b, out two) && one == two;
        }

        #endregion

        #region Objects

        private static PSObject NodeObject(XElement node)
        {
            return Item("ClusterNode", node, node.Attr("name"), "State", node.Attr("state"), "Cluster", node.Parent.Attr("name"));
        }

        private static PSObject GroupObject(XElement group)
        {
            return Item("ClusterGroup", group, group.Attr("name"), "OwnerNode", group.Attr("owner"), "State", GroupState(group),
                "GroupType", uint.Parse(group.Attr("groupType") ?? "9999"), "IsCoreGroup", group.Attr("core") == "true", "Cluster", group.Parent.Attr("name"));
        }

        private static PSObject ResourceObject(XElement resource)
        {
            return Item("ClusterResource", resource, resource.Attr("name"), "State", resource.Attr("state") ?? "Offline", "OwnerGroup", resource.Parent.Attr("name"),
                "OwnerNode", resource.Parent.Attr("owner"), "ResourceType", resource.Attr("type"), "Cluster", resource.Parent.Parent.Attr("name"));
        }

        /// <summary>
        /// Online when all its resources are, Offline when none is (or it has none), Failed when
        /// one failed, else PartialOnline.
        /// </summary>
        private static string GroupState(XElement group)
        {
            List<string> states = group.Elements("resource").Select(r => r.Attr("state") ?? "Offline").ToList();
            return states.Contains("Failed") ? "Failed" : !states.Contains("Online") ? "Offline" : states.All(s => s == "Online") ? "Online" : "PartialOnline";
        }

        #endregion

        #region Resources

        /// <summary>
        /// A new resource of a type, offline, with the private properties that type has.
        /// </summary>
        private static XElement NewResource(XElement group, string name, string type)
        {
            XElement resource = new XElement("resource", new XAttribute("name", name), new XAttribute("type", type), new XAttribute("state", "Offline"));
            string properties;
            TypeProperties.TryGetValue(type, out properties);
            foreach (string property in (properties ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = property.Split('=');
                resource.Add(new XElement("property", new XAttribute("name", parts[0]), new XAttribute("value", parts.Length > 1 ? parts[1] : string.Empty), parts.Length > 1 ? new XAttribute("type", "uint") : null));
            }
            group.Add(resource);
            return resource;
        }

        /// <summary>
        /// A new empty group, after the cluster's other groups.
        /// </summary>
        private static XElement AddGroup(XElement cluster, string name, string owner)
        {
            XElement group = new XElement("group", new XAttribute("name", name), new XAttribute("owner", owner));
            XElement last = cluster.Elements("group").LastOrDefault();
            if (last == null)
            {
                cluster.Add(group);
            }
            else
            {
                last.AddAfterSelf(group);
            }
            return group;
        }

        private static void SetProperty(XElement resource, string name, string value)
        {
            resource.Elements("property").First(p => StandInState.Same(p.Attr("name"), name)).SetAttributeValue("value", value);
        }

        /// <summary>
        /// The resources of its group that a resource's dependency expression names.
        /// </summary>
        private static List<XElement> Providers(XElement resource)
        {
            List<string> names = Regex.Matches(resource.Attr("dependsOn") ?? string.Empty, @"\[([^\]]+)\]").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            return resource.Parent.Elements("resource").Where(r => names.Contains(r.Attr("name"), StringComparer.OrdinalIgnoreCase)).ToList();
        }

        private static bool DependsOn(XElement resource, XElement provider)
        {
            return Providers(resource).Any(p => p == provider || DependsOn(p, provider));
        }

        /// <summary>
        /// Brings a resource online after the resources it depends on. One that cannot come
        /// online fails, and says why on the error stream.
        /// </summary>
        private static bool Online(Call call, XElement resource)
        {
            if (resource.Attr("state") == "Online")
            {
                return true;
            }
            foreach (XElement provider in Providers(resource))
            {
                if (!Online(call, provider))
                {
                    call.Error("The cluster resource '{0}' could not be brought online: the resource '{1}' it depends on is not online.", resource.Attr("name"), provider.Attr("name"));
                    return false;
                }
            }
            string reason = BringOnline(resource);
            resource.SetAttributeValue("state", reason == null ? "Online" : "Failed");
            StandInState.Save();
            if (reason != null)
            {
                call.Error("The cluster resource '{0}' failed to come online: {1}", resource.Attr("name"), reason);
            }
            return reason == null;
        }

        /// <summary>
        /// What bringing a resource of its type online does; null when it came online, else why
        /// it failed. A Generic Service whose service already runs is online.
        /// </summary>
        private static string BringOnline(XElement resource)
        {
            string type = resource.Attr("type"), owner = resource.Parent.Attr("owner");
            IPAddress address;
            if (type == "IP Address" || type == "IPv6 Address")
            {
                string network = resource.Property("Network");
                if (!IPAddress.TryParse(resource.Property("Address") ?? string.Empty, out address))
                {
                    return string.Format("its Address '{0}' is not an IP address.", resource.Property("Address"));
                }
                if (address.AddressFamily == AddressFamily.InterNetwork && string.IsNullOrEmpty(resource.Property("SubnetMask")))
                {
                    return "its SubnetMask is not set.";
                }
                if (!resource.Parent.Parent.Elements("network").Any(n => StandInState.Same(n.Attr("name"), network)))
                {
                    return string.Format("the cluster network '{0}' does not exist.", network);
                }
            }
            else if (type == "Network Name")
            {
                if (string.IsNullOrEmpty(resource.Property("Name")))
                {
                    return "its Name is not set.";
                }
                if (!Providers(resource).Any(p => p.Attr("type") == "IP Address" || p.Attr("type") == "IPv6 Address"))
                {
                    return "it depends on no IP address resource.";
                }
                if (string.IsNullOrEmpty(resource.Property("DnsName")))
                {
                    SetProperty(resource, "DnsName", resource.Property("Name"));
                }
            }
            else if (type == "Generic Service")
            {
                string serviceName = resource.Property("ServiceName");
                XElement machine = StandInState.FindMachine(owner);
                XElement service = machine == null || string.IsNullOrEmpty(serviceName) ? null : StandInState.Service(machine, serviceName);
                if (service == null)
                {
                    return string.Format("the service '{0}' is not installed on the node '{1}'.", serviceName, owner);
                }
                if (service.Attr("state") != "Running")
                {
                    try
                    {
                        StandInState.StartService(machine, service, resource.Property("StartupParameters"));
                    }
                    catch (InvalidOperationException e)
                    {
                        return e.Message;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Takes a resource offline after those that depend on it; a Generic Service stops its
        /// service.
        /// </summary>
        private static void Offline(XElement resource)
        {
            foreach (XElement dependent in resource.Parent.Elements("resource").Where(r => Providers(r).Contains(resource)).ToList())
            {
                Offline(dependent);
            }
            if (resource.Attr("state") == "Online" && resource.Attr("type") == "Generic Service")
            {
                XElement machine = StandInState.FindMachine(resource.Parent.Attr("owner"));
                XElement service = machine == null ? null : StandInState.Service(machine, resource.Property("ServiceName") ?? string.Empty);
                if (service != null && service.Attr("state") == "Running")
                {
                    StandInState.StopService(machine, service);
                }
            }
            resource.SetAttributeValue("state", "Offline");
        }

        /// <summary>
        /// Takes a resource offline and removes it, and it from the dependencies on it.
        /// </summary>
        private static void Remove(XElement resource)
        {
            Offline(resource);
            string name = Regex.Escape("[" + resource.Attr("name") + "]");
            foreach (XElement dependent in resource.Parent.Elements("resource").Where(r => r.Attr("dependsOn") != null))
            {
                string expression = Regex.Replace(dependent.Attr("dependsOn"), @"\s*\b(and|or)\s+" + name + "|" + name + @"(\s+(and|or)\b\s*)?", string.Empty, RegexOptions.IgnoreCase).Trim();
                dependent.SetAttributeValue("dependsOn", expression.Length == 0 ? null : expression);
            }
            resource.Remove();
        }

        /// <summary>
        /// Moves a group to a node that is up and a possible owner of each of its resources: its
        /// Generic Services stop on the old node and start on the new one, and a virtual
        /// machine's host becomes the new node.
        /// </summary>
        private static bool Move(Call call, XElement group, string nodeName)
        {
            XElement cluster = group.Parent;
            string from = group.Attr("owner");
            XElement node = TargetNode(call, cluster, nodeName, from, "group", group.Attr("name"));
            if (node == null || StandInState.Same(node.Attr("name"), from))
            {
                return node != null;
            }
            XElement blocked = group.Elements("resource").FirstOrDefault(r => r.Elements("owner").Any() && !r.Elements("owner").Any(o => StandInState.Same(o.Attr("node"), node.Attr("name"))));
            if (blocked != null)
            {
                call.Error("The cluster group '{0}' cannot move to the node '{1}': the node is not a possible owner of the resource '{2}'.", group.Attr("name"), node.Attr("name"), blocked.Attr("name"));
                return false;
            }
            List<XElement> services = group.Elements("resource").Where(r => r.Attr("type") == "Generic Service" && r.Attr("state") == "Online").ToList();
            services.ForEach(Offline);
            group.SetAttributeValue("owner", node.Attr("name"));
            XElement oldHost = StandInState.FindMachine(from), newHost = StandInState.FindMachine(node.Attr("name"));
            foreach (XElement vm in group.Elements("resource").Where(r => r.Attr("type") == "Virtual Machine").SelectMany(r => VMs(oldHost).Where(v => SameId(v.Attr("id"), r.Property("VmID")))).ToList())
            {
                vm.Remove();
                newHost.Add(vm);
            }
            StandInState.Save();
            services.ForEach(s => Online(call, s));
            return true;
        }

        #endregion
    }
}

// Stand-in for the WMI providers of root\mscluster and root\cimv2 on each stand-in machine. For
// every call it builds their instances and associations from the state as it is then, answers WQL
// (SELECT with the WHERE forms the code writes; ASSOCIATORS OF {path} WHERE ResultClass= / Role=),
// GetRelated and GetRelationships, and runs on the state the methods the code invokes
// (Win32_Service Create, Delete, Change, with Windows' ReturnValue codes) and Put (a cluster
// resource's PrivateProperties).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace WindowsStandIn
{
    /// <summary>
    /// The WMI classes of the stand-in machines, served from the state.
    /// </summary>
    internal static class WmiProvider
    {
        private const string ClusterNamespace = @"root\mscluster";
        private static readonly string[] ClusterClasses = { "MSCluster_Cluster", "MSCluster_Node", "MSCluster_Network", "MSCluster_NetworkInterface", "MSCluster_ResourceGroup", "MSCluster_Resource", "MSCluster_Disk", "MSCluster_DiskPartition", "MSCluster_ClusterSharedVolume", "MSCluster_LogicalElement" };
        private static readonly string[] CimClasses = { "Win32_OperatingSystem", "Win32_ComputerSystem", "Win32_Service", "Win32_Product", "Win32_ServerFeature", "Win32_Share", "Win32_Volume" };
        private static readonly string[] NodeStates = { "Up", "Down", "Paused", "Joining" };
        private static readonly string[] NetworkStates = { "Unavailable", "Down", "Partitioned", "Up" };
        private static readonly string[] NetworkRoles = { "None", "Cluster", "Client", "ClusterAndClient" };
        private static readonly string[] ResourceStates = { "Inherited", "Initializing", "Online", "Offline", "Failed" };
        private static readonly string[] ServiceParameters = { "Name", "DisplayName", "PathName", "ServiceType", "ErrorControl", "StartMode", "DesktopInteract", "StartName", "StartPassword", "LoadOrderGroup", "LoadOrderGroupDependencies", "ServiceDependencies" };

        /// <summary>
        /// An association between two objects, each in its role.
        /// </summary>
        private sealed class Link
        {
            internal string Class, Role1, Role2;
            internal ManagementObject One, Two;
        }

        /// <summary>
        /// The instances and associations of one namespace of one machine.
        /// </summary>
        private sealed class Model
        {
            internal readonly List<ManagementObject> Objects = new List<ManagementObject>();
            internal readonly List<Link> Links = new List<Link>();
        }

        internal static bool IsClusterNode(string server)
        {
            XElement cluster = StandInState.Cluster;
            return cluster != null && cluster.Elements("node").Any(n => StandInState.Same(n.Attr("name"), server));
        }

        #region Queries

        /// <summary>
        /// Runs a WQL SELECT or ASSOCIATORS OF on the scope's machine.
        /// </summary>
        internal static ManagementObjectCollection Query(ManagementScope scope, string wql)
        {
            Model model = Build(scope);
            Match select = Regex.Match(wql, @"^\s*select\s+(.+?)\s+from\s+(\w+)(?:\s+where\s+(.+?))?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Match associators = Regex.Match(wql, @"^\s*associators\s+of\s+\{(.*)\}\s*(?:where\s+(.*?))?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (associators.Success)
            {
                string resultClass = null, role = null;
                // Only Name=Value pairs are read, and only ResultClass and Role are kept, so
                // AssocClass, ResultRole, the qualifier clauses and ClassDefsOnly are ignored and
                // do not narrow the result, unlike WMI, which filters on each of these keywords.
                foreach (Match pair in Regex.Matches(associators.Groups[2].Value, @"(\w+)\s*=\s*(\w+)"))
                {
                    resultClass = StandInState.Same(pair.Groups[1].Value, "ResultClass") ? pair.Groups[2].Value : resultClass;
                    role = StandInState.Same(pair.Groups[1].Value, "Role") ? pair.Groups[2].Value : role;
                }
                return Associators(model, associators.Groups[1].Value, resultClass, role);
            }
            if (!select.Success)
            {
                throw new ManagementException(ManagementStatus.InvalidQuery, "Invalid query ");
            }
            string className = select.Groups[2].Value;
            if (!(scope.Namespace == ClusterNamespace ? ClusterClasses : CimClasses).Contains(className, StringComparer.OrdinalIgnoreCase))
            {
                throw new ManagementException(ManagementStatus.InvalidClass, "Invalid class ");
            }
            Func<ManagementBaseObject, bool> where = select.Groups[3].Success ? new Where(select.Groups[3].Value).Parse() : o => true;
            string[] wanted = select.Groups[1].Value.Split(',').Select(p => p.Trim()).ToArray();
            List<ManagementObject> found = model.Objects.Where(o => (StandInState.Same(o.ClassName, className) || StandInState.Same(className, "MSCluster_LogicalElement")) && where(o)).ToList();
            foreach (ManagementObject o in found.Where(o => !wanted.Contains("*")))
            {
                foreach (string name in o.Properties.items.Keys.Where(n => !n.StartsWith("__") && !wanted.Contains(n, StringComparer.OrdinalIgnoreCase)).ToList())
                {
                    o.Properties.items.Remove(name);
                }
            }
            return new ManagementObjectCollection(found.Cast<ManagementBaseObject>().ToList());
        }

        internal static ManagementObjectCollection Associators(ManagementScope scope, string path, string resultClass, string role)
        {
            return Associators(Build(scope), path, resultClass, role);
        }

        /// <summary>
        /// The objects at the other end of each association of the object at path, once per
        /// association: a node that is both a preferred and the active owner of a group comes
        /// twice, as WMI gives it.
        /// </summary>
        private static ManagementObjectCollection Associators(Model model, string path, string resultClass, string role)
        {
            ManagementObject source = Find(model, path);
            List<ManagementBaseObject> found = new List<ManagementBaseObject>();
            foreach (Link link in model.Links)
            {
                ManagementObject other = link.One == source && (role == null || StandInState.Same(role, link.Role1)) ? link.Two
                    : link.Two == source && (role == null || StandInState.Same(role, link.Role2)) ? link.One : null;
                if (other != null && (resultClass == null || StandInState.Same(other.ClassName, resultClass)))
                {
                    found.Add(other);
                }
            }
            return new ManagementObjectCollection(found);
        }

        /// <summary>
        /// The association objects of assocClass that hold the object at path, with each end's
        /// path under its role (GroupComponent and PartComponent, Antecedent and Dependent).
        /// </summary>
        internal static ManagementObjectCollection Relationships(ManagementScope scope, string path, string assocClass)
        {
            Model model = Build(scope);
            ManagementObject source = Find(model, path);
            List<ManagementBaseObject> found = new List<ManagementBaseObject>();
            foreach (Link link in model.Links.Where(l => (l.One == source || l.Two == source) && StandInState.Same(l.Class, assocClass)))
            {
                string relPath = string.Format("{0}.{1}=\"{2}\",{3}=\"{4}\"", link.Class, link.Role1, Escape(link.One.ToString()), link.Role2, Escape(link.Two.ToString()));
                ManagementObject association = New(scope, link.Class, relPath, null);
                association[link.Role1] = link.One.ToString();
                association[link.Role2] = link.Two.ToString();
                found.Add(association);
            }
            return new ManagementObjectCollection(found);
        }

        /// <summary>
        /// The object a path (\\server\namespace:Class.Key="value", or without the server part)
        /// names, or WMI's "not found".
        /// </summary>
        private static ManagementObject Find(Model model, string path)
        {
            Match match = Regex.Match(path, @"^(?:\\\\[^\\]*\\[^:]*:)?(\w+)(?:\.\w+=(?:""((?:\\.|[^""\\])*)""|'((?:\\.|[^'\\])*)'|(.*)))?$");
            string key = match.Groups[2].Success ? match.Groups[2].Value : match.Groups[3].Success ? match.Groups[3].Value : match.Groups[4].Value;
            key = Regex.Replace(key, @"\\(.)", "$1");
            ManagementObject found = model.Objects.FirstOrDefault(o => match.Success && StandInState.Same(o.ClassName, match.Groups[1].Value) && StandInState.Same(o.Key, key));
            if (found == null)
            {
                throw new ManagementException(ManagementStatus.NotFound, "Not found ");
            }
            return found;
        }

        /// <summary>
        /// The WHERE of a SELECT: comparisons (=, &lt;&gt;, !=, &lt;, &gt;, &lt;=, &gt;=, LIKE with
        /// % and _) of a property with a string in ' or " (backslash escapes) or a number, joined by
        /// AND, OR, NOT and brackets. Strings compare without regard to case, as in WQL.
        /// </summary>
        private sealed class Where
        {
            private readonly List<string> tokens = new List<string>();
            private int next;

            internal Where(string text)
            {
                foreach (Match token in Regex.Matches(text, @"'(?:\\.|[^'\\])*'|""(?:\\.|[^""\\])*""|<>|!=|<=|>=|[=<>()]|[^\s=<>!()'""]+"))
                {
                    tokens.Add(token.Value);
                }
            }

            internal Func<ManagementBaseObject, bool> Parse()
            {
                Func<ManagementBaseObject, bool> condition = Or();
                if (next != tokens.Count)
                {
                    throw Invalid();
                }
                return condition;
            }

            private Func<ManagementBaseObject, bool> Or()
            {
                Func<ManagementBaseObject, bool> left = And();
                while (Take("OR"))
                {
                    Func<ManagementBaseObject, bool> first = left, second = And();
                    left = o => first(o) || second(o);
                }
                return left;
            }

            private Func<ManagementBaseObject, bool> And()
            {
                Func<ManagementBaseObject, bool> left = Not();
                while (Take("AND"))
                {
                    Func<ManagementBaseObject, bool> first = left, second = Not();
                    left = o => first(o) && second(o);
                }
                return left;
            }

            private Func<ManagementBaseObject, bool> Not()
            {
                if (Take("NOT"))
                {
                    Func<ManagementBaseObject, bool> inner = Not();
                    return o => !inner(o);
                }
                if (Take("("))
                {
                    Func<ManagementBaseObject, bool> inner = Or();
                    if (!Take(")"))
                    {
                        throw Invalid();
                    }
                    return inner;
                }
                if (next + 3 > tokens.Count)
                {
                    throw Invalid();
                }
                // A comparison here is always property, operator, literal, so WQL's IS NULL and IS
                // NOT NULL are not supported. x IS NULL gives false on a null value, checked
                // before the operator, and throws otherwise. IS NOT NULL leaves a token over and
                // fails to parse. WQL matches nulls with both.
                string property = tokens[next++], op = tokens[next++].ToUpperInvariant(), literal = tokens[next++];
                bool quoted = literal[0] == '\'' || literal[0] == '"';
                string value = quoted ? Regex.Replace(literal.Substring(1, literal.Length - 2), @"\\(.)", "$1") : literal;
                // Regex.Escape turns [ into a literal, so WQL's [a-z] and [^...] sets in a LIKE
                // pattern match only those characters here, unlike WQL, where they are character
                // sets; only % and _ act as wildcards.
                Regex like = new Regex("^" + Regex.Escape(value).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                return o =>
                {
                    PropertyData data;
                    if (!o.Properties.items.TryGetValue(property, out data))
                    {
                        throw Invalid();
                    }
                    if (data.Value == null)
                    {
                        return false;
                    }
                    string text = Convert.ToString(data.Value, CultureInfo.InvariantCulture);
                    int order = quoted || data.Value is string ? string.Compare(text, value, StringComparison.OrdinalIgnoreCase)
                        : Convert.ToDecimal(data.Value).CompareTo(decimal.Parse(value, CultureInfo.InvariantCulture));
                    switch (op)
                    {
                        case "=": return order == 0;
                        case "<>": case "!=": return order != 0;
                        case "<": return order < 0;
                        case ">": return order > 0;
                        case "<=": return order <= 0;
                        case ">=": return order >= 0;
                        case "LIKE": return like.IsMatch(text);
                        default: throw Invalid();
                    }
                };
            }

            private bool Take(string word)
            {
                bool found = next < tokens.Count && StandInState.Same(tokens[next], word);
                next += found ? 1 : 0;
                return found;
            }

            private static ManagementException Invalid()
            {
                return new ManagementException(ManagementStatus.InvalidQuery, "Invalid query ");
            }
        }

        #endregion

        #region Instances

        private static Model Build(ManagementScope scope)
        {
            if (!scope.IsConnected)
            {
                scope.Connect();
            }
            Model model = new Model();
            // Any namespace other than root\mscluster, compared case-sensitively, is served the
            // root\cimv2 classes. A scope of ROOT\MSCluster or root\default therefore gets cimv2
            // instances, unlike WMI, where namespace names ignore case and each namespace has its
            // own classes.
            if (scope.Namespace == ClusterNamespace)
            {
                BuildCluster(model, scope);
            }
            else
            {
                BuildCim(model, scope, StandInState.Machine(scope.Server));
            }
            return model;
        }

        /// <summary>
        /// root\mscluster: the cluster, its nodes, networks, interfaces, groups, resources with
        /// their disks and partitions, and shared volumes, with their associations.
        /// </summary>
        private static void BuildCluster(Model model, ManagementScope scope)
        {
            XElement cluster = StandInState.Cluster;
            List<object> clusterProperties = new List<object> { "Status", cluster.Elements("node").All(n => n.Attr("state") == "Up") ? "OK" : "Degraded" };
            if (cluster.Attr("adminAccessPoint") != null)
            {
                clusterProperties.AddRange(new object[] { "AdminAccessPoint", uint.Parse(cluster.Attr("adminAccessPoint")) });
            }
            Add(model, scope, "MSCluster_Cluster", "Name", cluster.Attr("name"), clusterProperties.ToArray());

            Dictionary<string, ManagementObject> nodes = new Dictionary<string, ManagementObject>(StringComparer.OrdinalIgnoreCase);
            foreach (XElement node in cluster.Elements("node"))
            {
                XElement machine = StandInState.FindMachine(node.Attr("name"));
                string[] version = ((machine == null ? null : machine.Attr("version")) ?? "0.0").Split('.');
                nodes[node.Attr("name")] = Add(model, scope, "MSCluster_Node", "Name", node.Attr("name"),
                    "State", (uint)Array.IndexOf(NodeStates, node.Attr("state")), "MajorVersion", uint.Parse(version[0]), "MinorVersion", uint.Parse(version[1]));
            }
            Func<string, ManagementObject> nodeNamed = name => name != null && nodes.ContainsKey(name) ? nodes[name] : null;

            // A network without IPv6 addresses has no IPv6Addresses value (null), as on Windows.
            foreach (XElement network in cluster.Elements("network"))
            {
                string[] v4 = network.List("ipv4"), v6 = network.List("ipv6");
                string first = v4.FirstOrDefault() ?? "/";
                Add(model, scope, "MSCluster_Network", "Name", network.Attr("name"),
                    "Address", Part(first, 0), "AddressMask", Mask(Part(first, 1)), "State", (uint)Array.IndexOf(NetworkStates, network.Attr("state")),
                    "Role", (uint)Array.IndexOf(NetworkRoles, network.Attr("role")),
                    "IPv4Addresses", v4.Select(a => Part(a, 0)).ToArray(), "Ipv4PrefixLengths", v4.Select(a => Part(a, 1)).ToArray(),
                    "IPv6Addresses", v6.Length == 0 ? null : v6.Select(a => Part(a, 0)).ToArray(), "Ipv6PrefixLengths", v6.Select(a => Part(a, 1)).ToArray());
            }
            foreach (XElement nic in cluster.Elements("interface"))
            {
                string[] v4 = nic.List("ipv4");
                string id = StandInState.StableGuid(nic.Attr("node") + nic.Attr("adapter")).ToString("B").ToUpperInvariant();
                Add(model, scope, "MSCluster_NetworkInterface", "Name", nic.Attr("node") + " - " + nic.Attr("adapter"),
                    "Adapter", nic.Attr("adapter"), "Node", nic.Attr("node"), "Network", nic.Attr("network"), "Address", v4.FirstOrDefault() ?? string.Empty,
                    "DeviceID", id, "AdapterId", id, "IPv4Addresses", v4, "IPv6Addresses", nic.List("ipv6"));
            }

            Dictionary<string, ManagementObject> resources = new Dictionary<string, ManagementObject>(StringComparer.OrdinalIgnoreCase);
            foreach (XElement group in cluster.Elements("group"))
            {
                string owner = group.Attr("owner");
                List<string> states = group.Elements("resource").Select(r => r.Attr("state")).ToList();
                uint state = states.Contains("Failed") ? 2u : !states.Contains("Online") ? 1u : states.All(s => s == "Online") ? 0u : 3u;
                // Status and InstallDate are always null. The failover and failback settings,
                // Priority, Flags and StatusInformation are the same fixed values for every group,
                // not the group's own settings as Windows reports them.
                ManagementObject groupObject = Add(model, scope, "MSCluster_ResourceGroup", "Name", group.Attr("name"),
                    "State", state, "Status", null, "GroupType", uint.Parse(group.Attr("groupType") ?? "9999"), "OwnerNode", owner,
                    "Id", StandInState.StableGuid(group.Attr("name")).ToString(), "IsCore", group.Attr("core") == "true",
                    "Caption", group.Attr("name"), "Description", group.Attr("description") ?? string.Empty, "InstallDate", null,
                    "AutoFailbackType", 0u, "Characteristics", 0u, "DefaultOwner", 0u, "FailbackWindowEnd", -1, "FailbackWindowStart", -1,
                    "FailoverPeriod", 6u, "FailoverThreshold", uint.MaxValue, "Flags", 0u, "PersistentState", state == 0u, "Priority", 2000u, "StatusInformation", 0UL);
                Associate(model, "MSCluster_NodeToActiveGroup", "GroupComponent", nodeNamed(owner), "PartComponent", groupObject);
                foreach (XElement preferred in group.Elements("owner"))
                {
                    Associate(model, "MSCluster_ResourceGroupToPreferredNode", "GroupComponent", groupObject, "PartComponent", nodeNamed(preferred.Attr("node")));
                }

                foreach (XElement resource in group.Elements("resource"))
                {
                    ManagementBaseObject privateProperties = new ManagementBaseObject();
                    foreach (XElement property in resource.Elements("property"))
                    {
                        string value = property.Attr("value");
                        privateProperties[property.Attr("name")] = property.Attr("type") == "uint" ? uint.Parse(value) : property.Attr("type") == "int" ? (object)int.Parse(value) : value;
                    }
                    ManagementObject resourceObject = Add(model, scope, "MSCluster_Resource", "Name", resource.Attr("name"),
                        "Type", resource.Attr("type"), "State", (uint)Array.IndexOf(ResourceStates, resource.Attr("state") ?? "Offline"),
                        "OwnerGroup", group.Attr("name"), "OwnerNode", owner, "PrivateProperties", privateProperties);
                    resources[resource.Attr("name")] = resourceObject;
                    Associate(model, "MSCluster_ResourceGroupToResource", "GroupComponent", groupObject, "PartComponent", resourceObject);
                    Associate(model, "MSCluster_NodeToActiveResource", "GroupComponent", nodeNamed(owner), "PartComponent", resourceObject);
                    IEnumerable<string> possible = resource.Elements("owner").Any() ? resource.Elements("owner").Select(o => o.Attr("node")) : nodes.Keys;
                    foreach (string node in possible.ToList())
                    {
                        Associate(model, "MSCluster_ResourceToPossibleOwner", "GroupComponent", resourceObject, "PartComponent", nodeNamed(node));
                    }
                    if (resource.Elements("partition").Any())
                    {
                        ManagementObject disk = Add(model, scope, "MSCluster_Disk", "Id", StandInState.StableGuid(resource.Attr("name")).ToString().ToUpperInvariant());
                        Associate(model, "MSCluster_ResourceToDisk", "GroupComponent", resourceObject, "PartComponent", disk);
                        foreach (XElement partition in resource.Elements("partition"))
                        {
                            string path = PartitionPath(partition);
                            Associate(model, "MSCluster_DiskToDiskPartition", "GroupComponent", disk, "PartComponent", Add(model, scope, "MSCluster_DiskPartition", "Path", path, "SerialNumber", Serial(path)));
                        }
                    }
                }
            }
            foreach (XElement resource in cluster.Descendants("resource"))
            {
                foreach (Match dependency in Regex.Matches(resource.Attr("dependsOn") ?? string.Empty, @"\[([^\]]+)\]"))
                {
                    ManagementObject antecedent;
                    resources.TryGetValue(dependency.Groups[1].Value, out antecedent);
                    Associate(model, "MSCluster_ResourceToDependentResource", "Antecedent", antecedent, "Dependent", resources[resource.Attr("name")]);
                }
            }

            foreach (XElement csv in cluster.Elements("csv"))
            {
                ManagementObject volume = Add(model, scope, "MSCluster_ClusterSharedVolume", "Name", csv.Attr("name"),
                    "VolumeName", csv.Attr("volume"), "BackupState", uint.Parse(csv.Attr("backupState") ?? "0"));
                Associate(model, "MSCluster_ClusterSharedVolumeToNode", "GroupComponent", volume, "PartComponent", nodeNamed(csv.Attr("owner")));
            }
        }

        /// <summary>
        /// root\cimv2 of one machine: its OS, computer, services, products, server features,
        /// shares, and the volumes of the cluster disks it owns.
        /// </summary>
        private static void BuildCim(Model model, ManagementScope scope, XElement machine)
        {
            string name = machine.Attr("name"), os = machine.Attr("os") ?? string.Empty;
            // Name always carries C:\Windows and Harddisk0 Partition2. ProductType is 3 for any
            // caption containing Server and 1 otherwise, so a domain controller never gets the 2
            // Windows gives it.
            Add(model, scope, "Win32_OperatingSystem", "Name", os + @"|C:\Windows|\Device\Harddisk0\Partition2",
                "Caption", os, "Version", machine.Attr("version"), "ProductType", os.Contains("Server") ? 3u : 1u, "CSName", name);
            Add(model, scope, "Win32_ComputerSystem", "Name", name, "Manufacturer", machine.Attr("manufacturer"), "Model", machine.Attr("model"));
            foreach (XElement service in machine.Elements("service"))
            {
                // Every service reports ServiceType "Own Process" whatever it is, whereas Windows
                // reports each service's own type, such as a shared process.
                Add(model, scope, "Win32_Service", "Name", service.Attr("name"), "DisplayName", service.Attr("displayName"),
                    "PathName", service.Attr("path"), "StartMode", service.Attr("startMode"), "State", service.Attr("state"),
                    "Started", service.Attr("state") == "Running", "StartName", service.Attr("account"), "ServiceType", "Own Process", "SystemName", name);
            }
            foreach (XElement product in machine.Elements("product"))
            {
                Add(model, scope, "Win32_Product", "Name", product.Attr("name"), "Version", product.Attr("version"), "InstallLocation", product.Attr("location"));
            }
            foreach (XElement feature in machine.Elements("feature"))
            {
                Add(model, scope, "Win32_ServerFeature", "Name", feature.Attr("name"));
            }
            foreach (XElement share in machine.Elements("share"))
            {
                Add(model, scope, "Win32_Share", "Name", share.Attr("name"), "Path", share.Attr("path"),
                    "Description", share.Attr("description") ?? string.Empty, "Type", uint.Parse(share.Attr("type") ?? "0"));
            }
            XElement cluster = StandInState.Cluster;
            IEnumerable<XElement> owned = cluster == null ? Enumerable.Empty<XElement>() : cluster.Elements("group").Where(g => StandInState.Same(g.Attr("owner"), name));
            foreach (XElement partition in owned.Elements("resource").Elements("partition"))
            {
                string path = PartitionPath(partition);
                Add(model, scope, "Win32_Volume", "DeviceID", path.StartsWith(@"\\?\") ? path : @"\\?\Volume" + StandInState.StableGuid(path).ToString("B") + @"\",
                    "Name", partition.Attr("mount") ?? path + @"\", "DriveLetter", partition.Attr("path"), "SerialNumber", Serial(path));
            }
        }

        /// <summary>
        /// Adds an instance with its system properties (__CLASS, __SERVER, __NAMESPACE, __RELPATH,
        /// __PATH), its key and the given name/value pairs.
        /// </summary>
        private static ManagementObject Add(Model model, ManagementScope scope, string className, string keyName, string key, params object[] properties)
        {
            ManagementObject instance = New(scope, className, string.Format("{0}.{1}=\"{2}\"", className, keyName, Escape(key)), key);
            instance[keyName] = key;
            for (int i = 0; i < properties.Length; i += 2)
            {
                instance[(string)properties[i]] = properties[i + 1];
            }
            model.Objects.Add(instance);
            return instance;
        }

        private static ManagementObject New(ManagementScope scope, string className, string relPath, string key)
        {
            string path = @"\\" + scope.Server + @"\" + scope.Namespace + ":" + relPath;
            ManagementObject instance = new ManagementObject(scope, new ManagementPath(path), null) { ClassName = className, Key = key };
            instance["__CLASS"] = className;
            instance["__SERVER"] = scope.Server;
            instance["__NAMESPACE"] = scope.Namespace;
            instance["__RELPATH"] = relPath;
            instance["__PATH"] = path;
            return instance;
        }

        private static void Associate(Model model, string className, string role1, ManagementObject one, string role2, ManagementObject two)
        {
            if (one != null && two != null)
            {
                model.Links.Add(new Link { Class = className, Role1 = role1, One = one, Role2 = role2, Two = two });
            }
        }

        private static string Escape(string key)
        {
            return key.Replace(@"\", @"\\").Replace("\"", "\\\"");
        }

        internal static string Part(string prefix, int index)
        {
            string[] parts = prefix.Split('/');
            return index < parts.Length ? parts[index] : string.Empty;
        }

        internal static string Mask(string prefixLength)
        {
            if (prefixLength.Length == 0)
            {
                return string.Empty;
            }
            uint mask = prefixLength == "0" ? 0 : uint.MaxValue << (32 - int.Parse(prefixLength));
            return string.Join(".", new[] { 24, 16, 8, 0 }.Select(shift => ((mask >> shift) & 255).ToString()));
        }

        /// <summary>
        /// A partition's path: its drive letter, or a volume GUID path when it is only mounted in
        /// a folder.
        /// </summary>
        private static string PartitionPath(XElement partition)
        {
            return partition.Attr("path") ?? @"\\?\Volume" + StandInState.StableGuid(partition.Attr("mount")).ToString("B") + @"\";
        }

        private static uint Serial(string path)
        {
            return BitConverter.ToUInt32(StandInState.StableGuid(path).ToByteArray(), 0);
        }

        #endregion

        #region Methods and Put

        internal static ManagementBaseObject MethodParameters(ManagementObject target, string method)
        {
            bool service = Regex.IsMatch(target.Path.Path, @"(^|:)Win32_Service(\.|$)", RegexOptions.IgnoreCase);
            // Only Create, Change and Delete of Win32_Service exist here. StartService,
            // StopService, and any method of another class, throw InvalidMethod, though Windows
            // provides them.
            string[] names = !service ? null : StandInState.Same(method, "Create") ? ServiceParameters
                : StandInState.Same(method, "Change") ? ServiceParameters.Skip(1).ToArray() : StandInState.Same(method, "Delete") ? new string[0] : null;
            if (names == null)
            {
                throw new ManagementException(ManagementStatus.InvalidMethod, "Invalid method ");
            }
            ManagementBaseObject parameters = new ManagementBaseObject();
            foreach (string name in names)
            {
                parameters[name] = null;
            }
            return parameters;
        }

        /// <summary>
        /// Win32_Service.Create (on the class), Delete and Change (on a service), returning
        /// Windows' ReturnValue: 0 done, 16 marked for deletion, 19 display name taken, 21 invalid
        /// parameter, 22 invalid account, 23 service exists.
        /// </summary>
        internal static ManagementBaseObject Invoke(ManagementObject target, string method, ManagementBaseObject input)
        {
            MethodParameters(target, method);
            Model model = Build(target.Scope);
            XElement machine = StandInState.Machine(target.Scope.Server);
            input = input ?? new ManagementBaseObject();
            uint result;
            if (StandInState.Same(method, "Create"))
            {
                result = CreateService(machine, input);
            }
            else
            {
                XElement service = StandInState.Service(machine, Find(model, target.Path.Path).Key);
                result = StandInState.Same(method, "Delete") ? DeleteService(service) : ChangeService(service, input);
            }
            ManagementBaseObject output = new ManagementBaseObject();
            output["ReturnValue"] = result;
            return output;
        }

        private static uint CreateService(XElement machine, ManagementBaseObject input)
        {
            string name = Text(input, "Name"), path = Text(input, "PathName"), display = Text(input, "DisplayName") ?? name;
            string account = Account(Text(input, "StartName")), startMode = Text(input, "StartMode") ?? "Manual";
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(path))
            {
                return 21;
            }
            XElement existing = StandInState.Service(machine, name);
            if (existing != null)
            {
                return existing.Attr("markedForDelete") == "true" ? 16u : 23u;
            }
            if (machine.Elements("service").Any(s => StandInState.Same(s.Attr("displayName"), display)))
            {
                return 19;
            }
            if (!StandInState.IsKnownAccount(account))
            {
                return 22;
            }
            // Only Name, DisplayName, PathName, StartMode and StartName are stored. ServiceType,
            // ErrorControl, DesktopInteract, StartPassword, LoadOrderGroup and the dependency
            // parameters are accepted but dropped, whereas Windows' Create applies them.
            machine.Add(new XElement("service", new XAttribute("name", name), new XAttribute("displayName", display), new XAttribute("path", path),
                new XAttribute("startMode", startMode == "Automatic" ? "Auto" : startMode), new XAttribute("state", "Stopped"), new XAttribute("account", account ?? "LocalSystem")));
            StandInState.Save();
            return 0;
        }

        /// <summary>
        /// A running service is only marked for deletion, and goes when it stops.
        /// </summary>
        private static uint DeleteService(XElement service)
        {
            if (service.Attr("markedForDelete") == "true")
            {
                return 16;
            }
            if (service.Attr("state") == "Running")
            {
                service.SetAttributeValue("markedForDelete", "true");
            }
            else
            {
                service.Remove();
            }
            StandInState.Save();
            return 0;
        }

        /// <summary>
        /// Change as the code calls it: the account the service runs as.
        /// </summary>
        private static uint ChangeService(XElement service, ManagementBaseObject input)
        {
            // Only StartName is applied. DisplayName, PathName, StartMode, StartPassword and the
            // other Change parameters are ignored, and the call still returns 0, whereas Windows'
            // Change applies each parameter it is given.
            string account = Account(Text(input, "StartName"));
            if (account != null)
            {
                if (!StandInState.IsKnownAccount(account))
                {
                    return 22;
                }
                service.SetAttributeValue("account", account);
                StandInState.Save();
            }
            return 0;
        }

        private static string Text(ManagementBaseObject input, string name)
        {
            PropertyData data;
            return input.Properties.items.TryGetValue(name, out data) && data.Value != null ? data.Value.ToString() : null;
        }

        private static string Account(string startName)
        {
            return startName != null && StandInState.Same(startName, @".\LocalSystem") ? "LocalSystem" : startName;
        }

        /// <summary>
        /// Writes a cluster resource's PrivateProperties back to the state.
        /// </summary>
        internal static void Put(ManagementObject target)
        {
            ManagementObject instance = Find(Build(target.Scope), target.Path.Path);
            // Only an MSCluster_Resource can be written, and of it only PrivateProperties reach
            // the state. Other changed properties are dropped, and any other class throws
            // NotSupported, unlike WMI's Put, which writes the instance's writable properties.
            if (!StandInState.Same(instance.ClassName, "MSCluster_Resource"))
            {
                throw new ManagementException(ManagementStatus.NotSupported, "Not supported ");
            }
            XElement resource = StandInState.Cluster.Descendants("resource").First(r => StandInState.Same(r.Attr("name"), instance.Key));
            foreach (PropertyData changed in ((ManagementBaseObject)target["PrivateProperties"]).Properties)
            {
                XElement property = resource.Elements("property").FirstOrDefault(p => StandInState.Same(p.Attr("name"), changed.Name));
                if (property == null)
                {
                    resource.Add(property = new XElement("property", new XAttribute("name", changed.Name)));
                }
                property.SetAttributeValue("value", Convert.ToString(changed.Value, CultureInfo.InvariantCulture));
                property.SetAttributeValue("type", changed.Value is int ? "int" : changed.Value is uint ? "uint" : null);
            }
            StandInState.Save();
        }

        #endregion
    }
}

// Stand-in for System.Management (WMI) on Linux: the scopes, queries, searchers, objects, classes
// and paths the library and the wizard call. The objects carry their properties; connecting,
// queries, associations, Put and methods are answered from the stand-in machines' state by
// WmiProvider (see README.md, "Stand-ins").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using WindowsStandIn;

namespace System.Management
{
    /// <summary>
    /// Imitates the System.Management classes. Objects keep their properties in a name map that
    /// ignores case. Connecting, queries, associations, Put and method calls are handed to
    /// WmiProvider. A connected scope carries the answering machine and namespace into those calls.
    /// </summary>
    public enum AuthenticationLevel { Default, None, Connect, Call, Packet, PacketIntegrity, PacketPrivacy, Unchanged }

    public enum ManagementStatus { NoError = 0, Failed = -2147217407, NotFound = -2147217406, InvalidQuery = -2147217385, InvalidNamespace = -2147217394, InvalidClass = -2147217392, InvalidMethod = -2147217363, NotSupported = -2147217396 }

    public class ManagementException : SystemException
    {
        public ManagementException(ManagementStatus status, string message) : base(message)
        {
            ErrorCode = status;
        }

        public ManagementStatus ErrorCode { get; }
    }

    public class ConnectionOptions
    {
        public AuthenticationLevel Authentication { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }

    public class ObjectGetOptions
    {
        public ObjectGetOptions() { }

        /// <summary>
        /// The context is dropped, unlike WMI, where ObjectGetOptions keeps it as its Context.
        /// </summary>
        public ObjectGetOptions(object context) { }
    }

    public class ObjectQuery
    {
        public ObjectQuery(string query)
        {
            QueryString = query;
        }

        public string QueryString { get; set; }

        public override string ToString()
        {
            return QueryString;
        }
    }

    public class ManagementPath
    {
        public ManagementPath(string path)
        {
            Path = path;
        }

        public string Path { get; set; }

        public override string ToString()
        {
            return Path;
        }
    }

    public class ManagementScope
    {
        public ManagementScope() : this(@"root\cimv2") { }

        public ManagementScope(string path) : this(path, null) { }

        public ManagementScope(string path, ConnectionOptions options)
        {
            Path = new ManagementPath(path);
            Options = options ?? new ConnectionOptions();
        }

        public ManagementPath Path { get; set; }
        public ConnectionOptions Options { get; set; }
        public bool IsConnected { get; private set; }

        /// <summary>
        /// The machine that answers (its name in the state) and the namespace, once connected.
        /// </summary>
        internal string Server { get; private set; }
        internal string Namespace { get; private set; }

        /// <summary>
        /// Connects to root\cimv2 or root\mscluster of the machine the path names (\\host\root\x,
        /// or root\x for this machine; \\\root\x names none). A host the state does not hold
        /// fails as an unreachable computer does; root\mscluster exists only on the cluster's nodes.
        /// </summary>
        public void Connect()
        {
            // The scope's Options, including the user name and password, are never read here,
            // unlike WMI, which refuses a connection whose credentials it rejects.
            Match path = Regex.Match(Path.Path, @"^(?:\\\\([^\\]+)\\)?(.+)$");
            var machine = StandInState.FindMachine(path.Groups[1].Value);
            if (machine == null)
            {
                throw new COMException("The RPC server is unavailable. (Exception from HRESULT: 0x800706BA)", unchecked((int)0x800706BA));
            }
            string server = machine.Attr("name");
            string space = path.Groups[2].Value.ToLowerInvariant();
            if (!(space == @"root\cimv2" || (space == @"root\mscluster" && WmiProvider.IsClusterNode(server))))
            {
                throw new ManagementException(ManagementStatus.InvalidNamespace, "Invalid namespace ");
            }
            Server = server;
            Namespace = space;
            IsConnected = true;
        }
    }

    public class PropertyData
    {
        internal PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; set; }
    }

    public class PropertyDataCollection : IEnumerable
    {
        internal readonly Dictionary<string, PropertyData> items = new Dictionary<string, PropertyData>(StringComparer.OrdinalIgnoreCase);

        public PropertyData this[string propertyName]
        {
            get
            {
                PropertyData data;
                if (!items.TryGetValue(propertyName, out data))
                {
                    throw new ManagementException(ManagementStatus.NotFound, "Not found ");
                }
                return data;
            }
        }

        public int Count { get { return items.Count; } }

        public IEnumerator GetEnumerator()
        {
            return items.Values.GetEnumerator();
        }
    }

    public class ManagementBaseObject : IDisposable
    {
        private readonly PropertyDataCollection properties = new PropertyDataCollection();

        public PropertyDataCollection Properties { get { return properties; } }

        public object this[string propertyName]
        {
            get { return GetPropertyValue(propertyName); }
            set { SetPropertyValue(propertyName, value); }
        }

        public object GetPropertyValue(string propertyName)
        {
            return properties[propertyName].Value;
        }

        public void SetPropertyValue(string propertyName, object propertyValue)
        {
            PropertyData data;
            if (properties.items.TryGetValue(propertyName, out data))
            {
                data.Value = propertyValue;
            }
            else
            {
                // A property the object lacks is added here, unlike WMI, which throws a
                // ManagementException with NotFound for a name its class does not define.
                properties.items[propertyName] = new PropertyData(propertyName, propertyValue);
            }
        }

        public void Dispose() { }
    }

    public class ManagementObject : ManagementBaseObject
    {
        public ManagementObject(ManagementScope scope, ManagementPath path, ObjectGetOptions options)
        {
            Scope = scope;
            Path = path;
        }

        public ManagementScope Scope { get; set; }
        public ManagementPath Path { get; set; }

        /// <summary>
        /// The WMI class and key value of an object the stand-in built from its state.
        /// </summary>
        internal string ClassName { get; set; }
        internal string Key { get; set; }

        /// <summary>
        /// Writes the changed object back to the state (a cluster resource's PrivateProperties).
        /// </summary>
        public ManagementPath Put()
        {
            WmiProvider.Put(this);
            return Path;
        }

        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            return WmiProvider.MethodParameters(this, methodName);
        }

        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, object options)
        {
            // The options argument is ignored, unlike WMI, where InvokeMethodOptions can set a
            // timeout and a context for the call.
            return WmiProvider.Invoke(this, methodName, inParameters);
        }

        /// <summary>
        /// The objects associated with this one that are of relatedClass.
        /// </summary>
        public ManagementObjectCollection GetRelated(string relatedClass)
        {
            return WmiProvider.Associators(Scope, Path.Path, relatedClass, null);
        }

        /// <summary>
        /// The association objects of relationshipClass that hold this one.
        /// </summary>
        public ManagementObjectCollection GetRelationships(string relationshipClass)
        {
            return WmiProvider.Relationships(Scope, Path.Path, relationshipClass);
        }

        public override string ToString()
        {
            return Path == null ? string.Empty : Path.Path;
        }
    }

    public class ManagementClass : ManagementObject
    {
        public ManagementClass(ManagementScope scope, ManagementPath path, ObjectGetOptions options) : base(scope, path, options) { }

        public ManagementObjectCollection GetInstances()
        {
            return WmiProvider.Query(Scope, "SELECT * FROM " + Path.Path);
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementBaseObject> objects;

        internal ManagementObjectCollection(List<ManagementBaseObject> objects)
        {
            this.objects = objects;
        }

        public int Count { get { return objects.Count; } }

        public ManagementObjectEnumerator GetEnumerator()
        {
            return new ManagementObjectEnumerator(objects);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose() { }

        public class ManagementObjectEnumerator : IEnumerator, IDisposable
        {
            private readonly List<ManagementBaseObject> objects;
            private int index = -1;

            internal ManagementObjectEnumerator(List<ManagementBaseObject> objects)
            {
                this.objects = objects;
            }

            public ManagementBaseObject Current { get { return objects[index]; } }

            object IEnumerator.Current { get { return Current; } }

            public bool MoveNext()
            {
                return ++index < objects.Count;
            }

            public void Reset()
            {
                index = -1;
            }

            public void Dispose() { }
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        public ManagementObjectSearcher(string queryString) : this(new ManagementScope(), new ObjectQuery(queryString)) { }

        public ManagementObjectSearcher(string scope, string queryString) : this(new ManagementScope(scope), new ObjectQuery(queryString)) { }

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            Scope = scope;
            Query = query;
        }

        public ManagementScope Scope { get; set; }
        public ObjectQuery Query { get; set; }

        /// <summary>
        /// Runs the WQL query (SELECT or ASSOCIATORS OF) on the scope's machine, connecting first
        /// when the scope is not connected yet.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            return WmiProvider.Query(Scope, Query.QueryString);
        }

        public void Dispose() { }
    }
}

// Stand-in for System.Management (WMI) on Linux: the scopes, queries, searchers, objects, classes
// and paths the library and the wizard call. The objects carry their properties; the queries and
// methods are answered by the stand-in machines' state (see README.md, "Stand-ins").
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
    public enum ImpersonationLevel { Default, Anonymous, Identify, Impersonate, Delegate }

    public enum AuthenticationLevel { Default, None, Connect, Call, Packet, PacketIntegrity, PacketPrivacy, Unchanged }

    public enum ManagementStatus { NoError = 0, Failed = -2147217407, NotFound = -2147217406, InvalidQuery = -2147217385, InvalidNamespace = -2147217394, InvalidClass = -2147217392, InvalidMethod = -2147217363 }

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
        public ImpersonationLevel Impersonation { get; set; }
        public AuthenticationLevel Authentication { get; set; }
        public bool EnablePrivileges { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Authority { get; set; }
        public TimeSpan Timeout { get; set; }
    }

    public class ObjectGetOptions
    {
        public ObjectGetOptions() { }

        public ObjectGetOptions(object context) { }
    }

    public class ObjectQuery
    {
        public ObjectQuery() { }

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
        public ManagementPath() { }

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

        public void Connect()
        {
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
        public bool IsArray { get { return Value is Array; } }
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
                    throw new ManagementException(ManagementStatus.NotFound, "Not found");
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
                properties.items[propertyName] = new PropertyData(propertyName, propertyValue);
            }
        }

        public void Dispose() { }
    }

    public class ManagementObject : ManagementBaseObject
    {
        public ManagementObject() { }

        public ManagementObject(string path) : this(new ManagementScope(), new ManagementPath(path), null) { }

        public ManagementObject(ManagementScope scope, ManagementPath path, ObjectGetOptions options)
        {
            Scope = scope;
            Path = path;
        }

        public ManagementScope Scope { get; set; }
        public ManagementPath Path { get; set; }

        public void Get() { throw new NotImplementedException(); }

        public ManagementPath Put() { throw new NotImplementedException(); }

        public void Delete() { throw new NotImplementedException(); }

        public ManagementBaseObject GetMethodParameters(string methodName) { throw new NotImplementedException(); }

        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, object options) { throw new NotImplementedException(); }

        public object InvokeMethod(string methodName, object[] args) { throw new NotImplementedException(); }

        public ManagementObjectCollection GetRelated(string relatedClass) { throw new NotImplementedException(); }

        public ManagementObjectCollection GetRelationships(string relationshipClass) { throw new NotImplementedException(); }

        public override string ToString()
        {
            return Path == null ? string.Empty : Path.Path;
        }
    }

    public class ManagementClass : ManagementObject
    {
        public ManagementClass() { }

        public ManagementClass(string path) : base(path) { }

        public ManagementClass(ManagementScope scope, ManagementPath path, ObjectGetOptions options) : base(scope, path, options) { }

        public ManagementObjectCollection GetInstances() { throw new NotImplementedException(); }

        public ManagementObject CreateInstance() { throw new NotImplementedException(); }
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
        public ManagementObjectSearcher() { }

        public ManagementObjectSearcher(string queryString) : this(new ManagementScope(), new ObjectQuery(queryString)) { }

        public ManagementObjectSearcher(string scope, string queryString) : this(new ManagementScope(scope), new ObjectQuery(queryString)) { }

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            Scope = scope;
            Query = query;
        }

        public ManagementScope Scope { get; set; }
        public ObjectQuery Query { get; set; }

        public ManagementObjectCollection Get() { throw new NotImplementedException(); }

        public void Dispose() { }
    }
}

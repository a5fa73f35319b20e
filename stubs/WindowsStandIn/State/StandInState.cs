// Stand-in for the Windows hosts themselves: the state of the stand-in machines (their OS,
// services, installed products, server features, shares and volumes), the accounts, the backup
// server and the failover cluster. WMI, service control and the other stand-ins of this assembly
// read and change it. It is one XML file, named by the environment variable
// WINDOWS_STANDIN_STATE and shared by every process of a run (the wizard, pwsh, the tests): it is
// re-read when it changed on disk and written back on every change. The first <machine> takes
// this machine's name (Environment.MachineName) when the file is read, and every attribute that
// named it follows. stubs/state/cluster.xml is the sample; README.md ("Stand-ins") lists the
// elements.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace WindowsStandIn
{
    /// <summary>
    /// The stand-in state file and the lookups every stand-in shares.
    /// </summary>
    internal static class StandInState
    {
        internal const string Variable = "WINDOWS_STANDIN_STATE";

        private static readonly object sync = new object();
        private static XDocument document;
        private static string loadedPath;
        private static DateTime loadedTime;
        private static long loadedLength;

        #region Load and save

        /// <summary>
        /// The state as the file holds it now: read again when the file changed since it was read
        /// or written here, or when the variable names another file.
        /// </summary>
        internal static XElement Root
        {
            get
            {
                lock (sync)
                {
                    string path = Environment.GetEnvironmentVariable(Variable);
                    if (string.IsNullOrEmpty(path))
                    {
                        throw new InvalidOperationException(Variable + " is not set: it must name the stand-in state file (see README.md)");
                    }
                    FileInfo file = new FileInfo(path);
                    if (document == null || path != loadedPath || file.LastWriteTimeUtc != loadedTime || file.Length != loadedLength)
                    {
                        document = XDocument.Load(path);
                        loadedPath = path;
                        loadedTime = file.LastWriteTimeUtc;
                        loadedLength = file.Length;
                        NameFirstMachine(document.Root);
                    }
                    return document.Root;
                }
            }
        }

        /// <summary>
        /// Writes the state back after a change, through a file beside it that then replaces it,
        /// so that another process never reads half a file.
        /// </summary>
        internal static void Save()
        {
            lock (sync)
            {
                string temporary = loadedPath + ".new";
                using (XmlWriter writer = XmlWriter.Create(temporary, new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) }))
                {
                    document.Save(writer);
                }
                File.Replace(temporary, loadedPath, null);
                FileInfo file = new FileInfo(loadedPath);
                loadedTime = file.LastWriteTimeUtc;
                loadedLength = file.Length;
            }
        }

        /// <summary>
        /// The first machine is the one this code runs on: it and every attribute that names it
        /// take this machine's name.
        /// </summary>
        private static void NameFirstMachine(XElement root)
        {
            XElement first = root.Element("machine");
            string name = first == null ? null : first.Attr("name");
            if (name == null || Same(name, Environment.MachineName))
            {
                return;
            }
            foreach (XAttribute attribute in root.DescendantsAndSelf().Attributes().Where(a => Same(a.Value, name)))
            {
                attribute.Value = Environment.MachineName;
            }
        }

        #endregion

        #region Lookups

        internal static XElement Cluster { get { return Root.Element("cluster"); } }

        internal static XElement BackupServer { get { return Root.Element("backupServer"); } }

        /// <summary>
        /// The machine a host name means: this machine for an empty name, "." or "localhost",
        /// else the machine of that name or address; null when there is none.
        /// </summary>
        internal static XElement FindMachine(string host)
        {
            List<XElement> machines = Root.Elements("machine").ToList();
            if (string.IsNullOrEmpty(host) || host == "." || Same(host, "localhost"))
            {
                return machines.FirstOrDefault();
            }
            return machines.FirstOrDefault(m => Same(m.Attr("name"), host) || Same(m.Attr("address"), host));
        }

        /// <summary>
        /// The machine of that host name, or the error a caller gets when a computer cannot be
        /// reached.
        /// </summary>
        internal static XElement Machine(string host)
        {
            XElement machine = FindMachine(host);
            if (machine == null)
            {
                throw new InvalidOperationException(string.Format("The computer '{0}' cannot be reached: the stand-in state has no such machine.", host));
            }
            return machine;
        }

        internal static XElement Service(XElement machine, string name)
        {
            return machine.Elements("service").FirstOrDefault(s => Same(s.Attr("name"), name));
        }

        /// <summary>
        /// Whether a service may run as this account: a built-in account, or "domain\name" or
        /// ".\name" of an account in the state.
        /// </summary>
        internal static bool IsKnownAccount(string startName)
        {
            if (string.IsNullOrEmpty(startName))
            {
                return true;
            }
            string[] parts = startName.Split('\\');
            string domain = parts.Length == 2 ? parts[0] : ".";
            string name = parts[parts.Length - 1];
            if (Same(name, "LocalSystem") || Same(startName, @"NT AUTHORITY\SYSTEM") || Same(startName, @"NT AUTHORITY\LocalService") || Same(startName, @"NT AUTHORITY\NetworkService"))
            {
                return true;
            }
            return Root.Elements("account").Any(a => Same(a.Attr("domain"), domain) && Same(a.Attr("name"), name));
        }

        #endregion

        #region Services

        /// <summary>
        /// Starts a service of a machine with these start-up parameters. The agent's service also
        /// does what the agent does when it starts (see Agent.Start).
        /// </summary>
        internal static void StartService(XElement machine, XElement service, string parameters)
        {
            if (Same(service.Attr("state"), "Running"))
            {
                throw new InvalidOperationException(string.Format("Cannot start service {0} on computer '{1}': an instance of the service is already running.", service.Attr("name"), machine.Attr("name")));
            }
            if (Same(service.Attr("startMode"), "Disabled"))
            {
                throw new InvalidOperationException(string.Format("Cannot start service {0} on computer '{1}': the service is disabled.", service.Attr("name"), machine.Attr("name")));
            }
            service.SetAttributeValue("state", "Running");
            Save();
            string path = service.Attr("path") ?? string.Empty;
            if (path.IndexOf(Agent.ExeName, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                string pathParameters = path.Substring(path.IndexOf(Agent.ExeName, StringComparison.OrdinalIgnoreCase) + Agent.ExeName.Length).TrimStart('"');
                Agent.Start(machine.Attr("name"), service.Attr("name"), (pathParameters + " " + parameters).Trim());
            }
        }

        /// <summary>
        /// Stops a service; one that was deleted while it ran goes away now.
        /// </summary>
        internal static void StopService(XElement machine, XElement service)
        {
            if (!Same(service.Attr("state"), "Running"))
            {
                throw new InvalidOperationException(string.Format("Cannot stop service {0} on computer '{1}': the service has not been started.", service.Attr("name"), machine.Attr("name")));
            }
            service.SetAttributeValue("state", "Stopped");
            if (service.Attr("markedForDelete") == "true")
            {
                service.Remove();
            }
            Save();
        }

        #endregion

        #region Helpers

        internal static string Attr(this XElement element, string name)
        {
            XAttribute attribute = element.Attribute(name);
            return attribute == null ? null : attribute.Value;
        }

        internal static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A GUID that always follows from the text, for ids the state does not spell out.
        /// </summary>
        internal static Guid StableGuid(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(text.ToUpperInvariant())));
            }
        }

        /// <summary>
        /// A private property of a cluster resource (its &lt;property name= value= /&gt;), or null.
        /// </summary>
        internal static string Property(this XElement resource, string name)
        {
            XElement property = resource.Elements("property").FirstOrDefault(p => Same(p.Attr("name"), name));
            return property == null ? null : property.Attr("value");
        }

        /// <summary>
        /// A space-separated list attribute; an absent one is empty.
        /// </summary>
        internal static string[] List(this XElement element, string name)
        {
            return (element.Attr(name) ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        #endregion
    }
}

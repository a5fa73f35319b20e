// Stand-in for the backup agent (avagent.exe) and the backup server it registers with. When the
// stand-in starts the agent's service (or its Generic Service cluster resource), the agent does
// what the code checks of it: it registers with the state's backup server named by --mcsaddr (name
// or address) and --mcsport, in the domain --dpndomain, writes the outcome as timestamped lines to
// its log (--logfile, else <--vardir>\avagent.log; read by ClusterConfigWizard.ParseLogfileForText),
// failures with the MCS# codes of ClusterConstants, and <vardir>\cid.bin on success. The
// registration is a <client> of the state's <backupServer>; removing it deregisters the client,
// which the agent does when started with --backup-cancel=all (it sends 'backup-cancel all').
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace WindowsStandIn
{
    /// <summary>
    /// The agent's start, as the service control and cluster stand-ins run it.
    /// </summary>
    internal static class Agent
    {
        internal const string ExeName = "avagent.exe";

        /// <summary>
        /// The agent starting as the service serviceName of machine, with these start-up
        /// parameters. Returns true when the agent is registered with its backup server.
        /// </summary>
        internal static bool Start(string machine, string serviceName, string parameters)
        {
            Dictionary<string, string> flags = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (Match flag in Regex.Matches(parameters ?? string.Empty, "--([\\w-]+)(?:=(\"[^\"]*\"|\\S*))?"))
            {
                flags[flag.Groups[1].Value] = flag.Groups[2].Value.Trim('"');
            }
            string varDir = Flag(flags, "vardir") ?? InstallVarDir(machine, serviceName);
            if (varDir == null)
            {
                return false;
            }
            varDir = varDir.TrimEnd('\\', '/');
            Directory.CreateDirectory(varDir);
            string logFile = Flag(flags, "logfile") ?? varDir + @"\avagent.log";
            string client = Flag(flags, "hostname") ?? NetworkNameOf(serviceName) ?? machine;
            Log(logFile, "Info", string.Format("Starting service '{0}' on {1} as client '{2}'", serviceName, machine, client));

            string address = Flag(flags, "mcsaddr");
            string port = Flag(flags, "mcsport");
            XElement server = StandInState.BackupServer;
            if (address == null || server == null
                || !(StandInState.Same(server.Attr("name"), address) || StandInState.Same(server.Attr("address"), address))
                || (port != null && port != server.Attr("port")))
            {
                return Fail(logFile, "MCS#114", string.Format("Cannot connect to the backup server '{0}' on port {1}", address, port));
            }
            string serverName = server.Attr("name");
            if (Flag(flags, "backup-cancel") == "all")
            {
                return Cancel(logFile, server, client);
            }
            string domain = "/" + (Flag(flags, "dpndomain") ?? string.Empty).Trim('/');
            if (!server.Elements("domain").Any(d => StandInState.Same(d.Attr("name"), domain)))
            {
                return Fail(logFile, "MCS#112", string.Format("The domain '{0}' does not exist on the backup server '{1}'", domain, serverName));
            }

            XElement registered = server.Elements("client").FirstOrDefault(c => StandInState.Same(c.Attr("name"), client));
            string cidFile = varDir + @"\cid.bin";
            string[] cidLines = File.Exists(cidFile) ? File.ReadAllLines(cidFile) : new string[0];
            if (registered != null && !StandInState.Same(registered.Attr("domain"), domain))
            {
                return Fail(logFile, "MCS#115", string.Format("The client '{0}' already exists in the domain '{1}' on the backup server '{2}'", client, registered.Attr("domain"), serverName));
            }
            if (cidLines.Length > 1 && (registered == null || registered.Attr("cid") != cidLines[1]))
            {
                return Fail(logFile, "MCS#103", string.Format("The client ID {0} in {1} is not registered with the backup server '{2}'", cidLines[1], cidFile, serverName));
            }
            if (cidLines.Length < 2 && registered != null)
            {
                return Fail(logFile, "MCS#110", string.Format("The client '{0}' is already registered in the domain '{1}' on the backup server '{2}' and cannot register again", client, domain, serverName));
            }

            if (registered == null)
            {
                registered = new XElement("client", new XAttribute("name", client), new XAttribute("domain", domain), new XAttribute("cid", Guid.NewGuid().ToString("N")));
                server.Add(registered);
                StandInState.Save();
                File.WriteAllText(cidFile, serverName + "\n" + registered.Attr("cid") + "\n", new UTF8Encoding(false));
            }
            Log(logFile, "Info", string.Format("Registration succeeded: client '{0}' is registered with the backup server '{1}' in the domain '{2}'", client, serverName, domain));
            return true;
        }

        /// <summary>
        /// --backup-cancel=all: the agent sends 'backup-cancel all' to its server, which drops the
        /// client (cid.bin stays for the uninstall to delete).
        /// </summary>
        private static bool Cancel(string logFile, XElement server, string client)
        {
            XElement registered = server.Elements("client").FirstOrDefault(c => StandInState.Same(c.Attr("name"), client));
            if (registered == null)
            {
                Log(logFile, "Error", string.Format("MCS#103 Deregistration failed: the client '{0}' is not registered with the backup server '{1}'", client, server.Attr("name")));
                return false;
            }
            registered.Remove();
            StandInState.Save();
            Log(logFile, "Info", string.Format("Deregistration succeeded: the backup server '{0}' dropped the client '{1}' after 'backup-cancel all'", server.Attr("name"), client));
            return false;
        }

        private static string Flag(Dictionary<string, string> flags, string name)
        {
            string value;
            return flags.TryGetValue(name, out value) && value.Length > 0 ? value : null;
        }

        /// <summary>
        /// The var folder of the agent's installation: bin\avagent.exe's folder with \bin\ made
        /// \var\.
        /// </summary>
        private static string InstallVarDir(string machine, string serviceName)
        {
            XElement service = StandInState.Service(StandInState.Machine(machine), serviceName);
            string path = service == null ? null : service.Attr("path");
            int exe = path == null ? -1 : path.IndexOf(@"\bin\" + ExeName, StringComparison.OrdinalIgnoreCase);
            return exe < 0 ? null : path.Substring(0, exe).TrimStart('"') + @"\var";
        }

        /// <summary>
        /// The DNS name of the network name in the cluster group whose Generic Service resource
        /// runs this service: the agent's client name when it runs as a cluster resource.
        /// </summary>
        private static string NetworkNameOf(string serviceName)
        {
            XElement cluster = StandInState.Cluster;
            XElement resource = cluster == null ? null : cluster.Descendants("resource").FirstOrDefault(
                r => r.Attr("type") == "Generic Service" && StandInState.Same(r.Property("ServiceName"), serviceName));
            XElement networkName = resource == null ? null : resource.Parent.Elements("resource").FirstOrDefault(r => r.Attr("type") == "Network Name");
            return networkName == null ? null : networkName.Property("DnsName");
        }

        private static bool Fail(string logFile, string code, string text)
        {
            Log(logFile, "Error", code + " Registration failed: " + text);
            return false;
        }

        private static void Log(string logFile, string level, string text)
        {
            File.AppendAllText(logFile, string.Format("{0} avagent {1}: {2}{3}", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture), level, text, Environment.NewLine));
        }
    }
}

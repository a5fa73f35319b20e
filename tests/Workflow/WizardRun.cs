using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;
using RENRILIO.FENDABEX.ClusterConfig.GUI;
using RENRILIO.FENDABEX.Common;
using Xunit;

namespace RENRILIO.Tests.Workflow
{
    /// <summary>
    /// One wizard session in real mode on a copy of the sample state, in its own folder (which
    /// holds the agent's installation and the folders the tests choose). It reads the cluster as the wizard's
    /// start does, takes the plug-in and option as the PlugIns and ConfigOptions pages do, the
    /// backup server as the ServerSettings page does, and commits as the wizard's StartWorkflow.
    /// A later session on the same run sees what the earlier one left.
    /// </summary>
    internal sealed class WizardRun : IDisposable
    {
        internal const string Server = "STANDIN-AVS";

        /// <summary>
        /// The credential prompt's answer (stubs/native), an account of the sample.
        /// </summary>
        internal const string Credentials = "WINDOWS_STANDIN_CREDENTIALS";
        internal const string Account = @"STANDIN\backupuser";
        /// <param name="os">The OS of the node the wizard runs on: Windows Server 2016 (10.0) or
        /// 2008 R2 (6.1).</param>
        internal WizardRun(string os = "10.0")
        {
            Run = new StandInRun();
            Environment.SetEnvironmentVariable(Credentials, Account + ":Stand-in-Backup1");
            Directory.CreateDirectory(Path.Combine(Run.Folder, "avs", "var"));
            Program.Logger = Program.Logger ?? Logging.LogCreate();
            ClusterConfigWizard.USE_TEST_DATA = false;
            // Mono reports Unix: the OS the wizard's start would read on the stand-in's nodes.
            ClusterConfigWizard.OS = new OperatingSystem(PlatformID.Win32NT, new Version(os + ".7601"));
            typeof(ClusterConfigWizard).GetField("osVersion", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, os == "6.1" ? ClusterConfigWizard.OSVersionType.Win2008R2 : ClusterConfigWizard.OSVersionType.Win2016);
        }

        internal StandInRun Run { get; }

        internal ClusterConfigWizardData Data { get; private set; }

        internal XElement State { get { return Run.State; } }

        /// <summary>
        /// A folder of the run, as the wizard writes it (Windows separators).
        /// </summary>
        internal string Folder(string name)
        {
            Directory.CreateDirectory(Path.Combine(Run.Folder, name));
            return Run.Folder + @"\" + name;
        }

        internal string Local { get { return Environment.MachineName; } }

        /// <summary>
        /// A new wizard session: the cluster read, the plug-in and option chosen, the server set.
        /// </summary>
        internal ClusterConfigWizardData Start(PlugIn.PlugInTypes plugIn, ClusterConfigWizard.ClusterConfigOptions option, string domain = "/clusters")
        {
            Data = new ClusterConfigWizardData();
            Data.GarladexInstSysDir = Run.Folder + @"\avs\bin\";
            Data.GarladexInstVarDir = Run.Folder + @"\avs\var\";
            Assert.True(Data.RetrieveGarladexServerInformation());
            Assert.True(Data.RetrieveInitialClusterInformation());
            Data.InitPlugInList();
            Assert.True(Data.SetPlugInType(plugIn));
            Data.ClusterConfigOption = option;
            Data.GarladexServerSettings.UseServerNameNotIP = true;
            Data.GarladexServerSettings.GarladexServerName = Server;
            Data.GarladexServerSettings.GarladexBackupDomain = domain;
            Data.GarladexServerSettings.GarladexServerPortNumber = "28001";
            return Data;
        }

        /// <summary>
        /// The VirtualClientSettings, UserSettings and ClientSettings pages of a virtual client:
        /// its group and name, a free address on the client network, the folders.
        /// </summary>
        internal FederatedClientSettings VirtualClient(string group, string name, string ip = "127.0.0.30")
        {
            FederatedClientSettings client = Data.CurrentPlugIn.VirtualClientSettings;
            client.ClusterGroup = group;
            client.BackupAgentName = name;
            client.BackupAgentIP = ip;
            client.BackupAgentMask = "255.0.0.0";
            client.SelectedClusterNetwork = "Cluster Network 1";
            client.ServiceStartName = ClusterConstants.SystemAccountName;
            client.ServicePassword = string.Empty;
            client.GarladexClusterVarDir = Folder("var");
            client.GarladexClusterSysDir = Folder("etc");
            Data.GarladexServerSettings.GarladexSysDir = client.GarladexClusterSysDir;
            return client;
        }

        /// <summary>
        /// Commit: the wizard's own StartWorkflow, as its background worker runs it.
        /// </summary>
        internal bool Commit()
        {
            ClusterConfigWizard.StatusData.ClearStatus();
            object wizard = FormatterServices.GetUninitializedObject(typeof(ClusterConfigWizard));
            GC.SuppressFinalize(wizard);
            return (bool)typeof(ClusterConfigWizard).GetMethod("StartWorkflow", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(wizard, new object[] { new BackgroundWorker(), Data });
        }

        internal XElement Machine(string name)
        {
            return State.Elements("machine").Single(m => (string)m.Attribute("name") == name);
        }

        internal XElement Service(string machine, string name)
        {
            return Machine(machine).Elements("service").SingleOrDefault(s => (string)s.Attribute("name") == name);
        }

        /// <summary>
        /// The rights the sample's account holds on a machine.
        /// </summary>
        internal string[] Rights(string machine)
        {
            return Machine(machine).Elements("right").Where(r => (string)r.Attribute("account") == Account).Select(r => (string)r.Attribute("name")).ToArray();
        }

        internal XElement Group(string name)
        {
            return State.Element("cluster").Elements("group").SingleOrDefault(g => (string)g.Attribute("name") == name);
        }

        internal XElement Resource(string name)
        {
            return State.Element("cluster").Descendants("resource").SingleOrDefault(r => (string)r.Attribute("name") == name);
        }

        internal static string Property(XElement resource, string name)
        {
            return (string)resource.Elements("property").Single(p => (string)p.Attribute("name") == name).Attribute("value");
        }

        /// <summary>
        /// The ProxyNodes page: each node's rank as a proxy (0 the preferred one, -1 none).
        /// </summary>
        internal void Proxies(int local, int node2)
        {
            Data.ClusterNodes.Single(n => n.Name == Local).PreferredProxyIndex = local;
            Data.ClusterNodes.Single(n => n.Name == "STANDIN-NODE2").PreferredProxyIndex = node2;
        }

        internal XElement Client(string name)
        {
            return State.Element("backupServer").Elements("client").SingleOrDefault(c => (string)c.Attribute("name") == name);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(Credentials, null);
            ClusterConfigWizard.StatusData.ClearStatus();
        }
    }
}

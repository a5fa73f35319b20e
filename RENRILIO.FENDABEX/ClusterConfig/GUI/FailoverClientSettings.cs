//  FailoverClientSettings.cs
//  Settings required for the the MSCS Configuration Workflow

using System.Collections.Generic;
using RENRILIO.FENDABEX.Common;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Holds the settings for the failover cluster workflow: service names and description, the
    /// cluster group and its resources, the server port, the node list and a list of CID bin files.
    /// Assigning ClusterGroupName derives the service and resource names from it and may look up
    /// the group's network name.
    /// </summary>
    class FailoverClientSettings : ClientSettingsBase
    {
        internal FailoverClientSettings()
            : base()
        {
            ServiceName = ClusterConstants.NotAvailableStringConst;
            ServiceDisplayName = ClusterConstants.NotAvailableStringConst;
            ServiceDescription = ClusterConstants.NotAvailableStringConst;
            ClusterGroupAgentResourceName = ClusterConstants.NotAvailableStringConst;
            ClusterGroupNetworkName = ClusterConstants.NotAvailableStringConst;
            ClusterGroupNetworkAddressableResourceName= ClusterConstants.NotAvailableStringConst;
            // ClusterGroupName is assigned after the names it derives, so its setter overwrites
            // the service name, display name and both resource names just set. They end up as
            // their resource prefixes followed by NotAvailableStringConst instead of the plain
            // constant.
            ClusterGroupName = ClusterConstants.NotAvailableStringConst;
            ServerPort = ClusterConstants.DefaultGarladexServerPort;
        }

        internal string ServiceName
        {
            get { return serviceName; }
            set { 
                Program.Logger.Debug("Changing FailoverClientSettings.ServiceName from '" + serviceName.ToString() + "' to '" + value.ToString() + "'.");
                serviceName = value;
            }
        }

        internal string ServiceDisplayName
        {
            get { return serviceDisplayName; }
            set { 
                Program.Logger.Debug("Changing FailoverClientSettings.ServiceDisplayName from '" + serviceDisplayName.ToString() + "' to '" + value.ToString() + "'.");
                serviceDisplayName = value;
            }
        }

        internal string ServiceDescription
        {
            get { return serviceDescription; }
            set { 
                Program.Logger.Debug("Changing FailoverClientSettings.ServiceDescription from '" + serviceDescription.ToString() + "' to '" + value.ToString() + "'.");
                serviceDescription = value;
            }
        }

        internal string ClusterGroupAgentResourceName
        {
            get { return clusterGroupAgentResourceName; }
            set
            {
                Program.Logger.Debug("Changing FailoverClientSettings.ClusterGroupAgentResourceName from '" + clusterGroupAgentResourceName.ToString() + "' to '" + value.ToString() + "'.");
                clusterGroupAgentResourceName = value;
            }
        }

        internal string ClusterGroupNetworkAddressableResourceName
        {
            get { return clusterGroupNetworkAddressableResourceName; }
            set
            {
                Program.Logger.Debug("Changing FailoverClientSettings.ClusterGroupNetworkAddressableResourceName from '" + clusterGroupNetworkAddressableResourceName.ToString() + "' to '" + value.ToString() + "'.");
                clusterGroupNetworkAddressableResourceName = value;
            }
        }

        /// <summary>
        /// The port is kept as a string and stored with no range or format check.
        /// </summary>
        internal string ServerPort
        {
            get { return serverPort; }
            set
            {
                Program.Logger.Debug("Changing FailoverClientSettings.ServerPort from '" + serverPort.ToString() + "' to '" + value.ToString() + "'.");
                serverPort = value;
            }
        }

        /// <summary>
        /// The array reference is stored as given, so later changes to the caller's array show up
        /// here.
        /// </summary>
        internal string[] Nodes
        {
            get { return nodes; }
            set
            {
                Program.Logger.Debug("Changing FailoverClientSettings.Nodes from '" + (nodes != null ? nodes.ToString() : "null") + "' to '" + ClusterConfigWizard.ConvertStringArrayToString(value) + "'.");
                nodes = value;
            }
        }

        internal List<string> CidBinFiles
        {
            get { return cidBinFiles; }

            set
            {
                // Both lists are turned into strings only for the log line. A null current list
                // logs as an empty string.
                string strCurCidBinFiles = string.Empty;
                if (cidBinFiles != null)
                {
                    strCurCidBinFiles = ClusterConfigWizard.ConvertStringArrayToString(cidBinFiles.ToArray());
                }
                
                string strNewCidBinFiles = string.Empty; 
                // A null value is ignored: the current list stays and no log line is written.
                // Otherwise the list reference itself is stored, not a copy.
                if (value != null)
                {
                    strNewCidBinFiles = ClusterConfigWizard.ConvertStringArrayToString(value.ToArray());

                    Program.Logger.Debug("Changing FailoverClientSettings.CidBinFiles from '" + strCurCidBinFiles.ToString() + "' to '" + strNewCidBinFiles.ToString() + "'.");
                    cidBinFiles = value;
                }
            }
        }

        /// <summary>
        /// Assigning this property rewrites four derived names through their own logging setters
        /// and may fill in the network name.
        /// </summary>
        internal string ClusterGroupName
        {
            get { return clusterGroupName; }
            set
            {
                // The field is set first because the derived names below are built from
                // clusterGroupName.
                clusterGroupName = value;

                // Set the derived names when ClusterGroupName changes
                ServiceName = string.Format(Properties.Resources.clusterServiceNamePrefix, ApplicationConfig.AppShortName) + clusterGroupName;
                ServiceDisplayName = string.Format(Properties.Resources.clusterServiceDisplayNamePrefix, ApplicationConfig.AppFullName) + clusterGroupName;
                // For a group named "SqlGroup", ServiceName becomes the clusterServiceNamePrefix
                // resource formatted with AppShortName, followed by "SqlGroup". The display name
                // and agent resource name are built the same way from their resources and
                // AppFullName. The network addressable resource name is just "SqlGroup".
                ClusterGroupNetworkAddressableResourceName = clusterGroupName;
                ClusterGroupAgentResourceName = string.Format(Properties.Resources.clusterServiceResourcePrefix, ApplicationConfig.AppFullName) + clusterGroupName;

                // This single line stands in for the usual "Changing" log line and shows the
                // network name as it is before the lookup below.
                Program.Logger.Debug("FailoverClientSettings.ClusterGroupName property: ClusterGroupName = '" + clusterGroupName +
                    "', ServiceName = '" + ServiceName +
                    "', ServiceDisplayName = '" + ServiceDisplayName +
                    "', ClusterGroupNetworkAddressableResourceName = '" + ClusterGroupNetworkAddressableResourceName +
                    "', ClusterGroupAgentResourceName = '" + ClusterGroupAgentResourceName +
                    "', ClusterGroupNetworkName = '" + clusterGroupNetworkName);


                // Validate that you have a Network Name associated with the group.
                if ((!ClusterConfigWizardData.IsStringUninitialized(clusterGroupName))
                    && (ClusterConfigWizardData.IsStringUninitialized(clusterGroupNetworkName)))
                {
                    // The lookup runs only for a real group whose network name is not yet known,
                    // and only outside test-data mode. It writes the field through ref and
                    // bypasses the logging setter. Because a known network name skips the lookup,
                    // switching groups keeps the old network name unless ClusterGroupNetworkName
                    // is reset first.
                    if (!ClusterConfigWizard.USE_TEST_DATA)
                    {
                        // Get the Network Names from the Cluster Group
                        WorkflowBase.GetNetworkResourcesFromPluginsGroup(clusterGroupName, ref clusterGroupNetworkName);
                    }
                }
            }
        }

        internal string ClusterGroupNetworkName
        {
            get { return clusterGroupNetworkName; }
            set { 
                Program.Logger.Debug("Changing FailoverClientSettings.ClusterGroupNetworkName from '" + clusterGroupNetworkName.ToString() + "' to '" + value.ToString() + "'.");
                clusterGroupNetworkName = value;
            }
        }

        /// <summary>
        /// ClusterGroupNetworkName is reset before ClusterGroupName, so the group setter's lookup
        /// check sees the reset network name. That setter then replaces the service, display and
        /// resource names set just above with their derived forms.
        /// </summary>
        internal override void Clear()
        {
            base.Clear();
            ServiceName = ClusterConstants.NotAvailableStringConst;
            ServiceDisplayName = ClusterConstants.NotAvailableStringConst;
            ServiceDescription = ClusterConstants.NotAvailableStringConst;
            ClusterGroupAgentResourceName = ClusterConstants.NotAvailableStringConst;
            ClusterGroupNetworkName = ClusterConstants.NotAvailableStringConst;
            ClusterGroupNetworkAddressableResourceName = ClusterConstants.NotAvailableStringConst;
            ClusterGroupName = ClusterConstants.NotAvailableStringConst;
            ServerPort = ClusterConstants.DefaultGarladexServerPort;
        }

        private string serviceName = ClusterConstants.NotAvailableStringConst;
        private string serviceDisplayName = ClusterConstants.NotAvailableStringConst;
        private string serviceDescription = ClusterConstants.NotAvailableStringConst;
        private string clusterGroupAgentResourceName = ClusterConstants.NotAvailableStringConst;
        private string clusterGroupNetworkAddressableResourceName = ClusterConstants.NotAvailableStringConst;
        private string serverPort = ClusterConstants.DefaultGarladexServerPort;
        /// <summary>
        /// nodes and cidBinFiles start null, and Clear in this class leaves them as they are.
        /// </summary>
        private string[] nodes = null;

        private List<string> cidBinFiles = null;

        // This is not a setting, but derived from the Cluster Group
        private string clusterGroupName = ClusterConstants.NotAvailableStringConst;

        // There can be NO Network Resource associated with the cluster
        private string clusterGroupNetworkName = ClusterConstants.NotAvailableStringConst;
    }
}

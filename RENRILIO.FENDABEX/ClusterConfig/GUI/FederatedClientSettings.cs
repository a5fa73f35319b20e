//  FederatedClientSettings.cs
//  Settings required for the the Federated Configuration Workflow

using RENRILIO.FENDABEX.Common;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Holds the settings for the federated workflow: the cluster group, the agent service
    /// resource, the backup agent's IP, mask and name, and the selected cluster network. Unlike
    /// FailoverClientSettings, no setter derives one value from another. Each setter logs the old
    /// and new value at Debug level and stores the new one.
    /// </summary>
    class FederatedClientSettings : ClientSettingsBase
    {
        /// <summary>
        /// Reassigns the initializer defaults through the logging setters, so building an instance
        /// writes six Debug lines.
        /// </summary>
        internal FederatedClientSettings()
            : base()
        {
            ClusterGroup = ClusterConstants.NotAvailableStringConst;
            ClusterAgentServiceResource = ClusterConstants.NotAvailableStringConst;
            BackupAgentIP = ClusterConstants.NotAvailableStringConst;
            BackupAgentMask = ClusterConstants.NotAvailableStringConst;
            BackupAgentName = ClusterConstants.NotAvailableStringConst;
            SelectedClusterNetwork = ClusterConstants.NotAvailableStringConst;
        }

        /// <summary>
        /// Values are stored as given with no check. Null cannot be assigned, because the log line
        /// calls ToString on it.
        /// </summary>
        internal string ClusterGroup
        {
            get { return clusterGroup; }
            set
            {
                Program.Logger.Debug("Changing FederatedClientSettings.ClusterGroup from '" + clusterGroup.ToString() + "' to '" + value.ToString() + "'.");
                clusterGroup = value;
            }
        }

        internal string ClusterAgentServiceResource
        {
            get { return clusterAgentServiceResource; }
            set
            {
                Program.Logger.Debug("Changing FederatedClientSettings.ClusterAgentServiceResource from '" + clusterAgentServiceResource.ToString() + "' to '" + value.ToString() + "'.");
                clusterAgentServiceResource = value;
            }
        }
        /// <summary>
        /// The IP and mask are free strings that are not parsed or validated here. They stay
        /// NotAvailableStringConst until a caller sets them.
        /// </summary>
        internal string BackupAgentIP
        {
            get { return backupAgentIP; }
            set
            {
                Program.Logger.Debug("Changing FederatedClientSettings.BackupAgentIP from '" + backupAgentIP.ToString() + "' to '" + value.ToString() + "'.");
                backupAgentIP = value;
            }
        }
        internal string BackupAgentMask
        {
            get { return backupAgentMask; }
            set
            {
                Program.Logger.Debug("Changing FederatedClientSettings.BackupAgentMask from '" + backupAgentMask.ToString() + "' to '" + value.ToString() + "'.");
                backupAgentMask = value;
            }
        }
        internal string BackupAgentName
        {
            get { return backupAgentName; }
            set
            {
                Program.Logger.Debug("Changing FederatedClientSettings.BackupAgentName from '" + backupAgentName.ToString() + "' to '" + value.ToString() + "'.");
                backupAgentName = value;
            }
        }

        internal string SelectedClusterNetwork
        {
            get { return selectedClusterNetwork; }
            set
            {
                Program.Logger.Debug("Changing FederatedClientSettings.SelectedClusterNetwork from '" + selectedClusterNetwork.ToString() + "' to '" + value.ToString() + "'.");
                selectedClusterNetwork = value;
            }
        }

        /// <summary>
        /// base.Clear runs first, then the six values return to NotAvailableStringConst.
        /// ProxyClientSettings inherits this reset unchanged.
        /// </summary>
        internal override void Clear()
        {
            base.Clear();

            ClusterGroup = ClusterConstants.NotAvailableStringConst;
            ClusterAgentServiceResource = ClusterConstants.NotAvailableStringConst;
            BackupAgentIP = ClusterConstants.NotAvailableStringConst;
            BackupAgentMask = ClusterConstants.NotAvailableStringConst;
            BackupAgentName = ClusterConstants.NotAvailableStringConst;
            SelectedClusterNetwork = ClusterConstants.NotAvailableStringConst;
        }
        
        /// <summary>
        /// Initializers run before the base constructor, so each setter's first log line has an old
        /// value.
        /// </summary>
        private string clusterGroup = ClusterConstants.NotAvailableStringConst;
        private string clusterAgentServiceResource = ClusterConstants.NotAvailableStringConst;

        private string backupAgentIP = ClusterConstants.NotAvailableStringConst;
        private string backupAgentMask = ClusterConstants.NotAvailableStringConst;
        private string backupAgentName = ClusterConstants.NotAvailableStringConst;
        private string selectedClusterNetwork = ClusterConstants.NotAvailableStringConst;
        /// <summary>
        /// These two default to NoneAvailableStringConst, a different constant from the one the
        /// other fields use.
        /// </summary>
        private string selectedUser = ClusterConstants.NoneAvailableStringConst;
        private string selectedPassword = ClusterConstants.NoneAvailableStringConst;
    }
}

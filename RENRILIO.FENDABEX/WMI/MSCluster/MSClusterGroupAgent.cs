using RENRILIO.FENDABEX.Common;

namespace RENRILIO.FENDABEX.WMI.MSCluster
{
    /// <summary>
    /// The Garladex agent installed in a cluster group: a Generic Service resource whose start-up
    /// parameters name the plug-in's pin file. The strings start as
    /// ClusterConstants.NotAvailableStringConst and are filled from the --flag parameters and the
    /// group's IP Address resource.
    /// </summary>
    public class MSClusterGroupAgent
    {
        public bool IsInstalled { get; set; }

        /// <summary>
        /// Name of the agent's Generic Service cluster resource.
        /// </summary>
        public string ClusterAgentServiceResource { get; set; } = ClusterConstants.NotAvailableStringConst;

        /// <summary>
        /// Garladex server name or address (--mcsaddr).
        /// </summary>
        public string GarladexServerName { get; set; } = ClusterConstants.NotAvailableStringConst;

        /// <summary>
        /// Garladex server port (--mcsport).
        /// </summary>
        public string GarladexServerPortNumber { get; set; } = ClusterConstants.NotAvailableStringConst;

        /// <summary>
        /// Agent's local port (--agentlocalport).
        /// </summary>
        public string GarladexAgentLocalPortNumber { get; set; } = ClusterConstants.NotAvailableStringConst;

        /// <summary>
        /// Backup domain (--dpndomain).
        /// </summary>
        public string GarladexBackupDomain { get; set; } = ClusterConstants.NotAvailableStringConst;

        /// <summary>
        /// Agent's var folder (--vardir), without quotes.
        /// </summary>
        public string GarladexClusterVarDir { get; set; } = ClusterConstants.NotAvailableStringConst;

        /// <summary>
        /// Agent's sys folder (--sysdir), without quotes.
        /// </summary>
        public string GarladexClusterSysDir { get; set; } = ClusterConstants.NotAvailableStringConst;

        /// <summary>
        /// Agent host name (--hostname), or else taken from the service name.
        /// </summary>
        public string BackupAgentName { get; set; } = ClusterConstants.NotAvailableStringConst;

        /// <summary>
        /// Address the agent binds to (--netbind).
        /// </summary>
        public string AgentBindIP { get; set; } = ClusterConstants.NotAvailableStringConst;

        /// <summary>
        /// Address of the group's IP Address resource.
        /// </summary>
        public string BackupAgentIP { get; set; } = ClusterConstants.NotAvailableStringConst;

        /// <summary>
        /// Subnet mask of the group's IP Address resource.
        /// </summary>
        public string BackupAgentMask { get; set; } = ClusterConstants.NotAvailableStringConst;

        /// <summary>
        /// Cluster network of the group's IP Address resource.
        /// </summary>
        public string SelectedClusterNetwork { get; set; } = ClusterConstants.NotAvailableStringConst;

        /// <summary>
        /// Windows service name of the agent.
        /// </summary>
        public string BackupAgentServiceName { get; set; } = ClusterConstants.NotAvailableStringConst;

        /// <summary>
        /// Name of the cluster resource group holding the agent resource.
        /// </summary>
        public string ClusterGroup { get; set; } = ClusterConstants.NotAvailableStringConst;
    }
}

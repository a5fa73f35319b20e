using RENRILIO.FENDABEX.Common;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// The product's branding, filled into the resource strings as {0}. The names are those of
    /// ClusterConstants, so that the service and resource names the wizard builds from the
    /// resources are the ones ClusterDataProvider looks for when it finds an installed agent.
    /// </summary>
    internal static class ApplicationConfig
    {
        /// <summary>
        /// Short product name, as in "Garladex Cluster Configuration Wizard".
        /// </summary>
        internal static readonly string AppShortName = ClusterConstants.AppShortName;

        /// <summary>
        /// Full product name with the maker, as in the base client's "... for Windows".
        /// </summary>
        internal static readonly string AppFullName = ClusterConstants.AppFullName;

        /// <summary>
        /// The VDP variant limits the plug-ins to Exchange DAG, SQL and SQL AlwaysOn; the
        /// "--vdp" line of the cmd file turns it on for one run.
        /// </summary>
        internal static readonly bool IS_VDP = false;
    }
}

/*
 * Holds option names for agent settings, each derived from a ClusterConstants parameter string
 * with its leading hyphens removed, along with the pin file path of one agent instance.
 */
using System;
using System.Management;
using System.Management.Automation;
using System.Security.Cryptography;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.FileServer;
using RENRILIO.FENDABEX.WMI.CIMv2;

namespace RENRILIO.FENDABEX.WMI.MSCluster
{
    /// <summary>
    /// Class for GarladexAgent properties
    /// </summary>
    class GarladexAgentFlags
    {
        /// <summary>
        /// TrimStart removes every leading hyphen, so a parameter such as -x or --x gives x; these
        /// fields are computed once, when the class is first used.
        /// </summary>
        public static readonly string flagMcsAddr = ClusterConstants.mcsAddressParameter.TrimStart('-');
        public static readonly string flagMcsPort = ClusterConstants.mcsPortParemter.TrimStart('-');
        public static readonly string flagLocalPort = ClusterConstants.agentLocalPortParameter.TrimStart('-');
        public static readonly string flagDpnDomain = ClusterConstants.dpnDomainParameter.TrimStart('-');
        public static readonly string flagVarDir = ClusterConstants.varDirParameter.TrimStart('-');
        public static readonly string flagSysDir = ClusterConstants.sysDirParameter.TrimStart('-');
        public static readonly string flagHostName = ClusterConstants.hostNameParameter.TrimStart('-');
        public static readonly string flagAgentBindIP = ClusterConstants.netBindParameter.TrimStart('-');

        public string PinFile { get; set; } = string.Empty;

        /// <summary>
        /// Replaces the empty-string initializer with ClusterConstants.NotAvailableStringConst, so
        /// PinFile starts as that constant.
        /// </summary>
        public GarladexAgentFlags()
        {
            PinFile = ClusterConstants.NotAvailableStringConst;
        }

        public GarladexAgentFlags(string pinFile)
        {
            PinFile = pinFile;
        }
    }
}

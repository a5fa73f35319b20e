/*
 * Names the cmd and pin files of a federated virtual client after the one plug-in name in
 * pluginName; unlike the CSV config it keeps the base createCmdFile and adds no storage type.
 */
using RENRILIO.FENDABEX.Common;

namespace RENRILIO.Garladex.VirtualClientConfig
{
    /// <summary>
    /// The federated Exchange DAG virtual client ("avexvss" plug-in).
    /// </summary>
    public class virtualClientDAGConfig : VirtualClientConfig
    {
        private const string pluginName = "avexvss";

        public virtualClientDAGConfig(string varDir, string serverName) : base(varDir, serverName)
        {
        }

        protected override string CmdFile { get { return pluginName + ClusterConstants.cmdExtenstion; } }

        protected override string PinFile { get { return pluginName + ClusterConstants.pinExtenstion; } }
    }
}

using RENRILIO.FENDABEX.Common;

namespace RENRILIO.Garladex.VirtualClientConfig
{
    /// <summary>
    /// The federated Hyper-V virtual client ("hypervvss" plug-in) on cluster shared volumes.
    /// </summary>
    public class VirtualClientCsvConfig : VirtualClientConfig
    {
        public VirtualClientCsvConfig(string varDir, string serverName) : base(varDir, serverName)
        {
        }

        protected override string CmdFile { get { return ClusterConstants.hypervCmdFileName; } }

        protected override string PinFile { get { return ClusterConstants.hypervPlugin + ClusterConstants.pinExtenstion; } }

        /// <summary>
        /// The federated flags, and the storage type CSV in the plug-in's cmd file.
        /// </summary>
        public override bool createCmdFile()
        {
            return base.createCmdFile() && createCmdFile(ClusterConstants.storageType + "CSV", CmdFile);
        }
    }
}

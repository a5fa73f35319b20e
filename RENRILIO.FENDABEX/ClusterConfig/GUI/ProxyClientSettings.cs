//  ProxyClientSettings.cs
//  Settings required for the the Proxy Configuration Workflow

using RENRILIO.FENDABEX.Common;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Adds one flag to the federated settings. Clear is inherited and does not reset it.
    /// </summary>
    class ProxyClientSettings : FederatedClientSettings
    {
        internal ProxyClientSettings()
            : base()
        {
            IsSingleProxyNode = false;
        }


        /// <summary>
        /// Starts false. Every assignment, including the one in the constructor, is logged at Debug
        /// level.
        /// </summary>
        public bool IsSingleProxyNode
        {
            get { return isSingleProxyNode; }
            set
            {
                Program.Logger.Debug("Changing ProxyClientSettings.IsSingleProxyNode from '" + isSingleProxyNode.ToString() + "' to '" + value.ToString() + "'.");
                isSingleProxyNode = value;
            }
        }
        private bool isSingleProxyNode = false;
    }
}

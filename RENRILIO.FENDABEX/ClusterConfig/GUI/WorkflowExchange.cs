/*
 * Exchange workflow that passes wizard data and federated client settings to the WorkflowBase
 * constructor, keeps its own reference to the same settings, and forwards Install, Add and
 * Uninstall to the base methods, returning their results unchanged.
 */
using System.Management.Automation;
using RENRILIO.FENDABEX.ClusterConfig.GUI;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    internal class WorkflowExchange : WorkflowBase
    {
        /// <summary>
        /// Set only by the constructor or the property setter, so it stays null if the caller
        /// passes null.
        /// </summary>
        private FederatedClientSettings clientSettings = null;
        internal FederatedClientSettings ClientSettings
        {
            get { return clientSettings; }
            set { clientSettings = value; }
        }

        internal WorkflowExchange(ClusterConfigWizardData wizData, FederatedClientSettings clientSettings): base (wizData,clientSettings)
        {
            ClientSettings = clientSettings;
        }

        internal override bool Install()
        {
            return base.Install();

        }//end Install

        internal override bool Add()
        {
            return base.Add();
        }//end Add

        internal override bool Uninstall()
        {
            return base.Uninstall();
        }//end Uninstall
    }//end class WorkflowExchange
}//end namespace

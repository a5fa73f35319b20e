namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Workflow of the plain SharePoint plug-in. WorkflowSql already branches on
    /// PlugInTypes.SharePoint and hands its Install and Uninstall to WorkflowFailover, so the
    /// SharePoint client is installed as a failover client in its SQL Server group.
    /// </summary>
    internal class WorkflowSharePoint : WorkflowSql
    {
        internal WorkflowSharePoint(ClusterConfigWizardData wizData, SharepointClientSettings clientSettings)
            : base(wizData, clientSettings)
        {
        }
    }
}

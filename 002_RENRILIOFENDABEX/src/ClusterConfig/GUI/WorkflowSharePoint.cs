namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Workflow of the plain SharePoint plug-in. WorkflowSql already branches on
    /// PlugInTypes.SharePoint and hands those steps to WorkflowFailover.
    /// NOT YET WRITTEN: only the constructor the wizard calls stands here; its work is filled in
    /// by the workflow issue, together with WorkflowBase.
    /// </summary>
    internal class WorkflowSharePoint : WorkflowSql
    {
        internal WorkflowSharePoint(ClusterConfigWizardData wizData, SharepointClientSettings clientSettings)
            : base(wizData, clientSettings)
        {
        }
    }
}

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Handler of the wizard's Back, Next, Finish, Commit and Restart events. The arguments name
    /// the button that raised the event and let the handler cancel the move or pick another page.
    /// </summary>
    internal delegate void WizardEventHandler(object sender, WizardEventArgs e);
}

using System;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// The wizard's buttons. Each is its own bit, so a set of buttons (the visible ones, or the
    /// pair a page hands on) is one value built with '|' and tested with '&amp;'.
    /// </summary>
    [Flags]
    internal enum WizardButtons
    {
        None = 0,
        Back = 1,
        Next = 2,
        Finish = 4,
        Cancel = 8,
        Commit = 16,
        Restart = 32
    }
}

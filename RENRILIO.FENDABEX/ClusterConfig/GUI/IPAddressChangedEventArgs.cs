using System;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Raised by IPAddressControl each time the text of one of its four fields changes.
    /// </summary>
    public class IPAddressChangedEventArgs : EventArgs
    {
    }
}

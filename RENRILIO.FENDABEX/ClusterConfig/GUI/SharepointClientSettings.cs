//  SharepointClientSettings.cs

using RENRILIO.FENDABEX.Common;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Extends the availability-group settings with a shared volume and a client domain. With no
    /// Clear of its own, Clear resets the inherited values and leaves these two unchanged.
    /// </summary>
    class SharepointClientSettings : AlwaysonClientSettings
    {
        internal SharepointClientSettings()
            : base()
        {
            SharedVolume = ClusterConstants.NotAvailableStringConst;
            // The client domain defaults to the DefaultGarladexClientDomain resource string, not
            // to NotAvailableStringConst, both here and in the field initializer.
            ClientDomain = Properties.Resources.DefaultGarladexClientDomain;
        }

        internal string SharedVolume
        {
            get { return sharedVolume; }
            set
            {
                Program.Logger.Debug("Changing SharepointClientSettings.SharedVolume from '" + sharedVolume.ToString() + "' to '" + value.ToString() + "'.");
                sharedVolume = value;
            }
        }

        internal string ClientDomain
        {
            get { return clientDomain; }
            set
            {
                Program.Logger.Debug("Changing SharepointClientSettings.ClientDomain from '" + clientDomain.ToString() + "' to '" + value.ToString() + "'.");
                clientDomain = value;
            }
        }

        private string sharedVolume = ClusterConstants.NotAvailableStringConst;
        private string clientDomain = Properties.Resources.DefaultGarladexClientDomain;
    }
}

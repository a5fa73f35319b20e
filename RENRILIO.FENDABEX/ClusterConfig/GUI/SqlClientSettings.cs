//  SqlClientSettings.cs

using RENRILIO.FENDABEX.Common;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Adds one ShareDisk string to the availability-group settings. Clear does not reset it.
    /// </summary>
    class SqlClientSettings : AlwaysonClientSettings
    {
        internal SqlClientSettings()
            : base()
        {
            // Replaces the field initializer's NotAvailableStringConst with an empty string, so a
            // new instance holds string.Empty.
            ShareDisk = string.Empty;
        }

        internal string ShareDisk
        {
            get { return shareDisk; }
            set
            {
                Program.Logger.Debug("Changing SqlClientSettings.ShareDisk from '" + shareDisk.ToString() + "' to '" + value.ToString() + "'.");
                shareDisk = value;
            }
        }
        
        private string shareDisk = ClusterConstants.NotAvailableStringConst;
    }
}

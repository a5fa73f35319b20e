/*
 * Holds the extra settings for an availability-group cluster setup on top of
 * FailoverClientSettings: an install flag, the chosen group listener, the current owner and the
 * group name. Every setter writes a Debug log line with the old and new value before it stores the
 * new one. Clear runs the base reset first and then restores these four values to their defaults.
 * The strings start as ClusterConstants.NotAvailableStringConst and the flag starts as false.
 */
using RENRILIO.FENDABEX.Common;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    class AlwaysonClientSettings : FailoverClientSettings
    {
        /// <summary>
        /// Assigns through the logging setters. The field initializers have already run, so each
        /// setter finds a default old value to log.
        /// </summary>
        internal AlwaysonClientSettings()
            : base()
        {
            AvailabilityForInstall = false;
            SelectedGroupListener = ClusterConstants.NotAvailableStringConst;
            SelectedGroupListener = ClusterConstants.NotAvailableStringConst;
        }

        /// <summary>
        /// A plain flag stored as given. Every assignment is logged, even one that does not change
        /// the value.
        /// </summary>
        internal bool AvailabilityForInstall
        {
            get { return availabilityForInstall; }
            set
            {
                Program.Logger.Debug("Changing AlwaysonClientSettings.AvailabilityForInstall from '" + availabilityForInstall.ToString() + "' to '" + value.ToString() + "'.");
                availabilityForInstall = value;
            }
        }

        /// <summary>
        /// Assigning null throws a NullReferenceException from value.ToString() in the log line
        /// before anything is stored. The same holds for each string setter in these settings
        /// classes.
        /// </summary>
        internal string SelectedGroupListener
        {
            get { return selectedGroupListener; }
            set { 
                Program.Logger.Debug("Changing AlwaysonClientSettings.SelectedGroupListener from '" + selectedGroupListener.ToString() + "' to '" + value.ToString() + "'.");
                selectedGroupListener = value;
            }
        }

        internal string CurrentOwner
        {
            get { return currentOwner; }
            set {
                Program.Logger.Debug("Changing AlwaysonClientSettings.CurrentOwner from '" + currentOwner.ToString() + "' to '" + value.ToString() + "'.");
                currentOwner = value;
            }
        }

        internal string AvailatilityGroupName
        {
            get { return availatilityGroupName; }
            set {
                Program.Logger.Debug("Changing AlwaysonClientSettings.AvailatilityGroupName from '" + availatilityGroupName.ToString() + "' to '" + value.ToString() + "'.");
                availatilityGroupName = value; 
            }
        }

        /// <summary>
        /// The install flag, the listener, CurrentOwner and AvailatilityGroupName are all reset.
        /// </summary>
        internal override void Clear()
        {
            // The FailoverClientSettings reset, including the derived service and resource names,
            // happens before these four values are restored.
            base.Clear();
            AvailabilityForInstall = false;
            SelectedGroupListener = ClusterConstants.NotAvailableStringConst;
            CurrentOwner = ClusterConstants.NotAvailableStringConst;
            AvailatilityGroupName = ClusterConstants.NotAvailableStringConst;
        }
        
        /// <summary>
        /// Initializers run before any constructor body, so the first logged change already has an
        /// old value to print.
        /// </summary>
        private bool availabilityForInstall = false;
        private string selectedGroupListener = ClusterConstants.NotAvailableStringConst;
        private string currentOwner = ClusterConstants.NotAvailableStringConst;
        private string availatilityGroupName = ClusterConstants.NotAvailableStringConst;
    }
}

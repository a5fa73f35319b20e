/*
 * Keeps the values the constructor is given for one cluster network as properties; no member
 * checks, converts or parses them, so addresses and prefix lengths stay strings.
 */
using System.Collections.Generic;
using RENRILIO.FENDABEX.WMI.MSCluster;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// The wizard's copy of one cluster network (MSClusterNetwork). Address and AddressMask can be
    /// changed, as the client-settings page does when the user picks the agent's address.
    /// </summary>
    internal class ClusterNetwork
    {
        #region Constructors

        /// <summary>
        /// Each list is stored by reference, not copied, so later changes to the caller's list show
        /// through here, and a null list stays null.
        /// </summary>
        internal ClusterNetwork(string name, string address, string addressMask, List<string> ipv4Addresses, List<string> ipv4PrefixLengths,
            List<string> ipv6Addresses, List<string> ipv6PrefixLengths, ClusterNetworkState state, ClusterNetworkRole role)
        {
            Name = name;
            Address = address;
            AddressMask = addressMask;
            Ipv4Addresses = ipv4Addresses;
            Ipv4PrefixLengths = ipv4PrefixLengths;
            Ipv6Addresses = ipv6Addresses;
            Ipv6PrefixLengths = ipv6PrefixLengths;
            State = state;
            Role = role;
        }

        #endregion

        #region Properties

        internal string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// Address and AddressMask have internal setters, so any code in the assembly may replace
        /// them; a new value does not update the address lists, whose references stay as
        /// constructed.
        /// </summary>
        internal string Address
        {
            get;
            set;
        }

        internal string AddressMask
        {
            get;
            set;
        }

        internal List<string> Ipv4Addresses
        {
            get;
            private set;
        }

        internal List<string> Ipv4PrefixLengths
        {
            get;
            private set;
        }

        internal List<string> Ipv6Addresses
        {
            get;
            private set;
        }

        internal List<string> Ipv6PrefixLengths
        {
            get;
            private set;
        }

        /// <summary>
        /// State and Role have private setters that only the constructor uses, so they keep the
        /// values they were built with.
        /// </summary>
        internal ClusterNetworkState State
        {
            get;
            private set;
        }

        internal ClusterNetworkRole Role
        {
            get;
            private set;
        }

        #endregion
    }
}

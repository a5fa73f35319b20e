using System.Collections.Generic;
using RENRILIO.FENDABEX.WMI.MSCluster;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// The wizard's view of one cluster node: what WMI reports for it (MSClusterNode and its
    /// network interfaces), what is installed on it, and the choices the pages make for it.
    /// </summary>
    internal class ClusterNode
    {
        #region Constructors

        /// <summary>
        /// A node found on the cluster; its addresses, versions and OS are filled in afterwards.
        /// The IP lists stay null until the first address is added.
        /// </summary>
        /// <param name="isSqlInstalled">Not kept: nothing reads it.</param>
        internal ClusterNode(string name, ClusterNodeState state, bool isWindowsBaseClientInstalled, bool isDesiredPlugInInstalled, bool isSqlInstalled)
        {
            Name = name;
            State = state;
            IsWindowsBaseClientInstalled = isWindowsBaseClientInstalled;
            IsDesiredPlugInInstalled = isDesiredPlugInInstalled;
            PreferredProxyIndex = -1;
            SelectedIP = string.Empty;
        }

        /// <summary>
        /// A node given whole, as the test data does.
        /// </summary>
        /// <param name="selectedIP">The address the agent binds to on this node when overwriteIP is set.</param>
        internal ClusterNode(string name, ClusterNodeState state, List<string> ipv4Addresses, List<string> ipv6Addresses, string selectedIP, string os,
            bool isClusterOwner, bool isWindowsBaseClientInstalled, bool isDesiredPlugInInstalled, bool isSqlInstalled, bool overwriteIP)
            : this(name, state, isWindowsBaseClientInstalled, isDesiredPlugInInstalled, isSqlInstalled)
        {
            IPv4AddressList = ipv4Addresses;
            IPv6AddressList = ipv6Addresses;
            SelectedIP = selectedIP;
            OS = os;
            IsClusterOwner = isClusterOwner;
            OverwriteIP = overwriteIP;
        }

        #endregion

        #region Properties

        internal string Name
        {
            get;
            private set;
        }

        internal ClusterNodeState State
        {
            get;
            private set;
        }

        internal List<string> IPv4AddressList
        {
            get;
            set;
        }

        internal List<string> IPv6AddressList
        {
            get;
            set;
        }

        /// <summary>
        /// True for the node that currently owns the cluster.
        /// </summary>
        internal bool IsClusterOwner
        {
            get;
            set;
        }

        /// <summary>
        /// True when the cluster's agent service is installed on this node.
        /// </summary>
        internal bool IsAgentInstalled
        {
            get;
            set;
        }

        internal bool IsWindowsBaseClientInstalled
        {
            get;
            set;
        }

        internal bool IsDesiredPlugInInstalled
        {
            get;
            set;
        }

        internal int MajorVersion
        {
            get;
            set;
        }

        internal int MinorVersion
        {
            get;
            set;
        }

        /// <summary>
        /// The operating system's name, as shown on the Welcome page.
        /// </summary>
        internal string OS
        {
            get;
            set;
        }

        /// <summary>
        /// The node's place in the proxy list: 0 is the preferred proxy, a negative value means
        /// the node is no proxy.
        /// </summary>
        internal int PreferredProxyIndex
        {
            get;
            set;
        }

        /// <summary>
        /// When true, the agent is told to use SelectedIP on this node (--clusternode=name(ip)).
        /// </summary>
        internal bool OverwriteIP
        {
            get;
            private set;
        }

        internal string SelectedIP
        {
            get;
            private set;
        }

        #endregion
    }
}

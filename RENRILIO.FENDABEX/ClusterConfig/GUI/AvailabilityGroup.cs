/*
 * Holds one availability group's details for the cluster configuration screens: name, listeners,
 * node names, service name, current owner, cluster group, resource network name and an installed
 * flag. Each constructor fills a different subset of these. Every string or list property a
 * constructor is not given is set to an empty string or an empty list, so callers can read them
 * without null checks unless they pass nulls in themselves. IP addresses and DNS names are not
 * stored here. They are forwarded to an MSClusterGroupService, which one constructor accepts and
 * the two forwarding properties otherwise create on first access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENRILIO.FENDABEX.WMI.MSCluster;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
  class AvailabilityGroup
  { 
    /// <summary>
    /// Backing object for IpAddresses and DnsNames. It stays null until the constructor that takes
    /// one passes it in, or until either property is first read or written.
    /// </summary>
    MSClusterGroupService ClusterGroupService;

    internal bool IsInstalled
    {
      get;
      set;
    }

    internal string Name
    {
      get;
      set;
    }


    internal List<string> Listeners
    {
      get;
      set;
    }
    internal List<string> NodeNames
    {
      get;
      set;
    }

    public string ServiceName
    {
      get;
      set;
    }

    public string CurrentOwner
    {
      get;
      set;
    }

    public string ClusterGroup
    {
      get;
      set;
    }

    public string ResourceNetworkName
    {
      get;
      set;
    }

    internal AvailabilityGroup()
    {
      Name = String.Empty;
      Listeners = new List<string>();
      IsInstalled = false;
      NodeNames = new List<string>();
      ServiceName = String.Empty;
      CurrentOwner = String.Empty;
      ClusterGroup = String.Empty;
      ResourceNetworkName = String.Empty;
    }

    internal AvailabilityGroup(string name, List<string> listeners, bool isInUse, List<string> nodes, string serviceName)
    {
      Name = name;
      Listeners = listeners;
      IsInstalled = isInUse;
      NodeNames = nodes;
      // Null and empty both become an empty string, so ToInfoString can call
      // ServiceName.ToString() on objects built here without a null check.
      ServiceName = String.IsNullOrEmpty(serviceName) ? "" : serviceName;
      CurrentOwner = String.Empty;
      ClusterGroup = String.Empty;
      ResourceNetworkName = String.Empty;
    }
    internal AvailabilityGroup(string name, List<string> listeners, bool isInUse, List<string> nodes, string serviceName, string currentOwner, MSClusterGroupService clusterGroupService)
    {
      Name = name;
      Listeners = listeners;
      IsInstalled = isInUse;
      NodeNames = nodes;
      ServiceName = String.IsNullOrEmpty(serviceName) ? "" : serviceName;
      CurrentOwner = currentOwner;
      // This is the only constructor that keeps a caller's service object. The others leave it
      // null, so IpAddresses or DnsNames create a new one on demand.
      ClusterGroupService = clusterGroupService;
      ClusterGroup = String.Empty;
      ResourceNetworkName = String.Empty;
    }

    /// <summary>
    /// A shortcut for a named group with known listeners and nothing else set. Because it is
    /// private, only code inside this class can call it.
    /// </summary>
    private AvailabilityGroup(string name, List<string> listeners)
    {
      Name = name;
      Listeners = listeners;
      IsInstalled = false;
      NodeNames = new List<string>();
      ServiceName = String.Empty;
      CurrentOwner = String.Empty;
      ClusterGroupService = null;
      ClusterGroup = String.Empty;
      ResourceNetworkName = String.Empty;
    }
    internal AvailabilityGroup(string name)
    {
      Name = name;
      Listeners = new List<string>();
      IsInstalled = false;
      NodeNames = new List<string>();
      ServiceName = String.Empty;
      CurrentOwner = String.Empty;
      ClusterGroupService = null;
      ClusterGroup = String.Empty;
      ResourceNetworkName = String.Empty;
    }

    internal AvailabilityGroup(string name, List<string> listeners, bool isInUse, List<string> nodes, string serviceName, 
                              string currentOwner, string clusterGroup, string resourceNetworkName)
    {
      Name = name;
      Listeners = listeners;
      IsInstalled = isInUse;
      NodeNames = nodes;
      ServiceName = String.IsNullOrEmpty(serviceName) ? "" : serviceName;
      CurrentOwner = currentOwner;
      ClusterGroup = clusterGroup;
      ResourceNetworkName = resourceNetworkName;
    }

    /// <summary>
    /// Returns only Name, so any code that formats the object as a string shows just the group
    /// name.
    /// </summary>
    public override string ToString()
    {
      return Name;
    }

    public virtual string ToInfoString()
    {
      // Each list is joined with ", ". For example, Listeners ["L1","L2"] and NodeNames ["N1"]
      // give "Listener = L1, L2" and "Nodes = N1", and an empty list leaves that segment blank
      // after the equals sign.
      string res =    "Name = " + Name +
                    ", Listener = " + String.Join(", ", Listeners) +
                    ", Service name = " + ServiceName.ToString() +
                    ", Nodes = " + String.Join(", ", NodeNames) +
                    ", ClusterGroup =" + ClusterGroup + 
                    ", Cluster owner = " + CurrentOwner +
                    ", Resource Network Name = " + ResourceNetworkName +
                    ", Is installed = " + IsInstalled.ToString();
      return res;
    }


    /// <summary>
    /// Creates the backing service lazily on either get or set. Reading this on an object built
    /// without a service therefore returns the list from a newly created MSClusterGroupService
    /// instead of failing on null.
    /// </summary>
    internal List<string> IpAddresses
    {
      get
      {
        if (ClusterGroupService == null)
        {
          ClusterGroupService = new MSClusterGroupService();
        }
        return ClusterGroupService.IpAddresses;
      }
      set
      {
        if (ClusterGroupService == null)
        {
          ClusterGroupService = new MSClusterGroupService();
        }
        ClusterGroupService.IpAddresses = value;
      }
    }

    /// <summary>
    /// Uses the same lazy creation as IpAddresses, and both properties share one backing object.
    /// Whichever runs first creates it for both, so values set through one persist alongside the
    /// other.
    /// </summary>
    internal List<string> DnsNames
    {
      get
      {
        if (ClusterGroupService == null)
        {
          ClusterGroupService = new MSClusterGroupService();
        }
        return ClusterGroupService.DnsNames;
      }
      set
      {
        if (ClusterGroupService == null)
        {
          ClusterGroupService = new MSClusterGroupService();
        }
        ClusterGroupService.DnsNames = value;
      }
    }

  }
}

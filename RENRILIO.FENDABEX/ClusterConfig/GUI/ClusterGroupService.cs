/*
 * Mirrors one cluster group's properties as plain settable values for the configuration GUI. The
 * copying constructor fills them from an MSClusterGroupService, and the parameterless one sets
 * placeholder defaults. The numeric GroupType and the enum ClusterGroupType are two views of one
 * value: each setter casts and stores the other field, so they stay in step whichever one is
 * assigned. ToString yields the name alone, and ToInfoString gives a one-line summary of selected
 * fields.
 */
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.WMI.MSCluster;
using System.Collections.Generic;
using System;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
  class ClusterGroupService
  {
    /// <summary>
    /// Both backing fields start at placeholder values. The parameterless constructor then assigns
    /// GroupType 9999 through its setter, which overwrites clusterGroupType with that number cast
    /// to the enum.
    /// </summary>
    private UInt64 groupType = 9999;
    private MSClusterGroupService.ClusterGroupTypes clusterGroupType = MSClusterGroupService.ClusterGroupTypes.Unknown;


    public UInt64 AutoFailbackType
    {
      get;
      set;
    }

    public string Caption
    {
      get;
      set;
    }

    public UInt64 Characteristics
    {
      get;
      set;
    }

    public UInt64 DefaultOwner
    {
      get;
      set;
    }

    public string Description
    {
      get;
      set;
    }

    public UInt64 Flags
    {
      get;
      set;
    }

    public UInt64 GroupType
    {
      get
      {
        return groupType;
      }
      set
      {
        groupType = value;
        // C# enum casts do no range check, so a number that matches no named member is kept as-is.
        // It also survives the round trip back through ClusterGroupType unchanged.
        clusterGroupType = (MSClusterGroupService.ClusterGroupTypes)groupType;
      }
    }



    public MSClusterGroupService.ClusterGroupTypes ClusterGroupType
    {
      get
      {
        return clusterGroupType;
      }
      set
      {
        clusterGroupType = value;
        // Keeps groupType in step with the enum. For example, setting ClusterGroupType and then
        // reading GroupType returns that member's underlying number.
        groupType = (UInt64)clusterGroupType;
      }
    }

    public string Id
    {
      get;
      set;
    }

    public bool IsCore
    {
      get;
      set;
    }

    public string Name
    {
      get;
      set;
    }

    public string DnsName
    {
      get;
      set;
    }

    public List<string> DnsNames
    {
      get;
      set;
    }

    public List<string> IpAddresses
    {
      get;
      set;
    }
  
    public string OwnerNode
    {
      get;
      set;
    }

    public Boolean PersistentState
    {
      get;
      set;
    }

    public UInt64 Priority
    {
      get;
      set;
    }

    public UInt64 State
    {
      get;
      set;
    }
  
    public string Status
    {
      get;
      set;
    }

    public UInt64 StatusInformation
    {
      get;
      set;
    }

    public string PartOfGroup
    {
      get;
      set;
    }

    public string VarFolder
    {
      get;
      set;
    }

    public string SysDir
    {
      get;
      set;
    }

    public List<ShareDisk> Volumes
    {
      get;
      set;
    }

    public bool IsInstalled
    {
      get;
      set;
    }

    /// <summary>
    /// Gives every string a constant placeholder and every list an empty instance, so GUI code can
    /// show or iterate any property before real data is assigned. PartOfGroup, VarFolder and SysDir
    /// use the not-installed constant, while the other strings use the not-available one.
    /// </summary>
    internal ClusterGroupService()
    {
      AutoFailbackType = 0;
      Caption = ClusterConstants.NotAvailableStringConst;
      Characteristics = 0;
      DefaultOwner = 0;
      Description = ClusterConstants.NotAvailableStringConst;
      Flags = 0;
      GroupType = 9999;
      Id = ClusterConstants.NotAvailableStringConst;
      IsCore = false;
      DnsName = ClusterConstants.NotAvailableStringConst;
      DnsNames = new List<string>();
      IpAddresses = new List<string>();
      Name = ClusterConstants.NotAvailableStringConst;
      OwnerNode = ClusterConstants.NotAvailableStringConst;
      PersistentState = false;
      Priority = 0;
      State = 0;
      Status = ClusterConstants.NotAvailableStringConst;
      StatusInformation = 0;
      PartOfGroup = ClusterConstants.NotInstalledStringConst;
      VarFolder = ClusterConstants.NotInstalledStringConst;
      SysDir = ClusterConstants.NotInstalledStringConst;
      Volumes = new List<ShareDisk>();
      IsInstalled = false;
    }

    /// <summary>
    /// Copies field by field from msGroupService, which must not be null or the first read throws.
    /// List properties take whatever instances the source returns, and no new lists are built here.
    /// ClusterGroupType is not copied separately because assigning GroupType sets it too.
    /// </summary>
    internal ClusterGroupService(MSClusterGroupService msGroupService)
    {
      AutoFailbackType = msGroupService.AutoFailbackType;
      Caption = msGroupService.Caption;
      Characteristics = msGroupService.Characteristics;
      DefaultOwner = msGroupService.DefaultOwner;
      Description = msGroupService.Description;
      Flags = msGroupService.Flags;
      GroupType = msGroupService.GroupType;
      Id = msGroupService.Id;
      IsCore = msGroupService.IsCore;
      Name = msGroupService.Name;
      DnsName = msGroupService.DnsName;
      DnsNames = msGroupService.DnsNames;
      IpAddresses = msGroupService.IpAddresses;
      OwnerNode = msGroupService.OwnerNode;
      PersistentState = msGroupService.PersistentState;
      Priority = msGroupService.Priority;
      State = msGroupService.State;
      Status = msGroupService.Status;
      StatusInformation = msGroupService.StatusInformation;
      PartOfGroup = msGroupService.PartOfGroup;
      VarFolder = msGroupService.VarFolder;
      SysDir = msGroupService.SysDir;
      Volumes = msGroupService.Volumes;
      IsInstalled = msGroupService.IsInstalled;
    }

    public override string ToString()
    {
      return Name;
    }
    public string ToInfoString()
    {
      string res = "Name = " + Name +
                ", DnsName = " + DnsName +
                ", Caption = " + Caption +
                ", GroupType = " + ClusterGroupType +
                ", Id = " + Id +
                ", OwnerNode = " + OwnerNode +
                ", Status = " + Status;
      return res;
    }
  }
}

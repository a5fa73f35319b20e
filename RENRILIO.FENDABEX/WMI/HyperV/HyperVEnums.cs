namespace RENRILIO.FENDABEX.WMI.HyperV
{
    /// <summary>
    /// Run state of a Hyper-V virtual machine, held by HypervVm.VmState. XML-serialised by name.
    /// </summary>
    public enum HypervVmState
    {
        Unknown
    }

    /// <summary>
    /// Status of a virtual machine checkpoint, held by HypervVm.ChkPointStatus. XML-serialised by
    /// name.
    /// </summary>
    public enum HypervVmCheckpointStatus
    {
        Unknown_chkpoint
    }

    /// <summary>
    /// Consistency of a virtual machine checkpoint, held by HypervVm.CheckpointConsistencyLevel.
    /// The member names are also the text of HypervVm.CheckpointConsistencyLevelStr.
    /// </summary>
    public enum HypervVmCheckpointConsistencyLevel
    {
        vm_unknown_consistent,
        vm_crash_consistent,
        vm_application_consistent
    }

    /// <summary>
    /// Status of the resilient change tracking (RCT) extents of a virtual machine, held by
    /// HypervVm.ExtentsStatus. XML-serialised by name.
    /// </summary>
    public enum HypervRCTExtentsStatus
    {
        Unknown
    }
}

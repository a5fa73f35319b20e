namespace RENRILIO.Garladex.VirtualClientConfig
{
    /// <summary>
    /// Address family of the virtual client's IP address: it decides the IP resource type and
    /// how the net mask is read (an IPv4 mask, or an IPv6 prefix length).
    /// </summary>
    public enum IPAddressType
    {
        Unknown,
        IPv4,
        IPv6
    }

    /// <summary>
    /// What a var folder check found: directoryExist when the folder is already there, so the
    /// caller does not create it.
    /// </summary>
    public enum ReturnValues
    {
        defaultReturn,
        directoryExist
    }
}

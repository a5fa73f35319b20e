namespace RENRILIO.Garladex.VirtualClientConfig
{
    /// <summary>
    /// The Hyper-V proxy configuration of one node (Set-AvProxyClient): its var folder is the one
    /// of the client installed on the node (SetVarDir), where the proxy flag goes, and its helper
    /// service's account can be changed.
    /// </summary>
    public class virtualClientProxyConfig : VirtualClientConfig
    {
        public virtualClientProxyConfig()
        {
        }
    }
}

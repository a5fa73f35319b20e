namespace RENRILIO.FENDABEX.WMI.MSCluster
{
    /// <summary>
    /// A private property of a cluster resource to be written by
    /// ClusterDataProvider.SetPropertyValue.
    /// </summary>
    public class MSClusterParameters
    {
        /// <summary>
        /// Name of the private property.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// "string" or "int"; an int value is parsed from Value. Other types are not written.
        /// </summary>
        public string Type { get; set; }

        public string Value { get; set; }
    }
}

namespace RENRILIO.FENDABEX.WMI.MSCluster
{
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System;

    /// <summary>
    /// This is a class to define the clustergroup objects array
    /// </summary>
    public class ClusterGroup
    {
        /// <summary>
        /// Fields start as empty strings rather than null, so when the filter allows it an unset
        /// name is still written as an empty attribute.
        /// </summary>
        private string csvGroupName                 = string.Empty;
        private string csvResourceName              = string.Empty;
        private string resourceConfigurationName    = string.Empty;
        private string vmGuidName                   = string.Empty;
        private string ownerNodeName                = string.Empty;
        /// <summary>
        /// Defaults to 0 when the group type has not been set.
        /// </summary>
        private uint groupType                      = 0;
        /// <summary>
        /// Null or empty means write every attribute. Otherwise only the properties whose exact
        /// names are in this list are written. Names that match no property are ignored.
        /// </summary>
        private List<string> serialisedAttributes   = null;

        [XmlAttribute]
        /// <summary>
        /// Gets or sets the CsvGroupName value.
        /// </summary>
        public string CsvGroupName
        {
            get { return this.csvGroupName; }
            set { this.csvGroupName = value; }
        }

        /// <summary>
        /// Controls whether the CsvGroupName is included when this object is serialised to XML.
        /// </summary>
        /// <returns>A value indicating whether to include the attribute</returns>
        public bool ShouldSerializeCsvGroupName()
        {
            // The list holds property names, not XML attribute names, and Contains is
            // case-sensitive, so "csvgroupname" never matches. A null or empty list means no
            // filter, so every attribute is written.
            var result = (this.serialisedAttributes == null || this.serialisedAttributes.Count == 0) || this.serialisedAttributes.Contains("CsvGroupName");

            return result;
        }


        [XmlAttribute]
        /// <summary>
        /// Gets or sets the CsvResourceName value.
        /// </summary>
        public string CsvResourceName
        {
            get { return this.csvResourceName; }
            set { this.csvResourceName = value; }
        }

        /// <summary>
        /// Controls whether the CsvResourceName is included when this object is serialised to XML.
        /// </summary>
        /// <returns>A value indicating whether to include the attribute</returns>
        public bool ShouldSerializeCsvResourceName()
        {
            var result = (this.serialisedAttributes == null || this.serialisedAttributes.Count == 0) || this.serialisedAttributes.Contains("CsvResourceName");

            return result;
        }

        [XmlAttribute]
        /// <summary>
        /// Gets or sets the CsvResourceConfigurationName value.
        /// </summary>
        public string CsvResourceConfigurationName
        {
            // This property is named CsvResourceConfigurationName while its field is
            // resourceConfigurationName. The filter list must use the property name.
            get { return this.resourceConfigurationName; }
            set { this.resourceConfigurationName = value; }
        }

        /// <summary>
        /// Controls whether the CsvResourceConfigurationName is included when this object is serialised to XML.
        /// </summary>
        /// <returns>A value indicating whether to include the attribute</returns>
        public bool ShouldSerializeCsvResourceConfigurationName()
        {
            // The string must match the property name exactly. If the property is renamed, this
            // literal must change too, or the attribute is dropped whenever a filter list is set.
            var result = (this.serialisedAttributes == null || this.serialisedAttributes.Count == 0) || this.serialisedAttributes.Contains("CsvResourceConfigurationName");

            return result;
        }

        [XmlAttribute]
        /// <summary>
        /// Gets or sets the VmGuidName value.
        /// </summary>
        public string VmGuidName
        {
            get { return this.vmGuidName; }
            set { this.vmGuidName = value; }
        }

        /// <summary>
        /// Controls whether the VmGuidName is included when this object is serialised to XML.
        /// </summary>
        /// <returns>A value indicating whether to include the attribute</returns>
        public bool ShouldSerializeVmGuidName()
        {
            var result = (this.serialisedAttributes == null || this.serialisedAttributes.Count == 0) || this.serialisedAttributes.Contains("VmGuidName");

            return result;
        }

        [XmlAttribute]
        /// <summary>
        /// Gets or sets the OwnerNodeName value.
        /// </summary>
        public string OwnerNodeName
        {
            get { return this.ownerNodeName; }
            set { this.ownerNodeName = value; }
        }

        /// <summary>
        /// Controls whether the OwnerNodeName is included when this object is serialised to XML.
        /// </summary>
        /// <returns>A value indicating whether to include the attribute</returns>
        public bool ShouldSerializeOwnerNodeName()
        {
            var result = (this.serialisedAttributes == null || this.serialisedAttributes.Count == 0) || this.serialisedAttributes.Contains("OwnerNodeName");

            return result;
        }

        [XmlAttribute]
        /// <summary>
        /// Gets or sets the GroupType value.
        /// </summary>
        public uint GroupType
        {
            get { return this.groupType; }
            set { this.groupType = value; }
        }

        /// <summary>
        /// Controls whether the GroupType is included when this object is serialised to XML.
        /// </summary>
        /// <returns>A value indicating whether to include the attribute</returns>
        public bool ShouldSerializeGroupType()
        {
            // GroupType is a value type, so without this filter it would always be written, even
            // when it is 0.
            var result = (this.serialisedAttributes == null || this.serialisedAttributes.Count == 0) || this.serialisedAttributes.Contains("GroupType");

            return result;
        }

        /// <summary>
        /// XmlIgnore keeps the filter list itself out of the XML, so a deserialised object always
        /// comes back with a null list and writes every attribute if saved again.
        /// </summary>
        [XmlIgnore]
        /// <summary>
        /// Gets or sets the SerialisedAttributes value.
        /// </summary>
        public List<string> SerialisedAttributes
        {
            get { return this.serialisedAttributes; }
            set { this.serialisedAttributes = value; }
        }
    }
}

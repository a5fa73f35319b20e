/*
 * Holds a cluster group's names, owner node and numeric group type as XML attributes, and lets a
 * caller choose which of them get written. Each property has a matching ShouldSerialize method,
 * which XmlSerializer calls by naming convention before writing that attribute. All of these
 * methods read the same SerialisedAttributes list, so one list acts as a filter for the whole
 * object.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RENRILIO.FENDABEX.WMI.MSCluster
{
	#region ClusterGroup

    public class ClusterGroup
    {
        /// <summary>
        /// The string fields start empty rather than null, so the getters of a new instance return
        /// empty strings.
        /// </summary>
        private string csvGroupName = string.Empty;
        private string csvResourceName = string.Empty;
        private string resourceConfigurationName = string.Empty;
        private string vmGuidName = string.Empty;
        private string ownerNodeName = string.Empty;
        private uint groupType = 0;
        /// <summary>
        /// Null or empty means every attribute is written. Otherwise it names the properties to
        /// keep, matched with exact, case-sensitive equality.
        /// </summary>
        private List<string> serialisedAttributes = null;

        [XmlAttribute]
        public string CsvGroupName
        {
            get
            {
                return csvGroupName;
            }
            set
            {
                csvGroupName = value;
            }
        }
        public bool ShouldSerializeCsvGroupName()
        {
            // For example, if the list is {"GroupType"}, this returns false, and only GroupType
            // ends up in the XML.
            return ( ( serialisedAttributes == null ) || ( serialisedAttributes.Count == 0 ) || ( serialisedAttributes.Contains( "CsvGroupName" ) ) );
        }

        [XmlAttribute]
        public string CsvResourceName
        {
            get
            {
                return csvResourceName;
            }
            set
            {
                csvResourceName = value;
            }
        }
        public bool ShouldSerializeCsvResourceName()
        {
            return ( ( serialisedAttributes == null ) || ( serialisedAttributes.Count == 0 ) || ( serialisedAttributes.Contains( "CsvResourceName" ) ) );
        }

        [XmlAttribute]
        public string CsvResourceConfigurationName
        {
            get
            {
                return resourceConfigurationName;
            }
            set
            {
                resourceConfigurationName = value;
            }
        }
        public bool ShouldSerializeCsvResourceConfigurationName()
        {
            // This literal must match the property name exactly; if the property is renamed
            // without it, the attribute is silently dropped whenever a filter list is set.
            return ( ( serialisedAttributes == null ) || ( serialisedAttributes.Count == 0 ) || ( serialisedAttributes.Contains( "CsvResourceConfigurationName" ) ) );
        }

        [XmlAttribute]
        public string VmGuidName
        {
            get
            {
                return vmGuidName;
            }
            set
            {
                vmGuidName = value;
            }
        }
        public bool ShouldSerializeVmGuidName()
        {
            return ( ( serialisedAttributes == null ) || ( serialisedAttributes.Count == 0 ) || ( serialisedAttributes.Contains( "VmGuidName" ) ) );
        }

        [XmlAttribute]
        public string OwnerNodeName
        {
            get
            {
                return ownerNodeName;
            }
            set
            {
                ownerNodeName = value;
            }
        }
        public bool ShouldSerializeOwnerNodeName()
        {
            return ( ( serialisedAttributes == null ) || ( serialisedAttributes.Count == 0 ) || ( serialisedAttributes.Contains( "OwnerNodeName" ) ) );
        }

        [XmlAttribute]
        public uint GroupType
        {
            get
            {
                return groupType;
            }
            set
            {
                groupType = value;
            }
        }
        /// <summary>
        /// GroupType defaults to 0, and that 0 is still written unless the filter leaves it out.
        /// </summary>
        public bool ShouldSerializeGroupType()
        {
            return ( ( serialisedAttributes == null ) || ( serialisedAttributes.Count == 0 ) || ( serialisedAttributes.Contains( "GroupType" ) ) );
        }

        /// <summary>
        /// XmlIgnore keeps the filter itself out of the XML. A deserialized instance therefore has
        /// a null list and writes all attributes again.
        /// </summary>
        [XmlIgnore]
        public List<string> SerialisedAttributes
        {
            get
            {
                return serialisedAttributes;
            }
            set
            {
                serialisedAttributes = value;
            }
        }
    }

	#endregion // ClusterGroup
}	// namespace RENRILIO.FENDABEX.WMI.MSCluster

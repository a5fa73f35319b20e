/*
 * Describes one clustered file server for XML serialization under a FileServer root element. Its
 * name, DNS name, owner node and type are written as attributes, and its shares are written as
 * child elements. The properties only store and return values.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace RENRILIO.FENDABEX.FileServer
{
    [XmlRoot(ElementName = "FileServer", IsNullable = false)]
    public class ClusterFileServer
    {
        /// <summary>
        /// String fields start empty rather than null, so an unset value is written as an empty
        /// attribute instead of being left out.
        /// </summary>
        private string name = String.Empty;
        private string dnsName = String.Empty;
        private string ownerNode = String.Empty;
        private string type = String.Empty;
        /// <summary>
        /// Starts null, so code that builds an instance by hand must assign a list before adding
        /// shares.
        /// </summary>
        private List<FileShare> shares = null;
        [XmlAttribute]
        public string DnsName
        {
            get
            {
                return dnsName;
            }
            set
            {
                dnsName = value;
            }
        }

        [XmlAttribute]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        [XmlAttribute]
        public string OwnerNode
        {
            get
            {
                return ownerNode;
            }
            set
            {
                ownerNode = value;
            }
        }

        /// <summary>
        /// With no wrapper element, each share is written as its own Shares element directly under
        /// FileServer.
        /// </summary>
        [XmlElement]
        public List<FileShare> Shares
        {
            get
            {
                return shares;
            }
            set
            {
                shares = value;
            }
        }

        [XmlAttribute]
        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }
    }
}

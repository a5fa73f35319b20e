/*
 * Describes one share as XML attributes: its name, its path and a description, all plain strings
 * with no checks on their content.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace RENRILIO.FENDABEX.FileServer
{
    [XmlRoot(ElementName = "FileShare", IsNullable = false)]
    public class FileShare
    {
        /// <summary>
        /// Defaults are empty strings, so an unset value is written as an empty attribute rather
        /// than being dropped.
        /// </summary>
        private string name = String.Empty;
        private string path = String.Empty;
        private string description = String.Empty;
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
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }

        [XmlAttribute]
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        /// <summary>
        /// XmlSerializer uses this public parameterless constructor to create instances when
        /// reading.
        /// </summary>
        public FileShare()
            : base()
        {

        }
    }
}

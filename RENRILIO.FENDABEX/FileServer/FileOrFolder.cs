/*
 * Holds one directory entry for XML transfer: a name, whether it is a folder, and a size, all
 * written as attributes of a FileOrFolder element.
 */
using System;
using System.Xml.Serialization;

namespace RENRILIO.FENDABEX.FileServer
{
    [XmlRoot(ElementName = "FileOrFolder", IsNullable = false)]
    public class FileOrFolder
    {
        private string name;
        private bool isFolder;
        private Int64 size;

        [XmlAttribute]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [XmlAttribute]
        public bool IsFolder
        {
            get { return isFolder; }
            set { isFolder = value; }
        }

        [XmlAttribute]
        public Int64 Size
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor. It starts the entry as a file
        /// with an empty name and zero size.
        /// </summary>
        public FileOrFolder() : base()
        {
            this.Name = String.Empty;
            this.IsFolder = false;
            this.Size = 0;
        }

        /// <summary>
        /// Size stays 0, so an entry built this way reports no size unless Size is set later.
        /// </summary>
        public FileOrFolder(string name, bool isFolder)
        {
            this.Name = name;
            this.IsFolder = isFolder;
            this.Size = 0;
        }

        public FileOrFolder(string name, bool isFolder, Int64 ld)
        {

            this.Name = name;
            this.IsFolder = isFolder;
            this.Size = ld;
        }
    }
}

using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace RENRILIO.FENDABEX.WMI.Virtualization
{
    #region VmInstance

	/// <summary>
	/// VmInstance class that contains the VM's metadata.
	/// </summary>
    [XmlRoot(ElementName = "VmInstance", IsNullable = false)]
    public class VmInstance
    {       
        /// <summary>
        /// Starts empty rather than null, so a new instance writes SnapId="" instead of leaving the
        /// attribute out.
        /// </summary>
        private string snapid = string.Empty;
        private bool isusersnap = false;


        /// <summary>
		/// Property to represent the snap id.
		/// </summary>
    	[XmlAttribute]
    	public string SnapId
    	{
      		get { return snapid; }
      		set { snapid = value; }
    	}


		/// <summary>
		/// Property to represent whether it is user snapshot or offline merge snap.
		/// </summary>
    	public bool IsUserSnap
    	{
      		get { return isusersnap; }
      		set { isusersnap = value; }
    	}
    }
    #endregion  // VmInstance

    #region VhdInfo
    /// <summary>
    /// One virtual disk file and its size, ids, controller location and snapshot flags, all written
    /// as XML attributes.
    /// </summary>
    [XmlRoot(ElementName = "VhdInfo", IsNullable = false)]
    public class VhdInfo
    {
        private string vhdFilePath = string.Empty;
        private ulong vhdSize;
        private string id = string.Empty;
        private string uniqueID = string.Empty;
        private string controller_number = string.Empty;
        private string controller_type = string.Empty;
        private string controller_address = string.Empty;
        /// <summary>
        /// The default constructor does not set snapid or isusersnap, so they keep these field
        /// initial values.
        /// </summary>
        private string snapid = string.Empty;
        private bool isusersnap = false;

        /// <summary>
		/// Default constructor.
		/// </summary>
        public VhdInfo()
        {
            VhdFilePath = string.Empty;
            VhdSize = 0;
            id = string.Empty;
            uniqueID = string.Empty;
            controller_number = string.Empty;
            controller_type = string.Empty;
            controller_address = string.Empty;
        }

		/// <summary>
		/// Overloaded constructor to initialize Vhd file path and size and its id and unique id
		/// </summary>
		/// <param name="filePath">Path of the Vhd file.</param>
		/// <param name="size">Size of the Vhd file.</param>
        /// <param name="id">vhd file id</param>
        /// <param name="uniqueid">vhd file unique id</param>
        public VhdInfo(string filePath, ulong size, string id, string uniqueid)
        {
            VhdFilePath = filePath;
            VhdSize = size;
            ID = id;
            UniqueID = uniqueid;
            controller_number = string.Empty;
            controller_type = string.Empty;
            controller_address = string.Empty;
        }

        /// <summary>
		/// Property to represent VHD file path.
		/// </summary>
		[XmlAttribute]
        public string VhdFilePath
        {
            get
            {
                return vhdFilePath;
            }
            set
            {
                vhdFilePath = value;
            }
        }

        /// <summary>
		/// Property to represent VHD file size.
		/// </summary>
        [XmlAttribute]
        public ulong VhdSize
        {
            get
            {
                return vhdSize;
            }
            set
            {
                vhdSize = value;
            }
        }
        
        /// <summary>
        /// Property to represent database vhd file id
        /// </summary>
        [XmlAttribute]
        public string ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// Property to represent database vhd file unique id
        /// </summary>
        [XmlAttribute]
        public string UniqueID
        {
            get
            {
                return uniqueID;
            }
            set
            {
                uniqueID = value;
            }
        }

        /// <summary>
        /// Parent controller number the vhd/vhdx file is attached to.
        /// </summary>
        [XmlAttribute]
        public string VhdControllerNumber
        {
            get
            {
                return controller_number;
            }
            set
            {
                controller_number = value;
            }
        }

        /// <summary>
        /// Parent controller type the vhd/vhdx file is attached to.
        /// </summary>
        [XmlAttribute]
        public string VhdControllerType
        {
            get
            {
                return controller_type;
            }
            set
            {
                controller_type = value;
            }
        }

        /// <summary>
        /// Parent controller address the vhd/vhdx is attached to.
        /// </summary>
        [XmlAttribute]
        public string VhdControllerAddress
        {
            get
            {
                return controller_address;
            }
            set
            {
                controller_address = value;
            }
        }


		/// <summary>
		/// Property to represent snap id.
		/// </summary>
    	[XmlAttribute]
    	public string SnapId
    	{
      		get { return snapid; }
      		set { snapid = value; }
    	}


		/// <summary>
		/// Property to represent whether it is user snapshot or offline merge snap.
		/// </summary>
        [XmlAttribute]
    	public bool IsUserSnap
    	{
      		get { return isusersnap; }
      		set { isusersnap = value; }
    	}


        /// <summary>
        /// Sets the specified vhd file controller information.
        /// </summary>
        /// <param name="controller_number">Parent controller number.</param>
        /// <param name="controller_type">Parent controller type.</param>
        /// <param name="controller_address">Parent controller address.</param>
        public void SetVhdControllerInfo( string controller_number, string controller_type, string controller_address )
        {
            this.controller_number = controller_number;
            this.controller_type = controller_type;
            this.controller_address = controller_address;
        }
    }
    #endregion  // VhdInfo
    
    #region VmElementMapping
    /// <summary>
    /// Maps a restore source to a destination, with ElementType saying what kind of element is
    /// being mapped.
    /// </summary>
    [XmlRoot(ElementName = "VmElementMapping", IsNullable = false)]
    public class VmElementMapping
    {
        private string restoreSource = string.Empty;
        private string restoreDestination = string.Empty;
        private string elementType = string.Empty;

        [XmlAttribute]
        public string RestoreSource
        {
            get
            {
                return restoreSource;
            }
            set
            {
                restoreSource = value;
            }
        }
        [XmlAttribute]
        public string RestoreDestination
        {
            get
            {
                return restoreDestination;
            }
            set
            {
                restoreDestination = value;
            }
        }
        [XmlAttribute]
        public string ElementType
        {
            get
            {
                return elementType;
            }
            set
            {
                elementType = value;
            }
        }
    }
    #endregion VmElementMapping

    #region ChildVhdFile
    [XmlRoot(ElementName="ChildVhdFile", IsNullable=false)]
    public class ChildVhdFile
    {
        private string file = string.Empty;

        [XmlAttribute]
        public string File
        {
            get
            {
                return file;
            }
            set
            {
                file = value;
            }
        }
    }
    #endregion // ChildVhdFile

    #region IncrInfo

    /// <summary>
    /// Holds the list of child disk files for an incremental backup.
    /// </summary>
    [XmlRoot(ElementName = "IncrInfo", IsNullable = false)]
    public class IncrInfo
    {
        /// <summary>
        /// There is no initializer, so this stays null until it is assigned or loaded. Callers must
        /// check for null before adding to it.
        /// </summary>
        private List<ChildVhdFile> avhdFileList;

        [XmlArray]
        public List<ChildVhdFile> AvhdFileList
        {
            get
            {
                return avhdFileList;
            }
            set
            {
                avhdFileList = value;
            }
        }
    }
    #endregion  // IncrInfo

    #region VhdMap
    /// <summary>
    /// Links a child disk file to its parent, along with the ids, size, controller location,
    /// snapshot flags and changed-extent data for that child.
    /// </summary>
    [XmlRoot(ElementName = "VhdMap", IsNullable = false)]
    public class VhdMap
    {
        private string parent = string.Empty;
        private string child = string.Empty;
        private string controller_number = string.Empty;
        private string controller_type = string.Empty;
        private string controller_address = string.Empty;
        private string id = string.Empty;
        private string uniqueid = string.Empty;
        private ulong size = 0;
        private string snapid = string.Empty;
        private bool isusersnap = false;
        private string diskInstanceId = string.Empty;
        /// <summary>
        /// Null means there are no inline extents. A loaded map may instead name a file in
        /// RCTExtentsFile.
        /// </summary>
        private List<RCTExtents> rctExtentsList = null;
        /// <summary>
        /// Unlike the other string fields, this defaults to null, so the attribute is left out
        /// until a file name is set.
        /// </summary>
        private string rctExtentsFile = null;
        
        /// <summary>
        /// The extents are written as a wrapped RCTExtentsList element containing one RCTExtents
        /// item per changed range.
        /// </summary>
        [XmlArray]
        public List<RCTExtents> RCTExtentsList
        {
            get
            {
                return rctExtentsList;
            }
            set
            {
                rctExtentsList = value;
            }
        }

        /// <summary>
        /// Parent vhd/vhdx file name.
        /// </summary>
        [XmlAttribute]
        public string Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }

        /// <summary>
        /// Child vhd/vhdx file name.
        /// </summary>
        [XmlAttribute]
        public string Child
        {
            get
            {
                return child;
            }
            set
            {
                child = value;
            }
        }

		/// <summary>
		/// Vhd file id in database.
		/// </summary>
		[XmlAttribute]
        public string ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        
        /// <summary>
		/// Vhd file unique id in database.
		/// </summary>
		[XmlAttribute]
        public string UniqueID
        {
            get
            {
                return uniqueid;
            }
            set
            {
                uniqueid = value;
            }
        }

        /// <summary>
		/// Size of the child vhd/vhdx file.
		/// </summary>
		[XmlAttribute]
        public ulong Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
            }
        }

        /// <summary>
        /// Parent controller number the vhd/vhdx file is attached to.
        /// </summary>
        [XmlAttribute]
        public string VhdControllerNumber
        {
            get
            {
                return controller_number;
            }
            set
            {
                controller_number = value;
            }
        }

        /// <summary>
        /// Parent controller type the vhd/vhdx file is attached to.
        /// </summary>
        [XmlAttribute]
        public string VhdControllerType
        {
            get
            {
                return controller_type;
            }
            set
            {
                controller_type = value;
            }
        }

        /// <summary>
        /// Parent controller address the vhd/vhdx is attached to.
        /// </summary>
        [XmlAttribute]
        public string VhdControllerAddress
        {
            get
            {
                return controller_address;
            }
            set
            {
                controller_address = value;
            }
        }

        /// <summary>
		/// Property to represent snap id.
		/// </summary>
        [XmlAttribute]
    	public string SnapId
    	{
      		get { return snapid; }
      		set { snapid = value; }
    	}

        /// <summary>
		/// Property to represent whether it is user snapshot or offline merge snap.
		/// </summary>
        [XmlAttribute]
    	public bool IsUserSnap
    	{
      		get { return isusersnap; }
      		set { isusersnap = value; }
    	}

        /// <summary>
        /// Disk instance id of the vhd/vhdx file.
        /// </summary>
        [XmlAttribute]
        public string DiskInstanceId
        {
            get
            {
                return diskInstanceId;
            }
            set
            {
                diskInstanceId = value;
            }
        }

        /// <summary>
        /// File holding the changed extents of the vhd/vhdx file.
        /// </summary>
        [XmlAttribute]
        public string RCTExtentsFile
        {
            get
            {
                return rctExtentsFile;
            }
            set
            {
                rctExtentsFile = value;
            }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public VhdMap()
        {
            child = string.Empty;
            id= string.Empty;
            uniqueid = string.Empty;
            size = 0;
            parent = string.Empty;
            controller_number = string.Empty;
            controller_type = string.Empty;
            controller_address = string.Empty;
            diskInstanceId = string.Empty;
            // Kept null so that a new map writes no RCTExtentsFile attribute.
            rctExtentsFile = null;
        }

        /// <summary>
        /// Overloaded constructor.
        /// </summary>
        /// <param name="child">Child vhd/vhdx file.</param>
        /// <param name="id">Identifier for referring the child vhd in the database table.</param>
        /// <param name="uniqueid">Unique identifier for referring the child vhd in the database table.</param>
        /// <param name="size">Child vhd file size.</param>
        /// <param name="parent">Parent vhd/vhdx file.</param>
        /// <param name="diskInstanceId">Disk instance id of the child vhd/vhdx file.</param>
        public VhdMap( string child, string id, string uniqueid, ulong size, string parent, string diskInstanceId)
        {
            this.child = child;
            this.id = id;
            this.uniqueid = uniqueid;
            this.size = size;
            this.parent = parent;
            controller_number = string.Empty;
            controller_type = string.Empty;
            controller_address = string.Empty;
            this.diskInstanceId = diskInstanceId;
            rctExtentsFile = null;
        }

        /// <summary>
        /// Set the controller info of the Vhd/vhdx file in the VhdMap structure.
        /// </summary>
        /// <param name="controller_number">Parent controller number.</param>
        /// <param name="controller_type">Parent controller type.</param>
        /// <param name="controller_address">Parent controller address.</param>
        public void SetControllerInfo( string controller_number, string controller_type, string controller_address )
        {
            this.controller_number = controller_number;
            this.controller_type = controller_type;
            this.controller_address = controller_address;
        }
    }
    #endregion  // VhdMap
    
    #region RestoreMap
    /// <summary>
    /// Pairs a restore source with its destination, with no element type. VmElementMapping is the
    /// form that adds a type.
    /// </summary>
    [XmlRoot(ElementName = "RestoreMap", IsNullable = false)]
    public class RestoreMap
    {
        private string restoreSource = string.Empty;
        private string restoreDestination = string.Empty;
        
        [XmlAttribute]
        public string RestoreSource
        {
            get
            {
                return restoreSource;
            }
            set
            {
                restoreSource = value;
            }
        }
        [XmlAttribute]
        public string RestoreDestination
        {
            get
            {
                return restoreDestination;
            }
            set
            {
                restoreDestination = value;
            }
        }
    }
    #endregion RestoreMap

    #region RenamedFileNames
    /// <summary>
    /// Pairs a file's original name with the name it was renamed to.
    /// </summary>
    [XmlRoot(ElementName = "RenamedFileNames", IsNullable = false)]
    public class RenamedFileNames
    {
        private string originalfilename = string.Empty;
        private string renamedfilename = string.Empty;
        
        [XmlAttribute]
        public string OriginalFileName
        {
            get
            {
                return originalfilename;
            }
            set
            {
                originalfilename = value;
            }
        }
        [XmlAttribute]
        public string RenamedFileName
        {
            get
            {
                return renamedfilename;
            }
            set
            {
                renamedfilename = value;
            }
        }
    }
    #endregion RenamedFileNames

    #region RCTExtents
    /// <summary>
    /// Represents a list of extents in a file that are changed since the last backup
    /// </summary>
     [XmlRoot(ElementName = "RCTExtents", IsNullable = false)]
    public class RCTExtents
    {
         private ulong offset;
         /// <summary>
         /// Both values are ulong, so a negative value in the XML fails to load. Their sum is not
         /// checked for overflow.
         /// </summary>
         private ulong length;
        
         /// <summary>
        /// Offset to the start of the changed extent in the file
        /// </summary>
        [XmlAttribute]
        public ulong Offset
        {
            get
            {
                return offset;
            }
            set
            {
                offset = value;
            }
        }
        /// <summary>
        /// Length of the extent
        /// </summary>
        [XmlAttribute]
        public ulong Length
        {
            get
            {
                return length;
            }
            set
            {
                length = value;
            }
        }
    }
    #endregion  // RCTExtents

    #region FilePath

    /// <summary>
    /// Wraps a single path so that it can be written as an element with an attribute.
    /// </summary>
    [XmlRoot(ElementName = "FilePath", IsNullable = false)]
    public class FilePath
    {
        private string filePathName = string.Empty;

        [XmlAttribute]
        public string FilePathName
        {
            get
            {
                return filePathName;
            }
            set
            {
                filePathName = value;
            }
        }
    }
    #endregion

}	// namespace RENRILIO.FENDABEX.WMI.Virtualization

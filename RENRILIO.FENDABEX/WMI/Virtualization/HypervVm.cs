/*
 * Describes one Hyper-V virtual machine as an XML-serializable object built on ClusterGroup,
 * carrying its identity, state, storage roots, file and disk lists, incremental-backup data and
 * restore mappings. Each XML-visible property has a matching ShouldSerialize method that
 * XmlSerializer consults, and each of these reads the inherited SerialisedAttributes collection,
 * so a caller can narrow output to a named subset. Several values are derived from the mapping
 * lists rather than stored: whether the VM is incremental or redirected, the target disk and the
 * target configuration directory. AddVmPropToVmList matches this VM against another list and
 * copies its cluster placement onto the matching entry.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;
using System.IO;
using RENRILIO.FENDABEX.WMI.MSCluster;
using RENRILIO.FENDABEX.WMI.HyperV;
using RENRILIO.FENDABEX.Common;

namespace RENRILIO.FENDABEX.WMI.Virtualization {
    [XmlRoot(ElementName = "HypervVm", IsNullable = false)]
    public class HypervVm : ClusterGroup {
        /// <summary>
        /// AddVmPropToVmList compares this with the length of VmGuidName. A GUID in its hyphenated
        /// text form is 36 characters, so a shorter value is treated as lacking a full identifier,
        /// and matching falls back to names.
        /// </summary>
        public const int GuidNameLength = 36;
        public const string VirtualMachineClusterResourcePrependString = "Virtual Machine ";

		private string vmName = string.Empty;
        /// <summary>
        /// vmState and vmStateStr are separate fields, and nothing in this class derives one from
        /// the other, so each has to be set on its own.
        /// </summary>
        private HypervVmState vmState = HypervVmState.Unknown;
        private string vmStateStr = string.Empty;
        private string vmStorage = string.Empty;
        private string vmVersion = string.Empty;
        private string os = string.Empty;
        private string fqdn = string.Empty;
        private string operationType = string.Empty;
        private string externalDataRoot = string.Empty;
        private string snapshotDataRoot = string.Empty;
        private string baseVhdRoot = string.Empty;
		private string path = string.Empty;
        private string configXmlFile = string.Empty;
        private string targetBaseConfigDirectory = string.Empty;
        private string targetBaseVHD = string.Empty;

        /// <summary>
        /// The list fields start as null, not empty. XmlSerializer writes nothing for a null list,
        /// and the derived properties below check for null before looking inside.
        /// </summary>
        private List<string> fileList = null;
        private List<FilePath> configFilesList = null;
        private List<VhdInfo> vhdList = null; 
        /// <summary>
        /// This is a stored flag only. IsIncremental does not read it and looks at vmIncrInfo's
        /// file list instead.
        /// </summary>
        private bool enableIncremental = false;
        private string backupLevel = string.Empty;

        private IncrInfo vmIncrInfo = null;
        private List<RestoreMap> restoreMapList = null;
        private List<RenamedFileNames> renamedFileNamesList = null;
        private List<VmElementMapping> vmElementMappingList = null;

        private List<VhdMap> vmVHDMapList = null;

        private bool hasPassthroughDisks = false;
        private bool hasSharedDisks = false;

        private string vmGroupName = string.Empty;
        private string vmGroupId = string.Empty;
        private string snapshotCollectionPath = string.Empty;
        private string rctCollectionPath = string.Empty;

        /// <summary>
        /// The key/value entries are kept as a list, a shape XmlSerializer can write, unlike
        /// IDictionary types. Nothing here rejects duplicate keys.
        /// </summary>
        private List<StringToStringMapEntry> rctidmap = null;

        private HypervVmCheckpointStatus chkPointStatus = HypervVmCheckpointStatus.Unknown_chkpoint;
        /// <summary>
        /// Two properties, CheckpointConsistencyLevelStr and CheckpointConsistencyLevel, share this
        /// one field, so writing either one changes what both read.
        /// </summary>
        private HypervVmCheckpointConsistencyLevel checkpointConsistencyLevel = HypervVmCheckpointConsistencyLevel.vm_application_consistent;

        private string recoverySnapshotId = string.Empty;
        private HypervRCTExtentsStatus extentsStatus = HypervRCTExtentsStatus.Unknown;

		[XmlAttribute]	
        public string VmName 
        {
			get {
			    return vmName;
			}
			set {
			    vmName = value;
			}
		}
        
        /// <summary>
        /// XmlSerializer calls ShouldSerialize followed by the property name to decide whether to
        /// write that member. Each such method in this class returns true when SerialisedAttributes
        /// is null or empty, meaning write everything. Otherwise it returns true only when the
        /// collection holds the property name string given here, so renaming a property without
        /// changing its string drops it from filtered output.
        /// </summary>
        public bool ShouldSerializeVmName()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("VmName") == true)) ;
        }
		
        [XmlAttribute]
        public bool HasSharedDisks
        {
            get
            {
                return hasSharedDisks;
            }
            set
            {
                hasSharedDisks = value;
            }
        }
        
        public bool ShouldSerializeHasSharedDisks()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("HasSharedDisks") == true)) ;
        }

        [XmlAttribute]
        public bool HasPassthroughDisks
        {
            get
            {
                return hasPassthroughDisks;
            }
            set
            {
                hasPassthroughDisks = value;
            }
        }
        
        public bool ShouldSerializeHasPassthroughDisks()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("HasPassthroughDisks") == true)) ;
        }

        [XmlAttribute]
        public string VMStateStr
        {
            get
            {
                return vmStateStr;
            }
            set
            {
                vmStateStr = value;
            }
        }
        
        public bool ShouldSerializeVMStateStr()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("VMStateStr") == true)) ;
        }

        [XmlAttribute]
        public string VMStorage
        {
            get
            {
                return vmStorage;
            }
            set
            {
                vmStorage = value;
            }
        }
        
        public bool ShouldSerializeVMStorage()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("VMStorage") == true)) ;
        }

        [XmlAttribute]
        public string VMVersion
        {
            get
            {
                return vmVersion;
            }
            set
            {
                vmVersion = value;
            }
        }
        
        public bool ShouldSerializeVMVersion()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("VMVersion") == true)) ;
        }

        [XmlAttribute]
        public string RecoverySnapshotId
        {
            get
            {
                return recoverySnapshotId;
            }
            set
            {
                recoverySnapshotId = value;
            }
        }
        
        public bool ShouldSerializeRecoverySnapshotId()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("RecoverySnapshotId") == true)) ;
        }


        [XmlAttribute]
        public string OS
        {
            get
            {
                return os;
            }
            set
            {
                os = value;
            }
        }
        
        public bool ShouldSerializeOS()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("OS") == true)) ;
        }

        [XmlAttribute]
        public string FQDN
        {
            get
            {
                return fqdn;
            }
            set
            {
                fqdn = value;
            }
        }
        
        public bool ShouldSerializeFQDN()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("FQDN") == true)) ;
        }

        [XmlAttribute]
        public string OperationType
        {
            get
            {
                return operationType;
            }
            set
            {
                operationType = value;
            }
        }
        
        public bool ShouldSerializeOperationType()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("OperationType") == true)) ;
        }

        [XmlAttribute]
        public string ExternalDataRoot
        {
            get
            {
                return externalDataRoot;
            }
            set
            {
                externalDataRoot = value;
            }
        }
        
        public bool ShouldSerializeExternalDataRoot()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("ExternalDataRoot") == true)) ;
        }

        [XmlAttribute]
        public string SnapshotDataRoot
        {
            get
            {
                return snapshotDataRoot;
            }
            set
            {
                snapshotDataRoot = value;
            }
        }
        
        public bool ShouldSerializeSnapshotDataRoot()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("SnapshotDataRoot") == true)) ;
        }

        [XmlAttribute]
        public string BaseVhdRoot
        {
            get
            {
                return baseVhdRoot;
            }
            set
            {
                baseVhdRoot = value;
            }
        }
        
        public bool ShouldSerializeBaseVhdRoot()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("BaseVhdRoot") == true)) ;
        }

        [XmlAttribute]
        public string ConfigXmlFile
        {
            get
            {
                return configXmlFile;
            }
            set
            {
                configXmlFile = value;
            }
        }
        
        public bool ShouldSerializeConfigXmlFile()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("ConfigXmlFile") == true)) ;
        }

        [XmlAttribute]
        public string BackupLevel
        {
            get
            {
                return backupLevel;
            }
            set
            {
                backupLevel = value;
            }
        }
        
        public bool ShouldSerializeBackupLevel()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("BackupLevel") == true)) ;
        }

		[XmlAttribute]	
        public string Path {
			get {
			    return path;
			}
			set {
			    path = value;
			}
		}

        public bool ShouldSerializePath()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("Path") == true)) ;
        }

        /// <summary>
        /// XmlElement on a list writes each string as its own repeated FileList element with no
        /// wrapper. The XmlArray lists below are instead wrapped in a single container element.
        /// </summary>
        [XmlElement]
        public List<string> FileList {
            get 
            {
                return fileList;
            }
            set 
            {
                fileList = value;
            }
        }

        public bool ShouldSerializeFileList()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("FileList") == true)) ;
        }

		[XmlArray]	
        public List<FilePath> ConfigFilesList {
			get {
                return configFilesList;
			}
			set {
                configFilesList = value;
			}
		}

        public bool ShouldSerializeConfigFilesList()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("ConfigFilesList") == true)) ;
        }
        
		[XmlArray]	
        public List<StringToStringMapEntry> RctIdsMap {
			get {
                return rctidmap;
			}
			set {
                rctidmap = value;
			}
		}

        public bool ShouldSerializeRctIdsMap()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("RctIdsMap") == true)) ;
        }
		
        /// <summary>
        /// Like FileList, this is written as one VhdList element per entry, not wrapped.
        /// </summary>
        [XmlElement]
        public List<VhdInfo> VhdList 
        {
			get {
			    return vhdList;
			}
			set {
			    vhdList = value;
			}
		}

        public bool ShouldSerializeVhdList()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("VhdList") == true)) ;
        }
		
        [XmlArray]
        public List<VhdMap> VmVhdMapList
        {
			get {
			    return vmVHDMapList;
			}
			set {
			    vmVHDMapList = value;
			}
		}

        public bool ShouldSerializeVmVhdMapList()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("VmVhdMapList") == true)) ;
        }

        [XmlAttribute]
        public HypervVmState VmState
        {
            get
            {
                return vmState;
            }
            set
            {
                vmState = value;
            }
        }

        public bool ShouldSerializeVmState()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("VmState") == true)) ;
        }
        
        [XmlAttribute]
        public bool EnableIncremental
        {
            get
            {
                return enableIncremental;
            }
            set
            {
                enableIncremental = value;
            }
        }

        public bool ShouldSerializeEnableIncremental()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("EnableIncremental") == true)) ;
        }

        /// <summary>
        /// There is no setter. Each read rescans restoreMapList through findTargetBaseVHD, so the
        /// value follows the current mappings.
        /// </summary>
        [XmlAttribute]
        public string TargetBaseVHD
        {
            get
            {
                return findTargetBaseVHD();
            }
        }
        
        public bool ShouldSerializeTargetBaseVHD()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("TargetBaseVHD") == true)) ;
        }

        [XmlAttribute]
        public string TargetBaseConfigDirectory
        {
            get
            {
                // This is a lazy lookup. An empty field is filled from the element mappings on
                // first read and reused afterwards, so later edits to VmElementMappingList do not
                // change a non-empty result. If no mapping matches, the field stays empty and the
                // search repeats on the next read. Reading this during serialization fills the
                // field as a side effect.
                if (String.IsNullOrEmpty(targetBaseConfigDirectory))
                {
                    targetBaseConfigDirectory = findTargetBaseConfigDirectory();
                }
                return targetBaseConfigDirectory;
            }
            set
            {
                targetBaseConfigDirectory = value;
            }
        }
        
        public bool ShouldSerializeTargetBaseConfigDirectory()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("TargetBaseConfigDirectory") == true)) ;
        }


        /// <summary>
        /// This is written as a nested element. When it is null nothing is written, and
        /// IsIncremental reads false.
        /// </summary>
        [XmlElement]
        public IncrInfo VmIncrInfo
        {
            get
            {
                return vmIncrInfo;
            }
            set
            {
                vmIncrInfo = value;
            }
        }
        
        public bool ShouldSerializeVmIncrInfo()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("VmIncrInfo") == true)) ;
        }
        

        /// <summary>
        /// This feeds the TargetBaseConfigDirectory lookup, which uses the first entry whose type
        /// is VM Configuration.
        /// </summary>
        [XmlArray]	
        public List<VmElementMapping> VmElementMappingList {
			get {
			    return vmElementMappingList;
			}
			set {
			    vmElementMappingList = value;
			}
		}

        public bool ShouldSerializeVmElementMappingList()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("VmElementMappingList") == true)) ;
        }

        /// <summary>
        /// Any entry here turns IsRedirectedRestore on, and the list feeds both FindDestination and
        /// the TargetBaseVHD lookup.
        /// </summary>
        [XmlArray]	
        public List<RestoreMap> RestoreMapList {
			get {
			    return restoreMapList;
			}
			set {
			    restoreMapList = value;
			}
		}

        public bool ShouldSerializeRestoreMapList()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("RestoreMapList") == true)) ;
        }

        [XmlArray]
        public List<RenamedFileNames> RenamedFileNamesList
        {
            get
            {
                return renamedFileNamesList;
            }
            set
            {
                renamedFileNamesList = value;
            }
        }
        
        public bool ShouldSerializeRenamedFileNamesList()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("RenamedFileNamesList") == true)) ;
        }

        [XmlIgnore]
        public bool IsIncremental 
        {
            get
            {
                // This is true only when incremental info exists and its child disk list has at
                // least one entry. A null vmIncrInfo, or a null or empty list, counts as not
                // incremental. XmlIgnore keeps this derived value out of the XML.
                if (null != vmIncrInfo && null != vmIncrInfo.AvhdFileList && vmIncrInfo.AvhdFileList.Count > 0)
                    return true;
                else
                    return false;
            }
        }

        [XmlIgnore]
        public bool IsRedirectedRestore
        {
            get
            {
                // A single restore mapping is enough to mark the restore as redirected. A null or
                // empty list means it is not.
                if (null != restoreMapList && restoreMapList.Count > 0)
                    return true;
                else
                    return false;
            }
        }
        
        [XmlAttribute]
        public string VmGroupName 
        {
			get 
            {
			    return vmGroupName;
			}
			set 
            {
			    vmGroupName = value;
			}
		}

        public bool ShouldSerializeVmGroupName()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("VmGroupName") == true)) ;
        }

        [XmlAttribute]
        public string VmGroupId 
        {
			get 
            {
			    return vmGroupId;
			}
			set 
            {
			    vmGroupId = value;
			}
		}

        public bool ShouldSerializeVmGroupId()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("VmGroupId") == true)) ;
        }

        [XmlAttribute]
        public string SnapshotCollectionPath
        {
            get
            {
                return snapshotCollectionPath;
            }
            set
            {
                snapshotCollectionPath = value;
            }
        }
        
        public bool ShouldSerializeSnapshotCollectionPath()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("SnapshotCollectionPath") == true)) ;
        }

        [XmlAttribute]
        public string RctCollectionPath
        {
            get
            {
                return rctCollectionPath;
            }
            set
            {
                rctCollectionPath = value;
            }
        }
        
        public bool ShouldSerializeRctCollectionPath()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("RctCollectionPath") == true)) ;
        }


        [XmlAttribute]
        public HypervVmCheckpointStatus ChkPointStatus
        {
            get
            {
                return chkPointStatus;
            }
            set
            {
                chkPointStatus = value;
            }
        }

        public bool ShouldSerializeChkPointStatus()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("ChkPointStatus") == true)) ;
        }

        [XmlAttribute]
        public HypervRCTExtentsStatus ExtentsStatus
        {
            get
            {
                return extentsStatus;
            }
            set
            {
                extentsStatus = value;
            }
        }
        
        public bool ShouldSerializeExtentsStatus()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("ExtentsStatus") == true)) ;
        }
	
        [XmlAttribute]
        public string CheckpointConsistencyLevelStr
        {
            get
            {
                // Any enum value other than the two named ones, including vm_unknown_consistent
                // itself, reads back as the text vm_unknown_consistent.
                if (this.checkpointConsistencyLevel == HypervVmCheckpointConsistencyLevel.vm_application_consistent)
                {
                    return "vm_application_consistent";
                }
                else if (this.checkpointConsistencyLevel == HypervVmCheckpointConsistencyLevel.vm_crash_consistent)
                {
                    return "vm_crash_consistent";
                }
                else
                {
                    return "vm_unknown_consistent";
                }
            }
            set
            {
                // The comparison is exact and case-sensitive. For example, "VM_CRASH_CONSISTENT",
                // null or any other unrecognised text all fall through to vm_unknown_consistent.
                if (value == "vm_application_consistent")
                {
                    this.checkpointConsistencyLevel = HypervVmCheckpointConsistencyLevel.vm_application_consistent;
                }
                else if (value == "vm_crash_consistent")
                {
                    this.checkpointConsistencyLevel = HypervVmCheckpointConsistencyLevel.vm_crash_consistent;
                }
                else
                {
                    this.checkpointConsistencyLevel = HypervVmCheckpointConsistencyLevel.vm_unknown_consistent;
                }
            }
        }

        public bool ShouldSerializeCheckpointConsistencyLevelStr()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("CheckpointConsistencyLevelStr") == true)) ;
        }

        [XmlAttribute]
        public HypervVmCheckpointConsistencyLevel CheckpointConsistencyLevel
        {
            get
            {
                return this.checkpointConsistencyLevel;
            }
            set
            {
                this.checkpointConsistencyLevel = value;
            }
        }

        public bool ShouldSerializeCheckpointConsistencyLevel()
        {
            return ((SerialisedAttributes == null) || (SerialisedAttributes.Count == 0) || (SerialisedAttributes.Contains("CheckpointConsistencyLevel") == true)) ;
        }

        /// <summary>
        /// Returns the destination of the first restore mapping whose source matches the given
        /// path, ignoring case. It returns an empty string when the list is null or holds no match.
        /// source must not be null, since it is upper-cased before the comparison.
        /// </summary>
        public string FindDestination(string source)
        {
            string destination = string.Empty;

            if (null != restoreMapList)
            {
                foreach (RestoreMap rm in restoreMapList)
                {
                    // Both sides are upper-cased first, so D:\VM\Disk.vhdx matches a mapping
                    // source of d:\vm\disk.VHDX. The first match wins, and the break skips any
                    // later entries for the same source.
                    if (rm.RestoreSource.ToUpper().Equals(source.ToUpper()))
                    {
                        destination = rm.RestoreDestination;
                        break;
                    }
                }
            }

            return destination;
        }

        /// <summary>
        /// Picks the destination of the first restore mapping whose source has a vhd or vhdx
        /// extension, ignoring case. It returns an empty string when there is none or the list is
        /// null.
        /// </summary>
        private string findTargetBaseVHD()
        {
            string targetVHD = string.Empty;

            if (null != restoreMapList)
            {
                foreach (RestoreMap rm in restoreMapList)
                {
                    // The extension is whatever follows the last dot. For example,
                    // E:\vms\web.01\os.VHDX splits into three pieces and yields VHDX, which
                    // matches. E:\vms\os.avhdx yields avhdx, which does not.
                    string[] splitArray = rm.RestoreSource.Split(new Char[] {'.'});
                    int arrayLength = splitArray.GetLength(0);
                    // A source with no dot gives a single piece and has no extension, so it is
                    // skipped.
                    if (arrayLength < 2)
                        continue;
                    string extn = splitArray[arrayLength -1];
                    if (extn.ToUpper().Equals("VHD") || extn.ToUpper().Equals("VHDX"))
                    {
                        targetVHD = rm.RestoreDestination;
                        break;
                    }
                }
            }

            return targetVHD;
        }

        /// <summary>
        /// Returns the destination of the first element mapping of the configuration type, or an
        /// empty string when none matches or the list is null.
        /// </summary>
        private string findTargetBaseConfigDirectory()
        {
            string configDirectory = string.Empty;

            if (null != vmElementMappingList)
            {
                foreach (VmElementMapping vem in vmElementMappingList)
                {
                    // The == comparison is ordinal and case-sensitive, so an ElementType of "vm
                    // configuration" or one with extra spaces does not match.
                    if (vem.ElementType == "VM Configuration")
                    {
                        configDirectory = vem.RestoreDestination;
                        break;
                    }
                }
            }

            return configDirectory;
        }

        /// <summary>
        /// Looks for this VM in targetVmList and, on the first match, copies its cluster group,
        /// cluster resource and owner node onto that entry. It returns whether a match was found,
        /// and an empty list returns false. The entries are changed in place; the list itself is
        /// not reassigned even though it is passed by ref.
        /// </summary>
        public bool AddVmPropToVmList(ref List<HypervVm> targetVmList)
        {
            Logging log = Logging.LogCreate();

            log.Debug(String.Format("===> AddVmPropToVmList"));
            bool foundVm = false;

            foreach (HypervVm targetVm in targetVmList)
            {
                // An entry without a full-length GUID is matched by name instead, and its VmName
                // must not be null here. For example, an entry with VmGuidName "" and VmName
                // "SQL01" matches this VM when vmName is "sql01", and then receives this VM's
                // GUID.
                if (String.IsNullOrWhiteSpace(targetVm.VmGuidName) || targetVm.VmGuidName.Length < HypervVm.GuidNameLength)
                {
                    string targetName = targetVm.VmName.ToLower();
                    // The lower-cased entry name is tested against the cluster group name first,
                    // then the VM name. A blank name on this side skips that test instead of
                    // matching an empty entry name.
                    if ((!String.IsNullOrWhiteSpace(this.CsvGroupName) && targetName.Equals(this.CsvGroupName.ToLower()))
                        || (!String.IsNullOrWhiteSpace(vmName) && targetName.Equals(vmName.ToLower())))
                    {
                        targetVm.VmGuidName = this.VmGuidName;
                        foundVm = true;
                    }
                }
                else
                {
                    // When the entry has a full GUID, only a case-insensitive GUID comparison
                    // counts. A matching name alone does not, so two VMs with the same name but
                    // different GUIDs stay apart.
                    if (this.VmGuidName.ToLower().Equals(targetVm.VmGuidName.ToLower()))
                    {
                        foundVm = true;
                    }
                }

                // foundVm is not reset inside the loop, so this block runs once, for the first
                // match, and the break ends the scan. Later entries that would also match are left
                // untouched.
                if (foundVm)
                {
                    // Cluster placement flows one way, from this VM to the list entry; this VM's
                    // own fields are not changed.
                    targetVm.CsvGroupName = this.CsvGroupName;
                    targetVm.CsvResourceName = this.CsvResourceName;
                    targetVm.OwnerNodeName = this.OwnerNodeName;
                    log.Debug(String.Format("This VM <{0}> is in the list", targetVm.VmGuidName));
                    log.Debug(String.Format("CSVGroup:'{0}', Resource:'{1}', Owner:'{2}'", this.CsvGroupName, this.CsvResourceName,  this.OwnerNodeName));
                    break;
                }
            }
            
            log.Debug(String.Format("<=== AddVmPropToVmList"));
            return foundVm;
        }
    }
}

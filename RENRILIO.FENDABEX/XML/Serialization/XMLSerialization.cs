using System;
using System.Collections.Generic;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.WMI.Virtualization;
using System.Xml.Serialization;
using System.IO;
using System.Management;
using RENRILIO.FENDABEX.FileServer;
using FileShare = RENRILIO.FENDABEX.FileServer.FileShare;

namespace RENRILIO.FENDABEX.XML.Serialization
{
    /// <summary>
    /// Static helpers that turn cluster, file share, file list and virtual disk objects into XML
    /// strings and back with XmlSerializer, one serializer per call for the exact type named.
    /// </summary>
    public class XMLSerialization
    {
        /// <summary>
        /// Returns null when the input cannot be read as a list of HypervVm; an empty list element
        /// yields an empty list, not null.
        /// </summary>
        public static List<HypervVm> DeserializeHyperVVms(string xmlStr)
        {
            Logging.LogCreate().Debug(string.Format("===> DeserializeHyperVVms."));

            List<HypervVm> vmList = null;
            try
            {
                StringReader reader = new StringReader(xmlStr);
                XmlSerializer serializer = new XmlSerializer(typeof(List<HypervVm>));
                // Invalid or mismatched XML lands in the catch below, so the method returns null
                // rather than throwing; callers must check for null.
                vmList = (List<HypervVm>)serializer.Deserialize(reader);
            }
            catch (Exception ex)
            {
                Logging.LogCreate().Error(string.Format("Failed to create the Virtual Machine objects from the input xml string: message from windows {0}", ex.Message));
            }

            Logging.LogCreate().Debug(string.Format("<=== DeserializeHyperVVms."));
            return vmList;
        }

        /// <summary>
        /// Returns null on any parse failure, which the caller cannot tell apart from a null input
        /// string.
        /// </summary>
        public static HypervSvcInterop DeserializeHyperVInteropInfo(string xmlStr)
        {
            Logging.LogCreate().Debug(string.Format("===> DeserializeHyperVInteropInfo."));

            HypervSvcInterop sviObject = null;
            try
            {
                // The whole input XML is written to the Info log before parsing, so its size and
                // content go into the log as is.
                Logging.LogCreate().Info(string.Format("Deserialize the xml string {0} to create the Service Interop objects.", xmlStr));
                StringReader reader = new StringReader(xmlStr);
                XmlSerializer serializer = new XmlSerializer(typeof(HypervSvcInterop));
                sviObject = (HypervSvcInterop)serializer.Deserialize(reader);
            }
            catch (Exception ex)
            {
                Logging.LogCreate().Error(string.Format("Failed to create the Service Interop object from the input xml string: message from windows {0}", ex.Message));
            }

            Logging.LogCreate().Debug(string.Format("<=== DeserializeHyperVInteropInfo."));

            return sviObject;
        }
      
        /// <summary>
        /// Errors from XmlSerializer are not caught here and reach the caller, unlike the
        /// Deserialize methods that swallow them.
        /// </summary>
        public  static string SerializeFileServer(List<ClusterFileServer> fsServerList)
        {
            Logging.LogCreate().Debug(string.Format("===> SerializeFileServer."));

            //Create the serializer to serialize the object
            XmlSerializer s1 = new XmlSerializer(typeof(List<ClusterFileServer>));
            // The whole document is held in memory, so output size is bounded only by available
            // memory.
            MemoryStream memoryStream = new MemoryStream();

           //Serialize the object to memory stream to be later used by the caller program 
            s1.Serialize(memoryStream, fsServerList);
      
            //Get the current position of the stream to be set after reading the data
            long pos = memoryStream.Position;

            //Set the initial position to 0 to read the data from beginning
            memoryStream.Position = 0;

            //Create Stream reader to read from memory stream
            StreamReader sr = new StreamReader(memoryStream);

            //Read till the end and return the serialized string back to caller
            string xmlString = sr.ReadToEnd();

            //Reset the memory streem position of the memory stream
            memoryStream.Position = pos;

            Logging.LogCreate().Debug(string.Format("<=== SerializeFileServer."));

            return xmlString;
        }

        //For Smaller List Sizes when we  dont need a sophisticated style of serialization
        public static string SerializeStringList(List<string> list)
        {
            Logging.LogCreate().Debug(string.Format("===> SerializeStringList."));

            //Create the serializer to serialize the object
            XmlSerializer s1 = new XmlSerializer(typeof(List<string>));
            MemoryStream memoryStream = new MemoryStream();

            //Serialize the object to memory stream to be later used by the caller program 
            s1.Serialize(memoryStream, list);

            //Get the current position of the stream to be set after reading the data
            long pos = memoryStream.Position;

            //Set the initial position to 0 to read the data from beginning
            memoryStream.Position = 0;

            //Create Stream reader to read from memory stream
            StreamReader sr = new StreamReader(memoryStream);

            //Read till the end and return the serialized string back to caller
            string xmlString = sr.ReadToEnd();

            //Reset the memory streem position of the memory stream
            memoryStream.Position = pos;

            Logging.LogCreate().Debug(string.Format("<=== SerializeStringList."));

            return xmlString;
        }

        /// <summary>
        /// FileShare here is the alias from RENRILIO.FENDABEX.FileServer set at the top of the file,
        /// not System.IO.FileShare.
        /// </summary>
        public static string SerializeFileShareList(List<FileShare> list)
        {
            Logging.LogCreate().Debug(string.Format("===> SerializeFileShareList."));

            //Create the serializer to serialize the object
            XmlSerializer s1 = new XmlSerializer(typeof(List<FileShare>));
            MemoryStream memoryStream = new MemoryStream();

            //Serialize the object to memory stream to be later used by the caller program 
            s1.Serialize(memoryStream, list);

            //Get the current position of the stream to be set after reading the data
            long pos = memoryStream.Position;

            //Set the initial position to 0 to read the data from beginning
            memoryStream.Position = 0;

            //Create Stream reader to read from memory stream
            StreamReader sr = new StreamReader(memoryStream);

            //Read till the end and return the serialized string back to caller
            string xmlString = sr.ReadToEnd();

            //Reset the memory streem position of the memory stream
            memoryStream.Position = pos;

            Logging.LogCreate().Debug(string.Format("<=== SerializeFileShareList."));

            return xmlString;
        }

        /// <summary>
        /// Same steps as SerializeFileShareList; exceptions reach the caller without being logged.
        /// </summary>
        public static string SerializeFileOrFolderList(List<FileOrFolder> list)
        {
            Logging.LogCreate().Debug(string.Format("===> SerializeFileOrFolderList."));

            //Create the serializer to serialize the object
            XmlSerializer s1 = new XmlSerializer(typeof(List<FileOrFolder>));
            MemoryStream memoryStream = new MemoryStream();

            //Serialize the object to memory stream to be later used by the caller program 
            s1.Serialize(memoryStream, list);

            //Get the current position of the stream to be set after reading the data
            long pos = memoryStream.Position;

            //Set the initial position to 0 to read the data from beginning
            memoryStream.Position = 0;

            //Create Stream reader to read from memory stream
            StreamReader sr = new StreamReader(memoryStream);

            //Read till the end and return the serialized string back to caller
            string xmlString = sr.ReadToEnd();

            //Reset the memory streem position of the memory stream
            memoryStream.Position = pos;

            Logging.LogCreate().Debug(string.Format("<=== SerializeFileOrFolderList."));

            return xmlString;
        }

        /// <summary>
        /// Logs the failure and rethrows it, so callers see the original exception and xmlString
        /// stays empty only on the success path.
        /// </summary>
        public static string SerializeHypervVMList(List<HypervVm> list)
        {
            Logging.LogCreate().Debug(string.Format("===> SerializeHypervVMList."));

            string xmlString = string.Empty;
            try
            {
                //Create the serializer to serialize the object
                XmlSerializer s1 = new XmlSerializer(typeof(List<HypervVm>));
                MemoryStream memoryStream = new MemoryStream();

                //Serialize the object to memory stream to be later used by the caller program 
                s1.Serialize(memoryStream, list);

                //Get the current position of the stream to be set after reading the data
                long pos = memoryStream.Position;

                //Set the initial position to 0 to read the data from beginning
                memoryStream.Position = 0;

                //Create Stream reader to read from memory stream
                StreamReader sr = new StreamReader(memoryStream);

                //Read till the end and return the serialized string back to caller
                xmlString = sr.ReadToEnd();

                //Reset the memory streem position of the memory stream
                memoryStream.Position = pos;
            }
            catch(Exception ex)
            {
                Logging.LogCreate().Error(string.Format("Exception in serializing the VMs: {0}", ex.Message));
                throw;
            }
            Logging.LogCreate().Debug(string.Format("<=== SerializeHypervVMList."));

            return xmlString;
        }

        /// <summary>
        /// Pairs with DeserializeHyperVInteropInfo; the same HypervSvcInterop type must be used on
        /// both sides so element names match.
        /// </summary>
        public static string SerializeHypervInterop(HypervSvcInterop svcObject)
        {
            Logging.LogCreate().Debug(string.Format("===> SerializeHypervInterop."));

            string xmlString = string.Empty;
            try
            {
                //Create the serializer to serialize the object
                XmlSerializer s1 = new XmlSerializer(typeof(HypervSvcInterop));
                MemoryStream memoryStream = new MemoryStream();

                //Serialize the object to memory stream to be later used by the caller program 
                s1.Serialize(memoryStream, svcObject);

                //Get the current position of the stream to be set after reading the data
                long pos = memoryStream.Position;

                //Set the initial position to 0 to read the data from beginning
                memoryStream.Position = 0;

                //Create Stream reader to read from memory stream
                StreamReader sr = new StreamReader(memoryStream);

                //Read till the end and return the serialized string back to caller
                xmlString = sr.ReadToEnd();

                //Reset the memory streem position of the memory stream
                memoryStream.Position = pos;
            }
            catch (Exception ex)
            {
                Logging.LogCreate().Error(string.Format("Exception in serializing the Service Interop object: {0}", ex.Message));
                throw;
            }
            Logging.LogCreate().Debug(string.Format("<=== SerializeHypervInterop."));

            return xmlString;
        }

        /// <summary>
        /// XmlSerializer is built for List of ManagementObjectCollection; if that type cannot be
        /// handled by the serializer, the constructor throws inside the try and the method returns
        /// null.
        /// </summary>
        public static List<ManagementObjectCollection> DeserializeReferencePointsofVms(string xmlStr)
        {
            Logging.LogCreate().Debug(string.Format("===> DeserializeReferencePointsofVms."));

            List<ManagementObjectCollection> RefPointList = null;
            try
            {
                Logging.LogCreate().Info(string.Format("Deserialize the xml string {0} to create the Virtual Machine referencepoint objects.", xmlStr));
                StringReader reader = new StringReader(xmlStr);
                XmlSerializer serializer = new XmlSerializer(typeof(List<ManagementObjectCollection>));
                RefPointList = (List<ManagementObjectCollection>)serializer.Deserialize(reader);
            }
            catch (Exception ex)
            {
                Logging.LogCreate().Error(string.Format("Failed to create the Virtual Machine objects from the input xml string: message from windows {0}", ex.Message));
            }

            Logging.LogCreate().Debug(string.Format("<=== DeserializeReferencePointsofVms."));
            return RefPointList;
        }


        /// <summary>
        /// Uses the same serializer type as DeserializeReferencePointsofVms, but here a constructor
        /// or write failure is logged and rethrown rather than returned as null.
        /// </summary>
        public static string SerializeReferencePointCollectionforVMS(List<ManagementObjectCollection> list)
        {
            Logging.LogCreate().Debug(string.Format("===> SerializeReferencePointCollectionforVMS."));

            string xmlString = string.Empty;
            try
            {
                //Create the serializer to serialize the object
                XmlSerializer s1 = new XmlSerializer(typeof(List<ManagementObjectCollection>));
                MemoryStream memoryStream = new MemoryStream();

                //Serialize the object to memory stream to be later used by the caller program 
                s1.Serialize(memoryStream, list);

                //Get the current position of the stream to be set after reading the data
                long pos = memoryStream.Position;

                //Set the initial position to 0 to read the data from beginning
                memoryStream.Position = 0;

                //Create Stream reader to read from memory stream
                StreamReader sr = new StreamReader(memoryStream);

                //Read till the end and return the serialized string back to caller
                xmlString = sr.ReadToEnd();

                //Reset the memory streem position of the memory stream
                memoryStream.Position = pos;
            }
            catch (Exception ex)
            {
                Logging.LogCreate().Error(string.Format("Exception in SerializeReferencePointCollection for the VMs: {0}", ex.Message));
                throw;
            }
            Logging.LogCreate().Debug(string.Format("<=== SerializeReferencePointCollectionforVMS."));

            return xmlString;
        }

        /// <summary>
        /// Returns null on any failure; duplicate keys in the XML are kept as separate list entries
        /// since the result is a list, not a dictionary.
        /// </summary>
        public static List<StringToStringMapEntry> DeserializeStringToStringMap(string xmlStr)
        {
            Logging.LogCreate().Debug(string.Format("===> DeserializeStringToStringMap."));

            List<StringToStringMapEntry> StringToStringMapEntrylist = null;
            try
            {
                Logging.LogCreate().Info(string.Format("Deserialize the xml string {0} to create string to string map.", xmlStr));
                StringReader reader = new StringReader(xmlStr);
                XmlSerializer serializer = new XmlSerializer(typeof(List<StringToStringMapEntry>));

                StringToStringMapEntrylist = (List<StringToStringMapEntry>)serializer.Deserialize(reader);
            }
            catch (Exception ex)
            {
                Logging.LogCreate().Error(string.Format("Failed to deserialize the input xml string: message from windows {0}", ex.Message));
            }

            Logging.LogCreate().Debug(string.Format("<=== DeserializeStringToStringMap."));

            return StringToStringMapEntrylist;
        }

        /// <summary>
        /// The full input is written to the Info log before parsing; on failure null is returned.
        /// </summary>
        public static List<VhdInfo> DeserializeVhdInfoList(string xmlStr)
        {
            Logging.LogCreate().Debug(string.Format("===> DeserializeVhdInfoList."));

            List<VhdInfo> VhdInfoList = null;
            try
            {
                Logging.LogCreate().Info(string.Format("Deserialize the xml string {0} to create VhdInfo list.", xmlStr));
                StringReader reader = new StringReader(xmlStr);
                XmlSerializer serializer = new XmlSerializer(typeof(List<VhdInfo>));

                VhdInfoList =(List<VhdInfo>) serializer.Deserialize(reader);
            }
            catch (Exception ex)
            {
                Logging.LogCreate().Error(string.Format("Failed to deserialize the input xml string: message from windows {0}", ex.Message));
            }

            Logging.LogCreate().Debug(string.Format("<=== DeserializeVhdInfoList."));

            return VhdInfoList;
        }

        /// <summary>
        /// Any failure is logged and rethrown; the result is the XmlSerializer form of VhdMap that
        /// DeserializeVhdMap reads back.
        /// </summary>
        public static string SerializeVhdMap(VhdMap vhd)
        {
            Logging.LogCreate().Debug(string.Format("===> SerializeVhdMap."));

            string xmlString = string.Empty;
            try
            {
                //Create the serializer to serialize the object
                XmlSerializer s1 = new XmlSerializer(typeof(VhdMap));
                MemoryStream memoryStream = new MemoryStream();

                //Serialize the VhdMap object to memory stream to be later used by the caller program 
                s1.Serialize(memoryStream, vhd);

                //Get the current position of the stream to be set after reading the data
                long pos = memoryStream.Position;

                //Set the initial position to 0 to read the data from beginning
                memoryStream.Position = 0;

                //Create Stream reader to read from memory stream
                StreamReader sr = new StreamReader(memoryStream);

                //Read till the end and return the serialized string back to caller
                xmlString = sr.ReadToEnd();

                //Reset the memory streem position of the memory stream
                memoryStream.Position = pos;
            }
            catch (Exception ex)
            {
                Logging.LogCreate().Error(string.Format("Exception in serializing VhdMap: {0}", ex.Message));
                throw;
            }
            Logging.LogCreate().Debug(string.Format("<=== SerializeVhdMap."));

            return xmlString;
        }

        /// <summary>
        /// Returns null if the XML does not match VhdMap, after logging the whole input at Info
        /// level.
        /// </summary>
        public static VhdMap DeserializeVhdMap(string xmlStr)
        {
            Logging.LogCreate().Debug(string.Format("===> DeserializeVhdMap."));

            VhdMap vhd = null;
            try
            {
                Logging.LogCreate().Info(string.Format("Deserialize the xml string {0} to create VhdMap.", xmlStr));
                StringReader reader = new StringReader(xmlStr);
                XmlSerializer serializer = new XmlSerializer(typeof(VhdMap));

                vhd = (VhdMap)serializer.Deserialize(reader);
            }
            catch (Exception ex)
            {
                Logging.LogCreate().Error(string.Format("Failed to deserialize the input xml string: message from windows {0}", ex.Message));
            }
            Logging.LogCreate().Debug(string.Format("<=== DeserializeVhdMap."));

            return vhd;
        }

    }
}

using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Common;
using J2735.Exceptions;
using Common.Utilities;
using J2735.Models;
using J2735.Serialization;

namespace J2735.Utilities
{
    /// <summary>
    /// Static helpers that read and write project, message and topology files and export XER files;
    /// every file path comes from ProjectPathUtility.
    /// </summary>
    public static class ProjectIOUtility
    {
        /// <summary>
        /// Callback applied in place to each Connection that IterateOverConnectionsOfMsgModel
        /// reaches.
        /// </summary>
        private delegate void ModifyConnection(Connection connection);

        /// <summary>
        /// Create project folder if not exist
        /// </summary>
        public static void CreateProjectFolderIfNotExist(string path)
        {
            // Directory.Exists returns false for null and CreateDirectory would then throw
            // ArgumentNullException, so null is turned into a project exception first.
            if(path == null)
                throw new InvalidProjectException("Project location must not be null");
            // CreateDirectory also accepts an existing folder; this early return only avoids the
            // log line.
            if (Directory.Exists(path))
                return;
            Logger.GetLog().Info("Creating folder " + path);
            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Open file stream for read/write
        /// </summary>
        public static FileStream OpenFileStream(string path)
        {
            // FileMode.Open requires the file to exist; while it is open, other handles may read
            // it but not write to it.
            return new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }

        #region WRITE FILE

        /// <summary>
        /// Write project file
        /// </summary>
        public static void WriteProjectFile(ProjectModel projectModel)
        {
            // The file is Location\ProjectName.m2x; a null name or location throws
            // InvalidProjectException before any file is touched.
            string projectPath = ProjectPathUtility.CreateProjectFilePath(projectModel.Location, projectModel.ProjectName);
            Logger.GetLog().Info("Writing project file: " + projectPath);

            // NOTE: Use .NET XmlSerializer to achieve the layout for Siemens to read
            XmlSerializer xs = CreateXmlSerializer(typeof(ProjectModel));
            // File.Create replaces any existing file of that name.
            using (FileStream fs = File.Create(projectPath))
            {
                xs.Serialize(fs, projectModel);
            }
        }

        /// <summary>
        /// Write message file
        /// </summary>
        public static void WriteMessageFile(MapMessageModel messageModel, string location)
        {
            // The file name is the message name with its last extension replaced by msg.xml.
            string msgPath = ProjectPathUtility.CreateMessageFilePath(location, messageModel);
            Logger.GetLog().Info("Writing message file: " + msgPath);

            // NOTE: Use .NET XmlSerializer to achieve the layout for Siemens to read
            XmlSerializer xs = CreateXmlSerializer(typeof(MapMessageModel));
            using (FileStream fs = File.Create(msgPath))
            {
                xs.Serialize(fs, messageModel);
            }
        }

        /// <summary>
        /// Write topology file
        /// </summary>
        /// <param name="topology"></param>
        /// <param name="location"></param>
        public static void WriteTopologyFile(ITopology topology, string location)
        {
            // The int.xml or rds.xml ending chosen here is what ReadTopologyFile uses to pick the
            // type when loading.
            string topoPath = ProjectPathUtility.CreateTopologyFilePath(location, topology);
            Logger.GetLog().Info("Writing topology file: " + topoPath);

            // NOTE: Must serialize to XML, NOT XER.
            //       Topology file is something internal, between V2R and V2X.
            using (FileStream fs = File.Create(topoPath))
            {
                WriteXml(topology, fs);
            }
        }

        /// <summary>
        /// Exports the map data wrapped in a message frame as XER, to a file ending in msgfr.xer.
        /// </summary>
        public static void ExportMessageFrameFile(MapMessageModel messageModel, string location)
        {
            string messageFramePath = ProjectPathUtility.CreateMessageFrameFilePath(location, messageModel);
            Logger.GetLog().Info("Exporting message file: " + messageFramePath);

            using (FileStream fs = File.Create(messageFramePath))
            {
                MessageFrame msgFrame = J2735Factory.CreateMessageFrame(messageModel.MapData);

                // WriteXer leaves out every property marked XerIgnore.
                WriteXer(msgFrame, fs);
            }
        }

        /// <summary>
        /// Export the MAPEM XER file.
        /// While exporting, signal group 0 is temporarily replaced by the secondary signal group,
        /// so that CreateMAPEM() uses actual signal groups.
        /// </summary>
        /// <param name="msgModel">message model</param>
        /// <param name="location">export location</param>
        public static void ExportMapemFile(MapMessageModel msgModel, string location)
        {
            string mapemPath = ProjectPathUtility.CreateMapemXerFilePath(location, msgModel);
            Logger.GetLog().Info("Exporting message file: " + mapemPath);
            // Connections with primary group 0 and a non-zero secondary group take the secondary
            // as SignalGroup and are flagged; all other connections keep their value.
            IterateOverConnectionsOfMsgModel(msgModel, connection =>
                {
                    if (connection.SignalGroup == 0 && connection.SecondarySignalGroup != 0)
                    {
                        // The flag limits the revert below to connections changed here, so real
                        // primary groups are never reset.
                        connection.toRevertSignalGroup = true;
                        connection.SignalGroup = connection.SecondarySignalGroup;
                    }
                }
            );

            try
            {
                using (FileStream fs = File.Create(mapemPath))
                {
                    // This must run after the substitution, because the MAPEM is built from the
                    // current SignalGroup values.
                    MAPEM mapemMsg = ModelFactory.CreateMAPEM(msgModel);
                    WriteXer(mapemMsg, fs);
                }
            }
            finally
            {
                // Sets to revert the changes after exporting 
                IterateOverConnectionsOfMsgModel(msgModel, connection =>
                    {
                        // Example: primary 0, secondary 5 is exported as 5 and set back to 0 here,
                        // leaving the model as it was before export.
                        if(connection.toRevertSignalGroup)
                        {
                            connection.SignalGroup = 0;
                            connection.toRevertSignalGroup = false;
                        }
                    }
                );
            }
        }
        # endregion

        # region IO UTILITY

        /// <summary>
        /// Write XML
        /// </summary>
        public static void WriteXml(object data, Stream stream)
        {
            // Truncating first keeps shorter output from leaving old bytes at the end; the stream
            // must be writable and seekable.
            stream.SetLength(0);
            stream.Flush();

            // The runtime type is used, so derived types are written with their own members.
            XmlSerializer xs = CreateXmlSerializer(data.GetType());

            xs.Serialize(stream, data);
        }

        /// <summary>
        /// Write XER
        /// </summary>
        public static void WriteXer(object data, Stream stream)
        {
            // Truncate before writing, as in WriteXml.
            stream.SetLength(0);
            stream.Flush();

            XmlSerializer xs = CreateXerSerializer(data.GetType());

            // NOTE: XmlSerializerNamespaces is required to avoid namespace attributes inclusion.
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // An empty prefix mapped to an empty namespace suppresses the default xmlns:xsi and
            // xmlns:xsd attributes.
            ns.Add("", "");

            // NOTE: XmlWriterSettings defines the layout of the XML output.
            XmlWriterSettings settings = new XmlWriterSettings();
            // LF line endings are written on every platform.
            settings.NewLineChars = "\n";
            settings.Indent = true;
            settings.OmitXmlDeclaration = false; // Include the xml declaration
            settings.Encoding = Encoding.UTF8;
            // Disposing the writer flushes it; CloseOutput stays false, so the caller's stream
            // stays open.
            using (XmlWriter xw = XmlWriter.Create(stream, settings))
            {
                xs.Serialize(xw, data, ns);
            }
        }

        /// <summary>
        /// Read Project File and returns the project model
        /// </summary>
        /// <param name="projectPath">project file path</param>
        /// <returns>project model</returns>
        public static ProjectModel ReadProjectFile(string projectPath)
        {
            Logger.GetLog().Info("Reading project file: " + projectPath);

            XmlSerializer xs = CreateXmlSerializer(typeof(ProjectModel));
            object prjFile = null;
            using (FileStream fs = File.OpenRead(projectPath))
            {
                prjFile = xs.Deserialize(fs);
            }
            return prjFile as ProjectModel;
        }

        /// <summary>
        /// Read message from file and returns the message model.
        /// </summary>
        /// <param name="msgPath">message file path</param>
        /// <returns>message model</returns>
        public static IMapMessageModel ReadMessageFile(string msgPath)
        {
            Logger.GetLog().Info("Reading message file: " + msgPath);

            XmlSerializer xs = CreateXmlSerializer(typeof(MapMessageModel));
            IMapMessageModel msg = null;
            using (FileStream fs = File.OpenRead(msgPath))
            {
                msg = xs.Deserialize(fs) as IMapMessageModel;
            }
            ModelFactory.ReinitializeMapMessageModel(msg);
            return msg;
        }

        /// <summary>
        /// Read message from file and returns the message model.
        /// This function is for importing the topology to V2R; the content of each type element
        /// is turned into an empty element before reading.
        /// </summary>
        /// <param name="msgPath">message file path</param>
        /// <returns>message model</returns>
        public static MAPEM ImportMessageFile(string msgPath)
        {
            Logger.GetLog().Info("Reading message file (for importing): " + msgPath);

            XmlSerializer xs = CreateXmlSerializer(typeof(MAPEM));
            MAPEM msg = null;
            using (FileStream fs = File.OpenRead(msgPath))
            {
                StreamReader streamReader = new StreamReader(fs);
                string xmlContent = streamReader.ReadToEnd();
                // The non-greedy match stays within one line, because '.' does not match a
                // newline. Example: "<type>vehicle</type>" becomes "<type>", "<vehicle />",
                // "</type>" on three lines.
                string pattern = "<type>(.*?)<\\/type>";
                string replacement = "<type>" + System.Environment.NewLine + "<$1 />" + System.Environment.NewLine + "</type>";
                string xmlModifiedContent = Regex.Replace(xmlContent, pattern, replacement);

                using (TextReader reader = new StringReader(xmlModifiedContent))
                {
                    msg = xs.Deserialize(reader) as MAPEM;
                }
            }
            return msg;
        }

        /// <summary>
        /// Read topology from file and returns the topology.
        /// </summary>
        /// <param name="topoPath">topology file path</param>
        /// <returns>topology</returns>
        public static ITopology ReadTopologyFile(string topoPath)
        {
            Logger.GetLog().Info("Reading topology file: " + topoPath);

            // Only the file name decides: a name ending in int.xml is read as an intersection, and
            // any other name as a road segment.
            Type topologyType = (topoPath.EndsWith("int.xml")) ? typeof(IntersectionGeometry) : typeof(RoadSegment);

            object topoFile = null;
            using (FileStream fs = File.OpenRead(topoPath))
            {
                topoFile = ReadTopologyFile(fs, topologyType);
            }
            J2735Factory.ReinitializeTopology(topoFile as AbstractTopology);
            return topoFile as ITopology;
        }
        /// <summary>
        /// Read topology from stream and returns the topology.
        /// </summary>
        /// <param name="stream">topology file stream</param>
        /// <param name="topologyType">topology type</param>
        /// <returns>topology</returns>
        public static ITopology ReadTopologyFile(FileStream stream, Type topologyType)
        {
            // The caller owns the stream and its position; it is not closed here.
            XmlSerializer xs = CreateXmlSerializer(topologyType);
            object topoFile = null;
            // Deserialize throws InvalidOperationException when the root element does not match
            // topologyType.
            topoFile = xs.Deserialize(stream);
            return topoFile as ITopology;
        }

        #endregion

        #region SERIALIZER UTILITY

        /// <summary>
        /// Create XmlSerializer given a type
        /// </summary>
        public static XmlSerializer CreateXmlSerializer(Type type)
        {
            // NOTE: NO customized attributes for XML.
            return new XmlSerializer(type);
        }

        /// <summary>
        /// Create XmlSerializer given a type
        /// </summary>
        public static XmlSerializer CreateXerSerializer(Type type)
        {
            // PropertyUtility.GetRecursiveProperties fills this map from each type to its
            // properties.
            Dictionary<Type, PropertyInfo[]> resultDictionary = new Dictionary<Type, PropertyInfo[]>();
            XmlAttributeOverrides xao = new XmlAttributeOverrides();

            PropertyUtility.GetRecursiveProperties(type, resultDictionary);
            foreach (KeyValuePair<Type, PropertyInfo[]> pair in resultDictionary)
            {
                foreach (PropertyInfo p in pair.Value)
                {
                    // Only properties marked XerIgnore get an override; all others keep their own
                    // XML attributes.
                    if (p.IsDefined(typeof(XerIgnoreAttribute), true))
                    {
                        XmlAttributes attrs = new XmlAttributes();
                        attrs.XmlIgnore = true;
                        // Overrides are keyed by type and member name, so the ignore applies
                        // wherever that type is serialized.
                        xao.Add(pair.Key, p.Name, attrs);
                    }
                }
            }

            return new XmlSerializer(type, xao);
        }
        #endregion

        #region HELPER FUNCTIONS

        /// <summary>
        /// A helper function to help iterate over all the Connections of the message model's map data.
        /// Recursively iterates over all layers of the message.
        /// For each Connection in the message, it calls the modify function and passes in the Connection
        /// as parameter. This way, you can modify each connection inside the modifyConnectionFunction.
        /// </summary>
        /// <param name="msgModel">message model</param>
        /// <param name="modifyConnectionFunction">the anonymous function performed for each connection in the messageFile</param>
        private static void IterateOverConnectionsOfMsgModel(MapMessageModel msgModel, ModifyConnection modifyConnectionFunction)
        {
            // A null intersections, geometry list, lane list or connectsTo skips that branch, so
            // messages without intersections never reach the callback.
            if (msgModel.MapData.intersections != null)
            {
                if (msgModel.MapData.intersections.IntersectionGeometry != null)
                {
                    foreach (IntersectionGeometry intersectionGeometry in msgModel.MapData.intersections.IntersectionGeometry)
                    {
                        if (intersectionGeometry.laneSet.GenericLane != null)
                        {
                            foreach (GenericLane genericLane in intersectionGeometry.laneSet.GenericLane)
                            {
                                if (genericLane.connectsTo != null)
                                {
                                    // The callback may change a connection but must not add or
                                    // remove entries in this list.
                                    foreach (Connection connection in genericLane.connectsTo.Connection)
                                    {
                                        modifyConnectionFunction(connection);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}

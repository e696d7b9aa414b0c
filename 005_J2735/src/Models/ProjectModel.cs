/*
 * Keeps a map-message project's metadata, a bindable list of message models and a save status, and
 * drives their loading, saving, import and export through ProjectIOUtility. ReadProjectFile
 * deserializes a project file into a temporary model, copies its fields, then loads each listed
 * message file and, per message, its topology files. Write creates the folder, writes each
 * message, rebuilds MessageFiles from the current models and then writes the project file.
 * ImportMessageFromFile turns an imported MAPEM into a message model, and ReorganizeMsgModel
 * derives node coordinates, widths, node groups, control points and signal groups from it. Every
 * setter and every MessageModels change marks the project MODIFIED, so SAVED or INITIAL is
 * assigned last.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using Common.Properties;

using Common;
using Common.Utilities;
using J2735.Exceptions;
using J2735.Utilities;
using J2735.Siemens;

namespace J2735.Models
{
    /// <summary>
    /// The XmlIgnore attributes keep Location, ProjectFile, MessageModels and ProjectStatus out of
    /// XML serialization, so a project file carries only the version, the descriptive fields and
    /// MessageFiles.
    /// </summary>
    public class ProjectModel : IProjectModel, INotifyPropertyChanged
    {
        //------------------------------------------------------------------
        // Fields
        //------------------------------------------------------------------
        public const UInt32 MODEL_VERSION_MAJOR = 1;
        /// <summary>
        /// Together with the major number these make up the string reported by ModelVersion, here
        /// "1.0.0".
        /// </summary>
        public const UInt32 MODEL_VERSION_MINOR = 0;
        public const UInt32 MODEL_VERSION_REVISION = 0;

        private string projectName;
        private string location;
        private string projectFile;
        private string author;
        private string city;
        private UInt16 region;
        private string countryCode;
        /// <summary>
        /// OnPropertyChanged writes this field directly rather than through ProjectStatus, so a
        /// change to another property raises no separate ProjectStatus notification.
        /// </summary>
        private ProjectStatusEnum projectStatus;

        //------------------------------------------------------------------
        // Public methods
        //------------------------------------------------------------------
        public override string ToString()
        {
            // Uses the runtime type, so a derived class reports its own name.
            return this.GetType().Name;
        }

        //------------------------------------------------------------------
        // Properties
        //------------------------------------------------------------------
        public string ModelVersion
        {
            get { return String.Format("{0}.{1}.{2}",
                MODEL_VERSION_MAJOR,
                MODEL_VERSION_MINOR,
                MODEL_VERSION_REVISION);
            }
            // An assigned value is discarded; the reported version is always built from the
            // compiled constants.
            set { /*only for generating xml!*/ }
        }

        public string ProjectName
        {
            get { return projectName; }
            // Like the other setters this goes through OnPropertyChanged, which also marks the
            // project MODIFIED.
            set { 
                projectName = value; 
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Folder used by Write and Export and as the base path for message and topology files;
        /// ReadProjectFile sets it from its location argument.
        /// </summary>
        [XmlIgnore]
        public string Location
        {
            get { return location; }
            set { 
                location = value;
                OnPropertyChanged();
            }
        }

        [XmlIgnore]
        public string ProjectFile
        {
            get { return projectFile; }
            set { 
                projectFile = value;
                OnPropertyChanged();
            }
        }

        public string Author
        {
            get { return author; }
            set { 
                author = value;
                OnPropertyChanged();
            }
        }

        public string City
        {
            get { return city; }
            set
            {
                city = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Stored as given, with no range check beyond the 0 to 65535 of UInt16.
        /// </summary>
        public UInt16 Region
        {
            get { return region; }
            set
            {
                region = value;
                OnPropertyChanged();
            }
        }

        public string CountryCode
        {
            get { return countryCode; }
            set
            {
                countryCode = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Message file names relative to Location, in MessageModels order after a Write;
        /// ReadProjectFile appends to this list rather than replacing it.
        /// </summary>
        public List<string> MessageFiles { get; private set; }

        /// <summary>
        /// Each add, remove or clear raises CollectionChanged, which the constructor routes to mark
        /// the project MODIFIED.
        /// </summary>
        [XmlIgnore]
        public BindableCollection<IMapMessageModel> MessageModels { get; private set; }

        [XmlIgnore]
        public ProjectStatusEnum ProjectStatus {
            get { return projectStatus; }
            set
            {
                projectStatus = value;
                OnPropertyChanged();
            }
        }

        //------------------------------------------------------------------
        // C.Tors
        //------------------------------------------------------------------
        public ProjectModel()
        {
            MessageFiles = new List<string>();
            MessageModels = new BindableCollection<IMapMessageModel>();
            // Subscribed once here, for the life of the collection instance, which the private
            // setter keeps from being replaced outside the class.
            MessageModels.CollectionChanged += MessageModels_CollectionChanged;
        }

        public void Reset()
        {
            ProjectName = null;
            Location = null;
            ProjectFile = null;
            Author = null;
            City = null;
            MessageFiles.Clear();
            MessageModels.Clear();
            // Must come last: each setter above and both Clear calls leave the status MODIFIED.
            ProjectStatus = ProjectStatusEnum.INITIAL;
        }

        //------------------------------------------------------------------
        // Methods
        //------------------------------------------------------------------
        public void Write()
        {
            // The folder must exist before any message model writes into it.
            ProjectIOUtility.CreateProjectFolderIfNotExist(this.Location);

            foreach (IMapMessageModel mapMsgModel in this.MessageModels)
            {
                mapMsgModel.Write(this.Location);
            }

            // Rebuilt before the project file is written, so the file lists exactly the models
            // just saved.
            RefreshMessageFiles();
            ProjectIOUtility.WriteProjectFile(this);
            // Assigned last because RefreshMessageFiles calls OnPropertyChanged, which marks the
            // project MODIFIED.
            this.ProjectStatus = ProjectStatusEnum.SAVED;
        }

        public void ReadProjectFile(string location, string projectPath)
        {
            ProjectModel p;

            try
            {
                // Reads into a separate instance, so a failure here leaves this model untouched;
                // the error is logged and rethrown as InvalidProjectException.
                p = ProjectIOUtility.ReadProjectFile(projectPath);
            }
            catch (Exception e)
            {
                string errorStr = String.Format(
                    Resources.InvalidProjectFile, e.Message);
                Logger.GetLog().Error(errorStr);
                throw new InvalidProjectException(errorStr);
            }

            // From here on fields are copied one by one; if a later message or topology file
            // fails, the exception propagates and the fields and models already loaded stay in
            // place.
            this.Location = location;
            this.ProjectFile = projectPath;
            this.ProjectName = p.ProjectName;
            this.Author = p.Author;
            this.City = p.City;
            this.Region = p.Region;
            this.CountryCode = p.CountryCode;
            // Appends to the existing list, so names from an earlier load remain unless Reset ran
            // first.
            this.MessageFiles.AddRange(p.MessageFiles);

            foreach (string msgFile in this.MessageFiles)
            {
                // Message file names are resolved against the location argument, not against the
                // project file's own folder.
                ReadMessageFile(Path.Combine(location, msgFile));
            }

            // Every setter and each added message model above marked the project MODIFIED; a
            // completed load ends as SAVED.
            this.ProjectStatus = ProjectStatusEnum.SAVED;
        }

        private void ReadMessageFile(string messagePath)
        {
            IMapMessageModel msgModel;

            try
            {
                msgModel = ProjectIOUtility.ReadMessageFile(messagePath);
            }
            catch (Exception e)
            {
                var errorStr = String.Format(Resources.InvalidMessageFile, e.Message);
                Logger.GetLog().Error(errorStr);
                throw new InvalidMapMessageException(errorStr);
            }

            // The model is added before its topologies are read, so a failing topology file leaves
            // it in MessageModels with only the topologies read so far.
            this.MessageModels.Add(msgModel);

            foreach (var topologyPath in msgModel.TopologyFiles)
            {
                // Uses the location field, which ReadProjectFile set just before loading any
                // message, so topology paths share the same base folder as message paths.
                var tFile = Path.Combine(this.location, topologyPath);
                var t = ReadTopologyFile(tFile);
                msgModel.Topologies.Add(t);
            }
        }

        public void ImportMessageFromFile(string msgPath)
        {
            MAPEM mapem;

            try
            {
                // Read failures are logged and rethrown as InvalidMapMessageException with the
                // resource-formatted message.
                mapem = ProjectIOUtility.ImportMessageFile(msgPath);
            }
            catch (Exception e)
            {
                var errorStr = String.Format(Resources.InvalidMessageFile, e.Message);
                Logger.GetLog().Error(errorStr);
                throw new InvalidMapMessageException(errorStr);
            }

            string msgName = ProjectPathUtility.CreateMessageNameFromXerPath(msgPath);

            IMapMessageModel msgModel = ModelFactory.CreateMapMessageModel(msgName, mapem.header, mapem.map, true);
            msgModel.TrafficStreams = mapem.trafficStreams;
            this.MessageModels.Add(msgModel);
            // Runs after the model is in MessageModels and its TrafficStreams are set, since the
            // signal-group pass reads TrafficStreams.
            ReorganizeMsgModel(msgModel);
            // Adding the model marked the project MODIFIED; an imported, not yet written project
            // is reported as INITIAL instead.
            this.ProjectStatus = ProjectStatusEnum.INITIAL;
        }

        private ITopology ReadTopologyFile(string topologyPath)
        {
            ITopology t;

            try
            {
                // Any read error is logged and turned into InvalidTopologyException, which
                // ReadMessageFile lets propagate to its caller.
                t = ProjectIOUtility.ReadTopologyFile(topologyPath);
            }
            catch (Exception e)
            {
                string InvalidTopologyFile = Translator.Instance.GetText("InvalidTopologyFile");
                var errorStr =
                    String.Format(
                        Resources.InvalidTopologyFile, e.Message);
                Logger.GetLog().Error(errorStr);
                throw new InvalidTopologyException(errorStr);
            }

            return t;
        }

        public void ReloadTopology(string topologyPath)
        {
            ITopology t;

            try
            {
                // Unlike loading a project, a reload failure is only logged and the method returns
                // with nothing changed.
                t = ProjectIOUtility.ReadTopologyFile(topologyPath);
            }
            catch (Exception e)
            {
                Logger.GetLog().Error("Cannot read topology file " + topologyPath + "!\nException: " + e.Message);
                return;
            }

            bool refreshed = false;
            foreach (IMapMessageModel mapMsgModel in this.MessageModels)
            {
                for (int i = 0; i < mapMsgModel.Topologies.Count; i++)
                {
                    // Matching is by ReferenceId across all message models, so every topology with
                    // that id is replaced by the same newly read instance, not just the first
                    // match.
                    if (mapMsgModel.Topologies[i].ReferenceId.Equals(t.ReferenceId))
                    {
                        mapMsgModel.Topologies[i] = t;
                        refreshed = true;
                    }
                }
            }

            // Only a warning is logged when no topology matched; the reloaded topology is then
            // discarded.
            if (!refreshed)
                Logger.GetLog().Warn("Cannot find existing topology for reloading file " + topologyPath);
        }

        public void Export()
        {
            ProjectIOUtility.CreateProjectFolderIfNotExist(this.Location);
            // Every message model receives the same parameters, so all exported frames go to the
            // project folder with the project's author.
            ExportParameter param = new ExportParameter()
            {
                OutputPath = this.Location,
                Author = this.Author
            };

            foreach (IMapMessageModel mapMsgModel in this.MessageModels)
            {
                mapMsgModel.ExportMessageFrame(param);
            }
        }

        //------------------------------------------------------------------
        // Events
        //------------------------------------------------------------------
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            // Without this check, assigning ProjectStatus would immediately overwrite the new
            // status with MODIFIED.
            if (name != "ProjectStatus")
                this.projectStatus = ProjectStatusEnum.MODIFIED;

            // The name comes from CallerMemberName when a property setter calls with no argument.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        private void MessageModels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.ProjectStatus = ProjectStatusEnum.MODIFIED;
        }

        //------------------------------------------------------------------
        // Reorganization functions
        //------------------------------------------------------------------
        private void RefreshMessageFiles()
        {
            // Cleared and refilled from MessageModels so names of removed models disappear and the
            // order matches the models.
            this.MessageFiles.Clear();
            foreach (IMapMessageModel model in this.MessageModels)
            {
                MessageFiles.Add(ProjectPathUtility.CreateMessageFileName(model));
            }

            // The name is passed explicitly because the caller is a method, where CallerMemberName
            // would supply "RefreshMessageFiles".
            OnPropertyChanged("MessageFiles");
        }
        
        private void ReorganizeMsgModel(IMapMessageModel msgModel)
        {
            INodeXYDelta node, last = null;
            NodeXY nxy, point = null;

            // Pass one: each intersection is reinitialized and added to the message's Topologies,
            // so the imported intersections serve as its topologies.
            foreach (IntersectionGeometry intersectionGeometry in msgModel.MapData.intersections.IntersectionGeometry)
            {
                J2735Factory.ReinitializeTopology(intersectionGeometry);
                msgModel.Topologies.Add(intersectionGeometry);
            }

            // Pass two turns the per-node offsets into absolute values: the first node takes its
            // delta as coordinates and laneWidth plus DWidth as width; every later node adds its
            // delta and DWidth to the previous node's coordinates and width.
            foreach (IntersectionGeometry intersectionGeometry in msgModel.MapData.intersections.IntersectionGeometry)
            {
                ushort width = intersectionGeometry.laneWidth;
                SpeedLimitList speeds = intersectionGeometry.SpeedLimits;

                foreach (GenericLane lane in intersectionGeometry.laneSet.GenericLane)
                {
                    NodeSetXY nset = (NodeSetXY)lane.nodeList.Item;
                    for (int i = 0; i < nset.NodeXY.Length; i++)
                    {
                        nxy = nset.NodeXY[i];
                        if (i == 0)
                        {
                            nxy.Width = width + nxy.DWidth;
                            point = nxy;
                            last = (INodeXYDelta)nxy.delta.Item;
                            nxy.Coordinates = new System.Windows.Point(last.X, last.Y);
                        }
                        else
                        {
                            point = nset.NodeXY[i - 1];
                            last = (INodeXYDelta)point.delta.Item;
                            // Example: laneWidth 300 with DWidth 0, 10, -20 and deltas (100,50),
                            // (20,0), (0,-30) gives widths 300, 310, 290 and coordinates (100,50),
                            // (120,50), (120,20).
                            nxy.Width = nxy.DWidth + point.Width;
                            node = (INodeXYDelta)nxy.delta.Item;
                            nxy.Coordinates = new System.Windows.Point(node.X + point.Coordinates.X, node.Y + point.Coordinates.Y);
                        }
                    }

                    // The node list stored in each regional extension of the lane gets the same
                    // width and coordinate accumulation, again starting from the intersection's
                    // laneWidth.
                    foreach (GenericLaneRegionalSEQUENCE regionalSEQUENCE in lane.regional.SEQUENCE)
                    {
                        NodeSetXY nset2 = regionalSEQUENCE.regExtValue.Item.nodes;
                        for (int i = 0; i < nset2.NodeXY.Length; i++)
                        {
                            nxy = nset2.NodeXY[i];
                            if (i == 0)
                            {
                                nxy.Width = width + nxy.DWidth;
                                point = nxy;
                                last = (INodeXYDelta)nxy.delta.Item;
                                nxy.Coordinates = new System.Windows.Point(last.X, last.Y);
                            }
                            else
                            {
                                point = nset2.NodeXY[i - 1];
                                last = (INodeXYDelta)point.delta.Item;
                                nxy.Width = nxy.DWidth + point.Width;
                                node = (INodeXYDelta)nxy.delta.Item;
                                nxy.Coordinates = new System.Windows.Point(node.X + point.Coordinates.X, node.Y + point.Coordinates.Y);
                            }
                        }
                    }
                }
            }

            // Pass three gives nodes that CanMergeWithAnotherNode reports as mergeable across
            // different lanes a shared nonzero GroupID; numbering restarts at 1 for each
            // intersection.
            foreach (IntersectionGeometry intersectionGeometry in msgModel.MapData.intersections.IntersectionGeometry)
            {
                int groupId = 1;
                foreach (GenericLane lane in intersectionGeometry.laneSet.GenericLane)
                {
                    foreach (NodeXY laneNode in ((NodeSetXY)lane.nodeList.Item).NodeXY)
                    {
                        // Compares against the lanes in LaneSet.BackArray, skipping the lane
                        // itself by Equals so a lane's nodes are not grouped with each other.
                        foreach (GenericLane innerLane in intersectionGeometry.LaneSet.BackArray)
                        {
                            if (innerLane.Equals(lane))
                            {
                                continue;
                            }

                            foreach (NodeXY innerNode in ((NodeSetXY)innerLane.nodeList.Item).NodeXY)
                            {
                                if (laneNode.CanMergeWithAnotherNode(innerNode))
                                {
                                    int id;
                                    // Two ungrouped nodes open a new group; otherwise the existing
                                    // id spreads, preferring the outer lane node's. Example: A and
                                    // B both 0 get group 1 and the counter moves to 2; a later
                                    // match of B with C gives C group 1 as well.
                                    if (laneNode.GroupID == 0 && innerNode.GroupID == 0)
                                    {
                                        laneNode.GroupID = innerNode.GroupID = id = groupId;
                                        groupId++;
                                    }
                                    else
                                    {
                                        id = laneNode.GroupID != 0 ? laneNode.GroupID : innerNode.GroupID;
                                        laneNode.GroupID = innerNode.GroupID = id;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Pass four links each connection to its regional trajectory and copies signal groups
            // from the imported traffic stream data.
            if (msgModel.MapData.intersections.IntersectionGeometry != null)
            {
                foreach (IntersectionGeometry intersectionGeometry in msgModel.MapData.intersections.IntersectionGeometry)
                {
                    foreach (GenericLane lane in intersectionGeometry.laneSet.GenericLane)
                    {
                        foreach (Connection connection in lane.connectsTo.Connection)
                        {
                            // update generic lane regional extension
                            foreach (GenericLaneRegionalSEQUENCE regional in lane.regional.SEQUENCE)
                            {
                                // The regional entry whose connectionID equals the connection's ID
                                // is attached to it; its nodes must number at least ten, since
                                // index 9 is read.
                                if (connection.ConnectionID == regional.regExtValue.Item.connectionID)
                                {
                                    connection.GenericLaneRegionalSEQUENCE = regional;
                                    NodeXY[] nodes = regional.regExtValue.Item.nodes.NodeXY;
                                    // Four trajectory nodes, the first, the two middle indices and
                                    // the one at index 9, are passed to PointFromIntersection, and
                                    // the returned point becomes the connection's ControlPoint.
                                    var intersectionPoint = Utilities.BezierCalculationUtility.PointFromIntersection(
                                            new System.Windows.Point(nodes[0].Coordinates.X, nodes[0].Coordinates.Y),
                                            new System.Windows.Point(nodes[ConnectionTrajectoryaddGrpC.FIRST_MIDDLE_NODE_INDEX].Coordinates.X, nodes[ConnectionTrajectoryaddGrpC.FIRST_MIDDLE_NODE_INDEX].Coordinates.Y),
                                            new System.Windows.Point(nodes[ConnectionTrajectoryaddGrpC.SECOND_MIDDLE_NODE_INDEX].Coordinates.X, nodes[ConnectionTrajectoryaddGrpC.SECOND_MIDDLE_NODE_INDEX].Coordinates.Y),
                                            new System.Windows.Point(nodes[9].Coordinates.X, nodes[9].Coordinates.Y));
                                    connection.ControlPoint = new System.Windows.Point(intersectionPoint.X, intersectionPoint.Y);
                                }
                            }

                            // update signal groups for intersections
                            foreach (TrafficStreamConfigData trafficData in msgModel.TrafficStreams)
                            {
                                // Only traffic data for this lane and its connecting lane applies,
                                // and only to connections with no remote intersection.
                                if (trafficData.refLaneId == lane.laneID &&
                                    trafficData.refConnectTo == connection.connectingLane.lane &&
                                    connection.remoteIntersection == null)
                                {
                                    if (trafficData.signalGroups.primary == null && trafficData.signalGroups.secondary != null)
                                    {
                                        connection.SignalGroup = 0;
                                        connection.SecondarySignalGroup = trafficData.signalGroups.secondary.vt;
                                    }

                                    // A missing primary or secondary group yields 0. Example:
                                    // primary null and secondary vt 5 give SignalGroup 0 and
                                    // SecondarySignalGroup 5.
                                    connection.SignalGroup = trafficData.signalGroups.primary == null ?
                                        (byte)0 : trafficData.signalGroups.primary.vt;
                                    connection.SecondarySignalGroup = trafficData.signalGroups.secondary == null ?
                                        (byte)0 : trafficData.signalGroups.secondary.vt;
                                }
                            }
                        }                        
                    }
                }
            }
        }
    }
}

/*
 * Holds one map message: its header, MapData, traffic streams and the live topology objects, and
 * either saves them as project files or exports them. Write saves each topology that is not being
 * edited, rebuilds the topology file list and then writes the message file. Both exports first
 * fold the topologies into MapData: intersection and road segment lists, verified reference
 * coordinates, and a deduplicated restriction class list that also sets each connection's
 * UserClass. MAPEM export also builds traffic streams from the first topology and the header
 * comments. These steps change the topologies and MapData in place.
 */
using Caliburn.Micro;
using J2735.Siemens;
using J2735.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Common.Ini;
using Common;
using J2735.Exceptions;

namespace J2735.Models
{
    public class MapMessageModel : IMapMessageModel
    {
        private string name;

        /// <summary>
        /// Returns the runtime type name, not the message Name.
        /// </summary>
        public override string ToString()
        {
            return GetType().Name;
        }

        public bool IsMapImported { get; set; } = false;

        public string NameWithoutSuffix { get; set; }

        public string Name 
        { 
            get { return name; }
            // The first name assigned is also copied into NameWithoutSuffix; later renames leave
            // that copy alone unless it was still null.
            set 
            {
                name = value;
                if (NameWithoutSuffix == null)
                {
                    NameWithoutSuffix = value;
                }
            }
        }

        [XmlIgnore]
        public IExportComments ExportComments { get; set; }
        /// <summary>
        /// The topologies themselves are not serialized; TopologyFiles holds their file names
        /// instead.
        /// </summary>
        public ItsPduHeader ItsPduHeader { get; set; }
        public MapData MapData { get; set; }
        public List<TrafficStreamConfigData> TrafficStreams { get; set; }
        public List<string> TopologyFiles { get; set; }
        [XmlIgnore]
        public BindableCollection<ITopology> Topologies { get; private set; }

        /// <summary>
        /// Parameterless constructor, as XmlSerializer needs one; the bool overload chains to it so
        /// both start with empty lists.
        /// </summary>
        public MapMessageModel()
        {
            TopologyFiles = new List<string>();
            Topologies = new BindableCollection<ITopology>();
        }

        public MapMessageModel(bool isMapImported = false)
            : this()
        {
            IsMapImported = isMapImported;
        }

        public void Write(string location)
        {
            foreach (var topology in Topologies)
            {
                // A topology being edited is skipped with a warning, but RefreshTopologyFiles
                // below still lists its file name, so the message file keeps referencing it.
                if (topology.Editing)
                {
                    Logger.GetLog().Warn(string.Format("Topology {0}-{1} is locked. It will not be saved now."
                        , topology.ReferenceId.Region, topology.ReferenceId.Id));
                    continue;
                }

                topology.Write(location);
            }
            // File names are rebuilt after the topologies are written so the message file matches
            // the current Topologies collection.
            RefreshTopologyFiles();
            ProjectIOUtility.WriteMessageFile(this, location);
        }

        public void ExportMessageFrame(ExportParameter param)
        {
            // Builds the intersection, road segment and restriction lists into MapData before the
            // file is written.
            PopulateMapData();
            ProjectIOUtility.CreateProjectFolderIfNotExist(param.OutputPath);
            ProjectIOUtility.ExportMessageFrameFile(this, param.OutputPath);
        }

        public void ExportMAPEM(ExportParameter param)
        {
            // PopulateMapData must run before PopulateExportComments, which reads the intersection
            // list that PopulateTopologies places in MapData.
            PopulateMapData();
            PopulateTrafficStreams();
            PopulateExportComments(param);

            ProjectIOUtility.CreateProjectFolderIfNotExist(param.OutputPath);
            ProjectIOUtility.ExportMapemFile(this, param.OutputPath);
        }

        /// <summary>
        /// Rebuild the topology file names from the current topologies
        /// </summary>
        private void RefreshTopologyFiles()
        {
            TopologyFiles.Clear();
            foreach (var topology in Topologies)
            {
                TopologyFiles.Add(ProjectPathUtility.CreateTopologyFileName(topology));
            }
        }

        private void PopulateExportComments(ExportParameter param)
        {
            // Replaces any comments left over from an earlier export; the flag marks whether the
            // map was imported.
            MapemExportComments mapem = new MapemExportComments(IsMapImported);
            ExportComments = mapem;

            // populate station
            mapem.StationComments.ID = ItsPduHeader.stationID.ToString();

            // populate intersections
            MapData.intersections?.IntersectionGeometry?.ToList().ForEach(x =>
            {
                // One comment block per exported intersection; Region and ID become null when the
                // intersection has no id.
                IntersectionComments intersection = new IntersectionComments 
                {
                    Name = x.name,
                    Region = x.id?.Region.ToString(),
                    ID = x.id?.Id.ToString(),
                    Revision = x.revision.ToString()
                };
                mapem.IntersectionComments.Add(intersection);
            });
            
            // populate document
            string facility = LicenseManager.GetFacility();
            mapem.DocumentComments.Copyright = "Braberen GmbH";
            // Formats the current local time as year, month and day separated by spaces.
            mapem.DocumentComments.Date = System.DateTime.Now.ToString("yyyy MM dd");
            // An empty or null facility from the license is written as "UNREGISTERED".
            mapem.DocumentComments.Facility = string.IsNullOrEmpty(facility) ? "UNREGISTERED" : facility;
            mapem.DocumentComments.Author = param.Author;
        }

        private void PopulateMapData()
        {
            PopulateTopologies();
            PopulateRestrictionList();
        }

        private void PopulateTrafficStreams()
        {
            // Streams are only built from Topologies[0]; other topologies do not contribute, and
            // with no topologies TrafficStreams keeps its previous value.
            if (Topologies.Count <= 0) return;
            List<TrafficStreamConfigData> translist = new List<TrafficStreamConfigData>();
            foreach (var lane in Topologies[0].LaneSet.BackArray)
            {
                if (lane.connectsTo == null)
                    continue;
                foreach (var conn in lane.connectsTo.BackArray)
                {
                    //exclude external lane ingress connection
                    if (conn.remoteIntersection != null)
                        continue;
                    translist.Add(TrafficStreamFactory.CreateTrafficStreamConfigData(lane.laneID, conn));
                }
            }
            // An empty result is stored as null so that no empty trafficStreams element is
            // serialized.
            if (translist.Count > 0)
                TrafficStreams = translist;
            else
                TrafficStreams = null;
        }

        /// <summary>
        /// Sorts the models in Topologies by their type and puts them into the local
        /// arrays "intersections" and "roadSegments".
        /// At the same time the reference points are restored and prepared for export.
        /// Then assigns the values of the two new arrays to the IntersectionGeometryList and RoadSegmentList.
        /// </summary>
        private void PopulateTopologies()
        {
            List<IntersectionGeometry> intersections = new List<IntersectionGeometry>();
            List<RoadSegment> roadSegments = new List<RoadSegment>();

            foreach (var topology in Topologies)
            {
                // Verified coordinates are copied into the reference point before StripForExport
                // is called on the topology.
                PopulateRefPointVerifiedCoordinates(topology);
                (topology as ITopologyObject).StripForExport();

                // in case topology type is Intersection Geometry. afterwards, cast the elements and add them in the intersection-array
                IntersectionGeometry intersectionGeometry = topology as IntersectionGeometry;
                // A topology that is neither IntersectionGeometry nor RoadSegment is prepared but
                // left out of both lists.
                if (intersectionGeometry != null)
                {
                    intersections.Add(intersectionGeometry);
                }

                // in case topology type is Road Segement. afterwards, cast the elements and add them in the roadSegments-array
                RoadSegment roadSegment = topology as RoadSegment;
                if (roadSegment != null)
                {
                    roadSegments.Add(roadSegment);
                }
            }

            // If at least one intersection was found, we create the list and assign the array
            if (intersections.Count > 0)
            {
                // An existing IntersectionGeometryList is reused so its other fields are kept and
                // only the array is replaced.
                if (MapData.intersections == null)
                    MapData.intersections = new IntersectionGeometryList();
                MapData.intersections.IntersectionGeometry = intersections.ToArray();
            }
            // no Intersection found -> we remove the intersection list
            else
            {
                // With no intersections the list is removed so MapData does not export an empty
                // list.
                MapData.intersections = null;
            }

            // Repeat for RoadSegments.
            if (roadSegments.Count > 0)
            {
                if (MapData.roadSegments == null)
                    MapData.roadSegments = new RoadSegmentList();
                MapData.roadSegments.RoadSegment = roadSegments.ToArray();
            }
            // no RoadSegment found -> we remove the road segment list
            else
            {
                MapData.roadSegments = null;
            }
        }

        private void PopulateRefPointVerifiedCoordinates(ITopology topology)
        {
            if (topology.RefPoint == null) return;

            Position3D refPoint = topology.RefPoint;
            // Latitude and longitude are only replaced as a pair; if just one verified value is
            // set, both keep their current values.
            if (refPoint.VerifiedLatitudeSpecified && refPoint.VerifiedLongitudeSpecified)
            {
                refPoint.Latitude = refPoint.VerifiedLatitude;
                refPoint.Longitude = refPoint.VerifiedLongitude;
            }
            // Elevation is handled on its own, independent of the latitude and longitude check.
            if (refPoint.VerifiedElevationSpecified)
            {
                refPoint.Elevation = refPoint.VerifiedElevation;
            }
        }

        /// <summary>
        /// Forge the connectsTo:connection data into three parts : 
        /// restrictionClassList, restrictionClassId, and userType 
        /// </summary>
        private void PopulateRestrictionList()
        {
            // Groups connections that have the same set of restriction user types, gives each
            // distinct set one RestrictionClassAssignment id and writes that id into each
            // connection's UserClass. Example: connections with {u2,u1}, {u1,u2} and {u1} sort to
            // {u1,u2}, {u1,u2} and {u1}; after sorting the bundles, {u1} gets id 0 and both
            // {u1,u2} connections get id 1.
            List<RestrictionUserTypeBundle> resultList = new List<RestrictionUserTypeBundle>();
            RestrictionUserTypeComparer restrictionUserTypeComparer = new RestrictionUserTypeComparer();
            foreach (var topology in Topologies)
            {
                if (topology.LaneSet == null || topology.LaneSet.BackArray == null)
                    continue;
                foreach (var lane in topology.LaneSet.BackArray)
                {
                    if (lane.connectsTo == null || lane.connectsTo.Connection == null)
                        continue;
                    foreach (var conn in lane.connectsTo.Connection)
                    {
                        // Connections without restrictions get no bundle, so their UserClass is
                        // not changed.
                        if (conn.Restrictions.Count <= 0)
                            continue;
                        // Sort and clone
                        var clonedRestrictionUserTypeList = conn.Restrictions.Clone() as Common.Collection.CloneableList<RestrictionUserType>;
                        clonedRestrictionUserTypeList.Sort(restrictionUserTypeComparer);
                        resultList.Add(new RestrictionUserTypeBundle { Conn = conn,
                            ClonedRutList = clonedRestrictionUserTypeList });
                    }
                }
            }

            // With no restricted connections the method returns before touching
            // MapData.restrictionList, which keeps its previous value.
            if (resultList.Count <= 0)
                return;

            RestrictionUserTypeBundleComparer restrictionUserTypeBundleComparer = new RestrictionUserTypeBundleComparer();
            // Sorting puts equal lists next to each other, so one pass comparing neighbours is
            // enough to find the distinct sets.
            resultList.Sort(restrictionUserTypeBundleComparer);

            var restrictionClassAssignments = new List<RestrictionClassAssignment>();

            for (int i = 0; i < resultList.Count; i++)
            {
                // A new assignment starts only at the first bundle or when the list differs from
                // the previous one; its id is the count before adding, giving 0, 1, 2 and so on.
                if (i == 0 || restrictionUserTypeBundleComparer.Compare(resultList[i - 1], resultList[i]) != 0)
                {
                    // Ids are held as bytes and stop at 254 assignments (ids 0 to 253); after the
                    // break the remaining connections keep whatever UserClass they had.
                    if (restrictionClassAssignments.Count >= 254)
                    {
                        Logger.GetLog().Error("Number of RestrictionClassAssignment exceeds 254. Stop generation.");
                        break;//Clip at 254.
                    }
                    var userList = new RestrictionUserTypeList();
                    userList.RestrictionUserType = resultList[i].ClonedRutList.ToArray();

                    restrictionClassAssignments.Add(new RestrictionClassAssignment
                    {
                        id = (byte)restrictionClassAssignments.Count,
                        users = userList
                    });
                }
                // Count - 1 is the id of the assignment just added or of the one the equal
                // previous bundle used.
                resultList[i].Conn.UserClass = (byte)(restrictionClassAssignments.Count - 1);
            }

            var restrictionClassList = new RestrictionClassList();

            restrictionClassList.RestrictionClassAssignment = restrictionClassAssignments.ToArray();
            MapData.restrictionList = restrictionClassList;
        }

        /// <summary>
        /// Pairs a connection with its sorted copy of restriction user types, so the connection can
        /// be updated after the bundles are grouped.
        /// </summary>
        private class RestrictionUserTypeBundle
        {
            public Connection Conn { get; set; }
            public Common.Collection.CloneableList<RestrictionUserType> ClonedRutList { get; set; }
        }

        private class RestrictionUserTypeBundleComparer : IComparer<RestrictionUserTypeBundle>
        {
            public int Compare(Common.Collection.CloneableList<RestrictionUserType> x, Common.Collection.CloneableList<RestrictionUserType> y)
            {
                var restrictionUserTypeComparer = new RestrictionUserTypeComparer();
                int compareResult = 0;
                for (int i = 0; i < x.Count; i++)
                {
                    if (i >= y.Count)
                        return 1;
                    compareResult = restrictionUserTypeComparer.Compare(x[i], y[i]);
                    if (compareResult != 0)
                        return compareResult;
                }
                if (x.Count < y.Count)
                    compareResult = -1;
                return compareResult;
            }

            /// <summary>
            /// Compares the sorted lists element by element with RestrictionUserTypeComparer; the
            /// first difference decides, and if one list is a prefix of the other the shorter one
            /// sorts first. Example: [a] against [a,b] ends the loop equal and returns -1 because 1
            /// &lt; 2.
            /// </summary>
            public int Compare(RestrictionUserTypeBundle x, RestrictionUserTypeBundle y)
            {
                var restrictionUserTypeComparer = new RestrictionUserTypeComparer();
                int compareResult = 0;
                for (int i = 0; i < x.ClonedRutList.Count; i++)
                {
                    if (i >= y.ClonedRutList.Count)
                        return 1;
                    compareResult = restrictionUserTypeComparer.Compare(x.ClonedRutList[i], y.ClonedRutList[i]);
                    if (compareResult != 0)
                        return compareResult;
                }
                if (x.ClonedRutList.Count < y.ClonedRutList.Count)
                    compareResult = -1;
                return compareResult;
            }
        }
    }
}

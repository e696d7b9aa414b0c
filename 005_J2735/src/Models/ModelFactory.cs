/*
 * Creates and repairs the model objects: project models, map message models with a default header
 * and MapData, and the MAPEM object that is serialized on export.
 */
using J2735.Exceptions;
using System;
using System.Linq;

namespace J2735.Models
{
    public class ModelFactory
    {
        public static IProjectModel CreateProjectModel()
        {
            ProjectModel model = new ProjectModel();
            return model;
        }

        public static IMapMessageModel CreateMapMessageModel(string name)
        {
            // Uses a fresh header (stationID 0) and the MapData from J2735Factory, and marks the
            // model as not imported.
            return CreateMapMessageModel(name, CreateItsPduHeader(), J2735Factory.CreateMapData(), false);
        }

        public static IMapMessageModel CreateMapMessageModel(string name, ItsPduHeader itsPduHeader, MapData mapData, bool isMapImported = false)
        {
            // An empty or null name is rejected before the null checks on header and map data.
            if (string.IsNullOrEmpty(name)) throw new InvalidMapMessageException("Mesasge name must not be empty");
            if (itsPduHeader == null || mapData == null) throw new ArgumentNullException();

            // Name is set through its setter, which also fills NameWithoutSuffix when it is still
            // null.
            MapMessageModel model = new MapMessageModel(isMapImported)
            {
                Name = name,
                ItsPduHeader = itsPduHeader,
                MapData = mapData
            };
            return model;
        }

        /// <summary>
        /// Fills in a missing header or MapData, leaving existing ones as they are.
        /// </summary>
        public static void ReinitializeMapMessageModel(IMapMessageModel msgModel)
        {
            if (msgModel.ItsPduHeader == null)
                msgModel.ItsPduHeader = CreateItsPduHeader();
            if (msgModel.MapData == null)
                msgModel.MapData = J2735Factory.CreateMapData();
        }

        public static ItsPduHeader CreateItsPduHeader()
        {
            return new ItsPduHeader
            {
                protocolVersion = ItsPduHeader.CURRENT_VERSION,
                messageID = ItsPduHeader.MAPEM_MESSAGEID
            };
        }

        public static MAPEM CreateMAPEM(IMapMessageModel msgModel)
        {
            // Assigns the model's objects by reference; exportComments is null until an export has
            // set ExportComments.
            MAPEM msg = new MAPEM
            {
                exportComments = msgModel.ExportComments?.Comments?.ToArray(),
                header = msgModel.ItsPduHeader,
                map = msgModel.MapData,
                trafficStreams = msgModel.TrafficStreams
            };

            return msg;
        }
    }
}

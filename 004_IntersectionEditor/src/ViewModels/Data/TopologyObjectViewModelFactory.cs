/*
 * Builds editor view models from J2735 data, either wrapping an existing model or first creating
 * one through J2735Factory from editor values. CreateTopologyViewModel picks the intersection or
 * road-segment view model, then fills it with children in a fixed order: reference point, lanes,
 * links from each connection to its destination lane, approaches, location plan and speed limits.
 * Degree and metric inputs are scaled to the model's integer units before the factory is called.
 */
using System;
using System.IO;
using System.Linq;


using J2735;
using J2735.Exceptions;

namespace IntersectionEditor.ViewModels.Data
{
    internal static class TopologyObjectViewModelFactory
    {
        internal static AbstractTopologyViewModel CreateTopologyViewModel(AbstractTopology topology, string topologyFullPath)
        {
            AbstractTopologyViewModel topoVM  = null;
            // IntersectionGeometry is tested first and a RoadSegment goes to the second branch;
            // anything else raises InvalidTopologyException before any children are built.
            if (topology is IntersectionGeometry) {
                topoVM = new IntersectionGeometryViewModel(topology as IntersectionGeometry, topologyFullPath);
            } else {
                if(topology is RoadSegment)
                {
                    topoVM = new RoadSegmentViewModel(topology as RoadSegment, topologyFullPath);
                }
                else //for J2735.MapData.Topology.Any item
                {
                    throw new InvalidTopologyException(string.Format("Unexpected topology {0}", topology));
                }

            }
            // Children are added only once the right subclass exists, because AddChild and LaneVMs
            // belong to the topology view model.
            InitializeTopologyViewModel(topoVM, topology);
            return topoVM;
        }

        internal static Position3DViewModel CreatePosition3DViewModel(Position3D model)
        {
            return new Position3DViewModel(model);
        }

        /// <summary>
        /// Degrees are scaled to ten-millionths, so 48.1234567 becomes 481234567. Convert.ToInt32
        /// rounds to the nearest integer (ties to even) and throws OverflowException beyond Int32
        /// range, for example at 215 degrees.
        /// </summary>
        internal static Position3DViewModel CreatePosition3DViewModel(double latitude, double longitude)
        {
            var model = J2735Factory.CreatePosition3D(
                Convert.ToInt32(latitude * Math.Pow(10, 7)),
                Convert.ToInt32(longitude * Math.Pow(10, 7)));
            return new Position3DViewModel(model);
        }

        internal static GenericLaneViewModel CreateGenericLaneViewModel(GenericLane model)
        {
            return new GenericLaneViewModel(model);
        }

        internal static GenericLaneViewModel CreateGenericLaneViewModel(byte laneId, bool ingress, bool egress)
        {
            var model = J2735Factory.CreateGenericLane(laneId, ingress, egress);
            return CreateGenericLaneViewModel(model);
        }

        internal static NodeXYViewModel CreateNodeXYViewModel(NodeXY model)
        {
            return new NodeXYViewModel(model);
        }

        /// <summary>
        /// Coordinates and width are multiplied by 100 before the factory call, so 1.5 becomes 150.
        /// The parent is set on the model before the model is wrapped.
        /// </summary>
        internal static NodeXYViewModel CreateNodeXYViewModel(double xCoordinate, double yCoordinate, double width, ITopologyObject parent)
        {
            var model = J2735Factory.CreateNodeXY(
                xCoordinate * 100,
                yCoordinate * 100,
                width * 100);
            model.Parent = parent;
            return CreateNodeXYViewModel(model);
        }

        internal static ConnectionViewModel CreateConnectionViewModel(Connection model)
        {
            return new ConnectionViewModel(model);
        }

        /// <summary>
        /// Builds a connection to a lane in the same topology: the model is created from the
        /// destination lane's model, then the ID is assigned and the destination view model is
        /// linked.
        /// </summary>
        internal static ConnectionViewModel CreateConnectionViewModel(byte connectionId, GenericLaneViewModel desLaneVM)
        {
            var model = J2735Factory.CreateConnection(desLaneVM.DataModel as GenericLane);
            model.ConnectionID = connectionId;
            var connectionVM = CreateConnectionViewModel(model);
            connectionVM.DesLaneVM = desLaneVM;
            return connectionVM;
        }

        /// <summary>
        /// Region is optional and is passed through as null when absent.
        /// </summary>
        internal static ConnectionViewModel CreateRemoteConnectionViewModel(byte connectionId, ushort? region,
            ushort intersectionId, byte remoteLaneId)
        {
            var model = J2735Factory.CreateRemoteConnection(connectionId, region, intersectionId, remoteLaneId);
            var connectionVM = CreateConnectionViewModel(model);
            connectionVM.DesLaneVM = null;  // will be set when the GenericLaneViewModels are created
            return connectionVM;
        }

        internal static LocationPlanViewModel CreateLocationPlanViewModel(LocationPlan model)
        {
            return new LocationPlanViewModel(model);
        }

        /// <summary>
        /// Location-plan values are passed to the factory without scaling.
        /// </summary>
        internal static LocationPlanViewModel CreateLocationPlanViewModel(
            string path, double x, double y, double width, double height, double rotation)
        {
            var model = J2735Factory.CreateLocationPlan(path, x, y, width, height, rotation);
            return CreateLocationPlanViewModel(model);
        }

        internal static RegulatorySpeedLimitViewModel CreateRegulatorySpeedLimitViewModel(RegulatorySpeedLimit model)
        {
            return new RegulatorySpeedLimitViewModel(model);
        }

        internal static NodeAttributeXYViewModel CreateNodeAttributeXYViewModel(NodeAttributeXY model)
        {
            return new NodeAttributeXYViewModel(model);
        }

        internal static SegmentAttributeXYViewModel CreateSegmentAttributeXYViewModel(SegmentAttributeXY model)
        {
            return new SegmentAttributeXYViewModel(model);
        }

        internal static RestrictionUserTypeViewModel CreateRestrictionUserTypeViewModel(RestrictionUserType model)
        {
            return new RestrictionUserTypeViewModel(model);
        }

        /// <summary>
        /// Links each connection to the first lane whose LaneID equals its ConnectingLane, then
        /// ties one node of that lane to the connection's last node. The three nested loops cost
        /// lanes × connections × lanes comparisons. A connection with no matching lane keeps
        /// whatever DesLaneVM it already had.
        /// </summary>
        private static void InitializeConnectionViewModel(Caliburn.Micro.BindableCollection<GenericLaneViewModel> LaneVMs)
        {
            foreach (GenericLaneViewModel laneVM in LaneVMs)
            {
                foreach (ConnectionViewModel connectionVM in laneVM.ConnectionVMs)
                {
                    foreach (GenericLaneViewModel targetLaneVM in LaneVMs)
                    {
                        if (connectionVM.ConnectingLane == targetLaneVM.LaneID)
                        {
                            connectionVM.DesLaneVM = targetLaneVM;
                            //添加Connection之后，目标车道的路径和Connection的最后一个节点坐标相同
                            if(!connectionVM.IsPartialIntersectionConnection)
                            {
                                // For a normal connection the destination lane's first node is
                                // tied. Last() requires the connection to have at least one node.
                                connectionVM.DesLaneVM.NodeVMs[0].ConnectionTrajectoryNodeXYViewModel = connectionVM.NodeVMs.Last();
                            }
                            else
                            {
                                // For a partial-intersection connection, the destination lane's
                                // last node is tied instead.
                                connectionVM.DesLaneVM.NodeVMs.Last().ConnectionTrajectoryNodeXYViewModel = connectionVM.NodeVMs.Last();
                            }
                            // The break means the first matching lane wins if LaneIDs repeat.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: connection linking runs only after every lane has been added, so a
        /// connection can find a destination lane that appears later in the array.
        /// </summary>
        private static void InitializeTopologyViewModel(AbstractTopologyViewModel topoVM, AbstractTopology topology)
        {
            if (topology.RefPoint != null)
                topoVM.AddChild(CreatePosition3DViewModel(topology.RefPoint), -1);

            // A null, missing or empty lane array skips both lane creation and connection linking.
            if (topology.LaneSet != null && topology.LaneSet.BackArray != null && topology.LaneSet.BackArray.Length > 0)
            {
                var lanes = topology.LaneSet.BackArray;
                for (int i = 0; i < lanes.Length; i++)
                {
                    // Lanes and approaches are added at their array index; the other children are
                    // added with -1.
                    topoVM.AddChild(CreateGenericLaneViewModel(lanes[i]), i);
                }

                InitializeConnectionViewModel(topoVM.LaneVMs);
            }

            if (topology.ApproachSet != null && topology.ApproachSet.BackArray != null && topology.ApproachSet.BackArray.Length > 0)
            {
                var approaches = topology.ApproachSet.BackArray;
                for (int i = 0; i < approaches.Length; i++)
                {
                    topoVM.AddChild(CreateApproachViewModel(approaches[i]), i);
                }
            }

            if (topology.LocationPlan != null)
            {
                var imageVM = CreateLocationPlanViewModel(topology.LocationPlan);
                imageVM.FileLocation = Path.GetDirectoryName(topoVM.TopologyFullPath);
                topoVM.AddChild(imageVM, -1);
            }

            // Count() enumerates the collection; a null or empty collection adds no speed-limit
            // view models.
            if (topology.SpeedLimits != null && topology.SpeedLimits.RegulatorySpeedLimit != null && topology.SpeedLimits.RegulatorySpeedLimit.Count() > 0)
            {
                foreach (RegulatorySpeedLimit limit in topology.SpeedLimits.RegulatorySpeedLimit)
                {
                    topoVM.AddChild(CreateRegulatorySpeedLimitViewModel(limit), -1);
                }
            }
        }

        /// <summary>
        /// Creates a new approach model from the ID and wraps it through the model overload.
        /// </summary>
        internal static ApproachViewModel CreateApproachViewModel(byte approachId)
        {
            var model = J2735Factory.CreateApproach(approachId);
            return CreateApproachViewModel(model);
        }

        internal static ApproachViewModel CreateApproachViewModel(Approach model)
        {
            return new ApproachViewModel(model);
        }
    }
}

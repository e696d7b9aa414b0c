/*
 * Builds the graphic layer of the intersection editor, pairing each view model with its drawing
 * figures. Graphics can be built in two directions. One starts from existing view models, for
 * example when a whole topology is loaded. The other starts from a figure already drawn with a
 * geometry tool, and then creates a fresh view model with the parent topology's next default ID.
 * Every graphic follows the same wiring: set Drawing, Figures and DataContext, set the figure's
 * TopoGraphic back-reference, then add the figure to Figures. CreateTopologyGraphic builds all
 * lanes before any connection, because connections look up their destination lanes among the lane
 * graphics already created.
 */
using DynamicGeometry;
using GuiLabs.Undo;
using IntersectionEditor.Graphic.Figures;
using IntersectionEditor.ViewModels.Data;
using J2735.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IntersectionEditor.Graphic
{
    /// <summary>
    /// Factory to create topology graphics and their related figures
    /// </summary>
    public static class TopologyGraphicFactory
    {
        /// <summary>
        /// Builds an approach graphic from an existing view model. The polygon points are copied
        /// into a new list, so the figure is built from a separate list from the view model's
        /// collection.
        /// </summary>
        public static ApproachGraphic CreateApproachGraphic(Map2xDrawing drawing, ApproachViewModel context)
        {
            CheckNotNull(drawing);
            CheckNotNull(context);

            List<Point> pointList = new List<Point>();
            pointList.AddRange(context.PolygonPoints);

            ApproachFigure figure;
            // With no stored points, a 20 by 20 square centred on (ApproachID, ApproachID) is
            // used. For ApproachID 3 the corners are (-7, 13), (-7, -7), (13, -7) and (13, 13).
            // These corners are also written back into the view model.
            if (context.PolygonPoints.Count == 0)
            {
                /*
                 * Create a default list of four points to build the figure, this will happern when 
                 * a user drags on a dynamicGeometry tool to create a new approches.
                 */
                pointList = new List<Point>();
                Point p1 = new Point(context.ApproachID - 10, context.ApproachID + 10);
                Point p2 = new Point(context.ApproachID - 10, context.ApproachID - 10);
                Point p3 = new Point(context.ApproachID + 10, context.ApproachID - 10);
                Point p4 = new Point(context.ApproachID + 10, context.ApproachID + 10);
                pointList.Add(p1);
                pointList.Add(p2);
                pointList.Add(p3);
                pointList.Add(p4);

                context.PolygonPoints.Add(p1);
                context.PolygonPoints.Add(p2);
                context.PolygonPoints.Add(p3);
                context.PolygonPoints.Add(p4);
            }

            figure = TopologyFigureFactory.CreateApproachFigure(drawing, pointList);
            ApproachGraphic apprGraphic = new ApproachGraphic()
            {
                Drawing = drawing,
                Figures = new List<ITopologyFigure>(),
                DataContext = context
            };

            figure.TopoGraphic = apprGraphic;
            apprGraphic.Figures.Add(figure);
            return apprGraphic;
        }

        /// <summary>
        /// Builds an approach from a polygon the user has drawn. A new view model takes the parent
        /// topology's DefaultNewApproachID and gets one polygon point for each figure dependency.
        /// </summary>
        public static ApproachGraphic CreateApproachGraphic(Map2xDrawing drawing, ApproachFigure apprFigure, TopologyGraphic parentGraphic)
        {
            CheckNotNull(drawing);
            CheckNotNull(apprFigure);
            CheckNotNull(parentGraphic);

            AbstractTopologyViewModel parentVM = parentGraphic.DataContext as AbstractTopologyViewModel;
            CheckNotNull(parentVM);

            byte defaultId = parentVM.DefaultNewApproachID;

            ApproachViewModel apprVM = TopologyObjectViewModelFactory.CreateApproachViewModel(defaultId);

            /*Build the polygon points*/
            for (int i = 0; i < apprFigure.Dependencies.Count; i++)
            {
                // Each dependency is read as a FreePoint, so the approach figure's dependencies
                // are expected to be free points.
                apprVM.PolygonPoints.Add(new Point((apprFigure.Dependencies[i] as FreePoint).X, (apprFigure.Dependencies[i] as FreePoint).Y));
            }

            ApproachGraphic apprGraphic = new ApproachGraphic()
            {
                Drawing = drawing,
                Figures = new List<ITopologyFigure>(),
                DataContext = apprVM
            };

            apprFigure.TopoGraphic = apprGraphic;
            apprGraphic.Figures.Add(apprFigure);
            return apprGraphic;
        }

        /// <summary>
        /// Builds the whole graphic tree for one topology view model. The order is: reference
        /// point, lanes and then their connections, approaches, and last the location plan. The
        /// reference point and the location plan are added with index -1; lanes and approaches are
        /// added with their list index.
        /// </summary>
        public static TopologyGraphic CreateTopologyGraphic(Map2xDrawing drawing, AbstractTopologyViewModel context, string projectFolder)
        {
            CheckNotNull(drawing);
            CheckNotNull(context);

            TopologyGraphic topoGraphic = new TopologyGraphic()
            {
                Drawing = drawing,
                DataContext = context
            };

            if (context.RefPointVM != null)
            {
                RefPointGraphic refPointGraphic = CreateRefPointGraphic(drawing, context.RefPointVM);
                topoGraphic.AddChild(refPointGraphic, -1);
            }

            // Connections can only be built after every lane graphic exists, because
            // BuildConnections resolves each destination lane from the topology graphic's
            // LaneGraphics.
            if (context.LaneVMs.Count > 0)
            {
                /* Start by adding the lanes, they may have inner connections
                 * referencing other lanes, so need to add all of them before building connections */

                for (int i = 0; i < context.LaneVMs.Count; i++)
                {
                    LaneGraphic laneGraphic = CreateLaneGraphic(drawing, context.LaneVMs[i], context.LaneWidth);
                    topoGraphic.AddChild(laneGraphic, i);
                }

                /* Lanes created, build connections among them */
                BuildConnections(drawing, topoGraphic);
            }

            if (context.ApproachVMs.Count > 0)
            {
                for (int i = 0; i < context.ApproachVMs.Count; i++)
                {
                    ApproachGraphic apprGraphic = CreateApproachGraphic(drawing, context.ApproachVMs[i]);
                    topoGraphic.AddChild(apprGraphic, i);
                }
            }

            if (context.LocationPlanVM != null)
            {
                LocationPlanGraphic locationPlanGraphic = CreateLocationPlanGraphic(drawing, context.LocationPlanVM, projectFolder);
                topoGraphic.AddChild(locationPlanGraphic, -1);
            }

            return topoGraphic;
        }

        /// <summary>
        /// The figure is always created at logical (0, 0), whatever the latitude and longitude of
        /// the view model are.
        /// </summary>
        public static RefPointGraphic CreateRefPointGraphic(Map2xDrawing drawing, Position3DViewModel context)
        {
            CheckNotNull(drawing);
            CheckNotNull(context);

            // The reference point is the origin of the logical coordinates; the other figures
            // are placed by their offsets from it.
            RefPointFigure figure = TopologyFigureFactory.CreateRefPointFigure(drawing, new Point(0, 0));

            RefPointGraphic refPointGraphic = new RefPointGraphic()
            {
                Drawing = drawing,
                Figures = new List<ITopologyFigure>(),
                DataContext = context
            };

            figure.TopoGraphic = refPointGraphic;
            refPointGraphic.Figures.Add(figure);

            return refPointGraphic;
        }

        /// <summary>
        /// Builds a lane from its view model. The private overload is given an empty node list, so
        /// the lane figure starts with no dependencies. Each node view model is then added as a
        /// child in list order.
        /// </summary>
        public static LaneGraphic CreateLaneGraphic(Map2xDrawing drawing, GenericLaneViewModel context, double laneWidth)
        {
            CheckNotNull(drawing);
            CheckNotNull(context);

            List<NodeGraphic> nodeGraphics = new List<NodeGraphic>();
            LaneGraphic laneGraphic = CreateLaneGraphic(drawing, context, nodeGraphics);

            for (int i = 0; i < context.NodeVMs.Count; i++)
                laneGraphic.AddChild(CreateNodeGraphic(drawing, context.NodeVMs[i],
                    context.DataModel as J2735.GenericLane), i);

            // The lane's first figure is expected to be a LaneFigure, and its lane ID label is
            // bound to the same view model.
            LaneFigure lf = laneGraphic.Figures[0] as LaneFigure;

            /* Set the dataContext for the lane visualizedLaneID figure to the lane dataContext */
            lf.VisualizedLaneID.GenericLaneViewModel = context;

            // Stored label coordinates of exactly (0, 0) count as unset and leave the label where
            // the figure put it. For example, (0, 12) is applied, while (0, 0) is not.
            if (context.TextCoorsX != 0 || context.TextCoorsY != 0)
            {
                lf.VisualizedLaneID.MoveTo(new Point(context.TextCoorsX, context.TextCoorsY));
            }

            return laneGraphic;
        }

        /// <summary>
        /// Builds a lane from a figure that was just drawn. The new view model gets the parent's
        /// DefaultNewLaneID and the given ingress and egress flags. Each dependency of the figure,
        /// expected to be a NodeFigure, becomes a node graphic appended with index -1.
        /// </summary>
        public static LaneGraphic CreateLaneGraphic(Map2xDrawing drawing, LaneFigure laneFigure, TopologyGraphic parentGraphic, bool ingress, bool egress)
        {
            CheckNotNull(drawing);
            CheckNotNull(laneFigure);
            CheckNotNull(parentGraphic);

            AbstractTopologyViewModel parentVM = parentGraphic.DataContext as AbstractTopologyViewModel;
            CheckNotNull(parentVM);
            
            byte defaultId = parentVM.DefaultNewLaneID;

            GenericLaneViewModel laneVM = TopologyObjectViewModelFactory.CreateGenericLaneViewModel(defaultId, ingress, egress);

            LaneGraphic lanePolylineGraphic = new LaneGraphic()
            {
                Drawing = drawing,
                Figures = new List<ITopologyFigure>(),
                DataContext = laneVM
            };

            laneFigure.TopoGraphic = lanePolylineGraphic;
            lanePolylineGraphic.Figures.Add(laneFigure);

            for (int i = 0; i < laneFigure.Dependencies.Count; i++)
            {
                // The lane's data model is given the parent topology model as its Parent before
                // the node view models are created against it.
                J2735.GenericLane laneModel = laneVM.DataModel as J2735.GenericLane;
                laneModel.Parent = parentVM.DataModel as J2735.AbstractTopology;
                NodeGraphic nodeGraphic = CreateNodeGraphic(drawing, laneFigure.Dependencies[i] as NodeFigure,
                    laneModel);
                lanePolylineGraphic.AddChild(nodeGraphic, -1);
            }

            return lanePolylineGraphic;
        }

        /// <summary>
        /// Shared wiring for lane graphics. The lane figure depends on the first figure of each
        /// supplied node graphic. Each node graphic is also registered in NodeGraphics under its
        /// view model, so a node can be looked up from its view model later.
        /// </summary>
        private static LaneGraphic CreateLaneGraphic(Map2xDrawing drawing, GenericLaneViewModel context, IList<NodeGraphic> nodeGraphics)
        {
            List<IFigure> dependencyFigures = new List<IFigure>();
            foreach (NodeGraphic nodeGraphic in nodeGraphics)
                dependencyFigures.Add(nodeGraphic.Figures[0] as IFigure);

            LaneFigure figure = TopologyFigureFactory.CreateLaneFigure(drawing, dependencyFigures,
                context.IngressPath, context.EgressPath, context.LaneID);

            LaneGraphic lanePolylineGraphic = new LaneGraphic()
            {
                Drawing = drawing,
                Figures = new List<ITopologyFigure>(),
                DataContext = context
            };

            figure.TopoGraphic = lanePolylineGraphic;
            lanePolylineGraphic.Figures.Add(figure);
            foreach (NodeGraphic nodeGraphic in nodeGraphics)
                lanePolylineGraphic.NodeGraphics.Add(nodeGraphic.DataContext, nodeGraphic);

            return lanePolylineGraphic;
        }

        /// <summary>
        /// Creates a node figure at the view model's stored X, Y and width.
        /// </summary>
        public static NodeGraphic CreateNodeGraphic(Map2xDrawing drawing, NodeXYViewModel context, J2735.ITopologyObject parent)
        {
            CheckNotNull(drawing);
            CheckNotNull(context);

            var coords = new Point(context.X, context.Y);

            NodeGraphic nodeGraphic = new NodeGraphic()
            {
                Drawing = drawing,
                DataContext = context,
                Figures = new List<ITopologyFigure>()
            };

            var nodeFigure = TopologyFigureFactory.CreateNodeFigure(drawing, coords, context.Width);

            // Only a positive GroupID is copied to the figure; zero or a negative value leaves the
            // figure's own default.
            if (context.GroupID > 0)
            {
                nodeFigure.GroupID = context.GroupID;
            }

            nodeFigure.TopoGraphic = nodeGraphic;
            nodeGraphic.Figures.Add(nodeFigure);

            return nodeGraphic;
        }

        /// <summary>
        /// Goes the other way: a new node view model is built from the drawn figure's centre and
        /// width, with the given parent.
        /// </summary>
        public static NodeGraphic CreateNodeGraphic(Map2xDrawing drawing, NodeFigure nodeFigure, J2735.ITopologyObject parent)
        {
            CheckNotNull(drawing);
            CheckNotNull(nodeFigure);

            NodeXYViewModel context = TopologyObjectViewModelFactory.CreateNodeXYViewModel(nodeFigure.Center.X, nodeFigure.Center.Y, nodeFigure.Width, parent);

            NodeGraphic nodeGraphic = new NodeGraphic()
            {
                Drawing = drawing,
                DataContext = context,
                Figures = new List<ITopologyFigure>()
            };

            nodeFigure.TopoGraphic = nodeGraphic;
            nodeGraphic.Figures.Add(nodeFigure);

            return nodeGraphic;
        }

        /// <summary>
        /// Builds the graphic for one lane connection. A remote connection gets no figure and may
        /// be passed a null destination lane. A local connection draws a figure between one node of
        /// the source lane and one node of the destination lane.
        /// </summary>
        public static ConnectionGraphic CreateConnectionGraphic(Map2xDrawing drawing, ConnectionViewModel context, LaneGraphic srcLaneGraphic, LaneGraphic dstLaneGraphic)
        {
            CheckNotNull(drawing);
            CheckNotNull(context);
            CheckNotNull(srcLaneGraphic);

            LaneFigure srcLaneFigure = srcLaneGraphic.Figures[0] as LaneFigure;
            ConnectionFigure connFigure = null;

            if (context.IsRemoteConnection)
            {
                /*
                 * If this is a remote connection we do not need a connection figure since the 
                 * remote connection functions as it's own counterpart connection figure.
                 */
            }
            else
            {
                LaneFigure dstLaneFigure = dstLaneGraphic.Figures[0] as LaneFigure;

                // A partial intersection connection joins the last node of each lane; any other
                // connection joins the first node, at index 0.
                int srcNodeIndex = context.IsPartialIntersectionConnection ? (srcLaneFigure.Dependencies.Count - 1) : 0;
                int dstNodeIndex = context.IsPartialIntersectionConnection ? (dstLaneFigure.Dependencies.Count - 1) : 0;

                // A control point of exactly (0, 0) counts as unset and is replaced by the
                // midpoint of the two joined nodes. For nodes at (10, 20) and (30, -4) the
                // midpoint is (20, 8). This value is also written back to the view model.
                if (context.ControlPointX == 0 && context.ControlPointY == 0)
                {
                    context.ControlPointX = ((srcLaneFigure.Dependencies[srcNodeIndex] as NodeFigure).X + (dstLaneFigure.Dependencies[dstNodeIndex] as NodeFigure).X) / 2.0;
                    context.ControlPointY = ((srcLaneFigure.Dependencies[srcNodeIndex] as NodeFigure).Y + (dstLaneFigure.Dependencies[dstNodeIndex] as NodeFigure).Y) / 2.0;
                }
                List<IFigure> dependencies = new List<IFigure>()
                {
                    srcLaneFigure.Dependencies[srcNodeIndex],
                    dstLaneFigure.Dependencies[dstNodeIndex]
                };
                Point ctrlPt = new Point(context.ControlPointX, context.ControlPointY);

                connFigure = TopologyFigureFactory.CreateConnectionFigure(drawing, dependencies, ctrlPt, context.IsPartialIntersectionConnection);
                connFigure.ConnectionControlFigure.ConnectionViewModel = context;
            }

            ConnectionGraphic connGraphic = new ConnectionGraphic()
            {
                Drawing = drawing,
                Figures = new List<ITopologyFigure>(),
                DataContext = context
            };
            
            // Remote connections leave Figures empty, so adding them to or removing them from the
            // drawing has no figure to act on.
            if (connFigure != null)
            {
                connFigure.TopoGraphic = connGraphic;
                connGraphic.Figures.Add(connFigure);                
            }

            return connGraphic;
        }

        /// <summary>
        /// Builds a connection graphic for a connection figure the user has drawn. The source lane
        /// is taken as the first LaneFigure among the dependents of the figure's fourth dependency.
        /// A new connection view model then gets the topology's DefaultNewConnectionID.
        /// </summary>
        public static ConnectionGraphic CreateConnectionGraphic(Map2xDrawing drawing, ConnectionFigure connFigure, bool isPartialIntersectionConnection)
        {
            CheckNotNull(drawing);
            CheckNotNull(connFigure);

            LaneFigure srcLane = connFigure.Dependencies[3].Dependents.OfType<LaneFigure>().ToList()[0];

            GenericLaneViewModel srcLaneVM = srcLane.TopoGraphic.DataContext as GenericLaneViewModel;

            /*Create a new Connection view model*/
            ConnectionViewModel context = TopologyObjectViewModelFactory.CreateConnectionViewModel((srcLaneVM.Parent as AbstractTopologyViewModel).DefaultNewConnectionID, srcLaneVM);
            context.DesLaneVM = srcLaneVM;
            context.IsPartialIntersectionConnection = isPartialIntersectionConnection;

            ConnectionGraphic connGraphic = new ConnectionGraphic()
            {
                Drawing = drawing,
                Figures = new List<ITopologyFigure>(),
                DataContext = context
            };

            connFigure.TopoGraphic = connGraphic;
            connGraphic.Figures.Add(connFigure);

            return connGraphic;
        }

        /// <summary>
        /// Builds the location plan graphic. Any failure while resolving or decoding the image file
        /// is logged and swallowed. In that case the figure is still created, with a null image, at
        /// the stored position, size and rotation.
        /// </summary>
        public static LocationPlanGraphic CreateLocationPlanGraphic(Map2xDrawing drawing, LocationPlanViewModel context, string projectFolder)
        {
            CheckNotNull(drawing);
            CheckNotNull(context);

            LocationPlanGraphic locationPlanGraphic = new LocationPlanGraphic()
            {
                Drawing = drawing,
                DataContext = context,
                Figures = new List<ITopologyFigure>()
            };


            BitmapImage locationPlanImage = null;

            try
            {
                // Make a full path from the project folder if the file name is relative.
                string fullFilePath =
                    System.IO.Path.IsPathRooted(context.Filename) ?
                    context.Filename : ProjectPathUtility.CreateLocationPlanFilePath(projectFolder, context.Filename);

                using (System.IO.FileStream fs = System.IO.File.OpenRead(fullFilePath))
                {
                    locationPlanImage = new BitmapImage();
                    locationPlanImage.BeginInit();
                    // OnLoad makes the bitmap read the whole stream during EndInit, so the image
                    // stays usable after the using block closes the file.
                    locationPlanImage.CacheOption = BitmapCacheOption.OnLoad;
                    locationPlanImage.StreamSource = fs;
                    locationPlanImage.EndInit();
                }
            }
            catch (Exception ex)
            {
                Common.Logger.GetLog().Error(ex.Message, ex);
            }

            LocationPlanFigure figure = TopologyFigureFactory.CreateLocationPlanFigure(drawing, locationPlanImage, new Point(context.X,context.Y), context.Width, context.Height, context.Rotation, context.KeepImageRatio);

            figure.TopoGraphic = locationPlanGraphic;
            locationPlanGraphic.Figures.Add(figure);

            return locationPlanGraphic;
        }

        /// <summary>
        /// Throws an ArgumentNullException with no parameter name, so the exception does not say
        /// which argument was null.
        /// </summary>
        private static void CheckNotNull(object obj)
        {
            if (obj == null)
                throw new ArgumentNullException();
        }

        /// <summary>
        /// For each lane graphic, turns every connection view model of that lane into a connection
        /// graphic. The graphic is added as a child of the source lane at the connection's list
        /// index.
        /// </summary>
        private static void BuildConnections(Map2xDrawing drawing, TopologyGraphic intersectionGraphic)
        {
            var laneGraphics = intersectionGraphic.LaneGraphics;

            foreach (var kvp in laneGraphics)
            {
                LaneGraphic laneGraphic = kvp.Value;
                GenericLaneViewModel laneVM = laneGraphic.DataContext as GenericLaneViewModel;

                for (int i = 0; i < laneVM.ConnectionVMs.Count; i++)
                {
                    ConnectionViewModel connVM = laneVM.ConnectionVMs[i];
                    ConnectionGraphic connGraphic = BuildConnectionGraphic(connVM, laneGraphics, laneGraphic, drawing);
                    laneGraphic.AddChild(connGraphic, i);
                }
            }
        }

        /// <summary>
        /// Remote connections are built without a destination lane. A local connection needs
        /// DesLaneVM, and that lane must be present in laneGraphics. If either is missing, an error
        /// is logged and null is returned instead of a graphic.
        /// </summary>
        private static ConnectionGraphic BuildConnectionGraphic(ConnectionViewModel connVM, Dictionary<ITopologyObjectViewModel, LaneGraphic> laneGraphics, LaneGraphic srcLaneGraphic, Map2xDrawing drawing)
        {
            ConnectionGraphic connGraphic = null;
            if (connVM.IsRemoteConnection)
            {
                connGraphic = CreateConnectionGraphic(drawing, connVM, srcLaneGraphic, null);
            }
            else
            {
                if (connVM.DesLaneVM == null)
                {
                    Common.Logger.GetLog().Error("BUG: connVM.DesLaneVM must not be null here in local connection");
                    return null;
                }
                if (!laneGraphics.TryGetValue(connVM.DesLaneVM, out LaneGraphic dstLaneGraphic))
                {
                    Common.Logger.GetLog().Error("BUG: Cannot find destination lane graphic for local connection");
                    return null;
                }

                connGraphic = CreateConnectionGraphic(drawing, connVM, srcLaneGraphic, dstLaneGraphic);
            }
            return connGraphic;
        }
    }
}

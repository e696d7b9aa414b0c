/*
 * Builds and styles the figures of an intersection editor drawing. These include approaches, lanes
 * with their helper points, border outlines and lane ID labels, curved connections, location plan
 * handles, reference points and ruler measurements. Most methods construct a figure, set its
 * Drawing and dependency list, and take its style from the shared Map2xStyleManager instance keyed
 * by figure type. Lane creation runs in a chain: CreateLaneFigure restyles the head node, then
 * BuildLaneSubFigures adds middle points, border point pairs and a closed border polyline built
 * from those pairs. The ruler path sums the polyline length and places a text label near the last
 * point.
 */
using DynamicGeometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IntersectionEditor.Graphic.Styles;
using IntersectionEditor.Constants;

namespace IntersectionEditor.Graphic.Figures
{
    /// <summary>
    /// Members are static and keep no state here; every style lookup goes through
    /// Map2xStyleManager.Instance, so changing a style there changes every figure created
    /// afterwards.
    /// </summary>
    public class TopologyFigureFactory : Factory
    {
        /// <summary>
        /// The dependencies are the points the approach polyline runs through, in order; this
        /// overload only assigns them and applies the Approach style.
        /// </summary>
        public static ApproachFigure CreateApproachFigure(Drawing drawing, IList<IFigure> dependencies)
        {
            var polyline = new ApproachFigure() { Drawing = drawing, Dependencies = dependencies };
            polyline.Style = Map2xStyleManager.Instance.GetStyle(Map2xFigureType.Approach);
            return polyline;
        }

        /// <summary>
        /// Each coordinate is wrapped in a new ApproachControlPoint in input order before
        /// delegating, so an empty coordinate list gives an approach with no dependencies.
        /// </summary>
        public static ApproachFigure CreateApproachFigure(Drawing drawing, IList<Point> coordinates)
        {
            List<IFigure> figureList = new List<IFigure>();
            foreach (Point p in coordinates)
            {
                figureList.Add(CreateApproachControlPoint(drawing, p));
            }
            return CreateApproachFigure(drawing, figureList);
        }

        /// <summary>
        /// Unlike most factories here, no style is assigned, and the center is stored directly in
        /// Coordinates.
        /// </summary>
        public static RectangleFigure CreateRectangleFigure(Drawing drawing, Point center, double width, double height)
        {
            RectangleFigure figure = new RectangleFigure()
            {
                Drawing = drawing,
                Coordinates = center,
                Width = width,
                Height = height
            };
            return figure;
        }

        /// <summary>
        /// The location plan handles (resize, move, rotate) get no Drawing here; each needs a
        /// non-null Shape to carry its resource tooltip.
        /// </summary>
        public static ResizePoint CreateResizePoint(Point coordinates)
        {
            var figure = new ResizePoint { Coordinates = coordinates };
            figure.Style = Map2xStyleManager.Instance.GetStyle(Map2xFigureType.ResizePoint);
            figure.Shape.ToolTip = Common.Properties.Resources.DragToResizeLocationPlan;
            return figure;
        }

        public static MovePoint CreateLocationMovePoint(Point coordinates)
        {
            var figure = new MovePoint { Coordinates = coordinates };
            figure.Style = Map2xStyleManager.Instance.GetStyle(Map2xFigureType.Node);
            // The fixed ZIndex of 999 draws the move handle above figures with lower ZIndex
            // values.
            figure.ZIndex = 999;
            figure.Shape.ToolTip = Common.Properties.Resources.ClickToSetCoordinate;
            return figure;
        }

        public static RotatePoint CreateRotatePoint(Point coordinates)
        {
            var figure = new RotatePoint { Coordinates = coordinates };
            figure.Style = Map2xStyleManager.Instance.GetStyle(Map2xFigureType.RotatePoint);
            figure.Shape.ToolTip = Common.Properties.Resources.DragToRotateLocationPlan;
            return figure;
        }

        public static RefPointFigure CreateRefPointFigure(Drawing drawing, Point coordinates)
        {
            // FindResource throws if the key is missing from the application resources, and the as
            // cast gives null if the resource is not a BitmapImage.
            var image = Application.Current.FindResource("ref-point_24_icon") as System.Windows.Media.Imaging.BitmapImage;
            var figure = new RefPointFigure(image, false) { Drawing = drawing };
            // The position is applied with MoveTo after construction rather than through an
            // initializer.
            figure.MoveTo(coordinates);
            figure.Style = Map2xStyleManager.Instance.GetStyle(Map2xFigureType.RefPoint);
            return figure;
        }

        public static NodeFigure CreateNodeFigure(Drawing drawing, Point coordinates, double width)
        {
            var figure = new NodeFigure { Drawing = drawing, Width = width };
            figure.MoveTo(coordinates);
            figure.Style = Map2xStyleManager.Instance.GetStyle(Map2xFigureType.Node);
            return figure;
        }

        public static MiddlePoint CreateMiddlePoint(Drawing drawing, IList<IFigure> dependencies)
        {
            var middlePoint = new MiddlePoint { Drawing = drawing, Dependencies = dependencies };
            middlePoint.Style = Map2xStyleManager.Instance.GetStyle(Map2xFigureType.MiddlePoint);
            return middlePoint;
        }

        /// <summary>
        /// This overload creates no lane ID label; only the overload taking a laneID does.
        /// </summary>
        public static LaneFigure CreateLaneFigure(Drawing drawing, IList<IFigure> dependencies, bool bIngress, bool bEgress)
        {            
            var polyline = new LaneFigure { Drawing = drawing, Dependencies = dependencies };            
            polyline.Style = Map2xStyleManager.Instance.GetStyle(Map2xFigureType.Lane);
            // The first dependency is expected to be a NodeFigure. When its GroupID is zero or
            // below, it is restyled as the head node.
            if (polyline.Dependencies.Count > 0)
            {
                NodeFigure nfTemp = polyline.Dependencies[0] as NodeFigure;
                if (nfTemp.GroupID <= 0)
                {
                    nfTemp.Style = Map2xStyleManager.Instance.GetStyle(Map2xFigureType.HeadNode);
                }
            }

            BuildLaneSubFigures(drawing, polyline, bIngress, bEgress);
            return polyline;

        }

        /// <summary>
        /// Same as the overload above, but BuildLaneSubFigures also adds a text label showing
        /// laneID.
        /// </summary>
        public static LaneFigure CreateLaneFigure(Drawing drawing, IList<IFigure> dependencies, bool bIngress, bool bEgress, byte laneID)
        {
            var polyline = new LaneFigure { Drawing = drawing, Dependencies = dependencies};
            polyline.Style = Map2xStyleManager.Instance.GetStyle(Map2xFigureType.Lane);
            if (polyline.Dependencies.Count > 0)
            {
                NodeFigure nfTemp = polyline.Dependencies[0] as NodeFigure;
                if (nfTemp.GroupID <= 0)
                {
                    nfTemp.Style = Map2xStyleManager.Instance.GetStyle(Map2xFigureType.HeadNode);
                }
            }
            BuildLaneSubFigures(drawing, polyline, bIngress, bEgress, laneID);
            return polyline;
        }

        /// <summary>
        /// Fills the lane's middle points, border point pairs and border figure from its node list,
        /// then labels the first segment with the lane ID.
        /// </summary>
        protected static void BuildLaneSubFigures(Drawing drawing, LaneFigure laneFigure, bool bIngress, bool bEgress, byte laneID)
        {
            laneFigure.MiddlePointList = CreateMiddlePointList(drawing, laneFigure.Dependencies);
            laneFigure.BorderPointPairList = CreateBorderPointPairList(drawing, laneFigure.Dependencies);

            List<IFigure> dependencyList = CreateLaneBorderFigureDepList(laneFigure.BorderPointPairList);            
            LaneBorderFigure borderFigure = null;

            // A border needs more than two outline points. The outline has two points per node
            // once there are two or more nodes, so a single-node lane gets a null Border. For
            // example, 3 nodes give 3 pairs and 6 outline points.
            if (dependencyList.Count > 2)
            {
                borderFigure = CreateLaneBorderFigure(drawing, dependencyList, bIngress, bEgress);
            }

            laneFigure.Border = borderFigure;

            // The label is placed only when a first segment exists, at the midpoint of nodes 0 and
            // 1, and it depends on those two nodes.
            if (laneFigure.Dependencies.Count > 1)
            {
                NodeFigure nodeFigure1 = laneFigure.Dependencies[0] as NodeFigure;
                NodeFigure nodeFigure2 = laneFigure.Dependencies[1] as NodeFigure;
                // Each coordinate is halved before adding. For example, nodes at (10,4) and (20,8)
                // give (5+10, 2+4) = (15,6).
                Point middlePoint = new Point(nodeFigure1.X / 2 + nodeFigure2.X / 2, nodeFigure1.Y / 2 + nodeFigure2.Y / 2);
                Point TextFigurePosition = new Point(middlePoint.X, middlePoint.Y);
                NodeFigure[] nodeFigureAttachedTo = new NodeFigure[2] {nodeFigure1, nodeFigure2 };
                laneFigure.VisualizedLaneID = CreateVisualizedLaneID(drawing, TextFigurePosition, nodeFigureAttachedTo, laneID);
            }

        }

        /// <summary>
        /// Same as the laneID overload, but without a lane ID label.
        /// </summary>
        protected static void BuildLaneSubFigures(Drawing drawing, LaneFigure laneFigure, bool bIngress, bool bEgress)
        {
            laneFigure.MiddlePointList = CreateMiddlePointList(drawing, laneFigure.Dependencies);
            laneFigure.BorderPointPairList = CreateBorderPointPairList(drawing, laneFigure.Dependencies);            

            List<IFigure> dependencyList = CreateLaneBorderFigureDepList(laneFigure.BorderPointPairList);            
            LaneBorderFigure borderFigure = null;

            if (dependencyList.Count > 2)
            {
                borderFigure = CreateLaneBorderFigure(drawing, dependencyList, bIngress, bEgress);
            }

            laneFigure.Border = borderFigure;            
        }

        /// <summary>
        /// For n nodes, this creates n-1 middle points, each depending on nodes i and i+1. With
        /// fewer than two nodes, the list is empty.
        /// </summary>
        protected static List<MiddlePoint> CreateMiddlePointList(Drawing drawing, IList<IFigure> nodeList)
        {
            List<MiddlePoint> middlePointList = new List<MiddlePoint>();

            if (nodeList.Count < 2)
            {
                return middlePointList;                
            }           
            
            for (int i=0; i<nodeList.Count-1; i++)
            {
                IFigure iFigureTemp1 = nodeList[i];
                IFigure iFigureTemp2 = nodeList[i + 1];
                MiddlePoint tempMiddlePoint = CreateMiddlePoint(drawing, new IFigure[] { iFigureTemp1, iFigureTemp2 });
                middlePointList.Add(tempMiddlePoint);
            }
            return middlePointList;
        }

        /// <summary>
        /// This creates one pair per node. Pair i depends on node i and node i+1, while the last
        /// node has no successor, so its pair depends on the last node and the one before it. For
        /// example, 3 nodes give pairs (0,1), (1,2) and (2,1).
        /// </summary>
        protected static List<BorderPointPair> CreateBorderPointPairList(Drawing drawing, IList<IFigure> dependencyList)
        {
            List<BorderPointPair> borderPointPairList = new List<BorderPointPair>();

            if (dependencyList.Count < 2)
            {
                return borderPointPairList;
            }

            for (int i = 0; i< dependencyList.Count; i++)
            {
                BorderPointPair figurePointPairTemp;
                if (i != dependencyList.Count-1)
                {
                    figurePointPairTemp = CreateBorderPointPair(drawing, new IFigure[] { dependencyList[i], dependencyList[i + 1]});
                }
                else
                {
                    figurePointPairTemp = CreateBorderPointPair(drawing, new IFigure[] { dependencyList[i], dependencyList[i - 1] });
                }
                
                borderPointPairList.Add(figurePointPairTemp);
            }
            return borderPointPairList;
        }

        /// <summary>
        /// The outline is ordered so the points can be drawn as one closed polyline. First come
        /// LaneBorderPoint1 of pairs 0 to n-2, then Point2 and Point1 of the last pair, then Point2
        /// of pairs n-2 back down to 0. For example, with pairs a, b, c the order is a1, b1, c2,
        /// c1, b2, a2, which is 2n points.
        /// </summary>
        protected static List<IFigure> CreateLaneBorderFigureDepList(IList<BorderPointPair> laneBorderPointPairList)
        {
            List<IFigure> dependencyList = new List<IFigure>();
            if (laneBorderPointPairList.Count < 2)
            {
                return dependencyList;
            }
            int arrayLastIndex = laneBorderPointPairList.Count - 1;
            for (int i = 0; i <= arrayLastIndex - 1; i++)
            {
                dependencyList.Add(laneBorderPointPairList[i].LaneBorderPoint1);
            }
            // The last pair's points are added in swapped order, matching the reversed node order
            // that CreateBorderPointPairList gives that pair.
            dependencyList.Add(laneBorderPointPairList[arrayLastIndex].LaneBorderPoint2);
            dependencyList.Add(laneBorderPointPairList[arrayLastIndex].LaneBorderPoint1);

            for (int i = arrayLastIndex - 1; i >= 0; i--)
            {
                dependencyList.Add(laneBorderPointPairList[i].LaneBorderPoint2);
            }

            return dependencyList;
        }

        /// <summary>
        /// The BorderPoint style is applied to the pair object; its two points are read later
        /// through LaneBorderPoint1 and LaneBorderPoint2.
        /// </summary>
        public static BorderPointPair CreateBorderPointPair(Drawing drawing, IList<IFigure> dependencies)
        {
            var borderPointPair = new BorderPointPair { Drawing = drawing, Dependencies = dependencies };
            borderPointPair.Style = Map2xStyleManager.Instance.GetStyle(Map2xFigureType.BorderPoint);
            return borderPointPair;
        }

        /// <summary>
        /// Instead of a per-type style, the style comes from the ingress and egress flags, so one
        /// lane border can be styled for either direction or both.
        /// </summary>
        public static LaneBorderFigure CreateLaneBorderFigure(Drawing drawing, IList<IFigure> dependencies, bool bIngress, bool bEgress)
        {
            var polyline = new LaneBorderFigure { Drawing = drawing, Dependencies = dependencies };
            polyline.Style = Map2xStyleManager.Instance.GetLaneBorderStyle(bIngress, bEgress);
            return polyline;
        }

        /// <summary>
        /// The label text is laneID in decimal, for example 7 becomes "7". The dependencies are the
        /// two nodes it is attached to.
        /// </summary>
        public static TextFigure CreateVisualizedLaneID(Drawing drawing, Point coordinates, IList<IFigure> dependencies, byte laneID)
        {          
            var text = new TextFigure
            {
                Drawing = drawing,
                Coordinates = coordinates,
                Text = laneID.ToString(),
                Dependencies = dependencies
            };
            text.Style = Map2xStyleManager.Instance.GetStyle(Map2xFigureType.LaneIDText);         
            return text;
        }

        /// <summary>
        /// The partial intersection flag is the only thing that picks between the two connection
        /// styles.
        /// </summary>
        public static ConnectionFigure CreateConnectionFigure(Drawing drawing, IList<IFigure> foundDependencies, bool IsPartialIntersectionConnection)
        {
            var connection = new ConnectionFigure { Drawing = drawing, Dependencies = foundDependencies };
            connection.Style = IsPartialIntersectionConnection
                ? Map2xStyleManager.Instance.GetStyle(Map2xFigureType.PartialIntersectionConnection)
                : Map2xStyleManager.Instance.GetStyle(Map2xFigureType.Connection);
            return connection;
        }

        /// <summary>
        /// foundDependencies must hold at least two figures. Item 0 becomes the start of the
        /// connection and item 1 its end, and any further items are ignored.
        /// </summary>
        public static ConnectionFigure CreateConnectionFigure(Drawing drawing, IList<IFigure> foundDependencies, Point controlPointHolder, bool IsPartialIntersectionConnection)
        {
            ConnectionControlFigure controlPoint = CreateConnectionControlFigure(drawing, controlPointHolder);
            // The pair is derived from the single control figure and supplies the two inner points
            // of the connection curve.
            ConnectionControlPointPair controlPointPair = CreateConnectionControlPointPair(drawing, new ConnectionControlFigure[] { controlPoint });

            // The final dependency order is start, Point1, Point2, end. That is four points, with
            // the pair's points between the two found figures.
            List<IFigure> dependency = new List<IFigure>();
            dependency.Add(foundDependencies[0]);
            dependency.Add(controlPointPair.Point1);
            dependency.Add(controlPointPair.Point2);
            dependency.Add(foundDependencies[1]);

            ConnectionFigure connection = CreateConnectionFigure(drawing, dependency, IsPartialIntersectionConnection);
            // The links are set both ways: the connection refers to its pair and control figure,
            // and the control figure refers back to the connection.
            connection.ConnectionControlPointPair = controlPointPair;
            connection.ConnectionControlFigure = controlPoint;
            controlPoint.ConnectionFigure = connection; 
            return connection;
        }

        public static ConnectionControlFigure CreateConnectionControlFigure(Drawing drawing, Point coordinates)
        {
            var figure = new ConnectionControlFigure { Drawing = drawing, Coordinates = coordinates };
            figure.Style = Map2xStyleManager.Instance.GetStyle(Map2xFigureType.CurveControl);
            return figure;
        }

        public static ConnectionControlPointPair CreateConnectionControlPointPair(Drawing drawing, IList<IFigure> dependencies)
        {
            var controlPointPair = new ConnectionControlPointPair { Drawing = drawing, Dependencies = dependencies };
            // The InvisiblePoint style is applied because the pair is used only as a source of
            // derived points.
            controlPointPair.Style = Map2xStyleManager.Instance.GetStyle(Map2xFigureType.InvisiblePoint);
            return controlPointPair;
        }

        public static ApproachControlPoint CreateApproachControlPoint(Drawing drawing, Point coordinates)
        {
            var figure = new ApproachControlPoint() { Drawing = drawing };
            figure.MoveTo(coordinates);
            figure.Style = Map2xStyleManager.Instance.GetStyle(Map2xFigureType.ApproachControlPoint);
            return figure;
        }

        /// <summary>
        /// No style is applied here; the bitmap, placement, size, rotation and aspect ratio flag
        /// are all set in a single initializer.
        /// </summary>
        public static LocationPlanFigure CreateLocationPlanFigure(Drawing drawing, System.Windows.Media.Imaging.BitmapImage bitmap, Point coordinates, double width, double height, double rotation, bool keepImageRatio)
        {
            return new LocationPlanFigure(bitmap) { Drawing = drawing, Coordinates = coordinates, Width = width, Height = height, Rotation = rotation, KeepImageRatio = keepImageRatio };
        }

        public static RulerPoint CreateRulerPoint(Drawing drawing, Point coordinates)
        {
            var figure = new RulerPoint() { Drawing = drawing };
            figure.MoveTo(coordinates);
            figure.Style = Map2xStyleManager.Instance.GetStyle(Map2xFigureType.RulerPoint);
            return figure;
        }

        public static RulerLine CreateRulerLine(Drawing drawing, IList<IFigure> figureList)
        {
            var figure = new RulerLine { Drawing = drawing, Dependencies = figureList};
            figure.Style = Map2xStyleManager.Instance.GetStyle(Map2xFigureType.RulerLine);
            // The distance label is built once from the dependencies present at creation. Every
            // dependency must be a FreePoint, and there must be at least one for the label
            // position.
            figure.MeasuredDistanceText = CreateMeasuredDistanceText(drawing, figure.Dependencies);
            return figure;
        }

        public static RulerText CreateMeasuredDistanceText(Drawing drawing, IList<IFigure> dependencies)
        {
            double dMeasuredDistance = RecalculateMeasuredDistance(dependencies);            
            // Point is a struct, so shifting this copy by the offset constant on both axes leaves
            // the last ruler point in place.
            Point coordinates = (dependencies.Last() as FreePoint).Coordinates;
            coordinates.X += IntersectionEditorConstants.RULER_TEXT_COORDINATE_OFFSET_FROM_CURSOR;
            coordinates.Y += IntersectionEditorConstants.RULER_TEXT_COORDINATE_OFFSET_FROM_CURSOR;
            // The label is the truncated distance followed by "m", for example "6.23m". ToString
            // uses the current culture's decimal separator.
            var figure = new RulerText() { Drawing = drawing, Text = dMeasuredDistance.ToString()+"m",  Coordinates = coordinates};            
            figure.Style = Map2xStyleManager.Instance.GetStyle(Map2xFigureType.MeasuredDistanceText);            
            return figure;
        }

        /// <summary>
        /// Sums the straight-line lengths between consecutive points. With fewer than two points
        /// the loop does not run, and the result is 0.
        /// </summary>
        public static double RecalculateMeasuredDistance(IList<IFigure> dependencies)
        {
            double dTotalLength = 0;
            for (int i=1; i< dependencies.Count; i++)
            {
                if (dependencies.Count < 2)
                {
                    dTotalLength = 0;
                    break;
                }

                FreePoint fpCurrentPoint = dependencies[i] as FreePoint;
                FreePoint fpPreviousPoint = dependencies[i-1] as FreePoint;

                Vector vec = fpCurrentPoint.Coordinates - fpPreviousPoint.Coordinates;
                dTotalLength += vec.Length;                
            }
            // Casting to int truncates rather than rounds to two decimals. For example, (0,0),
            // (3,4), (3,5.237) sum to 5 + 1.237 = 6.237, which becomes 623.7, then 623, then 6.23.
            dTotalLength = (int)(dTotalLength * 100);
            dTotalLength /= 100;
            return dTotalLength;
        }
    }
}

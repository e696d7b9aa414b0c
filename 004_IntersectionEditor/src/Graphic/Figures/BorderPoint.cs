/*
 * Derives a lane's two border markers from a node and the point after it, keeps their style
 * shared, and passes lane width changes to the node's view model. BorderPointPair owns two
 * LaneBorderPoint children. On each recalculation it places them half the node width to either
 * side of the segment, measured at its first point. ControlPoint moves through MoveTo whenever X
 * or Y is assigned.
 */
using System;
using System.Windows;
using DynamicGeometry;
using IntersectionEditor.Graphic.Styles;
using IntersectionEditor.ViewModels.Data;
using Math = System.Math;
using IntersectionEditor.Constants;

namespace IntersectionEditor.Graphic.Figures
{
    /// <summary>
    /// Composite of two border points that start hidden and are drawn at the lane point layer.
    /// </summary>
    public class BorderPointPair : CompositeFigure
    {
        public LaneBorderPoint LaneBorderPoint1 { get; set; }

        public LaneBorderPoint LaneBorderPoint2 { get; set; }

        public BorderPointPair()
        {
            this.LaneBorderPoint1 = new LaneBorderPoint();
            this.LaneBorderPoint2 = new LaneBorderPoint();
            this.Children.Add(this.LaneBorderPoint1, this.LaneBorderPoint2);
            this.ZIndex = IntersectionEditorConstants.LANE_POINT_ZINDEX;
            this.Visible = false;
        }

        /// <summary>
        /// Reads from the first child only; the setter writes both children, so the two always
        /// share one style.
        /// </summary>
        public override IFigureStyle Style
        {
            get { return this.LaneBorderPoint1.Style; }
            set
            {
                this.LaneBorderPoint1.Style = value;
                this.LaneBorderPoint2.Style = value;
            }
        }

        /// <summary>
        /// Euclidean distance between the two points, e.g. (0,0) to (3,4) gives 5.
        /// </summary>
        public static double CalculateSegmentLength(Point firstPoint, Point lastPoint)
        {
            double xdiff = lastPoint.X - firstPoint.X;
            double ydiff = lastPoint.Y - firstPoint.Y;
            double distanceSqr = xdiff * xdiff + ydiff * ydiff;
            return Math.Sqrt(distanceSqr);
        }

        /// <summary>
        /// Places the children on the perpendicular through Point(0), one on each side at half the
        /// width. Example: Point(0)=(0,0), Point(1)=(10,0), width 4 gives d=2 and length 10, so
        /// point 1 is (0,2) and point 2 is (0,-2). If both points coincide, the length is 0 and the
        /// results are NaN.
        /// </summary>
        private void CalculateChildrenCoordinate(double nodeWidth)
        {
            double d = nodeWidth / 2;
            Point pointA = this.Point(0);
            Point pointB = this.Point(1);
            double segmentLength = CalculateSegmentLength(pointA, pointB);
            this.LaneBorderPoint1.X = pointA.X + d * (pointA.Y - pointB.Y) / segmentLength;
            this.LaneBorderPoint1.Y = pointA.Y + d * (pointB.X - pointA.X) / segmentLength;

            this.LaneBorderPoint2.X = pointA.X + d * (pointB.Y - pointA.Y) / segmentLength;
            this.LaneBorderPoint2.Y = pointA.Y + d * (pointA.X - pointB.X) / segmentLength;
        }

        /// <summary>
        /// Dependencies[0] is used as the NodeFigure whose Width sets the offset. The children are
        /// placed before the base recalculation runs.
        /// </summary>
        public override void Recalculate()
        {
            this.CalculateChildrenCoordinate((this.Dependencies[0] as NodeFigure).Width);
            base.Recalculate();
        }

        public double Distance()
        {
            Point pointA = this.Point(0);
            Point pointB = this.Point(1);
            return CalculateSegmentLength(pointA, pointB);
        }

        /// <summary>
        /// Forwards the delta to ResizeLaneWidth when the first dependency's data context is a
        /// NodeXYViewModel; otherwise it does nothing.
        /// </summary>
        public void Resize(double delta)
        {
            NodeXYViewModel nodeXYVM = ((NodeFigure)this.Dependencies[0]).TopoGraphic.DataContext as NodeXYViewModel;
            if (nodeXYVM != null)
            {
                nodeXYVM.ResizeLaneWidth(delta);
            }
        }
    }

    /// <summary>
    /// Setting X or Y goes through MoveTo with the other coordinate unchanged.
    /// </summary>
    public class ControlPoint : FreePoint
    {
        public override double X
        {
            get
            {
                return base.X;
            }
            set
            {
                this.MoveTo(new Point(value, this.Y));
            }
        }

        public override double Y
        {
            get
            {
                return base.Y;
            }
            set
            {
                this.MoveTo(new Point(this.X, value));
            }
        }
    }
}

// Stand-in for DynamicGeometry: CoordinateSystem, the mapping between logical and canvas coordinates, written from this repository's callers.
using System.Windows;

namespace DynamicGeometry
{
    /// <summary>
    /// Maps logical coordinates (drawing units, y up) to physical canvas coordinates (pixels, y
    /// down): physical = origin + logical × UnitLength, with y mirrored. The origin is the canvas
    /// point of logical (0, 0). Every change recalculates and redraws the drawing's figures, as
    /// some of them (e.g. ones of a fixed pixel size) depend on the scale.
    /// </summary>
    public class CoordinateSystem : IMovable
    {
        /// <summary>
        /// Scale factor of one ZoomIn or ZoomOut step (one map zoom level).
        /// </summary>
        private const double ZoomFactor = 2;

        private readonly Drawing drawing;
        private Point origin;
        private double unitLength = 1;

        internal CoordinateSystem(Drawing drawing)
        {
            this.drawing = drawing;
        }

        /// <summary>
        /// Pixels per logical unit; the origin stays where it is.
        /// </summary>
        public double UnitLength
        {
            get
            {
                return unitLength;
            }
            set
            {
                unitLength = value;
                drawing.Recalculate();
            }
        }

        /// <summary>
        /// As a movable, the coordinate system is at its own origin, logical (0, 0).
        /// </summary>
        public Point Coordinates
        {
            get { return new Point(0, 0); }
        }

        /// <summary>
        /// The physical centre of the canvas; (0, 0) for a drawing without a canvas.
        /// </summary>
        public Point CanvasCenter
        {
            get { return drawing.HasCanvas ? drawing.GetCanvasCenter() : new Point(0, 0); }
        }

        /// <summary>
        /// Moves the origin to the canvas point where the given logical point is now, so that
        /// point becomes logical (0, 0). Moving by a logical offset from (0, 0) drags the whole
        /// drawing by that offset.
        /// </summary>
        public void MoveTo(Point position)
        {
            origin = ToPhysical(position);
            drawing.Recalculate();
        }

        public Point ToPhysical(Point logical)
        {
            return new Point(origin.X + logical.X * unitLength, origin.Y - logical.Y * unitLength);
        }

        public Point ToLogical(Point physical)
        {
            return new Point((physical.X - origin.X) / unitLength, (origin.Y - physical.Y) / unitLength);
        }

        public double ToPhysical(double logicalLength)
        {
            return logicalLength * unitLength;
        }

        public double ToLogical(double physicalLength)
        {
            return physicalLength / unitLength;
        }

        /// <summary>
        /// Doubles the scale around the canvas point, which stays on the same logical point.
        /// </summary>
        public void ZoomIn(Point physicalCenter)
        {
            Zoom(physicalCenter, unitLength * ZoomFactor);
        }

        /// <summary>
        /// Halves the scale around the canvas point, which stays on the same logical point.
        /// </summary>
        public void ZoomOut(Point physicalCenter)
        {
            Zoom(physicalCenter, unitLength / ZoomFactor);
        }

        /// <summary>
        /// Sets the scale to the given unit length, keeping the logical point under the canvas
        /// point where it is.
        /// </summary>
        public void Zoom(Point physicalCenter, double newUnitLength)
        {
            Point logicalCenter = ToLogical(physicalCenter);
            unitLength = newUnitLength;
            origin = new Point(physicalCenter.X - logicalCenter.X * unitLength, physicalCenter.Y + logicalCenter.Y * unitLength);
            drawing.Recalculate();
        }
    }
}

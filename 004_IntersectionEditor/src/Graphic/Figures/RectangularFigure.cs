/*
 * A base for figures drawn as a rotated rectangle centered on Coordinates, with four corner
 * points, four resize handles and one rotate handle. Recalculate derives the corners from the
 * center, half the width and height, and Rotation in degrees. UpdateVisual then sizes and centers
 * the shape, moves the rotation center to the shape's middle and moves the handles onto the new
 * corners. Handles join or leave the drawing with the figure only when drawResizePoints is set.
 * HitTest and the coordinate conversions use the corners as last recalculated, so Recalculate must
 * run after any change to size, position or angle.
 */
using DynamicGeometry;
using IntersectionEditor.Exceptions;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Drawing = DynamicGeometry.Drawing;

namespace IntersectionEditor.Graphic.Figures
{
    public abstract class RectangularFigure<TShape> : CoordinatesShapeBase<TShape>, IRectangularFigure, ICloneable
        where TShape : FrameworkElement
    {
        /// <summary>
        /// Sign pairs for each corner in order (+,+), (-,+), (-,-), (+,-); corner indices here also
        /// index resizePoints.
        /// </summary>
        protected static double[,] cornerSigns = new double[,]
        {
            { 1, 1 },
            { -1, 1 },
            { -1, -1 },
            { 1, -1 },
        };
        protected double width;
        protected double height;
        protected RotateTransform rotateTransform;
        protected List<Point> corners;
        protected List<ResizePoint> resizePoints;
        /// <summary>
        /// Midpoint of corners 0 and 1, the edge on the +Y side before rotation, where the rotate
        /// handle sits.
        /// </summary>
        protected Point rotatePointCoord;
        protected RotatePoint rotatePoint;
        /// <summary>
        /// Controls whether the handles are added to and removed from the drawing; it stays at its
        /// default false unless a derived class sets it.
        /// </summary>
        protected bool drawResizePoints;
        public double Width
        {
            get { return width; }
            set
            {
                if (value < 0)
                    throw new InvalidLengthValueException("Width must be non-negative");
                else
                    width = value;
            }
        }
        public double Height
        {
            get { return height; }
            set
            {
                if (value < 0)
                    throw new InvalidLengthValueException("Height must be non-negative");
                else
                    height = value;
            }
        }
        public double Rotation
        {
            get { return rotateTransform != null ? rotateTransform.Angle : 0; }
            set
            {
                if (rotateTransform != null)
                {
                    rotateTransform.Angle = value;
                }
                else
                {
                    throw new IncompleteInitializationException("Rotate transform has not been initialized");
                }
            }
        }
        public RectangularFigure() : base()
        {
            Width = 1;
            Height = 1;
            // Setting Rotation throws unless rotateTransform already exists at this point.
            Rotation = 0;
            ZIndex = 20;
            corners = new List<Point>();
            resizePoints = new List<ResizePoint>();
            for (int i = 0; i < cornerSigns.GetLength(0); ++i)
            {
                // Corners start at Coordinates offset by the signed full Width and Height; e.g.
                // with Rotation 0, corner 0 sits at (X+1, Y+1) until Recalculate replaces it with
                // half-size offsets.
                corners.Add(RecalculateRelativePoint(Width * cornerSigns[i, 0], Height * cornerSigns[i, 1]));
                ResizePoint point = TopologyFigureFactory.CreateResizePoint(corners[i]);
                // Each handle lists the rectangle as a dependent of itself.
                point.Dependents.Add(this);
                // A LocationPlanFigure hides the handles at corners 0 and 2, leaving only the
                // diagonal pair 1 and 3 visible.
                if(this is LocationPlanFigure&&(i==0 ||i==2))
                {
                    point.Visible = false;
                }
                resizePoints.Add(point);
            }
            rotatePointCoord = RecalculateRotatePointCoord();
            rotatePoint = TopologyFigureFactory.CreateRotatePoint(rotatePointCoord);
            rotatePoint.Dependents.Add(this);
        }
        public override void OnAddingToDrawing(Drawing drawing)
        {
            base.OnAddingToDrawing(drawing);
            // Drawing is stored before the null check, so a null drawing also clears the stored
            // reference.
            Drawing = drawing;
            if (drawing == null)
                return;
            if (drawResizePoints)
            {
                foreach (ResizePoint resizePoint in resizePoints)
                    drawing.Figures.Add(resizePoint);
                drawing.Figures.Add(rotatePoint);
            }
        }
        public override void OnRemovingFromDrawing(Drawing drawing)
        {
            base.OnRemovingFromDrawing(drawing);
            Drawing = drawing;
            if (drawing == null)
                return;
            if (drawResizePoints)
            {
                foreach (ResizePoint resizePoint in resizePoints)
                    drawing.Figures.Remove(resizePoint);
                drawing.Figures.Remove(rotatePoint);
            }
        }
        public override IFigure HitTest(Point point)
        {
            // Tests against the rotated corner polygon instead of an axis-aligned box, so rotated
            // rectangles hit-test correctly.
            if (DynamicGeometry.Math.IsPointInPolygon(corners, point))
                return this;
            else
                return null;
        }
        public override void Recalculate()
        {
            for (int i = 0; i < cornerSigns.GetLength(0); ++i)
            {
                // Example: center (10,5), Width 4, Height 2, Rotation 0 gives corners (12,6),
                // (8,6), (8,4), (12,4), and the rotate handle lands at (10,6).
                corners[i] = RecalculateRelativePoint(Width / 2 * cornerSigns[i, 0], Height / 2 * cornerSigns[i, 1]);
            }
            rotatePointCoord = RecalculateRotatePointCoord();
        }
        public override void UpdateVisual()
        {
            // Logical sizes are converted to physical units for the WPF shape.
            shape.Width = ToPhysical(Width);
            shape.Height = ToPhysical(Height);
            shape.CenterAt(ToPhysical(Coordinates));
            // Forces layout so that ActualWidth and ActualHeight reflect the new size before they
            // are used as the rotation center.
            shape.UpdateLayout();
            rotateTransform.CenterX = shape.ActualWidth / 2;
            rotateTransform.CenterY = shape.ActualHeight / 2;
            UpdateControlPointsVisual(Drawing);
        }
        public virtual void RecalculateAndUpdateVisual()
        {
            Recalculate();
            UpdateVisual();
        }
        protected Point RecalculateRelativePoint(double relativeX, double relativeY)
        {
            // The angle is negated before a standard 2D rotation; e.g. Rotation 90 gives -π/2,
            // which turns relative (1,0) into (0,-1).
            double angleInRadians = -(System.Math.PI / 180 * Rotation);
            double x = (relativeX * System.Math.Cos(angleInRadians)) - (relativeY * System.Math.Sin(angleInRadians));
            double y = (relativeX * System.Math.Sin(angleInRadians)) + (relativeY * System.Math.Cos(angleInRadians));
            return new Point(this.Coordinates.X + x, this.Coordinates.Y + y);
        }
        private Point RecalculateRotatePointCoord()
        {
            return new Point((corners[0].X + corners[1].X) / 2, (corners[0].Y + corners[1].Y) / 2);
        }
        protected virtual void UpdateControlPointsVisual(Drawing drawing)
        {
            for (int i = 0; i < corners.Count; ++i)
            {
                // Handle i follows corner i, so both lists must stay the same length and order.
                resizePoints[i].MoveTo(corners[i], drawing);
            }
            rotatePoint.MoveTo(rotatePointCoord, drawing);
        }
        public virtual double[] ConvertToFigureCoordinate(Point position)
        {
            // Maps a world point into the rectangle's own frame using the current corners, center
            // and size.
            return Utilities.Spatial2dFunction.ConvertToRectangleCoordinate(corners[0],
                corners[1],
                corners[2],
                corners[3],
                Coordinates,
                position,
                height,
                width);
        }

        public Point ConvertToCoordinate(double[] position)
        {
            // Scales by half the width and height, so {1,1} maps onto corner 0 and {0,0} onto the
            // center, matching the offsets used in Recalculate.
            return RecalculateRelativePoint(position[0] * (Width / 2), position[1] * (Height / 2));
        }

        public object Clone()
        {
            return base.Clone();
        }
    }
}

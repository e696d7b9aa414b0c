using DynamicGeometry;
using IntersectionEditor.Graphic.Styles;
using IntersectionEditor.Utilities;
using System.Collections.Generic;
using System.Numerics;
using System.Windows;
using System.Windows.Media.Imaging;

using J2735.Models;

namespace IntersectionEditor.Graphic.Figures
{
    /// <summary>
    /// Shows a location plan image with up to two move points pinned to places on the image. Each
    /// move point's position is also kept in the image's own rectangle coordinates, computed by
    /// ConvertToFigureCoordinate from the corners, size and coordinates. On Recalculate and control
    /// point updates that stored value is turned back into drawing coordinates, so the points
    /// follow the image when it is moved, resized or rotated. Selection and SetVisible show the
    /// resize, rotate and move handles only when the plan is visible and selected.
    /// </summary>
    public class LocationPlanFigure : ImageFigure, ITopologyFigure
    {
        public System.Windows.Controls.ContextMenu MenuContext;

        public ITopoObjectGraphic TopoGraphic { get; set; }

        public MovePoint MovePoint1 { get; set; }
        public MovePoint MovePoint2 { get; set; }

        /// <summary>
        /// Position of MovePoint1 relative to the image rectangle; null until AddMovePoint1 runs.
        /// </summary>
        public double[] movePoint1Coordinate;
        /// <summary>
        /// Position of MovePoint2 relative to the image rectangle; null until AddMovePoint2 runs.
        /// </summary>
        public double[] movePoint2Coordinate;

        public ObjectType ObjectType { get; private set; }

        public LocationPlanFigure(BitmapImage bitmapImage) : base(bitmapImage, true)
        {
            this.ObjectType = ObjectType.LocationPlan;
            this.shape.ContextMenu = this.MenuContext;
        }


        /// <summary>
        /// While the figure is hidden, only the base selection changes and the handles keep their
        /// current state.
        /// </summary>
        public override bool Selected
        {
            get
            {
                return base.Selected;
            }
            set
            {
                base.Selected = value;

                if (!this.Visible)
                    return;

                var resizePoints = new List<IFigure>();
                resizePoints.AddRange(this.resizePoints);
                if (this.MovePoint1 != null)
                    resizePoints.Add(this.MovePoint1);
                if (this.MovePoint2 != null)
                    resizePoints.Add(this.MovePoint2);
                resizePoints.Add(this.rotatePoint);

                foreach (IFigure figure in resizePoints)
                {
                    figure.Visible = value;
                    figure.IsHitTestVisible = value;
                }
            }
        }

        /// <summary>
        /// Existing move points are hidden before the figure is added again.
        /// </summary>
        public void AddToDrawing()
        {
            if (this.MovePoint1 != null)
            {
                this.MovePoint1.Visible = false;
            }
            if (this.MovePoint2 != null)
            {
                this.MovePoint2.Visible = false;
            }

            Drawing.Figures.Add(this);
        }

        public void RemoveFromDrawing()
        {
            Drawing.Figures.Remove(this);
        }

        /// <summary>
        /// The first call creates the point, registers this figure as its dependent and adds it to
        /// Drawing, so Drawing must already be set. Later calls show the existing point again and
        /// move it. Either way the image-relative position is stored again.
        /// </summary>
        public void AddMovePoint1(Point coordinate)
        {
            if (this.MovePoint1 == null)
            {
                this.MovePoint1 = TopologyFigureFactory.CreateLocationMovePoint(coordinate);
                this.movePoint1Coordinate = this.ConvertToFigureCoordinate(coordinate);
                this.MovePoint1.Dependents.Add(this);
                this.Drawing.Figures.Add(this.MovePoint1);
                return;
            }
            this.MovePoint1.Visible = true;
            this.movePoint1Coordinate = this.ConvertToFigureCoordinate(coordinate);
            this.MovePoint1.MoveTo(coordinate);
        }

        /// <summary>
        /// Same steps as AddMovePoint1, applied to the second point.
        /// </summary>
        public void AddMovePoint2(Point coordinate)
        {
            if (this.MovePoint2 == null)
            {
                this.MovePoint2 = TopologyFigureFactory.CreateLocationMovePoint(coordinate);
                this.MovePoint2.Dependents.Add(this);
                this.movePoint2Coordinate = this.ConvertToFigureCoordinate(coordinate);
                this.Drawing.Figures.Add(this.MovePoint2);
                return;
            }
            this.MovePoint2.Visible = true;
            this.movePoint2Coordinate = this.ConvertToFigureCoordinate(coordinate);
            this.MovePoint2.MoveTo(coordinate);
        }

        /// <summary>
        /// Move points that already exist are added to the drawing with the figure.
        /// </summary>
        public override void OnAddingToDrawing(Drawing drawing)
        {
            base.OnAddingToDrawing(drawing);
            if (this.MovePoint1 != null)
            {
                drawing.Figures.Add(this.MovePoint1);
            }
            if (this.MovePoint2 != null)
            {
                drawing.Figures.Add(this.MovePoint2);
            }
        }

        /// <summary>
        /// Move points that already exist are removed from the drawing with the figure.
        /// </summary>
        public override void OnRemovingFromDrawing(Drawing drawing)
        {
            base.OnRemovingFromDrawing(drawing);
            if (this.MovePoint1 != null)
            {
                drawing.Figures.Remove(this.MovePoint1);
            }
            if (this.MovePoint2 != null)
            {
                drawing.Figures.Remove(this.MovePoint2);
            }
        }

        /// <summary>
        /// Moves each existing move point to its stored image-relative position, converted back to
        /// drawing coordinates.
        /// </summary>
        protected override void UpdateControlPointsVisual(Drawing drawing)
        {
            base.UpdateControlPointsVisual(this.Drawing);
            if (this.movePoint1Coordinate != null)
            {
                this.MovePoint1?.MoveTo(ConvertToCoordinate(movePoint1Coordinate), drawing);
            }
            if (this.movePoint2Coordinate != null)
            {
                this.MovePoint2?.MoveTo(ConvertToCoordinate(movePoint2Coordinate), drawing);
            }
        }

        /// <summary>
        /// After the base recalculation, each move point that has a stored position gets new
        /// coordinates from RecalculateRelativePoint, applied to that position converted back.
        /// </summary>
        public override void Recalculate()
        {
            base.Recalculate();
            if (this.MovePoint1 != null && this.movePoint1Coordinate != null)
            {
                var coordinate = ConvertToCoordinate(this.movePoint1Coordinate);
                this.MovePoint1.Coordinates = RecalculateRelativePoint(coordinate.X, coordinate.Y);
            }
            if (this.MovePoint2 != null && this.movePoint2Coordinate != null)
            {
                var coordinate = ConvertToCoordinate(this.movePoint2Coordinate);
                this.MovePoint2.Coordinates = RecalculateRelativePoint(coordinate.X, coordinate.Y);
            }
        }

        public override double[] ConvertToFigureCoordinate(Point position)
        {
            return Spatial2dFunction.ConvertToRectangleCoordinate(this.corners[0], this.corners[1], this.corners[2], this.corners[3], this.Coordinates, position, this.height, this.width);
        }

        public override void SetVisible(bool bIsVisible)
        {
            this.Visible = bIsVisible;
            this.IsHitTestVisible = bIsVisible;
            var objs = new List<IFigure>();
            // True when hiding, or when showing while selected. Hiding therefore always hides the
            // handles, and showing reveals them only for a selected plan; otherwise they keep
            // their state.
            if (!bIsVisible || (this.Selected && bIsVisible))
            {
                objs.AddRange(this.resizePoints);
                objs.Add(this.rotatePoint);
                if (this.MovePoint1 != null)
                    objs.Add(this.MovePoint1);
                if (this.MovePoint2 != null)
                    objs.Add(this.MovePoint2);
                foreach (IFigure obj in objs)
                {
                    obj.Visible = bIsVisible;
                    obj.IsHitTestVisible = bIsVisible;
                }
            }
            UpdateVisual();
        }

        /// <summary>
        /// Hides both points without removing them from the drawing.
        /// </summary>
        public void HideMovePoint()
        {
            this.MovePoint1.Visible = false;
            this.MovePoint2.Visible = false;
        }
    }
}

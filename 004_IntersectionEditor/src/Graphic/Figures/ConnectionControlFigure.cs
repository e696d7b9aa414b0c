/*
 * Curve control point of a connection that mirrors its position into the ConnectionViewModel's
 * ControlPointX and ControlPointY. Dragging goes through MoveToCore. Setting X or Y moves the
 * point, recalculates its dependents, and then writes the view model when one is attached.
 */
using DynamicGeometry;
using IntersectionEditor.ViewModels.Data;
using J2735.Models;
using System.Windows;
using System.Windows.Media;
using IntersectionEditor.Constants;

namespace IntersectionEditor.Graphic.Figures
{
    public class ConnectionControlFigure : DynamicGeometry.FreePoint, ITopologyFigure
    {
        public ITopoObjectGraphic TopoGraphic { get; set; }
        public ConnectionViewModel ConnectionViewModel { get; set; }
        public ConnectionFigure ConnectionFigure { get; set; }
        public ObjectType ObjectType { get; private set; }
        public int objectIndex { get; set; }

        public ConnectionControlFigure()
        {
            ObjectType = ObjectType.CurveControl;
            ZIndex = IntersectionEditorConstants.CONNECTION_CONTROL_FIGURE_ZINDEX;
        }
        /// <summary>
        /// Unlike the default constructor, this one does not assign ZIndex. It binds the point to a
        /// drawing and a view model at the given coordinates.
        /// </summary>
        public ConnectionControlFigure(Map2xDrawing drawing, ConnectionViewModel cntViewModel, double X, double Y)
        {
            // Drawing and ConnectionViewModel are assigned before X and Y, so the setters below
            // already push the coordinates into the view model.
            Drawing = drawing;
            ConnectionViewModel = cntViewModel;
            this.X = X;
            this.Y = Y;
            ObjectType = ObjectType.CurveControl;
        }

        public void AddToDrawing()
        {
            if (Drawing.Figures.Contains(this))
                return;
            Drawing.Figures.Add(this);
        }

        public override void MoveToCore(Point newLocation)
        {
            // The view model is updated before the base move, so it already holds the new location
            // when the base move runs.
            ConnectionViewModel.ControlPointX = newLocation.X;
            ConnectionViewModel.ControlPointY = newLocation.Y;
            base.MoveToCore(newLocation);
        }

        public void RemoveFromDrawing()
        {
            Drawing.Figures.Remove(this);
        }

        public override void UpdateVisual()
        {
            base.UpdateVisual();
            shape.CenterAt(ToPhysical(Coordinates));
        }

        public override double X
        {
            get
            {
                return base.X;
            }

            set
            {
                // The X setter keeps the current Y. For example, setting X to 5 on a point at (2,
                // 7) moves it to (5, 7).
                MoveTo(new Point(value, Y));
                this.RecalculateAllDependents();
                // The default constructor leaves ConnectionViewModel null, which is why this check
                // is needed.
                if ( ConnectionViewModel != null) ConnectionViewModel.ControlPointX = value;
            }
        }

        [PropertyGridVisible]
        public override double Y
        {
            get
            {
                return base.Y;
            }

            set
            {
                MoveTo(new Point(X, value));
                this.RecalculateAllDependents();
                if (ConnectionViewModel != null) ConnectionViewModel.ControlPointY = value;
            }
        }
    }
}

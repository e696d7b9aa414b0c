/*
 * Draws a lane connection as a Bezier curve with a control-point pair and a control figure that
 * enter and leave the drawing with it. The control figure is only shown and hit-testable while the
 * connection is selected. Adding the connection to the drawing deselects its topology graphic. It
 * then copies the curve's inner points into the ConnectionViewModel's node list, so the model
 * follows the drawn trajectory.
 */
using DynamicGeometry;
using IntersectionEditor.ViewModels.Data;
using J2735.Models;
using System.Collections.Generic;
using System.Linq;
using IntersectionEditor.Constants;

namespace IntersectionEditor.Graphic.Figures
{
    public class ConnectionFigure : Bezier, ITopologyFigure
    {
        /// <summary>
        /// Added to and removed from the drawing together with this curve.
        /// </summary>
        public ConnectionControlPointPair ConnectionControlPointPair;
        /// <summary>
        /// Handle shown only while the connection is selected.
        /// </summary>
        public ConnectionControlFigure ConnectionControlFigure;

        public ITopoObjectGraphic TopoGraphic { get; set; }

        public ObjectType ObjectType { get; private set; }

        public override bool Selected
        {
            get
            {
                return base.Selected;
            }
            // Selecting shows the control figure and makes it hit-testable; deselecting hides it
            // and turns hit testing off.
            set
            {
                base.Selected = value;
                this.ConnectionControlFigure.Visible = value;
                this.ConnectionControlFigure.IsHitTestVisible = value;
            }
        }

        public ConnectionFigure()
        {
            this.ObjectType = ObjectType.Connection;
            this.ConnectionControlPointPair = new ConnectionControlPointPair();
            this.ConnectionControlFigure = new ConnectionControlFigure();
            this.ZIndex = IntersectionEditorConstants.CONNECTION_FIGURE_ZINDEX;
        }

        public void SetVisible(bool bIsVisible)
        {
            this.Visible = bIsVisible;
            this.IsHitTestVisible = bIsVisible;
            var lstFigure = new List<IFigure>();

            foreach (IFigure figure in lstFigure)
            {
                figure.Visible = bIsVisible;
                figure.IsHitTestVisible = bIsVisible;
            }
            // The control figure is hidden first and shown again only when the connection is
            // selected, so an unselected connection never shows it; hiding the connection always
            // hides it.
            this.ConnectionControlFigure.Visible = false;
            this.ConnectionControlFigure.IsHitTestVisible = false;
            if (this.Selected)
            {
                this.ConnectionControlFigure.Visible = bIsVisible;
                this.ConnectionControlFigure.IsHitTestVisible = bIsVisible;
            }
        }

        /// <summary>
        /// Each Contains check keeps a repeated call from adding a figure twice.
        /// </summary>
        public void AddToDrawing()
        {
            if (!this.Drawing.Figures.Contains(this))
                this.Drawing.Figures.Add(this);

            if (!this.Drawing.Figures.Contains(this.ConnectionControlPointPair))
                this.Drawing.Figures.Add(this.ConnectionControlPointPair);

            if (!this.Drawing.Figures.Contains(this.ConnectionControlFigure))
                this.Drawing.Figures.Add(this.ConnectionControlFigure);

            // Clears the selection without the caller having to do it.
            if (this.TopoGraphic != null)
                this.TopoGraphic.SetSelected(false, false);

            SaveConnectionTrajectoryPoints();
        }

        public void RemoveFromDrawing()
        {
            this.Drawing.Figures.Remove(this);
            this.Drawing.Figures.Remove(this.ConnectionControlPointPair);
            this.Drawing.Figures.Remove(this.ConnectionControlFigure);
        }

        public override void UpdateVisual()
        {
            base.UpdateVisual();
        }

        public override void Recalculate()
        {
            base.Recalculate();
        }

        /// <summary>
        /// Copies nothing unless the data context's Parent is a GenericLaneViewModel and
        /// Info.Points is set. Indexes 0 and 9 and later are left unchanged, so Info.Points and
        /// NodeVMs both need at least 9 entries.
        /// </summary>
        public void SaveConnectionTrajectoryPoints()
        {
            if (this.TopoGraphic != null)
            {
                GenericLaneViewModel laneVM = (this.TopoGraphic.DataContext as ConnectionViewModel).Parent as GenericLaneViewModel;
                ConnectionViewModel connVM = this.TopoGraphic.DataContext as ConnectionViewModel;
                if (this.Info.Points != null && laneVM != null)
                {
                    // Middle 8 points
                    for (int i = 1; i < 9; i++)
                    {
                        connVM.NodeVMs[i].X = this.Info.Points[i].X;
                        connVM.NodeVMs[i].Y = this.Info.Points[i].Y;
                    }
                }

            }
        }
    }
}

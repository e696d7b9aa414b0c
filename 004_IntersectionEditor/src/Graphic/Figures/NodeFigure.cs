/*
 * Draws a lane node as a point and keeps its NodeXYViewModel in step. Moves write X and Y into the
 * model. Width changes recalculate every dependent figure. GroupID is stored in the model, and
 * setting it swaps the node between the bound style with its Unbind menu and the head or plain
 * node style. The Unbind menu resets GroupID to 0 on this node and every other node sharing its
 * group, in one undo transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using IntersectionEditor.Graphic.Styles;
using System.Windows.Media;
using IntersectionEditor.Graphic.Actions;
using IntersectionEditor.ViewModels.Data;
using DynamicGeometry;
using GuiLabs.Undo;

using J2735.Models;
using IntersectionEditor.Constants;

namespace IntersectionEditor.Graphic.Figures
{
    public class NodeFigure : FreePoint, ITopologyFigure
    {
        ContextMenu contextMenu;
        private double width;

        public ITopoObjectGraphic TopoGraphic { get; set; }

        public ObjectType ObjectType { get; private set; }

        /// <summary>
        /// Every dependent is recalculated after the new width is stored, so figures that read
        /// Width pick up the change right away.
        /// </summary>
        public double Width
        {
            get { return this.width; }
            set 
            { 
                this.width = value;
                foreach (IFigure dependent in this.Dependents)
                {
                    dependent.Recalculate();
                }
            }
        }

        /// <summary>
        /// Reads 0 when there is no topology graphic or data context.
        /// </summary>
        public int GroupID
        {
            get
            {
                int groupID = 0;
                if (this.TopoGraphic != null && this.TopoGraphic.DataContext != null)
                {
                    groupID = (this.TopoGraphic.DataContext as NodeXYViewModel).GroupID;
                }
                return groupID;
            }
            set
            {
                if (this.TopoGraphic != null && this.TopoGraphic.DataContext != null)
                {
                    (this.TopoGraphic.DataContext as NodeXYViewModel).GroupID = value;
                }
                
                // A positive group uses the bound style and the Unbind menu. Zero or less uses the
                // HeadNode style when this node is the first dependency of its first dependent
                // LaneFigure, and the Node style otherwise, and removes the menu.
                if (value > 0)
                {
                    this.Style = Map2xStyleManager.Instance.GetStyle(Map2xFigureType.BindNode);
                    this.shape.ContextMenu = this.contextMenu;
                }
                else
                {
                    IFigureStyle nodeStyle = null;

                    var lanes = this.Dependents.OfType<LaneFigure>().ToList();
                    var firstDepend = lanes[0].Dependencies[0];
                    if (this == firstDepend)
                    {
                        nodeStyle = Map2xStyleManager.Instance.GetStyle(Map2xFigureType.HeadNode);
                    }
                    else
                    {
                        nodeStyle = Map2xStyleManager.Instance.GetStyle(Map2xFigureType.Node);
                    }
                    this.Style = nodeStyle;
                    this.shape.ContextMenu = null;
                }
            }
        }

        public NodeFigure()
        {
            this.ObjectType = ObjectType.Node;
            MenuItem detachMenu = new MenuItem();
            detachMenu.Header = Common.Properties.Resources.Unbind;
            detachMenu.Click += DetachMenuClick;

            this.contextMenu = new ContextMenu();
            this.contextMenu.Items.Add(detachMenu);

            // The tooltip handler is attached only if the shape already exists.
            if (this.shape != null)
            {
                this.shape.MouseEnter += this.OnMouseEnter;
            }
            this.ZIndex = IntersectionEditorConstants.LANE_POINT_ZINDEX;
        }

        /// <summary>
        /// All matching nodes are found before any action is recorded, so each comparison uses the
        /// original group ID. Recording them in one transaction lets a single undo restore the
        /// whole group.
        /// </summary>
        private void DetachMenuClick(object sender, EventArgs e)
        {
            var allNodeFigures = this.Drawing.Figures.OfType<NodeFigure>().ToList();
            allNodeFigures.Remove(this);
            var actions = new List<IAction>();
            foreach (NodeFigure nodeFigure in allNodeFigures)
            {
                if (nodeFigure.GroupID == this.GroupID)
                {
                    actions.Add(new ChangeFigurePropertyAction(nodeFigure, "GroupID", 0));
                }
            }
            actions.Add(new ChangeFigurePropertyAction(this, "GroupID", 0));
            
            using (this.Drawing.ActionManager.CreateTransaction())
            {
                foreach (IAction action in actions)
                {
                    this.Drawing.ActionManager.RecordAction(action);
                }
            }
        }

        /// <summary>
        /// Refreshes the tooltip from the data context each time the pointer enters.
        /// </summary>
        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            if (this.shape != null)
            {
                if (this.TopoGraphic != null && this.TopoGraphic.DataContext != null)
                {
                    this.shape.ToolTip = this.TopoGraphic.DataContext.Tooltip;
                }
            }
        }

        /// <summary>
        /// The base move runs first, then the model receives the new X and Y.
        /// </summary>
        public override void MoveToCore(Point newLocation)
        {
            base.MoveToCore(newLocation);
            if (this.TopoGraphic != null && this.TopoGraphic.DataContext != null)
            {
                (this.TopoGraphic.DataContext as NodeXYViewModel).X = newLocation.X;
                (this.TopoGraphic.DataContext as NodeXYViewModel).Y = newLocation.Y;
            }
        }

        /// <summary>
        /// Hit area is a square half the rendered width across each side of the centre, edges
        /// included. For example, ActualWidth 10 gives w = ToLogical(5), and a point within ±w on
        /// both axes returns this figure. Any other point returns null.
        /// </summary>
        public override IFigure HitTest(Point point)
        {
            double w = this.ToLogical(this.shape.ActualWidth / 2);
            if (point.X >= this.Coordinates.X - w && point.X <= this.Coordinates.X + w &&
                point.Y >= this.Coordinates.Y - w && point.Y <= this.Coordinates.Y + w)
            {
                return this;
            }
            return null;
        }

        public void SetVisible(bool bIsVisible)
        {
            this.Visible = bIsVisible;
            this.IsHitTestVisible = bIsVisible;
        }

        /// <summary>
        /// Adding only happens when the figure is not already in the drawing.
        /// </summary>
        public void AddToDrawing()
        {
            if (this.Drawing.Figures.Contains(this))
                return;

            this.Drawing.Figures.Add(this);
        }

        public void RemoveFromDrawing()
        {
            this.Drawing.Figures.Remove(this);
        }

        /// <summary>
        /// When the node is invisible, the shape is re-centred on its logical coordinates after the
        /// base update.
        /// </summary>
        public override void UpdateVisual()
        {
            base.UpdateVisual();
            if (this.Visible == false)
            {
                this.shape.CenterAt(this.ToPhysical(this.Coordinates));
            }
        }
    }
}

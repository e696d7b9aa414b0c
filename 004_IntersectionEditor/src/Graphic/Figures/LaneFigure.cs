/*
 * A lane drawn as a polyline that owns a group of sub-figures: middle points, border point pairs,
 * a border polygon and an optional ID label. Selection shows or hides the border point pairs.
 * SetVisible pushes visibility and hit-testing to the whole group and to the dependencies.
 * AddToDrawing and RemoveFromDrawing move the group in and out of the drawing. The lane's width is
 * read from the first border point pair and written through the NodeFigure dependencies. Both
 * lists are null after construction and must be assigned before Selected, SetVisible,
 * GetSubFigures or AddToDrawing are used, because those methods iterate them.
 */
using System;
using DynamicGeometry;
using System.Collections.Generic;
using IntersectionEditor.Graphic.Figures;
using J2735.Models;
using System.Windows.Input;
using System.Linq;
using IntersectionEditor.Constants;

namespace IntersectionEditor.Graphic.Figures
{
    public class LaneFigure : Polyline, ITopologyFigure
    {
        /// <summary>
        /// Backing field, so that the Border setter can move the hover handler from the old shape
        /// to the new one.
        /// </summary>
        private LaneBorderFigure border;
        public ITopoObjectGraphic TopoGraphic { get; set; }
        public ObjectType ObjectType { get; private set; }
        public List<MiddlePoint> MiddlePointList { get; set; }
        public List<BorderPointPair> BorderPointPairList { get; set; }
        public TextFigure VisualizedLaneID { get; set; }
        public LaneBorderFigure Border
        {
            get { return border; }
            set
            {
                // Detaches from the outgoing border first; otherwise its shape would keep updating
                // tooltips for this lane.
                if (border != null && border.Shape != null)
                {
                    border.Shape.MouseEnter -= OnMouseEnter;
                }
                border = value;
                if (border != null && border.Shape != null)
                {
                    border.Shape.MouseEnter += OnMouseEnter;
                }
            }
        }
        public override bool Selected
        {
            get { return base.Selected; }
            set
            {
                // A hidden lane ignores selection changes, so it cannot become selected while
                // invisible.
                if (!Visible)
                    return;

                base.Selected = value;
                // Border point pairs are shown and hit-testable only while the lane is selected.
                foreach (var bpp in BorderPointPairList)
                {
                    bpp.Visible = value;
                    bpp.IsHitTestVisible = value;
                    bpp.UpdateVisual();
                }
            }
        }
        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            // The tooltip is read from the data context on each hover, so it reflects the current
            // data rather than the data at construction.
            if (Border != null && Border.Shape != null && TopoGraphic != null && TopoGraphic.DataContext != null)
            {
                Border.Shape.ToolTip = TopoGraphic.DataContext.Tooltip;
            }
        }
        public LaneFigure()
        {
            MiddlePointList = null;
            BorderPointPairList = null;
            // Goes through the setter; with a null border it subscribes nothing.
            Border = null;
            ObjectType = ObjectType.Lane;
            ZIndex = IntersectionEditorConstants.LANE_LINE_ZINDEX;
        }

        public void SetVisible(bool bIsVisible)
        {
            Visible = bIsVisible;
            IsHitTestVisible = bIsVisible;
            var toBeChanged = new List<IFigure>();
            toBeChanged.AddRange(MiddlePointList);
            if (Border != null)
                toBeChanged.Add(Border);
            // Dependencies, such as the NodeFigures that SetHeight resizes, follow the lane's
            // visibility too.
            toBeChanged.AddRange(Dependencies);
            if (VisualizedLaneID != null)
                toBeChanged.Add(VisualizedLaneID);
            // Hiding always hides the border point pairs. Showing reveals them only when the lane
            // is selected: an unselected lane being shown leaves them as they were.
            if (!bIsVisible)
                toBeChanged.AddRange(BorderPointPairList);
            if (Selected && bIsVisible)
                toBeChanged.AddRange(BorderPointPairList);
            foreach (var item in toBeChanged)
            {
                item.Visible = bIsVisible;
                item.IsHitTestVisible = bIsVisible;
            }
        }

        public List<IFigure> GetSubFigures()
        {
            List<IFigure> subFigures = new List<IFigure>();
            foreach (var middlePoint in MiddlePointList)
            {
                subFigures.Add(middlePoint);
            }
            foreach (var borderPointPair in BorderPointPairList)
            {
                subFigures.Add(borderPointPair);
            }
            subFigures.Add(Border);
            return subFigures;
        }

        public void AddToDrawing()
        {
            // Only the lane itself is checked, so a lane already in the drawing does not add its
            // sub-figures a second time.
            if (Drawing.Figures.Contains(this))
            {
                return;
            }
            Drawing.Figures.Add(this);
            Drawing.Figures.AddRange(MiddlePointList);
            Drawing.Figures.AddRange(BorderPointPairList);
            if (VisualizedLaneID != null)
                Drawing.Figures.Add(VisualizedLaneID);
            if (Border != null)
                Drawing.Figures.Add(Border);
        }

        public void RemoveFromDrawing()
        {
            Drawing.Figures.Remove(Border);
            Drawing.Figures.Remove(BorderPointPairList);
            Drawing.Figures.Remove(MiddlePointList);
            Drawing.Figures.Remove(VisualizedLaneID);
            Drawing.Figures.Remove(this);
        }

        public double GetHeight()
        {
            // The height is the distance between the two points of the first border pair, so at
            // least one pair must exist.
            return BorderPointPairList[0].Distance();
        }

        public void SetHeight(double value)
        {
            // The lane's height is applied as the Width of every NodeFigure dependency; other
            // dependency types are left untouched.
            this.Dependencies.Where(d => d is NodeFigure).ForEach(n => ((NodeFigure)n).Width = value);
        }

        public double GetActualHeight()
        {
            // Assumes the first dependency is a NodeFigure; otherwise the cast yields null and the
            // access throws.
            return (Dependencies[0] as NodeFigure).Width;
        }
    }
}

/*
 * Polygon figure for an approach, tagged ObjectType.Approach and drawn at the approach z-index.
 * Its vertices are its Dependencies, so adding, removing and hiding act on the polygon and those
 * vertex figures together.
 */
using DynamicGeometry;
using J2735.Models;
using IntersectionEditor.Constants;

namespace IntersectionEditor.Graphic.Figures
{
    public class ApproachFigure : DynamicGeometry.Polygon, ITopologyFigure
    {
        public const int ControlPointOffset = 10;
        public ITopoObjectGraphic TopoGraphic { get; set; }
        public ObjectType ObjectType { get; private set; }
        public ApproachFigure()
        {
            this.ObjectType = ObjectType.Approach;
            ZIndex = IntersectionEditorConstants.APPROACH_FIGURE_ZINDEX;
        }

        public void AddToDrawing()
        {
            // Returns at once if the polygon is already present, so its vertices are not rechecked
            // in that case.
            if (Drawing.Figures.Contains(this))
                return;
            Drawing.Figures.Add(this);
            foreach (var dependency in Dependencies)
            {
                // A vertex that is already in the drawing is skipped, so points shared with other
                // figures are not added twice.
                if (!Drawing.Figures.Contains(dependency)) Drawing.Figures.Add(dependency);
            }
        }

        public void RemoveFromDrawing()
        {
            Drawing.Figures.Remove(this);
            Drawing.Figures.Remove(Dependencies);
        }

        public void SetVisible(bool bIsVisible)
        {
            
            Visible = bIsVisible;
            IsHitTestVisible = bIsVisible;
            foreach(var fig in Dependencies)
            {
                fig.Visible = bIsVisible;
                fig.IsHitTestVisible = bIsVisible;
            }
        }
    }
}

/*
 * Draggable approach corner that writes its new position into the approach view model before it
 * moves. The first dependent is taken as the ApproachFigure, and this point's index in that
 * figure's Dependencies picks which PolygonPoints entry is overwritten.
 */
using DynamicGeometry;
using IntersectionEditor.ViewModels.Data;
using System.Windows;

namespace IntersectionEditor.Graphic.Figures
{
    public class ApproachControlPoint : DynamicGeometry.FreePoint
    {
        public override void MoveTo(Point newPosition)
        {
            if (Dependents.Count > 0)
            {
                var dependentApproachFigure = Dependents[0] as ApproachFigure;
                var vmodel = dependentApproachFigure.TopoGraphic.DataContext as ApproachViewModel;
                vmodel.PolygonPoints[dependentApproachFigure.Dependencies.IndexOf(this)] = newPosition;
            }
            base.MoveTo(newPosition);
        }
        public override void UpdateVisual()
        {
            shape.CenterAt(ToPhysical(Coordinates));
        }
    }
}

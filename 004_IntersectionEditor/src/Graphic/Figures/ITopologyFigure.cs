/*
 * Ties a map figure to its topology graphic and object type, with calls to add or remove it.
 */
using J2735.Models;

namespace IntersectionEditor.Graphic.Figures
{
    public interface ITopologyFigure
    {
        ITopoObjectGraphic TopoGraphic { get; set; }
        ObjectType ObjectType { get; }
        void AddToDrawing();
        void RemoveFromDrawing();
    }
}

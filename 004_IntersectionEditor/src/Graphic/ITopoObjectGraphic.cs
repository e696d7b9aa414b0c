using IntersectionEditor.Graphic.Behaviors;
using IntersectionEditor.ViewModels.Data;
using System.Collections.Generic;

namespace IntersectionEditor.Graphic
{
    /// <summary>
    /// A drawable topology object that forms a parent and child tree and owns its map figures.
    /// </summary>
    public interface ITopoObjectGraphic
    {
        ITopoObjectGraphic Parent { get; set; }

        Map2xDrawing Drawing { get; set; }
        IList<Figures.ITopologyFigure> Figures { get; set; }
        ITopologyObjectViewModel DataContext { get; set; }

        /// <summary>
        /// The ByAction variants are separate from AddChild and RemoveChild below.
        /// </summary>
        void AddChildByAction(ITopoObjectGraphic childGraphic, int index = -1);

        void RemoveChildByAction(ITopoObjectGraphic childGraphic);


        /// <summary>
        /// The index gives the position among the children. Callers in the comparer pass -1.
        /// </summary>
        void AddChild(ITopoObjectGraphic childGraphic, int index);
        /// <summary>
        /// Remove a child graphic
        /// </summary>
        /// <param name="childGraphic">Child graphic to remove</param>
        /// <returns>index of the removed child, -1 if the item is not found</returns>
        int RemoveChild(ITopoObjectGraphic childGraphic);

        void AddToDrawing();
        void RemoveFromDrawing();
    }
}

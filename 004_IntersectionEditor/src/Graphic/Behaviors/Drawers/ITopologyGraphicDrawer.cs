/*
 * Lets a drawer get and set its parent topology graphic.
 */
namespace IntersectionEditor.Graphic.Behaviors.Drawers
{
    public interface ITopologyGraphicDrawer
    {
        ITopoObjectGraphic ParentGraphic { get; set; }
    }
}

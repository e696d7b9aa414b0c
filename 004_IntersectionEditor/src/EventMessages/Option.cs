/*
 * Lists first and second point selection steps plus move and open.
 */
namespace IntersectionEditor.EventMessages
{
    public enum Option
    {
        SelectFirstPoint,
        SelectSecondPoint,
        Move,
        Open,
    }
}

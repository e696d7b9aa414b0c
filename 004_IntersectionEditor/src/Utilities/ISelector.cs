/*
 * Generic source that picks and returns one value of type T.
 */
namespace IntersectionEditor.Utilities
{
    public interface ISelector<T>
    {
        T Select();

    }
}

/*
 * Declares a readable and writable untyped context object for implementers.
 */
namespace Common.Actions
{
    public interface IContextInfo
    {
        object ContextInfo
        {
            get; set;
        }
    }
}

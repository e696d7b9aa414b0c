/*
 * Severity levels, FATAL first at zero through DEBUG at four.
 */
namespace Common.EventMessages
{
    public enum InfoLevelEnum
    {
        FATAL,
        ERROR,
        WARNING,
        INFO,
        DEBUG
    }
}

/*
 * Dialog outcomes; INIT is the zero default before any result.
 */
namespace Common.Utilities
{
    public enum DialogState
    {
        INIT,
        CANCEL,
        OK,
        YES,
        NO
    }
}

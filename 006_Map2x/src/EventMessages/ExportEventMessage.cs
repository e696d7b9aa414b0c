/*
 * Event message type that declares nothing beyond its base class, acting as a bare signal.
 */
namespace Map2x.EventMessages
{
    using Common.EventMessages;

    public class ExportEventMessage : AbstractEventMessage
    {

    }
}

/*
 * Event message type with an empty body, identified only by its type.
 */
namespace Map2x.EventMessages
{
    using Common.EventMessages;

    public class ExtractArchiveEventMessage : AbstractEventMessage
    {

    }
}

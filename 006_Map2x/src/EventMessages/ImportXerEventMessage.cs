/*
 * Event message type that adds no data, so receivers recognise it by type alone.
 */
namespace Map2x.EventMessages
{
    using Common.EventMessages;

    public class ImportXerEventMessage : AbstractEventMessage
    {

    }
}

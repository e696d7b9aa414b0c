/*
 * Event message type with an empty body; its type is the only information it adds.
 */
namespace Map2x.EventMessages
{
    using Common.EventMessages;

    public class AddMessageEventMessage : AbstractEventMessage
    {


    }
}

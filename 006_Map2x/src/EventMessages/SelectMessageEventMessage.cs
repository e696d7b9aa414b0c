/*
 * Event message type that adds nothing to its base, so only its type carries meaning.
 */
namespace Map2x.EventMessages
{
    using Common.EventMessages;

    public class SelectMessageEventMessage : AbstractEventMessage
    {

    }
}

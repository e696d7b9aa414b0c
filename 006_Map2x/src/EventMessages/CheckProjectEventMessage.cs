/*
 * Event message type with no members of its own; receivers match it by type.
 */
namespace Map2x.EventMessages
{
    using Common.EventMessages;

    public class CheckProjectEventMessage : AbstractEventMessage
    {

    }
}

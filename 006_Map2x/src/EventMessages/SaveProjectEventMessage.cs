/*
 * Event message type with no members of its own, used as a bare signal.
 */
namespace Map2x.EventMessages
{
    using Common.EventMessages;
  

    public class SaveProjectEventMessage : AbstractEventMessage
    {
    }
}

/*
 * Event message type that adds no members, so receivers tell it apart by type alone.
 */
namespace Map2x.EventMessages
{
    using Common.EventMessages;
  

    public class AboutEventMessage : AbstractEventMessage
    {
    }
}

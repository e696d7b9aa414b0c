/*
 * Event message type with an empty body; receivers distinguish it by its type alone.
 */
namespace Map2x.EventMessages
{
    using Common.EventMessages;
  

    public class SettingEventMessage : AbstractEventMessage
    {
    }
}

/*
 * Event message with a public location string field, which stays null until a caller assigns it.
 */
namespace Map2x.EventMessages
{
    using Common.EventMessages;
  
    public class OpenProjectEventMessage : AbstractEventMessage
    {
        public string location;
    }
}

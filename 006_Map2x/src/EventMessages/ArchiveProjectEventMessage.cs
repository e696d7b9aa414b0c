/*
 * Event message that declares no fields or properties, so only its type identifies it.
 */
namespace Map2x.EventMessages
{
    using Common.EventMessages;
  

    public class ArchiveProjectEventMessage : AbstractEventMessage
    {
       
    }
}

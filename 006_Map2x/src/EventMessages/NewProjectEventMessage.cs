/*
 * Event message type declaring no members; its type is the whole signal.
 */
namespace Map2x.EventMessages
{
    using Common.EventMessages;
 
    public class NewProjectEventMessage : AbstractEventMessage
    {

    }
}

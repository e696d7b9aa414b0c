/*
 * Event message carrying one MessageViewModel given to its constructor; the property can be
 * reassigned later and null is not checked.
 */
namespace Map2x.EventMessages
{
    using Common.EventMessages;
    using Map2x.ViewModels;

    public class RemoveMessageEventMessage : AbstractEventMessage
    {
        public MessageViewModel MessageVM { get; set; }

        public RemoveMessageEventMessage(MessageViewModel messageVM)
        {
            this.MessageVM = messageVM;
        }
    }
}

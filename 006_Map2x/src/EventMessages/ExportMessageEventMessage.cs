/*
 * Event message carrying one MessageViewModel, set by its constructor and still replaceable
 * through the public setter; null is accepted unchecked.
 */
namespace Map2x.EventMessages
{
    using Common.EventMessages;
    using Map2x.ViewModels;

    public class ExportMessageEventMessage : AbstractEventMessage
    {
        public MessageViewModel MessageVM { get; set; }

        public ExportMessageEventMessage(MessageViewModel messageVM)
        {
            this.MessageVM = messageVM;
        }
    }
}

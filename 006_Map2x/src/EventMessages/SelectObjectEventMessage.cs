/*
 * Event message holding any selected object as a plain object; receivers must cast it to the type
 * they expect.
 */
namespace Map2x.EventMessages
{
    using Common.EventMessages;

    public class SelectObjectEventMessage : AbstractEventMessage
    {
        public object SelectedObject { get; set; }

        public SelectObjectEventMessage(object obj)
        {
            this.SelectedObject = obj;
        }
    }
}

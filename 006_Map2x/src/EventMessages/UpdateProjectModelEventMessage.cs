/*
 * Plain message naming a sender and, optionally, the updated object; leaving out the second
 * argument keeps UpdatedObject null, and the class has no base class.
 */
namespace Map2x.EventMessages
{
    public class UpdateProjectModelEventMessage
    {
        public object Sender { get; set; }

        public object UpdatedObject { get; set; }

        public UpdateProjectModelEventMessage(object sender, object updatedObject = null)
        {
            this.Sender = sender;
            this.UpdatedObject = updatedObject;
        }
    }
}

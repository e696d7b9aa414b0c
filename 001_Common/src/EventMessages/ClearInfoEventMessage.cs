/*
 * Carries no data; receivers react to the message type alone.
 */
namespace Common.EventMessages
{
    public class ClearInfoEventMessage
    {
        public ClearInfoEventMessage()
        {

        }
    }
}

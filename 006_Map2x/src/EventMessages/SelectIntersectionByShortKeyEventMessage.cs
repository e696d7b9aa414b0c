/*
 * Two event message types with empty bodies, each recognised by type alone.
 */
namespace Map2x.EventMessages
{
    using Common.EventMessages;

    public class SelectIntersectionByShortKeyEventMessage : AbstractEventMessage
    {

    }

    public class OpenSelectedIntersectionEventMessage : AbstractEventMessage
    {

    }
}

/*
 * Empty message type that, unlike its neighbours, declares no base class and has no members.
 */
namespace Map2x.EventMessages
{
    using Common.EventMessages;

    public class ImportLicenseEventMessage 
    {

    }
}

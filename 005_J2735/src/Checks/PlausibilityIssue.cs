/*
 * Holds one finding from the plausibility checks: its severity, a check code, an event-message
 * type, the object path it refers to and the message text. It does not override equality, so sets
 * of issues compare instances by reference.
 */
namespace J2735.Checks
{
    public class PlausibilityIssue
    {
        public PlausibilityIssueType IssueType { get; set; }
        public PlausibilityCode Code { get; set; }

        public Common.EventMessages.InfoTypeEnum ErrorType { get; set; }

        public string Path { get; set; }
        public string Message { get; set; }

        public PlausibilityIssue(PlausibilityIssueType type, PlausibilityCode code, string objPath, string message, Common.EventMessages.InfoTypeEnum errorType)
        {
            IssueType = type;
            Code = code;
            Path = objPath;
            Message = message;
            ErrorType = errorType;
        }
    }
}

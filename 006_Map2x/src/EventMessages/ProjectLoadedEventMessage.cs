/*
 * Event message holding the project file path given at construction; the string is stored as
 * passed, with no validation.
 */
namespace Map2x.EventMessages
{
    using Common.EventMessages;

    public class ProjectLoadedEventMessage : AbstractEventMessage
    {
        public string ProjectFile { get; set; }

        public ProjectLoadedEventMessage(string projectFile)
        {
            this.ProjectFile = projectFile;
        }
    }
}

namespace IntersectionEditor.EventMessages
{
    /// <summary>
    /// Asks the editor to undo the last recorded action (toolbar Undo, Ctrl+Z).
    /// </summary>
    public class UndoMessage
    {
    }

    /// <summary>
    /// Asks the editor to redo the last undone action (toolbar Redo, Ctrl+Y).
    /// </summary>
    public class RedoMessage
    {
    }
}

namespace IntersectionEditor.EventMessages
{
    /// <summary>
    /// Tells the editor whether the web map service image is being loaded, so the drawing panel's
    /// header can say so.
    /// </summary>
    public class LoadingWMSMessage
    {
        public bool Loading { get; }

        public LoadingWMSMessage(bool loading)
        {
            Loading = loading;
        }
    }
}

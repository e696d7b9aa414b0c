namespace Map2x.EventMessages
{
    using Common.EventMessages;
    using Map2x.ViewModels;

    /// <summary>
    /// Event message wrapping the TopologyViewModel passed to its constructor; the property stays
    /// settable afterwards and null is not rejected.
    /// </summary>
    public class OpenTopologyEditorEventMessage : AbstractEventMessage
    {
        public TopologyViewModel TopologyVM { get; set; }

        public OpenTopologyEditorEventMessage(TopologyViewModel topologyVM)
        {
            this.TopologyVM = topologyVM;
        }
    }
}

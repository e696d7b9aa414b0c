namespace Common.EventMessages
{
    /// <summary>
    /// EventAggregatior must handle concrete EventMessage type.
    /// Based upon the type it identifies its receivers.
    /// To reduce creation of individuals EventMessage classes we
    /// will create generic event messages, such as <c>PropertyChangedEvent</c>.
    /// This generic event message can be used as base if subclassed. However,
    /// EventAggregator will intentionally not be subscribed to AbstractEventMessage,
    /// instead it has to be subscribed to a concret type deriving from this class.
    /// </summary>
    public abstract class AbstractEventMessage
    {
        /// <summary>
        /// Virtual so a concrete message can store or compute its sender differently. Delivery is
        /// keyed on the concrete subclass type.
        /// </summary>
        public virtual object Source { get; set; }
    }
}

using System.ComponentModel.Composition;
using Caliburn.Micro;
using Common.EventMessages;

namespace Common.ViewModels
{
    /// <summary>
    /// The info pane: it lists every InfoEventMessage published on its aggregator, newest last,
    /// and empties on ClearInfoEventMessage.
    /// </summary>
    [Export(typeof(InfoListViewModel))]
    public class InfoListViewModel : BaseViewModel, IHandle<InfoEventMessage>, IHandle<ClearInfoEventMessage>
    {
        public BindableCollection<InfoEventMessage> Infos { get; } = new BindableCollection<InfoEventMessage>();

        [ImportingConstructor]
        public InfoListViewModel(IEventAggregator events) : base(events)
        {
        }

        public void Handle(InfoEventMessage message)
        {
            Infos.Add(message);
        }

        public void Handle(ClearInfoEventMessage message)
        {
            Infos.Clear();
        }
    }
}

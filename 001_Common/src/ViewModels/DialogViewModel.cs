using Caliburn.Micro;
using Common.Utilities;

namespace Common.ViewModels
{
    /// <summary>
    /// Base of the dialogs. The caller shows the dialog and reads <see cref="State"/> afterwards:
    /// OK and Cancel set it and close the dialog, Close only closes it.
    /// </summary>
    public class DialogViewModel : BaseViewModel
    {
        private DialogState state;

        public DialogState State
        {
            get => state;
            set
            {
                state = value;
                NotifyOfPropertyChange(nameof(State));
            }
        }

        public DialogViewModel() : this(null)
        {
        }

        public DialogViewModel(IEventAggregator events) : base(events)
        {
        }

        public virtual void ExecuteOK()
        {
            State = DialogState.OK;
            TryClose();
        }

        public virtual void ExecuteCancel()
        {
            State = DialogState.CANCEL;
            TryClose();
        }

        public virtual void ExecuteClose()
        {
            TryClose();
        }

        /// <summary>
        /// Each showing starts with no answer, so a dialog closed without OK or Cancel never
        /// repeats an earlier answer.
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();
            State = DialogState.INIT;
        }

        /// <summary>
        /// A closed dialog stops listening to its event aggregator.
        /// </summary>
        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            if (close)
            {
                events?.Unsubscribe(this);
            }
        }
    }
}

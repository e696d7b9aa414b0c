/*
 * Keeps a name, a visible flag and an icon path for one entry, and UpdateVisibleState sets the
 * flag and the icon together. Each setter raises PropertyChanged, and through BaseViewModel that
 * also makes every generated command re-query CanExecute.
 */
using Caliburn.Micro;

namespace Common.ViewModels
{
    /// <summary>
    /// A named entry that can be shown or hidden; the eye icon follows the state.
    /// </summary>
    public class VisibilityViewModel : BaseViewModel
    {
        private const string SHOW_ICON = "pack://application:,,,/UIStyle;component/Icons/show_16.png";
        private const string HIDE_ICON = "pack://application:,,,/UIStyle;component/Icons/hide_16.png";

        /// <summary>
        /// These fields are protected, so a subclass that writes them directly raises no change
        /// notification.
        /// </summary>
        protected bool isVisible;
        protected string displayStateImage;
        private string name;

        public VisibilityViewModel(IEventAggregator events) : base(events)
        {
        }

        public string Name
        {
            get => name;
            set
            {
                name = value;
                NotifyOfPropertyChange(nameof(Name));
            }
        }

        public bool IsVisible
        {
            get => isVisible;
            set
            {
                isVisible = value;
                NotifyOfPropertyChange(nameof(IsVisible));
            }
        }

        public string DisplayStateImage
        {
            get => displayStateImage;
            set
            {
                displayStateImage = value;
                NotifyOfPropertyChange(nameof(DisplayStateImage));
            }
        }

        /// <summary>
        /// Only this method keeps the flag and the icon in step; setting IsVisible alone leaves
        /// DisplayStateImage as it was.
        /// </summary>
        public void UpdateVisibleState(bool visible)
        {
            IsVisible = visible;
            DisplayStateImage = visible ? SHOW_ICON : HIDE_ICON;
        }
    }
}

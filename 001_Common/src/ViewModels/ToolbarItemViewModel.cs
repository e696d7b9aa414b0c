using System.Windows.Input;
using Caliburn.Micro;
using Common.Attributes;
using Common.Utilities;
using DevExpress.Xpf.Bars;

namespace Common.ViewModels
{
    /// <summary>
    /// One button of a context toolbar, built from a command property and its [ToolBarItem] and
    /// [ToggleGroup] attributes. Text and tool tip are resource keys and are shown translated.
    /// An item with a toggle group is a check button.
    /// </summary>
    public class ToolbarItemViewModel : PropertyChangedBase
    {
        private bool isChecked;

        public ToolbarItemViewModel(ICommand command, ToolBarItemAttribute toolBarItemAttr, ToggleGroupAttribute toggleGroupAttr)
        {
            Command = command;
            ToolBarItemAttr = toolBarItemAttr;
            ToggleGroupAttrr = toggleGroupAttr;
            isChecked = toggleGroupAttr != null && toggleGroupAttr.IsChecked;
        }

        public ICommand Command { get; }

        public ToolBarItemAttribute ToolBarItemAttr { get; }

        public ToggleGroupAttribute ToggleGroupAttrr { get; }

        public string Text => Translator.Instance.GetText(ToolBarItemAttr.Text);

        public string ToolTip => Translator.Instance.GetText(ToolBarItemAttr.ToolTip);

        public string IconSource => ToolBarItemAttr.IconSource;

        public bool AppendSeparator => ToolBarItemAttr.AppendSeparator;

        public BarItemDisplayMode DisplayMode => ToolBarItemAttr.DisplayMode;

        public bool IsChecked
        {
            get => isChecked;
            set
            {
                isChecked = value;
                NotifyOfPropertyChange(nameof(IsChecked));
            }
        }
    }
}

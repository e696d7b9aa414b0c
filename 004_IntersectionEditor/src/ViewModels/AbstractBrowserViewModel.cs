using System.Collections;
using System.Linq;
using System.Windows.Input;
using Caliburn.Micro;
using Common.ViewModels;
using IntersectionEditor.EventMessages;
using IntersectionEditor.ViewModels.Data;

namespace IntersectionEditor.ViewModels
{
  /// <summary>
  /// This class contains all the boilerplate processing for the editor object browser.
  /// If you intend to create a new browser, derive from this class and provide the
  /// concrete implementations of add/remove/context menu/etc. methods.
  /// </summary>
  public abstract class AbstractBrowserViewModel : BaseViewModel, IObjectBrowserDataContext, IHandle<TopoObjectSelectedEventMessage>
  {
    protected ITopologyObjectViewModel selectedItem;

    #region Properties

    // Required by the interface
    public abstract IEnumerable Items { get; }

    /// <summary>
    /// Only an active browser reacts to TopoObjectSelectedEventMessage; inactive ones keep their
    /// selection.
    /// </summary>
    public virtual bool Active { get; set; }

    public virtual string ChildrenPath { get { return null; } }

    public virtual bool AllowRootItemSelection
    {
      get
      {
        return true;
      }
    }

    public virtual ITopologyObjectViewModel SelectedItem
    {
      get { return selectedItem; }
      // Setting null publishes a deselection to other listeners. Setting an object asks it to mark
      // itself selected and publishes nothing here.
      set
      {
        selectedItem = value;
        NotifyOfPropertyChange("SelectedItem");
        if (selectedItem == null)
          //we just deselected a topo editor object so we publish that
          EventAggregator?.PublishOnUIThread(new TopoObjectSelectedEventMessage(null) { Source = this });
        else
          selectedItem.SetSelectedDelegate?.Invoke(true, false);
      }

    }

    /// <summary>
    /// BaseViewModel creates these commands from the subclass's ExecuteAdd, ExecuteRemove and
    /// ExecuteDuplicate methods (and their CanExecute methods).
    /// </summary>
    public virtual ICommand AddCommand { get; protected set; }
    public virtual ICommand RemoveCommand { get; protected set; }
    public virtual ICommand DuplicateCommand { get; protected set; }

    #endregion

    public virtual void ResetSelectedItem()
    {
    }

    public virtual void Handle(TopoObjectSelectedEventMessage message)
    {
      // An inactive browser ignores the message and keeps its current selection.
      if (!Active)
        return;
      // This writes the field, not the property. Handling a message therefore neither publishes
      // another message nor calls the object's select delegate.
      selectedItem = message.SelectedObject;
      NotifyOfPropertyChange("SelectedItem");
    }

    public AbstractBrowserViewModel(IEventAggregator events) : base(events)
    {       
    }

    // Logic for adding/removing/duplicating items in subclasses can follow the
    // same process/pattern as the prior existing classes (refpoint, approach, etc.)
    // but only need to set the logic as per command for all the enabled can execute,
    // execute, and functionality code.

    #region Default Command Processing

    /// <summary>
    /// Available add command.
    /// </summary>
    /// <returns></returns>
    protected virtual bool CanExecuteAdd()
    {
      // All commands are disabled unless a subclass overrides both its CanExecute and Execute
      // method.
      return false;
    }

    /// <summary>
    /// Command to add.
    /// </summary>
    protected virtual void ExecuteAdd()
    {
    }

    /// <summary>
    /// Available remove command.
    /// </summary>
    /// <returns></returns>
    protected virtual bool CanExecuteRemove()
    {
      return false;
    }

    /// <summary>
    /// Command to remove.
    /// </summary>
    protected virtual void ExecuteRemove()
    {
    }

    /// <summary>
    /// Available duplicate command.
    /// </summary>
    /// <returns></returns>
    protected virtual bool CanExecuteDuplicate()
    {
      return false;
    }

    /// <summary>
    /// Command to duplicate.
    /// </summary>
    protected virtual void ExecuteDuplicate()
    {
    }
    #endregion


  }
}

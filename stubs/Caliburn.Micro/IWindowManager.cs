// Stand-in for Caliburn.Micro: IWindowManager (the contract only; WindowManager is in Platform/), written from this repository's callers.
using System.Collections.Generic;

namespace Caliburn.Micro
{
    /// <summary>
    /// Shows a view model in a window: the view is found by the naming rule (ViewLocator), bound
    /// to the view model and shown. The optional context selects another view of the same view
    /// model; settings are applied to the window's properties by name.
    /// </summary>
    public interface IWindowManager
    {
        /// <summary>
        /// Shows a modal window and returns its DialogResult.
        /// </summary>
        bool? ShowDialog(object rootModel, object context = null, IDictionary<string, object> settings = null);

        void ShowWindow(object rootModel, object context = null, IDictionary<string, object> settings = null);
    }
}

/*
 * Lets a view model edit a child object through Caliburn.Micro's window manager.
 */
using Caliburn.Micro;

namespace IntersectionEditor.ViewModels.Data
{
    interface IEditComplexChild
    {
        void EditChild(IWindowManager windowManager, object editingChild);

    }
}

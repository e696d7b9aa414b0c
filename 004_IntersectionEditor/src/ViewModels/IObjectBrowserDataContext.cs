/*
 * Supplies an object browser with its items, child path, selected item, and add, remove and
 * duplicate commands.
 */
using System.Collections.Generic;
using IntersectionEditor.ViewModels.Data;
using System.Collections;
using System.Windows.Input;

namespace IntersectionEditor.ViewModels
{
    public interface IObjectBrowserDataContext
    {
        bool Active { get; set; }
        System.Collections.IEnumerable Items { get; }
        string ChildrenPath { get; }
        bool AllowRootItemSelection { get; }
        ITopologyObjectViewModel SelectedItem { get; set; }

        ICommand AddCommand { get; }
        ICommand RemoveCommand { get; }

        ICommand DuplicateCommand { get;}
        void ResetSelectedItem();
    }


}

/*
 * Describes a topology object's view model: its parent, display and tooltip text, selection and
 * modified state, and child management. It raises property changes and carries a Caliburn.Micro
 * event aggregator.
 */
using Caliburn.Micro;
using Common;
using Common.ViewModels;
using J2735;
using J2735.Models;
using System;
using System.ComponentModel;

namespace IntersectionEditor.ViewModels.Data
{
    public interface ITopologyObjectViewModel : IDataViewModel, INotifyPropertyChanged
    {
        IEventAggregator EventAggregator { get; set; }

        ITopologyObjectViewModel Parent { get; set; }
        string DisplayText { get; }
        string Tooltip { get; }

        bool Selected { get; set; }
        /// <summary>
        /// Modified has no setter here; the interface changes it through MarkModified and
        /// ClearModified.
        /// </summary>
        bool Modified { get; }

        Action<ITopologyObjectViewModel, int> AddChildDelegate { get; set; }
        Action<ITopologyObjectViewModel> RemoveChildDelegate { get; set; }
        Action<string, object, object> ChangePropertyDelegate { get; set; }
        Action<bool, bool> SetSelectedDelegate { get; set; }

        void AddChild(ITopologyObjectViewModel childVM, int index = -1);
        bool CanAddChild(Type childType, int index);
        void RemoveChild(ITopologyObjectViewModel childVM);
        int ChildIndex(ITopologyObjectViewModel childVM);
        void MarkModified();
        void ClearModified();
    }
}

/*
 * View model exposing its data model and change notifications; RecordDataAction is obsolete.
 */
using System;
using System.ComponentModel;
using GuiLabs.Undo;

namespace Common.ViewModels
{
    public interface IDataViewModel : INotifyPropertyChanged
    {
        object DataModel { get; }

        [Obsolete]
        bool RecordDataAction { get; set; }

    }
}

using System;
using System.ComponentModel;
using Caliburn.Micro;

namespace Common.ViewModels
{
    /// <summary>
    /// Base of the view models that wrap a data model object and are shown in the property grid.
    /// </summary>
    public abstract class BaseDataViewModel : PropertyChangedBase, IDataViewModel
    {
        [Browsable(false)]
        public virtual IEventAggregator EventAggregator { get; set; }

        [Browsable(false)]
        public abstract object DataModel { get; }

        [Obsolete]
        [Browsable(false)]
        public bool RecordDataAction { get; set; }
    }
}

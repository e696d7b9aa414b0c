using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Caliburn.Micro;
using Common.Attributes;
using Common.ViewModels;

namespace IntersectionEditor.ViewModels
{
    /// <summary>
    /// Base of the context toolbars. A toolbar declares its tools as ICommand properties carrying
    /// [ToolBarItem] and [ToggleGroup]; BaseViewModel creates each command from its ExecuteX
    /// method, and this class turns the properties into toolbar items.
    /// </summary>
    public abstract class BaseContextToolBarViewModel : BaseViewModel
    {
        private List<ToolbarItemViewModel> toolbarItemVMList = new List<ToolbarItemViewModel>();

        /// <summary>
        /// The items ordered by their relative position; items with the same position keep the
        /// order in which their properties are declared. ToolBarViewModel picks items by index.
        /// </summary>
        public IEnumerable<ToolbarItemViewModel> ToolbarItemVMList => toolbarItemVMList;

        protected BaseContextToolBarViewModel(IEventAggregator events) : base(events)
        {
        }

        /// <summary>
        /// Reads the [ToolBarItem] and [ToggleGroup] attributes of the command properties of the
        /// given toolbar type, in declaration order. The toggle group is null for a plain button.
        /// </summary>
        protected static IReadOnlyDictionary<PropertyInfo, Tuple<ToolBarItemAttribute, ToggleGroupAttribute>> SearchForToolBarMetadata(Type toolBarType)
        {
            var metadata = new Dictionary<PropertyInfo, Tuple<ToolBarItemAttribute, ToggleGroupAttribute>>();
            var properties = toolBarType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(property => typeof(ICommand).IsAssignableFrom(property.PropertyType))
                .OrderBy(property => property.MetadataToken);
            foreach (var property in properties)
            {
                var toolBarItemAttr = property.GetCustomAttribute<ToolBarItemAttribute>();
                if (toolBarItemAttr != null)
                {
                    metadata[property] = Tuple.Create(toolBarItemAttr, property.GetCustomAttribute<ToggleGroupAttribute>());
                }
            }
            return metadata;
        }

        /// <summary>
        /// Builds one toolbar item per command property of this instance.
        /// </summary>
        protected void InitToolbarItemVMList(IReadOnlyDictionary<PropertyInfo, Tuple<ToolBarItemAttribute, ToggleGroupAttribute>> toolBarMetadata)
        {
            toolbarItemVMList = toolBarMetadata
                .OrderBy(entry => entry.Value.Item1.RelativePosition)
                .ThenBy(entry => entry.Key.MetadataToken)
                .Select(entry => new ToolbarItemViewModel((ICommand)entry.Key.GetValue(this), entry.Value.Item1, entry.Value.Item2))
                .ToList();
            NotifyOfPropertyChange(nameof(ToolbarItemVMList));
        }
    }
}

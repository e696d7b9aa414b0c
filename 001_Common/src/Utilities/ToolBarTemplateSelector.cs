/*
 * Picks a toolbar item template: view models with a ToggleGroupAttrr get ToggleBarItemTemplate,
 * others get BarItemTemplate, and non-toolbar items get null. A template property left unset is
 * returned as null.
 */
using Common.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Common.Utilities
{
   public class ToolBarTemplateSelector : DataTemplateSelector
   {
      public override DataTemplate SelectTemplate(object item, DependencyObject container)
      {
         var barItem = item as ToolbarItemViewModel;
         if (barItem is not null)
         {
            if (barItem.ToggleGroupAttrr is not null)
            {
               return this.ToggleBarItemTemplate;
            }
            else
            {
               return this.BarItemTemplate;
            }
         }
         else
            return null;
      }

      public DataTemplate BarItemTemplate { get; set; }

      public DataTemplate ToggleBarItemTemplate { get; set; }
   }
}

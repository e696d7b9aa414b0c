/*
 * Converts a boolean to a DevExpress accordion SelectionUnit: true gives SubItem and anything else
 * gives SubItemOrRootItem.
 */
using DevExpress.Xpf.Accordion;
using System;
using System.Globalization;
using System.Windows.Data;

namespace IntersectionEditor.Converter
{
    public class SelectionUnitConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Convert.ToBoolean turns null into false, so an unset value selects
            // SubItemOrRootItem.
            if (System.Convert.ToBoolean(value) == true)
            {
                return SelectionUnit.SubItem;
            }
            else
            {
                return SelectionUnit.SubItemOrRootItem;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws for any value that is not a SelectionUnit.
            if ((SelectionUnit)value == SelectionUnit.SubItem)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}

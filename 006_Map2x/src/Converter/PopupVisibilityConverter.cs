/*
 * Multi-binding converter that passes the second bound value through only while the first is a
 * non-empty BindableCollection of strings, and yields null otherwise, for example when that
 * collection is empty or the first value is of another type; converting back throws.
 */
using Caliburn.Micro;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Map2x.Converter
{
    public class PopupVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values[0] is BindableCollection<String>)
            {
                BindableCollection<String> messages = values[0] as BindableCollection<String>;
                return messages.Any() ? values[1] : null;
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

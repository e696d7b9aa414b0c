/*
 * WPF value converter for toolbar display modes that binds only from source to target; Convert
 * yields BarItemDisplayMode.Default whatever the value, whether null, blank or any other text.
 */
using DevExpress.Xpf.Bars;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.Converters
{
    public class DisplayModeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null || value.ToString().Trim() == "" ? BarItemDisplayMode.Default : BarItemDisplayMode.Default;
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

using System;
using System.ComponentModel;
using System.Globalization;

namespace IntersectionEditor.Converter
{
    /// <summary>
    /// Converts a number of the property grid to text and back. Text that is no number, or a
    /// number outside MinValue..MaxValue, becomes InvalidValue, the value that the view model's
    /// setter stores as "invalid"; such a number is shown as INVALID, as the node tool tip does.
    /// </summary>
    public abstract class NumericStringConverter : TypeConverter
    {
        public abstract double MinValue { get; }

        public abstract double MaxValue { get; }

        public abstract double InvalidValue { get; }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(value is string text))
            {
                return base.ConvertFrom(context, culture, value);
            }
            if (!double.TryParse(text, NumberStyles.Float, culture ?? CultureInfo.CurrentCulture, out double number)
                && !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return InvalidValue;
            }
            return number < MinValue || number > MaxValue ? InvalidValue : number;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is double number)
            {
                return number < MinValue || number > MaxValue
                    ? Common.Properties.Resources.INVALID
                    : number.ToString(culture ?? CultureInfo.CurrentCulture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

/*
 * Type converter that shows enum values as translated text and turns that text back into values.
 * ConvertTo looks up each value's name through Translator. ConvertFrom searches the mapping list
 * built in the constructor. Both hand anything they cannot handle to the base EnumConverter, so
 * plain enum names still parse.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Common.Utilities
{
   public class EnumTypeConverter : EnumConverter
   {
      private readonly IEnumerable<EnumMapper> _mappings;

      public EnumTypeConverter(Type enumType) : base(enumType)
      {
         // Select is not materialized, so each ConvertFrom re-enumerates the values and translates
         // them again under the resource culture current at that moment.
         _mappings = Enum
                     .GetValues(enumType)
                     .Cast<object>()
                     .Select(enumValue => new EnumMapper(enumValue,
                                                         GetDisplayName(enumValue)));
      }

      public override object ConvertTo(ITypeDescriptorContext context,
                                       CultureInfo culture,
                                       object value,
                                       Type destinationType)
      {
         if (destinationType == typeof(string) && value is not null)
         {
            var type = value.GetType();
            if (type.IsEnum)
               return GetDisplayName(value);
         }

         return base.ConvertTo(context,
                               culture,
                               value,
                               destinationType);
      }

      public override object ConvertFrom(ITypeDescriptorContext context,
                                         CultureInfo culture,
                                         object value)
      {
         string valueText = value as string;
         if (valueText is not null)
         {
            // Case-insensitive match in the given culture, so a value translated as "Open" also
            // accepts "open"; if two values share one text, the one Enum.GetValues lists first
            // wins.
            var mapping = _mappings
                          .FirstOrDefault(mapping => string.Compare(mapping.Description,
                                                                    valueText,
                                                                    ignoreCase: true,
                                                                    culture) == 0);
            if (mapping is not null)
               return mapping.Enum;
         }

         return base.ConvertFrom(context,
                                 culture,
                                 value);
      }

      /// <summary>
      /// The enum's ToString result is the resource key, and Translator returns that key unchanged
      /// when no text exists for it.
      /// </summary>
      private string GetDisplayName(object enumValue)
      {
         return Translator.Instance.GetText(enumValue.ToString());
      }
   }
}

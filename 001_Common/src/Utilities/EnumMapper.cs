/*
 * Immutable pair of a boxed enum value and the display text that stands for it.
 */
using System;

namespace Common.Utilities
{
   public class EnumMapper
   {
      public EnumMapper(object enumValue,
                        string enumDescription)
      {
         this.Enum = enumValue;
         this.Description = enumDescription;
      }

      public object Enum { get; private set; }
      public string Description { get; private set; }
   }
}

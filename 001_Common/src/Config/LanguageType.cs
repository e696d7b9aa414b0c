/*
 * Language choices, converted through EnumTypeConverter wherever a TypeConverter is consulted.
 */
using Common.Utilities;

using System.ComponentModel;

namespace Common.Config
{
    [TypeConverter(typeof(EnumTypeConverter))]
    public enum LanguageType
    {
        English,
        German

    }
}

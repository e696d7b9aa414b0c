// Stand-in for DevExpress.Mvvm.DataAnnotations: the ConvertTo attribute, written from this repository's callers.
using System;

namespace DevExpress.Mvvm.DataAnnotations
{
    /// <summary>
    /// Marks a property that the property grid edits as a value of <see cref="Type"/> (string for
    /// the node offsets), going through the property's TypeConverter in both directions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ConvertToAttribute : Attribute
    {
        public ConvertToAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; private set; }
    }
}

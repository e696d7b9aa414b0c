using System;

namespace Map2x.Annotations
{
    /// <summary>
    /// Marks the method that raises PropertyChanged for the property named by its argument, for
    /// static analysis tools that read this attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }
}

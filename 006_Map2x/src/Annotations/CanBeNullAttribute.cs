/*
 * Declares an empty marker attribute with no members, usable on classes, members, events,
 * interfaces, parameters, delegates and generic parameters.
 */
using System;

namespace Map2x.Annotations
{
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property |
        AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface |
        AttributeTargets.Parameter | AttributeTargets.Delegate | AttributeTargets.GenericParameter)]
    public sealed class CanBeNullAttribute : Attribute
    {
    }
}

/*
 * Property-level attribute placing a property in a numbered toggle group, with an optional initial
 * checked state that defaults to false.
 */
using System;

namespace Common.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ToggleGroupAttribute : Attribute
    {
        public int GroupIndex { get; private set; }
        public bool IsChecked { get; private set; }

        public ToggleGroupAttribute(int group, bool isChecked = false)
        {
            GroupIndex = group;
            IsChecked = isChecked;
        }
    }
}

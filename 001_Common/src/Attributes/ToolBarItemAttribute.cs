/*
 * Property-level attribute describing a toolbar entry: label, tooltip, icon source, a relative
 * position value, whether a separator follows, and a DevExpress BarItemDisplayMode.
 */
using DevExpress.Xpf.Bars;
using System;

namespace Common.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ToolBarItemAttribute : Attribute
    {
        public string Text { get; private set; }
        public string ToolTip { get; private set; }
        public string IconSource { get; private set; }
        public double RelativePosition { get; private set; }
        /// <summary>
        /// Unlike the other values, this one and DisplayMode have public setters, so attribute
        /// usages can also set them as named arguments.
        /// </summary>
        public bool AppendSeparator { get; set; }
        public BarItemDisplayMode DisplayMode { get; set; }

        public ToolBarItemAttribute(string text, string toolTip, string iconSource, double relativePosition = 0.0, bool appendSeparator = false, BarItemDisplayMode displayMode = BarItemDisplayMode.Default)
        {
            this.Text = text;
            this.ToolTip = toolTip;
            this.IconSource = iconSource;
            this.RelativePosition = relativePosition;
            this.AppendSeparator = appendSeparator;
            this.DisplayMode = displayMode;
        }
    }
}

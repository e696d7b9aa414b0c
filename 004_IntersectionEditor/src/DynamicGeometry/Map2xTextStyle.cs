/*
 * A label text style that adds foreground and background colors to the inherited TextStyle options
 * and turns all of them into WPF setters on TextBlock properties. Setting either color raises
 * OnPropertyChanged with that property's name. GetSampleGlyph draws a label reading "Text" with
 * the resulting WPF style, for display in the property grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Microsoft.Win32;

namespace DynamicGeometry
{
    [StyleFor(typeof(LabelBase))]
    public class Map2xTextStyle : TextStyle
    {
        /// <summary>
        /// Gets a figure to represent the style for UI (PropertyGrid).
        /// </summary>
        public override FrameworkElement GetSampleGlyph()
        {
            var text = Factory.CreateLabelShape();
            text.Text = "Text";
            text.Apply(this.GetWpfStyle());
            // Tag points the preview glyph back at the style object it shows.
            text.Tag = this;
            return text;
        }

        /// <summary>
        /// The defaults give black text on a transparent background.
        /// </summary>
        private Color fgColor = Colors.Black;
        /// <summary>
        /// A foreground color of the text. This property is appliable to labels only.
        /// </summary>
        [PropertyGridVisible]
        public Color FgColor
        {
            get
            {
                return fgColor;
            }
            set
            {
                fgColor = value;
                OnPropertyChanged(nameof(FgColor));
            }
        }

        private Color bgColor = Colors.Transparent;
        /// <summary>
        /// A background color of the text. This property is appliable to labels only.
        /// </summary>
        [PropertyGridVisible]
        public Color BgColor
        {
            get
            {
                return bgColor;
            }
            set
            {
                bgColor = value;
                OnPropertyChanged(nameof(BgColor));
            }
        }

        protected override void ApplyToWpfStyle(Style existingStyle, IFigure figure)
        {
            // The base setters go in first, and the setters below are appended after them on the
            // same Style.
            base.ApplyToWpfStyle(existingStyle, figure);
            existingStyle.Setters.Add(new Setter(TextBlock.FontSizeProperty, this.fontSize));
            // Each brush is made from the color value at the moment this runs.
            existingStyle.Setters.Add(new Setter(TextBlock.ForegroundProperty, new SolidColorBrush(FgColor)));
            existingStyle.Setters.Add(new Setter(TextBlock.BackgroundProperty, new SolidColorBrush(BgColor)));
            // The font family setter is skipped when FontFamily is null or its Source is empty, so
            // no family setter comes from this method.
            if (FontFamily != null && !FontFamily.Source.IsEmpty())
            {
                existingStyle.Setters.Add(new Setter(TextBlock.FontFamilyProperty, FontFamily));
            }
            // Italic and bold always get a setter, with Normal when they are off.
            existingStyle.Setters.Add(new Setter(TextBlock.FontStyleProperty, Italic ? FontStyles.Italic : FontStyles.Normal));
            existingStyle.Setters.Add(new Setter(TextBlock.FontWeightProperty, Bold ? FontWeights.Bold : FontWeights.Normal));
            // Underline adds a setter only when it is on; when it is off, no decoration setter is
            // added.
            if (Underline)
            {
                existingStyle.Setters.Add(new Setter(TextBlock.TextDecorationsProperty, TextDecorations.Underline));
            }
        }
    }
}

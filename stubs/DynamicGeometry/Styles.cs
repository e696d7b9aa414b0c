// Stand-in for DynamicGeometry: the figure styles and their attributes, written from this repository's callers.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DynamicGeometry
{
    /// <summary>
    /// The look of a figure.
    /// </summary>
    public interface IFigureStyle
    {
    }

    /// <summary>
    /// A figure style that turns into a WPF style for the figure's element.
    /// </summary>
    public abstract class FigureStyle : IFigureStyle, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A small element drawn in this style, to preview it.
        /// </summary>
        public virtual FrameworkElement GetSampleGlyph()
        {
            var sample = new Rectangle { Width = 16, Height = 16 };
            sample.Apply(this.GetWpfStyle());
            return sample;
        }

        /// <summary>
        /// A new WPF style with this style's setters for the figure (null when not for a figure).
        /// </summary>
        internal Style CreateWpfStyle(IFigure figure)
        {
            var wpfStyle = new Style();
            ApplyToWpfStyle(wpfStyle, figure);
            return wpfStyle;
        }

        /// <summary>
        /// Adds this style's setters; a later setter for the same property wins.
        /// </summary>
        protected virtual void ApplyToWpfStyle(Style existingStyle, IFigure figure)
        {
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Outline colour and width (pixels).
    /// </summary>
    public class LineStyle : FigureStyle
    {
        private Color color = Colors.Black;
        private double strokeWidth = 1;

        public Color Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
                OnPropertyChanged(nameof(Color));
            }
        }

        public double StrokeWidth
        {
            get
            {
                return strokeWidth;
            }
            set
            {
                strokeWidth = value;
                OnPropertyChanged(nameof(StrokeWidth));
            }
        }

        protected override void ApplyToWpfStyle(Style existingStyle, IFigure figure)
        {
            base.ApplyToWpfStyle(existingStyle, figure);
            existingStyle.Setters.Add(new Setter(Shape.StrokeProperty, new SolidColorBrush(Color)));
            existingStyle.Setters.Add(new Setter(Shape.StrokeThicknessProperty, StrokeWidth));
        }
    }

    /// <summary>
    /// Outline and fill.
    /// </summary>
    public class ShapeStyle : LineStyle
    {
        private Brush fill;

        public Brush Fill
        {
            get
            {
                return fill;
            }
            set
            {
                fill = value;
                OnPropertyChanged(nameof(Fill));
            }
        }

        protected override void ApplyToWpfStyle(Style existingStyle, IFigure figure)
        {
            base.ApplyToWpfStyle(existingStyle, figure);
            existingStyle.Setters.Add(new Setter(Shape.FillProperty, Fill));
        }
    }

    /// <summary>
    /// A point's dot: outline, fill and diameter (pixels).
    /// </summary>
    public class PointStyle : ShapeStyle
    {
        private double size = 7;

        public double Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
                OnPropertyChanged(nameof(Size));
            }
        }

        protected override void ApplyToWpfStyle(Style existingStyle, IFigure figure)
        {
            base.ApplyToWpfStyle(existingStyle, figure);
            existingStyle.Setters.Add(new Setter(FrameworkElement.WidthProperty, Size));
            existingStyle.Setters.Add(new Setter(FrameworkElement.HeightProperty, Size));
        }
    }

    /// <summary>
    /// The font of a label.
    /// </summary>
    public class TextStyle : FigureStyle
    {
        protected double fontSize = 12;
        private FontFamily fontFamily;
        private bool bold;
        private bool italic;
        private bool underline;

        /// <summary>
        /// Null keeps the element's own font family.
        /// </summary>
        public FontFamily FontFamily
        {
            get
            {
                return fontFamily;
            }
            set
            {
                fontFamily = value;
                OnPropertyChanged(nameof(FontFamily));
            }
        }

        public double FontSize
        {
            get
            {
                return fontSize;
            }
            set
            {
                fontSize = value;
                OnPropertyChanged(nameof(FontSize));
            }
        }

        public bool Bold
        {
            get
            {
                return bold;
            }
            set
            {
                bold = value;
                OnPropertyChanged(nameof(Bold));
            }
        }

        public bool Italic
        {
            get
            {
                return italic;
            }
            set
            {
                italic = value;
                OnPropertyChanged(nameof(Italic));
            }
        }

        public bool Underline
        {
            get
            {
                return underline;
            }
            set
            {
                underline = value;
                OnPropertyChanged(nameof(Underline));
            }
        }

        protected override void ApplyToWpfStyle(Style existingStyle, IFigure figure)
        {
            base.ApplyToWpfStyle(existingStyle, figure);
            existingStyle.Setters.Add(new Setter(TextBlock.FontSizeProperty, fontSize));
            if (FontFamily != null)
            {
                existingStyle.Setters.Add(new Setter(TextBlock.FontFamilyProperty, FontFamily));
            }
            existingStyle.Setters.Add(new Setter(TextBlock.FontWeightProperty, Bold ? FontWeights.Bold : FontWeights.Normal));
            existingStyle.Setters.Add(new Setter(TextBlock.FontStyleProperty, Italic ? FontStyles.Italic : FontStyles.Normal));
            if (Underline)
            {
                existingStyle.Setters.Add(new Setter(TextBlock.TextDecorationsProperty, TextDecorations.Underline));
            }
        }
    }

    public static class StyleExtensions
    {
        /// <summary>
        /// The WPF style for the figure style; null for a style that is not a <see cref="FigureStyle"/>.
        /// </summary>
        public static Style GetWpfStyle(this IFigureStyle style)
        {
            return (style as FigureStyle)?.CreateWpfStyle(null);
        }

        public static void Apply(this FrameworkElement element, Style style)
        {
            element.Style = style;
        }
    }

    /// <summary>
    /// Marks a style class as the style for a kind of figure.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class StyleForAttribute : Attribute
    {
        public StyleForAttribute(Type figureType)
        {
            FigureType = figureType;
        }

        public Type FigureType { get; private set; }
    }

    /// <summary>
    /// Marks a property as shown in the property grid.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyGridVisibleAttribute : Attribute
    {
    }
}

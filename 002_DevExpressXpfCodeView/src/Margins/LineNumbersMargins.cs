/*
 * Draws line numbers in a left margin. LineNumbersFormatMap wraps the view's color map with a
 * light variant that supplies the number and border colors. When a theming map is in the chain, it
 * also registers a factory that wraps dark maps with the dark variant. LineNumbersMargin sizes
 * itself to six digits in the current font and re-measures when the model's options change. It
 * renders the numbers of the lines in the viewport, right-aligned against a vertical border and
 * shifted by the view's top padding and the vertical scroll.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.CodeView.ColorMaps;
using DevExpress.Xpf.CodeView.View;
using DevExpress.Xpf.CodeView.ViewModel;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.CodeView.Margins {
    /// <summary>
    /// The colors are fixed; each brush is created frozen on first read and then reused.
    /// </summary>
    internal class LineNumbersLightFormatMap : ColorFormatMapDecorator, ILineNumbersFormatMap {
        Brush numbersForegroundBrush;
        Brush borderBrush;

        public LineNumbersLightFormatMap(IColorFormatMap map)
            : base(map) {
        }

        public Color NumbersForeground {
            get {
                return Colors.DarkBlue;
            }
        }
        public Color Border {
            get {
                return Colors.Silver;
            }
        }

        public Brush NumbersForegroundBrush {
            get { return numbersForegroundBrush ?? (numbersForegroundBrush = NumbersForeground.CreateFrozenBrush()); }
        }
        public Brush BorderBrush {
            get { return borderBrush ?? (borderBrush = Border.CreateFrozenBrush()); }
        }
    }
    /// <summary>
    /// Same pattern as the light map with its own fixed colors; it is installed only through the
    /// theming map's dark-map factory.
    /// </summary>
    internal class LineNumbersDarkFormatMap : ColorFormatMapDecorator, ILineNumbersFormatMap {
        Brush numbersForegroundBrush;
        Brush borderBrush;

        public LineNumbersDarkFormatMap(IColorFormatMap map)
            : base(map) {
        }

        public Color NumbersForeground {
            get {
                return Color.FromRgb(36, 135, 172);
            }
        }
        public Color Border {
            get {
                return Colors.DarkSlateGray;
            }
        }

        public Brush NumbersForegroundBrush {
            get { return numbersForegroundBrush ?? (numbersForegroundBrush = NumbersForeground.CreateFrozenBrush()); }
        }
        public Brush BorderBrush {
            get { return borderBrush ?? (borderBrush = Border.CreateFrozenBrush()); }
        }
    }


    /// <summary>
    /// The base decorates a new light map around the given one; the dark-map factory ignores the
    /// name argument and wraps the map it is given.
    /// </summary>
    class LineNumbersFormatMap : ColorFormatMapDecorator {
        public LineNumbersFormatMap(IColorFormatMap map)
            : base(new LineNumbersLightFormatMap(map)) {
            var theming = map.GetDecorated<IThemingFormatMap>(true);
            if (theming != null) {
                theming.DecorateDarkMaps(new Func<string, IColorFormatMap, IColorFormatMap>((n, m) => new LineNumbersDarkFormatMap(m)));
            }
        }
    }

    class LineNumbersMargin : Margin {
        /// <summary>
        /// The margin width is the width of six zeros in the current font, regardless of how many
        /// lines the document has.
        /// </summary>
        internal const int SIZE = 6;
        internal const string NAME = "Line Numbers";

        /// <summary>
        /// When no line-number map is found in the chain, the options' default foreground is used
        /// instead.
        /// </summary>
        static FormattedText CreateFormattedText(string text, IDocumentOptions options, ILineNumbersFormatMap map) {
            var brush = map == null ? options.FormatMap.DefaultForeground.CreateFrozenBrush() : map.NumbersForegroundBrush;
            return new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, options.TypeFace, options.FontSize, brush, null, options.TextFormattingMode);
        }
        static double GetMarginSize(IDocumentOptions options) {
            var ft = CreateFormattedText(new string('0', LineNumbersMargin.SIZE), options, options.FormatMap.GetDecorated<ILineNumbersFormatMap>(true));
            return ft.Width;
        }

        /// <summary>
        /// Only an Options change re-measures the width, so font changes take effect when a new
        /// options object is set.
        /// </summary>
        void Model_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == DocumentViewModel.nameofOptions)
                Size = GetMarginSize(Model.Options);
        }

        /// <summary>
        /// Both constructors measure with the model's options; this one also stores the view, whose
        /// top padding Render reads.
        /// </summary>
        public LineNumbersMargin(DevExpress.Xpf.CodeView.View.IDocumentView view)
            : this(view.Model) {
            View = view;
        }
        public LineNumbersMargin(DevExpress.Xpf.CodeView.ViewModel.IDocumentViewModel viewModel)
            : base(MarginAlignment.Left, GetMarginSize(viewModel.Options)) {
            Model = viewModel;
            Model.PropertyChanged += Model_PropertyChanged;
        }
        /// <summary>
        /// Removes the size-tracking handler; after this, option changes no longer resize the
        /// margin.
        /// </summary>
        public void UnsubscribeFromModel() {
            Model.PropertyChanged -= Model_PropertyChanged;
        }
        public DevExpress.Xpf.CodeView.View.IDocumentView View { get; private set; }
        public DevExpress.Xpf.CodeView.ViewModel.IDocumentViewModel Model { get; private set; }

        public override string Name {
            get {
                return NAME;
            }
        }
        public override void Render(DrawingContext dc, Size size) {
            if (Model.Document.IsEmpty())
                return;

            var lines = Model.Document.Lines;
            var scrollable = Model.Decorator.GetDecorated<IScrollableViewModel>();
            var vOffset = scrollable != null ? scrollable.VerticalOffset : 0;
            // The visible range is found from the scroll offset down to offset plus viewport
            // height; a negative index means no line was found, and nothing is drawn.
            var start = lines.GetIndexAt(vOffset);
            var end = lines.GetIndexAt(vOffset + Model.ViewPortHeight, start, lines.Count - 1);
            if (start < 0 || end < 0)
                return;

            var options = Model.Document.Options;
            var colors = options.FormatMap.GetDecorated<ILineNumbersFormatMap>(true);
            // verticalOffset starts at the first visible line's Top and grows by each drawn line's
            // height; zero-height lines are skipped and do not advance it.
            var verticalOffset = lines.GetValidDescriptor(start).Top;

            if (colors == null)
                return;
            try {
                // Example: with Size 48 the border is drawn at x = 44, and a number 16 wide is
                // drawn at x = 48 - 16 - 8 = 24, ending 4 units left of the border.
                var x = Size - (Size / 12);
                
                dc.DrawLine(new Pen(colors.BorderBrush, 1d), new Point(x, 0d), new Point(x, size.Height));

                // Line tops are in document coordinates, so shifting by the top padding and by the
                // negative scroll offset brings them into margin coordinates.
                var t = new TransformGroup();
                t.Children.Add(new TranslateTransform(0, View.Padding.Top));
                if (scrollable != null)
                    t.Children.Add(new TranslateTransform(0, -scrollable.VerticalOffset));
                dc.PushTransform(t);

                foreach (var line in lines.ValidDescriptors(start, end)) {
                    if (line.Height > 0) {

                        var ft = CreateFormattedText(line.LineIndex.ToString(), options, colors);

                        var point = new Point(Size - ft.Width - (Size / 6), verticalOffset);
                        dc.DrawText(ft, point);

                        verticalOffset += line.Height;
                    }
                }
            }
            finally {
                // Pops the transform pushed above.
                dc.Pop();
            }
        }
    }
}

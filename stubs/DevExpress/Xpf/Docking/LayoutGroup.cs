// Stand-in for DevExpress.Xpf.Docking: layout groups (LayoutGroup, FloatGroup), written from this repository's callers.
using System;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Docking
{
    /// <summary>
    /// Lays its items (panels and groups) out side by side along <see cref="Orientation"/>. An item
    /// with its own Width (Height when vertical) keeps it; the others share the rest equally.
    /// Collapsed items take no room.
    /// </summary>
    public class LayoutGroup : Panel
    {
        public static readonly DependencyProperty OrientationProperty =
            StackPanel.OrientationProperty.AddOwner(typeof(LayoutGroup),
                new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            bool horizontal = Orientation == Orientation.Horizontal;
            double[] lengths = Lengths(horizontal ? availableSize.Width : availableSize.Height);
            double along = 0;
            double across = 0;
            for (int i = 0; i < InternalChildren.Count; i++)
            {
                UIElement child = InternalChildren[i];
                child.Measure(horizontal ? new Size(lengths[i], availableSize.Height) : new Size(availableSize.Width, lengths[i]));
                along += horizontal ? child.DesiredSize.Width : child.DesiredSize.Height;
                across = Math.Max(across, horizontal ? child.DesiredSize.Height : child.DesiredSize.Width);
            }
            return horizontal ? new Size(along, across) : new Size(across, along);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            bool horizontal = Orientation == Orientation.Horizontal;
            double[] lengths = Lengths(horizontal ? finalSize.Width : finalSize.Height);
            double offset = 0;
            for (int i = 0; i < InternalChildren.Count; i++)
            {
                InternalChildren[i].Arrange(horizontal
                    ? new Rect(offset, 0, lengths[i], finalSize.Height)
                    : new Rect(0, offset, finalSize.Width, lengths[i]));
                offset += lengths[i];
            }
            return finalSize;
        }

        /// <summary>
        /// The room along the orientation for each child out of <paramref name="total"/>; with no
        /// bound on the room (inside a scroll viewer), the children without their own size are
        /// measured without a bound as well.
        /// </summary>
        private double[] Lengths(double total)
        {
            bool horizontal = Orientation == Orientation.Horizontal;
            var lengths = new double[InternalChildren.Count];
            double rest = total;
            int shared = 0;
            for (int i = 0; i < InternalChildren.Count; i++)
            {
                UIElement child = InternalChildren[i];
                double own = child is FrameworkElement element ? (horizontal ? element.Width : element.Height) : double.NaN;
                if (child.Visibility == Visibility.Collapsed)
                {
                    lengths[i] = 0;
                }
                else if (!double.IsNaN(own))
                {
                    lengths[i] = own;
                    rest -= own;
                }
                else
                {
                    lengths[i] = double.NaN;
                    shared++;
                }
            }
            for (int i = 0; i < lengths.Length; i++)
            {
                if (double.IsNaN(lengths[i]))
                {
                    lengths[i] = double.IsInfinity(total) ? double.PositiveInfinity : Math.Max(0, rest) / shared;
                }
            }
            return lengths;
        }
    }

    /// <summary>
    /// A group that floats over the layout root of its <see cref="DockLayoutManager"/>, at the
    /// top right unless its alignment says otherwise.
    /// </summary>
    public class FloatGroup : LayoutGroup
    {
        static FloatGroup()
        {
            HorizontalAlignmentProperty.OverrideMetadata(typeof(FloatGroup), new FrameworkPropertyMetadata(HorizontalAlignment.Right));
            VerticalAlignmentProperty.OverrideMetadata(typeof(FloatGroup), new FrameworkPropertyMetadata(VerticalAlignment.Top));
        }
    }
}

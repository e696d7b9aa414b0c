/*
 * Defines the margin contract shared by the margin view model and painter: an edge alignment, a
 * size across that edge, a visibility flag and a Render method that draws in margin-local
 * coordinates. Margin provides change-notifying Size and Visible through ViewModelBase. MarginsExt
 * computes how much space the margins before a given one take up.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.CodeView.Margins {
    public enum MarginAlignment {
        Left,
        Right,
        Top,
        Bottom
    }
    public interface IMargin : INotifyPropertyChanged {
        MarginAlignment Alignment { get; }
        double Size { get; }
        bool Visible { get; set; }
        void Render(DrawingContext dc, Size size);
        string Name { get; }
    }
    public abstract class Margin : DevExpress.Mvvm.ViewModelBase, IMargin {
        /// <summary>
        /// Property-name strings to compare against PropertyChangedEventArgs.PropertyName.
        /// </summary>
        public static readonly string nameofSize = DevExpress.Mvvm.Native.ExpressionHelper.GetPropertyName<IMargin, double>(x => x.Size);
        public static readonly string nameofVisible = DevExpress.Mvvm.Native.ExpressionHelper.GetPropertyName<IMargin, bool>(x => x.Visible);
        /// <summary>
        /// New margins start visible.
        /// </summary>
        public Margin(MarginAlignment alignment, double size) {
            this.Size = size;
            this.Alignment = alignment;
            this.Visible = true;
        }

        #region INotifyPropertyChanged: Alignment
        public MarginAlignment Alignment { get; private set; }
        #endregion INotifyPropertyChanged: Alignment
        #region INotifyPropertyChanged: Size
        public double Size {
            get { return GetProperty(() => Size); }
            set { SetProperty(() => Size, value); }
        }
        #endregion INotifyPropertyChanged: Size
        #region INotifyPropertyChanged: Visible
        public bool Visible {
            get { return GetProperty(() => Visible); }
            set { SetProperty(() => Visible, value); }
        }
        #endregion INotifyPropertyChanged: Visible

        public abstract void Render(DrawingContext dc, Size size);

        public abstract string Name { get; }
    }

    public static class MarginsExt {
        /// <summary>
        /// Sums the Size of visible margins on the given edge that come before beforeMargin in
        /// sequence order, or of all of them when beforeMargin is null. With A (left, 30), B (left,
        /// 20) and C (right, 10), GetMargin(Left, B) is 30 and GetMargin(Left) is 50. If
        /// beforeMargin is not in the sequence, every margin is counted.
        /// </summary>
        public static double GetMargin(this IEnumerable<IMargin> margins, MarginAlignment alignment, IMargin beforeMargin = null) {
            return margins
                .TakeWhile((m) => beforeMargin == null || m != beforeMargin)
                .Where((m) => m.Visible && m.Alignment == alignment)
                .Sum((m) => m.Size);
        }
    }
}

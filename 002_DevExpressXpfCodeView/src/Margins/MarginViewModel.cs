/*
 * Decorates a document view model with an ordered margin list and the layout derived from it.
 * Adding, removing or changing any registered margin raises a Margins change. The constructor's
 * handler turns that change into a content viewport invalidation, so CalculateContentViewPort runs
 * again with the new sizes.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.CodeView.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace DevExpress.Xpf.CodeView.Margins {
    public class MarginViewModel : DevExpress.Xpf.CodeView.ViewModel.DocumentViewModelDecorator, IMarginViewModel {
        public static readonly string nameofMargins = ExpressionHelper.GetPropertyName<IMarginViewModel, IEnumerable<IMargin>>(x => x.Margins);

        List<IMargin> margins = new List<IMargin>();

        public MarginViewModel(IDocumentViewModel modelForDecorate)
            : base(modelForDecorate) {
            ((IDocumentViewModel)this).PropertyChanged += MarginViewModel_PropertyChanged;
        }

        public IEnumerable<IMargin> Margins {
            get { return margins; }
        }

        /// <summary>
        /// Example: with a 500 x 300 viewport, left margins 30 and 20 and a right margin 10, l = 50
        /// and r = 10, giving (50, 0, 440, 300). A width or height of zero or less gives
        /// Rect.Empty.
        /// </summary>
        public override Rect CalculateContentViewPort() {
            var l = this.Margins.GetMargin(MarginAlignment.Left, null);
            var r = this.Margins.GetMargin(MarginAlignment.Right, null);
            var t = this.Margins.GetMargin(MarginAlignment.Top, null);
            var b = this.Margins.GetMargin(MarginAlignment.Bottom, null);

            var w = ViewPortWidth - r - l;
            var h = ViewPortHeight - b - t;

            if (w <= 0 || h <= 0)
                return Rect.Empty;

            return new Rect(l, t, w, h);
        }

        void MarginViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == nameofMargins)
                InvalidateContentViewPort();
        }

        /// <summary>
        /// A change to any margin property, even one that does not affect layout, triggers a new
        /// layout.
        /// </summary>
        void Margin_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            RaisePropertyChanged(nameofMargins);
        }

        /// <summary>
        /// Each margin is placed inside the space taken by margins listed before it, on every edge.
        /// With the margins above, B gets (30, 0, 20, 300), and the right margin C sees l = 50, r =
        /// 0 and gets (490, 0, 10, 300). Hidden or unregistered margins get Rect.Empty.
        /// </summary>
        public Rect GetMarginRect(IMargin margin) {
            if (!margin.Visible || !Margins.Contains(margin))
                return Rect.Empty;

            var l = Margins.GetMargin(MarginAlignment.Left, margin);
            var r = Margins.GetMargin(MarginAlignment.Right, margin);
            var t = Margins.GetMargin(MarginAlignment.Top, margin);
            var b = Margins.GetMargin(MarginAlignment.Bottom, margin);

            var w = ViewPortWidth - l - r;
            var h = ViewPortHeight - t - b;
            if (w <= 0 || h <= 0)
                return Rect.Empty;

            switch (margin.Alignment) {
                case MarginAlignment.Left:
                    return new Rect(l, t, margin.Size, h);
                case MarginAlignment.Right:
                    return new Rect(ViewPortWidth - r - margin.Size, t, margin.Size, h);
                case MarginAlignment.Top:
                    return new Rect(l, t, w, margin.Size);
                case MarginAlignment.Bottom:
                    return new Rect(l, ViewPortHeight - b - margin.Size, w, margin.Size);
                default:
                    return Rect.Empty;
            }
        }

        /// <summary>
        /// This subscription is what makes Size and Visible changes trigger a new layout;
        /// RemoveMargin removes it.
        /// </summary>
        public void AddMargin(IMargin margin) {
            margin.PropertyChanged += Margin_PropertyChanged;
            margins.Add(margin);
            RaisePropertyChanged(nameofMargins);
        }

        /// <summary>
        /// Removing a margin that is not in the list leaves the list unchanged but still raises the
        /// notification.
        /// </summary>
        public void RemoveMargin(IMargin margin) {
            margin.PropertyChanged -= Margin_PropertyChanged;
            margins.Remove(margin);
            RaisePropertyChanged(nameofMargins);
        }
    }
}

/*
 * Shows a document view whose scroll state lives in a scroll view model wrapped around the view's
 * document model. Each scroll query (extent, offset, viewport) reads that model, and each scroll
 * request (line, page, wheel, set offset, make visible) runs one of its commands. Property changes
 * on the wrapper are queued onto the view's dispatcher. There they ask the owning ScrollViewer to
 * re-read its scroll data and then repaint the control. The wrapper is made lazily on the first
 * read of ScrollModel, and that read also replaces Model with it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.CodeView.Documents;
using DevExpress.Xpf.CodeView.ViewModel;

namespace DevExpress.Xpf.CodeView.View
{
    public class ScrollableView : DocumentView, IScrollableView
    {
        /// <summary>
        /// The ScrollViewer that hosts this view; it is null until assigned, and each refresh below
        /// skips the owner while it is unset.
        /// </summary>
        ScrollViewer scrollOwner;

        public ScrollableView()
        {
            // A new size changes the viewport, so the owner must re-query the extents and offsets.
            this.SizeChanged += this.ScrollableView_SizeChanged;
        }

        /// <summary>
        /// Wraps the plain document model and subscribes to the new wrapper, so its property
        /// changes repaint this view; only wrappers made here get this handler.
        /// </summary>
        IScrollableViewModel WrapToScrollModel(IDocumentViewModel model)
        {
            var result = new ScrollableViewModel(model);
            result.PropertyChanged += this.Model_PropertyChanged;
            return result;
        }

        public IScrollableViewModel ScrollModel
        {
            get
            {
                // Reuses a scroll model that can already be reached from Model, so repeated reads
                // do not stack wrappers.
                var scrollModel = Extensions.GetDecorated<IScrollableViewModel>(this.Model);
                if(scrollModel != null)
                    return scrollModel;
                var tmpModel = WrapToScrollModel(this.Model);
                var result = (IDocumentViewModel)tmpModel;
                // Storing the wrapper as Model lets the next read find it instead of wrapping
                // again.
                this.Model = tmpModel;
                return (IScrollableViewModel)result;
            }
        }

        protected override IDocumentPainter CreatePainter()
        {
            return new ScrollablePainter(this);
        }
        void ScrollableView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if(this.ScrollOwner == null)
                return;
            this.ScrollOwner.InvalidateScrollInfo();
        }

        void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The work is queued on the view's dispatcher rather than run inline; the closure
            // captures the event args.
            Action action = () => {
                // Only line metrics and the two offsets change the scroll geometry, so only they
                // refresh the owner; every property change still repaints.
                if(e.PropertyName == DocumentViewModel.nameofLinesInfo || e.PropertyName == ScrollableViewModel.nameofVerticalOffset ||
                    e.PropertyName == ScrollableViewModel.nameofHorizontalOffset) {
                    if(this.ScrollOwner != null)
                        this.ScrollOwner.InvalidateScrollInfo();
                }
                InvalidateVisual();
            };
            this.Dispatcher.BeginInvoke(action);
        }

        public ScrollViewer ScrollOwner
        {
            get { return this.scrollOwner; }
            set
            {
                this.scrollOwner = value;
                // Assigning an owner at once asks it to re-read the extents and offsets.
                this.scrollOwner.Do(x => x.InvalidateScrollInfo());
            }
        }
        /// <summary>
        /// Both flags start true (see the fields at the end of the class) and are only stored here.
        /// </summary>
        public bool CanHorizontallyScroll
        {
            get { return canHorizontallyScroll; }
            set { canHorizontallyScroll = value; }
        }
        public bool CanVerticallyScroll
        {
            get { return canVerticallyScroll; }
            set { canVerticallyScroll = value; }
        }
        /// <summary>
        /// The extent is the model's scrollable size, and the viewport is the model's viewport
        /// size.
        /// </summary>
        public double ExtentHeight { get { return ScrollModel.ScrollableHeight; } }
        public double ExtentWidth { get { return ScrollModel.ScrollableWidth; } }
        public double HorizontalOffset { get { return ScrollModel.HorizontalOffset; } }
        public double VerticalOffset { get { return ScrollModel.VerticalOffset; } }
        public double ViewportHeight { get { return ScrollModel.ViewPortHeight; } }
        public double ViewportWidth { get { return ScrollModel.ViewPortWidth; } }

        public void LineDown()
        {
            ScrollModel.LineDown.TryExecute();
        }
        public void LineLeft()
        {
            ScrollModel.LineLeft.TryExecute();
        }
        public void LineRight()
        {
            ScrollModel.LineRight.TryExecute();
        }
        public void LineUp()
        {
            ScrollModel.LineUp.TryExecute();
        }
        /// <summary>
        /// Asks the model to bring the rectangle into view, then reports the visible area as the
        /// current offsets plus the viewport size. For example, offsets (40, 300) with an 800×600
        /// viewport give Rect(40, 300, 800, 600). A request for this view itself returns the
        /// rectangle unchanged and does not scroll.
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            if(visual == this)
                return rectangle;
            this.ScrollModel.MakeVisible.TryExecute(rectangle);
            return new Rect(this.ScrollModel.HorizontalOffset, this.ScrollModel.VerticalOffset, this.ScrollModel.ViewPortWidth, this.ScrollModel.ViewPortHeight);
        }

        public void MouseWheelDown()
        {
            ScrollModel.MouseWheelDown.TryExecute();
        }
        public void MouseWheelLeft()
        {
            ScrollModel.MouseWheelLeft.TryExecute();
        }
        public void MouseWheelRight()
        {
            ScrollModel.MouseWheelRight.TryExecute();
        }
        public void MouseWheelUp()
        {
            ScrollModel.MouseWheelUp.TryExecute();
        }
        public void PageDown()
        {
            ScrollModel.PageDown.TryExecute();
        }
        public void PageLeft()
        {
            ScrollModel.PageLeft.TryExecute();
        }
        public void PageRight()
        {
            ScrollModel.PageRight.TryExecute();
        }
        public void PageUp()
        {
            ScrollModel.PageUp.TryExecute();
        }
        public void SetHorizontalOffset(double offset)
        {
            ScrollModel.SetHorizontalOffset.TryExecute(offset);
        }
        public void SetVerticalOffset(double offset)
        {
            ScrollModel.SetVerticalOffset.TryExecute(offset);
        }

        /// <summary>
        /// Explicit interface member that reads and writes the control's Padding dependency
        /// property.
        /// </summary>
        Thickness IDocumentView.Padding
        {
            get
            {
                return this.Padding;
            }
            set
            {
                this.Padding = value;
            }
        }

        static ScrollableView()
        {
            // Gives each ScrollableView the document default padding unless a padding is set.
            PaddingProperty.OverrideMetadata(typeof(ScrollableView), new FrameworkPropertyMetadata(DefaultDocumentOptions.DefaultPadding));
        }
        bool canHorizontallyScroll = true;
        bool canVerticallyScroll = true;
    }
}

/*
 * Base for view-model decorators that wrap an IDocumentViewModel and forward every member to it,
 * with DefaultFormatter and CalculateContentViewPort left open for subclasses to override.
 * Construction installs the decorator as the wrapped model's Decorator, so the inner model's own
 * formatting and viewport calculation are routed back through those overrides. Property changes of
 * the wrapped model are re-raised under the same names, so anything listening to the decorator
 * sees inner state changes. All state stays in the wrapped model.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using DevExpress.Mvvm;

namespace DevExpress.Xpf.CodeView.ViewModel
{
    public abstract class DocumentViewModelDecorator : ViewModelBase, IDocumentViewModelDecorator
    {
        public DocumentViewModelDecorator(IDocumentViewModel modelForDecorate)
        {
            this.DecoratedModel = modelForDecorate;
            // A null model fails at this subscription, before the null checks in Decorator can
            // apply.
            this.DecoratedModel.PropertyChanged += this.DecoratedModel_PropertyChanged;
            // Writes through to the wrapped model. With stacked decorators the value reaches the
            // innermost model, so the most recently constructed decorator is the one used. For
            // example, D2 wrapping D1 wrapping M leaves M.Decorator set to D2.
            this.Decorator = this;
        }

        void DecoratedModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Echoes the inner change so bindings on the decorator refresh as well.
            this.RaisePropertyChanged(e.PropertyName);
        }

        public IDocumentViewModel DecoratedModel { get; private set; }
        /// <summary>
        /// The decorator has no storage of its own here; it reads and writes the wrapped model's
        /// value.
        /// </summary>
        public IDocumentViewModel Decorator
        {
            get
            {
                if(this.DecoratedModel == null)
                    return null;
                return this.DecoratedModel.Decorator;
            }
            set
            {
                if(this.DecoratedModel != null)
                    this.DecoratedModel.Decorator = value;
            }
        }

        public object Content
        {
            get { return this.DecoratedModel.Content; }
            set { this.DecoratedModel.Content = value; }
        }

        /// <summary>
        /// Virtual so a subclass can supply another base formatter; the wrapped model's
        /// FormatContent reads it through Decorator.
        /// </summary>
        public virtual IDocumentFormatter DefaultFormatter
        {
            get { return this.DecoratedModel.DefaultFormatter; }
        }

        public IDocumentOptions DefaultOptions
        {
            get { return this.DecoratedModel.DefaultOptions; }
        }

        public IDocument Document
        {
            get { return this.DecoratedModel.Document; }
            set { this.DecoratedModel.Document = value; }
        }

        public IEnumerable<IDocumentFormatter> Formatters
        {
            get { return this.DecoratedModel.Formatters; }
            set { this.DecoratedModel.Formatters = value; }
        }

        public IDocumentOptions Options
        {
            get { return this.DecoratedModel.Options; }
            set { this.DecoratedModel.Options = value; }
        }

        public IDocumentOptionsProvider OptionsProvider
        {
            get { return this.DecoratedModel.OptionsProvider; }
            set { this.DecoratedModel.OptionsProvider = value; }
        }

        public ICommandBindingProvider CommandBindingProvider
        {
            get { return this.DecoratedModel.CommandBindingProvider; }
        }

        public LinesInfo LinesInfo
        {
            get { return this.DecoratedModel.LinesInfo; }
        }

        public double ViewPortWidth
        {
            get { return this.DecoratedModel.ViewPortWidth; }
            set { this.DecoratedModel.ViewPortWidth = value; }
        }

        public double ViewPortHeight
        {
            get { return this.DecoratedModel.ViewPortHeight; }
            set { this.DecoratedModel.ViewPortHeight = value; }
        }

        public Rect ContentViewPort
        {
            get { return this.DecoratedModel.ContentViewPort; }
        }

        public void InvalidateMeasure()
        {
            this.DecoratedModel.InvalidateMeasure();
        }

        public void InvalidateFormat()
        {
            this.DecoratedModel.InvalidateFormat();
        }

        public void InvalidateContentViewPort()
        {
            this.DecoratedModel.InvalidateContentViewPort();
        }

        public void RegisterFormatter(IDocumentFormatter formatter)
        {
            this.DecoratedModel.RegisterFormatter(formatter);
        }

        public void UnregisterFormatter(IDocumentFormatter formatter)
        {
           this.DecoratedModel.UnregisterFormatter(formatter);
        }

        public IDocument FormatContent(object content, CancellationToken token = new CancellationToken())
        {
            return this.DecoratedModel.FormatContent(content, token);
        }

        /// <summary>
        /// Virtual because the wrapped model's ContentViewPort getter calls
        /// Decorator.CalculateContentViewPort; the default simply forwards to the inner
        /// calculation.
        /// </summary>
        public virtual Rect CalculateContentViewPort()
        {
            return this.DecoratedModel.CalculateContentViewPort();
        }
    }
}

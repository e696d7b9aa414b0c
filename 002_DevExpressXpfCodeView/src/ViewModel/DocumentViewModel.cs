/*
 * Holds the document the code view shows and rebuilds it when the content, the options or the
 * formatter list change. The default formatter first turns content into a document, and then each
 * registered formatter that supports that content rewrites it. The model listens to its own
 * PropertyChanged to chain reactions: a new Document announces a Content change, a new options
 * provider or new options trigger a reformat, and a new viewport size invalidates the cached
 * content viewport. Calls that decorators may customise go through Decorator, which is this
 * instance until a decorator replaces it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.CodeView.Documents;
using DevExpress.Xpf.CodeView.Formatters;

namespace DevExpress.Xpf.CodeView.ViewModel
{
    public class DocumentViewModel : ViewModelBase, IDocumentViewModel
    {
        /// <summary>
        /// False only while the current content is being reformatted, so the resulting Document
        /// change is not reported as a Content change.
        /// </summary>
        bool shouldRaiseContentChanged = true;

        /// <summary>
        /// Cached result of CalculateContentViewPort; Rect.Empty marks it as stale.
        /// </summary>
        Rect contentViewPort;
        LinesInfo linesInfo;
        IDocumentOptions defaultOptions;
        IDocumentFormatter defaultFormatter;
        ICommandBindingProvider commandBindingProvider;

        internal static readonly string nameofLinesInfo = ExpressionHelper.GetPropertyName<IScrollableViewModel, LinesInfo>(x => x.LinesInfo);
        internal static readonly string nameofDocument = ExpressionHelper.GetPropertyName<IDocumentViewModel, IDocument>(x => x.Document);
        internal static readonly string nameofContent = ExpressionHelper.GetPropertyName<IDocumentViewModel, object>(x => x.Content);
        internal static readonly string nameofContentViewPort = ExpressionHelper.GetPropertyName<IDocumentViewModel, Rect>(x => x.ContentViewPort);
        internal static readonly string nameofOptionsProvider = ExpressionHelper.GetPropertyName<IDocumentViewModel, IDocumentOptionsProvider>(x => x.OptionsProvider);
        internal static readonly string nameofOptions = ExpressionHelper.GetPropertyName<IDocumentViewModel, IDocumentOptions>(x => x.Options);
        internal static readonly string nameofFormatters = ExpressionHelper.GetPropertyName<IDocumentViewModel, IEnumerable<IDocumentFormatter>>(x => x.Formatters);
        internal static readonly string nameofViewPortWidth = ExpressionHelper.GetPropertyName<IDocumentViewModel, double>(x => x.ViewPortWidth);
        internal static readonly string nameofViewPortHeight = ExpressionHelper.GetPropertyName<IDocumentViewModel, double>(x => x.ViewPortHeight);
        internal static readonly string nameofDocumentOptionsProviderOptions = ExpressionHelper.GetPropertyName<IDocumentOptionsProvider, IDocumentOptions>(x => x.Options);

        public DocumentViewModel()
        {
            // By default the model is its own decorator. A wrapping decorator overwrites this
            // value, so FormatContent and ContentViewPort then use the wrapper's overrides.
            this.Decorator = this;
            this.PropertyChanged += this.DocumentViewModel_PropertyChanged;
        }

        void OptionsProvider_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Copies the provider's new options; the Options change then triggers a reformat
            // through the self-handler.
            if(e.PropertyName == nameofDocumentOptionsProviderOptions) {
                this.Options = this.OptionsProvider.Options;
            }
        }

        void DocumentViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == nameofDocument) {
                if(this.shouldRaiseContentChanged)
                    this.RaisePropertiesChanged(nameofContent);
            } else if(e.PropertyName == nameofOptionsProvider) {
                // Clearing OptionsProvider clears Options, so Options falls back to DefaultOptions.
                this.Options = this.OptionsProvider != null ? this.OptionsProvider.Options : null;
            } else if(e.PropertyName == nameofOptions || e.PropertyName == nameofFormatters) {
                // Sets the Document from the existing content. Because the flag is false, the
                // Document change raises no Content change. The finally block turns notifications
                // back on even when a formatter throws.
                try {
                    this.shouldRaiseContentChanged = false;
                    this.Document = this.FormatContent(this.Content);
                } finally {
                    this.shouldRaiseContentChanged = true;
                }
            } else if(e.PropertyName == nameofViewPortWidth || e.PropertyName == nameofViewPortHeight) {
                this.InvalidateContentViewPort();
            }
        }

        public object Content
        {
            get
            {
                if(this.Document == null)
                    return null;
                return this.Document.Content;
            }
            set
            {
                // Skips reformatting when the value equals the current content, including null to
                // null; any other value, even null, is formatted into a new Document.
                if(this.Content == null && value == null)
                    return;
                if(this.Content != null && this.Content.Equals(value))
                    return;
                this.Document = this.FormatContent(value);
            }
        }

        public Rect ContentViewPort
        {
            get
            {
                if(!this.contentViewPort.IsEmpty)
                    return this.contentViewPort;
                // Recomputed through the decorator chain on the first read after invalidation,
                // then cached.
                return this.contentViewPort = this.Decorator.CalculateContentViewPort();
            }
            private set
            {
                this.contentViewPort = value;
                // Raising the change with Rect.Empty stored makes listeners re-read the property,
                // and that read recomputes the viewport.
                this.RaisePropertyChanged(nameofContentViewPort);
            }
        }

        public LinesInfo LinesInfo
        {
            // Built on first read from the current Document and kept until InvalidateMeasure; it
            // does not follow later Document changes by itself.
            get { return this.linesInfo ?? (this.linesInfo = new LinesInfo(this.Document)); }
        }

        public double ViewPortWidth
        {
            get { return GetProperty(() => ViewPortWidth); }
            set { SetProperty(() => ViewPortWidth, value); }
        }

        public double ViewPortHeight
        {
            get { return GetProperty(() => ViewPortHeight); }
            set { SetProperty(() => ViewPortHeight, value); }
        }

        public IDocument Document
        {
            get
            {
                var doc = GetProperty(() => Document);
                if(doc != null)
                    return doc;

                // A missing document is replaced by one with null content, the current Options and
                // the default formatter. Because this goes through SetProperty, the read also
                // raises Document and then Content changes.
                this.Document = new Documents.Document(null, this.Options, this.DefaultFormatter);
                return GetProperty(() => Document);
            }
            set { SetProperty(() => Document, value); }
        }

        public IDocumentFormatter DefaultFormatter
        {
            // Created on first use; FormatContent reads the decorator's DefaultFormatter, which by
            // default is this one.
            get { return this.defaultFormatter ?? (this.defaultFormatter = new DefaultFormatter()); }
        }

        public IEnumerable<IDocumentFormatter> Formatters
        {
            get { return GetProperty(() => Formatters); }
            set { SetProperty(() => Formatters, value); }
        }

        public IDocumentOptionsProvider OptionsProvider
        {
            get { return GetProperty(() => OptionsProvider); }
            set
            {
                try {
                    // Detaches from the old provider before the replacement. The finally block
                    // attaches to whatever provider is then stored, so that provider stays
                    // subscribed even if SetProperty throws.
                    if(this.OptionsProvider != null)
                        this.OptionsProvider.PropertyChanged -= this.OptionsProvider_PropertyChanged;
                    SetProperty(() => OptionsProvider, value);
                } finally {
                    if(this.OptionsProvider != null)
                        this.OptionsProvider.PropertyChanged += this.OptionsProvider_PropertyChanged;
                }
            }
        }

        public ICommandBindingProvider CommandBindingProvider
        {
            get { return this.commandBindingProvider ?? (this.commandBindingProvider = new CommandBindingProvider()); }
        }

        public IDocumentViewModel Decorator { get; set; }

        public IDocumentOptions DefaultOptions
        {
            get { return this.defaultOptions ?? (this.defaultOptions = new DefaultDocumentOptions());}
        }

        public IDocumentOptions Options
        {
            // Unset or null options fall back to DefaultOptions, so readers never get null.
            get { return this.GetProperty(() => this.Options) ?? this.DefaultOptions; }
            set { this.SetProperty(() => this.Options, value); }
        }

        public Rect CalculateContentViewPort()
        {
            // The plain viewport sits at the origin, for example Rect(0, 0, 800, 600) for an
            // 800×600 view; decorators can override this.
            return new Rect(0, 0, this.ViewPortWidth, this.ViewPortHeight);
        }

        public void InvalidateContentViewPort()
        {
            this.ContentViewPort = Rect.Empty;
        }

        public void InvalidateMeasure()
        {
            // Dropped so the next read measures the current Document; the notification makes
            // ScrollableView refresh its scroll owner.
            this.linesInfo = null;
            this.RaisePropertyChanged(nameofLinesInfo);
        }

        public void InvalidateFormat()
        {
            try {
                // Public entry to the same suppressed reformat that an Options or Formatters
                // change performs.
                this.shouldRaiseContentChanged = false;
                this.Document = this.FormatContent(this.Content);
            } finally {
                this.shouldRaiseContentChanged = true;
            }
        }

        public void RegisterFormatter(IDocumentFormatter formatter)
        {
            // A new list each time gives SetProperty a changed reference, so Formatters is raised
            // and a reformat follows; duplicates are allowed and go last.
            var collection = new List<IDocumentFormatter>(this.Formatters ?? Enumerable.Empty<IDocumentFormatter>()) { formatter };
            this.Formatters = collection;
        }

        public void UnregisterFormatter(IDocumentFormatter formatter)
        {
            if(this.Formatters == null)
                return;
            // Remove drops only the first matching instance, and Formatters is reassigned only
            // when something was removed, so an unknown formatter causes no reformat.
            var formatters = new List<IDocumentFormatter>(this.Formatters ?? Enumerable.Empty<IDocumentFormatter>());
            if(formatters.Remove(formatter))
                this.Formatters = formatters;
        }

        public IDocument FormatContent(object content, CancellationToken token = default(CancellationToken))
        {
            // The default formatter from the decorator chain builds the base document using the
            // current Options.
            var document = this.Decorator.DefaultFormatter.GetDocument(content, this.Options);
            if(this.Formatters == null)
                return document;

            foreach(var formatter in this.Formatters) {
                // Checked before each formatter, so cancellation throws OperationCanceledException
                // between formatters, not inside one.
                token.ThrowIfCancellationRequested();
                // Supports is tested against the current document's content, which an earlier
                // formatter may have replaced. With [A, B], B checks the output of A whenever A
                // applied.
                if(!formatter.Supports(document.Content))
                    continue;
                document = formatter.GetDocument(document);
            }
            return document;
        }
    }
}

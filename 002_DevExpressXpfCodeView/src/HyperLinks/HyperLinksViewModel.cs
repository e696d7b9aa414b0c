/*
 * Adds hover hyperlinks to a decorated document view model. ShowLink asks the providers in order
 * for a link at a position and stores the first non-null one as ActiveLink. HideLink clears it,
 * and ExecuteLink runs it. Showing and executing are refused while the selection model has a
 * non-empty selection. A handler on this model's own PropertyChanged hides the link when a
 * non-empty selection appears or the content or document changes. The same handler switches the
 * cursor to a hand while a link is active.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.CodeView.Internal;
using DevExpress.Xpf.CodeView.Selection;
using DevExpress.Xpf.CodeView.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows.Input;

namespace DevExpress.Xpf.CodeView.HyperLinks {
    public class HyperLinksViewModel : DocumentViewModelDecorator, IHyperLinksViewModel {
        /// <summary>
        /// Names are taken from expressions, so the PropertyChanged handler compares against these
        /// instead of string literals.
        /// </summary>
        public static readonly string nameofProviders = ExpressionHelper.GetPropertyName<IHyperLinksViewModel, IEnumerable<IHyperLinkProvider>>(x => x.Providers);
        public static readonly string nameofActiveLink = ExpressionHelper.GetPropertyName<IHyperLinksViewModel, IHyperLink>(x => x.ActiveLink);
        public static readonly string nameofCursor = ExpressionHelper.GetPropertyName<IHyperLinksViewModel, Cursor>(x => x.Cursor);
        internal const int DefaultToolTipDelay = 500;
        /// <summary>
        /// Null means unset; the getter then returns DefaultToolTipDelay.
        /// </summary>
        int? delay;
        ICommand<int> showLink;
        ICommand hideLink;
        ICommand executeLink;
        IList<IHyperLinkProvider> providers;
        ISelectionViewModel SelectionModel { get { return DecoratedModel.GetDecorated<ISelectionViewModel>(); } }
        
        public HyperLinksViewModel(IDocumentViewModel modelForDecorate) : base(modelForDecorate) {
            Delay = DefaultToolTipDelay;
            providers = new List<IHyperLinkProvider>();
            this.PropertyChanged += HyperLinkViewModel_PropertyChanged;
        }
        private void HyperLinkViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            // A selection-end change hides the link only when the selection is now non-empty.
            if (e.PropertyName == SelectionViewModel.nameofSelectionEnd) {
                if (!SelectionModel.Selection.IsEmpty) {
                    HideLink.TryExecute(null);
                    return;
                }
            }
            if (e.PropertyName == DocumentViewModel.nameofContent || e.PropertyName == DocumentViewModel.nameofDocument) {
                HideLink.TryExecute(null);
                return;
            }
            if (e.PropertyName == nameofActiveLink)
                Cursor = ActiveLink != null ? Cursors.Hand : null;
        }
        public IHyperLink ActiveLink {
            get { return GetProperty(()=> ActiveLink); }
            protected set { SetProperty(()=> ActiveLink, value); }
        }
        public IEnumerable<IHyperLinkProvider> Providers {
            get { return providers; }
            // Assigned providers are copied into a new list, so later changes to the source
            // collection have no effect here.
            set { providers = value != null ? value.ToList() : null; }
        }
        public void Register(IHyperLinkProvider provider) {
            providers.Add(provider);
        }
        /// <summary>
        /// Cancellation is checked before each provider. The first provider returning a link ends
        /// the search. DoShowLink passes no token, so it is never cancelled.
        /// </summary>
        IHyperLink RequestLinkInternal(int pos, CancellationToken cancellationToken = default(CancellationToken)) {
            var context = new HyperLinkProviderContext(Document, pos, cancellationToken);
            foreach (var provider in Providers) {
                cancellationToken.ThrowIfCancellationRequested();
                IHyperLink link = provider.GetLink(context);
                if (link != null)
                    return link;
            }
            return null;
        }

        public int Delay {
            get { return delay.GetValueOrDefault(DefaultToolTipDelay); }
            set { delay = value; }
        }
        public ICommand<int> ShowLink {
            get { return showLink ?? (showLink = RelayCommandExt.Command<int>(DoShowLink, CanShowLink)); }
        }
        void DoShowLink(int position) {
            ActiveLink = RequestLinkInternal(position);
        }
        bool CanShowLink(int position) {
            // The position must lie inside the document span. A selection model that exists must
            // have an empty selection.
            return Document != null && Document.Span.Contains(position) && (SelectionModel == null || SelectionModel.Selection.IsEmpty);
        }
        public ICommand HideLink {
            get { return hideLink ?? (hideLink = RelayCommandExt.Command(DoHideLink, CanHideLink)); }
        }
        void DoHideLink(object arg) {
            ActiveLink = null;
        }
        bool CanHideLink(object arg) {
            // HideLink cannot run while no link is active.
            return ActiveLink != null;
        }
        public ICommand ExecuteLink {
            get { return executeLink ?? (executeLink = RelayCommandExt.Command(DoExecuteLink, CanExecuteLink)); }
        }
        void DoExecuteLink(object arg) {
            ActiveLink.Execute();
        }
        bool CanExecuteLink(object arg) {
            // Executing needs an active link and no non-empty selection, the same selection rule
            // as ShowLink.
            return ActiveLink != null && (SelectionModel == null || SelectionModel.Selection.IsEmpty);
        }
        public Cursor Cursor {
            get { return GetProperty(()=> Cursor); }
            private set { SetProperty(()=> Cursor, value); }
        }
    }
}

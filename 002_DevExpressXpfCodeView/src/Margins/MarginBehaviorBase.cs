/*
 * Base for behaviors that add margins to a DocumentView. On attach it makes sure the view's model
 * chain contains a MarginViewModel and its painter chain contains a MarginPainter. Each is created
 * only if missing, so several margin behaviors share them.
 */
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.CodeView.HyperLinks;
using DevExpress.Xpf.CodeView.View;
using DevExpress.Xpf.CodeView.ViewModel;
using DevExpress.Mvvm.UI.Interactivity;

namespace DevExpress.Xpf.CodeView.Margins {
    public abstract class MarginBehaviorBase : Behavior<DocumentView> {
        /// <summary>
        /// These flags record whether this behavior inserted each decorator, so detaching removes
        /// only what it added.
        /// </summary>
        bool shouldDetachModel;
        bool shouldDetachPainter;

        protected IMarginViewModel Model {
            get { return AssociatedObject.Model.GetDecorated<IMarginViewModel>(); }
        }
        MarginPainter Painter {
            get { return AssociatedObject.Painter.GetDecorated<MarginPainter>(); }
        }

        void AttachToView() {
            if (shouldDetachModel = (Model == null)) {
                AssociatedObject.Model = new MarginViewModel(AssociatedObject.Model);
            }
            if (shouldDetachPainter = (Painter == null)) {
                AssociatedObject.Painter = new MarginPainter(AssociatedObject.Painter);
            }
        }

        /// <summary>
        /// Replaces the view's model and painter with the objects the inserted decorators wrap.
        /// </summary>
        void DettachFromView() {
            if (shouldDetachModel) {
                AssociatedObject.Model = Model.DecoratedModel;
            }

            if (shouldDetachPainter) {
                AssociatedObject.Painter = Painter.DecoratedPainter;
            }
        }

        protected override void OnAttached() {
            base.OnAttached();
            AttachToView();
        }
        protected override void OnDetaching() {
            DettachFromView();
            base.OnDetaching();
        }
    }
}

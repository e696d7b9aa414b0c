/*
 * Painter decorator that shifts and clips document rendering into the content viewport, then draws
 * each margin in its own rectangle around it.
 */
using DevExpress.Xpf.CodeView.View;
using DevExpress.Xpf.CodeView.ViewModel;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.CodeView.Margins {
    public class MarginPainter : DocumentPainterDecorator {
        public MarginPainter(IDocumentPainter painterForDecorate)
            : base(painterForDecorate) {

        }

        IMarginViewModel MarginModel {
            get { return View.Model.GetDecorated<IMarginViewModel>(); }
        }

        /// <summary>
        /// The translation moves document drawing to the viewport's corner; the clip stays pushed
        /// until AfterRender pops it.
        /// </summary>
        public override void BeforeRender(DrawingContext dc, IDocument document) {
            base.BeforeRender(dc, document);
            var m = MarginModel;
            var r = m.ContentViewPort;

            Transform.Children.Add(new TranslateTransform(r.X, r.Y));
            dc.PushClip(new RectangleGeometry(r));
        }
        /// <summary>
        /// The first Pop removes the content clip so that margins can draw outside the viewport.
        /// Each margin gets a clip and a translation to its rectangle, so it draws from (0,0).
        /// Exceptions from Render are swallowed and both pushes are still popped, so the next
        /// margin still draws.
        /// </summary>
        public override void AfterRender() {
            DrawingContext dc = Context;
            dc.Pop();
            var model = MarginModel;
            foreach (var margin in model.Margins) {
                var rect = model.GetMarginRect(margin);
                try {
                    dc.PushClip(new RectangleGeometry(rect));
                    dc.PushTransform(new TranslateTransform(rect.X, rect.Y));
                    margin.Render(dc, rect.Size);
                }
                catch {
                }
                finally {
                    dc.Pop();
                    dc.Pop();
                }
            }
            base.AfterRender();
        }
    }
}

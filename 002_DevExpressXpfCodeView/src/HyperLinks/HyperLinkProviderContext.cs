/*
 * Carries the request a hyperlink provider receives: the document, the queried position and a
 * cancellation token, all fixed at construction. It also holds a property bag, created lazily, in
 * which callers can attach extra named values.
 */
using DevExpress.Xpf.CodeView.View;
using DevExpress.Xpf.CodeView.ViewModel;
using System.Collections.Generic;
using System.Threading;

namespace DevExpress.Xpf.CodeView.HyperLinks {
    public class HyperLinkProviderContext : IHyperLinkProviderContext {
        Dictionary<string, object> properties;

        public HyperLinkProviderContext(IDocument document, int pos, CancellationToken token = default(CancellationToken)) {
            CancellationToken = token;
            Position = pos;
            Document = document;
        }

        public CancellationToken CancellationToken { get; private set; }
        public IDocument Document { get; private set; }
        public int Position { get; private set; }

        /// <summary>
        /// The dictionary is created on the first write; writing an existing name overwrites its
        /// value instead of adding a duplicate.
        /// </summary>
        public void SetPropertyValue(string name, object value) {
            if (properties == null)
                properties = new Dictionary<string, object>();
            if (properties.ContainsKey(name))
                properties[name] = value;
            else
                properties.Add(name, value);
        }
        /// <summary>
        /// Until SetPropertyValue has been called there is no dictionary, so this returns false
        /// with a null value.
        /// </summary>
        public bool TryGetPropertyValue(string name, out object value) {
            value = null;
            return properties != null ? properties.TryGetValue(name, out value) : false;
        }
    }
}

// Stand-in for DevExpress.Utils.Localization: the string-table localizer and its provider, written from this repository's callers.
using System.Collections.Generic;

namespace DevExpress.Utils.Localization
{
    /// <summary>
    /// A table of display strings keyed by <typeparamref name="T"/>. A subclass fills it in
    /// <see cref="PopulateStringTable"/>; the table is built on first read, so a later
    /// <see cref="AddString"/> replaces an entry added earlier (M2XMessageBoxLocalizer calls the
    /// base first and then overrides Cancel, Yes and No).
    /// </summary>
    public abstract class XtraLocalizer<T>
    {
        private static DefaultActiveLocalizerProvider<T> activeProvider;

        private Dictionary<T, string> stringTable;

        /// <summary>
        /// The localizer registered through <see cref="SetActiveLocalizerProvider"/>, or null.
        /// </summary>
        public static XtraLocalizer<T> Active
        {
            get { return activeProvider?.GetActiveLocalizer(); }
        }

        public static void SetActiveLocalizerProvider(DefaultActiveLocalizerProvider<T> provider)
        {
            activeProvider = provider;
        }

        /// <summary>
        /// The string for <paramref name="id"/>, or null if the table has none.
        /// </summary>
        public string GetLocalizedString(T id)
        {
            if (stringTable == null)
            {
                stringTable = new Dictionary<T, string>();
                PopulateStringTable();
            }
            string text;
            return stringTable.TryGetValue(id, out text) ? text : null;
        }

        protected abstract void PopulateStringTable();

        protected void AddString(T id, string text)
        {
            stringTable[id] = text;
        }
    }

    /// <summary>
    /// Hands out one fixed localizer as the active one.
    /// </summary>
    public class DefaultActiveLocalizerProvider<T>
    {
        private readonly XtraLocalizer<T> localizer;

        public DefaultActiveLocalizerProvider(XtraLocalizer<T> localizer)
        {
            this.localizer = localizer;
        }

        public XtraLocalizer<T> GetActiveLocalizer()
        {
            return localizer;
        }
    }
}

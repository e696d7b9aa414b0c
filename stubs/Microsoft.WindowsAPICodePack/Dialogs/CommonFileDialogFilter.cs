// Stand-in for Microsoft.WindowsAPICodePack: a file type filter of the open dialog, written from this repository's callers.
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    /// <summary>
    /// A named list of file extensions. The list may be separated by commas or semicolons and each
    /// entry may be written as "png", ".png" or "*.png".
    /// </summary>
    public class CommonFileDialogFilter
    {
        private readonly string displayName;
        private readonly List<string> extensions;

        public CommonFileDialogFilter(string displayName, string extensionList)
        {
            this.displayName = displayName;
            extensions = (extensionList ?? string.Empty)
                .Split(new[] { ',', ';' })
                .Select(e => e.Trim().TrimStart('*').TrimStart('.'))
                .Where(e => e.Length > 0)
                .ToList();
        }

        /// <summary>
        /// The filter in the "Name (*.a;*.b)|*.a;*.b" form of Win32 and WinForms file dialogs. The
        /// display name is only text, so a "|" in it becomes a space; the pattern is made of the
        /// filter's own extensions.
        /// </summary>
        internal string ToFileDialogFilter()
        {
            string patterns = extensions.Count == 0 ? "*.*" : string.Join(";", extensions.Select(e => "*." + e));
            return string.Format("{0} ({1})|{1}", (displayName ?? string.Empty).Replace('|', ' '), patterns);
        }
    }
}

// Stand-in for DevExpress.Xpf.Core: SimpleButton, written from this repository's callers.
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
    /// <summary>
    /// A plain WPF button.
    /// </summary>
    public class SimpleButton : Button
    {
    }
}

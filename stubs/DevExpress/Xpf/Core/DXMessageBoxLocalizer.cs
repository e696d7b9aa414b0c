// Stand-in for DevExpress.Xpf.Core: the message-box button captions and their localizer, written from this repository's callers.
using DevExpress.Utils.Localization;

namespace DevExpress.Xpf.Core
{
    /// <summary>
    /// The message-box captions that the application replaces.
    /// </summary>
    public enum DXMessageBoxStringId
    {
        Cancel,
        Yes,
        No
    }

    /// <summary>
    /// The English captions of the message-box buttons; subclasses override them after calling
    /// <see cref="PopulateStringTable"/> of this class.
    /// </summary>
    public class DXMessageBoxLocalizer : XtraLocalizer<DXMessageBoxStringId>
    {
        protected override void PopulateStringTable()
        {
            AddString(DXMessageBoxStringId.Cancel, "Cancel");
            AddString(DXMessageBoxStringId.Yes, "Yes");
            AddString(DXMessageBoxStringId.No, "No");
        }
    }
}

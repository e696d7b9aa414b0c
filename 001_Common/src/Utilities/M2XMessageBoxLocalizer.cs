/*
 * Keeps DevExpress's default message-box strings, then sets the Cancel, Yes and No button captions
 * from this project's resources.
 */
using Common.Properties;
using DevExpress.Xpf.Core;

namespace Common.Utilities
{
   public class M2XMessageBoxLocalizer : DXMessageBoxLocalizer
   {
      protected override void PopulateStringTable()
      {
         base.PopulateStringTable();
         AddString(DXMessageBoxStringId.Cancel, Resources.Cancel);
         AddString(DXMessageBoxStringId.Yes, Resources.Yes);
         AddString(DXMessageBoxStringId.No, Resources.No);
      }
   }
}

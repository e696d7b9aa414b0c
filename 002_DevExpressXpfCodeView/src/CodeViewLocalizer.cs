/*
 * Supplies the CodeView's user-facing strings through the DevExpress localizer framework. It holds
 * a built-in table of English defaults for the context-menu commands, a static lookup that goes
 * through whichever localizer is active, and a resource-file variant that reads the same ids.
 */
using System.Reflection;
using System.Resources;
using DevExpress.Utils.Localization;
using DevExpress.Utils.Localization.Internal;

namespace DevExpress.Xpf.CodeView {
	public class CodeViewLocalizer : XtraLocalizer<CodeViewStringId> {
		/// <summary>
		/// Runs once before the type is first used, so GetString works with no setup: it registers
		/// the built-in table as the default active localizer.
		/// </summary>
		static CodeViewLocalizer() {
			SetActiveLocalizerProvider(new DefaultActiveLocalizerProvider<CodeViewStringId>(CreateDefaultLocalizer()));
		}
		public static new XtraLocalizer<CodeViewStringId> Active { get { return XtraLocalizer<CodeViewStringId>.Active; } set { XtraLocalizer<CodeViewStringId>.Active = value; } }
		public static XtraLocalizer<CodeViewStringId> CreateDefaultLocalizer() { return new CodeViewLocalizer(); }
		public static string GetString(CodeViewStringId id) { return Active.GetLocalizedString(id); }
		public override XtraLocalizer<CodeViewStringId> CreateResXLocalizer() { return new CodeViewLocalizer() ; }
		protected override void PopulateStringTable() {
			AddString(CodeViewStringId.ContextMenu_Cut, "Cut");
			AddString(CodeViewStringId.ContextMenu_Copy, "Copy");
			AddString(CodeViewStringId.ContextMenu_Paste, "Paste");
			AddString(CodeViewStringId.ContextMenu_SelectAll, "Select All");
		}
	}

	public class CodeViewResXLocalizer : DevExpress.Xpf.Core.DXResXLocalizer<CodeViewStringId> {
		protected CodeViewResXLocalizer()
			: base(new CodeViewLocalizer()) {
		}
		/// <summary>
		/// Loads the strings from resources embedded in this assembly under the given base name.
		/// </summary>
		protected override ResourceManager CreateResourceManagerCore() {
			return new ResourceManager(@"DevExpress.Xpf.CodeView.CodeView.LocalizationRes", typeof(CodeViewResXLocalizer).Assembly);
		}
	}
}

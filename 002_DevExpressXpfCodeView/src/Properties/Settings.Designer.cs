using System.CodeDom.Compiler;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DevExpress.Xpf.CodeView.Properties {
	[
	GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.3.0.0")
	]
	internal sealed partial class Settings : System.Configuration.ApplicationSettingsBase {
		/// <summary>
		/// Synchronized returns a wrapper that serializes access from several threads.
		/// </summary>
		private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
		public static Settings Default {
			get {
				return defaultInstance;
			}
		}
	}
}

using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.CodeView.Properties {
	[
	GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0"),
	DebuggerNonUserCodeAttribute,
	CompilerGeneratedAttribute
	]
	internal class Resources {

		private static System.Resources.ResourceManager resourceMan;

		private static System.Globalization.CultureInfo resourceCulture;

		internal Resources() {
		}

		[
		EditorBrowsableAttribute(EditorBrowsableState.Advanced)
		]
		internal static System.Resources.ResourceManager ResourceManager {
			get {
				if((resourceMan == null)) {
					System.Resources.ResourceManager temp = new System.Resources.ResourceManager("DevExpress.Xpf.CodeView.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[
		EditorBrowsableAttribute(EditorBrowsableState.Advanced)
		]
		internal static System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
	}
}

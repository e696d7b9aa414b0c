// Stand-in for Caliburn.Micro: the XAML namespace of the WPF platform part, written from this repository's callers.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://www.caliburnproject.org", "Caliburn.Micro")]

// Stand-in for Caliburn.Micro: TypeMappingConfiguration and ViewModelLocator.ConfigureTypeMappings, written from this repository's callers.
namespace Caliburn.Micro
{
    /// <summary>
    /// The sub-namespaces that hold views and view models, e.g. Map2x.ViewModels.XViewModel is
    /// shown by Map2x.Views.XView.
    /// </summary>
    public class TypeMappingConfiguration
    {
        public string DefaultSubNamespaceForViews { get; set; } = "Views";

        public string DefaultSubNamespaceForViewModels { get; set; } = "ViewModels";
    }

    /// <summary>
    /// Keeps the mapping for the view-to-view-model direction; nothing here looks a view model up
    /// from a view, so the configuration is only stored.
    /// </summary>
    public static class ViewModelLocator
    {
        internal static TypeMappingConfiguration Configuration { get; private set; } = new TypeMappingConfiguration();

        public static void ConfigureTypeMappings(TypeMappingConfiguration config)
        {
            Configuration = config;
        }
    }
}

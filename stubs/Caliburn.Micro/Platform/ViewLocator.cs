// Stand-in for Caliburn.Micro: ViewLocator, the ViewModels->Views naming rule, written from this repository's callers.
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Caliburn.Micro
{
    /// <summary>
    /// Finds the view of a view model by name: the view-model sub-namespace becomes the view
    /// sub-namespace and a trailing "Model" is dropped (IntersectionEditor.ViewModels.MapViewModel
    /// -> IntersectionEditor.Views.MapView). With a context the view name is the context itself in
    /// the mapped namespace (context "EditSegmentAttributeXYView" ->
    /// IntersectionEditor.Views.EditSegmentAttributeXYView). A view that is not found is a TextBlock
    /// saying "Cannot find view for ...".
    /// </summary>
    public static class ViewLocator
    {
        private static TypeMappingConfiguration configuration = new TypeMappingConfiguration();

        public static void ConfigureTypeMappings(TypeMappingConfiguration config)
        {
            configuration = config ?? new TypeMappingConfiguration();
        }

        /// <summary>
        /// Creates the view for a view-model type (model type, where it is shown, context).
        /// Replaceable; the replacement may call the previous value.
        /// </summary>
        public static Func<Type, DependencyObject, object, UIElement> LocateForModelType = (modelType, displayLocation, context) =>
        {
            string viewTypeName = GetViewTypeName(modelType, context);
            Type viewType = AssemblySource.FindType(viewTypeName) ?? modelType.Assembly.GetType(viewTypeName);
            if (viewType == null)
            {
                return new TextBlock { Text = string.Format("Cannot find view for {0}.", modelType.FullName) };
            }
            return GetOrCreateViewType(viewType);
        };

        /// <summary>
        /// The view for a view model: its earlier view for the context when that view is not shown
        /// elsewhere (and is no window, which cannot be shown again once closed), or else a new one
        /// from LocateForModelType.
        /// </summary>
        public static Func<object, DependencyObject, object, UIElement> LocateForModel = (model, displayLocation, context) =>
        {
            if (model is ViewAware viewAware
                && viewAware.GetView(context) is FrameworkElement cached
                && !(cached is Window)
                && (cached.Parent == null || ReferenceEquals(cached.Parent, displayLocation)))
            {
                return cached;
            }
            return LocateForModelType(model.GetType(), displayLocation, context);
        };

        /// <summary>
        /// Creates an instance of the view type and runs its InitializeComponent (for XAML views
        /// without code-behind; a second call does nothing).
        /// </summary>
        public static UIElement GetOrCreateViewType(Type viewType)
        {
            if (viewType.IsInterface || viewType.IsAbstract || !typeof(UIElement).IsAssignableFrom(viewType))
            {
                return new TextBlock { Text = string.Format("Cannot create {0}.", viewType.FullName) };
            }
            var view = (UIElement)Activator.CreateInstance(viewType);
            MethodInfo initialize = viewType.GetMethod("InitializeComponent", BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            initialize?.Invoke(view, null);
            return view;
        }

        private static string GetViewTypeName(Type modelType, object context)
        {
            string viewNamespace = string.Join(".", (modelType.Namespace ?? string.Empty).Split('.')
                .Select(part => part == configuration.DefaultSubNamespaceForViewModels ? configuration.DefaultSubNamespaceForViews : part));

            string viewName;
            if (context != null)
            {
                viewName = context.ToString();
            }
            else
            {
                viewName = modelType.Name;
                if (viewName.EndsWith("Model", StringComparison.Ordinal))
                {
                    viewName = viewName.Substring(0, viewName.Length - "Model".Length);
                }
            }
            return string.IsNullOrEmpty(viewNamespace) ? viewName : viewNamespace + "." + viewName;
        }
    }
}

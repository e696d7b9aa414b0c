// Stand-in for Caliburn.Micro: ViewModelBinder, binding a view to its view model, written from this repository's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Caliburn.Micro
{
    /// <summary>
    /// Binds a view to its view model: sets the DataContext, applies the naming conventions and
    /// tells a Screen about its view (OnViewAttached at once, OnViewLoaded on the view's first
    /// Loaded, OnViewReady after its first layout pass), so GetView() returns the view.
    /// Conventions for named elements of the view:
    /// a ContentControl named like a view-model property that holds a screen shows that screen's
    /// view (View.Model bound to the property); a button named like a public parameterless
    /// view-model method calls it when clicked.
    /// </summary>
    public static class ViewModelBinder
    {
        private static readonly DependencyProperty BoundModelProperty = DependencyProperty.RegisterAttached(
            "BoundModel", typeof(object), typeof(ViewModelBinder), new PropertyMetadata(null));

        public static void Bind(object viewModel, DependencyObject view, object context)
        {
            if (ReferenceEquals(view.GetValue(BoundModelProperty), viewModel))
            {
                return;
            }
            view.SetValue(BoundModelProperty, viewModel);

            if (view is FrameworkElement element)
            {
                element.DataContext = viewModel;
                ApplyConventions(viewModel, element);
            }

            if (viewModel is ViewAware viewAware)
            {
                viewAware.AttachView(view, context);
                if (view is FrameworkElement frameworkElement)
                {
                    HookLifecycle(viewAware, frameworkElement);
                }
            }
        }

        private static void HookLifecycle(ViewAware viewAware, FrameworkElement view)
        {
            if (view.IsLoaded)
            {
                viewAware.RaiseViewLoaded(view);
                viewAware.RaiseViewReady(view);
                return;
            }

            RoutedEventHandler loaded = null;
            loaded = (sender, e) =>
            {
                view.Loaded -= loaded;
                viewAware.RaiseViewLoaded(view);
            };
            view.Loaded += loaded;

            EventHandler layoutUpdated = null;
            layoutUpdated = (sender, e) =>
            {
                view.LayoutUpdated -= layoutUpdated;
                viewAware.RaiseViewReady(view);
            };
            view.LayoutUpdated += layoutUpdated;
        }

        private static void ApplyConventions(object viewModel, FrameworkElement view)
        {
            if (viewModel == null)
            {
                return;
            }
            Type viewModelType = viewModel.GetType();

            foreach (FrameworkElement element in GetNamedElements(view))
            {
                if (element is ButtonBase button)
                {
                    MethodInfo method = viewModelType.GetMethod(element.Name, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
                    if (method != null && button.Command == null && Message.GetAttach(button) == null)
                    {
                        button.Click += (sender, e) => Invoke(method, viewModel, new object[0]);
                    }
                }
                else if (element is ContentControl contentControl)
                {
                    PropertyInfo property = viewModelType.GetProperty(element.Name, BindingFlags.Public | BindingFlags.Instance);
                    if (property != null && property.GetIndexParameters().Length == 0
                        && HoldsScreen(property, viewModel)
                        && contentControl.ReadLocalValue(View.ModelProperty) == DependencyProperty.UnsetValue)
                    {
                        BindingOperations.SetBinding(contentControl, View.ModelProperty, new Binding(element.Name));
                    }
                }
            }
        }

        /// <summary>
        /// True when the property is typed as a screen, or is typed loosely (object or an
        /// interface) and now holds one.
        /// </summary>
        private static bool HoldsScreen(PropertyInfo property, object viewModel)
        {
            if (typeof(ViewAware).IsAssignableFrom(property.PropertyType))
            {
                return true;
            }
            if (property.PropertyType != typeof(object) && !property.PropertyType.IsInterface)
            {
                return false;
            }
            return property.GetValue(viewModel) is ViewAware;
        }

        /// <summary>
        /// The elements named in the view's own XAML (its name scope).
        /// </summary>
        private static IEnumerable<FrameworkElement> GetNamedElements(FrameworkElement view)
        {
            var nameScope = NameScope.GetNameScope(view) as IEnumerable<KeyValuePair<string, object>>;
            if (nameScope == null)
            {
                return Enumerable.Empty<FrameworkElement>();
            }
            return nameScope.Select(pair => pair.Value).OfType<FrameworkElement>().ToList();
        }

        internal static object Invoke(MethodInfo method, object target, object[] arguments)
        {
            try
            {
                return method.Invoke(target, arguments);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }
}

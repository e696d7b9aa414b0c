// Stand-in for Caliburn.Micro: the View.Model and View.Context attached properties, written from this repository's callers.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Caliburn.Micro
{
    /// <summary>
    /// <c>cal:View.Model="{Binding X}"</c> on a ContentControl shows the view of the view model X
    /// (found by ViewLocator and bound by ViewModelBinder); <c>cal:View.Context</c> picks another
    /// view of it.
    /// </summary>
    public static class View
    {
        public static readonly DependencyProperty ModelProperty = DependencyProperty.RegisterAttached(
            "Model", typeof(object), typeof(View), new PropertyMetadata(null, OnModelChanged));

        public static readonly DependencyProperty ContextProperty = DependencyProperty.RegisterAttached(
            "Context", typeof(object), typeof(View), new PropertyMetadata(null, OnContextChanged));

        public static object GetModel(DependencyObject d)
        {
            return d.GetValue(ModelProperty);
        }

        public static void SetModel(DependencyObject d, object value)
        {
            d.SetValue(ModelProperty, value);
        }

        public static object GetContext(DependencyObject d)
        {
            return d.GetValue(ContextProperty);
        }

        public static void SetContext(DependencyObject d, object value)
        {
            d.SetValue(ContextProperty, value);
        }

        private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Show(d, e.NewValue, GetContext(d));
        }

        private static void OnContextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            object model = GetModel(d);
            if (model != null)
            {
                Show(d, model, e.NewValue);
            }
        }

        private static void Show(DependencyObject host, object model, object context)
        {
            UIElement view = null;
            if (model != null)
            {
                view = ViewLocator.LocateForModel(model, host, context);
                ViewModelBinder.Bind(model, view, context);
            }

            // Only a ContentControl or ContentPresenter host takes the view here, and any other
            // host throws; Caliburn.Micro instead sets whatever content property the host's
            // ContentProperty attribute names, so a host such as a Border also works there.
            if (host is ContentControl contentControl)
            {
                contentControl.Content = view;
            }
            else if (host is ContentPresenter contentPresenter)
            {
                contentPresenter.Content = view;
            }
            else
            {
                throw new InvalidOperationException(string.Format("View.Model needs a ContentControl, not a {0}.", host.GetType().Name));
            }
        }
    }
}

// Stand-in for Caliburn.Micro: the action of a Message.Attach message, written from this repository's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Media;
using TriggerAction = System.Windows.Interactivity.TriggerAction;

namespace Caliburn.Micro
{
    /// <summary>
    /// Calls a method on the DataContext of the element (or, when that has no such method, of the
    /// nearest parent element whose DataContext has it). Arguments: $eventArgs (the trigger's
    /// parameter), $dataContext, $source and $this (the element), or literals ('text', 12, true,
    /// enum names) converted to the parameter types.
    /// </summary>
    internal sealed class ActionMessage : TriggerAction
    {
        public string MethodName { get; set; }

        public List<string> Parameters { get; } = new List<string>();

        /// <summary>
        /// No Can-prefixed guard is checked here, so the element is never disabled; Caliburn.Micro
        /// checks a CanMethod guard property or method first.
        /// </summary>
        protected override void Invoke(object parameter)
        {
            DependencyObject element = AssociatedObject;
            foreach (object target in GetDataContexts(element))
            {
                MethodInfo method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .FirstOrDefault(m => m.Name == MethodName && m.GetParameters().Length == Parameters.Count);
                if (method == null)
                {
                    continue;
                }
                ParameterInfo[] parameterInfos = method.GetParameters();
                var arguments = new object[parameterInfos.Length];
                for (int i = 0; i < arguments.Length; i++)
                {
                    arguments[i] = ResolveArgument(Parameters[i], parameterInfos[i].ParameterType, parameter, element);
                }
                ViewModelBinder.Invoke(method, target, arguments);
                return;
            }
            throw new InvalidOperationException(string.Format("No target found for method {0} with {1} argument(s).", MethodName, Parameters.Count));
        }

        private static IEnumerable<object> GetDataContexts(DependencyObject element)
        {
            var seen = new HashSet<object>();
            for (DependencyObject current = element; current != null; current = GetParent(current))
            {
                object dataContext = (current as FrameworkElement)?.DataContext ?? (current as FrameworkContentElement)?.DataContext;
                if (dataContext != null && seen.Add(dataContext))
                {
                    yield return dataContext;
                }
            }
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            DependencyObject parent = LogicalTreeHelper.GetParent(element);
            if (parent == null && element is Visual)
            {
                parent = VisualTreeHelper.GetParent(element);
            }
            return parent;
        }

        private static object ResolveArgument(string text, Type parameterType, object eventArgs, DependencyObject element)
        {
            // Only these four special values are known here; Caliburn.Micro also has $view and
            // $executionContext.
            switch (text.ToLowerInvariant())
            {
                case "$eventargs":
                    return eventArgs;
                case "$datacontext":
                    return (element as FrameworkElement)?.DataContext ?? (element as FrameworkContentElement)?.DataContext;
                case "$source":
                case "$this":
                    return element;
            }

            // Any other text is taken as a literal; in Caliburn.Micro a bare element name,
            // optionally followed by a property, is bound to that element's value.
            string literal = text;
            if (literal.Length >= 2 && (literal[0] == '\'' || literal[0] == '"') && literal[literal.Length - 1] == literal[0])
            {
                literal = literal.Substring(1, literal.Length - 2);
            }
            if (parameterType == typeof(string) || parameterType == typeof(object))
            {
                return literal;
            }
            if (parameterType.IsEnum)
            {
                return Enum.Parse(parameterType, literal, true);
            }
            return TypeDescriptor.GetConverter(parameterType).ConvertFrom(null, CultureInfo.InvariantCulture, literal);
        }
    }
}

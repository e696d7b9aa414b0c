// Stand-in for Caliburn.Micro: the Message.Attach attached property, written from this repository's callers.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interactivity;
using TriggerBase = System.Windows.Interactivity.TriggerBase;
using TriggerCollection = System.Windows.Interactivity.TriggerCollection;

namespace Caliburn.Micro
{
    /// <summary>
    /// <c>cal:Message.Attach="[Event Click] = [Action Save]"</c>: adds the parsed triggers (see
    /// <see cref="Parser"/>) to the element's Interaction.Triggers; changing the text replaces them.
    /// </summary>
    public static class Message
    {
        public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached(
            "Attach", typeof(string), typeof(Message), new PropertyMetadata(null, OnAttachChanged));

        private static readonly DependencyProperty MessageTriggersProperty = DependencyProperty.RegisterAttached(
            "MessageTriggers", typeof(List<TriggerBase>), typeof(Message), new PropertyMetadata(null));

        public static string GetAttach(DependencyObject d)
        {
            return (string)d.GetValue(AttachProperty);
        }

        public static void SetAttach(DependencyObject d, string value)
        {
            d.SetValue(AttachProperty, value);
        }

        private static void OnAttachChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TriggerCollection triggers = Interaction.GetTriggers(d);
            if (d.GetValue(MessageTriggersProperty) is List<TriggerBase> previous)
            {
                foreach (TriggerBase trigger in previous)
                {
                    triggers.Remove(trigger);
                }
            }

            var created = new List<TriggerBase>(Parser.Parse(d, (string)e.NewValue));
            foreach (TriggerBase trigger in created)
            {
                triggers.Add(trigger);
            }
            d.SetValue(MessageTriggersProperty, created);
        }
    }
}

// Stand-in for Caliburn.Micro: Parser, which turns Message.Attach text into triggers and actions, written from this repository's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Interactivity;
using EventTrigger = System.Windows.Interactivity.EventTrigger;
using TriggerBase = System.Windows.Interactivity.TriggerBase;

namespace Caliburn.Micro
{
    /// <summary>
    /// Parses message text such as <c>[Event MouseDoubleClick] = [Action Edit($dataContext)]</c>,
    /// <c>[Key Enter] = [Action Ok]</c> or several of them separated by ';'. A message without
    /// "=" (just the action) uses the element's Click event.
    /// </summary>
    public static class Parser
    {
        /// <summary>
        /// Creates the trigger for the trigger text (null when the message names no trigger).
        /// Replaceable: the bootstrapper adds "[Key X]" and "[Gesture X]" and hands the rest to the
        /// previous value, which understands "[Event Name]".
        /// </summary>
        public static Func<DependencyObject, string, TriggerBase> CreateTrigger = (target, triggerText) =>
        {
            // With no trigger text this stub always uses the Click event. Caliburn.Micro instead
            // asks the convention registered for the element's type for its default trigger, which
            // is not Click for every element.
            if (triggerText == null)
            {
                return new EventTrigger("Click");
            }
            string[] parts = triggerText.Replace("[", string.Empty).Replace("]", string.Empty)
                .Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 2 && parts[0] == "Event")
            {
                return new EventTrigger(parts[1]);
            }
            throw new FormatException(string.Format("Unknown trigger \"{0}\".", triggerText));
        };

        internal static IEnumerable<TriggerBase> Parse(DependencyObject target, string text)
        {
            var triggers = new List<TriggerBase>();
            if (string.IsNullOrWhiteSpace(text))
            {
                return triggers;
            }
            foreach (string messageText in SplitTopLevel(text, ';'))
            {
                if (string.IsNullOrWhiteSpace(messageText))
                {
                    continue;
                }
                int equals = IndexOfTopLevel(messageText, '=');
                string triggerText = equals < 0 ? null : messageText.Substring(0, equals).Trim();
                string actionText = (equals < 0 ? messageText : messageText.Substring(equals + 1)).Trim();

                TriggerBase trigger = CreateTrigger(target, triggerText);
                trigger.Actions.Add(CreateAction(actionText));
                triggers.Add(trigger);
            }
            return triggers;
        }

        /// <summary>
        /// "[Action Method(arg1, arg2)]" or "Method" -> an action calling Method with those arguments.
        /// </summary>
        private static ActionMessage CreateAction(string actionText)
        {
            string text = actionText.Trim();
            if (text.StartsWith("[", StringComparison.Ordinal) && text.EndsWith("]", StringComparison.Ordinal))
            {
                text = text.Substring(1, text.Length - 2).Trim();
            }
            if (text.StartsWith("Action ", StringComparison.Ordinal))
            {
                text = text.Substring("Action ".Length).Trim();
            }

            var action = new ActionMessage();
            int open = text.IndexOf('(');
            if (open < 0)
            {
                action.MethodName = text;
                return action;
            }
            int close = text.LastIndexOf(')');
            if (close < open)
            {
                throw new FormatException(string.Format("Missing ')' in \"{0}\".", actionText));
            }
            action.MethodName = text.Substring(0, open).Trim();
            string arguments = text.Substring(open + 1, close - open - 1);
            if (!string.IsNullOrWhiteSpace(arguments))
            {
                action.Parameters.AddRange(SplitTopLevel(arguments, ',').Select(argument => argument.Trim()));
            }
            return action;
        }

        /// <summary>
        /// Splits at the separator where it is outside brackets, parentheses and quotes.
        /// </summary>
        private static IEnumerable<string> SplitTopLevel(string text, char separator)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            int depth = 0;
            char quote = '\0';
            foreach (char c in text)
            {
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                }
                else if (c == '[' || c == '(')
                {
                    depth++;
                }
                else if (c == ']' || c == ')')
                {
                    depth--;
                }
                else if (c == separator && depth == 0)
                {
                    parts.Add(current.ToString());
                    current.Clear();
                    continue;
                }
                current.Append(c);
            }
            parts.Add(current.ToString());
            return parts;
        }

        private static int IndexOfTopLevel(string text, char wanted)
        {
            int depth = 0;
            char quote = '\0';
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                }
                else if (c == '[' || c == '(')
                {
                    depth++;
                }
                else if (c == ']' || c == ')')
                {
                    depth--;
                }
                else if (c == wanted && depth == 0)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}

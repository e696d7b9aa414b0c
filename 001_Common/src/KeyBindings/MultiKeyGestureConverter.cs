/*
 * Parses gesture text into a MultiKeyGesture in two levels: the text is split on commas into
 * sequences, and each sequence is split on '+' into parts. Modifier words are OR-ed into that
 * sequence's Modifiers, and every other part is parsed as a Key and appended in text order. For
 * example, "Ctrl+K, Ctrl+C" yields two sequences, each holding Control and one key.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;

namespace Common.KeyBindings
{
    /// <summary>
    /// Converts text such as "Ctrl+S" or "Ctrl+K, Ctrl+C" into a <see cref="MultiKeyGesture"/>.
    /// Sequences are separated by commas and keys by '+'; Ctrl, Shift, Alt and Win are modifiers,
    /// every other part is a <see cref="Key"/> name (case-insensitive). An unknown name throws.
    /// </summary>
    public class MultiKeyGestureConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only strings are handled here; any other source type is left to the base
            // TypeConverter.
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(value is string text))
            {
                // The base TypeConverter throws NotSupportedException for a source it cannot
                // convert.
                return base.ConvertFrom(context, culture, value);
            }

            var gesture = new MultiKeyGesture();
            // RemoveEmptyEntries drops empty pieces, so a trailing comma adds no sequence, and
            // empty text gives a gesture with no sequences.
            foreach (var sequenceText in text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var sequence = new KeySequence();
                foreach (var part in sequenceText.Split(new[] { '+' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // The part is trimmed and lower-cased, so " CTRL " matches too. A repeated
                    // modifier only ORs the same flag again.
                    switch (part.Trim().ToLowerInvariant())
                    {
                        case "ctrl":
                        case "control":
                            sequence.Modifiers |= ModifierKeys.Control;
                            break;
                        case "shift":
                            sequence.Modifiers |= ModifierKeys.Shift;
                            break;
                        case "alt":
                            sequence.Modifiers |= ModifierKeys.Alt;
                            break;
                        case "win":
                        case "windows":
                            sequence.Modifiers |= ModifierKeys.Windows;
                            break;
                        default:
                            // The third argument makes parsing ignore case, so "f5" and "F5" give
                            // the same Key.
                            sequence.Keys.Add((Key)Enum.Parse(typeof(Key), part.Trim(), true));
                            break;
                    }
                }
                // A sequence is added even when it has only modifiers; for example, "Ctrl" gives
                // Control with an empty Keys list.
                gesture.KeySequences.Add(sequence);
            }
            return gesture;
        }
    }
}

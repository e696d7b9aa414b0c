using System.Collections.Generic;
using System.Windows.Input;

namespace Common.KeyBindings
{
    /// <summary>
    /// A key gesture made of one or more key sequences, e.g. "Ctrl+K, Ctrl+C" has two sequences.
    /// </summary>
    public class MultiKeyGesture
    {
        public IList<KeySequence> KeySequences { get; } = new List<KeySequence>();
    }

    /// <summary>
    /// The keys pressed together with one set of modifiers, e.g. "Ctrl+S".
    /// </summary>
    public class KeySequence
    {
        public ModifierKeys Modifiers { get; set; }

        public IList<Key> Keys { get; } = new List<Key>();
    }
}

// Stand-in for the HotkeyListener library, which no package registry serves: only the members
// Galleto calls. A Hotkey is a key with its modifiers, read from text such as "Control + Shift + A"
// (Windows Forms key names joined by " + "), and compared by value.
using System;
using System.Windows.Forms;

namespace WK.Libraries.HotkeyListenerNS
{
    /// <summary>
    /// A key combination: one key and the Control, Shift and Alt modifiers.
    /// </summary>
    public class Hotkey
    {
        public Hotkey(string hotkey)
        {
            foreach (var part in hotkey.Split('+'))
            {
                var name = part.Trim();
                if (name.Length == 0) continue;

                var key = (Keys)Enum.Parse(typeof(Keys), name, true);

                if (key is Keys.Control or Keys.Shift or Keys.Alt)
                {
                    Modifiers |= key;
                }
                else
                {
                    KeyCode = key;
                }
            }

            if (KeyCode == Keys.None)
            {
                throw new ArgumentException($"'{hotkey}' names no key besides its modifiers.", nameof(hotkey));
            }
        }

        internal Keys KeyCode { get; }

        internal Keys Modifiers { get; }

        public override string ToString()
        {
            var text = "";
            if (Modifiers.HasFlag(Keys.Control)) text += "Control + ";
            if (Modifiers.HasFlag(Keys.Shift)) text += "Shift + ";
            if (Modifiers.HasFlag(Keys.Alt)) text += "Alt + ";
            return text + KeyCode;
        }

        public override bool Equals(object obj) =>
            obj is Hotkey other && other.KeyCode == KeyCode && other.Modifiers == Modifiers;

        public override int GetHashCode() => (int)(KeyCode | Modifiers);

        public static bool operator ==(Hotkey left, Hotkey right) =>
            left is null ? right is null : left.Equals(right);

        public static bool operator !=(Hotkey left, Hotkey right) => !(left == right);
    }
}

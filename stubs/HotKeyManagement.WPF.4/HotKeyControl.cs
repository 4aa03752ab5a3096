// Stand-in for the HotKeyManagement.WPF.4 library, which no package registry serves: only the
// members Galleto calls. HotKeyControl records the key combination pressed in it as text such as
// "Control + Shift + A" (Windows Forms key names, the text HotkeyListener's Hotkey parses).
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

namespace BondTech.HotKeyManagement.WPF._4
{
    /// <summary>
    /// A text box that shows the pressed key combination instead of typed text.
    /// </summary>
    public class HotKeyControl : TextBox
    {
        public HotKeyControl()
        {
            IsReadOnly = true;
            IsReadOnlyCaretVisible = false;
        }

        /// <summary>
        /// Raised once a combination with a non-modifier key has been pressed.
        /// </summary>
        public event EventHandler<HotKeyIsSetEventArgs> HotKeyIsSet;

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            e.Handled = true;

            var key = e.Key == Key.System ? e.SystemKey : e.Key;

            if (key is Key.LeftCtrl or Key.RightCtrl or Key.LeftShift or Key.RightShift or Key.LeftAlt
                or Key.RightAlt or Key.LWin or Key.RWin or Key.None)
            {
                return;
            }

            var parts = new List<string>();
            var modifiers = Keyboard.Modifiers;

            if (modifiers.HasFlag(ModifierKeys.Control)) parts.Add("Control");
            if (modifiers.HasFlag(ModifierKeys.Shift)) parts.Add("Shift");
            if (modifiers.HasFlag(ModifierKeys.Alt)) parts.Add("Alt");

            parts.Add(((System.Windows.Forms.Keys)KeyInterop.VirtualKeyFromKey(key)).ToString());

            var shortcut = string.Join(" + ", parts);
            Text = shortcut;
            HotKeyIsSet?.Invoke(this, new HotKeyIsSetEventArgs(shortcut));
        }
    }

    /// <summary>
    /// Carries the recorded combination.
    /// </summary>
    public class HotKeyIsSetEventArgs : EventArgs
    {
        public HotKeyIsSetEventArgs(string shortcut)
        {
            Shortcut = shortcut;
        }

        public string Shortcut { get; }
    }
}

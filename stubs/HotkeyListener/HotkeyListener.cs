// Stand-in for the HotkeyListener library, which no package registry serves: only the members
// Galleto calls. It registers each added hotkey system-wide with Win32 RegisterHotKey on a hidden
// message-only window and raises HotkeyPressed when Windows reports one (WM_HOTKEY).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WK.Libraries.HotkeyListenerNS
{
    /// <summary>
    /// Listens for global hotkeys. Create it on a thread with a message loop (the UI thread).
    /// </summary>
    public class HotkeyListener
    {
        private const int WmHotkey = 0x0312;
        private const uint ModAlt = 0x1;
        private const uint ModControl = 0x2;
        private const uint ModShift = 0x4;
        private const uint ModNoRepeat = 0x4000;

        private readonly Dictionary<int, Hotkey> _registered = new Dictionary<int, Hotkey>();
        private readonly MessageWindow _window;
        private int _nextId = 1;

        public HotkeyListener()
        {
            _window = new MessageWindow(this);
        }

        public event EventHandler<HotkeyEventArgs> HotkeyPressed;

        /// <summary>
        /// Registers the hotkey; an equal one already added is left as it is.
        /// </summary>
        /// <exception cref="InvalidOperationException">Windows refused it, e.g. another program holds it.</exception>
        public void Add(Hotkey hotkey)
        {
            if (hotkey == null || _registered.ContainsValue(hotkey)) return;

            var modifiers = ModNoRepeat;
            if (hotkey.Modifiers.HasFlag(Keys.Alt)) modifiers |= ModAlt;
            if (hotkey.Modifiers.HasFlag(Keys.Control)) modifiers |= ModControl;
            if (hotkey.Modifiers.HasFlag(Keys.Shift)) modifiers |= ModShift;

            var id = _nextId++;
            if (!RegisterHotKey(_window.Handle, id, modifiers, (uint)hotkey.KeyCode))
            {
                throw new InvalidOperationException(
                    $"The hotkey {hotkey} could not be registered (error {Marshal.GetLastWin32Error()}).");
            }

            _registered[id] = hotkey;
        }

        /// <summary>
        /// Unregisters the hotkey; null or one that was not added is a no-op.
        /// </summary>
        public void Remove(Hotkey hotkey)
        {
            if (hotkey == null) return;

            foreach (var id in _registered.Where(pair => pair.Value == hotkey).Select(pair => pair.Key).ToList())
            {
                UnregisterHotKey(_window.Handle, id);
                _registered.Remove(id);
            }
        }

        private void OnHotkey(int id)
        {
            if (_registered.TryGetValue(id, out var hotkey))
            {
                HotkeyPressed?.Invoke(this, new HotkeyEventArgs(hotkey));
            }
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        /// <summary>
        /// A hidden message-only window (parent HWND_MESSAGE) that receives WM_HOTKEY.
        /// </summary>
        private sealed class MessageWindow : NativeWindow
        {
            private readonly HotkeyListener _listener;

            public MessageWindow(HotkeyListener listener)
            {
                _listener = listener;
                CreateHandle(new CreateParams { Parent = new IntPtr(-3) });
            }

            protected override void WndProc(ref Message m)
            {
                if (m.Msg == WmHotkey)
                {
                    _listener.OnHotkey(m.WParam.ToInt32());
                }

                base.WndProc(ref m);
            }
        }
    }

    /// <summary>
    /// Carries the hotkey that was pressed.
    /// </summary>
    public class HotkeyEventArgs : EventArgs
    {
        public HotkeyEventArgs(Hotkey hotkey)
        {
            Hotkey = hotkey;
        }

        public Hotkey Hotkey { get; }
    }
}

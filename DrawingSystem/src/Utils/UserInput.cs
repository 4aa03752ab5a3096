/*
 * Turns a WPF key into the character that the current keyboard layout and modifier state would
 * type, using three user32 calls. GetCharFromKey maps the key to a virtual key and a scan code,
 * snapshots the thread's key states so that Shift and Caps Lock count, and lets ToUnicode write
 * the result.
 */
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Input;

namespace DrawingSystem.Utils
{
    public static class UserInput
    {
        [DllImport("user32.dll")]
        public static extern int ToUnicode(
            uint wVirtKey,
            uint wScanCode,
            byte[] lpKeyState,
            [Out, MarshalAs(UnmanagedType.LPWStr)]
            StringBuilder pwszBuff,
            int cchBuff,
            uint wFlags);

        [DllImport("user32.dll")]
        public static extern bool GetKeyboardState(byte[] lpKeyState);

        [DllImport("user32.dll")]
        public static extern uint MapVirtualKey(uint uCode, MapType uMapType);

        public static string GetCharFromKey(Key key)
        {
            char? ch = null;
            int virtualKey = KeyInterop.VirtualKeyFromKey(key);
            var keyboardState = new byte[256];
            GetKeyboardState(keyboardState);

            uint scanCode = MapVirtualKey((uint)virtualKey, MapType.MAPVK_VK_TO_VSC);
            var stringBuilder = new StringBuilder(2);

            // ToUnicode returns -1 for a dead key and 0 for no translation, and both give null. A
            // result of 1 or more keeps only the first character of the 2-slot buffer.
            switch (ToUnicode((uint)virtualKey, scanCode, keyboardState, stringBuilder, stringBuilder.Capacity, 0))
            {
                case -1:
                    break;
                case 0:
                    break;
                case 1:
                    {
                        ch = stringBuilder[0];
                        break;
                    }
                default:
                    {
                        ch = stringBuilder[0];
                        break;
                    }
            }
            if (ch != null)
            {
                return new string((char)ch, 1);
            }
            else
            {
                return null;
            }
        }
    }
}

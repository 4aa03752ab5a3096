using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Native
{
    /// <summary>
    /// Win32 calls on screens and top-level windows: DPI, the window under the mouse, foreground,
    /// click-through, position and size.
    /// </summary>
    public static class WindowManagement
    {
        private const int GwlExStyle = -20;
        private const int WsExTransparent = 0x00000020;
        private const uint MonitorDefaultToNearest = 2;
        private const int DwmwaExtendedFrameBounds = 9;
        private const int DwmwaCloaked = 14;

        /// <summary>
        /// The kind of DPI asked of GetDpiForMonitor.
        /// </summary>
        public enum DpiType
        {
            Effective = 0,
            Angular = 1,
            Raw = 2
        }

        /// <summary>
        /// Win32 RECT in screen pixels. As a struct it compares by its four edges.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Rect
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        private static readonly uint CurrentProcessId = (uint)Process.GetCurrentProcess().Id;

        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        /// <summary>
        /// Rectangles of the visible top-level windows of other programs, top of the Z-order
        /// first, as found by the last GetWindowRectUnderMouse.
        /// </summary>
        public static List<Rect> WindowRects { get; private set; } = new List<Rect>();

        /// <summary>
        /// Titles of the windows in WindowRects, at the same indexes.
        /// </summary>
        public static List<string> WindowTitles { get; private set; } = new List<string>();

        /// <summary>
        /// DPI of the given screen (96 when the system cannot tell, before Windows 8.1).
        /// </summary>
        public static void GetDpi(Screen screen, DpiType dpiType, out uint dpiX, out uint dpiY)
        {
            var point = new System.Drawing.Point(screen.Bounds.Left + 1, screen.Bounds.Top + 1);
            var monitor = MonitorFromPoint(point, MonitorDefaultToNearest);

            try
            {
                if (GetDpiForMonitor(monitor, dpiType, out dpiX, out dpiY) == 0)
                {
                    return;
                }
            }
            catch (DllNotFoundException)
            {
                // Windows 7 has no shcore.dll: the system DPI of 96 below is assumed.
            }

            dpiX = 96;
            dpiY = 96;
        }

        /// <summary>
        /// Finds the topmost visible window of another program under the mouse and refreshes
        /// WindowRects and WindowTitles. Returns false (rect and handle untouched) when there is none.
        /// </summary>
        public static bool GetWindowRectUnderMouse(ref Rect rect, ref IntPtr hWnd)
        {
            var rects = new List<Rect>();
            var titles = new List<string>();
            var handles = new List<IntPtr>();

            EnumWindows((handle, lParam) =>
            {
                if (!IsWindowVisible(handle) || IsIconic(handle) || IsCloaked(handle))
                {
                    return true;
                }

                GetWindowThreadProcessId(handle, out var processId);
                if (processId == CurrentProcessId)
                {
                    return true;
                }

                var windowRect = GetVisibleRect(handle);
                if (windowRect.right <= windowRect.left || windowRect.bottom <= windowRect.top)
                {
                    return true;
                }

                rects.Add(windowRect);
                titles.Add(GetWindowTitle(handle));
                handles.Add(handle);
                return true;
            }, IntPtr.Zero);

            WindowRects = rects;
            WindowTitles = titles;

            var mouse = Cursor.Position;
            for (var i = 0; i < rects.Count; i++)
            {
                if (mouse.X >= rects[i].left && mouse.X < rects[i].right &&
                    mouse.Y >= rects[i].top && mouse.Y < rects[i].bottom)
                {
                    rect = rects[i];
                    hWnd = handles[i];
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Brings the window to the front and gives it the keyboard focus.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Lets mouse clicks pass through the window to the windows below it. The window must be
        /// layered (WPF: AllowsTransparency="True").
        /// </summary>
        public static void MakeClickThrough(IntPtr hWnd)
        {
            var extendedStyle = GetWindowLong(hWnd, GwlExStyle);
            SetWindowLong(hWnd, GwlExStyle, extendedStyle | WsExTransparent);
        }

        /// <summary>
        /// Makes the window receive mouse clicks again.
        /// </summary>
        public static void MakeNonClickThrough(IntPtr hWnd)
        {
            var extendedStyle = GetWindowLong(hWnd, GwlExStyle);
            SetWindowLong(hWnd, GwlExStyle, extendedStyle & ~WsExTransparent);
        }

        /// <summary>
        /// The window's bounds in screen pixels.
        /// </summary>
        public static System.Drawing.Rectangle GetWindowRectangle(IntPtr hWnd)
        {
            GetWindowRect(hWnd, out var rect);
            return System.Drawing.Rectangle.FromLTRB(rect.left, rect.top, rect.right, rect.bottom);
        }

        /// <summary>
        /// Moves and resizes the window, in screen pixels.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool MoveWindow(IntPtr hWnd, int x, int y, int nWidth, int nHeight,
            [MarshalAs(UnmanagedType.Bool)] bool bRepaint);

        /// <summary>
        /// The bounds as drawn on screen (without the invisible resize borders of Windows 10),
        /// or GetWindowRect where DWM cannot tell (composition off on Windows 7).
        /// </summary>
        private static Rect GetVisibleRect(IntPtr hWnd)
        {
            if (DwmGetWindowAttribute(hWnd, DwmwaExtendedFrameBounds, out Rect rect, Marshal.SizeOf<Rect>()) == 0)
            {
                return rect;
            }

            GetWindowRect(hWnd, out var windowRect);
            return windowRect;
        }

        /// <summary>
        /// True for windows that DWM keeps hidden though they are "visible" (e.g. suspended store apps).
        /// </summary>
        private static bool IsCloaked(IntPtr hWnd)
        {
            return DwmGetWindowAttribute(hWnd, DwmwaCloaked, out int cloaked, sizeof(int)) == 0 && cloaked != 0;
        }

        private static string GetWindowTitle(IntPtr hWnd)
        {
            var length = GetWindowTextLength(hWnd);
            var title = new StringBuilder(length + 1);
            GetWindowText(hWnd, title, title.Capacity);
            return title.ToString();
        }

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromPoint(System.Drawing.Point pt, uint dwFlags);

        [DllImport("shcore.dll")]
        private static extern int GetDpiForMonitor(IntPtr hMonitor, DpiType dpiType, out uint dpiX, out uint dpiY);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool IsIconic(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowTextLength(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetWindowRect(IntPtr hWnd, out Rect lpRect);

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("dwmapi.dll")]
        private static extern int DwmGetWindowAttribute(IntPtr hWnd, int dwAttribute, out Rect pvAttribute, int cbAttribute);

        [DllImport("dwmapi.dll")]
        private static extern int DwmGetWindowAttribute(IntPtr hWnd, int dwAttribute, out int pvAttribute, int cbAttribute);
    }
}

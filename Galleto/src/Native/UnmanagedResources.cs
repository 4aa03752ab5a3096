using System;
using System.Runtime.InteropServices;

namespace Native
{
    /// <summary>
    /// Frees GDI objects created for interop (e.g. Bitmap.GetHbitmap).
    /// </summary>
    public static class UnmanagedResources
    {
        /// <summary>
        /// Deletes a GDI object (bitmap, brush, pen...) and frees its system resources.
        /// </summary>
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteObject(IntPtr hObject);
    }
}

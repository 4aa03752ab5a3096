/*
 * Converts images between WPF BitmapSource and System.Drawing types and icons, re-labels a
 * bitmap's DPI for the primary screen, resizes, reads a single pixel, and finds which screen holds
 * a point. Icon, ToBitmapSource and ResizeImage dispose the object they are given, so callers must
 * not use it afterwards. Conversions through a GDI bitmap handle delete that handle in a finally
 * block once WPF has its own copy of the pixels. BitmapSources are frozen before use so they can
 * be read across threads.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Native;
using Color = System.Windows.Media.Color;
using Image = System.Drawing.Image;
using Point = System.Drawing.Point;
using Size = System.Windows.Size;

namespace Galleto.ExtensionsMethods
{
    public static class Graphic
    {
        /// <summary>
        /// Copies the pixels into a new bitmap labelled with the primary screen's effective DPI, so
        /// its size in device-independent units fits that screen. Example: 200x100 pixels at 144
        /// DPI shows as about 133x67 units instead of 200x100 at 96.
        /// </summary>
        public static BitmapSource NormalizeDpiBitmapSource(this BitmapSource source)
        {
            if (source == null) return null;
            source?.Freeze();

            WindowManagement.GetDpi(System.Windows.Forms.Screen.PrimaryScreen, WindowManagement.DpiType.Effective, out var dpix, out var dpiy);
            // The pixels are copied as Bgra32, as they are labelled below.
            if (source.Format != PixelFormats.Bgra32)
                source = new FormatConvertedBitmap(source, PixelFormats.Bgra32, null, 0);
            var width = source.PixelWidth;
            var height = source.PixelHeight;
            // Four bytes per Bgra32 pixel, so a 200-pixel row takes 800 bytes and 100 rows take
            // 80,000.
            var stride = width * 4;
            var pixelArr = new byte[stride * height];
            source.CopyPixels(pixelArr, stride, 0);
            return BitmapSource.Create(width, height, dpix, dpiy, PixelFormats.Bgra32, null, pixelArr, stride);
        }

        /// <summary>
        /// The icon is disposed in the finally block, the intermediate bitmap by its using
        /// declaration.
        /// </summary>
        public static BitmapSource ToImageSource(this System.Drawing.Icon icon)
        {
            using var bmp = icon.ToBitmap();
            var hBitmap = bmp.GetHbitmap();
            try
            {
                // CreateBitmapSourceFromHBitmap copies the pixels, so the handle can be deleted
                // right after.
                return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                icon.Dispose();
                UnmanagedResources.DeleteObject(hBitmap);
            }
        }

        public static ImageSource ToImageSource(this System.Drawing.Bitmap bmp)
        {
            var hBitmap = bmp.GetHbitmap();
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                UnmanagedResources.DeleteObject(hBitmap);
            }
        }

        public static ImageSource ToImageSource(this Image image)
        {
            using var memory = new MemoryStream();
            image.Save(memory, System.Drawing.Imaging.ImageFormat.Bmp);
            memory.Seek(0, SeekOrigin.Begin);
            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            // OnLoad reads the whole stream during EndInit, so the image stays usable after the
            // stream is disposed on return.
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImage.StreamSource = memory;
            bitmapImage.EndInit();
            return bitmapImage;
        }

        public static byte[] ToByteArray(this Image img)
        {
            using var ms = new MemoryStream();
            // PNG encoding keeps the alpha channel in the returned bytes.
            img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            return ms.ToArray();
        }

        /// <summary>
        /// Disposes the bitmap it is given and fixes the result at 96 DPI.
        /// </summary>
        public static BitmapSource ToBitmapSource(this System.Drawing.Bitmap bitmap)
        {
            using var bmpDisposable = bitmap;
            // The pixels are read as 32-bit ARGB whatever the bitmap's format, which is the layout
            // of Bgra32.
            var bitmapdata = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            {
                // BitmapSource.Create copies from Scan0, so the bits may be unlocked and the
                // bitmap disposed afterwards.
                var source = BitmapSource.Create(bitmapdata.Width,
                    bitmapdata.Height,
                    96,
                    96,
                    PixelFormats.Bgra32,
                    BitmapPalettes.WebPalette,
                    bitmapdata.Scan0,
                    bitmapdata.Stride * bitmapdata.Height,
                    bitmapdata.Stride);
                source?.Freeze();

                bitmap.UnlockBits(bitmapdata);

                bitmap?.Dispose();

                return source;
            }
        }

        public static System.Drawing.Bitmap BitmapSourceToBitmap(this BitmapSource source)
        {
            source?.Freeze();
            if (source.Format != PixelFormats.Bgra32)
                source = new FormatConvertedBitmap(source, PixelFormats.Bgra32, null, 0);

            var width = source.PixelWidth;
            var height = source.PixelHeight;
            // Bgra32 gives (32 + 7) / 8 = 4 bytes per pixel, so a 10-pixel row takes 40 bytes.
            var stride = width * ((source.Format.BitsPerPixel + 7) / 8);
            var ptr = IntPtr.Zero;

            try
            {
                ptr = Marshal.AllocHGlobal(height * stride);
                source.CopyPixels(new Int32Rect(0, 0, width, height), ptr, height * stride, stride);
                // This bitmap only wraps the unmanaged buffer, so it is copied before the finally
                // block frees that buffer.
                using var bitmap = new System.Drawing.Bitmap(width, height, stride, System.Drawing.Imaging.PixelFormat.Format32bppArgb, ptr);
                return new System.Drawing.Bitmap(bitmap);
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }
        }

        public static System.Drawing.Bitmap BitmapFromSource(this BitmapSource bitmapsource)
        {
            bitmapsource?.Freeze();

            System.Drawing.Bitmap bitmap;
            using (var outStream = new MemoryStream())
            {
                // Round-trips through BMP bytes in memory.
                var enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapsource));
                enc.Save(outStream);
                // A copy, since a bitmap read from a stream needs that stream as long as it lives.
                using (var streamBitmap = new System.Drawing.Bitmap(outStream))
                    bitmap = new System.Drawing.Bitmap(streamBitmap);
            }
            return bitmap;
        }

        /// <summary>
        /// Disposes the source image at return and stretches it to exactly width by height without
        /// keeping the aspect ratio, e.g. 400x300 to 100x100. The resolution is copied from the
        /// source.
        /// </summary>
        public static System.Drawing.Bitmap ResizeImage(this Image image, int width, int height)
        {
            using var img = image;
            var destImage = new System.Drawing.Bitmap(width, height);

            destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (var graphics = System.Drawing.Graphics.FromImage(destImage))
            {
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                graphics.DrawImage(image, 0, 0, destImage.Width, destImage.Height);
            }

            return destImage;
        }

        /// <summary>
        /// Reads one pixel; the formats handled store blue first except Rgb24. Any other format
        /// returns a default Color with all channels zero.
        /// </summary>
        public static Color GetPixelColor(this BitmapSource bitmap, int x = 0, int y = 0)
        {
            bitmap?.Freeze();

            var result = new Color();
            if (bitmap == null) return result;

            if (bitmap.Format == PixelFormats.Bgr24 || bitmap.Format == PixelFormats.Bgr32)
            {
                // 3 bytes for Bgr24 and 4 for Bgr32, whose fourth byte is ignored.
                var pixels = new byte[bitmap.Format.BitsPerPixel / 8];
                bitmap.CopyPixels(new Int32Rect(x, y, 1, 1), pixels, pixels.Length, 0);
                result = Color.FromRgb(pixels[2], pixels[1], pixels[0]);
            }
            if (bitmap.Format == PixelFormats.Bgra32)
            {
                var pixels = new byte[4];
                bitmap.CopyPixels(new Int32Rect(x, y, 1, 1), pixels, pixels.Length, 0);
                result = Color.FromArgb(pixels[3], pixels[2], pixels[1], pixels[0]);
            }
            if (bitmap.Format == PixelFormats.Rgb24)
            {
                var pixels = new byte[bitmap.Format.BitsPerPixel / 8];
                bitmap.CopyPixels(new Int32Rect(x, y, 1, 1), pixels, pixels.Length, 0);
                result = Color.FromRgb(pixels[0], pixels[1], pixels[2]);
            }

            return result;
        }

        /// <summary>
        /// Returns the zero-based index of the first screen whose bounds contain the point, e.g. 1
        /// for a point on the second of two screens. A point on no screen also gives 0.
        /// </summary>
        public static int ConvertMousePointToScreenIndex(this Point mousePoint)
        {
            for (var i = 1; i <= System.Windows.Forms.Screen.AllScreens.Length; i++)
            {
                if (System.Windows.Forms.Screen.AllScreens[i - 1].Bounds.Contains(mousePoint))
                {
                    return i - 1;
                }
            }

            return 0;
        }
    }
}

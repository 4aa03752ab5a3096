/*
 * Reads the system DPI and rebuilds any bitmap not at 96 DPI as a 96-DPI Bgra32 bitmap with the
 * same pixels, so its size in DIPs matches its pixel size.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DrawingSystem.Utils
{
    public class DpiConverter
    {
        public static readonly int actualDpi = GetActualDpi();

        public static int GetActualDpi()
        {
            // DpiX is a non-public static property of SystemParameters, so it is reached by
            // reflection.
            var dpiProperty = typeof(SystemParameters).GetProperty("DpiX", BindingFlags.NonPublic | BindingFlags.Static);
            return (int)dpiProperty.GetValue(null, null);
        }

        public BitmapSource Convert(BitmapSource source)
        {
            int width = source.PixelWidth;
            int height = source.PixelHeight;

            // Width and Height are in DIPs, so they equal the pixel counts only at 96 DPI. For
            // example, 100 pixels at 48 DPI are 200 DIPs and get converted.
            if (source.Width == width && source.Height == height)
                return source;

            if (source.Format != PixelFormats.Bgra32)
                source = new FormatConvertedBitmap(source, PixelFormats.Bgra32, null, 0);

            byte[] pixels = new byte[width * height * 4];
            source.CopyPixels(pixels, width * 4, 0);

            return BitmapSource.Create(width, height, 96, 96, PixelFormats.Bgra32, BitmapPalettes.WebPalette, pixels, width * 4);
        }
    }
}

/*
 * Converts between WPF bitmaps, flat BGRA byte arrays and PixelColor grids indexed [row, column].
 * The byte arrays hold 4 bytes per pixel in rows of width * 4 bytes with no padding. It also flips
 * rows and fills alpha bytes. ClipboardHelper, ROIHelper and BlurHelper build on these routines.
 */
using DrawingSystem.Entities;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;

namespace DrawingSystem.Utils
{
    public static class PixelsHelper
    {
        public static PixelColor[,] FromByteArray(byte[] pixels, int width, int height)
        {
            var source = new PixelColor[height, width];

            // Pixel (i, j) starts at byte (i * width + j) * 4, and its bytes are read as blue,
            // green, red, alpha.
            for (int i = 0; i < height; i++)
                for (int j = 0; j < width; j++)
                    source[i, j] = new PixelColor
                    {
                        Blue = pixels[(i * width + j) * 4],
                        Green = pixels[(i * width + j) * 4 + 1],
                        Red = pixels[(i * width + j) * 4 + 2],
                        Alpha = pixels[(i * width + j) * 4 + 3]
                    };

            return source;
        }

        /// <summary>
        /// Copies the grid's memory directly, so the byte order follows PixelColor's field layout.
        /// The grid must hold at least width * height pixels.
        /// </summary>
        public static byte[] ToByteArray(PixelColor[,] pixels, int width, int height)
        {
            var array = new byte[width * height * 4];
            unsafe
            {
                fixed (PixelColor* src = &pixels[0, 0])
                    Marshal.Copy(new System.IntPtr(src), array, 0, array.Length);
            }
            return array;
        }

        public static byte[] GetPixelsAsByteArray(BitmapSource source)
        {
            // Conversion to Bgra32 guarantees 4 bytes per pixel, so the stride width * 4 has no
            // padding.
            if (source.Format != System.Windows.Media.PixelFormats.Bgra32)
                source = new FormatConvertedBitmap(source, System.Windows.Media.PixelFormats.Bgra32, null, 0);
            var width = source.PixelWidth;
            var height = source.PixelHeight;
            var bits = new byte[width * height * 4];
            source.CopyPixels(bits, width * 4, 0);
            return bits;
        }

        /// <summary>
        /// width counts 4-byte units per row, so a caller can pass stride / 4 to flip padded rows.
        /// Row y goes to row height - y - 1, and bytes past width * height * 4 are not copied.
        /// </summary>
        public static byte[] FlipVertically(byte[] src, int width, int height)
        {
            var flipped = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
            {
                int invertedY = height - y - 1;
                int srcRowIndex = y * width * 4;
                int dstRowIndex = invertedY * width * 4;
                System.Array.Copy(src, srcRowIndex, flipped, dstRowIndex, width * 4);
            }
            return flipped;
        }

        /// <summary>
        /// stride here is the step between alpha bytes, which is 4 for BGRA. The array is changed
        /// in place and then returned.
        /// </summary>
        public static byte[] SetFullAlpha(byte[] data, int stride)
        {
            for (int i = 3; i < data.Length; i += stride)
                data[i] = 255;

            return data;
        }
    }
}

/*
 * Copies images to and from the system clipboard. PutImage stores one image in three forms: as a
 * WPF bitmap, as a PNG stream named "PNG", and as a bottom-up 32-bit DIB built by ConvertToDib.
 * GetImage reads them back in the order PNG, then DIB (parsed by ImageFromClipboardDib), then the
 * plain bitmap format. PixelsHelper supplies the BGRA bytes, row flipping and alpha filling, and
 * ArrayUtils reads and writes the little-endian header fields. Both public entry points swallow
 * every exception: PutImage then just returns, and GetImage returns null.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

namespace DrawingSystem.Utils
{
    public static class ClipboardHelper
    {
        public static void PutImage(BitmapSource source)
        {
            try
            {
                DataObject data = new DataObject();

                PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
                pngEncoder.Frames.Add(BitmapFrame.Create(source));

                using (MemoryStream bitmapMs = new MemoryStream())
                using (MemoryStream pngMs = new MemoryStream())
                {
                    // With autoConvert true, the bitmap may be offered in formats converted from
                    // it. The PNG and DIB streams are stored only as given.
                    data.SetData(DataFormats.Bitmap, source, true);
                    pngEncoder.Save(pngMs);
                    data.SetData("PNG", pngMs, false);

                    byte[] dibData = ConvertToDib(source);
                    bitmapMs.Write(dibData, 0, dibData.Length);
                    data.SetData(DataFormats.Dib, bitmapMs, false);

                    // Because copy is true, the data is placed on the clipboard before the using
                    // blocks dispose the streams, and it stays available after the application
                    // exits.
                    Clipboard.SetDataObject(data, true);
                }
            }
            catch { }
        }

        public static BitmapSource GetImage()
        {
            try
            {
                // Only a DataObject is read; any other clipboard object gives null.
                if (!(Clipboard.GetDataObject() is DataObject data))
                    return null;

                if (data.GetDataPresent("PNG", false))
                    using (var mstream = data.GetData("PNG", false) as MemoryStream)
                        if (mstream != null)
                        {
                            // OnLoad decodes the whole stream now, so the frame stays usable after
                            // the using block disposes the stream. Freeze lets other threads use
                            // it.
                            PngBitmapDecoder pngDecoder = new PngBitmapDecoder(mstream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                            mstream.Flush();
                            var bitmapFrame = pngDecoder.Frames.First();
                            bitmapFrame.Freeze();
                            return bitmapFrame;
                        }

                if (data.GetDataPresent(DataFormats.Dib, false))
                    using (var dib = data.GetData(DataFormats.Dib, false) as MemoryStream)
                        if (dib != null)
                            return ImageFromClipboardDib(dib.ToArray());

                // The plain bitmap format is tried last. Its alpha bytes are set to 255 so the
                // result is opaque, and its stride is width * 4 because GetPixelsAsByteArray
                // returns unpadded Bgra32 rows.
                if (data.GetDataPresent(DataFormats.Bitmap, false))
                {
                    var bmpSource = data.GetData(DataFormats.Bitmap, false) as BitmapSource;
                    if (bmpSource != null)
                    {
                        var pixels = PixelsHelper.GetPixelsAsByteArray(bmpSource);
                        var width = bmpSource.PixelWidth;
                        var height = bmpSource.PixelHeight;
                        pixels = PixelsHelper.SetFullAlpha(pixels, 4);
                        return BitmapSource.Create(width, height, 96, 96, System.Windows.Media.PixelFormats.Bgra32, BitmapPalettes.WebPalette, pixels, width * 4);
                    }
                }

                return null;
            }
            catch { return null; }
        }

        /// <summary>
        /// Builds a 40-byte BITMAPINFOHEADER, then three 4-byte colour masks, then the pixel rows.
        /// A positive height means rows are stored bottom-up, which is why the BGRA rows are
        /// flipped first. Header bytes 24 to 39 stay zero.
        /// </summary>
        private static byte[] ConvertToDib(BitmapSource source)
        {
            var pixels = PixelsHelper.GetPixelsAsByteArray(source);
            var width = source.PixelWidth;
            var height = source.PixelHeight;
            pixels = PixelsHelper.FlipVertically(pixels, width, height);

            int dibHeaderSize = 40;
            int totalSize = dibHeaderSize + 12 + pixels.Length;

            var dibData = new byte[totalSize];

            // DIB header
            ArrayUtils.WriteIntToByteArray(dibData, 0, 4, true, (uint)dibHeaderSize);
            ArrayUtils.WriteIntToByteArray(dibData, 4, 4, true, (uint)width);
            ArrayUtils.WriteIntToByteArray(dibData, 8, 4, true, (uint)height);
            // The header declares one colour plane and 32 bits per pixel. Compression 3 means bit
            // fields, which tells readers that the masks follow the header.
            ArrayUtils.WriteIntToByteArray(dibData, 12, 2, true, 1);
            ArrayUtils.WriteIntToByteArray(dibData, 14, 2, true, 32);
            ArrayUtils.WriteIntToByteArray(dibData, 16, 4, true, 3);
            ArrayUtils.WriteIntToByteArray(dibData, 20, 4, true, (uint)pixels.Length);

            // Цветовая маска
            ArrayUtils.WriteIntToByteArray(dibData, dibHeaderSize, 4, true, 0x00FF0000); // Red
            // Read as little-endian values, these masks pick bytes 2, 1 and 0 of each pixel, which
            // are red, green and blue in the BGRA order of the copied pixels.
            ArrayUtils.WriteIntToByteArray(dibData, dibHeaderSize + 4, 4, true, 0x0000FF00); // Green
            ArrayUtils.WriteIntToByteArray(dibData, dibHeaderSize + 8, 4, true, 0x000000FF); // Blue

            // Пиксели после маски
            Array.Copy(pixels, 0, dibData, dibHeaderSize + 12, pixels.Length);

            return dibData;
        }

        /// <summary>
        /// Accepts only a 40-byte header with one plane, and either no compression or bit fields.
        /// With bit fields, the data must be 32-bit and carry exactly the masks that ConvertToDib
        /// writes. Anything else, or any exception while reading, returns null.
        /// </summary>
        public static BitmapSource ImageFromClipboardDib(byte[] dibBytes)
        {
            if (dibBytes == null || dibBytes.Length < 4)
                return null;

            try
            {
                // Читаем размер заголовка
                int dibHeaderSize = (int)ArrayUtils.ReadIntFromByteArray(dibBytes, 0, 4, true);

                if (dibHeaderSize != 40)
                    return null;

                var dibHeader = new byte[40];
                Array.Copy(dibBytes, dibHeader, 40);

                int pixelStart = dibHeaderSize;

                int width = (int)ArrayUtils.ReadIntFromByteArray(dibHeader, 4, 4, true);
                int height = (int)ArrayUtils.ReadIntFromByteArray(dibHeader, 8, 4, true);
                int colorPlaneCount = (short)ArrayUtils.ReadIntFromByteArray(dibHeader, 12, 2, true);
                int bitsPerPixel = (short)ArrayUtils.ReadIntFromByteArray(dibHeader, 14, 2, true);
                int compression = (int)ArrayUtils.ReadIntFromByteArray(dibHeader, 16, 4, true);

                if (colorPlaneCount != 1 || (compression != 0 && compression != 3))
                    return null;

                // With bit fields, the three 4-byte masks sit between the header and the pixels.
                if (compression == 3)
                    pixelStart += 12;

                if (dibBytes.Length < pixelStart)
                    return null;

                var pixelData = new byte[dibBytes.Length - pixelStart];
                Array.Copy(dibBytes, pixelStart, pixelData, 0, pixelData.Length);

                // Each row is padded to a multiple of 4 bytes. For example, 24 bits with width 3
                // is 72 bits, or 9 bytes, giving a stride of 12.
                int stride = (((bitsPerPixel * width + 7) / 8) + 3) / 4 * 4;

                if (compression == 3)
                {
                    uint red = ArrayUtils.ReadIntFromByteArray(dibBytes, dibHeaderSize, 4, true);
                    uint green = ArrayUtils.ReadIntFromByteArray(dibBytes, dibHeaderSize + 4, 4, true);
                    uint blue = ArrayUtils.ReadIntFromByteArray(dibBytes, dibHeaderSize + 8, 4, true);

                    if (bitsPerPixel != 32 || red != 0xFF0000 || green != 0xFF00 || blue != 0xFF)
                        return null;
                }

                // Whole rows of stride bytes are flipped, so 24-bit rows keep their padding.
                pixelData = PixelsHelper.FlipVertically(pixelData, stride / 4, height);
                // The fourth byte of an uncompressed 32-bit pixel is unused, so the pixel is made
                // opaque, as from the bitmap format.
                if (bitsPerPixel == 32 && compression == 0)
                    pixelData = PixelsHelper.SetFullAlpha(pixelData, 4);

                // 24-bit data maps to Bgr24; every other bit depth that gets this far is read as
                // Bgra32.
                var format = bitsPerPixel == 24 ? System.Windows.Media.PixelFormats.Bgr24 : System.Windows.Media.PixelFormats.Bgra32;
                return BitmapSource.Create(width, height, 96, 96, format, BitmapPalettes.WebPalette, pixelData, stride);
            }
            catch
            {
                return null;
            }
        }
    }
}

/*
 * Pixelates a BGRA image. The image is cut into 20-pixel square blocks, and each block is
 * overwritten with the average colour of its pixels in the PixelColor grid inherited from
 * ROIHelper. The grid is then turned back into bytes. Blocks at the right and bottom edges are
 * trimmed to fit the image, and fully transparent pixels count as white in the colour average.
 */
using DrawingSystem.Entities;

namespace DrawingSystem.Utils
{
    public class BlurHelper : ROIHelper
    {
        private const int PIX_SIZE = 20;

        public BlurHelper(byte[] pixels, int width, int height) : base(pixels, width, height)
        { }

        public byte[] Blur()
        {
            // The +1 adds a partial block at the edge. For example, width 45 gives x = 0, 20 and
            // 40, with the last block 5 wide. Width 40 gives a last block 0 wide, which Pixelize
            // rejects so nothing is written.
            for (int i = 0; i < width / PIX_SIZE + 1; i++)
                for (int j = 0; j < height / PIX_SIZE + 1; j++)
                {
                    var x = i * PIX_SIZE;
                    var y = j * PIX_SIZE;

                    var w = PIX_SIZE;
                    var h = PIX_SIZE;
                    if (x + w > width)
                        w = width - x;
                    if (y + h > height)
                        h = height - y;

                    var roi = GetROI(x, y, w, h);
                    var blurPixel = Pixelize(roi, w, h);
                    if (blurPixel.HasValue)
                        PutBlur(blurPixel.Value, x, y, w, h);
                }

            return ToByteArray();
        }

        /// <summary>
        /// Fills the block with one colour in the shared grid that ToByteArray later reads.
        /// </summary>
        private void PutBlur(PixelColor pix, int x, int y, int w, int h)
        {
            for (int i = 0; i < h; i++)
                for (int j = 0; j < w; j++)
                    source[i + y, j + x] = pix;
        }

        /// <summary>
        /// Returns null for an empty block. The roi is indexed [row, column], hence src[j, i].
        /// </summary>
        private PixelColor? Pixelize(PixelColor[,] src, int w, int h)
        {
            if (w == 0 || h == 0)
                return null;

            long sr = 0;
            long sg = 0;
            long sb = 0;
            long sa = 0;
            int count = w * h;

            for (int i = 0; i < w; i++)
                for (int j = 0; j < h; j++)
                {
                    var pix = src[j, i];

                    // A transparent pixel adds white to the colour sums but 0 to alpha. For
                    // example, one transparent pixel and one opaque pixel with red 200 average to
                    // red 227 and alpha 127.
                    if (pix.Alpha == 0)
                    {
                        sr += 255;
                        sg += 255;
                        sb += 255;
                    }
                    else
                    {
                        sr += pix.Red;
                        sg += pix.Green;
                        sb += pix.Blue;
                    }

                    sa += pix.Alpha;
                }

            // Integer division truncates each average, and the results fit in a byte because every
            // sum is at most 255 times count.
            return new PixelColor
            {
                Red = (byte)(sr / count),
                Green = (byte)(sg / count),
                Blue = (byte)(sb / count),
                Alpha = (byte)(sa / count)
            };
        }
    }
}

/*
 * Holds an image as a PixelColor grid built from BGRA bytes. Subclasses such as BlurHelper copy
 * rectangular regions out of it and back in, then turn the grid back into bytes.
 */
using DrawingSystem.Entities;

namespace DrawingSystem.Utils
{
    public class ROIHelper
    {
        protected PixelColor[,] source;
        protected int width;
        protected int height;

        public ROIHelper(byte[] pixels, int width, int height)
        {
            this.width = width;
            this.height = height;
            source = PixelsHelper.FromByteArray(pixels, width, height);
        }

        /// <summary>
        /// Copies the h by w block whose top-left is (x, y). The block is not clipped, so it must
        /// lie inside the image.
        /// </summary>
        public PixelColor[,] GetROI(int x, int y, int w, int h)
        {
            var roi = new PixelColor[h, w];
            for (int i = 0; i < h; i++)
                for (int j = 0; j < w; j++)
                    roi[i, j] = source[i + y, j + x];
            return roi;
        }

        /// <summary>
        /// The reverse of GetROI: writes an h by w block back into the grid at (x, y).
        /// </summary>
        public void PutROI(PixelColor[,] roi, int x, int y, int w, int h)
        {
            for (int i = 0; i < h; i++)
                for (int j = 0; j < w; j++)
                    source[i + y, j + x] = roi[i, j];
        }

        public byte[] ToByteArray()
        {
            return PixelsHelper.ToByteArray(source, width, height);
        }
    }
}

using System.Windows;

namespace DrawingSystem.Utils
{
    /// <summary>
    /// Help class for rotation
    /// </summary>
    public class RotationHelper
    {
        /// <summary>
        /// Rotate point to the left for 90 deg
        /// </summary>
        /// <param name="point">Source point</param>
        /// <param name="origin">Rotation point</param>
        public static Point RotatePointLeft(Point point, Point origin)
        {
            double sina = 1;
            double cosa = 0;
            Point np = RotatePoint(point, origin, sina, cosa);
            // The last step shifts the result so the origin itself lands on (origin.Y, origin.X).
            // Origin (10, 20) and point (15, 30) give (30, 5).
            return new Point
            {
                X = np.X - origin.X + origin.Y,
                Y = np.Y - origin.Y + origin.X
            };
        }

        /// <summary>
        /// Rotate point to the right for 90 deg
        /// </summary>
        /// <param name="point">Source point</param>
        /// <param name="origin">Rotation point</param>
        public static Point RotatePointRight(Point point, Point origin)
        {
            double sina = -1;
            double cosa = 0;
            Point np = RotatePoint(point, origin, sina, cosa);
            // Applies the same shift as RotatePointLeft; origin (10, 20) and point (15, 30) give
            // (10, 15).
            return new Point
            {
                X = np.X - origin.X + origin.Y,
                Y = np.Y - origin.Y + origin.X
            };
        }

        /// <summary>
        /// Rotates about origin with the given sine and cosine; sinF 1 and cosF 0 map the offset
        /// (x, y) to (y, -x).
        /// </summary>
        public static Point RotatePoint(Point point, Point origin, double sinF, double cosF)
        {
            double source_x = point.X - origin.X;
            double source_y = point.Y - origin.Y;
            double new_x = source_x * cosF + source_y * sinF;
            double new_y = source_y * cosF - source_x * sinF;
            return new Point(new_x + origin.X, new_y + origin.Y);
        }

        /// <summary>
        /// Rotate pixels to the left for 90 deg
        /// </summary>
        /// <param name="data">Source pixels array</param>
        /// <param name="width">Source image width</param>
        /// <param name="height">Source image height</param>
        public static byte[] RotatePixelsLeft(byte[] data, int width, int height)
        {
            // The result is height pixels wide and width rows tall. Source pixel (width - 1, 0)
            // goes to index 0, the top left.
            return RotatePixels(data, width, height, (i, j) =>
            {
                return (width - i - 1) * height + j;
            });
        }

        /// <summary>
        /// Rotate pixels to the right for 90 deg
        /// </summary>
        /// <param name="data">Source pixels array</param>
        /// <param name="width">Source image width</param>
        /// <param name="height">Source image height</param>
        public static byte[] RotatePixelsRight(byte[] data, int width, int height)
        {
            return RotatePixels(data, width, height, (i, j) =>
            {
                // Source pixel (0, 0) goes to index height - 1, the end of the first output row.
                return i * height + height - j - 1;
            });
        }

        /// <summary>
        /// Data must be packed BGRA of width * height * 4 bytes. putFunc maps source column i and
        /// row j to the destination pixel index.
        /// </summary>
        private static byte[] RotatePixels(byte[] data, int width, int height, System.Func<int, int, int> putFunc)
        {
            byte[] newData = new byte[width * height * 4];
            for (int j = 0; j < height; j++)
            {
                int jwidth = j * width;
                for (int i = 0; i < width; i++)
                {
                    int ind = (jwidth + i) * 4;
                    byte b = data[ind];
                    byte g = data[ind + 1];
                    byte r = data[ind + 2];
                    byte a = data[ind + 3];
                    int new_ind = putFunc(i, j) * 4;
                    newData[new_ind] = b;
                    newData[new_ind + 1] = g;
                    newData[new_ind + 2] = r;
                    newData[new_ind + 3] = a;
                }
            }
            return newData;
        }
    }
}

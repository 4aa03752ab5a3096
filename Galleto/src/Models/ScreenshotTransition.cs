/*
 * Groups a captured bitmap with its file name and hash.
 */
using System.Windows.Media.Imaging;
using Galleto.Core;

namespace Galleto.Models
{
    public class ScreenshotTransition
    {
        public BitmapSource Source { get; set; }
        public string FileName { get; set; }
        public string Hash { get; set; }
    }
}

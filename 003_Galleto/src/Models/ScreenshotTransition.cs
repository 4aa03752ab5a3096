using System.Windows.Media;
using Galleto.Core;

namespace Galleto.Models
{
    /// <summary>
    /// Carries a captured image with its file name and hash between steps.
    /// </summary>
    public class ScreenshotTransition
    {
        public ImageSource Source { get; set; }
        public string FileName { get; set; }
        public string Hash { get; set; }
    }
}

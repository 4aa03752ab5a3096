/*
 * Holds the snap mode chosen for a screen capture.
 */
using Galleto.Core;

namespace Galleto.Models
{
    public class ScreenSnapAction
    {
        public ScreenSnapMode Mode { get; set; }
    }
}

using System.Windows.Shapes;

namespace Galleto.ViewModels.ScreenCaptureComponents
{
    /// <summary>
    /// A rectangle of the capture overlay: a fade around the selection or a crosshair line.
    /// </summary>
    public class RectViewModel : ElementViewModel<Rectangle>
    {
    }
}

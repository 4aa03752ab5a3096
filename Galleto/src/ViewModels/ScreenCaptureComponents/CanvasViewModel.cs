using System.Windows.Controls;

namespace Galleto.ViewModels.ScreenCaptureComponents
{
    /// <summary>
    /// The canvas of the capture overlay that holds every other element.
    /// </summary>
    public class CanvasViewModel : ElementViewModel<Canvas>
    {
    }
}

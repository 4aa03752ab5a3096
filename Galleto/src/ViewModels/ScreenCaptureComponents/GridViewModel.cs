using System.Windows.Controls;

namespace Galleto.ViewModels.ScreenCaptureComponents
{
    /// <summary>
    /// A grid of the capture overlay: the countdown of the delayed full-screen snap.
    /// </summary>
    public class GridViewModel : ElementViewModel<Grid>
    {
    }
}

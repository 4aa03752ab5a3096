using System.Windows;
using System.Windows.Controls;

namespace Galleto.ViewModels.ScreenCaptureComponents
{
    /// <summary>
    /// A text box of the capture overlay: the size readout of the selection, placed by its margin.
    /// </summary>
    public class TextBoxViewModel : ElementViewModel<TextBox>
    {
        public Thickness Margin
        {
            get => Instance.Margin;
            set => Instance.Margin = value;
        }
    }
}

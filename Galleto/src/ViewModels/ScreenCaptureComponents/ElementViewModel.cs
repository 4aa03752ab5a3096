using System.Windows;
using Galleto.Core;

namespace Galleto.ViewModels.ScreenCaptureComponents
{
    /// <summary>
    /// Wraps one element of the capture overlay as Instance; size and visibility are read from and
    /// written to the element itself.
    /// </summary>
    public abstract class ElementViewModel<T> : BaseInpc where T : FrameworkElement
    {
        public T Instance { get; set; }

        public double Width
        {
            get => Instance.Width;
            set => Instance.Width = value;
        }

        public double Height
        {
            get => Instance.Height;
            set => Instance.Height = value;
        }

        public Visibility Visibility
        {
            get => Instance.Visibility;
            set => Instance.Visibility = value;
        }
    }
}

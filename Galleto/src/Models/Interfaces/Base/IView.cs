/*
 * Describes the window surface each view exposes: position, size, background, state and
 * visibility, plus dragging, showing, hiding and closing.
 */
using System.Windows;
using System.Windows.Media;

namespace Galleto.Models.Interfaces.Base
{
    public interface IView
    {
        bool Topmost { get; set; }
        double Top { get; set; }
        double Left { get; set; }
        double Height { get; set; }
        double Width { get; set; }
        Brush Background { get; set; }
        WindowState WindowState { get; set; }
        /// <summary>
        /// Visibility is read-only here, so code holding an IView changes it only through Show or
        /// Hide.
        /// </summary>
        Visibility Visibility { get; }
        ResizeMode ResizeMode { get; set; }
        void DragMove();
        void Show();
        void Hide();
        void Close();
    }
}

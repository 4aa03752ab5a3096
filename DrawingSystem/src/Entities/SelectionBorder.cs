using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DrawingSystem.Entities
{
    /// <summary>
    /// Dashed frame drawn around a selected entity: black dashes over a white line, so it shows on
    /// any background.
    /// </summary>
    public class SelectionBorder
    {
        private readonly Rectangle background = new Rectangle
        {
            Stroke = Brushes.White,
        };

        private readonly Rectangle dashes = new Rectangle
        {
            Stroke = Brushes.Black,
            StrokeDashArray = new DoubleCollection { 4, 4 },
        };

        public IEnumerable<UIElement> GetShapes()
        {
            yield return background;
            yield return dashes;
        }

        /// <summary>
        /// The line is 1 / zoom thick, so it stays one pixel wide on screen; the dashes scale with
        /// it.
        /// </summary>
        public void SetCoordinates(Point topLeft, Size size, double zoom = 1)
        {
            foreach (var shape in new[] { background, dashes })
            {
                Canvas.SetLeft(shape, topLeft.X);
                Canvas.SetTop(shape, topLeft.Y);
                shape.Width = size.Width;
                shape.Height = size.Height;
                shape.StrokeThickness = 1 / zoom;
            }
        }

        public void Show()
        {
            background.Visibility = Visibility.Visible;
            dashes.Visibility = Visibility.Visible;
        }

        public void Hide()
        {
            background.Visibility = Visibility.Hidden;
            dashes.Visibility = Visibility.Hidden;
        }
    }
}

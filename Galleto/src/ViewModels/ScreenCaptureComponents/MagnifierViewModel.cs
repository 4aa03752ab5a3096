using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Galleto.ViewModels.ScreenCaptureComponents
{
    /// <summary>
    /// The magnifier beside the mouse: the pixels of the captured screen around the mouse, enlarged.
    /// </summary>
    public class MagnifierViewModel : ElementViewModel<Border>, IDisposable
    {
        private const double Zoom = 6;
        private const double Distance = 20;

        private ImageBrush _brush;

        /// <summary>
        /// The image the magnifier enlarges; its pixels are those Follow is given.
        /// </summary>
        public void SetSource(BitmapSource source)
        {
            _brush = new ImageBrush(source)
            {
                ViewboxUnits = BrushMappingMode.Absolute,
                Stretch = Stretch.Fill
            };
            Instance.Background = _brush;
        }

        /// <summary>
        /// Centres the view on the pixel of the source and puts the magnifier beside the mouse
        /// point, on the side where it stays inside the area.
        /// </summary>
        public void Follow(Point mouse, Point pixel, Size area)
        {
            var size = Width / Zoom;
            _brush.Viewbox = new Rect(pixel.X - size / 2, pixel.Y - size / 2, size, size);

            var left = mouse.X + Distance + Width > area.Width ? mouse.X - Distance - Width : mouse.X + Distance;
            var top = mouse.Y + Distance + Height > area.Height ? mouse.Y - Distance - Height : mouse.Y + Distance;
            Canvas.SetLeft(Instance, left);
            Canvas.SetTop(Instance, top);
        }

        public void Dispose()
        {
            _brush = null;
        }
    }
}

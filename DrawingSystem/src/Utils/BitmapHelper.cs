/*
 * Renders a WPF canvas and its children into a bitmap. The bitmap is one pixel per DIP of the
 * canvas content at zoom 1, and it is passed through DpiConverter so the result reports 96 DPI.
 * The size comes from the children's bounds measured from the canvas origin. A pan held in a
 * TranslateTransform inside the canvas's TransformGroup is undone on the brushes. Drawing goes
 * through a DrawingVisual whose rectangles are filled with VisualBrushes of the canvas, and that
 * visual is then rendered into a RenderTargetBitmap.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DrawingSystem.Utils
{
    public static class BitmapHelper
    {
        public static BitmapSource GetBitmapData(Canvas canvas, double zoom)
        {
            Rect bounds = VisualTreeHelper.GetDescendantBounds(canvas);
            // Adding bounds.X makes the bitmap span from the canvas origin to the far edge of the
            // content. For example, children starting at X = 50 with a width of 200 give 250.
            double canvasWidth = bounds.Width + bounds.X;
            double canvasHeight = bounds.Height + bounds.Y;

            // Midpoints round up, so 250.5 becomes 251 pixels.
            int renderWidth = (int)Math.Round(canvasWidth, MidpointRounding.AwayFromZero);
            int renderHeight = (int)Math.Round(canvasHeight, MidpointRounding.AwayFromZero);
            Transform transform = null;
            double deltaX = 0;
            double deltaY = 0;

            // Only the first TranslateTransform inside a TransformGroup is used. With any other
            // render transform, transform stays null and both deltas stay 0.
            if (canvas.RenderTransform is TransformGroup group)
                foreach (Transform trans in group.Children)
                    if (trans is TranslateTransform move)
                    {
                        deltaX = move.X;
                        deltaY = move.Y;
                        transform = new TranslateTransform(-deltaX, -deltaY);
                        break;
                    }

            double screenWidth = SystemParameters.PrimaryScreenWidth;
            double screenHeight = SystemParameters.PrimaryScreenHeight;
            Size size = new Size(screenWidth, screenHeight);

            // A RenderTargetBitmap at d DPI turns each DIP into d/96 pixels, so 96/zoom scales the
            // zoomed drawing back down. For example, zoom 2 gives 48 DPI, and a 1000-DIP rectangle
            // fills 500 pixels.
            double realDpi = 96.0 / zoom;
            var bmp = new RenderTargetBitmap(renderWidth, renderHeight, realDpi, realDpi, PixelFormats.Pbgra32);
            var drawVisual = new DrawingVisual();
            using (var ctx = drawVisual.RenderOpen())
            {
                // The rectangle is sized in zoomed units so that, at realDpi, it exactly fills
                // renderWidth by renderHeight pixels.
                double renderRealWidth = (renderWidth * zoom);
                double renderRealHeight = (renderHeight * zoom);
                Rect rect = new Rect(new Point(0, 0), new Size(renderRealWidth, renderRealHeight));
                VisualBrush bk = new VisualBrush(canvas)
                {
                    Stretch = Stretch.None,
                    AlignmentX = AlignmentX.Left,
                    AlignmentY = AlignmentY.Top,
                    ViewboxUnits = BrushMappingMode.Absolute,
                    TileMode = TileMode.None,
                    Viewbox = rect,
                    Transform = transform
                };
                ctx.DrawRectangle(bk, null, rect);

                // When the zoomed area is larger than the primary screen, it is drawn again in
                // screen-sized tiles starting at the pan offset. Each tile's brush viewbox equals
                // its destination rectangle.
                if (renderRealWidth > screenWidth || renderRealHeight > screenHeight)
                {
                    for (double x = deltaX; x < renderRealWidth; x += screenWidth)
                        for (double y = deltaY; y < renderRealHeight; y += screenHeight)
                        {
                            VisualBrush newbrush = new VisualBrush(canvas)
                            {
                                Stretch = Stretch.None,
                                AlignmentX = AlignmentX.Left,
                                AlignmentY = AlignmentY.Top,
                                ViewboxUnits = BrushMappingMode.Absolute,
                                TileMode = TileMode.None,
                                Viewbox = new Rect(x, y, screenWidth, screenHeight),
                                Transform = transform
                            };

                            Point p = new Point(x, y);

                            Rect rect1 = new Rect(p, size);

                            ctx.DrawRectangle(newbrush, null, rect1);
                        }
                }
            }

            bmp.Render(drawVisual);

            // The rendered bitmap reports 96/zoom DPI, and the converter re-creates it at 96 DPI
            // so its size in DIPs equals its pixel count.
            DpiConverter dpiConverter = new DpiConverter();
            return dpiConverter.Convert(bmp);
        }
    }
}

/*
 * Builds and places four translucent rectangles that darken everything outside a chosen rectangle
 * within an area. CreateShaders returns them in the order left, top, right, bottom, and
 * SetShadersCoordinates reads them back by that index.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Shape = System.Windows.Shapes.Shape;

namespace DrawingSystem.Utils
{
    public static class ShadersHelper
    {
        public static List<Shape> CreateShaders()
        {
            var shaders = new List<Shape>();
            // All four rectangles share one brush at 25% opacity, so changing it tints them all.
            var brush = new SolidColorBrush(Colors.Black)
            {
                Opacity = 25.0 / 100.0
            };
            for (int i = 0; i < 4; i++)
            {
                var shadow = new Rectangle()
                {
                    Fill = brush,
                };
                shaders.Insert(i, shadow);
            }

            return shaders;
        }

        /// <summary>
        /// The left and right bands span the full height of the area, while the top and bottom
        /// bands cover only the columns between x and right. With an 800x600 area and corners
        /// (100,50) and (300,200), the left band is 100x600, the top band is 50 high, the right
        /// band is 500x600 at x 300, and the bottom band is 400 high at y 200.
        /// </summary>
        public static void SetShadersCoordinates(Size areaSize, Point topLeft, Point bottomRight, List<Shape> shaders)
        {
            var leftShadow = shaders[0];
            var topShadow = shaders[1];
            var rightShadow = shaders[2];
            var bottomShadow = shaders[3];

            double x = topLeft.X;
            double y = topLeft.Y;
            // bottomRight is a corner position, not a size, so the spans below are differences,
            // e.g. x=100 and right=300 give a 200-wide top band.
            double right = bottomRight.X;
            double bottom = bottomRight.Y;

            Canvas.SetLeft(leftShadow, 0);
            Canvas.SetTop(leftShadow, 0);
            // Max(…,0) keeps sizes non-negative when a corner lies outside the area or the corners
            // are reversed.
            leftShadow.Width = System.Math.Max(x, 0);
            leftShadow.Height = System.Math.Max(areaSize.Height, 0);

            Canvas.SetLeft(topShadow, x);
            Canvas.SetTop(topShadow, 0);
            topShadow.Width = System.Math.Max(right - x, 0);
            topShadow.Height = System.Math.Max(y, 0);

            Canvas.SetLeft(rightShadow, right);
            Canvas.SetTop(rightShadow, 0);
            rightShadow.Width = System.Math.Max(areaSize.Width - right, 0);
            rightShadow.Height = System.Math.Max(areaSize.Height, 0);

            Canvas.SetLeft(bottomShadow, x);
            Canvas.SetTop(bottomShadow, bottom);
            bottomShadow.Width = System.Math.Max(right - x, 0);
            bottomShadow.Height = System.Math.Max(areaSize.Height - bottom, 0);
        }
    }
}

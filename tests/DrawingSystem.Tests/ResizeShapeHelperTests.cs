using System;
using DrawingSystem.Entities;
using DrawingSystem.Utils;
using Xunit;

namespace DrawingSystem.Tests
{
    /// <summary>
    /// The handle rules of the crop overlay (eight handles, square mode) and of the scale overlay
    /// (kept aspect ratio).
    /// </summary>
    public class ResizeShapeHelperTests
    {
        /// <summary>
        /// Width and Height are derived from the four edges, so each test reads the size that
        /// results from whatever edges the helper moved.
        /// </summary>
        private class Box : IFourCorners
        {
            public double Top { get; set; }
            public double Left { get; set; }
            public double Bottom { get; set; }
            public double Right { get; set; }

            public double Width => Right - Left;
            public double Height => Bottom - Top;
        }

        private static Box Square() => new Box { Left = 100, Top = 100, Right = 200, Bottom = 200 };

        /// <summary>
        /// The off-axis delta of 7 must be ignored by a side handle. For example, Left with deltaX
        /// -20 moves Left from 100 to 80, giving a width of 120 and an unchanged height of 100.
        /// </summary>
        [Theory]
        [InlineData(ShapePoints.Left, -20, 7, 120, 100)]
        [InlineData(ShapePoints.Top, 7, -20, 100, 120)]
        [InlineData(ShapePoints.Right, 20, 7, 120, 100)]
        [InlineData(ShapePoints.Bottom, 7, 20, 100, 120)]
        public void CropSideHandle_MovesOnlyItsEdge(ShapePoints point, double deltaX, double deltaY, double width, double height)
        {
            var box = Square();

            ResizeShapeHelper.ResizeRectangle8(box, point, deltaX, deltaY);

            Assert.Equal((width, height), (box.Width, box.Height));
        }

        [Fact]
        public void CropSquareMode_StaysSquareForEveryHandle()
        {
            foreach (ShapePoints point in Enum.GetValues(typeof(ShapePoints)))
            {
                // The deltas are deliberately unequal in two of the three cases, so a handle that
                // moved each axis freely would break the square.
                foreach (var (dx, dy) in new[] { (12.0, 4.0), (-6.0, 18.0), (-10.0, -10.0) })
                {
                    var box = Square();

                    ResizeShapeHelper.ResizeSquare8(box, point, dx, dy);

                    Assert.True(Math.Abs(box.Width - box.Height) < 1e-9, $"{point} ({dx}, {dy}): {box.Width} x {box.Height}");
                }
            }
        }

        [Fact]
        public void ScaleKeepingAspectRatio_KeepsItForEveryCorner()
        {
            foreach (RectCorners corner in Enum.GetValues(typeof(RectCorners)))
            {
                foreach (var (dx, dy) in new[] { (30.0, 5.0), (-4.0, 12.0) })
                {
                    // The box starts 200 x 100, which matches the aspect ratio of 2 passed to
                    // ResizeRectangle.
                    var box = new Box { Left = 0, Top = 0, Right = 200, Bottom = 100 };

                    ResizeShapeHelper.ResizeRectangle(box, corner, dx, dy, 2);

                    // The tolerance allows for floating-point rounding in the division.
                    Assert.True(Math.Abs(box.Width / box.Height - 2) < 1e-9, $"{corner} ({dx}, {dy}): {box.Width} x {box.Height}");
                }
            }
        }
    }
}

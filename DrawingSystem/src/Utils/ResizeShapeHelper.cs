/*
 * Applies mouse drags to shapes whose Left, Top, Right and Bottom edges are exposed through
 * IFourCorners, and chooses the matching resize cursors through IDrawingController. Four-corner
 * shapes can be resized freely, at a fixed aspect ratio, or at a fixed ratio about their centre.
 * Eight-handle shapes add edge handles and a square mode. Further helpers snap a shape into a
 * square or circle, map a grabbed corner across a flip, and place the corner handles. Each method
 * changes the shape's edges in place.
 */
using DrawingSystem.Entities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace DrawingSystem.Utils
{
    public static class ResizeShapeHelper
    {
        /// <summary>
        /// Diagonal corners get diagonal cursors; any other value leaves the cursor unchanged.
        /// </summary>
        public static void CursorForRectangle(IDrawingController ctrl, RectCorners corner)
        {
            switch (corner)
            {
                case RectCorners.TopLeft:
                case RectCorners.BottomRight:
                    ctrl.SetCursor(Cursors.SizeNWSE);
                    break;
                case RectCorners.TopRight:
                case RectCorners.BottomLeft:
                    ctrl.SetCursor(Cursors.SizeNESW);
                    break;
            }
        }

        /// <summary>
        /// Moves the two edges that meet at the grabbed corner to the pointer position, so the
        /// opposite corner stays fixed.
        /// </summary>
        public static void ResizeRectangle(IFourCorners shape, RectCorners corner, Point pos)
        {
            switch (corner)
            {
                case RectCorners.TopLeft:
                    shape.Left = pos.X;
                    shape.Top = pos.Y;
                    break;
                case RectCorners.TopRight:
                    shape.Right = pos.X;
                    shape.Top = pos.Y;
                    break;
                case RectCorners.BottomRight:
                    shape.Right = pos.X;
                    shape.Bottom = pos.Y;
                    break;
                case RectCorners.BottomLeft:
                    shape.Left = pos.X;
                    shape.Bottom = pos.Y;
                    break;
            }
        }

        /// <summary>
        /// Adds a relative mouse movement to the grabbed corner's two edges instead of setting an
        /// absolute position.
        /// </summary>
        public static void ResizeRectangle(IFourCorners shape, RectCorners corner, double deltaX, double deltaY)
        {
            switch (corner)
            {
                case RectCorners.TopLeft:
                    shape.Left += deltaX;
                    shape.Top += deltaY;
                    break;
                case RectCorners.TopRight:
                    shape.Right += deltaX;
                    shape.Top += deltaY;
                    break;
                case RectCorners.BottomRight:
                    shape.Right += deltaX;
                    shape.Bottom += deltaY;
                    break;
                case RectCorners.BottomLeft:
                    shape.Left += deltaX;
                    shape.Bottom += deltaY;
                    break;
            }
        }

        /// <summary>
        /// ar is width divided by height. The axis with the larger movement drives the resize, and
        /// the other edge moves by that amount converted through ar; ties go to the vertical
        /// branch. For example, TopLeft with ar 2, deltaX -10 and deltaY 3 moves Left by -10 and
        /// Top by -5, so the shape grows 10 wider and 5 taller.
        /// </summary>
        public static void ResizeRectangle(IFourCorners shape, RectCorners corner, double deltaX, double deltaY, double ar)
        {
            double absX = Math.Abs(deltaX);
            double absY = Math.Abs(deltaY);
            switch (corner)
            {
                case RectCorners.TopLeft:
                    if (absX > absY)
                    {
                        // Both edges of this corner grow outward when it moves up and to the left,
                        // so the derived edge takes the same sign as the driving one.
                        shape.Top += deltaX / ar;
                        shape.Left += deltaX;
                    }
                    else
                    {
                        shape.Top += deltaY;
                        shape.Left += deltaY * ar;
                    }
                    break;
                case RectCorners.TopRight:
                    if (absX > absY)
                    {
                        // For TopRight, moving right or moving up both enlarge the shape, so the
                        // derived edge moves with the opposite sign.
                        shape.Top -= deltaX / ar;
                        shape.Right += deltaX;
                    }
                    else
                    {
                        shape.Top += deltaY;
                        shape.Right -= deltaY * ar;
                    }
                    break;
                case RectCorners.BottomRight:
                    if (absX > absY)
                    {
                        // Moving right or down enlarges the shape on both edges, so the signs
                        // match.
                        shape.Bottom += deltaX / ar;
                        shape.Right += deltaX;
                    }
                    else
                    {
                        shape.Bottom += deltaY;
                        shape.Right += deltaY * ar;
                    }
                    break;
                case RectCorners.BottomLeft:
                    if (absX > absY)
                    {
                        // For BottomLeft, moving left or down enlarges the shape, so the derived
                        // edge again takes the opposite sign.
                        shape.Bottom -= deltaX / ar;
                        shape.Left += deltaX;
                    }
                    else
                    {
                        shape.Bottom += deltaY;
                        shape.Left -= deltaY * ar;
                    }
                    break;
            }
        }

        /// <summary>
        /// Each case also moves the two opposite edges by the same amounts in the other direction.
        /// This keeps the centre fixed and changes the size twice as fast. For example, BottomRight
        /// with ar 2 and deltaX 4 moves Right +4, Left -4, Bottom +2 and Top -2, making the shape 8
        /// wider and 4 taller.
        /// </summary>
        public static void ResizeRectangleFromCenter(IFourCorners shape, RectCorners corner, double deltaX, double deltaY, double ar)
        {
            double absX = Math.Abs(deltaX);
            double absY = Math.Abs(deltaY);
            switch (corner)
            {
                case RectCorners.TopLeft:
                    if (absX > absY)
                    {
                        shape.Top += deltaX / ar;
                        shape.Left += deltaX;
                        shape.Bottom -= deltaX / ar;
                        shape.Right -= deltaX;
                    }
                    else
                    {
                        shape.Top += deltaY;
                        shape.Left += deltaY * ar;
                        shape.Bottom -= deltaY;
                        shape.Right -= deltaY * ar;
                    }
                    break;
                case RectCorners.TopRight:
                    if (absX > absY)
                    {
                        shape.Top -= deltaX / ar;
                        shape.Right += deltaX;
                        shape.Bottom += deltaX / ar;
                        shape.Left -= deltaX;
                    }
                    else
                    {
                        shape.Top += deltaY;
                        shape.Right -= deltaY * ar;
                        shape.Bottom -= deltaY;
                        shape.Left += deltaY * ar;
                    }
                    break;
                case RectCorners.BottomRight:
                    if (absX > absY)
                    {
                        shape.Bottom += deltaX / ar;
                        shape.Right += deltaX;
                        shape.Top -= deltaX / ar;
                        shape.Left -= deltaX;
                    }
                    else
                    {
                        shape.Bottom += deltaY;
                        shape.Right += deltaY * ar;
                        shape.Top -= deltaY;
                        shape.Left -= deltaY * ar;
                    }
                    break;
                case RectCorners.BottomLeft:
                    if (absX > absY)
                    {
                        shape.Bottom -= deltaX / ar;
                        shape.Left += deltaX;
                        shape.Top += deltaX / ar;
                        shape.Right -= deltaX;
                    }
                    else
                    {
                        shape.Bottom += deltaY;
                        shape.Left -= deltaY * ar;
                        shape.Top -= deltaY;
                        shape.Right += deltaY * ar;
                    }
                    break;
            }
        }

        /// <summary>
        /// Side handles get horizontal or vertical cursors, and corner handles get diagonal ones.
        /// </summary>
        public static void CursorForRectangle8(IDrawingController ctrl, ShapePoints point)
        {
            switch (point)
            {
                case ShapePoints.Left:
                case ShapePoints.Right:
                    ctrl.SetCursor(Cursors.SizeWE);
                    break;
                case ShapePoints.Top:
                case ShapePoints.Bottom:
                    ctrl.SetCursor(Cursors.SizeNS);
                    break;
                case ShapePoints.TopLeft:
                case ShapePoints.BottomRight:
                    ctrl.SetCursor(Cursors.SizeNWSE);
                    break;
                case ShapePoints.TopRight:
                case ShapePoints.BottomLeft:
                    ctrl.SetCursor(Cursors.SizeNESW);
                    break;
            }
        }

        /// <summary>
        /// Side handles move one edge, and corner handles move the two edges that meet there, with
        /// no aspect ratio kept.
        /// </summary>
        public static void ResizeRectangle8(IFourCorners shape, ShapePoints point, double deltaX, double deltaY)
        {
            switch (point)
            {
                case ShapePoints.Left:
                    shape.Left += deltaX;
                    break;
                case ShapePoints.TopLeft:
                    shape.Left += deltaX;
                    shape.Top += deltaY;
                    break;
                case ShapePoints.Top:
                    shape.Top += deltaY;
                    break;
                case ShapePoints.TopRight:
                    shape.Right += deltaX;
                    shape.Top += deltaY;
                    break;
                case ShapePoints.Right:
                    shape.Right += deltaX;
                    break;
                case ShapePoints.BottomRight:
                    shape.Right += deltaX;
                    shape.Bottom += deltaY;
                    break;
                case ShapePoints.Bottom:
                    shape.Bottom += deltaY;
                    break;
                case ShapePoints.BottomLeft:
                    shape.Left += deltaX;
                    shape.Bottom += deltaY;
                    break;
            }
        }

        /// <summary>
        /// Keeps a square square. Side handles also move the two perpendicular edges by half the
        /// delta each, in opposite directions. For example, Right with deltaX 10 sets Right +10,
        /// Top -5 and Bottom +5, so the shape becomes 10 wider and 10 taller and stays centred
        /// vertically.
        /// </summary>
        public static void ResizeSquare8(IFourCorners shape, ShapePoints point, double deltaX, double deltaY)
        {
            double absX = Math.Abs(deltaX);
            double absY = Math.Abs(deltaY);
            switch (point)
            {
                case ShapePoints.Left:
                    shape.Left += deltaX;
                    shape.Top += deltaX / 2;
                    shape.Bottom -= deltaX / 2;
                    break;
                case ShapePoints.TopLeft:
                    {
                        // Top-left and bottom-right use the larger movement, keeping its sign, for
                        // both edges, because both edges grow in the same direction.
                        double delta = absX > absY ? deltaX : deltaY;
                        shape.Top += delta;
                        shape.Left += delta;
                        break;
                    }
                case ShapePoints.Top:
                    shape.Top += deltaY;
                    shape.Left += deltaY / 2;
                    shape.Right -= deltaY / 2;
                    break;
                case ShapePoints.TopRight:
                    // On the anti-diagonal corners the second edge takes the opposite sign, as in
                    // ResizeRectangle with ar 1.
                    if (absX > absY)
                    {
                        shape.Top -= deltaX;
                        shape.Right += deltaX;
                    }
                    else
                    {
                        shape.Top += deltaY;
                        shape.Right -= deltaY;
                    }
                    break;
                case ShapePoints.Right:
                    shape.Right += deltaX;
                    shape.Top -= deltaX / 2;
                    shape.Bottom += deltaX / 2;
                    break;
                case ShapePoints.BottomRight:
                    {
                        double delta = absX > absY ? deltaX : deltaY;
                        shape.Bottom += delta;
                        shape.Right += delta;
                        break;
                    }
                case ShapePoints.Bottom:
                    shape.Bottom += deltaY;
                    shape.Left -= deltaY / 2;
                    shape.Right += deltaY / 2;
                    break;
                case ShapePoints.BottomLeft:
                    if (absX > absY)
                    {
                        shape.Bottom -= deltaX;
                        shape.Left += deltaX;
                    }
                    else
                    {
                        shape.Bottom += deltaY;
                        shape.Left -= deltaY;
                    }
                    break;
            }
        }

        /// <summary>
        /// Shrinks the longer side to the length of the shorter one. When fromRight or fromBottom
        /// is true, Left or Top stays fixed; when false, Right or Bottom stays fixed. For example,
        /// width 100, height 60 and fromRight true give Right = Left + 60. Equal sides go to the
        /// vertical branch and change nothing.
        /// </summary>
        public static void RecalculateIntoRect(IFourCorners shape, bool fromRight, bool fromBottom)
        {
            double width = shape.Right - shape.Left;
            double height = shape.Bottom - shape.Top;
            if (width > height)
                if (fromRight)
                    shape.Right = shape.Left + height;
                else
                    shape.Left = shape.Right - height;
            else
                if (fromBottom)
                    shape.Bottom = shape.Top + width;
                else
                    shape.Top = shape.Bottom - width;
        }

        /// <summary>
        /// Grows the shorter side to match the longer one, splitting the growth between both ends
        /// so the centre stays fixed. For example, width 100 and height 60 move Top up by 20 and
        /// Bottom down by 20.
        /// </summary>
        public static void RecalculateIntoCircle(IFourCorners shape)
        {
            double width = shape.Right - shape.Left;
            double height = shape.Bottom - shape.Top;
            if (width > height)
            {
                var deltaY = (width - height) / 2;
                shape.Top -= deltaY;
                shape.Bottom += deltaY;
            }
            else
            {
                var deltaX = (height - width) / 2;
                shape.Left -= deltaX;
                shape.Right += deltaX;
            }
        }

        /// <summary>
        /// The corner that takes the grabbed one's place when the shape flips across its vertical
        /// axis (horizontally) or its horizontal axis.
        /// </summary>
        public static RectCorners FlipCorner(RectCorners corner, bool horizontally)
        {
            // Values other than the four corners come back unchanged.
            return corner switch
            {
                RectCorners.TopLeft => horizontally ? RectCorners.TopRight : RectCorners.BottomLeft,
                RectCorners.TopRight => horizontally ? RectCorners.TopLeft : RectCorners.BottomRight,
                RectCorners.BottomRight => horizontally ? RectCorners.BottomLeft : RectCorners.TopRight,
                RectCorners.BottomLeft => horizontally ? RectCorners.BottomRight : RectCorners.TopLeft,
                _ => corner,
            };
        }

        /// <summary>
        /// Centres the four corner handles, in RectCorners order, on the shape's corners; offset is
        /// half a handle.
        /// </summary>
        public static void PlaceCornerHandles(IList<Shape> handles, IFourCorners shape, double offset)
        {
            // handles must have at least four entries. Subtracting offset from both coordinates
            // centres each handle on its corner point.
            Canvas.SetLeft(handles[0], shape.Left - offset);
            Canvas.SetTop(handles[0], shape.Top - offset);

            Canvas.SetLeft(handles[1], shape.Right - offset);
            Canvas.SetTop(handles[1], shape.Top - offset);

            Canvas.SetLeft(handles[2], shape.Right - offset);
            Canvas.SetTop(handles[2], shape.Bottom - offset);

            Canvas.SetLeft(handles[3], shape.Left - offset);
            Canvas.SetTop(handles[3], shape.Bottom - offset);
        }
    }
}

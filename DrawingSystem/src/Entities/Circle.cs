/*
 * Draws an ellipse entity whose bounds come from a drag, from history, or from four edge handles.
 * Expand grows the dragged rectangle so that the ellipse passes through its corners. When a handle
 * is hovered, it records which edge it controls. DoResize then moves only that edge, and the flip
 * overrides swap the edge when the bounds turn inside out. SetCoordinates keeps each handle
 * centred on the midpoint of its edge.
 */
using DrawingSystem.History.Serializers;
using DrawingSystem.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace DrawingSystem.Entities
{
    public class Circle : FourPointsEntity
    {
        /// <summary>
        /// Edge that DoResize moves; OnPointMouseUp clears it.
        /// </summary>
        private CircleSides DraggableSide { get; set; }

        public Circle(IDrawingController ctrl, Point pos)
            : base(ctrl, pos)
        {
            MainShape = new Ellipse
            {
                Stroke = StrokeBrush,
                StrokeThickness = StrokeThickness,
            };

            if (ShadowEnabled)
            {
                MainShape.Effect = shadowEffect;
            }

            ModifiersChanged();
        }

        public Circle(IDrawingController ctrl, CircleSerializer serializer) : base(ctrl, serializer)
        {
            MainShape = new Ellipse
            {
                Stroke = serializer.StrokeBrush,
                StrokeThickness = serializer.StrokeThickness,
                Fill = serializer.FillBrush,
            };

            if (ShadowEnabled)
            {
                MainShape.Effect = shadowEffect;
            }
        }

        /// <summary>
        /// Only the constructor for new drawings calls ModifiersChanged.
        /// </summary>
        public override void Expand(Point pos)
        {
            LastPos = pos;

            Left = Math.Min(X, pos.X);
            Right = Math.Max(X, pos.X);
            Top = Math.Min(Y, pos.Y);
            Bottom = Math.Max(Y, pos.Y);

            if (RectModeAllowed && ShiftState)
            {
                ResizeShapeHelper.RecalculateIntoCircle(this);
            }

            var curWidth = Right - Left;
            var curHeight = Bottom - Top;

            // The box is enlarged by √2, so the inscribed ellipse meets the dragged rectangle's
            // corners. For example, a 100 × 60 drag gives deltaX ≈ 20.7 and deltaY ≈ 12.4, so the
            // bounds become about 141.4 × 84.9.
            var deltaX = curWidth * (Math.Sqrt(2) - 1) / 2;
            var deltaY = curHeight * (Math.Sqrt(2) - 1) / 2;

            Left -= deltaX;
            Right += deltaX;
            Top -= deltaY;
            Bottom += deltaY;

            SetCoordinates();
        }

        protected override void DoResize(double deltaX, double deltaY)
        {
            // With no edge recorded, nothing moves, and only the coordinates are refreshed.
            switch (DraggableSide)
            {
                case CircleSides.Left:
                    Left += deltaX;
                    break;
                case CircleSides.Top:
                    Top += deltaY;
                    break;
                case CircleSides.Bottom:
                    Bottom += deltaY;
                    break;
                case CircleSides.Right:
                    Right += deltaX;
                    break;
            }
            SetCoordinates();
        }

        protected override void FlipHorizontally()
        {
            base.FlipHorizontally();

            // After the base flip, the opposite edge is the one under the mouse, so the recorded
            // side swaps and resizing continues smoothly.
            switch (DraggableSide)
            {
                case CircleSides.Left:
                    DraggableSide = CircleSides.Right;
                    break;
                case CircleSides.Right:
                    DraggableSide = CircleSides.Left;
                    break;
            }

            SetResizeCursor();
        }

        protected override void FlipVertically()
        {
            base.FlipVertically();

            switch (DraggableSide)
            {
                case CircleSides.Top:
                    DraggableSide = CircleSides.Bottom;
                    break;
                case CircleSides.Bottom:
                    DraggableSide = CircleSides.Top;
                    break;
            }

            SetResizeCursor();
        }

        protected override void OnPointMouseEnter(object sender, MouseEventArgs e)
        {
            e.Handled = true;
            if (MouseMode != MouseMovingMode.SelectMode)
            {
                return;
            }

            if (sender is Shape shape)
            {
                // The handle index plus one is cast to CircleSides, so the enum's values from 1
                // must follow the handle order left, top, right, bottom that SetCoordinates uses.
                DraggableSide = (CircleSides)(ExtraShapes.IndexOf(shape) + 1);
            }

            SetResizeCursor();
        }

        protected override void OnPointMouseUp(object sender, MouseEventArgs e)
        {
            base.OnPointMouseUp(sender, e);
            DraggableSide = CircleSides.Empty;
        }

        protected override Size SetCoordinates()
        {
            var result = base.SetCoordinates();

            var leftPoint = ExtraShapes[0];
            var topPoint = ExtraShapes[1];
            var rightPoint = ExtraShapes[2];
            var bottomPoint = ExtraShapes[3];

            // Dividing by zoom keeps the handle offset at 5 screen units. For example, at zoom 2
            // it is 2.5 canvas units.
            var pointOffset = 5 / ctrl.CanvasZoom;

            Canvas.SetLeft(leftPoint, Left - pointOffset);
            Canvas.SetTop(leftPoint, Top + result.Height / 2 - pointOffset);

            Canvas.SetLeft(topPoint, Left + result.Width / 2 - pointOffset);
            Canvas.SetTop(topPoint, Top - pointOffset);

            Canvas.SetLeft(rightPoint, Right - pointOffset);
            Canvas.SetTop(rightPoint, Top + result.Height / 2 - pointOffset);

            Canvas.SetLeft(bottomPoint, Left + result.Width / 2 - pointOffset);
            Canvas.SetTop(bottomPoint, Bottom - pointOffset);

            return result;
        }

        private void SetResizeCursor()
        {
            // The Empty side sets no cursor.
            switch (DraggableSide)
            {
                case CircleSides.Left:
                case CircleSides.Right:
                    ctrl.SetCursor(Cursors.SizeWE);
                    break;
                case CircleSides.Top:
                case CircleSides.Bottom:
                    ctrl.SetCursor(Cursors.SizeNS);
                    break;
            }
        }

        public override IEntitySerializer Serialize()
        {
            return new CircleSerializer(this);
        }
    }
}

using DrawingSystem.Controls;
using DrawingSystem.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DrawingSystem.Entities
{
    /// <summary>
    /// Overlay of crop mode: a frame over the drawing with eight handles, shades outside it and a
    /// CropPanel to type the size and apply. It lives on the overlay canvas in its coordinates,
    /// which are not zoomed, and is never activated onto the drawing canvas.
    /// </summary>
    public class Crop : BaseMultiPointsEntity
    {
        private const int NUM_POINTS = 8;
        private const double FIELD_WIDTH = 50;

        private readonly List<Shape> shaders = ShadersHelper.CreateShaders();
        private readonly CropPanel panel;
        private Point canvasPosition;

        private ShapePoints DraggablePoint { get; set; }

        /// <summary>
        /// The drawing area as it is shown on the overlay.
        /// </summary>
        private System.Windows.Rect AreaOnScreen => new System.Windows.Rect(canvasPosition,
            new Size(ctrl.AreaSize.Width * ctrl.CurrentZoom, ctrl.AreaSize.Height * ctrl.CurrentZoom));

        /// <summary>
        /// Starts over the whole drawing area, whose top-left corner is at canvasPosition.
        /// </summary>
        public Crop(IDrawingController ctrl, Point canvasPosition) : base(ctrl, canvasPosition)
        {
            this.canvasPosition = canvasPosition;

            MainShape = new Rectangle
            {
                Stroke = Brushes.White,
                StrokeThickness = 1,
                StrokeDashArray = new DoubleCollection { 4, 4 },
                // Makes the inside hit-testable, so the frame is dragged by any point in it.
                Fill = Brushes.Transparent,
            };
            CreateExtraShapes(NUM_POINTS);

            panel = new CropPanel(ctrl, this) { FieldWidth = FIELD_WIDTH };
            panel.SelectionSizeChanged += () => SetCoordinates();
            panel.ApplyChanges += Apply;

            var area = AreaOnScreen;
            Left = area.Left;
            Top = area.Top;
            Right = area.Right;
            Bottom = area.Bottom;
        }

        /// <summary>
        /// The overlay coordinates are turned back into drawing coordinates.
        /// </summary>
        private void Apply()
        {
            var zoom = ctrl.CurrentZoom;
            ctrl.CropImage(
                (int)Math.Round((Left - canvasPosition.X) / zoom),
                (int)Math.Round((Top - canvasPosition.Y) / zoom),
                (int)Math.Round((Right - Left) / zoom),
                (int)Math.Round((Bottom - Top) / zoom));
            ctrl.LeaveCropMode();
        }

        /// <summary>
        /// Follows the drawing when the canvas is placed anew on the overlay.
        /// </summary>
        public void AdjustPosition(Point position)
        {
            var deltaX = position.X - canvasPosition.X;
            var deltaY = position.Y - canvasPosition.Y;
            canvasPosition = position;

            Left += deltaX;
            Right += deltaX;
            Top += deltaY;
            Bottom += deltaY;
            SetCoordinates();
        }

        public override IEnumerable<UIElement> GetMainShapes()
        {
            return shaders.Concat(base.GetMainShapes());
        }

        public override IEnumerable<UIElement> GetAllExtraShapes()
        {
            return base.GetAllExtraShapes().Concat(panel.AsList());
        }

        /// <summary>
        /// Marked active for good, so a click on it does not ask the controller to activate it on
        /// the drawing canvas.
        /// </summary>
        public override void Commit()
        {
            IsActivated = true;
            base.Commit();
        }

        /// <summary>
        /// Pointer positions come in canvas units, so the deltas are zoomed into overlay units. A
        /// drag stops at the edges of the drawing area.
        /// </summary>
        protected override void DoMove(double deltaX, double deltaY)
        {
            var area = AreaOnScreen;
            deltaX = Math.Max(area.Left - Left, Math.Min(area.Right - Right, deltaX * ctrl.CurrentZoom));
            deltaY = Math.Max(area.Top - Top, Math.Min(area.Bottom - Bottom, deltaY * ctrl.CurrentZoom));
            base.DoMove(deltaX, deltaY);
        }

        /// <summary>
        /// In square mode of the panel a square frame stays square.
        /// </summary>
        protected override void DoResize(double deltaX, double deltaY)
        {
            deltaX *= ctrl.CurrentZoom;
            deltaY *= ctrl.CurrentZoom;
            if (panel.IsKeepARModeEnabled)
            {
                ResizeShapeHelper.ResizeSquare8(this, DraggablePoint, deltaX, deltaY);
            }
            else
            {
                ResizeShapeHelper.ResizeRectangle8(this, DraggablePoint, deltaX, deltaY);
            }
            SetCoordinates();
        }

        protected override void FlipHorizontally()
        {
            base.FlipHorizontally();

            DraggablePoint = DraggablePoint switch
            {
                ShapePoints.Left => ShapePoints.Right,
                ShapePoints.Right => ShapePoints.Left,
                ShapePoints.TopLeft => ShapePoints.TopRight,
                ShapePoints.TopRight => ShapePoints.TopLeft,
                ShapePoints.BottomLeft => ShapePoints.BottomRight,
                ShapePoints.BottomRight => ShapePoints.BottomLeft,
                _ => DraggablePoint,
            };

            ResizeShapeHelper.CursorForRectangle8(ctrl, DraggablePoint);
        }

        protected override void FlipVertically()
        {
            base.FlipVertically();

            DraggablePoint = DraggablePoint switch
            {
                ShapePoints.Top => ShapePoints.Bottom,
                ShapePoints.Bottom => ShapePoints.Top,
                ShapePoints.TopLeft => ShapePoints.BottomLeft,
                ShapePoints.BottomLeft => ShapePoints.TopLeft,
                ShapePoints.TopRight => ShapePoints.BottomRight,
                ShapePoints.BottomRight => ShapePoints.TopRight,
                _ => DraggablePoint,
            };

            ResizeShapeHelper.CursorForRectangle8(ctrl, DraggablePoint);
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
                // Handle order in ExtraShapes must match ShapePoints after Empty.
                DraggablePoint = (ShapePoints)(ExtraShapes.IndexOf(shape) + 1);
            }

            ResizeShapeHelper.CursorForRectangle8(ctrl, DraggablePoint);
        }

        protected override void OnPointMouseUp(object sender, MouseEventArgs e)
        {
            base.OnPointMouseUp(sender, e);
            DraggablePoint = ShapePoints.Empty;
        }

        /// <summary>
        /// The frame is kept inside the drawing area; the handles, the shades over the rest of the
        /// overlay and the panel follow it.
        /// </summary>
        protected override Size SetCoordinates()
        {
            var area = AreaOnScreen;
            Left = Math.Max(area.Left, Math.Min(area.Right, Left));
            Right = Math.Max(area.Left, Math.Min(area.Right, Right));
            Top = Math.Max(area.Top, Math.Min(area.Bottom, Top));
            Bottom = Math.Max(area.Top, Math.Min(area.Bottom, Bottom));

            var result = base.SetCoordinates();

            var pointOffset = 5 / ctrl.CanvasZoom;
            var centerX = Left + result.Width / 2;
            var centerY = Top + result.Height / 2;
            var points = new[]
            {
                new Point(Left, centerY),
                new Point(Left, Top),
                new Point(centerX, Top),
                new Point(Right, Top),
                new Point(Right, centerY),
                new Point(Right, Bottom),
                new Point(centerX, Bottom),
                new Point(Left, Bottom),
            };
            for (var i = 0; i < NUM_POINTS; i++)
            {
                Canvas.SetLeft(ExtraShapes[i], points[i].X - pointOffset);
                Canvas.SetTop(ExtraShapes[i], points[i].Y - pointOffset);
            }

            ShadersHelper.SetShadersCoordinates(ctrl.ParentSize, new Point(Left, Top), new Point(Right, Bottom), shaders);
            panel.SetCoordinates(result, ctrl.ParentSize);

            return result;
        }

        protected override double GetActualStrokeThickness()
        {
            return 0;
        }

        protected override int GetActualBlurRadius()
        {
            return 0;
        }

        /// <summary>
        /// The frame never reports a move: the drawing is changed only by Apply.
        /// </summary>
        protected override void FinishMoving()
        { }
    }
}

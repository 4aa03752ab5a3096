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
    /// Overlay of scale mode: a preview of the drawing, which is hidden meanwhile, with four corner
    /// handles and a ScalePanel to type the size and apply. It lives on the overlay canvas in its
    /// coordinates, which are not zoomed, and is never activated onto the drawing canvas.
    /// </summary>
    public class Scale : BaseMultiPointsEntity
    {
        private const int NUM_POINTS = 4;
        private const double FIELD_WIDTH = 50;

        private readonly ScalePanel panel;

        private RectCorners DraggableCorner { get; set; }

        protected override bool IsDraggable => false;

        /// <summary>
        /// The preview is a picture of the drawing taken now, before the canvas is hidden, and
        /// starts over the drawing area, whose top-left corner is at canvasPosition.
        /// </summary>
        public Scale(IDrawingController ctrl, Point canvasPosition) : base(ctrl, canvasPosition)
        {
            MainShape = new Rectangle
            {
                Fill = new ImageBrush(ctrl.GetBitmapData()),
            };
            CreateExtraShapes(NUM_POINTS);

            panel = new ScalePanel(ctrl, this) { FieldWidth = FIELD_WIDTH };
            panel.SelectionSizeChanged += () => SetCoordinates();
            panel.ApplyChanges += Apply;

            Left = canvasPosition.X;
            Top = canvasPosition.Y;
            Right = Left + ctrl.AreaSize.Width * ctrl.CurrentZoom;
            Bottom = Top + ctrl.AreaSize.Height * ctrl.CurrentZoom;
        }

        /// <summary>
        /// The preview size on the overlay is turned back into drawing units.
        /// </summary>
        private void Apply()
        {
            var zoom = ctrl.CurrentZoom;
            ctrl.ScaleImage(Math.Round((Right - Left) / zoom), Math.Round((Bottom - Top) / zoom), panel.IsKeepARModeEnabled);
            ctrl.LeaveScaleMode();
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
        /// Pointer positions come in canvas units, so the deltas are zoomed into overlay units.
        /// While the panel keeps the aspect ratio, so does the drag.
        /// </summary>
        protected override void DoResize(double deltaX, double deltaY)
        {
            deltaX *= ctrl.CurrentZoom;
            deltaY *= ctrl.CurrentZoom;
            if (panel.IsKeepARModeEnabled)
            {
                ResizeShapeHelper.ResizeRectangle(this, DraggableCorner, deltaX, deltaY, ctrl.AspectRatio);
            }
            else
            {
                ResizeShapeHelper.ResizeRectangle(this, DraggableCorner, deltaX, deltaY);
            }
            SetCoordinates();
        }

        protected override void FlipHorizontally()
        {
            base.FlipHorizontally();

            DraggableCorner = ResizeShapeHelper.FlipCorner(DraggableCorner, true);

            ResizeShapeHelper.CursorForRectangle(ctrl, DraggableCorner);
        }

        protected override void FlipVertically()
        {
            base.FlipVertically();

            DraggableCorner = ResizeShapeHelper.FlipCorner(DraggableCorner, false);

            ResizeShapeHelper.CursorForRectangle(ctrl, DraggableCorner);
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
                // Handle order in ExtraShapes must match RectCorners after Empty.
                DraggableCorner = (RectCorners)(ExtraShapes.IndexOf(shape) + 1);
            }

            ResizeShapeHelper.CursorForRectangle(ctrl, DraggableCorner);
        }

        protected override void OnPointMouseUp(object sender, MouseEventArgs e)
        {
            base.OnPointMouseUp(sender, e);
            DraggableCorner = RectCorners.Empty;
        }

        protected override Size SetCoordinates()
        {
            var result = base.SetCoordinates();

            var pointOffset = 5 / ctrl.CanvasZoom;

            ResizeShapeHelper.PlaceCornerHandles(ExtraShapes, this, pointOffset);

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
        /// The preview never reports a move: the drawing is changed only by Apply.
        /// </summary>
        protected override void FinishMoving()
        { }
    }
}

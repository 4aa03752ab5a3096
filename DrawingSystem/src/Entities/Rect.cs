using DrawingSystem.History.Serializers;
using DrawingSystem.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace DrawingSystem.Entities
{
    /// <summary>
    /// Rectangle tool. Drawn with Ctrl held it becomes a highlight: a translucent block of the
    /// stroke colour. Its name hides System.Windows.Rect, which is written in full where needed.
    /// </summary>
    public class Rect : FourPointsEntity
    {
        private const double HIGHLIGHT_OPACITY = 0.5;

        private RectCorners DraggableCorner { get; set; }

        public bool HighlightMode { get; private set; }

        public Rect(IDrawingController ctrl, Point pos)
            : base(ctrl, pos)
        {
            MainShape = new Rectangle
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

        public Rect(IDrawingController ctrl, RectSerializer serializer) : base(ctrl, serializer)
        {
            MainShape = new Rectangle
            {
                Stroke = serializer.StrokeBrush,
                StrokeThickness = serializer.StrokeThickness,
                Fill = serializer.FillBrush,
            };

            if (ShadowEnabled)
            {
                MainShape.Effect = shadowEffect;
            }

            HighlightMode = serializer.HighlightMode;
            MainShape.Opacity = HighlightMode ? HIGHLIGHT_OPACITY : 1;
        }

        /// <summary>
        /// Ctrl is read on every drag step, so pressing or releasing it while drawing switches the
        /// highlight at once; Shift keeps the square form through the base class.
        /// </summary>
        public override void Expand(Point pos)
        {
            HighlightMode = CtrlState;
            MainShape.Fill = HighlightMode ? MainShape.Stroke : null;
            MainShape.Opacity = HighlightMode ? HIGHLIGHT_OPACITY : 1;

            base.Expand(pos);
        }

        /// <summary>
        /// Only the two edges of the grabbed corner move; the opposite corner stays fixed.
        /// </summary>
        protected override void DoResize(double deltaX, double deltaY)
        {
            ResizeShapeHelper.ResizeRectangle(this, DraggableCorner, deltaX, deltaY);
            SetCoordinates();
        }

        /// <summary>
        /// A flip puts the grabbed corner on the other side, so the corner is swapped to keep
        /// resizing consistent.
        /// </summary>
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
                // Handle order in ExtraShapes must match RectCorners after Empty: TopLeft,
                // TopRight, BottomRight, BottomLeft.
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

            // The offset is divided by zoom so the handles stay the same size on screen.
            var pointOffset = 5 / ctrl.CanvasZoom;

            ResizeShapeHelper.PlaceCornerHandles(ExtraShapes, this, pointOffset);

            return result;
        }

        public override IEntitySerializer Serialize()
        {
            return new RectSerializer(this);
        }
    }
}

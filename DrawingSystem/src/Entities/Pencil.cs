using DrawingSystem.History.Serializers;
using DrawingSystem.Utils;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DrawingSystem.Entities
{
    /// <summary>
    /// Freehand stroke through the points the mouse passed, in canvas coordinates. Drawn with Ctrl
    /// held it becomes a highlighter: a translucent stroke three times as thick, while
    /// OriginalThickness keeps the chosen thickness.
    /// </summary>
    public class Pencil : DashBoundedEntity
    {
        private const double HIGHLIGHT_OPACITY = 0.5;
        private const int HIGHLIGHT_SCALE = 3;

        public PointCollection Points { get; private set; }
        public Point StartPoint { get; private set; }
        public bool HighlightMode { get; private set; }
        public int OriginalThickness { get; private set; }

        public Pencil(IDrawingController ctrl, Point pos) : base(ctrl, pos)
        {
            StartPoint = pos;
            Points = new PointCollection { pos };
            // Taken before MainShape exists, so it is the controller's thickness divided by zoom.
            OriginalThickness = StrokeThickness;

            MainShape = new Polyline
            {
                Points = Points,
                Stroke = StrokeBrush,
                StrokeThickness = OriginalThickness,
                StrokeLineJoin = PenLineJoin.Round,
                StrokeStartLineCap = PenLineCap.Round,
                StrokeEndLineCap = PenLineCap.Round,
            };
            if (ShadowEnabled)
            {
                MainShape.Effect = shadowEffect;
            }

            ModifiersChanged();
        }

        /// <summary>
        /// The points are copied, because the same snapshot can be restored again by a later undo
        /// or redo and must not follow this stroke's edits.
        /// </summary>
        public Pencil(IDrawingController ctrl, PencilSerializer serializer) : base(ctrl, serializer)
        {
            StartPoint = serializer.StartPoint;
            Points = serializer.Points.Clone();
            X = serializer.X;
            Y = serializer.Y;
            HighlightMode = serializer.HighlightMode;
            OriginalThickness = serializer.OriginalThickness;

            MainShape = new Polyline
            {
                Points = Points,
                Stroke = serializer.StrokeBrush,
                StrokeThickness = serializer.StrokeThickness,
                StrokeLineJoin = PenLineJoin.Round,
                StrokeStartLineCap = PenLineCap.Round,
                StrokeEndLineCap = PenLineCap.Round,
                Opacity = HighlightMode ? HIGHLIGHT_OPACITY : 1,
            };
            if (ShadowEnabled)
            {
                MainShape.Effect = shadowEffect;
            }
        }

        public override void Expand(Point pos)
        {
            LastPos = pos;
            Points.Add(pos);
            ModifiersChanged();
        }

        /// <summary>
        /// While the stroke is drawn, Ctrl switches the highlighter on and off; once committed the
        /// mode stays.
        /// </summary>
        protected override void ModifiersChanged()
        {
            if (!IsCommitted)
            {
                HighlightMode = CtrlState;
                ApplyThickness();
                MainShape.Opacity = HighlightMode ? HIGHLIGHT_OPACITY : 1;
            }
            SetCoordinates();
        }

        protected override void SetStrokeThicknessImpl(int thickness)
        {
            OriginalThickness = (int)(thickness / ctrl.CurrentZoom);
            ApplyThickness();
            SetCoordinates();
        }

        private void ApplyThickness()
        {
            MainShape.StrokeThickness = HighlightMode ? OriginalThickness * HIGHLIGHT_SCALE : OriginalThickness;
        }

        protected override void SelectAction(MouseEventArgs e)
        {
            SetCoordinates();
        }

        protected override void DoMove(double deltaX, double deltaY)
        {
            base.DoMove(deltaX, deltaY);
            TransformPoints(p => new Point(p.X + deltaX, p.Y + deltaY));
        }

        public override void RecalculateCoordinates(int offsetX, int offsetY, double scaleX, double scaleY)
        {
            TransformPoints(p => new Point(p.X * scaleX, p.Y * scaleY));
            base.RecalculateCoordinates(offsetX, offsetY, scaleX, scaleY);
        }

        public override void RotateLeft(Point origin)
        {
            TransformPoints(p => RotationHelper.RotatePointLeft(p, origin));
            base.RotateLeft(origin);
        }

        public override void RotateRight(Point origin)
        {
            TransformPoints(p => RotationHelper.RotatePointRight(p, origin));
            base.RotateRight(origin);
        }

        private void TransformPoints(Func<Point, Point> transform)
        {
            for (var i = 0; i < Points.Count; i++)
            {
                Points[i] = transform(Points[i]);
            }
            StartPoint = transform(StartPoint);
            SetCoordinates();
        }

        /// <summary>
        /// Left and Top follow the top-left of the points. The bounding rectangle leaves out the
        /// stroke, while the frame is widened by half the stroke so it surrounds what is drawn.
        /// </summary>
        protected override Size SetCoordinates()
        {
            double left = double.PositiveInfinity;
            double top = double.PositiveInfinity;
            double right = double.NegativeInfinity;
            double bottom = double.NegativeInfinity;
            foreach (var point in Points)
            {
                left = Math.Min(left, point.X);
                top = Math.Min(top, point.Y);
                right = Math.Max(right, point.X);
                bottom = Math.Max(bottom, point.Y);
            }

            Left = left;
            Top = top;
            var size = new Size(right - left, bottom - top);
            BoundingRect = new System.Windows.Rect(new Point(left, top), size);

            var half = MainShape.StrokeThickness / 2;
            border.SetCoordinates(new Point(left - half, top - half), new Size(size.Width + half * 2, size.Height + half * 2), ctrl.CurrentZoom);

            return size;
        }

        public override IEntitySerializer Serialize()
        {
            return new PencilSerializer(this);
        }
    }
}

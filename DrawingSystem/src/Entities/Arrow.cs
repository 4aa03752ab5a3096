/*
 * Draws an arrow as one filled WPF Path between two points, and rebuilds it from an
 * ArrowSerializer snapshot. The entity's StrokeThickness scales the head and the shaft, while the
 * Path's own pen stays 2 wide. SetCoordinates turns Start, End and InverseArrow into the outline
 * and moves the second extra shape onto the tip. SetStrokeThickness runs it again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using DrawingSystem.Utils;

namespace DrawingSystem.Entities
{
    public class Arrow : TwoPointsEntity
    {
        /// <summary>
        /// When true, SetCoordinates swaps the endpoints, so the outline starts from End.
        /// </summary>
        public bool InverseArrow { get; set; }

        public Arrow(IDrawingController ctrl, Point pos)
            : base(ctrl, pos)
        {
            MainShape = new Path()
            {
                Stroke = StrokeBrush,
                StrokeThickness = 2,
                Fill = StrokeBrush,
                StrokeLineJoin = PenLineJoin.Round
            };
            if (ShadowEnabled)
            {
                MainShape.Effect = shadowEffect;
            }
            // Thickness is kept in unzoomed units and the fraction is dropped: thickness 6 at zoom
            // 4 gives 1.
            StrokeThickness = (int)(ctrl.StrokeThickness / ctrl.CurrentZoom);
        }

        public Arrow(IDrawingController ctrl, History.Serializers.ArrowSerializer serializer)
            : base(ctrl, serializer)
        {
            MainShape = new Path()
            {
                Stroke = serializer.StrokeBrush,
                StrokeThickness = 2,
                Fill = serializer.StrokeBrush,
            };
            if (ShadowEnabled)
            {
                MainShape.Effect = shadowEffect;
            }
            StrokeThickness = serializer.StrokeThickness;
            InverseArrow = serializer.InverseArrow;
        }

        public override int StrokeThickness { get; protected set; }
        /// <summary>
        /// Both Stroke and Fill take the brush, because the arrow is a filled outline.
        /// </summary>
        public override void SetStrokeBrush(Brush brush)
        {
            if (MainShape != null)
            {
                MainShape.Stroke = brush;
                MainShape.Fill = brush;
            }
        }

        public override void SetStrokeThickness(int thickness)
        {
            // Only the geometry depends on this value, so the outline is rebuilt and the pen is
            // left as it is.
            StrokeThickness = (int)(thickness / ctrl.CurrentZoom);
            if (MainShape != null)
            {
                SetCoordinates();
            }
        }

        public override void Expand(Point pos)
        {
            // The direction is read again from AltState on each Expand, before the base handles
            // the new point.
            InverseArrow = AltState;
            base.Expand(pos);
        }

        protected override Size SetCoordinates()
        {
            var size = base.SetCoordinates();
            var c = Start;
            var p = End;
            if (InverseArrow)
            {
                (c, p) = (p, c);
            }
            // With equal endpoints the distance is 0; any angle then leaves every point at c.
            var distance = System.Math.Sqrt(System.Math.Pow(p.X - c.X, 2) + System.Math.Pow(p.Y - c.Y, 2));
            var cosAngle = distance == 0 ? 0 : (p.X - c.X) / distance;
            var sinAngle = distance == 0 ? 1 : (p.Y - c.Y) / distance;
            // Head size is capped at 8 and 16 and then scaled by StrokeThickness/6. At thickness
            // 6, distance 30 gives 3 and 6, and distance 100 gives 8 and 16.
            var halfWidth = System.Math.Min(distance / 10, 8) * StrokeThickness / 6;
            var headLength = System.Math.Min(distance / 5, 16) * StrokeThickness / 6;

            var cx = c.X;
            var cy = c.Y;
            // Points are laid out along +Y from c and then turned about c. p1 and p2 are the
            // barbs, and i1 and i2 are narrower notch points a quarter head length nearer the tip.
            var p1 = new Point(cx - halfWidth, cy + distance - headLength);
            var p2 = new Point(cx + halfWidth, cy + distance - headLength);
            var i1 = new Point(cx - halfWidth / 3, cy + distance - headLength * 3 / 4);
            var i2 = new Point(cx + halfWidth / 3, cy + distance - headLength * 3 / 4);
            var end = new Point(cx, cy + distance);

            end = RotationHelper.RotatePoint(end, c, cosAngle, sinAngle);
            // The outline runs c, i2, p2, tip, p1, i1 and back to c, so the shaft narrows to a
            // point at c.
            var points = new PointCollection()
            {
                RotationHelper.RotatePoint(i2, c, cosAngle, sinAngle),
                RotationHelper.RotatePoint(p2, c, cosAngle, sinAngle),
                end,
                RotationHelper.RotatePoint(p1, c, cosAngle, sinAngle),
                RotationHelper.RotatePoint(i1, c, cosAngle, sinAngle),
                c
            };
            // The handle offset scales inversely with CanvasZoom, giving 5 at zoom 1 and 2.5 at
            // zoom 2. ExtraShapes needs at least two items.
            var endSize = 5 / ctrl.CanvasZoom;
            var endShape = ExtraShapes[1];
            Canvas.SetLeft(endShape, end.X - endSize);
            Canvas.SetTop(endShape, end.Y - endSize);

            var figure = new PathFigure() { StartPoint = c };
            var segment = new PolyLineSegment() { Points = points };
            figure.Segments = new PathSegmentCollection() { segment };

            var geometry = new PathGeometry();
            geometry.Figures.Add(figure);

            (MainShape as Path).Data = geometry;

            return size;
        }

        public override History.Serializers.IEntitySerializer Serialize()
        {
            return new History.Serializers.ArrowSerializer(this);
        }
    }
}

/*
 * Draws a straight line by wrapping a WPF Line shape with round caps. It is built either from a
 * start point using the entity's stroke settings or from a LineSerializer using the stored brush
 * and thickness, and both paths add the shared shadow effect when ShadowEnabled. SetCoordinates
 * lets the base class compute the size, then copies Start and End onto the shape. Serialize
 * returns a LineSerializer.
 */
using DrawingSystem.History.Serializers;
using System.Windows;
using System.Windows.Media;
using S = System.Windows.Shapes;

namespace DrawingSystem.Entities
{
    public class Line : TwoPointsEntity
    {
        public Line(IDrawingController ctrl, Point pos) : base(ctrl, pos)
        {
            MainShape = new S.Line
            {
                Stroke = StrokeBrush,
                StrokeThickness = StrokeThickness,
                StrokeStartLineCap = PenLineCap.Round,
                StrokeEndLineCap = PenLineCap.Round
            };
            if (ShadowEnabled)
            {
                MainShape.Effect = shadowEffect;
            }
        }

        /// <summary>
        /// Restores a line from saved state, so stroke brush and thickness come from the serializer
        /// rather than the entity's own StrokeBrush and StrokeThickness.
        /// </summary>
        public Line(IDrawingController ctrl, LineSerializer serializer) : base(ctrl, serializer)
        {
            MainShape = new S.Line
            {
                Stroke = serializer.StrokeBrush,
                StrokeThickness = serializer.StrokeThickness,
                StrokeStartLineCap = PenLineCap.Round,
                StrokeEndLineCap = PenLineCap.Round
            };
            if (ShadowEnabled)
            {
                MainShape.Effect = shadowEffect;
            }
        }

        protected override Size SetCoordinates()
        {
            Size size = base.SetCoordinates();
            var line = (S.Line)MainShape;
            line.X1 = Start.X;
            // Both ends move down by 1 / CanvasZoom, a shift that shrinks as zoom grows: 0.5 at
            // zoom 2, 2 at zoom 0.5.
            line.Y1 = Start.Y + 1 / ctrl.CanvasZoom;
            line.X2 = End.X;
            line.Y2 = End.Y + 1 / ctrl.CanvasZoom;

            return size;
        }

        public override IEntitySerializer Serialize()
        {
            return new LineSerializer(this);
        }
    }

}

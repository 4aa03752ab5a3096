using System.Windows;
using System.Windows.Media;
using DrawingSystem.History.Serializers;

namespace DrawingSystem.Entities
{
    /// <summary>
    /// Base of the outlined shapes (circle and rectangle): four point handles, and a stroke that
    /// sits outside the edges.
    /// </summary>
    public abstract class FourPointsEntity : BaseMultiPointsEntity
    {
        private const int NUM_POINTS = 4;

        /// <summary>
        /// An unfilled shape reports a transparent fill, so the serializer always has a brush.
        /// </summary>
        public Brush FillBrush => MainShape?.Fill ?? Brushes.Transparent;

        public FourPointsEntity(IDrawingController ctrl, Point pos) : base(ctrl, pos)
        {
            CreateExtraShapes(NUM_POINTS);
        }

        public FourPointsEntity(IDrawingController ctrl, FourPointsEntitySerializer serializer) : base(ctrl, serializer)
        {
            CreateExtraShapes(NUM_POINTS);
        }

        protected override double GetActualStrokeThickness()
        {
            return MainShape.StrokeThickness;
        }

        protected override int GetActualBlurRadius()
        {
            return ShadowEnabled ? BLUR_RADIUS : 0;
        }
    }
}

/*
 * Snapshots a freehand stroke: its point list, start point, position, highlight mode and
 * thickness, on top of the Top and Left from DashBoundedEntitySerializer. Equality walks the two
 * point lists pair by pair, and the hash folds every point in with XOR.
 */
using System.Windows;
using System.Windows.Media;
using DrawingSystem.Entities;

namespace DrawingSystem.History.Serializers
{
    public class PencilSerializer : DashBoundedEntitySerializer
    {
        public PointCollection Points { get; private set; }
        public Point StartPoint { get; private set; }
        public double X { get; private set; }
        public double Y { get; private set; }
        public bool HighlightMode { get; set; }
        public int OriginalThickness { get; set; }

        public PencilSerializer(Pencil entity)
            : base(entity)
        {
            // Cloning gives the snapshot its own collection, so later edits to the entity's points
            // do not change it. A null list stays null.
            Points = entity.Points?.Clone();
            StartPoint = entity.StartPoint;
            X = entity.X;
            Y = entity.Y;
            HighlightMode = entity.HighlightMode;
            OriginalThickness = entity.OriginalThickness;
        }

        protected override bool CompareParameters(BaseEntitySerializer other)
        {
            if (!base.CompareParameters(other))
            {
                return false;
            }
            // When other is not a PencilSerializer, the result rests on the base comparison alone.
            if (other is PencilSerializer e)
            {
                if (StartPoint != e.StartPoint)
                {
                    return false;
                }
                if (X != e.X || Y != e.Y)
                {
                    return false;
                }
                if (HighlightMode != e.HighlightMode)
                {
                    return false;
                }
                if (OriginalThickness != e.OriginalThickness)
                {
                    return false;
                }
                // Counts compare as nullable ints: two null lists match, but a null list does not
                // match an empty one.
                if (Points?.Count != e.Points?.Count)
                {
                    return false;
                }
                // When Points is null the bound compares false and the loop is skipped. The count
                // check above keeps e.Points the same length as Points.
                for (var i = 0; i < Points?.Count; ++i)
                {
                    var selfPoint = Points[i];
                    var otherPoint = e.Points[i];
                    if (selfPoint != otherPoint)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        protected override int ExtendHashCode(int hashcode)
        {
            hashcode = base.ExtendHashCode(hashcode);
            hashcode ^= StartPoint.GetHashCode();
            hashcode ^= X.GetHashCode();
            hashcode ^= Y.GetHashCode();
            hashcode ^= HighlightMode.GetHashCode();
            hashcode ^= OriginalThickness.GetHashCode();
            // Null handling is the same as in the comparison loop: with no points, nothing is
            // added to the hash.
            for (var i = 0; i < Points?.Count; ++i)
            {
                var point = Points[i];
                hashcode ^= point.GetHashCode();
            }
            return hashcode;
        }
    }
}

/*
 * Snapshots an entity by its four bounding edges, and compares and hashes it on those edges only.
 */
using DrawingSystem.Entities;

namespace DrawingSystem.History.Serializers
{
    public class MultiPointsEntitySerializer : BaseEntitySerializer
    {
        public double Left { get; private set; }
        public double Right { get; private set; }
        public double Top { get; private set; }
        public double Bottom { get; private set; }

        public MultiPointsEntitySerializer(BaseMultiPointsEntity entity)
            : base(entity)
        {
            Left = entity.Left;
            Right = entity.Right;
            Top = entity.Top;
            Bottom = entity.Bottom;
        }

        protected override bool CompareParameters(BaseEntitySerializer other)
        {
            // Any MultiPointsEntitySerializer subtype passes this check, so a blur and an image
            // with equal bounds match here. Subclasses add a type test.
            return other is MultiPointsEntitySerializer e
                && Left == e.Left
                && Right == e.Right
                && Top == e.Top
                && Bottom == e.Bottom;
        }

        protected override int ExtendHashCode(int hashcode)
        {
            // XOR ignores order, so swapped Left and Right values give the same hash, although
            // equality still tells them apart.
            hashcode ^= Left.GetHashCode();
            hashcode ^= Right.GetHashCode();
            hashcode ^= Top.GetHashCode();
            hashcode ^= Bottom.GetHashCode();
            return hashcode;
        }
    }
}

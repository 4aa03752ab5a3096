/*
 * Abstract base snapshot for entities placed by their top-left corner, storing Top and Left.
 */
using DrawingSystem.Entities;

namespace DrawingSystem.History.Serializers
{
    public abstract class DashBoundedEntitySerializer : BaseEntitySerializer
    {
        public double Top { get; private set; }
        public double Left { get; private set; }

        public DashBoundedEntitySerializer(DashBoundedEntity entity)
            : base(entity)
        {
            Top = entity.Top;
            Left = entity.Left;
        }

        protected override bool CompareParameters(BaseEntitySerializer other)
        {
            // Any DashBoundedEntitySerializer subtype passes this check, and subclasses add their
            // own type test. Doubles must match exactly, so 10 and 10.0001 differ.
            return other is DashBoundedEntitySerializer e
                && Left == e.Left && Top == e.Top;
        }

        protected override int ExtendHashCode(int hashcode)
        {
            hashcode ^= Left.GetHashCode();
            hashcode ^= Top.GetHashCode();
            return hashcode;
        }
    }
}

/*
 * Abstract base snapshot for two-point entities, storing Start and End and comparing on them.
 */
using System.Windows;
using DrawingSystem.Entities;

namespace DrawingSystem.History.Serializers
{
    public abstract class TwoPointsEntitySerializer : BaseEntitySerializer
    {
        public Point Start { get; private set; }
        public Point End { get; private set; }

        public TwoPointsEntitySerializer(TwoPointsEntity entity)
            : base(entity)
        {
            Start = entity.Start;
            End = entity.End;
        }

        protected override bool CompareParameters(BaseEntitySerializer other)
        {
            // Point == compares X and Y exactly, so snapshots with Start and End swapped are
            // unequal.
            return other is TwoPointsEntitySerializer e
                && Start == e.Start && End == e.End;
        }

        protected override int ExtendHashCode(int hashcode)
        {
            // XOR is symmetric, so swapped endpoints share a hash even though equality differs.
            hashcode ^= Start.GetHashCode();
            hashcode ^= End.GetHashCode();
            return hashcode;
        }
    }
}

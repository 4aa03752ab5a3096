/*
 * Records an Arrow's head direction next to the two-point state kept by the base serializer, so
 * the Arrow constructor taking this serializer can restore which end carries the head.
 */
using DrawingSystem.Entities;

namespace DrawingSystem.History.Serializers
{
    public class ArrowSerializer : TwoPointsEntitySerializer
    {
        public bool InverseArrow { get; private set; }

        public ArrowSerializer(Arrow entity)
            : base(entity)
        {
            InverseArrow = entity.InverseArrow;
        }

        /// <summary>
        /// The direction of the arrow takes part in the comparison and in the hash.
        /// </summary>
        protected override bool CompareParameters(BaseEntitySerializer other)
        {
            return base.CompareParameters(other) && other is ArrowSerializer e && InverseArrow == e.InverseArrow;
        }

        protected override int ExtendHashCode(int hashcode)
        {
            hashcode = base.ExtendHashCode(hashcode);
            // A bool hashes to 1 or 0, so false leaves the base hash unchanged and true flips its
            // lowest bit.
            hashcode ^= InverseArrow.GetHashCode();
            return hashcode;
        }
    }
}

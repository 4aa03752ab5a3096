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
        /// InverseArrow feeds the hash, but CompareParameters is inherited and compares only Start
        /// and End.
        /// </summary>
        protected override int ExtendHashCode(int hashcode)
        {
            hashcode = base.ExtendHashCode(hashcode);
            hashcode ^= InverseArrow.GetHashCode();
            return hashcode;
        }
    }
}

using DrawingSystem.Entities;
using System.Windows.Media;

namespace DrawingSystem.History.Serializers
{
    public class FourPointsEntitySerializer : MultiPointsEntitySerializer
    {
        public Brush FillBrush { get; private set; }

        public FourPointsEntitySerializer(FourPointsEntity entity)
            : base(entity)
        {
            FillBrush = entity.FillBrush;
        }

        /// <summary>
        /// Hashes the fill brush by its own hash. Equality comes from the base comparison alone, so
        /// FillBrush does not take part in it.
        /// </summary>
        protected override int ExtendHashCode(int hashcode)
        {
            hashcode = base.ExtendHashCode(hashcode);
            hashcode ^= FillBrush.GetHashCode();
            return hashcode;
        }
    }
}

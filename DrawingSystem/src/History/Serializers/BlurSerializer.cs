/*
 * Snapshots a blur region as the bounds from MultiPointsEntitySerializer plus the bitmap it shows.
 */
using DrawingSystem.Entities;
using System.Windows.Media.Imaging;

namespace DrawingSystem.History.Serializers
{
    public class BlurSerializer : MultiPointsEntitySerializer
    {
        public BitmapSource Source;

        public BlurSerializer(Blur entity)
            : base(entity)
        {
            Source = entity.Source;
        }

        protected override bool CompareParameters(BaseEntitySerializer other)
        {
            if (!base.CompareParameters(other))
            {
                return false;
            }

            // BitmapSource has no == overload, so Source matches only the same object, and two
            // bitmaps with equal pixels differ.
            return other is BlurSerializer e
                && Source == e.Source;
        }

        protected override int ExtendHashCode(int hashcode)
        {
            hashcode = base.ExtendHashCode(hashcode);
            // Hashes the same bitmap object that equality compares.
            hashcode ^= Source.GetHashCode();
            return hashcode;
        }
    }
}

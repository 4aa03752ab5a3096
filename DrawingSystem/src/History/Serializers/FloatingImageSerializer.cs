/*
 * Snapshots a floating image as its four bounds plus the BitmapSource it displays.
 */
using DrawingSystem.Entities;
using System.Windows.Media.Imaging;

namespace DrawingSystem.History.Serializers
{
    public class FloatingImageSerializer : MultiPointsEntitySerializer
    {
        public BitmapSource Source;

        public FloatingImageSerializer(FloatingImage entity)
            : base(entity)
        {
            Source = entity.Source;
        }

        protected override bool CompareParameters(BaseEntitySerializer other)
        {
            // Bounds are checked first. Source then matches only the same bitmap object, because
            // BitmapSource has no == overload.
            if (!base.CompareParameters(other))
            {
                return false;
            }

            return other is FloatingImageSerializer e
                && Source == e.Source;
        }

        protected override int ExtendHashCode(int hashcode)
        {
            // The bitmap's hash is XORed onto the hash of the bounds.
            hashcode = base.ExtendHashCode(hashcode);
            hashcode ^= Source.GetHashCode();
            return hashcode;
        }
    }
}

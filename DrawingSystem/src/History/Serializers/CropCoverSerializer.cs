/*
 * Snapshots a crop cover, whose only compared state is the AreaSize it covers.
 */
using System.Windows;
using DrawingSystem.Entities;

namespace DrawingSystem.History.Serializers
{
    public class CropCoverSerializer : BaseEntitySerializer
    {
        public Size AreaSize { get; private set; }

        public CropCoverSerializer(CropCover entity)
            : base(entity)
        {
            AreaSize = entity.AreaSize;
        }

        protected override bool CompareParameters(BaseEntitySerializer other)
        {
            // Equality and the hash both rest on AreaSize alone, and Size compares Width and
            // Height by value.
            return other is CropCoverSerializer e && AreaSize == e.AreaSize;
        }

        protected override int ExtendHashCode(int hashcode)
        {
            hashcode ^= AreaSize.GetHashCode();
            return hashcode;
        }
    }
}

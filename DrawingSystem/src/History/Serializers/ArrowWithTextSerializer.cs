/*
 * Snapshots an arrow that carries text, adding its text and rotation to what ArrowSerializer
 * stores.
 */
using DrawingSystem.Entities;

namespace DrawingSystem.History.Serializers
{
    public class ArrowWithTextSerializer : ArrowSerializer
    {
        public string TextData { get; private set; }
        public int RotationAngle { get; private set; }

        public ArrowWithTextSerializer(ArrowWithText entity)
            : base(entity)
        {
            TextData = entity.TextData;
            RotationAngle = entity.RotationAngle;
        }

        protected override bool CompareParameters(BaseEntitySerializer other)
        {
            // The arrow fields must match first; only then are the text and the angle compared.
            if (!base.CompareParameters(other))
            {
                return false;
            }

            return other is ArrowWithTextSerializer e
                && TextData == e.TextData
                && RotationAngle == e.RotationAngle;
        }

        protected override int ExtendHashCode(int hashcode)
        {
            hashcode = base.ExtendHashCode(hashcode);
            // Each extra field is XORed into the hash from ArrowSerializer, so the hash covers the
            // same fields that CompareParameters checks.
            hashcode ^= TextData.GetHashCode();
            hashcode ^= RotationAngle.GetHashCode();
            return hashcode;
        }
    }
}

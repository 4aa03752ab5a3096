/*
 * Snapshots a text entity as its top-left position plus its text and rotation angle.
 */
using DrawingSystem.Entities;

namespace DrawingSystem.History.Serializers
{
    public class TextSerializer : DashBoundedEntitySerializer
    {
        public string TextData { get; private set; }
        public int RotationAngle { get; private set; }

        public TextSerializer(Text entity)
            : base(entity)
        {
            TextData = entity.TextData;
            RotationAngle = entity.RotationAngle;
        }

        protected override bool CompareParameters(BaseEntitySerializer other)
        {
            // The position must match before the text and angle are compared, and string ==
            // compares contents.
            if (!base.CompareParameters(other))
            {
                return false;
            }

            return other is TextSerializer e
                && TextData == e.TextData
                && RotationAngle == e.RotationAngle;
        }

        protected override int ExtendHashCode(int hashcode)
        {
            // The text and angle are XORed onto the position hash, covering the same fields that
            // equality checks.
            hashcode = base.ExtendHashCode(hashcode);
            hashcode ^= TextData.GetHashCode();
            hashcode ^= RotationAngle.GetHashCode();
            return hashcode;
        }
    }
}

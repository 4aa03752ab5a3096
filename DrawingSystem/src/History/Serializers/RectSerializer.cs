/*
 * Snapshots a rectangle; HighlightMode is stored but plays no part in equality or hashing.
 */
using DrawingSystem.Entities;

namespace DrawingSystem.History.Serializers
{
    public class RectSerializer : FourPointsEntitySerializer
    {
        public bool HighlightMode { get; set; }

        public RectSerializer(Rect entity)
            : base(entity)
        {
            HighlightMode = entity.HighlightMode;
        }
    }
}

/*
 * Snapshots a straight line; Start, End, equality and hashing come from TwoPointsEntitySerializer.
 */
using DrawingSystem.Entities;

namespace DrawingSystem.History.Serializers
{
    public class LineSerializer : TwoPointsEntitySerializer
    {
        public LineSerializer(Line entity)
            : base(entity)
        {
        }
    }
}

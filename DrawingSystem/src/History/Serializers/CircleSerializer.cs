/*
 * Snapshots a circle; bounds, fill, equality and hashing all come from FourPointsEntitySerializer.
 */
using DrawingSystem.Entities;

namespace DrawingSystem.History.Serializers
{
    public class CircleSerializer : FourPointsEntitySerializer
    {
        public CircleSerializer(Circle entity)
            : base(entity)
        {
        }
    }
}

using DrawingSystem.Entities;
using System.Windows.Media;

namespace DrawingSystem.History.Serializers
{
    /// <summary>
    /// Equality and the hash come from the base alone, so FillBrush takes part in neither.
    /// </summary>
    public class FourPointsEntitySerializer : MultiPointsEntitySerializer
    {
        public Brush FillBrush { get; private set; }

        public FourPointsEntitySerializer(FourPointsEntity entity)
            : base(entity)
        {
            FillBrush = entity.FillBrush;
        }
    }
}

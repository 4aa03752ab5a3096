/*
 * Lists four sides, Left, Top, Right and Bottom, plus Empty.
 */
using DrawingSystem.History.Serializers;

namespace DrawingSystem.Entities
{
    internal enum CircleSides
    {
        Empty, Left, Top, Right, Bottom
    }
}

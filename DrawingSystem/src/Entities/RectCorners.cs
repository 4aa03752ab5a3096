/*
 * Names rectangle corners clockwise from top-left; Empty is the zero default.
 */
namespace DrawingSystem.Entities {
    public enum RectCorners {
        Empty,
        TopLeft,
        TopRight,
        BottomRight,
        BottomLeft,
    }
}

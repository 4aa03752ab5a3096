namespace DrawingSystem.Entities {
    /// <summary>
    /// Empty means no handle is grabbed; the others run clockwise from the left side, corners and
    /// sides in turn.
    /// </summary>
    public enum ShapePoints {
        Empty,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        BottomLeft,
    }
}

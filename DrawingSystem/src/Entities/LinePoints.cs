/*
 * Names a line's endpoints, with Empty as the default zero value.
 */
namespace DrawingSystem.Entities {
    public enum LinePoints {
        Empty,
        Start,
        End,
    }
}

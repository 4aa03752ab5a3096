/*
 * Mouse modes are numbered from 1, so default zero is no mode.
 */
namespace DrawingSystem.Entities {
    public enum MouseMovingMode {
        SelectMode = 1,
        DragMode,
        ResizeMode,
    }
}

/*
 * Numbers drawable entity kinds from 1, so default zero names none.
 */
namespace DrawingSystem.Entities {
    public enum EntityType {
        LINE = 1,
        RECT = 2,
        CIRCLE = 3,
        ARROW = 4,
        PENCIL = 5,
        TEXT = 6,
        TEXT_ARROW = 7,
        BLUR = 8,

        IMAGE = 9,
    }
}

/*
 * Builds a new drawing entity for an EntityType from the shared controller and the start point.
 * Any type without a case yields null, so callers must check the result.
 */
using System.Windows;

namespace DrawingSystem.Entities
{
    public class EntitiesFactory
    {
        private readonly IDrawingController ctrl;

        public EntitiesFactory(IDrawingController ctrl)
        {
            this.ctrl = ctrl;
        }

        public IDrawingEntity? CreateEntity(EntityType type, Point pos)
        {
            // Rect here is the entity type taking a controller and a point, not
            // System.Windows.Rect, because names in enclosing namespaces take precedence over
            // using imports.
            return type switch
            {
                EntityType.RECT => new Rect(ctrl, pos),
                EntityType.CIRCLE => new Circle(ctrl, pos),
                EntityType.LINE => new Line(ctrl, pos),
                EntityType.PENCIL => new Pencil(ctrl, pos),
                EntityType.ARROW => new Arrow(ctrl, pos),
                EntityType.TEXT => new Text(ctrl, pos),
                EntityType.TEXT_ARROW => new ArrowWithText(ctrl, pos),
                EntityType.BLUR => new Blur(ctrl, pos),
                EntityType.IMAGE => new FloatingImage(ctrl, pos),
                _ => null,
            };
        }
    }
}

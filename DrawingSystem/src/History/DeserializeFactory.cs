/*
 * Rebuilds a drawing entity from a history snapshot by matching the snapshot's runtime type and
 * calling that entity's snapshot constructor with the shared controller.
 */
using DrawingSystem.Entities;
using DrawingSystem.History.Serializers;

namespace DrawingSystem.History
{
    public class DeserializeFactory
    {
        /// <summary>
        /// This controller is handed to every entity that is rebuilt.
        /// </summary>
        readonly IDrawingController ctrl;

        public DeserializeFactory(IDrawingController ctrl)
        {
            this.ctrl = ctrl;
        }

        public IDrawingEntity Deserialize(IEntitySerializer item)
        {
            switch (item)
            {
                // This case must stay ahead of the ArrowSerializer case, because
                // ArrowWithTextSerializer derives from it.
                case ArrowWithTextSerializer arrowWithText:
                    return new ArrowWithText(ctrl, arrowWithText);

                case ArrowSerializer arrow:
                    return new Arrow(ctrl, arrow);

                case LineSerializer line:
                    return new Line(ctrl, line);

                case RectSerializer rect:
                    return new Rect(ctrl, rect);

                case CircleSerializer circle:
                    return new Circle(ctrl, circle);

                case TextSerializer text:
                    return new Text(ctrl, text);

                case PencilSerializer pencil:
                    return new Pencil(ctrl, pencil);

                case BlurSerializer blur:
                    return new Blur(ctrl, blur);

                case CropCoverSerializer cropCover:
                    return new CropCover(ctrl, cropCover);

                case FloatingImageSerializer floatingImage:
                    return new FloatingImage(ctrl, floatingImage);
                default:
                    // Unknown snapshot types and a null item fall through to here and yield null,
                    // so callers must handle a missing entity.
                    return null;
            }
        }
    }
}

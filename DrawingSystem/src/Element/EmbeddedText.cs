using System.Windows;
using System.Windows.Input;
using DrawingSystem.Entities;
using DrawingSystem.History.Serializers;

namespace DrawingSystem.Element
{
    /// <summary>
    /// The caption of a text arrow. It is placed beside a point of its container, drawn with the
    /// container's stroke settings, and passes its mouse events to the container, so dragging the
    /// caption moves the whole arrow.
    /// </summary>
    internal class EmbeddedText : BaseText
    {
        /// <summary>
        /// Gap between the anchor point and the caption's box.
        /// </summary>
        private const double OFFSET = 10;

        private readonly ITextContainer container;

        public EmbeddedText(IDrawingController ctrl, Point pos, ITextContainer container)
            : this(ctrl, pos, container, string.Empty, 0)
        {
            FirstEdit = true;
        }

        /// <summary>
        /// A restored arrow hands over its saved stroke settings, which may differ from the
        /// controller's current ones. A restored caption is not a first edit, so Escape only
        /// clears the selection.
        /// </summary>
        public EmbeddedText(IDrawingController ctrl, Point pos, ITextContainer container, string text, int angle)
            : base(ctrl, pos, text, angle)
        {
            this.container = container;

            SetStrokeBrush(container.StrokeBrush);
            SetStrokeShadow(container.ShadowEnabled);
            if (StrokeThickness != container.StrokeThickness)
            {
                MainText.FontSize = ThicknessToSize(container.StrokeThickness);
                // Rebuilds the caret and the white outline for the new font size.
                RecalculateCoordinates(0, 0, 1, 1);
            }
            FirstEdit = false;
        }

        /// <summary>
        /// Selecting the arrow opens its caption for typing, unless the caption is turned, since
        /// caret placement assumes horizontal text.
        /// </summary>
        public override void BeforeActivate()
        {
            base.BeforeActivate();
            if (RotationAngle == 0)
            {
                IsEditMode = true;
            }
        }

        protected override void OnMouseDown(object sender, MouseEventArgs e)
        {
            container.TextMouseDown(e);
        }

        protected override void OnMouseUp(object sender, MouseEventArgs e)
        {
            container.TextMouseUp(e);
        }

        protected override void OnMouseMove(object sender, MouseEventArgs e)
        {
            container.TextMouseMove(e);
        }

        public void PutLeft(Point point)
        {
            var box = BoxSize;
            Place(point.X - OFFSET - box.Width, point.Y - box.Height / 2);
        }

        public void PutTop(Point point)
        {
            var box = BoxSize;
            Place(point.X - box.Width / 2, point.Y - OFFSET - box.Height);
        }

        public void PutRight(Point point)
        {
            var box = BoxSize;
            Place(point.X + OFFSET, point.Y - box.Height / 2);
        }

        public void PutBottom(Point point)
        {
            var box = BoxSize;
            Place(point.X - box.Width / 2, point.Y + OFFSET);
        }

        /// <summary>
        /// Size of the caption on screen: width and height swap when it is turned sideways.
        /// </summary>
        private Size BoxSize => RotationAngle == 90 || RotationAngle == -90
            ? new Size(TextSize.Height, TextSize.Width)
            : TextSize;

        /// <summary>
        /// Puts the box's top-left corner at (left, top). Left/Top is the rotation pivot, so it is
        /// derived from the box per angle, the reverse of BaseText.SetCoordinates.
        /// </summary>
        private void Place(double left, double top)
        {
            var size = TextSize;
            switch (RotationAngle)
            {
                case 90:
                    Left = left + size.Height;
                    Top = top;
                    break;
                case -90:
                    Left = left;
                    Top = top + size.Width;
                    break;
                case 0:
                    Left = left;
                    Top = top;
                    break;
                default:
                    Left = left + size.Width;
                    Top = top + size.Height;
                    break;
            }
            SetCoordinates();
        }

        /// <summary>
        /// The caption is saved by its container (ArrowWithTextSerializer) and never enters the
        /// history list itself.
        /// </summary>
        public override IEntitySerializer Serialize()
        {
            return null;
        }
    }
}

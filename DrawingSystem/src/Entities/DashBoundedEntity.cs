using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DrawingSystem.History.Serializers;

namespace DrawingSystem.Entities
{
    /// <summary>
    /// An entity placed by its top-left corner and shown as selected by a dashed frame rather than
    /// by handles, so it is moved but never resized with the mouse.
    /// </summary>
    public abstract class DashBoundedEntity : BaseEntity
    {
        protected readonly SelectionBorder border = new SelectionBorder();

        public double Top { get; set; }
        public double Left { get; set; }

        public DashBoundedEntity(IDrawingController ctrl, Point pos) : base(ctrl, pos)
        {
        }

        public DashBoundedEntity(IDrawingController ctrl, DashBoundedEntitySerializer serializer) : base(ctrl, serializer)
        {
            Top = serializer.Top;
            Left = serializer.Left;
        }

        /// <summary>
        /// The frame's shapes are taken off the canvas with the other extra shapes when the entity
        /// is deselected.
        /// </summary>
        public override IEnumerable<UIElement> GetAllExtraShapes()
        {
            return base.GetAllExtraShapes().Concat(border.GetShapes());
        }

        // There are no point handles, so ResizeMode is never entered.
        protected override void DoResize(double deltaX, double deltaY)
        { }

        protected override void OnPointMouseEnter(object sender, MouseEventArgs e)
        { }
    }
}

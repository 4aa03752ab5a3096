using DrawingSystem.History.Serializers;
using DrawingSystem.Utils;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DrawingSystem.Entities
{
    /// <summary>
    /// Shades the part of the canvas outside the crop once entities have grown the canvas past it.
    /// AreaSize is the whole canvas; the crop's place in it comes from the controller's state, where
    /// CropRect and CurrentRect are both in image coordinates.
    /// </summary>
    public class CropCover : BaseEntity
    {
        private readonly List<Shape> shaders = ShadersHelper.CreateShaders();

        public Size AreaSize { get; set; }

        /// <summary>
        /// Fixed values, so the snapshot of the cover does not change with the tool settings or
        /// the zoom.
        /// </summary>
        public override Brush StrokeBrush => shaders[0].Fill;
        public override int StrokeThickness => 0;

        public CropCover(IDrawingController ctrl) : base(ctrl, new Point())
        {
            SetHitTestVisibility();
        }

        public CropCover(IDrawingController ctrl, CropCoverSerializer serializer) : base(ctrl, serializer)
        {
            AreaSize = serializer.AreaSize;
            SetHitTestVisibility();
        }

        /// <summary>
        /// Clicks go through the shades, so entities lying outside the crop can still be picked.
        /// </summary>
        private void SetHitTestVisibility()
        {
            foreach (var shader in shaders)
            {
                shader.IsHitTestVisible = false;
            }
        }

        public override IEnumerable<UIElement> GetMainShapes()
        {
            return shaders;
        }

        /// <summary>
        /// Only fits the shades. A reported move would expand the canvas, which adjusts the cover
        /// and commits it again.
        /// </summary>
        public override void Commit()
        {
            SetCoordinates();
            IsCommitted = true;
        }

        protected override Size SetCoordinates()
        {
            var state = ctrl.GetState();
            var topLeft = new Point(state.CropRect.X - state.CurrentRect.X, state.CropRect.Y - state.CurrentRect.Y);
            var bottomRight = new Point(topLeft.X + state.CropRect.Width, topLeft.Y + state.CropRect.Height);
            ShadersHelper.SetShadersCoordinates(AreaSize, topLeft, bottomRight, shaders);
            return AreaSize;
        }

        // The cover takes no mouse input and is never drawn with the mouse.
        public override void Expand(Point pos)
        { }

        protected override void SelectAction(MouseEventArgs e)
        { }

        protected override void DoResize(double deltaX, double deltaY)
        { }

        protected override void OnPointMouseEnter(object sender, MouseEventArgs e)
        { }

        public override IEntitySerializer Serialize()
        {
            return new CropCoverSerializer(this);
        }
    }
}

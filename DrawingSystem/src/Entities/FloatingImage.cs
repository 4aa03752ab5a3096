using DrawingSystem.History.Serializers;
using DrawingSystem.Utils;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace DrawingSystem.Entities
{
    /// <summary>
    /// An added or pasted picture, drawn as a rectangle filled with the image. It lies in the
    /// background under the drawing and can be moved, but not resized or restyled.
    /// </summary>
    public class FloatingImage : BaseMultiPointsEntity
    {
        public BitmapSource Source { get; private set; }

        public override int StrokeThickness => ctrl.StrokeThickness;
        public override Brush StrokeBrush => ctrl.StrokeBrush;
        public override bool ShadowEnabled => ctrl.ShadowEnabled;
        public override bool IsBackground => true;

        /// <summary>
        /// The picture comes later through SetSource. The transparent stroke draws nothing; the
        /// stroke settings reported are the controller's, so selecting the picture keeps the tool's.
        /// </summary>
        public FloatingImage(IDrawingController ctrl, Point pos) : base(ctrl, pos)
        {
            MainShape = new Rectangle
            {
                Stroke = Brushes.Transparent,
                StrokeThickness = 0,
            };
        }

        public FloatingImage(IDrawingController ctrl, FloatingImageSerializer serializer) : base(ctrl, serializer)
        {
            MainShape = new Rectangle
            {
                Stroke = serializer.StrokeBrush,
                StrokeThickness = 0,
            };
            SetFill(serializer.Source);
        }

        /// <summary>
        /// Places the picture at its own size with the top-left corner at the creation point.
        /// </summary>
        public void SetSource(BitmapSource source)
        {
            SetFill(source);
            Left = X;
            Top = Y;
            Right = X + source.Width;
            Bottom = Y + source.Height;
        }

        private void SetFill(BitmapSource source)
        {
            Source = source;
            MainShape.Fill = new ImageBrush(source);
        }

        /// <summary>
        /// The pixels are turned with the edges, so the picture keeps its look in the turned frame.
        /// </summary>
        public override void RotateLeft(Point origin)
        {
            SetFill(RotatePixels(RotationHelper.RotatePixelsLeft));
            base.RotateLeft(origin);
        }

        public override void RotateRight(Point origin)
        {
            SetFill(RotatePixels(RotationHelper.RotatePixelsRight));
            base.RotateRight(origin);
        }

        /// <summary>
        /// The turned picture is as wide as the source is tall, 4 bytes per Bgra32 pixel.
        /// </summary>
        private BitmapSource RotatePixels(Func<byte[], int, int, byte[]> rotate)
        {
            var width = Source.PixelWidth;
            var height = Source.PixelHeight;
            var pixels = rotate(PixelsHelper.GetPixelsAsByteArray(Source), width, height);
            return BitmapSource.Create(height, width, 96, 96, PixelFormats.Bgra32, BitmapPalettes.WebPalette, pixels, height * 4);
        }

        protected override double GetActualStrokeThickness()
        {
            return 0;
        }

        protected override int GetActualBlurRadius()
        {
            return 0;
        }

        public override IEntitySerializer Serialize()
        {
            return new FloatingImageSerializer(this);
        }
    }
}

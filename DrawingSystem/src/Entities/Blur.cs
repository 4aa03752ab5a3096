using DrawingSystem.History.Serializers;
using DrawingSystem.Utils;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace DrawingSystem.Entities
{
    /// <summary>
    /// Creates a rectangle copy of area and blurrs it
    /// </summary>
    public class Blur : BaseMultiPointsEntity
    {
        public BitmapSource Source { get; private set; }

        public override int StrokeThickness => ctrl.StrokeThickness;
        public override Brush StrokeBrush => ctrl.StrokeBrush;
        public override bool ShadowEnabled => ctrl.ShadowEnabled;
        protected override bool IsDraggable => false;

        private readonly SelectionBorder border = new SelectionBorder();

        public Blur(IDrawingController ctrl, Point pos) : base(ctrl, pos)
        {
            MainShape = new Rectangle
            {
                Stroke = Brushes.Black,
                StrokeThickness = 0,
                StrokeDashArray = new DoubleCollection { 4, 4 },
            };

            Source = ctrl.GetBitmapData();
            ModifiersChanged();
        }

        public Blur(IDrawingController ctrl, BlurSerializer serializer) : base(ctrl, serializer)
        {
            Source = serializer.Source;
            MainShape = new Rectangle
            {
                Stroke = Brushes.Black,
                StrokeThickness = 0,
                StrokeDashArray = new DoubleCollection { 4, 4 },
                Fill = new ImageBrush(Source),
            };
        }

        public override IEnumerable<UIElement> GetExtraShapes()
        {
            return IsActivated ? GetAllExtraShapes() : System.Linq.Enumerable.Empty<UIElement>();
        }

        public override IEnumerable<UIElement> GetAllExtraShapes()
        {
            return border.GetShapes();
        }

        /// <summary>
        /// Fetches fresh pixels and redraws the blur; the pixels are kept, since the history
        /// snapshot rebuilds the blur from them. The shape is hidden during capture so its own
        /// blur is not copied into the new pixels.
        /// </summary>
        private void AfterCanvasSizeChanged()
        {
            // A blur taken off the canvas, deleted or replaced on undo and redo, stops listening.
            if (MainShape.Parent == null)
            {
                ctrl.CanvasSizeChanged -= AfterCanvasSizeChanged;
                return;
            }
            MainShape.Visibility = Visibility.Hidden;
            Source = ctrl.GetBitmapData();
            MainShape.Visibility = Visibility.Visible;

            SetCoordinates(); // redraw blur with new pixel data
        }

        protected override Size SetCoordinates()
        {
            // Clamping to the drawing area keeps the CroppedBitmap rectangle inside the source,
            // since cropping outside the bitmap throws.
            Left = Math.Max(Left, 0);
            Top = Math.Max(Top, 0);
            Right = Math.Min(Right, ctrl.AreaSize.Width);
            Bottom = Math.Min(Bottom, ctrl.AreaSize.Height);
            var size = base.SetCoordinates();
            var width = (int)size.Width;
            var height = (int)size.Height;

            // Blurr image from the kept pixels, only while they have the drawing area's size: on a
            // resize the size-changed handler redraws once it has fetched the new pixels.
            if (width > 0 && height > 0 && Source != null
                && Source.PixelWidth == (int)ctrl.AreaSize.Width && Source.PixelHeight == (int)ctrl.AreaSize.Height)
            {
                // Size is truncated to whole pixels; a 10.7 wide area crops 10 pixels.
                var x = (int)Math.Max(Left, 0);
                var y = (int)Math.Max(Top, 0);
                var rect = new Int32Rect(x, y, width, height);

                var croppedBitmap = new CroppedBitmap(Source, rect);
                var pixels = PixelsHelper.GetPixelsAsByteArray(croppedBitmap);
                var image = BlurImage(pixels, croppedBitmap.PixelWidth, croppedBitmap.PixelHeight);

                MainShape.Fill = new ImageBrush(image);
            }

            border.SetCoordinates(new Point(Left, Top), size);

            return size;
        }

        private ImageSource BlurImage(byte[] pixels, int width, int height)
        {
            var blurred = new BlurHelper(pixels, width, height).Blur();

            // Stride is 4 bytes per Bgra32 pixel; a width of 50 gives 200.
            return BitmapSource.Create(width, height, 96, 96, PixelFormats.Bgra32, BitmapPalettes.WebPalette, blurred, width * 4);
        }

        public override void Commit()
        {
            base.Commit();
            ctrl.CanvasSizeChanged -= AfterCanvasSizeChanged;
            ctrl.CanvasSizeChanged += AfterCanvasSizeChanged;
        }

        public override void BeforeActivate()
        {
            base.BeforeActivate();
            border.Show();
            SetCoordinates();
        }

        public override void BeforeDeactivate()
        {
            base.BeforeDeactivate();
            border.Hide();
            SetCoordinates();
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
            return new BlurSerializer(this);
        }

        protected override void FinishMoving() { } // do not flip rect
    }
}

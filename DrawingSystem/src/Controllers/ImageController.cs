/*
 * Tracks how the background image is cropped, scaled and rotated, and pushes the resulting view to
 * an ICanvasContainer. CropRect is the area chosen by cropping and CurrentRect the area actually
 * shown, which ExpandCanvas can grow to cover entities; both live in the current scaled and
 * rotated image space, and canvas coordinates are relative to CurrentRect's origin. Every change
 * ends in LoadCroppedImage, which maps CurrentRect back to unrotated image coordinates for the
 * container. LoadImage must run first because it sets originalSize, which the rotation and
 * trimming arithmetic depend on; GetState and LoadState save and restore everything except
 * originalSize.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DrawingSystem.History;
using DrawingSystem.Utils;

namespace DrawingSystem.Controllers
{
    internal interface ICanvasContainer
    {
        Size AreaSize { get; }
        void SetBackground(ImageBrush bg);
        void TransformBackground(Rect rect, double scaleX, double scaleY, int angle);
        void SetSize(double width, double height, bool keepAR = false);
    }

    internal class ImageController
    {
        private readonly DpiConverter dpiConverter = new DpiConverter();
        private readonly ICanvasContainer canvasContainer;

        private Size originalSize;
        /// <summary>
        /// Accumulated scale factors; Scale multiplies into them rather than replacing them.
        /// </summary>
        private double ScaleX = 1, ScaleY = 1;
        /// <summary>
        /// Rotation in degrees, a multiple of 90 kept between -180 and 180 by the rotate methods.
        /// </summary>
        private int currentAngle = 0;
        private Rect CropRect, CurrentRect;

        public ImageController(ICanvasContainer container)
        {
            canvasContainer = container;
        }

        public Size? LoadImage(ImageSource image)
        {
            if (image is BitmapSource source)
            {
                // Sizes come from the DPI-corrected bitmap, rounded to whole pixels, and both
                // rects reset to the full image. A non-bitmap source returns null and leaves state
                // unchanged.
                var dpiCorrectedSource = dpiConverter.Convert(source);
                int width = (int)Math.Round(dpiCorrectedSource.Width);
                int height = (int)Math.Round(dpiCorrectedSource.Height);
                originalSize = new Size(width, height);
                CropRect = new Rect(originalSize);
                CurrentRect = new Rect(originalSize);
                var bg = new ImageBrush
                {
                    ImageSource = dpiCorrectedSource
                };
                canvasContainer.SetBackground(bg);
                return originalSize;
            }
            return null;
        }

        /// <summary>
        /// rect is relative to the shown area, so it is shifted by CurrentRect's origin into image
        /// space. Example: CurrentRect at (10,20) and rect (5,5,100,50) give (15,25,100,50), and
        /// the returned (5,5) is how far the canvas origin moved.
        /// </summary>
        public Point CropCanvas(Rect rect)
        {
            var offset = new Point(rect.X, rect.Y);
            rect.Offset(CurrentRect.X, CurrentRect.Y);
            CropRect = rect;
            CurrentRect = rect;
            LoadCroppedImage(CropRect);
            return offset;
        }

        private void LoadCroppedImage(Rect rect, bool keepAR = false)
        {
            LoadCroppedImage(rect, rect.Size, keepAR);
        }

        /// <summary>
        /// The container size uses the rounded width and height; areaSize differs from rect.Size
        /// only during rotation, where it is the pre-rotation area swapped.
        /// </summary>
        private void LoadCroppedImage(Rect rect, Size areaSize, bool keepAR = false)
        {
            rect = new Rect(
                Math.Round(rect.X), Math.Round(rect.Y), 
                Math.Round(rect.Width), Math.Round(rect.Height)
            );

            var normalized = NormalizeRect(rect, areaSize);
            canvasContainer.TransformBackground(normalized, ScaleX, ScaleY, currentAngle);
            canvasContainer.SetSize(rect.Width, rect.Height, keepAR);
        }

        /// <summary>
        /// Both rects arrive canvas-relative and are moved into image space, totalRect only when it
        /// has area. The shown area is clipped to the other entities' extent, then widened to
        /// CropRect and the moved entity, so it can shrink back but never inside the crop. Example:
        /// CurrentRect and crop (0,0,100,100), entity now at (-10,0,20,20), returns (-10,0).
        /// </summary>
        public Point ExpandCanvas(Rect entityRect, Rect totalRect)
        {
            var old = CurrentRect;
            var x0 = CurrentRect.X;
            var y0 = CurrentRect.Y;
            entityRect.Offset(x0, y0);
            if (totalRect.Width > 0 && totalRect.Height > 0)
            {
                totalRect.Offset(x0, y0);
            }
            old.Intersect(totalRect);
            old.Union(CropRect);
            old.Union(entityRect);
            CurrentRect = old;

            LoadCroppedImage(CurrentRect);

            var x1 = CurrentRect.X - x0;
            var y1 = CurrentRect.Y - y0;

            return new Point(x1, y1);
        }

        /// <summary>
        /// Stretch is the requested size over the current area size, e.g. area 400x300 resized to
        /// 800x300 gives 2 and 1; both are returned and folded into the scales and rects.
        /// </summary>
        public void Scale(double width, double height, out double stretchX, out double stretchY, bool keepAR = false)
        {
            var areaSize = canvasContainer.AreaSize;
            stretchX = width / areaSize.Width;
            stretchY = height / areaSize.Height;
            ScaleX *= stretchX;
            ScaleY *= stretchY;
            ScaleRects(stretchX, stretchY);

            LoadCroppedImage(CurrentRect, keepAR);
        }

        private void ScaleRects(double scaleX, double scaleY)
        {
            var matrix = Matrix.Identity;
            matrix.Scale(scaleX, scaleY);
            CropRect.Transform(matrix);
            CurrentRect.Transform(matrix);
        }

        /// <summary>
        /// The rects are rotated before currentAngle changes because the helpers read the old
        /// orientation. Left turns step by -90 and wrap -270 to 90. The returned point is the
        /// centre of the pre-rotation area, e.g. (200,150) for 400x300.
        /// </summary>
        public Point RotateLeft()
        {
            CurrentRect = RotateRectLeft(CurrentRect);
            CropRect = RotateRectLeft(CropRect);
            currentAngle -= 90;
            if (currentAngle < -180) // straighten out angle value 
            {
                currentAngle += 360;
            }

            var oldSize = canvasContainer.AreaSize;
            var newSize = new Size(oldSize.Height, oldSize.Width);
            LoadCroppedImage(CurrentRect, newSize);
            return new Point(oldSize.Width / 2, oldSize.Height / 2); // rotate around center point
        }

        public Point RotateRight()
        { 
            // Mirror of RotateLeft: +90, with 270 wrapping to -90, so 180 can appear here.
            CurrentRect = RotateRectRight(CurrentRect);
            CropRect = RotateRectRight(CropRect);
            currentAngle += 90;
            if (currentAngle > 180) // straighten out angle value 
            {
                currentAngle -= 360;
            }
            var oldSize = canvasContainer.AreaSize;
            var newSize = new Size(oldSize.Height, oldSize.Width);
            LoadCroppedImage(CurrentRect, newSize);
            return new Point(oldSize.Width / 2, oldSize.Height / 2); // rotate around center point
        }

        /// <summary>
        /// bmpWidth is the scaled image width in the current orientation. The new Y is the gap from
        /// the area's right edge to the image's right edge: width 1000, area width 400 and X 100
        /// give Y 500.
        /// </summary>
        private Rect RotateRectLeft(Rect rect)
        {
            var bmpWidth = Math.Abs(currentAngle) % 180 == 0 ? originalSize.Width * ScaleX : originalSize.Height * ScaleY;
            var x = rect.Y;
            var y = bmpWidth - canvasContainer.AreaSize.Width - rect.X;
            return new Rect(x, y, rect.Height, rect.Width);
        }

        /// <summary>
        /// Same idea for a right turn: the new X is the gap below the area, using the scaled image
        /// height in the current orientation.
        /// </summary>
        private Rect RotateRectRight(Rect rect)
        {
            var bmpHeight = Math.Abs(currentAngle) % 180 == 0 ? originalSize.Height * ScaleY : originalSize.Width * ScaleX;
            var x = bmpHeight - canvasContainer.AreaSize.Height - rect.Y;
            var y = rect.X;
            return new Rect(x, y, rect.Height, rect.Width);
        }

        /// <summary>
        /// Maps a rect in the rotated view back to unrotated image coordinates for
        /// TransformBackground. Width and height are the view's dimensions; 90 and -90 swap the
        /// rect's size and reflect one axis, ±180 reflects both, so view width 1000, area width 400
        /// and X 100 give X 500.
        /// </summary>
        private Rect NormalizeRect(Rect rect, Size areaSize)
        {
            double width = originalSize.Width * ScaleX;
            double height = originalSize.Height * ScaleY;
            if (Math.Abs(currentAngle) % 180 != 0)
            {
                var temp = height;
                height = width;
                width = temp;
            };

            switch (currentAngle)
            {
                case -90:
                    rect = new Rect(height - areaSize.Height - rect.Y, rect.X, rect.Height, rect.Width);
                    break;
                case 90:
                    rect = new Rect(rect.Y, width - areaSize.Width - rect.X, rect.Height, rect.Width);
                    break;
                case 0:
                    break;
                default:
                    rect = new Rect(width - areaSize.Width - rect.X, height - areaSize.Height - rect.Y,
                        rect.Width, rect.Height);
                    break;
            }
            return rect;
        }

        public GlobalState GetState()
        {
            return new GlobalState
            {
                CurrentRect = CurrentRect,
                CropRect = CropRect,
                ScaleX = ScaleX,
                ScaleY = ScaleY,
                CurrentAngle = currentAngle
            };
        }

        /// <summary>
        /// Redraws immediately; originalSize is not in GlobalState, so it must already match the
        /// loaded image.
        /// </summary>
        public void LoadState(GlobalState state)
        {
            CurrentRect = state.CurrentRect;
            CropRect = state.CropRect;
            ScaleX = state.ScaleX;
            ScaleY = state.ScaleY;
            currentAngle = state.CurrentAngle;
            LoadCroppedImage(CurrentRect);
        }

        /// <summary>
        /// entitiesRect is canvas-relative and is moved into image space only when it has area. The
        /// full image united with it and clipped to CurrentRect is the smallest area showing both;
        /// it is turned back into offsets from CurrentRect and truncated to ints for CroppedBitmap.
        /// </summary>
        public BitmapSource TrimBitmapData(BitmapSource source, Rect entitiesRect)
        {
            var rect = CurrentRect;
            Rect bitmap = new Rect(originalSize);

            if (entitiesRect.Width > 0 && entitiesRect.Height > 0)
            {
                var matrix = Matrix.Identity;
                matrix.Translate(rect.Left, rect.Top);
                entitiesRect.Transform(matrix);
            }

            bitmap.Union(entitiesRect);

            bitmap.Intersect(rect);

            var left = (int)(bitmap.Left - rect.Left);
            var top = (int)(bitmap.Top - rect.Top);
            var width = (int)bitmap.Width;
            var height = (int)bitmap.Height;
            var clip = new Int32Rect(left, top, width, height);
            return new CroppedBitmap(source, clip);
        }
    }
}

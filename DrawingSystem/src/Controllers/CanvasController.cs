/*
 * Manages a WPF Canvas that sits in a container element, whose parent sits in a ScrollViewer. It
 * handles the canvas's children, size, background brush, zoom and sub-pixel offset. Zoom is an
 * integer step clamped to -11..7. The step becomes a scale factor times the holder's DefaultZoom
 * and is applied as a ScaleTransform. The container is then resized to match, so the scroll viewer
 * can scroll the scaled content. The fractional part of each scroll change feeds a
 * TranslateTransform kept in [0,1). Both transforms live in the TransformGroup installed by the
 * constructor.
 */
using DrawingSystem;
using DrawingSystem.Utils;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace DrawingSystem.Controllers
{
    internal class CanvasController : ICanvasContainer
    {
        /// <summary>
        /// Positive levels give 1.25^level capped at 4, so level 7 (about 4.77) is capped while
        /// level 6 gives about 3.81. Negative levels give 0.8^-level floored at 0.1, so level -11
        /// (about 0.086) is floored while -10 gives about 0.107.
        /// </summary>
        private const int ZoomMax = 7;
        private const int ZoomMin = -11;
        private const double ZoomUp = 1.25;
        private const double ZoomUpMax = 4;
        private const double ZoomDown = 0.8;
        private const double ZoomDownMax = 0.1;

        private readonly Canvas canvas;
        private readonly IZoomStateHolder zoomStateHolder;
        /// <summary>
        /// Current zoom step; 0 means exactly DefaultZoom. Zoom updates it, and ApplyZoomLevel
        /// recomputes it from an explicit factor.
        /// </summary>
        private int zoomLevel;

        /// <summary>
        /// The tree is walked upward on every access: canvas, container, the container's parent,
        /// then a ScrollViewer. Each step yields null when the parent is missing or of another
        /// type.
        /// </summary>
        private FrameworkElement? Container => canvas.Parent as FrameworkElement;

        private FrameworkElement? Parent => Container?.Parent as FrameworkElement;

        private ScrollViewer? ScrollArea => Parent?.Parent as ScrollViewer;

        /// <summary>
        /// Each transform is remembered so that ReplaceTransform can remove exactly the instance it
        /// inserted before.
        /// </summary>
        private TranslateTransform? translateTransform;
        private ScaleTransform? zoomTransform;

        public double CurrentZoom { get => zoomStateHolder.CurrentZoom; set => zoomStateHolder.CurrentZoom = value; }

        public CanvasController(Canvas canvas, IZoomStateHolder zoomStateHolder)
        {
            this.canvas = canvas;
            this.zoomStateHolder = zoomStateHolder;

            canvas.RenderTransform = new TransformGroup();
            // A centered origin makes the zoom scale the canvas around its middle rather than its
            // top-left corner.
            canvas.RenderTransformOrigin = new Point(0.5, 0.5);
            // The scroll hook is attached only if the canvas already sits three levels below a
            // ScrollViewer at construction; otherwise scrolling never updates the offset.
            if (ScrollArea != null)
            {
                ScrollArea.ScrollChanged += OnScrollChanged;
            }
        }

        /// <summary>
        /// Explicit Width and Height, which are NaN until set, win over the laid-out size; SetSize
        /// makes them explicit.
        /// </summary>
        public Size AreaSize => (double.IsNaN(canvas.Width) || double.IsNaN(canvas.Height)) ?
            new Size(canvas.ActualWidth, canvas.ActualHeight) :
            new Size(canvas.Width, canvas.Height);

        public Size ParentSize => Parent != null ?
            new Size(Parent.ActualWidth, Parent.ActualHeight) :
            AreaSize;

        public Size ViewportSize
        {
            get
            {
                if (ScrollArea is ScrollViewer viewer)
                {
                    double width = viewer.ViewportWidth;
                    double height = viewer.ViewportHeight;
                    // ViewportWidth and ViewportHeight exclude visible scroll bars, so the bar
                    // thickness is added back, e.g. 783 wide with a 17-unit vertical bar becomes
                    // 800.
                    if (viewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                    {
                        width += SystemParameters.VerticalScrollBarWidth;
                    }
                    if (viewer.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
                    {
                        height += SystemParameters.HorizontalScrollBarHeight;
                    }
                    return new Size(width, height);
                }
                return ParentSize;
            }
        }

        public Point CanvasPosition => Parent != null ?
            canvas.TranslatePoint(new Point(0, 0), Parent) :
            new Point(0, 0);

        public double AspectRatio { get; private set; }

        public Point GetPosition(MouseEventArgs e)
        {
            return e.GetPosition(canvas);
        }

        public Point GetPosition(UIElement element)
        {
            return element.TranslatePoint(new Point(0, 0), canvas);
        }

        public void SetCursor(Cursor cursor)
        {
            canvas.Cursor = cursor;
        }

        public void Clear()
        {
            canvas.Children.Clear();
        }

        private void AddShape(UIElement shape)
        {
            if (!canvas.Children.Contains(shape))
            {
                canvas.Children.Add(shape);
            }
        }

        private void AddShape(UIElement shape, int index)
        {
            if (!canvas.Children.Contains(shape))
            {
                canvas.Children.Insert(index, shape);
            }
        }

        private void RemoveShape(UIElement shape)
        {
            canvas.Children.Remove(shape);
        }

        public void AddShapes(IEnumerable<UIElement> shapes)
        {
            foreach (UIElement shape in shapes)
            {
                AddShape(shape);
            }
        }

        public void AddShapesToBottom(IEnumerable<UIElement> shapes)
        {
            // Counts the leading run of children that are Rectangles with a Fill and stops at the
            // first child that is not; e.g. children [filled rect, filled rect, line] give index
            // 2.
            int index = 0;
            foreach (var child in canvas.Children)
            {
                if (child is not Rectangle rect || rect.Fill == null)
                {
                    break;
                }
                index++;
            }
            foreach (UIElement shape in shapes)
            {
                // Every shape is inserted at the same index, so later shapes land before earlier
                // ones in Children: A then B ends as B, A. Shapes already present are left where
                // they are.
                AddShape(shape, index);
            }
        }

        public void RemoveShapes(IEnumerable<UIElement> shapes)
        {
            foreach (UIElement shape in shapes)
            {
                RemoveShape(shape);
            }
        }

        public void MoveShapesToTop(IEnumerable<UIElement> shapes)
        {
            // Removing and re-adding puts the shapes at the end of Children, which draws them
            // above the rest.
            RefreshShapes(shapes, shapes);
        }

        public void RefreshShapes(IEnumerable<UIElement> oldShapes, IEnumerable<UIElement> newShapes)
        {
            // Removal comes first, so a shape in both lists is moved to the end rather than
            // skipped by AddShape's duplicate check.
            RemoveShapes(oldShapes);
            AddShapes(newShapes);
        }

        public void SetSize(double width, double height, bool keepAR = false)
        {
            canvas.HorizontalAlignment = HorizontalAlignment.Center;
            canvas.VerticalAlignment = VerticalAlignment.Center;
            canvas.Width = width;
            canvas.Height = height;
            if (!keepAR)
            {
                // With keepAR the previous ratio stays. A height of 0 gives an infinite or NaN
                // ratio under double division.
                AspectRatio = width / height;
            }
        }

        public void AdjustPosition(double marginX, double marginY)
        {
            SetMargin(marginX, marginY);
        }

        private void SetMargin(double marginX, double marginY)
        {
            marginX = NormalizeMargin(marginX);
            marginY = NormalizeMargin(marginY);
            var newTransform = new TranslateTransform(marginX, marginY);
            ReplaceTransform(translateTransform, newTransform);

            translateTransform = newTransform;
        }

        private double NormalizeMargin(double margin)
        {
            // Maps any value into [0,1): 2.6 becomes 0.6, -0.3 becomes 0.7, and -1.25 becomes
            // -0.25, then 0.75.
            margin -= Math.Truncate(margin);
            if (margin < 0)
            {
                margin += 1;
            }
            return margin;
        }

        private void ReplaceTransform(Transform? oldTransform, Transform newTransform)
        {
            // Does nothing unless RenderTransform is still the TransformGroup set in the
            // constructor. The zoom goes first, so the sub-pixel translation is not scaled.
            if (canvas.RenderTransform is TransformGroup group)
            {
                group.Children.Remove(oldTransform);
                group.Children.Insert(newTransform is ScaleTransform ? 0 : group.Children.Count, newTransform);
            }
        }

        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only the fractional part of each change is added to the current offset, then
            // normalized. E.g. offset 0.7 plus change 3.5 gives 1.2, stored as 0.2. Offset 0.3
            // plus change -2.4 gives -0.1, stored as 0.9.
            double dX = e.HorizontalChange - Math.Truncate(e.HorizontalChange);
            double dY = e.VerticalChange - Math.Truncate(e.VerticalChange);
            double marginX = dX;
            double marginY = dY;
            if (translateTransform != null)
            {
                marginX += translateTransform.X;
                marginY += translateTransform.Y;
            }
            SetMargin(marginX, marginY);
        }

        public void SetBackground(ImageBrush bg)
        {
            canvas.Background = bg;
        }

        public void TransformBackground(Rect rect, double scaleX, double scaleY, int angle)
        {
            if (canvas.Background is ImageBrush bg)
            {
                // The viewport starts at minus the rect offset and spans to the rect's far edges,
                // both divided by the scale that the brush transform applies afterwards.
                double x = -rect.X;
                double y = -rect.Y;
                double width = (rect.Width + rect.X) / scaleX;
                double height = (rect.Height + rect.Y) / scaleY;

                // A quarter turn shifts the viewport by half the difference of the sides, to match
                // rotation about the rect's center. E.g. rect (10,20,100,50) at 90 gives x = -10 +
                // 25 = 15 and y = -20 + 25 = 5. Other angles get no shift.
                if (angle == 90)
                {
                    x += (rect.Width - rect.Height) / 2;
                    y -= (rect.Height - rect.Width) / 2;
                }
                else if (angle == -90)
                {
                    x -= (rect.Width - rect.Height) / 2;
                    y += (rect.Height - rect.Width) / 2;
                }

                x /= scaleX;
                y /= scaleY;
                Rect viewport = new(x, y, width, height);

                Point center = new(rect.Width / 2, rect.Height / 2);
                ScaleTransform scaleTransform = new ScaleTransform(scaleX, scaleY);
                RotateTransform rotateTransform = new RotateTransform(angle, center.X, center.Y);
                TransformGroup tg = new();
                tg.Children.Add(scaleTransform);
                tg.Children.Add(rotateTransform);

                bg.Viewport = viewport;
                bg.Transform = tg;
                // Absolute units with no stretch and top-left alignment keep the image at its own
                // size, anchored at the viewport corner.
                bg.ViewportUnits = BrushMappingMode.Absolute;
                bg.Stretch = Stretch.None;
                bg.AlignmentX = AlignmentX.Left;
                bg.AlignmentY = AlignmentY.Top;
            }
        }

        public BitmapSource GetBitmapData()
        {
            BitmapSource bitmapSource = BitmapHelper.GetBitmapData(canvas, CurrentZoom);

            // The render is cropped from the top-left to the canvas size truncated to whole
            // pixels, e.g. 640.7 x 480.2 keeps 640 x 480.
            int width = (int)AreaSize.Width;
            int height = (int)AreaSize.Height;
            Int32Rect cropRect = new(0, 0, width, height);
            return new CroppedBitmap(bitmapSource, cropRect);
        }

        public void SetCanvasVisibility(bool visible)
        {
            canvas.Visibility = visible ? Visibility.Visible : Visibility.Hidden;
        }

        public void Zoom(int delta)
        {
            // From level 0, delta 3 gives 1.25^3, about 1.95, times DefaultZoom. Delta -20 clamps
            // to level -11, giving 0.1 times DefaultZoom.
            zoomLevel = Math.Min(ZoomMax, Math.Max(ZoomMin, zoomLevel + delta));
            if (zoomLevel > 0)
            {
                CurrentZoom = Math.Min(ZoomUpMax, Math.Pow(ZoomUp, zoomLevel));
            }
            else
            {
                CurrentZoom = Math.Max(ZoomDownMax, Math.Pow(ZoomDown, -zoomLevel));
            }
            CurrentZoom *= zoomStateHolder.DefaultZoom;
            ApplyZoomLevel();
        }

        public void ScrollToCenter()
        {
            // The container is resized first, so ScrollableWidth and ScrollableHeight reflect the
            // current zoom before scrolling to their midpoints.
            AdjustContainerSize();
            if (ScrollArea is ScrollViewer viewer)
            {
                double x = viewer.ScrollableWidth / 2;
                double y = viewer.ScrollableHeight / 2;
                viewer.ScrollToHorizontalOffset(x);
                viewer.ScrollToVerticalOffset(y);
            }
        }

        public void ApplyZoomLevel(double? zoom = default)
        {
            if (zoom != null)
            {
                CurrentZoom = zoom.GetValueOrDefault();
                if (CurrentZoom > 1)
                {
                    // The level is the logarithm of the ratio to DefaultZoom, truncated toward
                    // zero and clamped. E.g. ratio 2 gives about 3.11, so level 3; ratio 0.3 gives
                    // about -5.40, so level -5.
                    double exponent = Math.Log(CurrentZoom / zoomStateHolder.DefaultZoom, ZoomUp);
                    zoomLevel = Math.Min(ZoomMax, Math.Max(ZoomMin, (int)exponent));
                }
                else
                {
                    // Since 0.8 is 1/1.25, this yields the same exponent as the other branch for
                    // any ratio.
                    double exponent = -Math.Log(CurrentZoom / zoomStateHolder.DefaultZoom, ZoomDown);
                    zoomLevel = Math.Min(ZoomMax, Math.Max(ZoomMin, (int)exponent));
                }
            }

            ScaleTransform newTransform = new(CurrentZoom, CurrentZoom);
            ReplaceTransform(zoomTransform, newTransform);

            zoomTransform = newTransform;
            // A render transform does not affect layout, so without this resize the scroll extents
            // would stay at the unscaled size.
            AdjustContainerSize();
        }

        private void AdjustContainerSize()
        {
            if (Container is FrameworkElement container)
            {
                container.Width = AreaSize.Width * CurrentZoom;
                container.Height = AreaSize.Height * CurrentZoom;
                if (ScrollArea is ScrollViewer viewer)
                {
                    // Need to reset this states to refresh the viewport size
                    viewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                    viewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                    viewer.UpdateLayout();
                    viewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                    viewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                    // An empty action invoked at Render priority returns only after pending work
                    // at that priority or above has run. This keeps layout and scroll values
                    // current for callers such as ScrollToCenter.
                    System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(() => { }, System.Windows.Threading.DispatcherPriority.Render);
                }
            }
        }

        public void ResetZoom()
        {
            zoomLevel = 0;
            ApplyZoomLevel(zoomStateHolder.DefaultZoom);
        }

        public Point GetAbsolutePosition()
        {
            try
            {
                // Uses the scroll viewer as the reference, or Parent when there is none. The
                // sub-pixel offset is subtracted so the result excludes it.
                FrameworkElement relativeTo = ScrollArea ?? Parent;
                Point point = canvas.TransformToAncestor(relativeTo).Transform(new Point(0, 0));
                return new Point(
                    point.X - (translateTransform?.X ?? 0),
                    point.Y - (translateTransform?.Y ?? 0)
                    );
            }
            catch
            {
                // TransformToAncestor throws when the target is null or not an ancestor, e.g.
                // before the canvas is in a tree, and (0,0) is returned then.
                return new Point(0, 0);
            }
        }
    }
}

/*
 * Builds and updates the overlay for a screen-region capture: a selection rectangle, four dimming
 * panels, crosshair lines, a size label and a window-hover highlight, all placed on a shared
 * canvas. PlaceCropRectangle must run first on mouse-down; it records the anchor point and adds
 * the canvas child tagged "TempRect", which DrawCropRectangle then resizes on each mouse move. The
 * tagged children "TempRect" and "WindowBack" are found again by scanning the canvas on each
 * access, so removing them from the canvas is enough to reset them. GetCropRect turns a near-zero
 * drag into a capture of the window under the mouse, whose outline DrawWindowBorders keeps up to
 * date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Native;
using Galleto.Core;
using Galleto.Models.Settings;
using Galleto.Properties;
using Galleto.ViewModels.ScreenCaptureComponents;

namespace Galleto.Models
{
    public class ScreenCaptureElements : BaseInpc
    {
        private string _cropRectInfo;
        /// <summary>
        /// Anchor corner of the drag, set in PlaceCropRectangle and read on every DrawCropRectangle
        /// call.
        /// </summary>
        private Point _startPoint;
        /// <summary>
        /// Last window rectangle outlined, so DrawWindowBorders can skip redrawing while the mouse
        /// stays over the same window.
        /// </summary>
        private WindowManagement.Rect _cachedWindowRect;

        /// <summary>
        /// Collapses the fades and every helper element so the overlay starts with nothing dimmed
        /// or shown.
        /// </summary>
        public void SetupElements()
        {
            TopFade.Height = 0;
            LeftFade.Width = 0;
            BottomFade.Height = 0;
            RightFade.Width = 0;
            Magnifier.Visibility = Visibility.Collapsed;
            VerticalLine.Visibility = Visibility.Collapsed;
            HorizontalLine.Visibility = Visibility.Collapsed;
            CroppingRectInfo.Visibility = Visibility.Collapsed;
            CountdownGrid.Visibility = Visibility.Collapsed;
        }

        public HelpPanelViewModel HelpPanel { get; set; }
        public RectViewModel LeftFade { get; set; } = new RectViewModel();
        public RectViewModel RightFade { get; set; }
        public RectViewModel TopFade { get; set; }
        public RectViewModel BottomFade { get; set; }
        public RectViewModel VerticalLine { get; set; }
        public RectViewModel HorizontalLine { get; set; }
        public TextBoxViewModel CroppingRectInfo { get; set; }
        public MagnifierViewModel Magnifier { get; set; }
        public GridViewModel CountdownGrid { get; set; }
        public CanvasViewModel Surface { get; set; }
        public RectViewModel RectBackground { get; set; }
        public Window View { get; set; }


        /// <summary>
        /// Scans the canvas children on each read and returns null once the element has been
        /// removed.
        /// </summary>
        public FrameworkElement TempRect => (Surface?.Instance.Children.OfType<FrameworkElement>())
            .Where(element => "TempRect".Equals(element.Tag)).FirstOrDefault();

        public FrameworkElement WindowBack => (Surface?.Instance.Children.OfType<FrameworkElement>())
            .Where(element => "WindowBack".Equals(element.Tag)).FirstOrDefault();

        public string CropRectInfo
        {
            get => _cropRectInfo;
            set => SetProperty(ref _cropRectInfo, value);
        }

        /// <summary>
        /// Start and end are both the current mouse position, so the selection begins with zero
        /// size and the fades are laid out around a single point.
        /// </summary>
        public void PlaceCropRectangle()
        {
            _startPoint = Mouse.GetPosition(Surface.Instance);
            var endPoint = Mouse.GetPosition(Surface.Instance);

            // The stroke starts transparent; DrawCropRectangle chooses the real stroke from the
            // capture-area setting.
            var rect = new Rectangle
            {
                Tag = "TempRect",
                Stroke = Brushes.Transparent,
            };

            Surface.Instance.Children.Add(rect);

            //Top panel
            TopFade.Width = View.Width;
            TopFade.Height = _startPoint.Y;
            Canvas.SetLeft(TopFade.Instance, _startPoint.X);

            //Left panel
            LeftFade.Height = View.Height;
            LeftFade.Width = _startPoint.X;


            //Bottom panel
            BottomFade.Width = View.Width;
            BottomFade.Height = View.Height - endPoint.Y;
            Canvas.SetTop(BottomFade.Instance, endPoint.Y);

            //Right panel
            RightFade.Height = endPoint.Y - _startPoint.Y;
            RightFade.Width = View.Width - endPoint.X;
            Canvas.SetTop(RightFade.Instance, _startPoint.Y);
            Canvas.SetLeft(RightFade.Instance, View.Width - endPoint.X);

            Canvas.SetTop(rect, _startPoint.Y);
            Canvas.SetLeft(rect, _startPoint.X);

            HelpPanel.Visibility = Visibility.Collapsed;
            VerticalLine.Visibility = Visibility.Collapsed;
            HorizontalLine.Visibility = Visibility.Collapsed;
        }

        public void DrawCropRectangle()
        {
            // Moves without the left button held do not resize the selection.
            if (Mouse.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            var tempRect = TempRect;
            if (tempRect == null)
            {
                return;
            }

            var endX = Mouse.GetPosition(Surface.Instance).X;
            var endY = Mouse.GetPosition(Surface.Instance).Y;

            //We do not know where the mouse moves, so we define the width and height variable
            //that represents the x + width position of the mouse so we could update it 
            double y = Math.Min(endY, _startPoint.Y);
            double x = Math.Min(endX, _startPoint.X);
            double w = Math.Abs(_startPoint.X - endX);
            double h = Math.Abs(_startPoint.Y - endY);
            // Shift turns the selection into a square with side min(w, h), kept against the start
            // corner: start (100,100), mouse (40,20) gives x=40, y=20, w=60, h=80, then side 60, x
            // = 100 - 60 = 40, y = 100 - 60 = 40.
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                // Right and bottom edges are taken before shrinking because, when the mouse is
                // left of or above the start, they are the edges on the start side.
                double bottom = y + h;
                double right = x + w;
                w = h = Math.Min(w, h);

                if (endX < _startPoint.X)
                {
                    x = right - w;
                }

                if (endY < _startPoint.Y)
                {
                    y = bottom - h;
                }
            }


            tempRect.Height = h;
            tempRect.Width = w;

            Canvas.SetTop(tempRect, y);
            Canvas.SetLeft(tempRect, x);

            Canvas.SetRight(tempRect, x + tempRect.Width);
            Canvas.SetBottom(tempRect, y + tempRect.Height);

            // The Default capture area dims everything outside the selection with four fades; any other
            // value shows only a blue outline and no fades.
            if ((CaptureArea)Properties.Settings.Default.InterfaceCaptureArea == CaptureArea.Default)
            {
                if (LeftFade.Visibility != Visibility.Visible)
                {
                    LeftFade.Visibility = Visibility.Visible;
                    RightFade.Visibility = Visibility.Visible;
                    TopFade.Visibility = Visibility.Visible;
                    BottomFade.Visibility = Visibility.Visible;
                }

                ((Rectangle)tempRect).Stroke = new SolidColorBrush(Colors.Transparent);

                LeftFade.Height = View.Height;
                LeftFade.Width = x;

                TopFade.Height = y;
                Canvas.SetLeft(TopFade.Instance, x);

                BottomFade.Width = View.Width;
                BottomFade.Height = View.Height - (y + h);
                Canvas.SetLeft(BottomFade.Instance, x);
                Canvas.SetTop(BottomFade.Instance, y + h);

                RightFade.Height = h;
                RightFade.Width = View.Width - (x + w);
                Canvas.SetLeft(RightFade.Instance, x + w);
                Canvas.SetTop(RightFade.Instance, y);
            }
            else
            {
                if (LeftFade.Visibility != Visibility.Collapsed)
                {
                    LeftFade.Visibility = Visibility.Collapsed;
                    RightFade.Visibility = Visibility.Collapsed;
                    TopFade.Visibility = Visibility.Collapsed;
                    BottomFade.Visibility = Visibility.Collapsed;
                }
                ((Rectangle)tempRect).Stroke = new SolidColorBrush(Colors.DodgerBlue);
            }

            // The size label is used only with the Default capture area.
            if ((CaptureArea)Properties.Settings.Default.InterfaceCaptureArea != CaptureArea.Default)
            {
                return;
            }

            // The label is shown only when both sides exceed 200, presumably so it fits inside the
            // selection; smaller selections hide it.
            if (w > 200 && h > 200)
            {
                // Corners are converted to screen coordinates so the text reports the size on
                // screen rather than in canvas units.
                var start = Surface.Instance.PointToScreen(
                    new Point(Canvas.GetLeft(tempRect), Canvas.GetTop(tempRect)));

                var end = Surface.Instance.PointToScreen(
                    new Point(Canvas.GetRight(tempRect), Canvas.GetBottom(tempRect)));

                CropRectInfo = $"{(int)(end.X - start.X)} x {(int)(end.Y - start.Y)}";

                if (CroppingRectInfo.Visibility != Visibility.Visible)
                {
                    CroppingRectInfo.Visibility = Visibility.Visible;
                }

                // Left and top margins centre the label in the selection: left = x + w/2 -
                // labelWidth/2, top = y + h/2 - labelHeight/2.
                CroppingRectInfo.Margin = new Thickness(x + (w / 2) - CroppingRectInfo.Instance.Width / 2,
                    y + ((h / 2) - CroppingRectInfo.Instance.Height / 2), x + w, y + h);
            }
            else
            {
                CroppingRectInfo.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Hides the mouse cursor and draws a crosshair spanning the whole canvas through the mouse
        /// position.
        /// </summary>
        public void DrawLines()
        {
            Surface.Instance.Cursor = Cursors.None;

            if (VerticalLine.Instance == null || HorizontalLine.Instance == null)
            {
                return;
            }

            VerticalLine.Visibility = Visibility.Visible;
            HorizontalLine.Visibility = Visibility.Visible;

            VerticalLine.Height = Surface.Instance.ActualHeight;
            HorizontalLine.Width = Surface.Instance.ActualWidth;
            Canvas.SetLeft(VerticalLine.Instance, Mouse.GetPosition(Surface.Instance).X);
            Canvas.SetTop(HorizontalLine.Instance, Mouse.GetPosition(Surface.Instance).Y);
        }

        /// <summary>
        /// Restores the cross cursor and hides the crosshair.
        /// </summary>
        public void RemoveLines()
        {
            Surface.Instance.Cursor = Cursors.Cross;

            // A zero VerticalLine height means the lines are already cleared.
            if (VerticalLine.Height == 0)
            {
                return;
            }

            VerticalLine.Visibility = Visibility.Collapsed;
            HorizontalLine.Visibility = Visibility.Collapsed;

            VerticalLine.Height = 0;
            HorizontalLine.Width = 0;

            Canvas.SetLeft(VerticalLine.Instance, 0);
            Canvas.SetTop(HorizontalLine.Instance, 0);
        }

        public void RemoveTempRect()
        {
            if (TempRect == null)
            {
                return;
            }

            Surface.Instance.Children.Remove(TempRect);
        }

        /// <summary>
        /// Makes the window background fully transparent and turns off hit testing on the window
        /// and the four fades.
        /// </summary>
        public void HideFades()
        {
            View.Background.Opacity = 0;
            View.IsHitTestVisible = false;

            TopFade.Instance.IsHitTestVisible = false;
            BottomFade.Instance.IsHitTestVisible = false;
            LeftFade.Instance.IsHitTestVisible = false;
            RightFade.Instance.IsHitTestVisible = false;
        }

        /// <summary>
        /// Returns the dragged selection when it is at least 2 x 2; otherwise the click is treated
        /// as a window pick and isWindow is set.
        /// </summary>
        public FrameworkElement GetCropRect(out bool isWindow)
        {
            isWindow = false;
            var cropRect = TempRect;

            if (cropRect == null)
            {
                return null;
            }

            if (cropRect.Width >= 2 && cropRect.Height >= 2)
            {
                return cropRect;
            }

            // The tiny selection is removed from the canvas, and the window outline element is
            // returned in its place.
            Surface.Instance.Children.Remove(cropRect);
            cropRect = WindowBack;
            isWindow = true;

            var hWnd = new System.IntPtr();
            WindowManagement.Rect windowRect = new WindowManagement.Rect();
            // Brings the window under the mouse to the front when its rectangle is found.
            if (WindowManagement.GetWindowRectUnderMouse(ref windowRect, ref hWnd))
            {
                WindowManagement.SetForegroundWindow(hWnd);
            }

            return cropRect;
        }

        /// <summary>
        /// Outlines the window under the mouse and reports its title, or "Screenshot" when the
        /// rectangle is not among the known window rectangles.
        /// </summary>
        public void DrawWindowBorders(out string currentWindowTitle)
        {
            WindowManagement.Rect windowRect = new WindowManagement.Rect();
            string windowName = "Screenshot";
            System.IntPtr hWnd = default;
            WindowManagement.GetWindowRectUnderMouse(ref windowRect, ref hWnd);
            if (WindowManagement.WindowRects.Any(x => x.Equals(windowRect)))
            {
                // WindowRects and WindowTitles are matched by index, so the title comes from the
                // position of the equal rectangle.
                windowName = WindowManagement.WindowTitles[WindowManagement.WindowRects.IndexOf(windowRect)];
            }
            currentWindowTitle = windowName;

            // The title is still returned on every call; only the redraw is skipped when the
            // window has not changed.
            if (_cachedWindowRect.Equals(windowRect))
                return;

            _cachedWindowRect = windowRect;

            var windowBack = WindowBack;
            if (windowBack == null)
            {
                return;
            }

            ((Rectangle)windowBack).Stroke = Properties.Settings.Default.InterfaceHighlightByHover ? Brushes.BlueViolet : new SolidColorBrush(Color.FromArgb(1, 1, 255, 255));
            // Window bounds come in screen coordinates and are mapped into the overlay window
            // before placing the outline.
            var topLeft = View.PointFromScreen(new Point(windowRect.left, windowRect.top));
            var bottomRight = View.PointFromScreen(new Point(windowRect.right, windowRect.bottom));


            Canvas.SetLeft(windowBack, topLeft.X);
            Canvas.SetRight(windowBack, bottomRight.X);
            Canvas.SetBottom(windowBack, bottomRight.Y);
            Canvas.SetTop(windowBack, topLeft.Y);
            windowBack.Width = bottomRight.X - topLeft.X;
            windowBack.Height = bottomRight.Y - topLeft.Y;
        }

        /// <summary>
        /// Collapses the window outline to zero size at the canvas origin.
        /// </summary>
        public void RemoveWindowBorders()
        {
            var windowBack = WindowBack;
            // Forgotten, so the highlight is drawn again when the mouse comes back to that window.
            _cachedWindowRect = default;

            Canvas.SetLeft(windowBack, 0);
            Canvas.SetRight(windowBack, 0);
            Canvas.SetBottom(windowBack, 0);
            Canvas.SetTop(windowBack, 0);
            windowBack.Height = 0;
            windowBack.Width = 0;
        }

        /// <summary>
        /// Clears the view and every element instance and disposes the magnifier and help panel, so
        /// this object cannot be used to draw afterwards.
        /// </summary>
        public void Dispose()
        {
            View = null;
            Surface.Instance = null;
            CountdownGrid.Instance = null;
            Magnifier.Instance = null;
            Magnifier?.Dispose();
            CroppingRectInfo.Instance = null;
            HorizontalLine.Instance = null;
            VerticalLine.Instance = null;
            BottomFade.Instance = null;
            TopFade.Instance = null;
            RightFade.Instance = null;
            LeftFade.Instance = null;
            HelpPanel?.Dispose();
            HelpPanel = null;
        }
    }
}

/*
 * Runs the recording window of the video capture: it places the window from saved settings,
 * records the region under it, and lets the user draw over the recording. VideoLine observables
 * drive it, and each handler queues its work on the application dispatcher to show or hide the
 * window, switch full screen, start, stop or pause the VideoRecorder, or pick a drawing tool.
 * Starting a recording sizes the recorder from the window's native rectangle, loads a transparent
 * bitmap into the drawing controller and makes the window click-through. Choosing a tool makes it
 * clickable until the mouse is released or drawing ends. _windowHandle is assigned only when
 * record mode turns on, and recording and click-through switching use it.
 */
namespace Galleto.ViewModels {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using DrawingSystem.Controllers;
    using DrawingSystem.Entities;
    using Core;
    using ExtensionsMethods;
    using Models.Interfaces;
    using Native;
    using Properties;
    using Video;
    using Views;

    /// <summary>
    /// Steps that need the concrete Window are skipped silently when the view is some other
    /// IVideoCaptureView.
    /// </summary>
    public class VideoCaputreViewModel : BaseInpc {
        private RelayCommand _mouseDownCommand;
        private RelayCommand _mouseUpCommand;
        private RelayCommand _updateWindowSizeCommand;
        private RelayCommand _drawEndCommand;
        private readonly DrawingControllerFacade _drawingController;
        private readonly VideoLine _videoLine;
        private readonly VideoRecorder _recorder;
        private readonly IVideoCaptureView _view;
        /// <summary>
        /// Native handle of the view window; it stays IntPtr.Zero until the record-mode handler
        /// shows the window and reads it.
        /// </summary>
        private IntPtr _windowHandle;

        private Visibility _windowSizeVisibility;

        private bool _drawingMode;

        /// <summary>
        /// SetupWindow runs first, so the window has been shown, moved and hidden again before the
        /// recorder reads _view.Height and _view.Width for its first video size.
        /// </summary>
        public VideoCaputreViewModel(IVideoCaptureView view) {
            _videoLine = VideoLine.Instance;
            _view = view;
            SetupWindow();
            _recorder = new VideoRecorder {
                VideoHeight = (int)_view.Height,
                VideoWidth = (int)_view.Width
            };

            Task.Run(() => {
                Console.WriteLine(@"| Video recorder library initialization");
            });

            // The editor gets its own STA thread with its own dispatcher loop, so its window runs
            // separately from this UI thread; as a background thread it does not keep the process
            // alive. CloseVideoCapture is called right after the thread starts, without waiting
            // for the editor.
            _recorder.VideoIsRecorded += path => {
                var newWindowThread = new Thread(() => {
                    new VideoEditor(path, false).Show();
                    Dispatcher.Run();
                });
                newWindowThread.SetApartmentState(ApartmentState.STA);
                newWindowThread.IsBackground = true;
                newWindowThread.Start();
                VideoLine.Instance.CloseVideoCapture();
            };

            Subscriptions();

            _drawingController = new DrawingControllerFacade (_view.DrawingArea, _view.Overlay) {
                VideoMode = true
            };
        }

        /// <summary>
        /// Converts the window's device-independent size to pixels using the primary screen's ratio
        /// of pixel working area to WPF work area; at 150% scaling a 400-wide window gives 400 *
        /// 1920 / 1280 = 600. Returns "" when the view is not a Window.
        /// </summary>
        public string WindowSize {
            get {
                if (!(_view is Window win)) return "";
                var pixelWidth = (int)(win.Width * System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width / SystemParameters.WorkArea.Width);
                var pixelHeight =(int)(win.Height * System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height / SystemParameters.WorkArea.Height);
                return $"{pixelWidth} x {pixelHeight}";
            }
        }

        /// <summary>
        /// Plain auto-property: setting it raises no change notification.
        /// </summary>
        public bool RecordMode {
            get; set;
        }

        public Visibility WindowSizeVisibility {
            get => _windowSizeVisibility;
            set => SetProperty(ref _windowSizeVisibility, value);
        }

        /// <summary>
        /// Define is current mode - drawing mode.
        /// </summary>
        public bool DrawingMode {
            get => _drawingMode;
            set => SetProperty(ref _drawingMode, value);
        }

        /// <summary>
        /// Command for mousePreviewDown event.
        /// </summary>
        public RelayCommand MouseDownCommand => _mouseDownCommand ?? (_mouseDownCommand = new RelayCommand(MouseDown));

        /// <summary>
        /// Command for mousePreviewUp event.
        /// </summary>
        public RelayCommand MouseUpCommand => _mouseUpCommand ?? (_mouseUpCommand = new RelayCommand(MouseUp));

        /// <summary>
        /// Command for the recalculation of the window size.
        /// </summary>
        public RelayCommand UpdateWindowSizeCommand => _updateWindowSizeCommand ?? (_updateWindowSizeCommand = new RelayCommand(UpdateWinSize));

        /// <summary>
        /// Command for the finish of drawing method.
        /// </summary>
        public RelayCommand DrawEndCommand => _drawEndCommand ?? (_drawEndCommand = new RelayCommand(DrawEnd));

        /// <summary>
        /// Subscribe to videoline observers.
        /// </summary>
        private void Subscriptions() {
            // Without a Window nothing is subscribed, so this view model then never reacts to
            // VideoLine.
            if (!(_view is Window win)) return;
            // Actions for the recordModeToggle event occurrence.
            _videoLine.RecordModeStateObservable
           .Subscribe(
               recordMode => {
               // The observables can deliver on any thread, so window work is queued with
               // BeginInvoke; the call returns at once and the DispatcherOperation is discarded.
               _ = Application.Current.Dispatcher.BeginInvoke(new Action(() => {
               RecordMode = recordMode;
               // Leaving record mode hides the window and restores normal hit-testing; entering it
               // shows the window, reads the handle only after Show, and turns on click-through
               // when the full-screen setting is on.
               if (!recordMode) {
               win.Hide();
               WindowManagement.MakeNonClickThrough(_windowHandle);
               }
               else {
               win.Show();
               _windowHandle = new WindowInteropHelper(win).Handle;
               if (Settings.Default.VideoCaptureFullScreen)
               WindowManagement.MakeClickThrough(_windowHandle);
               }
               }));
               }
               );

            // Actions for the recordToggle event occurrence.
            _videoLine.RecordStateObservable
           .Subscribe(
               recordState => {
               _ = Application.Current.Dispatcher.BeginInvoke(new Action(() => {
               // true starts and false stops; the handler does not check whether a recording is
               // already running.
               if (recordState)
               StartRecordVideo();
               else
               StopRecordVideo();
               }));
               }
               );

            // Actions for the pauseToggle event occurrence.
            _videoLine.PauseStateObservable
           .Subscribe(
               pauseState => _ = Application.Current.Dispatcher.BeginInvoke(new Action(_recorder.PauseToggle))
               );

            // Actions for the fullScreenToggle event occurrence.
            _videoLine.FullScreenStateObservable
           .Subscribe(
               fullScreenState => {
               // The border turns red in both states; full screen uses an 8-unit border,
               // click-through and a hidden size label, while normal state uses a 2-unit border,
               // accepts clicks and shows the label.
               _ = Application.Current.Dispatcher.BeginInvoke(new Action(() => {
               win.BorderBrush = new SolidColorBrush(Colors.Red);
               if (fullScreenState) {
               WindowManagement.MakeClickThrough(_windowHandle);
               WindowSizeVisibility = Visibility.Hidden;
               win.WindowState = WindowState.Maximized;
               win.BorderThickness = new Thickness(8);
               }
               else {
               WindowManagement.MakeNonClickThrough(_windowHandle);
               WindowSizeVisibility = Visibility.Visible;
               win.WindowState = WindowState.Normal;
               win.BorderThickness = new Thickness(2);
               }
               _view.WindowState = fullScreenState
               ? WindowState.Maximized
               : WindowState.Normal;
              
               // Called after the state has changed, so VideoLine works from the new window
               // bounds.
               VideoLine.Instance.RefreshWindowsPositions();
               }));
               }
               );

            // Actions for the setting drawing tool event occurrence.
            _videoLine.CurrentDrawingToolObservable
           .Subscribe(
               drawingTool => {
               // The tool is applied on the dispatcher because SetDrawingTool changes the window's
               // cursor, background and activation.
               _ = Application.Current.Dispatcher.BeginInvoke(new Action(() => { SetDrawingTool(drawingTool); }));
               }
               );
        }

        /// <summary>
        /// Method for start the video record.
        /// </summary>
        private void StartRecordVideo() {
            // In normal state each dimension is rounded up to even, then shifted and shrunk. For a
            // 451x301 rectangle at (100, 50): width 452, height 302, Left 102, Top 52, and after
            // minus 6 the size is 446x296, still even. When maximized, the sizes are kept and
            // FullScreenMode is set instead. On failure the message is shown and logged, and the
            // exception is rethrown.
            try {
                var currentScreen = System.Windows.Forms.Screen.FromHandle(_windowHandle);
                var rect = GetWindowRect(_windowHandle);
                if (_view.WindowState != WindowState.Maximized) {
                    _recorder.VideoHeight = IsDivisible(rect.Height, 2) ? rect.Height : rect.Height + 1;
                    _recorder.VideoWidth = IsDivisible(rect.Width, 2) ? rect.Width : rect.Width + 1;
                    _recorder.Left = rect.Left + 2;
                    _recorder.Top = rect.Top + 2;
                    _recorder.VideoWidth -= 6;
                    _recorder.VideoHeight -= 6;
                }

                // Settings are read again on every start, so changes made between recordings apply
                // to the next one.
                _recorder.FullScreenMode = _view.WindowState == WindowState.Maximized;
                _recorder.MouseClickCapture = Settings.Default.VideoCaptureMouseClicks;
                _recorder.MouseCapture = Settings.Default.VideoCaptureMouseCursor;
                _recorder.FrameRate = Settings.Default.VideoFPS;
                _recorder.VideoQuality = Settings.Default.VideoQuality;
                _recorder.AudioInputDeviceGuid = Settings.Default.VideoAudioInput;
                _recorder.AudioOutputDeviceGuid = Settings.Default.VideoAudioOutput;
                _recorder.IsAudioInputDeviceEnabled = Settings.Default.VideoMicState;
                _recorder.DeviceName = currentScreen.DeviceName;
                _recorder.WindowHandle = _windowHandle;
                _recorder.Record();
                // Resizing is locked once Record has been called; in full screen the red border is
                // also cleared.
                _view.ResizeMode = ResizeMode.NoResize;
                _view.Background = System.Windows.Media.Brushes.Transparent;
                if (_view.WindowState == WindowState.Maximized) {
                    if (_view is Window win) {
                        win.BorderBrush = new SolidColorBrush(Colors.Transparent);
                        win.BorderThickness = new Thickness(0);
                    }
                }

                // After the overlay is prepared the window turns click-through, so input reaches
                // the windows below until SetDrawingTool makes it clickable again.
                PrepareEmptyBitmap();
                WindowManagement.MakeClickThrough(_windowHandle);
                WindowSizeVisibility = Visibility.Collapsed;
            }
            catch (Exception e) {
                MessageBox.Show("VCVM225 " + e.Message);
                Console.WriteLine(e);
                throw;
            }
        }
        
        /// <summary>
        /// Method for getting current capture window
        /// </summary>
        /// <param name="windowHandle"> Current capture window </param>
        /// <returns> Capture window rectangle </returns>
        private static System.Drawing.Rectangle GetWindowRect(IntPtr windowHandle) {
            var rect = WindowManagement.GetWindowRectangle(windowHandle);
            var currentScreen = System.Windows.Forms.Screen.FromHandle(windowHandle);
            if (rect.Left < 0) {
                rect.X = currentScreen.WorkingArea.Width + rect.Left;
            }
            if (rect.Left > currentScreen.WorkingArea.Width) {
                rect.X -= currentScreen.WorkingArea.Left;
            }

            if (rect.Top < 0 || rect.Top > currentScreen.WorkingArea.Height) {
                rect.Y = currentScreen.WorkingArea.Height - (currentScreen.WorkingArea.Height + (currentScreen.WorkingArea.Y - rect.Top));
            }
            if (rect.Top > currentScreen.WorkingArea.Height) {
                rect.Y -= currentScreen.WorkingArea.Height;
            }

            return rect;
        }

        /// <summary>
        /// Method for determining whether the number is divisible.
        /// </summary>
        /// <param name="x"> Current number. </param>
        /// <param name="n"> Divisor. </param>
        /// <returns> true if X is evenly divisible by n; otherwise, false. </returns>
        private static bool IsDivisible(int x, int n) {
            // Throws DivideByZeroException when n is 0; here it is only called with 2.
            return x % n == 0;
        }

        /// <summary>
        /// Method for creation of a transparent bitmap.
        /// </summary>
        private void PrepareEmptyBitmap() {
            // Builds a 1-bit indexed bitmap at the recorder's size. The stride rounds bits up to
            // whole bytes: width 446 gives (446 + 7) / 8 = 56. The zeroed pixels all use palette
            // index 0, the single Transparent entry.
            int width = _recorder.VideoWidth;
            int height = _recorder.VideoHeight;
            int stride = (width * PixelFormats.Indexed1.BitsPerPixel + 7) / 8;
            byte[] pixels = new byte[height * stride];
            var palette = new BitmapPalette(new List<System.Windows.Media.Color>{ Colors.Transparent });

            // The canvas is cleared before the bitmap loads, so drawings from an earlier recording
            // do not carry over.
            _drawingController.ClearAll();
            _drawingController.LoadImage(BitmapSource.Create(width, height, 96, 96, PixelFormats.Indexed1, palette, pixels, stride));

            // Drawing area and overlay are set to twice the view's width and height.
            _view.DrawingArea.Width = _view.Width * 2;
            _view.DrawingArea.Height = _view.Height * 2;

            _view.Overlay.Width = _view.Width * 2;
            _view.Overlay.Height = _view.Height * 2;
        }

        /// <summary>
        /// Method for stop the video record.
        /// </summary>
        private void StopRecordVideo() {
            // Reverses StartRecordVideo: it stops the recorder, clears drawings, unlocks resizing
            // and restores hit-testing. The background becomes a brush with alpha 1 of 255 instead
            // of Transparent.
            if (!(_view is Window win)) return;

            _recorder.Stop();

            _drawingController.ClearAll();
            _view.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(1, 0xFF, 0xFF, 1));
            _view.ResizeMode = ResizeMode.CanResize;

            WindowManagement.MakeNonClickThrough(_windowHandle);

            win.BorderBrush = new SolidColorBrush(Colors.Red);
            DrawingMode = false;
            // Maximized windows get back the 8-unit border that full-screen mode uses; otherwise
            // only the size label returns, and the thickness is left as it is.
            if (_view.WindowState == WindowState.Maximized)
                win.BorderThickness = new Thickness(8);
            else
                WindowSizeVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Method for setting the current drawing tool.
        /// </summary>
        /// <param name="tool"> Current drawing tool </param>
        private void SetDrawingTool(EntityType tool) {
            // Makes the window take input for drawing: it sets the tool, enters DrawingMode, shows
            // a pen cursor, applies the alpha-1 background, activates the window and turns
            // click-through off. The size label is hidden only in normal state.
            if (!(_view is Window win)) return;
            _drawingController.ActiveTool = tool;
            DrawingMode = true;
            win.Cursor = Cursors.Pen;
            win.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(1, 0xFF, 0xFF, 1));
            win.Activate();

            WindowManagement.MakeNonClickThrough(_windowHandle);

            if (win.WindowState != WindowState.Maximized)
                WindowSizeVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// Method for stopping current drawing tool.
        /// </summary>
        private void PutOffDrawingTool() {
            // Only acts while DrawingMode is set, so MouseUp and DrawEnd cannot turn on
            // click-through when no tool was active. Otherwise it returns the window to
            // click-through with the move cursor.
            if (!DrawingMode) return;

            if (!(_view is Window win)) return;

            WindowManagement.MakeClickThrough(_windowHandle);
            win.Cursor = Cursors.SizeAll;
            DrawingMode = false;
        }

        /// <summary>
        /// Method for the MouseDown event handling.
        /// </summary>
        /// <param name="param">Null argument.</param>
        private void MouseDown(object param) {
            _view.DragMove();
        }

        /// <summary>
        /// Method for window stabilization with DPI.
        /// </summary>
        private void StabilizeWindow() {
            // Picks a screen from the window's bounds and computes the right and bottom edges in
            // pixels with the effective DPI. Left and Top are clamped to the screen bounds without
            // scaling. Any overflow past the right or bottom is divided back by the scale: at 144
            // DPI (1.5), Left 1000 and Width 400 give an edge at 2100; against a right bound of
            // 1920 that is 180 px, so Left moves 120 to 880.
            var currentScreen =
            System.Windows.Forms.Screen.FromRectangle(new System.Drawing.Rectangle((int)_view.Left, (int)_view.Top, (int)_view.Width, (int)_view.Height));

            WindowManagement.GetDpi(currentScreen, WindowManagement.DpiType.Effective, out uint dpiX, out uint dpiY);
            var scaleX = dpiX / 96.0;
            var scaleY = dpiY / 96.0;
            double rightEdge = scaleX * (_view.Left + _view.Width);
            double bottomEdge = scaleY * (_view.Top + _view.Height);

            if (currentScreen.Bounds.Left > _view.Left)
                _view.Left = currentScreen.Bounds.Left;

            if (currentScreen.Bounds.Top > _view.Top)
                _view.Top = currentScreen.Bounds.Top;

            if (currentScreen.Bounds.Right < rightEdge) {
                var deltaX = (rightEdge - currentScreen.Bounds.Right) / scaleX;
                _view.Left -= deltaX;
            }
            if (currentScreen.Bounds.Bottom < bottomEdge) {
                var deltaY = (bottomEdge - currentScreen.Bounds.Bottom) / scaleY;
                _view.Top -= deltaY;
            }
        }

        /// <summary>
        /// Method for setting the window to its original location.
        /// </summary>
        private void SetupWindow() {
            // The window is shown at opacity 0 so it has a handle to move without being seen, then
            // hidden with opacity restored.
            if (!(_view is Window win)) return;
            win.Opacity = 0;
            win.Show();

            var currentSize = Settings.Default.VideoCapturePos;
            var windowRect = new Rectangle((int)currentSize.X, (int)currentSize.Y, (int)currentSize.Width, (int)currentSize.Height);

            var interopHelper = new WindowInteropHelper(win);

            WindowManagement.GetDpi(System.Windows.Forms.Screen.PrimaryScreen, WindowManagement.DpiType.Effective, out uint primDpiX, out uint primDpiY);
            var primXScale = (float)primDpiX / 96;
            var primYScale = (float)primDpiY / 96;
            try {
                var windowCurrentScreen = System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point((int)Settings.Default.VideoCapturePos.Left, (int)Settings.Default.VideoCapturePos.Top));
                WindowManagement.GetDpi(windowCurrentScreen, WindowManagement.DpiType.Effective, out uint secDpiX, out uint secDpiY);
                var secXScale = (float)secDpiX / 96;
                var secYScale = (float)secDpiY / 96;
                // The saved place is used only when Left and Top are both nonzero and the
                // rectangle passes IsRectInWorkingArea(true). Position is scaled by the target
                // screen's DPI and size by the primary screen's DPI.
                if (!(Settings.Default.VideoCapturePos.Left == 0) && !(Settings.Default.VideoCapturePos.Top == 0) &&
                        windowRect.IsRectInWorkingArea(true)) {
                    WindowManagement.MoveWindow(interopHelper.Handle, (int)(Settings.Default.VideoCapturePos.Left * secXScale), (int)(Settings.Default.VideoCapturePos.Top  * secYScale),
                            (int)(Settings.Default.VideoCapturePos.Width * primXScale), (int)(Settings.Default.VideoCapturePos.Height * primYScale), false);
                }
                else {
                    // Fallback placement: (220, 220) with a 450x450 size scaled by primary DPI, so
                    // 120 DPI (1.25) gives 562x562.
                    WindowManagement.MoveWindow(interopHelper.Handle, 220, 220,
                            (int)(450 * primXScale), (int)(450 * primYScale), false);
                }
            }
            catch (Exception e) {
                Console.WriteLine(e.Message);
                WindowManagement.MoveWindow(interopHelper.Handle, 220, 220,
                    (int)(450 * primXScale), (int)(450 * primYScale), false);
                // After the fallback move, RestoreBounds is saved in place of the stored position
                // that failed.
                Settings.Default.VideoCapturePos = win.RestoreBounds;
                Settings.Default.Save();
            }

            win.Hide();
            win.Opacity = 1;
        }

        /// <summary>
        /// Method for the MouseUp event handling.
        /// </summary>
        /// <param name="param">Null argument.</param>
        private void MouseUp(object param) {
            // When the mouse is released over another screen than the one picked from the window's
            // rectangle, the window snaps to the bottom-left of that screen's working area before
            // clamping.
            var newScreen = System.Windows.Forms.Screen.FromPoint(System.Windows.Forms.Cursor.Position);
            var prevScreen = System.Windows.Forms.Screen.FromRectangle(new System.Drawing.Rectangle((int)_view.Left, (int)_view.Top, (int)_view.Width, (int)_view.Height));
            if (!prevScreen.Equals(newScreen)) {
                if (!(_view is Window win)) return;
                win.Left = newScreen.WorkingArea.Left;
                win.Top = newScreen.WorkingArea.Bottom - win.Height;
            }

            StabilizeWindow();
            // Bounds are saved after clamping, so SetupWindow restores the corrected position next
            // time.
            Settings.Default.VideoCapturePos = ((Window)_view).RestoreBounds;
            Settings.Default.Save();
            VideoLine.Instance.RefreshWindowsPositions();
            PutOffDrawingTool();
        }

        /// <summary>
        /// Method for the DrawEnd event handling.
        /// </summary>
        /// <param name="param">Null argument.</param>
        private void DrawEnd(object param) {
            // When a stroke ends the tool is released, making the window click-through again
            // during a recording.
            PutOffDrawingTool();
        }

        /// <summary>
        /// Method for the Window size label updating.
        /// </summary>
        /// <param name="param">Null argument.</param>
        private void UpdateWinSize(object param) {
            // Saves the new bounds and raises the WindowSize change so the bound label recomputes
            // the pixel size.
            if (!(_view is Window win)) return;
            Settings.Default.VideoCapturePos = win.RestoreBounds;
            Settings.Default.Save();
            OnPropertyChanged("WindowSize");
            VideoLine.Instance.RefreshWindowsPositions();
        }
    }
}

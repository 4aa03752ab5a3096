using System;
using System.ComponentModel;
using System.IO;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Galleto.Core;
using Galleto.ExtensionsMethods;
using Galleto.Models;
using Galleto.Models.Settings;
using Galleto.Properties;
using Galleto.Utils;
using Galleto.ViewModels.ScreenCaptureComponents;
using Galleto.Views;

namespace Galleto.ViewModels
{
    /// <summary>
    /// Takes each snap that ScreenshotLine announces: lets the user pick an area or a window where
    /// the mode needs it, then hands the image to the waiting editor or on per the General settings.
    /// Every capture ends with ResetSnapper, which builds the next capture window.
    /// </summary>
    public class ScreenCaptureViewModel : BaseInpc
    {
        /// <summary>
        /// Pixels ScreenshotLine copies beyond each side of the virtual screen for the area modes.
        /// </summary>
        private const int CaptureMargin = 20;

        private readonly ScreenCapture _view;
        private readonly CompositeDisposable _subscriptions = new CompositeDisposable();
        private RelayCommand _mouseDownCommand;
        private RelayCommand _mouseMoveCommand;
        private RelayCommand _mouseUpCommand;
        private RelayCommand _cancelCommand;
        private ScreenshotEditorViewModel _editor;
        private DispatcherTimer _countdownTimer;
        private ScreenSnapMode _mode;
        private string _windowTitle;
        private bool _isActive;
        private bool _isSelecting;
        private bool _isClosed;
        private int _countdown;

        public ScreenCaptureViewModel(ScreenCapture view)
        {
            _view = view;

            Elements = new ScreenCaptureElements
            {
                View = view,
                Surface = new CanvasViewModel { Instance = view.Surface },
                LeftFade = new RectViewModel { Instance = view.LeftFade },
                RightFade = new RectViewModel { Instance = view.RightFade },
                TopFade = new RectViewModel { Instance = view.TopFade },
                BottomFade = new RectViewModel { Instance = view.BottomFade },
                VerticalLine = new RectViewModel { Instance = view.VerticalLine },
                HorizontalLine = new RectViewModel { Instance = view.HorizontalLine },
                CroppingRectInfo = new TextBoxViewModel { Instance = view.CroppingRectInfo },
                Magnifier = new MagnifierViewModel { Instance = view.Magnifier },
                HelpPanel = new HelpPanelViewModel { Instance = view.HelpPanel },
                CountdownGrid = new GridViewModel { Instance = view.CountdownGrid }
            };

            // The editor is published just before the snap it waits for, on the same thread, so
            // it is kept at once; a null editor clears it.
            _subscriptions.Add(ScreenshotLine.Instance.ReceivingEditorObservable
                .Subscribe(editor => _editor = editor));

            _subscriptions.Add(ScreenshotLine.Instance.ScreenSnapObservable
                .Subscribe(action => _view.Dispatcher.BeginInvoke(new Action(() => Snap(action.Mode)))));

            _subscriptions.Add(MainLine.Instance.CancelCurrentActionObservable
                .Subscribe(_ => _view.Dispatcher.BeginInvoke(new Action(Cancel))));
        }

        public ScreenCaptureElements Elements { get; }

        /// <summary>
        /// Seconds left before the delayed full-screen snap.
        /// </summary>
        public int Countdown
        {
            get => _countdown;
            set => SetProperty(ref _countdown, value);
        }

        public RelayCommand MouseDownCommand => _mouseDownCommand ?? (_mouseDownCommand = new RelayCommand(MouseDown));
        public RelayCommand MouseMoveCommand => _mouseMoveCommand ?? (_mouseMoveCommand = new RelayCommand(MouseMove));
        public RelayCommand MouseUpCommand => _mouseUpCommand ?? (_mouseUpCommand = new RelayCommand(MouseUp));

        /// <summary>
        /// Escape: cancels through the main line, like the global Escape hotkey.
        /// </summary>
        public RelayCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new RelayCommand(_ => MainLine.Instance.CancelCurrentAction()));

        private void Snap(ScreenSnapMode mode)
        {
            if (_isActive || _isClosed) return;

            _isActive = true;
            _mode = mode;
            var captured = ScreenshotLine.Instance.CapturedBitmap;

            switch (mode)
            {
                case ScreenSnapMode.FullScreenSnap:
                    UsageStatisticsAdapter.GetInstance().SendMessage(AppAction.APP_SCREEN_ALL_TAKEN);
                    Complete(captured, GetFileName(null));
                    return;

                case ScreenSnapMode.FiveSecFullscreenSnap:
                    StartCountdown();
                    return;

                case ScreenSnapMode.LastAreaSnap:
                    var lastRect = Settings.Default.LastCropRect;
                    var area = System.Drawing.Rectangle.Intersect(
                        new System.Drawing.Rectangle((int)lastRect.X, (int)lastRect.Y, (int)lastRect.Width, (int)lastRect.Height),
                        System.Windows.Forms.SystemInformation.VirtualScreen);

                    // Without a stored area on the screens of now, an area is chosen as usual.
                    if (area.Width > 0 && area.Height > 0)
                    {
                        UsageStatisticsAdapter.GetInstance().SendMessage(AppAction.APP_SCREEN_RANGE_TAKEN);
                        Complete(Crop(captured, area), GetFileName(null));
                        return;
                    }

                    break;
            }

            ShowSelection(captured);
        }

        /// <summary>
        /// Shows the overlay for picking an area or a window: over the frozen copy of the screen
        /// for FrozenAreaSnap, over the live screen otherwise.
        /// </summary>
        private void ShowSelection(BitmapSource captured)
        {
            SetBounds();

            // The live overlay is all but transparent, yet an alpha of 1 still takes the mouse.
            _view.Background = _mode == ScreenSnapMode.FrozenAreaSnap
                ? new ImageBrush(captured)
                {
                    ViewboxUnits = BrushMappingMode.Absolute,
                    Viewbox = new Rect(CaptureMargin, CaptureMargin,
                        captured.PixelWidth - 2 * CaptureMargin, captured.PixelHeight - 2 * CaptureMargin)
                }
                : new SolidColorBrush(Color.FromArgb(1, 0, 0, 0));

            Elements.SetupElements();
            Elements.Magnifier.SetSource(captured);
            Elements.HelpPanel.Visibility = Settings.Default.InterfaceShowHint ? Visibility.Visible : Visibility.Collapsed;

            _isSelecting = true;
            _view.Show();
            _view.Activate();

            PlaceOnCursorScreen(Elements.HelpPanel.Instance);
        }

        /// <summary>
        /// A click-through countdown of InterfaceTimer seconds; then the screen is copied again
        /// as a full-screen snap, so the copy shows the screen at the end of the countdown.
        /// </summary>
        private void StartCountdown()
        {
            SetBounds();
            _view.Background = new SolidColorBrush(Colors.Black);
            _view.ShowActivated = false;

            Elements.SetupElements();
            Elements.HelpPanel.Visibility = Visibility.Collapsed;
            Elements.HideFades();
            Elements.CountdownGrid.Visibility = Visibility.Visible;
            Countdown = Settings.Default.InterfaceTimer;

            _view.Show();
            PlaceOnCursorScreen(Elements.CountdownGrid.Instance);

            _countdownTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            _countdownTimer.Tick += (sender, args) =>
            {
                Countdown--;
                if (Countdown > 0) return;

                CloseView();
                ScreenshotLine.Instance.ResetSnapper();

                // The countdown window must be gone from the screen before it is copied.
                Task.Run(() =>
                {
                    Thread.Sleep(150);
                    ScreenshotLine.Instance.CaptureScreen(ScreenSnapMode.FullScreenSnap);
                });
            };
            _countdownTimer.Start();
        }

        private void MouseDown(object param)
        {
            if (!_isSelecting) return;

            Elements.RemoveLines();
            Elements.PlaceCropRectangle();
        }

        /// <summary>
        /// Before the press: crosshair and the window under the mouse; while pressed: the
        /// selection. The magnifier follows in both, if the Interface settings show it.
        /// </summary>
        private void MouseMove(object param)
        {
            if (!_isSelecting) return;

            var tempRect = Elements.TempRect;
            if (tempRect == null)
            {
                Elements.DrawLines();
                Elements.DrawWindowBorders(out _windowTitle);
            }
            else
            {
                Elements.DrawCropRectangle();

                // Once it is an area and no click, the window highlight gives way to it.
                if (tempRect.Width >= 2 && tempRect.Height >= 2)
                {
                    Elements.RemoveWindowBorders();
                }
            }

            if (!Settings.Default.InterfaceShowMagnifier) return;

            var surface = Elements.Surface.Instance;
            var mouse = Mouse.GetPosition(surface);
            var screenPoint = surface.PointToScreen(mouse);
            var virtualScreen = System.Windows.Forms.SystemInformation.VirtualScreen;

            Elements.Magnifier.Visibility = Visibility.Visible;
            Elements.Magnifier.Follow(mouse,
                new Point(screenPoint.X - virtualScreen.X + CaptureMargin, screenPoint.Y - virtualScreen.Y + CaptureMargin),
                new Size(surface.ActualWidth, surface.ActualHeight));
        }

        /// <summary>
        /// Ends the selection: a drag gives the area, a click the window under the mouse. The
        /// bounds are kept as the last area before the overlay closes.
        /// </summary>
        private void MouseUp(object param)
        {
            if (!_isSelecting || Elements.TempRect == null) return;

            var cropRect = Elements.GetCropRect(out var isWindow);

            // A click where no window was found, or a drag taken back to nothing, starts over.
            if (cropRect == null || !(cropRect.Width >= 1 && cropRect.Height >= 1))
            {
                Elements.RemoveTempRect();
                return;
            }

            var surface = Elements.Surface.Instance;
            var left = Canvas.GetLeft(cropRect);
            var top = Canvas.GetTop(cropRect);
            var start = surface.PointToScreen(new Point(left, top));
            var end = surface.PointToScreen(new Point(left + cropRect.Width, top + cropRect.Height));
            var area = System.Drawing.Rectangle.Intersect(
                new System.Drawing.Rectangle((int)Math.Round(start.X), (int)Math.Round(start.Y),
                    (int)Math.Round(end.X - start.X), (int)Math.Round(end.Y - start.Y)),
                System.Windows.Forms.SystemInformation.VirtualScreen);

            if (area.Width < 1 || area.Height < 1)
            {
                Elements.RemoveTempRect();
                return;
            }

            Settings.Default.LastCropRect = new Rect(area.X, area.Y, area.Width, area.Height);
            Settings.Default.Save();

            UsageStatisticsAdapter.GetInstance().SendMessage(isWindow ? AppAction.APP_SCREEN_WINDOW_TAKEN : AppAction.APP_SCREEN_RANGE_TAKEN);

            var fileName = GetFileName(isWindow ? _windowTitle : null);
            var captured = ScreenshotLine.Instance.CapturedBitmap;
            CloseView();

            if (_mode == ScreenSnapMode.FrozenAreaSnap)
            {
                Complete(Crop(captured, area), fileName);
                return;
            }

            // The live screen is copied once the overlay is gone from it.
            Task.Run(() =>
            {
                Thread.Sleep(150);
                var source = CopyScreenArea(area);
                Application.Current.Dispatcher.BeginInvoke(new Action(() => Complete(source, fileName)));
            });
        }

        /// <summary>
        /// Closes the overlay and frees the capture; a waiting editor is shown again empty-handed.
        /// </summary>
        private void Cancel()
        {
            if (!_isActive || _isClosed) return;

            var editor = _editor;
            CloseView();
            ScreenshotLine.Instance.ResetSnapper();

            editor?.ReceiveSnap(null);
        }

        /// <summary>
        /// A close the capture did not ask for (Alt+F4) is turned into a cancel, so the capture is
        /// still freed and later captures are not blocked.
        /// </summary>
        public void ViewClosing(CancelEventArgs e)
        {
            if (!_isActive || _isClosed) return;

            e.Cancel = true;
            _view.Dispatcher.BeginInvoke(new Action(Cancel));
        }

        /// <summary>
        /// Frees the capture for the next one, keeps the image as the latest, and hands it to the
        /// waiting editor or does what GeneralAfterScreenshot asks (SnapAndUpload always uploads).
        /// </summary>
        private void Complete(BitmapSource source, string fileName)
        {
            var editor = _editor;
            _editor = null;
            CloseView();
            ScreenshotLine.Instance.ResetSnapper();

            var transition = new ScreenshotTransition
            {
                Source = source,
                FileName = fileName
            };

            source.SavePreviousCroppedArea(fileName);

            if (editor != null)
            {
                editor.ReceiveSnap(transition);
                return;
            }

            var afterSnap = _mode == ScreenSnapMode.SnapAndUpload
                ? AfterSnap.UploadScreenshot
                : (AfterSnap)Settings.Default.GeneralAfterScreenshot;

            if (Settings.Default.AdvancedAutoSaving && afterSnap != AfterSnap.SaveScreenshot)
            {
                Save(transition);
            }

            switch (afterSnap)
            {
                case AfterSnap.OpenEditor:
                    ScreenshotLine.Instance.OpenEditor(transition);
                    break;

                case AfterSnap.OpenExternalEditor:
                    // With no external editor chosen in the Editor settings, the own editor opens.
                    if (Settings.Default.EditorExternalEditorList?.DefaultApplication == null)
                    {
                        ScreenshotLine.Instance.OpenEditor(transition);
                        break;
                    }

                    transition.ClearTemp();
                    source.OpenInExternalEditor(Path.GetTempPath(), fileName);
                    break;

                case AfterSnap.SaveScreenshot:
                    Save(transition);
                    break;

                case AfterSnap.UploadScreenshot:
                    var filePath = transition.SaveToTemp();
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        MainLine.Instance.UploadImageByFilePath(filePath).FireAndForgetSafeAsync();
                    }
                    break;

                case AfterSnap.CopyToClipboard:
                    DrawingSystem.Utils.ClipboardHelper.PutImage(source);
                    if (!Settings.Default.InterfaceHideNotificationAboutSuccessfulAction)
                    {
                        Notifications.Instance.SetNotification(Localization.Localization.CaptureCopiedToClipboard);
                    }
                    break;
            }
        }

        /// <summary>
        /// Saves into the autosave folder of the Advanced settings.
        /// </summary>
        private static void Save(ScreenshotTransition transition)
        {
            var path = new AdvancedSettings().AutosavePath;

            if (string.IsNullOrEmpty(transition.Save(path))) return;

            UsageStatisticsAdapter.GetInstance().SendMessage(AppAction.APP_SCREEN_SAVED);
            if (!Settings.Default.InterfaceHideNotificationAboutSuccessfulAction)
            {
                Notifications.Instance.SetNotification(string.Format(Localization.Localization.EditorImageSaved, path));
            }
        }

        /// <summary>
        /// The file name template of the Advanced settings applied to now, after the window title
        /// for a window; without the characters a file name cannot hold.
        /// </summary>
        private static string GetFileName(string windowTitle)
        {
            var fileName = DateTime.Now.ToString(Settings.Default.AdvancedFilenameTemplate);
            if (!string.IsNullOrWhiteSpace(windowTitle))
            {
                fileName = windowTitle + " - " + fileName;
            }

            return string.Concat(fileName.Split(Path.GetInvalidFileNameChars()));
        }

        /// <summary>
        /// The area (screen pixels) out of a copy taken by ScreenshotLine for an area mode.
        /// </summary>
        private static BitmapSource Crop(BitmapSource captured, System.Drawing.Rectangle area)
        {
            var virtualScreen = System.Windows.Forms.SystemInformation.VirtualScreen;
            var cropped = new CroppedBitmap(captured, new Int32Rect(area.X - virtualScreen.X + CaptureMargin,
                area.Y - virtualScreen.Y + CaptureMargin, area.Width, area.Height));
            cropped.Freeze();

            return cropped;
        }

        private static BitmapSource CopyScreenArea(System.Drawing.Rectangle area)
        {
            var bitmap = new System.Drawing.Bitmap(area.Width, area.Height);
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                graphics.CopyFromScreen(area.X, area.Y, 0, 0, area.Size);
            }

            // ToBitmapSource disposes the bitmap.
            return bitmap.ToBitmapSource();
        }

        /// <summary>
        /// The overlay covers every screen.
        /// </summary>
        private void SetBounds()
        {
            _view.Left = SystemParameters.VirtualScreenLeft;
            _view.Top = SystemParameters.VirtualScreenTop;
            _view.Width = SystemParameters.VirtualScreenWidth;
            _view.Height = SystemParameters.VirtualScreenHeight;
        }

        /// <summary>
        /// Centres the element (of fixed size) on the screen under the mouse.
        /// </summary>
        private void PlaceOnCursorScreen(FrameworkElement element)
        {
            var bounds = System.Windows.Forms.Screen.FromPoint(System.Windows.Forms.Cursor.Position).Bounds;
            var topLeft = _view.PointFromScreen(new Point(bounds.Left, bounds.Top));
            var bottomRight = _view.PointFromScreen(new Point(bounds.Right, bounds.Bottom));

            Canvas.SetLeft(element, (topLeft.X + bottomRight.X - element.Width) / 2);
            Canvas.SetTop(element, (topLeft.Y + bottomRight.Y - element.Height) / 2);
        }

        /// <summary>
        /// Stops listening and closes the window for good; a capture window is used once.
        /// </summary>
        private void CloseView()
        {
            if (_isClosed) return;

            _isClosed = true;
            _isSelecting = false;
            _subscriptions.Dispose();
            _countdownTimer?.Stop();
            _view.Close();
            Elements.Dispose();
        }
    }
}

using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using DrawingSystem.Entities;
using Galleto.Models.Settings;
using Galleto.Properties;
using Galleto.Views;

namespace Galleto.Core
{
    /// <summary>
    /// Singleton that holds the state of screen recording: record mode (the frame is open), the
    /// recording itself, pause, webcam, full screen, the drawing tool, the sidebar and the record
    /// timer. The recording windows subscribe to its observables; the tray menu, the hotkeys, the
    /// sidebar and the start panel call its methods.
    /// </summary>
    public class VideoLine
    {
        /// <summary>
        /// Gap between the capture frame and the start panel.
        /// </summary>
        private const double PanelMargin = 6;

        /// <summary>
        /// Part of a floated sidebar that stays on screen while it is slid out.
        /// </summary>
        private const double FloatedSidebarStrip = 6;

        private const string TimerStart = "00:00:00";

        private static VideoLine _videoLine;

        private readonly BehaviorSubject<bool> _recordModeStateSubject = new BehaviorSubject<bool>(false);
        private readonly BehaviorSubject<bool> _recordStateSubject = new BehaviorSubject<bool>(false);
        private readonly BehaviorSubject<bool> _pauseStateSubject = new BehaviorSubject<bool>(false);
        private readonly BehaviorSubject<bool> _cameraStateSubject = new BehaviorSubject<bool>(false);
        private readonly BehaviorSubject<string> _recordTimeSubject = new BehaviorSubject<string>(TimerStart);
        private readonly Subject<bool> _fullScreenStateSubject = new Subject<bool>();
        private readonly Subject<int> _sidebarTypeSubject = new Subject<int>();
        private readonly Subject<EntityType> _currentDrawingToolSubject = new Subject<EntityType>();

        private VideoCapture _videoCapture;
        private StartRecord _startRecord;
        private RecordControl _recordControl;
        private SettingsWindow _settingsWindow;

        private IDisposable _recordTimer;
        private bool _controlPanelShown;

        public static VideoLine Instance =>
            _videoLine ??= new VideoLine();

        /// <summary>
        /// True while the capture frame is open, recording or not.
        /// </summary>
        public bool RecordModeState => _recordModeStateSubject.Value;

        public bool RecordState => _recordStateSubject.Value;

        public bool PauseState => _pauseStateSubject.Value;

        public bool CameraState => _cameraStateSubject.Value;

        public IObservable<bool> RecordModeStateObservable =>
            _recordModeStateSubject.AsObservable();

        public IObservable<bool> RecordStateObservable =>
            _recordStateSubject.AsObservable();

        /// <summary>
        /// Fires on every toggle of the pause (and replays the current state): each value toggles
        /// the recorder, which ignores it when it is not recording.
        /// </summary>
        public IObservable<bool> PauseStateObservable =>
            _pauseStateSubject.AsObservable();

        public IObservable<bool> CameraStateObservable =>
            _cameraStateSubject.AsObservable();

        /// <summary>
        /// Fires when the frame opens (with the stored choice) and on each toggle.
        /// </summary>
        public IObservable<bool> FullScreenStateObservable =>
            _fullScreenStateSubject.AsObservable();

        /// <summary>
        /// The sidebar type (the SidebarType value) chosen on the video settings page.
        /// </summary>
        public IObservable<int> SidebarTypeObservable =>
            _sidebarTypeSubject.AsObservable();

        /// <summary>
        /// Time recorded so far as "00:00:00", counted in seconds while not paused.
        /// </summary>
        public IObservable<string> RecordTimeObservable =>
            _recordTimeSubject.AsObservable();

        public IObservable<EntityType> CurrentDrawingToolObservable =>
            _currentDrawingToolSubject.AsObservable();

        public void SetVideoCaptureInstance(VideoCapture videoCapture)
        {
            _videoCapture = videoCapture;
        }

        public void SetStartVideoRecordInstance(StartRecord startRecord)
        {
            _startRecord = startRecord;
        }

        public void SetRecordControlInstance(RecordControl recordControl)
        {
            _recordControl = recordControl;
        }

        public void SetSettingsWindowInstance(SettingsWindow settingsWindow)
        {
            _settingsWindow = settingsWindow;
        }

        /// <summary>
        /// Opens the capture frame with the start panel and the sidebar, in the stored full screen
        /// mode.
        /// </summary>
        public void OpenVideoCapture()
        {
            if (RecordModeState) return;

            _recordModeStateSubject.OnNext(true);
            _fullScreenStateSubject.OnNext(Settings.Default.VideoCaptureFullScreen);
            RefreshWindowsPositions();
        }

        /// <summary>
        /// Leaves record mode: the recording, the pause and the webcam are turned off and the frame
        /// and its panels hide.
        /// </summary>
        public void CloseVideoCapture()
        {
            if (RecordState)
            {
                StopRecordTimer();
                _recordStateSubject.OnNext(false);
            }

            // Emitted after the recording state, so the recorder has already stopped and ignores
            // the toggle.
            if (PauseState) _pauseStateSubject.OnNext(false);
            if (CameraState) _cameraStateSubject.OnNext(false);
            if (RecordModeState) _recordModeStateSubject.OnNext(false);
        }

        /// <summary>
        /// The hotkey's three steps: open the frame, start recording, then pause or resume.
        /// </summary>
        public void OpenRecordPause()
        {
            if (!RecordModeState)
                OpenVideoCapture();
            else if (!RecordState)
                Record();
            else
                TogglePauseRecord();
        }

        /// <summary>
        /// Starts recording the open frame. The sidebar's commands are re-queried, since a global
        /// hotkey is no input that makes WPF do so.
        /// </summary>
        public void Record()
        {
            if (!RecordModeState || RecordState) return;

            _recordStateSubject.OnNext(true);
            StartRecordTimer();
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Stops the recording (the player opens once the file is written) and closes the frame.
        /// Without a recording, it only closes the frame.
        /// </summary>
        public void StopRecord()
        {
            CloseVideoCapture();
        }

        public void TogglePauseRecord()
        {
            if (!RecordState) return;

            _pauseStateSubject.OnNext(!PauseState);
            CommandManager.InvalidateRequerySuggested();
        }

        public void ToggleCamera()
        {
            _cameraStateSubject.OnNext(!CameraState);
        }

        /// <summary>
        /// Switches the frame between the stored region and the whole screen; not while recording.
        /// </summary>
        public void ToggleFullScreen()
        {
            if (RecordState) return;

            Settings.Default.VideoCaptureFullScreen = !Settings.Default.VideoCaptureFullScreen;
            Settings.Default.Save();
            _fullScreenStateSubject.OnNext(Settings.Default.VideoCaptureFullScreen);
        }

        /// <summary>
        /// Picks a tool to draw one shape on the recording; only while recording and not paused.
        /// </summary>
        public void ChooseDrawTool(EntityType tool)
        {
            if (!RecordState || PauseState) return;

            _currentDrawingToolSubject.OnNext(tool);
        }

        public void OpenVideoSettings()
        {
            _settingsWindow?.OpenPage("Video");
        }

        /// <summary>
        /// Slides a floated sidebar onto the screen (the mouse entered it).
        /// </summary>
        public void ShowControlPanel()
        {
            _controlPanelShown = true;
            RefreshWindowsPositions();
        }

        /// <summary>
        /// Slides a floated sidebar back to its strip at the screen edge (the mouse left it).
        /// </summary>
        public void HideControlPanel()
        {
            _controlPanelShown = false;
            RefreshWindowsPositions();
        }

        public void SidebarShowTypeChanged(int sidebarType)
        {
            _sidebarTypeSubject.OnNext(sidebarType);
        }

        public void SidebarPosChanged()
        {
            RefreshWindowsPositions();
        }

        /// <summary>
        /// Puts the start panel under the frame and the sidebar at the chosen edge of the frame's
        /// screen. Runs on the UI dispatcher after the window changes already queued there.
        /// </summary>
        public void RefreshWindowsPositions()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_videoCapture == null || !RecordModeState) return;

                var screen = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(_videoCapture).Handle);
                // Screen bounds are in pixels; the windows are placed in device-independent units.
                var scale = PresentationSource.FromVisual(_videoCapture)?.CompositionTarget?.TransformFromDevice.M11 ?? 1;
                var workArea = new System.Windows.Rect(screen.WorkingArea.Left * scale, screen.WorkingArea.Top * scale,
                    screen.WorkingArea.Width * scale, screen.WorkingArea.Height * scale);
                // A maximized window reports its restore bounds in Left and Top, so the full
                // screen frame is taken from the screen itself.
                var frame = _videoCapture.WindowState == WindowState.Maximized
                    ? new System.Windows.Rect(screen.Bounds.Left * scale, screen.Bounds.Top * scale, screen.Bounds.Width * scale, screen.Bounds.Height * scale)
                    : new System.Windows.Rect(_videoCapture.Left, _videoCapture.Top, _videoCapture.ActualWidth, _videoCapture.ActualHeight);

                PlaceStartRecord(frame, workArea);
                PlaceRecordControl(workArea);
            }));
        }

        /// <summary>
        /// Centres the start panel under the frame, or inside its bottom edge when the screen ends
        /// there.
        /// </summary>
        private void PlaceStartRecord(System.Windows.Rect frame, System.Windows.Rect workArea)
        {
            if (_startRecord == null) return;

            _startRecord.UpdateLayout();
            var width = _startRecord.ActualWidth;
            var height = _startRecord.ActualHeight;

            var top = frame.Bottom + PanelMargin;
            if (top + height > workArea.Bottom)
                top = Math.Min(frame.Bottom, workArea.Bottom) - height - PanelMargin;

            var left = frame.Left + (frame.Width - width) / 2;
            _startRecord.Left = Math.Max(workArea.Left, Math.Min(left, workArea.Right - width));
            _startRecord.Top = top;
        }

        /// <summary>
        /// Centres the sidebar on the edge of SidebarPos, lying along it. A floated sidebar that is
        /// not shown keeps only a strip on screen.
        /// </summary>
        private void PlaceRecordControl(System.Windows.Rect workArea)
        {
            if (_recordControl == null) return;

            var position = (SidebarPos)Settings.Default.VideoSideBarPos;
            _recordControl.ButtonsPanel.Orientation = position == SidebarPos.Left || position == SidebarPos.Right
                ? Orientation.Vertical
                : Orientation.Horizontal;
            _recordControl.UpdateLayout();

            var width = _recordControl.ActualWidth;
            var height = _recordControl.ActualHeight;
            var slidOut = (SidebarType)Settings.Default.VideoSideBarType == SidebarType.Floated && !_controlPanelShown;

            var left = workArea.Left + (workArea.Width - width) / 2;
            var top = workArea.Top + (workArea.Height - height) / 2;

            switch (position)
            {
                case SidebarPos.Top:
                    top = workArea.Top - (slidOut ? height - FloatedSidebarStrip : 0);
                    break;
                case SidebarPos.Bottom:
                    top = workArea.Bottom - (slidOut ? FloatedSidebarStrip : height);
                    break;
                case SidebarPos.Left:
                    left = workArea.Left - (slidOut ? width - FloatedSidebarStrip : 0);
                    break;
                case SidebarPos.Right:
                    left = workArea.Right - (slidOut ? FloatedSidebarStrip : width);
                    break;
            }

            _recordControl.Left = left;
            _recordControl.Top = top;
        }

        private void StartRecordTimer()
        {
            var seconds = 0;
            _recordTimeSubject.OnNext(TimerStart);
            _recordTimer = Observable.Interval(TimeSpan.FromSeconds(1))
                .Where(_ => !PauseState)
                .Subscribe(_ => _recordTimeSubject.OnNext(TimeSpan.FromSeconds(++seconds).ToString(@"hh\:mm\:ss")));
        }

        private void StopRecordTimer()
        {
            _recordTimer?.Dispose();
            _recordTimer = null;
            _recordTimeSubject.OnNext(TimerStart);
        }
    }
}

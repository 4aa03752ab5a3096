/*
 * Drives a recording control panel: the view it is given is shown or hidden, and its buttons,
 * timer and tool choice follow VideoLine state. The constructor subscribes to VideoLine's record,
 * record-mode, sidebar, camera, pause and timer observables. The handlers turn that state into
 * button opacities, styles looked up from application resources, the timer text and the panel's
 * visibility. Commands forward to VideoLine and are enabled only while recording is running, and
 * drawing tools also require that recording is not paused. Styles and timer text fall back to
 * defaults until the first notification arrives.
 */
using Galleto.Core;
using Galleto.Models.Settings;
using Galleto.Models.Interfaces.Base;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows;

namespace Galleto.ViewModels
{
    public class RecordControlViewModel : BaseInpc
    {
        /// <summary>
        /// The panel whose visibility the subscriptions change; the handlers use it without a null
        /// check.
        /// </summary>
        private readonly IView _view;
        private RelayCommand _stopRecordCommand, _pauseRecordCommand, _toggleCameraCommand, _mouseEnterCommand, _mouseLeaveCommand, _setDrawingToolCommand;
        private Style _cameraButtonStyle, _pauseButtonStyle;
        private string _recordTimerState;
        /// <summary>
        /// 0.3 is the dimmed value used while controls are inactive, and 1 is full opacity.
        /// </summary>
        private double _buttonsOpacity = 0.3;
        private double _drawingButtonsOpacity = 0.3;

        public RecordControlViewModel(IView view)
        {
            _view = view;
            Subscriptions();
        }

        private void Subscriptions()
        {
            // Starting or stopping a recording sets both opacities together (true gives 1, false
            // gives 0.3). The pause handler below can dim the drawing buttons again afterwards.
            VideoLine.Instance.RecordStateObservable.Subscribe(state =>
            {
                double opacity = (state) ? 1 : 0.3;
                ButtonsOpacity = opacity;
                DrawingButtonsOpacity = opacity;
            });

            VideoLine.Instance.RecordModeStateObservable.Subscribe(recordState =>
            {
                // Show and Hide are queued to the UI dispatcher with BeginInvoke, because WPF
                // windows may only be changed on their own thread.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The Hidden sidebar type keeps the panel hidden whatever the record mode state
                    // is.
                    if ((SidebarType)Properties.Settings.Default.VideoSideBarType == SidebarType.Hidden)
                    {
                        _view.Hide();
                    }
                    else
                    {
                        // For any visible sidebar type, the panel is shown only while record mode
                        // is on.
                        if (recordState)
                            _view.Show();
                        else
                            _view.Hide();
                    }
                }));
            });

            // SubscribeOn moves only the act of subscribing to the default scheduler; each handler
            // still runs on whichever thread the observable emits on.
            VideoLine.Instance.SidebarTypeObservable
                .SubscribeOn(Scheduler.Default)
                .Subscribe(sidebarMode =>
                {
                    // Called on every sidebar change, before the record-mode check, so it runs
                    // even when the visibility is left unchanged.
                    VideoLine.Instance.ShowControlPanel();

                    // Outside record mode, a sidebar change leaves the panel's visibility as it
                    // is.
                    if (!VideoLine.Instance.RecordModeState) return;

                    if ((SidebarType)sidebarMode == SidebarType.Hidden)
                        _view.Hide();
                    else
                        _view.Show();
                });

            VideoLine.Instance.CameraStateObservable
                .SubscribeOn(Scheduler.Default)
                .Subscribe(cameraState =>
                {
                    // FindResource throws if the CameraOff or CameraOn key is missing from the
                    // application resources.
                    if (!cameraState)
                        CameraToggleIcon = (Style)Application.Current.FindResource("CameraOff");
                    else
                        CameraToggleIcon = (Style)Application.Current.FindResource("CameraOn");
                });

            VideoLine.Instance.PauseStateObservable
                .SubscribeOn(Scheduler.Default)
                .Subscribe(pauseState =>
                {
                    // The Play style appears only while recording and paused. For example, paused
                    // with no recording running still shows the Pause style.
                    PauseButtonStyle = (VideoLine.Instance.RecordState && pauseState) ? (Style)Application.Current.FindResource("PlayButton") : (Style)Application.Current.FindResource("PauseButton");

                    // The non-short-circuit | evaluates both sides. Drawing buttons reach opacity
                    // 1 only when recording and not paused; paused, or not recording, gives 0.3.
                    if (pauseState | !VideoLine.Instance.RecordState)
                        DrawingButtonsOpacity = 0.3;
                    else
                        DrawingButtonsOpacity = 1;
                });

            VideoLine.Instance.RecordTimeObservable
                .SubscribeOn(Scheduler.Default)
                .Subscribe(timerState =>
                {
                    RecordTimerState = timerState;
                });
        }

        #region Commands

        /// <summary>
        /// Stopping and pausing are enabled only while VideoLine reports an active recording.
        /// </summary>
        public RelayCommand StopRecordCommand => _stopRecordCommand ?? (_stopRecordCommand = new RelayCommand(StopRecord, _ => VideoLine.Instance.RecordState));
        public RelayCommand PauseRecordCommand => _pauseRecordCommand ?? (_pauseRecordCommand = new RelayCommand(PauseRecord, _ => VideoLine.Instance.RecordState));
        public RelayCommand ToggleCameraCommand => _toggleCameraCommand ?? (_toggleCameraCommand = new RelayCommand(ToggleCamera));
        public RelayCommand MouseEnterCommand => _mouseEnterCommand ?? (_mouseEnterCommand = new RelayCommand(MouseEnter));
        public RelayCommand MouseLeaveCommand => _mouseLeaveCommand ?? (_mouseLeaveCommand = new RelayCommand(MouseLeave));
        /// <summary>
        /// Matches the drawing-button opacity rule: usable only while recording and not paused.
        /// </summary>
        public RelayCommand SetDrawingToolCommand => _setDrawingToolCommand ?? (_setDrawingToolCommand = new RelayCommand(SetDrawingTool, param => VideoLine.Instance.RecordState && !VideoLine.Instance.PauseState));

        public Style CameraToggleIcon
        {
            // Until the camera handler has run, the getter loads and caches the CameraOff style.
            get => _cameraButtonStyle ?? (_cameraButtonStyle = (Style)Application.Current.FindResource("CameraOff"));
            private set => SetProperty(ref _cameraButtonStyle, value);
        }

        public Style PauseButtonStyle
        {
            get => _pauseButtonStyle ?? (_pauseButtonStyle = (Style)Application.Current.FindResource("PauseButton"));
            private set => SetProperty(ref _pauseButtonStyle, value);
        }

        public string RecordTimerState
        {
            // Shows 00:00:00 until the first timer value arrives.
            get => _recordTimerState ?? (_recordTimerState = "00:00:00");
            private set => SetProperty(ref _recordTimerState, value);
        }

        public double ButtonsOpacity
        {
            get => _buttonsOpacity;
            set => SetProperty(ref _buttonsOpacity, value);
        }

        public double DrawingButtonsOpacity
        {
            get => _drawingButtonsOpacity;
            set => SetProperty(ref _drawingButtonsOpacity, value);
        }

        #endregion

        #region Commands Methods

        private void SetDrawingTool(object param)
        {
            // A non-string parameter is ignored, and an unrecognised string selects the rectangle
            // tool.
            if (param is string tool)
            {
                switch (tool)
                {
                    case "Rect":
                        VideoLine.Instance.ChooseDrawTool(DrawingSystem.Entities.EntityType.RECT);
                        break;
                    case "Pencil":
                        VideoLine.Instance.ChooseDrawTool(DrawingSystem.Entities.EntityType.PENCIL);
                        break;
                    case "Arrow":
                        VideoLine.Instance.ChooseDrawTool(DrawingSystem.Entities.EntityType.ARROW);
                        break;
                    default:
                        VideoLine.Instance.ChooseDrawTool(DrawingSystem.Entities.EntityType.RECT);
                        break;
                }
            }
        }

        private void StopRecord(object param)
        {
            VideoLine.Instance.StopRecord();
        }

        private void PauseRecord(object param)
        {
            VideoLine.Instance.TogglePauseRecord();
        }

        private void ToggleCamera(object param)
        {
            VideoLine.Instance.ToggleCamera();
        }

        private void MouseEnter(object param)
        {
            // Hovering over the panel shows the control panel, and MouseLeave hides it again.
            VideoLine.Instance.ShowControlPanel();
        }

        private void MouseLeave(object param)
        {
            VideoLine.Instance.HideControlPanel();
        }

        #endregion
    }
}

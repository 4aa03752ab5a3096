using System;
using System.IO;
using System.Windows.Forms;
using Galleto.Core;
using ScreenRecorderLib;
using Application = System.Windows.Application;
using QualityLevel = Galleto.Models.Settings.Quality;

namespace Galleto.Video
{
    /// <summary>
    /// Records the capture frame, or its whole screen, to an mp4 file in the temp folder through
    /// ScreenRecorderLib. The view model sets the properties before each Record.
    /// </summary>
    public class VideoRecorder
    {
        private Recorder _recorder;
        private RecorderStatus _status = RecorderStatus.Idle;

        /// <summary>
        /// Raised with the path of the file once the recording is written.
        /// </summary>
        public event Action<string> VideoIsRecorded;

        public int VideoWidth { get; set; }

        public int VideoHeight { get; set; }

        /// <summary>
        /// Left edge of the recorded region, relative to the screen of DeviceName.
        /// </summary>
        public int Left { get; set; }

        /// <summary>
        /// Top edge of the recorded region, relative to the screen of DeviceName.
        /// </summary>
        public int Top { get; set; }

        /// <summary>
        /// Records the whole screen of DeviceName instead of the region.
        /// </summary>
        public bool FullScreenMode { get; set; }

        public bool MouseCapture { get; set; }

        public bool MouseClickCapture { get; set; }

        public int FrameRate { get; set; }

        /// <summary>
        /// The Quality value stored in the video settings.
        /// </summary>
        public int VideoQuality { get; set; }

        /// <summary>
        /// Microphone id from the video settings; empty records no microphone.
        /// </summary>
        public string AudioInputDeviceGuid { get; set; }

        /// <summary>
        /// Sound output id from the video settings; empty records no system sound.
        /// </summary>
        public string AudioOutputDeviceGuid { get; set; }

        /// <summary>
        /// The microphone switch of the start panel.
        /// </summary>
        public bool IsAudioInputDeviceEnabled { get; set; }

        /// <summary>
        /// Device name of the screen that holds the frame.
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Handle of the capture frame window.
        /// </summary>
        public IntPtr WindowHandle { get; set; }

        public void Record()
        {
            var isInputEnabled = IsAudioInputDeviceEnabled && !string.IsNullOrEmpty(AudioInputDeviceGuid);
            var isOutputEnabled = !string.IsNullOrEmpty(AudioOutputDeviceGuid);

            var displayOptions = new DisplayOptions { MonitorDeviceName = DeviceName };
            if (!FullScreenMode)
            {
                displayOptions.Left = Left;
                displayOptions.Top = Top;
                displayOptions.Right = Left + VideoWidth;
                displayOptions.Bottom = Top + VideoHeight;
            }

            var recorder = Recorder.CreateRecorder(new RecorderOptions
            {
                RecorderMode = RecorderMode.Video,
                IsHardwareEncodingEnabled = true,
                DisplayOptions = displayOptions,
                AudioOptions = new AudioOptions
                {
                    IsAudioEnabled = isInputEnabled || isOutputEnabled,
                    AudioInputDevice = AudioInputDeviceGuid,
                    AudioOutputDevice = AudioOutputDeviceGuid,
                    IsInputDeviceEnabled = isInputEnabled,
                    IsOutputDeviceEnabled = isOutputEnabled
                },
                VideoOptions = new VideoOptions
                {
                    Framerate = FrameRate,
                    Quality = GetQualityPercent(VideoQuality)
                },
                MouseOptions = new MouseOptions
                {
                    IsMousePointerEnabled = MouseCapture,
                    IsMouseClicksDetected = MouseClickCapture
                }
            });

            _status = RecorderStatus.Idle;
            // A previous recorder may still be finishing; only the current one sets the status.
            recorder.OnStatusChanged += (sender, args) =>
            {
                if (recorder == _recorder) _status = args.Status;
            };
            recorder.OnRecordingComplete += (sender, args) => VideoIsRecorded?.Invoke(args.FilePath);
            recorder.OnRecordingFailed += (sender, args) =>
            {
                Console.WriteLine("Recording failed: " + args.Error);
                Notifications.Instance.SetNotification(args.Error, ToolTipIcon.Error);
                // The failure arrives on the recorder's thread; record mode is left on the UI one.
                Application.Current.Dispatcher.BeginInvoke(new Action(VideoLine.Instance.CloseVideoCapture));
            };

            _recorder = recorder;
            _recorder.Record(Path.Combine(Path.GetTempPath(), $"Galleto {DateTime.Now:yyyy-MM-dd HH-mm-ss}.mp4"));
        }

        /// <summary>
        /// Pauses a running recording or resumes a paused one; ignored when not recording.
        /// </summary>
        public void PauseToggle()
        {
            if (_recorder == null) return;

            if (_status == RecorderStatus.Recording)
                _recorder.Pause();
            else if (_status == RecorderStatus.Paused)
                _recorder.Resume();
        }

        /// <summary>
        /// Stops the recording; VideoIsRecorded follows once the file is written.
        /// </summary>
        public void Stop()
        {
            if (_recorder == null) return;

            _recorder.Stop();
            _recorder = null;
        }

        private static int GetQualityPercent(int quality)
        {
            switch ((QualityLevel)quality)
            {
                case QualityLevel.Low:
                    return 30;
                case QualityLevel.Medium:
                    return 60;
                default:
                    return 90;
            }
        }
    }
}

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using AForge.Video;
using AForge.Video.DirectShow;
using Galleto.Core;
using Galleto.ExtensionsMethods;
using Galleto.Properties;

namespace Galleto.Views
{
    /// <summary>
    /// Interaction logic for WebcamDirectShow.xaml: shows the camera chosen in the video settings
    /// while VideoLine's camera state is on. It can be dragged anywhere, over the recorded area too.
    /// </summary>
    public partial class WebcamDirectShow
    {
        private VideoCaptureDevice _device;

        public WebcamDirectShow()
        {
            InitializeComponent();

            // First shown at the bottom right of the primary screen.
            Left = SystemParameters.WorkArea.Right - Width - 20;
            Top = SystemParameters.WorkArea.Bottom - Height - 20;

            VideoLine.Instance.CameraStateObservable.Subscribe(cameraState =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (cameraState)
                        StartCamera();
                    else
                        StopCamera();
                }));
            });
        }

        private void StartCamera()
        {
            if (string.IsNullOrEmpty(Settings.Default.VideoWebcam))
            {
                Notifications.Instance.SetNotification(Localization.Localization.VideoNoWebcam);
                VideoLine.Instance.ToggleCamera();
                return;
            }

            _device = new VideoCaptureDevice(Settings.Default.VideoWebcam);
            _device.NewFrame += DeviceNewFrame;
            _device.Start();
            Show();
        }

        private void StopCamera()
        {
            Hide();

            if (_device == null) return;

            _device.NewFrame -= DeviceNewFrame;
            _device.SignalToStop();
            _device = null;
            CameraImage.Source = null;
        }

        private void DeviceNewFrame(object sender, NewFrameEventArgs e)
        {
            // The frame arrives on the camera's thread and is reused by it: it is copied into a
            // frozen image that the UI thread can show.
            var frame = e.Frame.ToImageSource();
            frame.Freeze();
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_device != null)
                    CameraImage.Source = frame;
            }));
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }
    }
}

/*
 * Panel that follows VideoLine's streams from the moment it is built. When record mode turns on,
 * it restores the full-screen and microphone toggles from the saved settings and shows itself. It
 * hides when record mode turns off or a recording starts. Its webcam toggle mirrors the camera
 * state. Its buttons call VideoLine, except the microphone toggle, which only writes the setting.
 */
using System;
using System.ComponentModel;
using System.Reactive.Linq;
using System.Windows;
using Galleto.Core;
using Galleto.Properties;

namespace Galleto.Views
{
    /// <summary>
    /// Interaction logic for StartRecord.xaml: the panel under the capture frame that starts the
    /// recording. It is shown in record mode until the recording starts.
    /// </summary>
    public partial class StartRecord
    {
        public StartRecord()
        {
            InitializeComponent();

            VideoLine.Instance.RecordModeStateObservable.Subscribe(recordMode =>
            {
                // Each change is posted to the application dispatcher, so the window is touched on
                // the UI thread whichever thread the stream uses.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (recordMode)
                    {
                        // The toggles are reset from the settings each time record mode starts, so
                        // they show the saved choices.
                        FullScreenButton.IsChecked = Settings.Default.VideoCaptureFullScreen;
                        MicrophoneButton.IsChecked = Settings.Default.VideoMicState;
                        Show();
                    }
                    else
                    {
                        Hide();
                    }
                }));
            });

            // Only the start of a recording hides the panel; a false value is ignored here, and
            // the record-mode stream shows or hides it.
            VideoLine.Instance.RecordStateObservable
                .Where(recordState => recordState)
                .Subscribe(_ => Application.Current.Dispatcher.BeginInvoke(new Action(Hide)));

            // The webcam hotkey and the sidebar also switch the camera.
            VideoLine.Instance.CameraStateObservable.Subscribe(cameraState =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => WebcamButton.IsChecked = cameraState));
            });
        }

        private void StartButton_Click(object sender, RoutedEventArgs e)
        {
            VideoLine.Instance.Record();
        }

        private void FullScreenButton_Click(object sender, RoutedEventArgs e)
        {
            VideoLine.Instance.ToggleFullScreen();
        }

        private void MicrophoneButton_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable; anything but true is stored as off. The setting is saved at
            // once.
            Settings.Default.VideoMicState = MicrophoneButton.IsChecked == true;
            Settings.Default.Save();
        }

        private void WebcamButton_Click(object sender, RoutedEventArgs e)
        {
            VideoLine.Instance.ToggleCamera();
        }

        private void SettingsButton_Click(object sender, RoutedEventArgs e)
        {
            VideoLine.Instance.OpenVideoSettings();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            VideoLine.Instance.CloseVideoCapture();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The close is cancelled, so the panel can be shown again the next time record mode
            // begins.
            e.Cancel = true;
        }
    }
}

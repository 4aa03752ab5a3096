/*
 * Exposes bindable commands and properties that forward user actions to the MainLine,
 * ScreenshotLine, VideoLine and UpdateLine singletons. The constructor subscribes to the settings
 * and to several observables, and copies their latest state into fields and notifying properties.
 * Each command is created on first read and then reused. The cached pending-capture flag and the
 * recording state decide whether the capture, video and update commands can run. The three
 * screenshot commands run their capture on a thread-pool task, so the calling thread returns at
 * once.
 */
using Galleto.Core;
using Galleto.Localization;
using Galleto.Models;
using Galleto.Properties;
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Galleto.ViewModels
{
    public class ContextViewModel : BaseInpc
    {
        /// <summary>
        /// The title names the action the toggle will perform: if InterfaceDropzoneShow is true, it
        /// reads HideDropzone, otherwise ShowDropzone.
        /// </summary>
        private string _dropzoneToggleTitle = Settings.Default.InterfaceDropzoneShow ? Localization.Localization.HideDropzone : Localization.Localization.ShowDropzone;
        public string DropzoneToggleTitle
        {
            get => _dropzoneToggleTitle;
            set => SetProperty(ref _dropzoneToggleTitle, value);
        }

        private Visibility _isUpdateAvailable;
        /// <summary>
        /// Backing fields for the command properties below; each stays null until its property is
        /// first read, then the same instance is returned on every later read.
        /// </summary>
        private RelayCommand _openImageFromClipboardCommand;
        private RelayCommand _makeFullScreenshotCommand;
        private RelayCommand _makeLastAreaScreenCommand;
        private RelayCommand _openLatestImageCommand;
        private RelayCommand _makeScreenshotCommand;
        private RelayCommand _toggleDropzoneCommand;
        private RelayCommand _openSettingsCommand;
        private RelayCommand _makeVideoCommand;
        private RelayCommand _openImageCommand;
        private RelayCommand _exitAppCommand;
        private RelayCommand _uploadCommand;
        private RelayCommand _updateCommand;
        /// <summary>
        /// Latest value pushed by ScreenshotLine.OperationIsPending; while true, the capture, video
        /// and update commands report that they cannot execute.
        /// </summary>
        private bool _operationPending = false;

        public ContextViewModel()
        {
            // Runs on every settings change, whichever property changed, and recomputes the title
            // from the current dropzone flag.
            Settings.Default.PropertyChanged += (sender, e) =>
            {
                DropzoneToggleTitle = Settings.Default.InterfaceDropzoneShow ? Localization.Localization.HideDropzone : Localization.Localization.ShowDropzone;
            };

            // Only raises a change notification for the title without recomputing it; the value
            // itself comes from the settings handler above.
            MainLine.Instance.ToggleDropzoneObservable.Subscribe(state =>
            {
                OnPropertyChanged(nameof(DropzoneToggleTitle));
            });

            // Maps the bool to Visibility so a binding can show or collapse the update item
            // directly: true gives Visible, false gives Collapsed.
            UpdateLine.Instance.IsUpdateAvailableObservable.Subscribe(state =>
            {
                IsUpdateAvailable = (state) ? Visibility.Visible : Visibility.Collapsed;
            });

            // Only stores the flag; the can-execute predicates read it when they are queried.
            ScreenshotLine.Instance.OperationIsPending.Subscribe(status => _operationPending = status);
        }

        //commands
        #region CommandProperties

        public RelayCommand MakeScreenshotCommand => _makeScreenshotCommand ?? (_makeScreenshotCommand = new RelayCommand(MakeScreenshot, _ => !_operationPending));
        public RelayCommand OpenSettingsCommand => _openSettingsCommand ?? (_openSettingsCommand = new RelayCommand(OpenSettings));
        public RelayCommand ExitAppCommand => _exitAppCommand ?? (_exitAppCommand = new RelayCommand(ExitApp));
        public RelayCommand MakeFullScreenshotCommand => _makeFullScreenshotCommand ?? (_makeFullScreenshotCommand = new RelayCommand(MakeFullScreenshot, _ => !_operationPending));
        /// <summary>
        /// Enabled only when a crop rectangle has been saved (LastCropRect differs from its default
        /// value) and no capture is pending.
        /// </summary>
        public RelayCommand MakeLastAreaScreenCommand => _makeLastAreaScreenCommand ?? (_makeLastAreaScreenCommand = new RelayCommand(MakeLastAreaScreen, _ => Settings.Default.LastCropRect != default && !_operationPending));
        /// <summary>
        /// Also disabled while VideoLine reports a recording in progress, not just while a capture
        /// is pending.
        /// </summary>
        public RelayCommand MakeVideoCommand => _makeVideoCommand ?? (_makeVideoCommand = new RelayCommand(MakeVideo, _ => !VideoLine.Instance.RecordState && !_operationPending));
        public RelayCommand OpenImageCommand => _openImageCommand ?? (_openImageCommand = new RelayCommand(OpenImage));
        public RelayCommand OpenImageFromClipboardCommand => _openImageFromClipboardCommand ?? (_openImageFromClipboardCommand = new RelayCommand(OpenImageFromClipboard));
        public RelayCommand OpenLatestImageCommand => _openLatestImageCommand ?? (_openLatestImageCommand = new RelayCommand(OpenLatestImage));
        public RelayCommand UploadCommand => _uploadCommand ?? (_uploadCommand = new RelayCommand(Upload));
        public RelayCommand ToggleDropzoneCommand => _toggleDropzoneCommand ?? (_toggleDropzoneCommand = new RelayCommand(ToggleDropzone));
        /// <summary>
        /// Uses the same conditions as the video command: no recording running and no capture
        /// pending.
        /// </summary>
        public RelayCommand UpdateCommand => _updateCommand ?? (_updateCommand = new RelayCommand(Update, _ => !VideoLine.Instance.RecordState && !_operationPending));
        public Visibility IsUpdateAvailable
        {
            get => _isUpdateAvailable;
            set => SetProperty(ref _isUpdateAvailable, value);
        }
        #endregion

        //methods
        #region Methods

        private void MakeScreenshot(object param)
        {
            Task.Run(() =>
            {
                // The 150 ms wait happens on the pool thread, so the caller is not blocked during
                // the delay before capturing.
                Thread.Sleep(150);
                ScreenshotLine.Instance.CaptureScreen(ScreenSnapMode.ScreenSnap);
            });
        }

        private void ExitApp(object param)
        {
            // Ends the WPF application through its Shutdown call, which closes its windows.
            Application.Current.Shutdown();
        }

        private void OpenSettings(object param)
        {
            MainLine.Instance.OpenSettings(null);
        }

        private void MakeFullScreenshot(object param)
        {
            Task.Run(() =>
             {
                 // Same delay-then-capture sequence as MakeScreenshot, using the full-screen mode.
                 Thread.Sleep(150);
                 ScreenshotLine.Instance.CaptureScreen(ScreenSnapMode.FullScreenSnap);
             });
        }

        private void MakeLastAreaScreen(object param)
        {
            Task.Run(() =>
            {
                // Uses the saved last area; the command's predicate keeps this from running while
                // LastCropRect is still default.
                Thread.Sleep(150);
                ScreenshotLine.Instance.CaptureScreen(ScreenSnapMode.LastAreaSnap);
            });
        }

        private void MakeVideo(object param)
        {
            VideoLine.Instance.OpenVideoCapture();
        }

        private void OpenImage(object param)
        {
            ScreenshotLine.Instance.OpenImageFromFile();
        }

        private void OpenImageFromClipboard(object param)
        {
            ScreenshotLine.Instance.OpenFromClipboard();
        }

        private void OpenLatestImage(object param)
        {
            // The STA thread only queues a task and exits, so OpenPreviousImage runs on a
            // thread-pool thread, and Join returns once the task is queued, not when the image has
            // opened.
            Thread thread = new(() =>
            {
                Task.Run(() =>
                {
                    ScreenshotLine.Instance.OpenPreviousImage();
                });
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
        }

        private void Upload(object param)
        {
            ScreenshotLine.Instance.OpenImageForUpload();
        }

        private void Update(object param)
        {
            UpdateLine.Instance.StartUpdate();
        }

        private void ToggleDropzone(object param)
        {
            MainLine.Instance.ToggleDropzone();
        }

        #endregion
    }
}

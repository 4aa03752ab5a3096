/*
 * Parks a small window near the bottom-right corner of the work area, shows or hides it, and
 * routes files dropped on it. Visibility starts from the saved setting and then follows each value
 * of the dropzone state stream; every change is queued onto the UI thread. Each dropped path is
 * sorted by its lowercased extension into video or image, and the dropzone action setting picks
 * upload or editor for it. Files with any other extension are skipped.
 */
using Galleto.Core;
using Galleto.Models;
using Galleto.Models.Interfaces.Base;
using Galleto.Models.Settings;
using Galleto.Properties;
using Galleto.Views;
using System;
using System.IO;
using System.Linq;
using System.Windows;

namespace Galleto.ViewModels
{
    /// <summary>
    /// View model of the dropzone: shows or hides it with ScreenshotLine.DropzoneState and hands
    /// each dropped file to the upload or to an editor, per InterfaceDropzoneAction.
    /// </summary>
    public class DropzoneViewModel : BaseInpc
    {
        private static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg" };
        private static readonly string[] VideoExtensions = { ".mp4", ".mov", ".webm" };

        private readonly IView _view;
        private RelayCommand _dropFilesCommand, _moveCommand;

        public DropzoneViewModel(IView view)
        {
            _view = view;

            // Starts in the bottom right corner of the work area.
            _view.Left = SystemParameters.WorkArea.Right - _view.Width - 20;
            _view.Top = SystemParameters.WorkArea.Bottom - _view.Height - 20;

            ScreenshotLine.Instance.DropzoneState.Subscribe(SetVisibility);

            SetVisibility(Settings.Default.InterfaceDropzoneShow);
        }

        public RelayCommand DropFilesCommand => _dropFilesCommand ?? (_dropFilesCommand = new RelayCommand(DropFiles));
        public RelayCommand MoveCommand => _moveCommand ?? (_moveCommand = new RelayCommand(Move));

        private void SetVisibility(bool state)
        {
            // The state may come from any thread; the window is shown or hidden on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (state)
                    _view.Show();
                else
                    _view.Hide();
            }));
        }

        private void DropFiles(object param)
        {
            // Anything but a string array, null included, makes the drop do nothing.
            if (!(param is string[] files)) return;

            // The setting is read once per drop, so every file of one drop gets the same action;
            // any value but Upload opens an editor.
            var action = (DropzoneAction)Settings.Default.InterfaceDropzoneAction;

            foreach (var file in files)
            {
                // Lowercasing lets ".PNG" match ".png"; a name without an extension matches
                // neither list and is skipped.
                var extension = Path.GetExtension(file).ToLowerInvariant();

                if (VideoExtensions.Contains(extension))
                {
                    if (action == DropzoneAction.Upload)
                        MainLine.Instance.UploadVideoByFilePath(file, false);
                    else
                        new VideoEditor(file, true).Show();
                }
                else if (ImageExtensions.Contains(extension))
                {
                    // The upload task is discarded, so the loop goes on to the next file without
                    // waiting for it.
                    if (action == DropzoneAction.Upload)
                        _ = MainLine.Instance.UploadImageByFilePath(file);
                    else
                        new ScreenshotEditor(new ScreenshotTransition
                        {
                            FileName = file,
                            Source = null
                        }).Show();
                }
            }
        }

        private void Move(object param)
        {
            // DragMove moves the window with the mouse and needs the left button to be held down
            // when this command runs.
            _view.DragMove();
        }
    }
}

using System;
using System.IO;
using System.Windows.Threading;
using Galleto.Core;
using Galleto.Models.Interfaces;
using Microsoft.Win32;

namespace Galleto.ViewModels
{
    /// <summary>
    /// View model of the video player: plays the file with its slider, saves a copy where the user
    /// chooses and uploads it.
    /// </summary>
    public class VideoEditorViewModel : BaseInpc
    {
        private readonly IPlayerView _view;
        private readonly string _path;
        private readonly bool _openedFromFile;
        private readonly DispatcherTimer _positionTimer;
        private RelayCommand _playPauseCommand, _saveCommand, _uploadCommand;
        private bool _isPlaying;
        private bool _sliderUpdating;

        /// <param name="openedFromFile">True for a video file the user picked, false for a
        /// recording.</param>
        public VideoEditorViewModel(IPlayerView view, string path, bool openedFromFile)
        {
            _view = view;
            _path = path;
            _openedFromFile = openedFromFile;

            // The slider follows the playback; it is moved by the timer only while playing.
            _positionTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
            _positionTimer.Tick += (sender, args) => UpdateSlider();

            _view.MediaPlayer.MediaOpened += (sender, args) =>
            {
                if (_view.MediaPlayer.NaturalDuration.HasTimeSpan)
                    _view.PlaySlider.Maximum = _view.MediaPlayer.NaturalDuration.TimeSpan.TotalSeconds;
            };

            _view.MediaPlayer.MediaEnded += (sender, args) =>
            {
                Pause();
                _view.MediaPlayer.Position = TimeSpan.Zero;
                UpdateSlider();
            };

            // A value set by the user (click or drag) seeks; a value set by the timer does not.
            _view.PlaySlider.ValueChanged += (sender, args) =>
            {
                if (!_sliderUpdating)
                    _view.MediaPlayer.Position = TimeSpan.FromSeconds(args.NewValue);
            };

            _view.MediaPlayer.Source = new Uri(path);
            // Playing and pausing at once loads the file and shows its first frame.
            _view.MediaPlayer.Play();
            _view.MediaPlayer.Pause();
        }

        public string FileName => Path.GetFileName(_path);

        public string PlayPauseTitle => _isPlaying ? Localization.Localization.VideoPauseVideo : Localization.Localization.VideoPlay;

        public RelayCommand PlayPauseCommand => _playPauseCommand ?? (_playPauseCommand = new RelayCommand(PlayPause));
        public RelayCommand SaveCommand => _saveCommand ?? (_saveCommand = new RelayCommand(Save));
        public RelayCommand UploadCommand => _uploadCommand ?? (_uploadCommand = new RelayCommand(Upload));

        private void PlayPause(object param)
        {
            if (_isPlaying)
            {
                Pause();
                return;
            }

            _view.MediaPlayer.Play();
            _positionTimer.Start();
            _isPlaying = true;
            OnPropertyChanged(nameof(PlayPauseTitle));
        }

        private void Pause()
        {
            _view.MediaPlayer.Pause();
            _positionTimer.Stop();
            _isPlaying = false;
            OnPropertyChanged(nameof(PlayPauseTitle));
        }

        private void UpdateSlider()
        {
            _sliderUpdating = true;
            _view.PlaySlider.Value = _view.MediaPlayer.Position.TotalSeconds;
            _sliderUpdating = false;
        }

        private void Save(object param)
        {
            var saveFileDialog = new SaveFileDialog
            {
                FileName = Path.GetFileName(_path),
                Filter = "MP4 video (*.mp4)|*.mp4"
            };

            if (saveFileDialog.ShowDialog() != true) return;

            File.Copy(_path, saveFileDialog.FileName, true);
        }

        private void Upload(object param)
        {
            // Only a recording counts as a screen upload.
            MainLine.Instance.UploadVideoByFilePath(_path, !_openedFromFile);
        }
    }
}

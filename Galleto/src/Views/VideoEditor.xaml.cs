using System;
using System.Windows;
using System.Windows.Controls;
using Galleto.Models.Interfaces;
using Galleto.ViewModels;

namespace Galleto.Views
{
    /// <summary>
    /// Interaction logic for VideoEditor.xaml: the player of a recording, with save and upload.
    /// </summary>
    public partial class VideoEditor : IPlayerView
    {
        /// <param name="path">The video file.</param>
        /// <param name="openedFromFile">True for a video file the user picked, false for a fresh
        /// recording.</param>
        public VideoEditor(string path, bool openedFromFile)
        {
            InitializeComponent();

            DataContext = new VideoEditorViewModel(this, path, openedFromFile);
        }

        public MediaElement MediaPlayer => MediaPlayerElement;

        public Slider PlaySlider => PlaySliderElement;

        private void Window_Closed(object sender, EventArgs e)
        {
            // A recording's player runs on its own thread; its dispatcher loop ends with the window.
            if (Dispatcher != Application.Current.Dispatcher)
                Dispatcher.InvokeShutdown();
        }
    }
}

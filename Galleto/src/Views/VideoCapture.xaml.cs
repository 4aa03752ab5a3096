using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Galleto.Models.Interfaces;
using Galleto.ViewModels;

namespace Galleto.Views
{
    /// <summary>
    /// Interaction logic for VideoCapture.xaml: the frame around the recorded area, with the
    /// canvases that take the drawings on the recording.
    /// </summary>
    public partial class VideoCapture : IVideoCaptureView
    {
        private readonly VideoCaputreViewModel _viewModel;

        public VideoCapture()
        {
            InitializeComponent();

            _viewModel = new VideoCaputreViewModel(this);
            DataContext = _viewModel;
        }

        public Canvas DrawingArea => DrawingAreaCanvas;

        public Canvas Overlay => OverlayCanvas;

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _viewModel.MouseDownCommand.Execute(null);
            // DragMove returns when the button is released, and WPF raises no mouse up after it:
            // the release is handled here.
            _viewModel.MouseUpCommand.Execute(null);
        }

        private void DrawingGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _viewModel.DrawEndCommand.Execute(null);
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _viewModel?.UpdateWindowSizeCommand.Execute(null);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }
    }
}

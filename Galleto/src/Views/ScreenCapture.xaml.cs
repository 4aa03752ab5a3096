/*
 * Window of the screen capture that sends left-button down, mouse move and left-button up to
 * matching view-model commands, each run with a null parameter. The view model decides what
 * happens when the window is asked to close.
 */
using System.ComponentModel;
using System.Windows.Input;
using Galleto.ViewModels;

namespace Galleto.Views
{
    /// <summary>
    /// Interaction logic for ScreenCapture.xaml
    /// </summary>
    public partial class ScreenCapture
    {
        private readonly ScreenCaptureViewModel _viewModel;

        public ScreenCapture()
        {
            InitializeComponent();

            _viewModel = new ScreenCaptureViewModel(this);
            DataContext = _viewModel;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _viewModel.MouseDownCommand.Execute(null);
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            _viewModel.MouseMoveCommand.Execute(null);
        }

        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _viewModel.MouseUpCommand.Execute(null);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The closing arguments are passed on whole, so the view model can set Cancel to keep
            // the window open.
            _viewModel.ViewClosing(e);
        }
    }
}

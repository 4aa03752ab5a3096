using System.ComponentModel;
using System.Windows.Input;
using Galleto.Models.Interfaces.Base;
using Galleto.ViewModels;

namespace Galleto.Views
{
    /// <summary>
    /// Interaction logic for RecordControl.xaml: the sidebar with the record timer, pause, stop,
    /// webcam and the drawing tools. VideoLine places it at an edge of the frame's screen.
    /// </summary>
    public partial class RecordControl : IView
    {
        private readonly RecordControlViewModel _viewModel;

        public RecordControl()
        {
            InitializeComponent();

            _viewModel = new RecordControlViewModel(this);
            DataContext = _viewModel;
        }

        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            _viewModel.MouseEnterCommand.Execute(null);
        }

        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            _viewModel.MouseLeaveCommand.Execute(null);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }
    }
}

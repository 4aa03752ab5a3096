/*
 * Window that accepts files dropped onto it and hands their paths to its view model. Refusing to
 * close keeps the one instance alive, so it is only ever hidden.
 */
using System.ComponentModel;
using System.Windows;
using Galleto.Models.Interfaces.Base;
using Galleto.ViewModels;

namespace Galleto.Views
{
    /// <summary>
    /// Interaction logic for Dropzone.xaml
    /// </summary>
    public partial class Dropzone : IView
    {
        private readonly DropzoneViewModel _viewModel;

        public Dropzone()
        {
            InitializeComponent();

            _viewModel = new DropzoneViewModel(this);
            DataContext = _viewModel;
        }

        private void Window_DragOver(object sender, DragEventArgs e)
        {
            // Only data carrying files gets the copy cursor; anything else shows as not droppable.
            e.Effects = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
            // Marking the event handled keeps the effect chosen here.
            e.Handled = true;
        }

        private void Window_Drop(object sender, DragEventArgs e)
        {
            // For file-drop data, GetData gives an array of file paths, which becomes the
            // command's parameter.
            _viewModel.DropFilesCommand.Execute(e.Data.GetData(DataFormats.FileDrop));
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The dropzone lives as long as the program; it is only hidden.
            e.Cancel = true;
        }
    }
}

using Galleto.ViewModels;

namespace Galleto.Views
{
    /// <summary>
    /// Interaction logic for ChoseEditorDialog.xaml
    /// </summary>
    public partial class ChoseEditorDialog
    {
        /// <summary>
        /// Shown with ShowDialog: true once a program was chosen and stored as the default external
        /// editor; the cancel button closes it with false.
        /// </summary>
        public ChoseEditorDialog()
        {
            InitializeComponent();

            DataContext = new ChoseEditorDialogViewModel(this);
        }
    }
}

using Galleto.Models.Settings;
using Galleto.ViewModels.Pages;

namespace Galleto.Pages
{
    public partial class EditorSettingsPage
    {
        /// <summary>
        /// The view model takes the arguments: the window owns the editor chooser and the subject
        /// reports the open dialogs.
        /// </summary>
        public EditorSettingsPage(SettingsPageArgs args)
        {
            InitializeComponent();
            DataContext = new EditorSettingsPageViewModel(args);
        }
    }
}

using Galleto.Models.Settings;
using Galleto.ViewModels.Pages;

namespace Galleto.Pages
{
    public partial class AdvancedSettingsPage
    {
        /// <summary>
        /// The view model takes the arguments for the subject that reports the folder picker.
        /// </summary>
        public AdvancedSettingsPage(SettingsPageArgs args)
        {
            InitializeComponent();
            DataContext = new AdvancedSettingsPageViewModel(args);
        }
    }
}

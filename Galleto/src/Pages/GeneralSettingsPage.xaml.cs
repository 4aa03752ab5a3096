/*
 * Loads the general settings page's markup, then makes a newly built view model its binding
 * source.
 */
using Galleto.Models.Settings;
using Galleto.ViewModels.Pages;

namespace Galleto.Pages
{
    public partial class GeneralSettingsPage
    {
        public GeneralSettingsPage(SettingsPageArgs args)
        {
            InitializeComponent();
            DataContext = new GeneralSettingsPageViewModel();
        }
    }
}

/*
 * Code-behind for the interface settings page. It loads the XAML and sets a new
 * InterfaceSettingsPageViewModel as the data context used by the page's bindings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Galleto.Controls;
using Galleto.Localization;
using Galleto.Models;
using Galleto.Models.Settings;
using Galleto.ViewModels.Pages;
using Galleto.Core;
using Galleto.Utils;
using Galleto.Utils.FeatureProviders;
using WPFLocalizeExtension.Engine;

namespace Galleto.Pages
{
    public partial class InterfaceSettingsPage
    {
        public InterfaceSettingsPage(SettingsPageArgs args)
        {
            InitializeComponent();
            DataContext = new InterfaceSettingsPageViewModel();
        }
    }
}

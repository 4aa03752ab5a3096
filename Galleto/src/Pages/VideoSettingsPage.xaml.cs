/*
 * Code-behind for the video settings page. It loads the XAML and sets a new
 * VideoSettingsPageViewModel as the data context used by the page's bindings.
 */
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Galleto.Models.Settings;
using Galleto.ViewModels.Pages;
using Galleto.Utils;
using Point = System.Drawing.Point;
using Screen = System.Windows.Forms.Screen;

namespace Galleto.Pages
{
    public partial class VideoSettingsPage
    {
        public VideoSettingsPage(SettingsPageArgs args)
        {
            InitializeComponent();
            DataContext = new VideoSettingsPageViewModel();
        }
    }
}

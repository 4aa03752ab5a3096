using Galleto.Core;
using Galleto.Properties;
using Galleto.ViewModels;

namespace Galleto
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();

            // The main view model builds every part of the program; the window itself stays hidden.
            DataContext = new MainViewModel();

            // The tray icon exists now, so the start can be announced on it.
            if (Settings.Default.InterfaceShowNotificationAtStartup)
                Notifications.Instance.SetNotification(Localization.Localization.StartNotificationRunning);
        }
    }
}

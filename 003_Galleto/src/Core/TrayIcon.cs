using System;
using Galleto.Properties;
using Galleto.Views;
using System.Windows.Forms;

namespace Galleto.Core
{
    /// <summary>
    /// Tray icon singleton; the NotifyIcon lives until Dispose.
    /// </summary>
    public class TrayIcon : IDisposable
    {
        private NotifyIcon _notifyIcon;
        private static TrayIcon _trayIcon;

        private TrayIcon()
        {
            CreateTrayIcon();
        }

        public static TrayIcon Instance =>
            _trayIcon ??= new TrayIcon();

        private void CreateTrayIcon()
        {
            // Reading Context.Instance here forces the context menu to be created together with
            // the icon.
            var trayContextMenu = Context.Instance;

            _notifyIcon = new NotifyIcon
            {
                Icon = Resources.AppIcon,
                Visible = true
            };

            // Notifications gets this icon so it can show messages through the tray.
            Notifications.Instance.SetTrayIconInstance(_notifyIcon);

            _notifyIcon.Click += (sender, args) =>
            {
                Context.Instance.ShowContext();
            };
        }

        public void Dispose()
        {
            _notifyIcon.Dispose();
        }
    }
}

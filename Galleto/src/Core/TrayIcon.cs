/*
 * Creates one Windows tray icon, built lazily on first access of the shared instance, and wires it
 * up. It initializes Context, hands the icon to Notifications, sets the icon's text from upload
 * state, and opens the context view on click. Dispose releases the icon.
 */
using System;
using Galleto.Properties;
using Galleto.Views;
using System.Windows.Forms;

namespace Galleto.Core
{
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
            // Touching Context.Instance creates it before the icon exists, so it is ready when the
            // click handler calls ShowContext.
            _ = Context.Instance;

            _notifyIcon = new NotifyIcon
            {
                Icon = Resources.AppIcon,
                Visible = true
            };

            Notifications.Instance.SetTrayIconInstance(_notifyIcon);

            // The icon's text tells that an upload (or a download) runs; the state may come from
            // any thread, the icon belongs to the UI one.
            MainLine.Instance.UploadStateObservable.Subscribe(uploading =>
            {
                System.Windows.Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
                {
                    _notifyIcon.Text = uploading ? Localization.Localization.TrayUploading : "Galleto";
                }));
            });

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

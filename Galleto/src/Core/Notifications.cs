using System;
using System.Windows.Forms;

namespace Galleto.Core
{
    /// <summary>
    /// Shows short messages as balloons of the tray icon.
    /// </summary>
    public class Notifications
    {
        private const int BalloonTimeout = 3000;

        private static Notifications _notifications;

        private NotifyIcon _notifyIcon;

        private Notifications()
        {
        }

        public static Notifications Instance =>
            _notifications ??= new Notifications();

        /// <summary>
        /// The tray icon the balloons are shown on; messages sent before it is set are dropped.
        /// </summary>
        public void SetTrayIconInstance(NotifyIcon notifyIcon)
        {
            _notifyIcon = notifyIcon;
        }

        /// <summary>
        /// Shows the text as a balloon on the tray icon; safe from any thread.
        /// </summary>
        public void SetNotification(string text, ToolTipIcon icon = ToolTipIcon.None)
        {
            if (_notifyIcon == null || string.IsNullOrWhiteSpace(text)) return;

            // The icon belongs to the UI thread, so the balloon is shown from its dispatcher.
            System.Windows.Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
            {
                _notifyIcon.ShowBalloonTip(BalloonTimeout, string.Empty, text, icon);
            }));
        }
    }
}

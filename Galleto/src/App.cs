/*
 * Starts the tray application and then serves requests that other launches send through a named
 * pipe. On startup it registers crash reporting, sends a start report, claims the single-instance
 * mutex, upgrades stored settings, and creates a hidden main window. It then handles a resnap link
 * from this process's own command line and hands the pipe handler to the pipe server. The handler
 * loops: it takes one client, reads one line, acts on it and disconnects. The line can trigger the
 * configured second-launch action, a file upload, account authorization or reopening an image. On
 * exit it sends a close report, waiting up to two seconds, and disposes the tray icon.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using Galleto.Core;
using Galleto.Localization;
using Galleto.Models;
using Galleto.Models.ApiModels;
using Galleto.Models.Settings;
using Galleto.Properties;
using Galleto.Utils;
using Sentry;

namespace Galleto
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : IDisposable
    {
        private readonly DispatcherTimer _dTimer = new DispatcherTimer();

        protected override void OnStartup(StartupEventArgs e)
        {
            // Subscribed before the rest of startup, so that later unhandled UI-thread exceptions
            // reach the reporting handler.
            DispatcherUnhandledException += AppDispatcherUnhandledException;
            SentrySdk.Init(o =>
            {
                o.Dsn = "https://your-public-key@o0.ingest.sentry.io/0";
                o.Debug = true;
                o.TracesSampleRate = 1.0;
            });
            UsageStatisticsAdapter.GetInstance().SendMessage(AppAction.APP_STARTED);
            var assembly = Assembly.GetExecutingAssembly();
            Console.WriteLine("-----------------------------------------------------------------------");
            Console.WriteLine(assembly.FullName ?? "");
            Console.WriteLine("-----------------------------------------------------------------------");

            SingleInstanceApplication.Instance.StartMutex();
            KeepUpPreviousSettings();

            // The window is zero-sized, borderless and has no taskbar entry, so the application
            // has a main window without showing anything visible.
            MainWindow = new MainWindow
            {
                Height = 0,
                Width = 0,
                WindowStyle = WindowStyle.None,
                ShowInTaskbar = false
            };

            CheckCommandLineArgs();

            SingleInstanceApplication.Instance.StartServer(ServerStreamMessageHandler);
            base.OnStartup(e);
        }

        private void AppDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            SentrySdk.CaptureException(e.Exception);
            // Marking the exception handled keeps the application running after it has been
            // reported, instead of terminating it.
            e.Handled = true;
        }

        private async Task AuthProceed(string authString)
        {
            // Groups 1 and 2 keep their trailing dot, so joining the three groups rebuilds the
            // dotted token; a link ending in "ab.cd.ef" gives "ab." + "cd." + "ef" = "ab.cd.ef".
            var regex = new Regex(@"scrnliauth:\/\/([a-zA-Z0-9\-_]+\.)([a-zA-Z0-9\-_]+\.)([a-zA-Z0-9\-_]+)");
            var match = regex.Match(authString);
            var token = match.Groups[1].Value + match.Groups[2].Value + match.Groups[3].Value;

            // When the regex does not match, every group value is empty, so the method returns
            // without any notice.
            if (string.IsNullOrWhiteSpace(token)) return;
            try
            {
                var user = await ConnectionManager.TrySaveUserCreds(token);
                MainLine.Instance.UpdateUser(user);
                MainLine.Instance.OpenSettings("Account");
                // A null user leaves a blank in place of the name in the success message.
                if (!Settings.Default.InterfaceHideNotificationAboutSuccessfulAction)
                    Notifications.Instance.SetNotification(Localization.Localization.AuthUserPartAlert + " " + user?.Name + " " + Localization.Localization.AuthAuthorizedPartAlert,
                        ToolTipIcon.None);
            }
            catch (Exception e)
            {
                // A failure is shown twice: as a tray notification, and as a message box carrying
                // the exception text.
                Notifications.Instance.SetNotification(Localization.Localization.AuthErrorAlert, ToolTipIcon.None);
                System.Windows.MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Each pass serves exactly one client; the server stream is reused for the next
        /// connection.
        /// </summary>
        private void ServerStreamMessageHandler(NamedPipeServerStream pipe)
        {
            while (true)
            {
                pipe.WaitForConnection();
                // Only the first line is read. Disposing this reader would also dispose the pipe
                // that the loop reuses.
                var text = new StreamReader(pipe).ReadLine();

                if (!string.IsNullOrWhiteSpace(text))
                {
                    if (text == "applicationDuplicate")
                    {
                        // The setting is stored as a number and cast to the enum; any value
                        // outside the named cases falls to default, which acts like
                        // ShowNotification.
                        switch ((SecondLaunch) Settings.Default.InterfaceSecondLaunch)
                        {
                            case SecondLaunch.MakeFullscreenShot:
                                ScreenshotLine.Instance.CaptureScreen(ScreenSnapMode.FullScreenSnap);
                                break;
                            case SecondLaunch.ShowNotification:
                                Notifications.Instance.SetNotification(
                                    Localization.Localization.ApplicationIsAlreadyWorking, ToolTipIcon.None);
                                break;
                            case SecondLaunch.StartMakingCroppedScreen:
                                ScreenshotLine.Instance.CaptureScreen(ScreenSnapMode.ScreenSnap);
                                break;
                            default:
                                Notifications.Instance.SetNotification(
                                    Localization.Localization.ApplicationIsAlreadyWorking, ToolTipIcon.None);
                                break;
                        }
                    }
                    else
                    {
                        // The three checks below are independent rather than else-if, so each one
                        // is tested for every line that is not a duplicate-launch message.
                        if (File.Exists(text))
                        {
                            MainLine.Instance.UploadImageByFilePath(text).ConfigureAwait(false).GetAwaiter();
                        }

                        // Waiting here blocks the loop, so no further client is accepted until
                        // authorization finishes.
                        if (text.Contains("/auth;scrnliauth://")) AuthProceed(text).Wait();

                        if (text.Contains("/resnap;scrnliresnap://"))
                        {
                            var imageUrlString = text.Substring(text.IndexOf("https://", StringComparison.Ordinal));
                            ScreenshotLine.Instance.OpenImageFromUri(new Uri(imageUrlString));
                        }
                    }
                }

                // Disconnecting lets WaitForConnection accept the next client on the same stream.
                pipe.Disconnect();
            }
        }

        /// <summary>
        /// For each of the four settings groups, Upgrade copies values from the settings of the
        /// previous application version while the group's UpdateSettings flag is set. Clearing and
        /// saving the flag stops later starts from upgrading again.
        /// </summary>
        private static void KeepUpPreviousSettings()
        {
            if (Settings.Default.UpdateSettings)
            {
                Settings.Default.Upgrade();
                Settings.Default.UpdateSettings = false;
                Settings.Default.Save();
            }

            if (Account.Default.UpdateSettings)
            {
                Account.Default.Upgrade();
                Account.Default.UpdateSettings = false;
                Account.Default.Save();
            }

            if (Hotkeys.Default.UpdateSettings)
            {
                Hotkeys.Default.Upgrade();
                Hotkeys.Default.UpdateSettings = false;
                Hotkeys.Default.Save();
            }

            if (History.Default.UpdateSettings)
            {
                History.Default.Upgrade();
                History.Default.UpdateSettings = false;
                History.Default.Save();
            }
        }

        private static void CheckCommandLineArgs()
        {
            var args = Environment.GetCommandLineArgs();
            if (args.Length <= 1) return;
            // Argument zero is the executable path and is skipped. The rest are joined with ";",
            // so "/resnap" followed by a resnap link as the next argument produces the same marker
            // that the pipe handler checks for.
            var fullArgsString = string.Join(";", args.Skip(1));

            if (!fullArgsString.Contains("/resnap;scrnliresnap://")) return;

            var imageUrlString = fullArgsString.Substring(fullArgsString.IndexOf("https://", StringComparison.Ordinal));
            ScreenshotLine.Instance.OpenImageFromUri(new Uri(imageUrlString));
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // The process ends right after: the report gets a short while to reach the server.
            UsageStatisticsAdapter.GetInstance().SendMessage(AppAction.APP_CLOSED).Wait(TimeSpan.FromSeconds(2));
            // The tray icon is disposed before the base exit logic runs.
            Dispose();
            base.OnExit(e);
        }

        public void Dispose()
        {
            // Does nothing when no tray icon instance exists.
            TrayIcon.Instance?.Dispose();
        }
    }
}

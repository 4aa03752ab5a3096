using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Galleto.ExtensionsMethods;
using Galleto.Models;
using Galleto.Models.ApiModels;
using Galleto.Models.Settings;
using Galleto.Properties;
using Galleto.Utils;
using Galleto.Views;

namespace Galleto.Core
{
    /// <summary>
    /// Singleton that joins the application-wide state: the signed-in user, the settings window,
    /// the dropzone toggle, the settings reset, the upload state and the cancel of a capture.
    /// </summary>
    public class MainLine
    {
        private const int ThumbnailWidth = 200;

        private static MainLine _mainLine;

        private readonly BehaviorSubject<User> _userSubject;
        private readonly BehaviorSubject<bool> _uploadStateSubject = new BehaviorSubject<bool>(false);
        private readonly Subject<bool> _resetSettingsSubject = new Subject<bool>();
        private readonly Subject<bool> _toggleDropzoneSubject = new Subject<bool>();
        private readonly Subject<Unit> _cancelCurrentActionSubject = new Subject<Unit>();

        private SettingsWindow _settingsWindow;

        private MainLine()
        {
            // The stored account is the current user until a sign-in or a logout replaces it.
            _userSubject = new BehaviorSubject<User>(new User
            {
                Id = Account.Default.UserId,
                Name = Account.Default.Name,
                Email = Account.Default.Email,
                Token = Account.Default.Token
            });
        }

        public static MainLine Instance =>
            _mainLine ??= new MainLine();

        /// <summary>
        /// Replays the current user to each new subscriber; never null, Id 0 means signed out.
        /// </summary>
        public IObservable<User> UserObservable =>
            _userSubject.AsObservable();

        /// <summary>
        /// True while an upload or a download runs.
        /// </summary>
        public IObservable<bool> UploadStateObservable =>
            _uploadStateSubject.AsObservable();

        /// <summary>
        /// Pushes true after the settings were reset to their defaults.
        /// </summary>
        public IObservable<bool> ResetSettingsObservable =>
            _resetSettingsSubject.AsObservable();

        /// <summary>
        /// Pushes true when the dropzone is asked to flip its visibility.
        /// </summary>
        public IObservable<bool> ToggleDropzoneObservable =>
            _toggleDropzoneSubject.AsObservable();

        /// <summary>
        /// Fires when the running capture is cancelled (Escape).
        /// </summary>
        public IObservable<Unit> CancelCurrentActionObservable =>
            _cancelCurrentActionSubject.AsObservable();

        public void SetSettingsWindowInstance(SettingsWindow settingsWindow)
        {
            _settingsWindow = settingsWindow;
        }

        /// <summary>
        /// Shows the settings window on the given page (null = first page); safe from any thread.
        /// </summary>
        public void OpenSettings(string page)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                _settingsWindow?.OpenPage(page);
            }));
        }

        /// <summary>
        /// Tells every settings view and line to reload the (already reset) settings.
        /// </summary>
        public void ResetSettingsWindow()
        {
            _resetSettingsSubject.OnNext(true);
        }

        /// <summary>
        /// Stores the user in the account settings and publishes it; null counts as signed out.
        /// </summary>
        public void UpdateUser(User user)
        {
            user ??= new User();

            Account.Default.UserId = user.Id;
            Account.Default.Name = user.Name ?? "";
            Account.Default.Email = user.Email ?? "";

            if (user.Token != null)
            {
                Account.Default.Token = user.Token;
            }

            Account.Default.Save();

            _userSubject.OnNext(user);
        }

        /// <summary>
        /// Forgets the stored account and publishes a signed-out user.
        /// </summary>
        public void Logout()
        {
            Account.Default.UserId = 0;
            Account.Default.Token = "";
            Account.Default.Name = "";
            Account.Default.Email = "";
            Account.Default.Save();

            _userSubject.OnNext(new User());
        }

        /// <summary>
        /// Flips the dropzone: the interface settings page, built at start, flips
        /// InterfaceDropzoneShow, which shows or hides it.
        /// </summary>
        public void ToggleDropzone()
        {
            _toggleDropzoneSubject.OnNext(true);
        }

        public void CancelCurrentAction()
        {
            _cancelCurrentActionSubject.OnNext(Unit.Default);
        }

        public void UploadStateStart()
        {
            _uploadStateSubject.OnNext(true);
        }

        public void UploadStateFinish()
        {
            _uploadStateSubject.OnNext(false);
        }

        /// <summary>
        /// Uploads the image to the cloud, into the folder of folderHash when one is given (the
        /// editor's folder menu), then acts per the General settings. Not signed in: asks to sign in.
        /// True when the file was uploaded.
        /// </summary>
        public async Task<bool> UploadImageByFilePath(string filePath, string folderHash = "")
        {
            return await UploadFileByFilePath(filePath, folderHash, false,
                path => Task.Run(() => CreateImageThumbnail(path)), true).ConfigureAwait(false);
        }

        /// <summary>
        /// Uploads the video in the background, as UploadImageByFilePath does an image. fromEditor is
        /// true for the recording of the video editor: only such an upload counts as a screen
        /// upload in the usage statistics, not a video file picked by the user.
        /// </summary>
        public void UploadVideoByFilePath(string filePath, bool fromEditor)
        {
            _ = UploadFileByFilePath(filePath, string.Empty, true, CreateVideoThumbnail, fromEditor);
        }

        private async Task<bool> UploadFileByFilePath(string filePath, string folderHash, bool isVideo,
            Func<string, Task<byte[]>> createThumbnail, bool countAsScreenUpload)
        {
            // A user id of zero counts as not signed in, as in ScreenshotLine.OpenImageForUpload.
            if (Account.Default.UserId == 0)
            {
                OpenSettings("Account");
                Notifications.Instance.SetNotification(Localization.Localization.AlertPleaseCheckAuthorizationData);
                return false;
            }

            UploadStateStart();

            try
            {
                // The thumbnail is kept in the isolated storage: the history menu shows it later.
                var thumbnail = await createThumbnail(filePath).ConfigureAwait(false);
                IsolatedStorage.EnsureCreatedFolder("History");
                var thumbPath = IsolatedStorage.SaveFile($"History\\{Guid.NewGuid():N}.png", thumbnail);

                var file = await ConnectionManager.UploadFile(new UploadTaskRecord
                {
                    FilePath = filePath,
                    ThumbPath = thumbPath,
                    DestFolder = folderHash
                }).ConfigureAwait(false);

                var link = ConnectionManager.GetFileLink(file.Hash);

                if (Settings.Default.GeneralShotLinks)
                {
                    link = await ConnectionManager.GetShortLink(file.Hash).ConfigureAwait(false) ?? link;
                }

                ApplyAfterUploadAction(filePath, isVideo, link, ConnectionManager.GetDirectLink(file.Hash));

                if (Settings.Default.GeneralOpenInBrowser)
                {
                    Process.Start(link);
                }

                if (Settings.Default.GeneralSoundNotificationAfterUpload)
                {
                    System.Media.SystemSounds.Asterisk.Play();
                }

                AddToHistory(filePath, thumbPath, link);

                if (!Settings.Default.InterfaceHideNotificationAboutSuccessfulAction)
                {
                    Notifications.Instance.SetNotification(Localization.Localization.CloudUploadDone);
                }

                if (countAsScreenUpload)
                {
                    _ = UsageStatisticsAdapter.GetInstance().SendMessage(AppAction.APP_SCREEN_UPLOADED);
                }

                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine("Upload failed: " + e.Message);
                Notifications.Instance.SetNotification(Localization.Localization.CloudUploadError,
                    System.Windows.Forms.ToolTipIcon.Error);
                return false;
            }
            finally
            {
                UploadStateFinish();
            }
        }

        /// <summary>
        /// Puts the link to the file's page, its direct link or the file itself on the clipboard,
        /// per GeneralAfterUpload.
        /// </summary>
        private static void ApplyAfterUploadAction(string filePath, bool isVideo, string link, string directLink)
        {
            var action = (AfterUpload)Settings.Default.GeneralAfterUpload;

            if (action == AfterUpload.DoNothing) return;

            // The clipboard belongs to the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                switch (action)
                {
                    case AfterUpload.CopyLinkToTheSite:
                        Clipboard.SetText(link);
                        break;
                    case AfterUpload.CopyDirectLink:
                        Clipboard.SetText(directLink);
                        break;
                    case AfterUpload.CopyToClipboard when isVideo:
                        Clipboard.SetFileDropList(new StringCollection { filePath });
                        break;
                    case AfterUpload.CopyToClipboard:
                        var image = new BitmapImage();
                        image.BeginInit();
                        image.CacheOption = BitmapCacheOption.OnLoad;
                        image.UriSource = new Uri(filePath);
                        image.EndInit();
                        Clipboard.SetImage(image);
                        break;
                }
            });
        }

        /// <summary>
        /// Adds the upload, newest first, to the history that the recent-uploads menu shows; its
        /// FilePath is the stored thumbnail.
        /// </summary>
        private static void AddToHistory(string filePath, string thumbPath, string link)
        {
            var history = History.Default.HistoryList ?? new HistorySettings();
            history.Files ??= new List<HistoryFile>();

            history.Files.Insert(0, new HistoryFile
            {
                FileName = Path.GetFileName(filePath),
                ThumbName = Path.GetFileName(thumbPath),
                Date = DateTime.Now,
                FilePath = thumbPath,
                ShareLink = link
            });

            History.Default.HistoryList = history;
            History.Default.Save();
        }

        /// <summary>
        /// PNG of the image scaled down to the thumbnail width.
        /// </summary>
        private static byte[] CreateImageThumbnail(string filePath)
        {
            var image = System.Drawing.Image.FromFile(filePath);
            var width = Math.Min(ThumbnailWidth, image.Width);
            var height = Math.Max(1, image.Height * width / image.Width);

            // ResizeImage disposes the source image.
            using (var thumbnail = image.ResizeImage(width, height))
            {
                return thumbnail.ToByteArray();
            }
        }

        /// <summary>
        /// PNG of a frame of the video (at one second, or at half of a shorter video), scaled to
        /// the thumbnail width. The media player lives on the UI dispatcher.
        /// </summary>
        private static async Task<byte[]> CreateVideoThumbnail(string filePath)
        {
            var dispatcher = Application.Current.Dispatcher;
            var opened = new TaskCompletionSource<bool>();

            var player = await dispatcher.InvokeAsync(() =>
            {
                var mediaPlayer = new MediaPlayer { IsMuted = true, ScrubbingEnabled = true };
                mediaPlayer.MediaOpened += (sender, args) => opened.TrySetResult(true);
                mediaPlayer.MediaFailed += (sender, args) => opened.TrySetException(args.ErrorException);
                mediaPlayer.Open(new Uri(filePath));
                mediaPlayer.Pause();
                return mediaPlayer;
            }).Task.ConfigureAwait(false);

            try
            {
                await opened.Task.ConfigureAwait(false);

                await dispatcher.InvokeAsync(() =>
                {
                    var duration = player.NaturalDuration.HasTimeSpan ? player.NaturalDuration.TimeSpan : TimeSpan.Zero;
                    player.Position = duration < TimeSpan.FromSeconds(2)
                        ? TimeSpan.FromTicks(duration.Ticks / 2)
                        : TimeSpan.FromSeconds(1);
                }).Task.ConfigureAwait(false);

                // A paused player that scrubs shows the frame at its new position once decoded.
                await Task.Delay(500).ConfigureAwait(false);

                return await dispatcher.InvokeAsync(() =>
                {
                    var width = Math.Max(1, Math.Min(ThumbnailWidth, player.NaturalVideoWidth));
                    var height = Math.Max(1, player.NaturalVideoHeight * width / Math.Max(1, player.NaturalVideoWidth));

                    var visual = new DrawingVisual();
                    using (var context = visual.RenderOpen())
                    {
                        context.DrawVideo(player, new Rect(0, 0, width, height));
                    }

                    var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
                    bitmap.Render(visual);

                    var encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(bitmap));

                    using (var stream = new MemoryStream())
                    {
                        encoder.Save(stream);
                        return stream.ToArray();
                    }
                }).Task.ConfigureAwait(false);
            }
            finally
            {
                dispatcher.Invoke(player.Close);
            }
        }
    }
}

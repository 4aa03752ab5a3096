/*
 * Central hub for getting images into the app from screen captures, the previous cropped area, the
 * clipboard, local files and remote links. Most results are announced through Rx subjects that
 * views subscribe to, while file and link opens show an editor window directly and
 * OpenImageForUpload hands files to uploads. A lazily created shared instance holds this state.
 * Screen captures are guarded by a pending flag: CaptureScreen sets it and refuses to start while
 * it is set, and only ResetSnapper or OperationFinish clear it, so every capture flow must end
 * with one of them.
 */
using Galleto.Localization;
using Galleto.Models;
using Galleto.Properties;
using Galleto.Utils;
using Galleto.ViewModels;
using Galleto.Views;
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Galleto.ExtensionsMethods;
using Clipboard = System.Windows.Clipboard;

namespace Galleto.Core
{
    public class ScreenshotLine
    {
        private readonly Subject<bool>
            _openScreenCapture = new Subject<bool>();

        private readonly Subject<ScreenshotTransition> _screenshotDoneSubject = new Subject<ScreenshotTransition>();
        private readonly Subject<ScreenSnapAction> _screenSnapSubject = new Subject<ScreenSnapAction>();
        private readonly Subject<ScreenshotEditorViewModel> _screenEditorSubject = new Subject<ScreenshotEditorViewModel>();
        private readonly Subject<bool> _dropzoneStateSubject = new Subject<bool>();
        /// <summary>
        /// A BehaviorSubject, so CaptureScreen can read the current value synchronously and new
        /// subscribers get the latest state at once; it starts false.
        /// </summary>
        private readonly BehaviorSubject<bool> _operationIsPending = new BehaviorSubject<bool>(false);
        
        private static ScreenshotLine _screenshotLine;

        /// <summary>
        /// Created on first access; every caller shares this one instance and its subjects.
        /// </summary>
        public static ScreenshotLine Instance =>
            _screenshotLine ??= new ScreenshotLine();

        /// <summary>
        /// Holds the last screen copy: area modes leave it unfrozen with a 20 pixel margin, and
        /// full-screen modes store it frozen at the exact virtual-screen size.
        /// </summary>
        public BitmapSource CapturedBitmap { get; private set; }

        public IObservable<bool> DropzoneState =>
            _dropzoneStateSubject.AsObservable();

        public IObservable<ScreenshotTransition> ScreenshotDone =>
            _screenshotDoneSubject.AsObservable();

        public IObservable<ScreenSnapAction> ScreenSnapObservable =>
            _screenSnapSubject.AsObservable();

        public IObservable<ScreenshotEditorViewModel> ReceivingEditorObservable =>
            _screenEditorSubject.AsObservable();

        public IObservable<bool> OperationIsPending => 
            _operationIsPending.AsObservable();

        /// <summary>
        /// Does nothing while a capture is pending; otherwise it marks one pending and dispatches
        /// by mode. The four area-style modes go to SnapScreenWithMode with the same mode, and the
        /// two full-screen modes go to CaptureFullScreen. An unknown value throws with the flag
        /// still true until ResetSnapper or OperationFinish.
        /// </summary>
        public void CaptureScreen(ScreenSnapMode screenSnapMode)
        {
            if(_operationIsPending.Value) return;

            _operationIsPending.OnNext(true);

            switch (screenSnapMode)
            {
                case ScreenSnapMode.LastAreaSnap:
                    SnapScreenWithMode(ScreenSnapMode.LastAreaSnap);
                    break;

                case ScreenSnapMode.ScreenSnap:
                    SnapScreenWithMode(ScreenSnapMode.ScreenSnap);
                    break;

                case ScreenSnapMode.FrozenAreaSnap:
                    SnapScreenWithMode(ScreenSnapMode.FrozenAreaSnap);
                    break;

                case ScreenSnapMode.SnapAndUpload:
                    SnapScreenWithMode(ScreenSnapMode.SnapAndUpload);
                    break;

                case ScreenSnapMode.FiveSecFullscreenSnap:
                    CaptureFullScreen(true);
                    break;

                case ScreenSnapMode.FullScreenSnap:
                    CaptureFullScreen();
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(screenSnapMode), screenSnapMode, null);
            }
        }

        /// <summary>
        /// Looks up the last cropped area on a pool task started from a short-lived STA thread.
        /// Join waits only for that thread, not for the task. With no previous area a notification
        /// is shown.
        /// </summary>
        public void OpenPreviousImage()
        {
            Thread thread = new Thread(() =>
            {
                Task.Run(() =>
                {
                    var prevArea = ScreenshotStorageFacade.GetPrevCroppedArea();

                    if (prevArea == null)
                    {
                        Notifications.Instance.SetNotification("No previous file found");

                        return;
                    }

                    // Freezing lets the image be used on the UI thread that OpenEditor hands it
                    // to, because an unfrozen image created on this thread can't be used there.
                    prevArea.Source.Freeze();

                    OpenEditor(prevArea);
                });
            });

            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
        }

        /// <summary>
        /// Stores a margined screen copy in CapturedBitmap, then announces the mode to
        /// ScreenSnapObservable subscribers.
        /// </summary>
        private void SnapScreenWithMode(ScreenSnapMode mode)
        {
            CapturedBitmap = CopyScreen();
            _screenSnapSubject.OnNext(new ScreenSnapAction() {Mode = mode});
            _openScreenCapture.OnNext(true);
        }

        /// <summary>
        /// Copies the exact virtual screen and freezes it before announcing. The delay flag changes
        /// only the announced mode; the copy itself is taken immediately.
        /// </summary>
        private void CaptureFullScreen(bool withDelay = false)
        {
            CapturedBitmap = CopyScreen(true);
            CapturedBitmap?.Freeze();
            _screenSnapSubject.OnNext(new ScreenSnapAction
            {
                Mode = withDelay ? ScreenSnapMode.FiveSecFullscreenSnap : ScreenSnapMode.FullScreenSnap
            });       
        }

        /// <summary>
        /// Prefers a clipboard bitmap, named with the localized clipboard label plus a timestamp.
        /// With no bitmap, it falls back to the first path in the clipboard file-drop list, for
        /// example after copying a file, so FileName becomes that path with Source null. The editor
        /// opens only if a bitmap exists or that path names an existing file; otherwise a
        /// notification is shown.
        /// </summary>
        public void OpenFromClipboard()
        {
            var clipboardImage = Clipboard.GetImage();
            // Timestamp on a 24-hour clock, so morning and evening captures get different names.
            var filename = DateTime.Now.ToString("ddMMyyyy-HHmmss");

            var screenShotTransition = new ScreenshotTransition()
            {
                FileName = Localization.Localization.ImageFromClipboard + " - " + filename,
                Source = clipboardImage
            };

            // With no bitmap and an empty drop list, the timestamped label stays as FileName, and
            // since no file by that name is normally found, the else branch notifies.
            if (clipboardImage == null)
            {
                StringCollection fileDropList = Clipboard.GetFileDropList();

                if (fileDropList.Count >= 1)
                {
                    screenShotTransition.FileName = fileDropList[0];
                }
            }

            if (clipboardImage != null || File.Exists(screenShotTransition.FileName))
            {
                clipboardImage?.Freeze();

                OpenEditor(screenShotTransition);
            }
            else
            {
                Notifications.Instance.SetNotification(Localization.Localization.NoImageFromClipboard);
            }
        }

        /// <summary>
        /// Relays drop-zone visibility to DropzoneState subscribers; a plain Subject keeps no
        /// value, so late subscribers miss earlier states.
        /// </summary>
        public void DropzoneStateChange(bool dropzoneState)
        {
            _dropzoneStateSubject.OnNext(dropzoneState);
        }

        /// <summary>
        /// Raises ScreenshotDone asynchronously on the UI dispatcher, so subscribers run on the UI
        /// thread and this method returns before they do. The source is frozen there as well, in
        /// case the caller did not freeze it.
        /// </summary>
        public void OpenEditor(ScreenshotTransition screenshotTransition)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                screenshotTransition.Source?.Freeze();
                _screenshotDoneSubject.OnNext(screenshotTransition);
            }));
        }

        /// <summary>
        /// Publishes the editor, or null, to ReceivingEditorObservable first. Only for a non-null
        /// editor does it then take a new ScreenSnap-mode area capture, calling SnapScreenWithMode
        /// directly and so not checking or setting the pending flag.
        /// </summary>
        public void SetEditor(ScreenshotEditorViewModel editor)
        {
            _screenEditorSubject.OnNext(editor);

            if (editor == null)
            {
                return;
            }

            SnapScreenWithMode(ScreenSnapMode.ScreenSnap);
        }

        /// <summary>
        /// Opens the chosen PNG or JPEG in a new editor window with Source null, so the editor gets
        /// only the path; cancelling the dialog does nothing.
        /// </summary>
        public void OpenImageFromFile()
        {
            var openFileDialog = new OpenFileDialog()
            {
                Filter = "Supported images | *.png; *.jpg; *.jpeg | PNG images(*.png) | *.png | JPEG images(*.jpg) | *.jpg; *.jpeg"
            };

            if (openFileDialog.ShowDialog() != true) return;

            new ScreenshotEditor(new ScreenshotTransition
            {
                FileName = openFileDialog.FileName,
                Source = null
            }).Show();
        }

        /// <summary>
        /// Downloads the image on an STA thread started inside a pool task, so the caller is not
        /// blocked. The upload state is marked started before the download, and finished after the
        /// editor is queued or when an exception is caught.
        /// </summary>
        public void OpenImageFromUri(Uri uri)
        {
            Task.Run(() =>
            {
                Thread thread = new Thread(() =>
                {
                    try
                    {
                        MainLine.Instance.UploadStateStart();
                        using (WebClient wc = new WebClient())
                        {
                            wc.Headers.Add("Referer", "GalletoApp");

                            using (Stream stream = wc.OpenRead(uri))
                            {
                                if (stream == null) return;

                                using (var bitmap = new Bitmap(stream))
                                {
                                    ImageSource bitmapSource = bitmap.ToImageSource();
                                    bitmapSource?.Freeze();

                                    var shortenerEndpoint = "api/file/download";
                                    // Takes everything after the endpoint text as the short name,
                                    // so ".../api/file/download/abc" gives "/abc". If the endpoint
                                    // is absent, IndexOf returns -1 and the substring starts at
                                    // index 16 (-1 + 17).
                                    var shortFileName = uri.ToString()
                                        .Substring(uri.ToString().IndexOf(shortenerEndpoint, StringComparison.Ordinal) +
                                                   shortenerEndpoint.Length);
                                    // Blocks this background thread on the name lookup; a failed
                                    // lookup throws here, and the catch below absorbs it.
                                    var fileName =
                                        ConnectionManager.GetFileName(shortFileName).Result;

                                    // The editor window is built on the UI dispatcher from the
                                    // bitmap, which is why the bitmap was frozen on this thread.
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        new ScreenshotEditor(new ScreenshotTransition()
                                        {
                                            FileName = fileName,
                                            Source = (BitmapSource)bitmapSource
                                        }).Show();
                                    }));

                                    MainLine.Instance.UploadStateFinish();
                                }
                            }
                        }
                    }
                    catch
                    {
                        MainLine.Instance.UploadStateFinish();
                    }
                });

                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                thread.Join();
            });
        }

        /// <summary>
        /// Constructs a ScreenCapture without keeping a reference, then clears the pending flag so
        /// CaptureScreen accepts the next request.
        /// </summary>
        public void ResetSnapper()
        {
            new ScreenCapture();
            _operationIsPending.OnNext(false);
        }

        /// <summary>
        /// Requires a signed-in account, with UserId 0 taken to mean none: otherwise it opens the
        /// Account settings page and shows a notification. A chosen file goes to the video upload
        /// for .mp4, .mov or .webm and to the image upload for anything else.
        /// </summary>
        public void OpenImageForUpload()
        {
            if (Account.Default.UserId == 0)
            {
                MainLine.Instance.OpenSettings("Account");
                Notifications.Instance.SetNotification(Localization.Localization.AlertPleaseCheckAuthorizationData);
                return;
            }

            var filter = "Supported files | *.png; *.jpg; *.jpeg; *.mp4; " +
                    "| PNG images(*.png) | *.png | JPEG images(*.jpg) | *.jpg; *.jpeg " +
                    "| Mp4 videos(*.mp4) | *.mp4";

            var openFileDialog = new OpenFileDialog()
            {
                Filter = filter
            };

            if (openFileDialog.ShowDialog() != true) return;

            // Extension matching ignores case, so ".MP4" is a video too.
            if (
                System.IO.Path.GetExtension(openFileDialog.FileName).ToLowerInvariant() == ".mp4" ||
                System.IO.Path.GetExtension(openFileDialog.FileName).ToLowerInvariant() == ".mov" ||
                System.IO.Path.GetExtension(openFileDialog.FileName).ToLowerInvariant() == ".webm")
            {
                MainLine.Instance.UploadVideoByFilePath(openFileDialog.FileName, false);
            }
            else
            {
                // The returned task is not awaited, so this method returns as soon as the upload
                // starts.
                MainLine.Instance.UploadImageByFilePath(openFileDialog.FileName).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Clears the pending flag so CaptureScreen accepts the next request.
        /// </summary>
        public void OperationFinish()
        {
            _operationIsPending.OnNext(false);
        }

        /// <summary>
        /// Forces a garbage collection, then copies the whole virtual screen into a 32-bit RGB GDI
        /// bitmap and converts it to a BitmapSource before the GDI bitmap is disposed.
        /// </summary>
        private BitmapSource CopyScreen(bool fullScreen = false)
        {
            GC.Collect();

            // VirtualScreen spans all monitors, and its X and Y can be negative when a monitor
            // sits left of or above the primary one.
            var bounds = System.Windows.Forms.SystemInformation.VirtualScreen;

            using (var memoryImage = new Bitmap(bounds.Width + (fullScreen ? 0 : 40), bounds.Height + (fullScreen ? 0 : 40),
                System.Drawing.Imaging.PixelFormat.Format32bppRgb))
            {
                using (var memoryGraphics = Graphics.FromImage(memoryImage))
                {
                    // For area modes the copy starts 20 pixels left and above the virtual screen
                    // and is 40 pixels wider and taller, leaving a 20 pixel margin on each side;
                    // e.g. a 1920x1080 screen at (0,0) gives a 1960x1120 bitmap copied from
                    // (-20,-20). Full-screen captures (fullScreen = true) copy the exact bounds.
                    memoryGraphics.CopyFromScreen(bounds.X - (fullScreen ? 0 : 20), bounds.Y - (fullScreen ? 0 : 20), 0, 0, 
                        new System.Drawing.Size(bounds.Width + (fullScreen ? 0 : 40), bounds.Height + (fullScreen ? 0 : 40)));
                }

                return memoryImage.ToBitmapSource();
            }
        }
    }
}

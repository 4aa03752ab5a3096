/*
 * Extension methods for writing captured images to disk: through a save dialog, into a given
 * folder, into the isolated-storage Temp folder, or into a folder before opening them in an
 * external editor. They also remove a temp copy, look up localized resources, test a rectangle
 * against screen working areas, and await a task while routing its exception to a handler. Every
 * save takes its extension, dialog filter and encoder from GetCurrentExtensionsAndEncoder, which
 * reads one default-extension setting, so a single setting decides the format of every file
 * written here. Sources are frozen before use, which lets WPF read them from threads other than
 * the creator's.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Galleto.Models;
using Galleto.Models.Settings;
using Galleto.Properties;
using Galleto.Utils;
using WPFLocalizeExtension.Extensions;

namespace Galleto.ExtensionsMethods
{
    public static class ExtensionsMethods
    {
        public static void SavePreviousCroppedArea(this ScreenshotTransition transition)
        {
            // Frozen before it reaches the storage facade.
            transition?.Source?.Freeze();

            ScreenshotStorageFacade.SavePrevCroppedArea(transition);
        }

        public static void SavePreviousCroppedArea(this BitmapSource source, string fileName)
        {
            // Returns at once: the new thread queues the work on the thread pool, where the image
            // is normalised to the primary screen's DPI before being stored.
            var thread = new Thread(() =>
            {
                Task.Run(() =>
                {
                    // A null source ends the task after the caller has already returned.
                    if (source == null) return;

                    source?.Freeze();

                    SavePreviousCroppedArea(new ScreenshotTransition
                    {
                        Source = source.NormalizeDpiBitmapSource(),
                        FileName = fileName
                    });
                });
            });

            thread.Start();
        }

        public static void SaveAsDialog(this BitmapSource source, string fileName)
        {
            source?.Freeze();

            OpenSaveFileDialog(source, fileName);
        }

        public static void SaveAsDialog(this ScreenshotTransition transition)
        {
            if (transition?.Source == null) return;

            transition?.Source?.Freeze();

            OpenSaveFileDialog(transition.Source, transition.FileName);
        }

        /// <summary>
        /// Writes into an existing folder only, using the file-name part of transition.FileName
        /// plus the setting's extension, and returns the full path or an empty string. Example:
        /// FileName "C:\a\shot", folder "D:\out" and PNG give "D:\out\shot.png".
        /// </summary>
        public static string Save(this ScreenshotTransition transition, string path)
        {
            if (transition?.Source == null) return string.Empty;

            if (!Directory.Exists(path)) return string.Empty;

            transition?.Source?.Freeze();

            GetCurrentExtensionsAndEncoder(out _, out var selectedExtension, out var bitmapEncoder);

            var saveFileName = Path.GetFileName(transition.FileName);

            var fullPath = Path.Combine(path, saveFileName);
            bitmapEncoder.Frames.Add(BitmapFrame.Create(transition.Source));
            // File.Create overwrites a file already at that path.
            using (var stream = File.Create(fullPath + selectedExtension))
            {
                try
                {
                    bitmapEncoder.Save(stream);
                }
                catch
                {
                    var i = 1;

                    while (File.Exists(fullPath))
                    {
                        saveFileName = saveFileName + $" - Copy {i}";
                        fullPath = Path.Combine(path, saveFileName);
                        i++;
                    }
                    bitmapEncoder.Save(stream);
                }
            }

            return fullPath + selectedExtension;
        }

        /// <summary>
        /// Writes into isolated storage; a non-blank ext replaces the setting's extension, while
        /// the encoder still follows the setting. Returns the path IsolatedStorage.SaveFile
        /// reports, or an empty string when there is no image or the folder is missing.
        /// </summary>
        public static string SaveToTemp(this ScreenshotTransition transition, string ext = "")
        {
            var saveFilePath = string.Empty;

            // Runs before the null check, so the folder exists even when nothing is saved.
            IsolatedStorage.EnsureCreatedFolder("Temp");

            if (transition?.Source == null) return string.Empty;

            if (!IsolatedStorage.GetStore().DirectoryExists("Galleto/Temp")) return saveFilePath;

            transition?.Source?.Freeze();

            GetCurrentExtensionsAndEncoder(out _, out var selectedExtension, out var bitmapEncoder);

            if (!string.IsNullOrWhiteSpace(ext))
            {
                selectedExtension = ext;
            }

            var saveFileName = Path.GetFileNameWithoutExtension(transition.FileName);
            // The name keeps at most 50 characters, counted without the extension.
            if (saveFileName.Length > 50)
            {
                saveFileName = saveFileName.Substring(0, 50);
            }

            bitmapEncoder.Frames.Add(BitmapFrame.Create(transition.Source));

            using (var store = IsolatedStorage.GetStore())
            {
                // " - Copy" is appended until the name is free, e.g. an existing "shot.png" makes
                // the new file "shot - Copy.png".
                while (store.FileExists($"Galleto/Temp/{saveFileName}{selectedExtension}"))
                {
                    saveFileName += " - Copy";
                }

                using (var ms = new MemoryStream())
                {
                    // Encoded in memory first, since SaveFile takes the bytes.
                    bitmapEncoder.Save(ms);
                    saveFilePath = IsolatedStorage.SaveFile($"Temp\\{saveFileName}{selectedExtension}", ms.ToArray());
                    ms.Close();
                }
            }

            return saveFilePath;
        }

        /// <summary>
        /// Deletes from the system temp folder, not isolated storage, the file named after the
        /// transition with the setting's extension, e.g. "shot.jpg" under a PNG setting removes
        /// "shot.png" there.
        /// </summary>
        public static void ClearTemp(this ScreenshotTransition transition)
        {
            if (transition == null) return;
            transition?.Source?.Freeze();

            GetCurrentExtensionsAndEncoder(out _, out var ext, out _);
            var savedFilePath = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(transition.FileName)) + ext;
            if (File.Exists(savedFilePath))
            {
                File.Delete(savedFilePath);
            }
        }

        /// <summary>
        /// Returns the path written, or an empty string when nothing was.
        /// </summary>
        public static string Save(this BitmapSource source, string path, string fileName)
        {
            if (source == null) return string.Empty;

            source?.Freeze();

            var saveFileName = fileName;

            GetCurrentExtensionsAndEncoder(out _, out var selectedExtension, out var bitmapEncoder);

            if (!Directory.Exists(path)) return string.Empty;

            if (saveFileName.EndsWith(".png") || saveFileName.EndsWith(".jpg") || saveFileName.EndsWith(".jpeg"))
            {
                // Replace removes the text anywhere in the name, so "a.png.png" becomes "a".
                saveFileName = saveFileName.Replace(".png", "");
                saveFileName = saveFileName.Replace(".jpeg", "");
                saveFileName = saveFileName.Replace(".jpg", "");
            }

            bitmapEncoder.Frames.Add(BitmapFrame.Create(source));

            var fullPath = Path.Combine(path, saveFileName) + selectedExtension;
            // The using declaration closes the stream when the method returns.
            using var stream = File.Create(fullPath);
            bitmapEncoder.Save(stream);
            return fullPath;
        }

        /// <summary>
        /// Being async void, it returns to the caller at the first await. A fault goes to the
        /// handler, or is dropped when none is given, and ConfigureAwait(true) runs the handler on
        /// the captured context, such as the UI thread.
        /// </summary>
        public static async void FireAndForgetSafeAsync(this Task task, Action<Exception>? handleErrorAction = null)
        {
            try
            {
                await task.ConfigureAwait(true);
            }
            catch (Exception e)
            {
                handleErrorAction?.Invoke(e);
            }
        }

        public static void OpenInExternalEditor(this BitmapSource source, string path, string fileName, string ext = "")
        {
            if (string.IsNullOrWhiteSpace(ext))
            {
                // Blank ext falls back to the setting; the file written still gets the setting's
                // extension because Save strips the given one.
                ext = (Extensions)Settings.Default.EditorDefaultExtension == Extensions.Png
                    ? ".png"
                    : ".jpg";
            }

            // The editor opens the file that Save wrote.
            OpenFileInExternalEditor(source.Save(path, fileName + ext));
        }

        /// <summary>
        /// Opens an existing file; a null name is passed as an empty string.
        /// </summary>
        public static void OpenInExternalEditor(this BitmapSource source, string fullFileName)
        {
            source?.Freeze();

            OpenFileInExternalEditor(fullFileName ?? "");
        }

        public static T GetLocalizedValue<T>(string key)
        {
            // The key is prefixed with the calling assembly's name and its Resources dictionary,
            // e.g. "App:Resources:Title".
            return LocExtension.GetLocalizedValue<T>(
                $"{Assembly.GetCallingAssembly().GetName().Name}:Resources:" + key, null, null);
        }

        /// <summary>
        /// True when some screen's working area holds the rectangle. Strict needs full containment;
        /// otherwise the top edge must lie within the area vertically and the rectangle overlap it
        /// horizontally. Example: area 0,0 to 1920,1040 and a rectangle with left -100, right 200,
        /// top 10, bottom 300 pass loosely but fail strictly.
        /// </summary>
        public static bool IsRectInWorkingArea(this System.Drawing.Rectangle winRect, bool strict = false)
        {
            var isInWorkingArea = false;

            foreach (var workingArea in System.Windows.Forms.Screen.AllScreens.Select(x => x.WorkingArea))
            {
                var isTopInArea = winRect.Top >= workingArea.Top;
                var isLeftInArea = strict ? winRect.Left >= workingArea.Left : winRect.Right > workingArea.Left;
                var isBottomInArea = strict ? winRect.Bottom <= workingArea.Bottom : winRect.Top < workingArea.Bottom;
                var isRightInArea = strict ? winRect.Right <= workingArea.Right : winRect.Left < workingArea.Right;

                isInWorkingArea = isTopInArea && isLeftInArea && isBottomInArea && isRightInArea;

                if (isInWorkingArea)
                {
                    break;
                }
            }


            return isInWorkingArea;
        }

        private static void OpenFileInExternalEditor(string fullFileName)
        {
            // With UseShellExecute false, FileName must name an executable; the quotes keep a path
            // with spaces as one argument.
            var processStartInfo = new System.Diagnostics.ProcessStartInfo
            {
                FileName = Settings.Default.EditorExternalEditorList.DefaultApplication.ApplicationPath,
                Arguments = "\"" + fullFileName + "\"",
                UseShellExecute = false,
            };

            System.Diagnostics.Process.Start(processStartInfo);
        }

        private static void GetCurrentExtensionsAndEncoder(out string filterString, out string extension, out BitmapEncoder? bitmapEncoder)
        {
            switch ((Extensions)Settings.Default.EditorDefaultExtension)
            {
                case Extensions.Png:
                    filterString = "PNG images (*.png)|*.png";
                    extension = ".png";
                    bitmapEncoder = new PngBitmapEncoder();
                    break;
                case Extensions.Jpg:
                    filterString = "JPEG images (*.jpg)|*.jpg;*.jpeg";
                    extension = ".jpg";
                    bitmapEncoder = new JpegBitmapEncoder();
                    break;
                // Any other setting value gives the PNG extension and encoder but a filter listing
                // both formats.
                default:
                    filterString = "PNG images (*.png)|*.png|JPEG images (*.jpg)|*.jpg;*.jpeg";
                    extension = ".png";
                    bitmapEncoder = new PngBitmapEncoder();
                    break;
            }
        }

        private static void OpenSaveFileDialog(BitmapSource? source, string saveFileName)
        {
            if (source == null) return;

            source?.Freeze();

            GetCurrentExtensionsAndEncoder(out var filterString, out _, out var bitmapEncoder);

            var saveFileDialog = new SaveFileDialog
            {
                FileName = saveFileName.Length >= 50 ? saveFileName.Substring(0, 50) : saveFileName,
                Filter = filterString
            };

            // ShowDialog returns a nullable bool, so both false and null count as cancelled.
            if (saveFileDialog.ShowDialog() != true) return;

            var filePath = saveFileDialog.FileName;

            // The bytes come from the setting's encoder whatever extension the chosen path has.
            bitmapEncoder.Frames.Add(BitmapFrame.Create(source));
            using (var stream = File.Create(filePath))
            {
                bitmapEncoder.Save(stream);
            }
        }
    }
}

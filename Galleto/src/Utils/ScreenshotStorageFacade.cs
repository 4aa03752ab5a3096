using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media.Imaging;
using Galleto.Models;
using Galleto.Properties;

namespace Galleto.Utils
{
    /// <summary>
    /// Screenshots kept between sessions in the isolated storage: the latest capture, reopened by
    /// "open latest image", and the thumbnails of the upload history.
    /// </summary>
    public static class ScreenshotStorageFacade
    {
        private const string PrevAreaFolder = "PrevArea";
        private const string PrevAreaImage = "PrevArea\\area.png";
        private const string PrevAreaName = "PrevArea\\area.txt";
        private const int HistoryLength = 10;

        /// <summary>
        /// The latest capture with its file name, or null when none was kept yet.
        /// </summary>
        public static ScreenshotTransition GetPrevCroppedArea()
        {
            using (var store = IsolatedStorage.GetStore())
            {
                if (!store.FileExists("Galleto/" + PrevAreaImage))
                {
                    return null;
                }

                var image = new BitmapImage();
                using (var stream = store.OpenFile("Galleto/" + PrevAreaImage, FileMode.Open, FileAccess.Read))
                {
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.StreamSource = stream;
                    image.EndInit();
                }

                var fileName = string.Empty;
                if (store.FileExists("Galleto/" + PrevAreaName))
                {
                    using (var reader = new StreamReader(store.OpenFile("Galleto/" + PrevAreaName, FileMode.Open, FileAccess.Read)))
                    {
                        fileName = reader.ReadToEnd();
                    }
                }

                return new ScreenshotTransition
                {
                    Source = image,
                    FileName = fileName
                };
            }
        }

        /// <summary>
        /// Keeps the capture as the latest one, replacing the one before.
        /// </summary>
        public static void SavePrevCroppedArea(ScreenshotTransition transition)
        {
            if (transition?.Source == null) return;

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(transition.Source));

            using (var ms = new MemoryStream())
            {
                encoder.Save(ms);

                IsolatedStorage.EnsureCreatedFolder(PrevAreaFolder);
                IsolatedStorage.SaveFile(PrevAreaImage, ms.ToArray());
                IsolatedStorage.SaveFile(PrevAreaName, Encoding.UTF8.GetBytes(transition.FileName ?? string.Empty));
            }
        }

        /// <summary>
        /// Keeps the newest history entries whose thumbnail still exists and deletes the
        /// thumbnails of the entries dropped.
        /// </summary>
        public static void CleanupHistory()
        {
            var files = History.Default.HistoryList?.Files;
            if (files == null) return;

            var kept = files.Where(file => File.Exists(file.FilePath)).Take(HistoryLength).ToList();
            if (kept.Count == files.Count) return;

            // Only thumbnails the program stored itself are deleted, never a file of the user.
            foreach (var file in files.Except(kept).Where(file => File.Exists(file.FilePath) &&
                         file.FilePath.Contains(Path.Combine("Galleto", "History"))))
            {
                File.Delete(file.FilePath);
            }

            History.Default.HistoryList.Files = kept;
            History.Default.Save();
        }
    }
}

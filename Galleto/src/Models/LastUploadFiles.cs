/*
 * Builds the recent-uploads menu from the saved history. The constructor fills List once: an item
 * that opens the online storage, a separator, and then one entry per history file. Each entry
 * shows the title, share link, formatted date and a thumbnail loaded from the file path.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Sentry;
using Galleto.Controls;
using Galleto.Core;
using Galleto.Properties;
using Galleto.Utils.FeatureProviders;
using Galleto.Localization;
using Galleto.Utils;
using Galleto.Models.ApiModels;

namespace Galleto.Models
{
    public class LastUploadFiles : BaseInpc
    {
        public LastUploadFiles()
        {
            UpdateFiles();
        }
        private ObservableCollection<FrameworkElement> _list = new ObservableCollection<FrameworkElement>();

        public ObservableCollection<FrameworkElement> List
        {
            get
            {
                return _list;
            }
            set
            {
                SetProperty(ref _list, value);
            }
        }

        private void UpdateFiles()
        {
            // When there is no history, List stays empty and even the storage item is left out.
            if(Properties.History.Default?.HistoryList?.Files is null)
            {
                return;
            }
            List.Clear();
            List.Add(new MenuItem { Header = Localization.Localization.SettingsAccountOpenStorage, Command = new RelayCommand(OpenStorage) });
            List.Add(new Separator());
            // If an entry cannot be built, for example because FilePath is not a valid URI, it is
            // skipped and only its message is written to the console.
            foreach (HistoryFile file in Properties.History.Default.HistoryList.Files)
            {
                try
                {
                    // The "f" format gives the long date with a short time in the current culture.
                    List.Add(new LastUploadedFile
                    {
                        Title = Path.GetFileNameWithoutExtension(file.FileName),
                        Link = file.ShareLink,
                        Date = file.Date.ToString("f"),
                        Thumbnail = new BitmapImage(new Uri(file.FilePath))
                    });
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        private static void OpenStorage(object param)
        {
            ConnectionManager.OpenStorage();
        }
    }
}

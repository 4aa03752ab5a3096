/*
 * A menu item whose header stacks a bold title over a smaller, faded date and whose icon is the
 * thumbnail. Title, Date and Thumbnail read and write those child elements directly, so setting
 * them updates the item at once. Link is a plain property that both sub-item commands read when
 * they run and when they are asked whether they can run.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Galleto.Core;

namespace Galleto.Controls
{
    /// <summary>
    /// Entry of the recent-uploads menu: the thumbnail, title and date of an uploaded file, with
    /// sub-items that open its link in the browser or copy it.
    /// </summary>
    public class LastUploadedFile : MenuItem
    {
        private readonly TextBlock _title = new TextBlock { FontWeight = FontWeights.SemiBold };
        private readonly TextBlock _date = new TextBlock { FontSize = 11, Opacity = 0.7 };
        /// <summary>
        /// Uniform stretch fits the thumbnail inside 48 by 32 and keeps its proportions.
        /// </summary>
        private readonly Image _thumbnail = new Image { Width = 48, Height = 32, Stretch = Stretch.Uniform };

        public LastUploadedFile()
        {
            Header = new StackPanel { Children = { _title, _date } };
            Icon = _thumbnail;
            MinWidth = 200;

            // The predicate reads Link on each re-query, so a link set after construction enables
            // both sub-items, and a null or empty one keeps them disabled.
            Items.Add(new MenuItem
            {
                Header = Localization.Localization.CloudOpenLink,
                Command = new RelayCommand(OpenLink, _ => !string.IsNullOrEmpty(Link))
            });
            Items.Add(new MenuItem
            {
                Header = Localization.Localization.CloudCopyLink,
                Command = new RelayCommand(CopyLink, _ => !string.IsNullOrEmpty(Link))
            });
        }

        public string Title
        {
            get => _title.Text;
            set => _title.Text = value;
        }

        /// <summary>
        /// Raises no change notification; the sub-items pick up a new value only when
        /// CommandManager next re-queries.
        /// </summary>
        public string Link { get; set; }

        public string Date
        {
            get => _date.Text;
            set => _date.Text = value;
        }

        public ImageSource Thumbnail
        {
            get => _thumbnail.Source;
            set => _thumbnail.Source = value;
        }

        private void OpenLink(object param)
        {
            Process.Start(Link);
        }

        private void CopyLink(object param)
        {
            Clipboard.SetText(Link);
        }
    }
}

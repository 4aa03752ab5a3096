/*
 * Forwards sidebar type and sidebar position changes from VideoSettings to VideoLine on the UI
 * dispatcher. It reloads the settings on a true reset emission, and refreshes their translated
 * texts whenever the localization engine reports a change.
 */
using Galleto.Core;
using Galleto.Models.Settings;
using System;
using System.Windows;
using WPFLocalizeExtension.Engine;

namespace Galleto.ViewModels.Pages
{
    public class VideoSettingsPageViewModel : BaseInpc
    {
        public VideoSettings VideoSettings { get;  } = new VideoSettings();

        public VideoSettingsPageViewModel()
        {
            var mainLine = MainLine.Instance;
            var videoLine = VideoLine.Instance;

            VideoSettings.SidebarTypeChanged += (value) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    videoLine.SidebarShowTypeChanged(value);
                }));
            };

            VideoSettings.SidebarPosChanged += () =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    videoLine.SidebarPosChanged();
                }));
            };

            mainLine.ResetSettingsObservable.Subscribe((bool reset) =>
            {
                if (!reset) return;

                VideoSettings.VideoSettingsUpdate();
            });
            // The handler ignores which property changed, so any change on the localization
            // dictionary, such as switching the culture, triggers a retranslation.
            LocalizeDictionary.Instance.PropertyChanged += (sender, e) =>
            {
                VideoSettings.VideoSettingsRetranslate();
            };
        }
    }
}

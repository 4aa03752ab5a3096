/*
 * Keeps the dropzone in step with InterfaceSettings. Setting changes are forwarded to
 * ScreenshotLine on the UI dispatcher. A true reset reloads the settings and reapplies the stored
 * dropzone flag. Each true toggle request flips DropzoneShow.
 */
using Galleto.Core;
using Galleto.Models.Settings;
using System;
using System.Windows;

namespace Galleto.ViewModels.Pages
{
    public class InterfaceSettingsPageViewModel : BaseInpc
    {
        public InterfaceSettings InterfaceSettings { get; } = new InterfaceSettings();

        public InterfaceSettingsPageViewModel()
        {
            var mainLine = MainLine.Instance;
            var screenshotLine = ScreenshotLine.Instance;

            InterfaceSettings.DropzoneChanged += (value) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    screenshotLine.DropzoneStateChange(value);
                }));
            };

            mainLine.ResetSettingsObservable.Subscribe((bool reset) =>
            {
                if (!reset) return;

                InterfaceSettings.SettingsUpdate();
                // The stored flag is applied directly, not through the dispatcher, so this call
                // runs on whichever thread the reset stream emits on.
                screenshotLine.DropzoneStateChange(Properties.Settings.Default.InterfaceDropzoneShow);
            });

            mainLine.ToggleDropzoneObservable.Subscribe((bool change) =>
            {
                // A false value is ignored; true inverts the current state.
                if (change)
                    InterfaceSettings.DropzoneShow = !InterfaceSettings.DropzoneShow;
            });
        }
    }
}

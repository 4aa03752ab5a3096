/*
 * Exposes GeneralSettings and reloads it when the reset stream emits true. It also derives two
 * bindable values from the current user: whether the shortcut hint is shown, and whether short
 * links are available. Both values change on every user emission, through setters that store the
 * new value.
 */
using BondTech.HotKeyManagement.WPF._4;
using Galleto.Core;
using Galleto.Models.Settings;
using Galleto.Properties;
using System;
using System.Reactive.Linq;
using System.Windows;

namespace Galleto.ViewModels.Pages
{
    public class GeneralSettingsPageViewModel : BaseInpc
    {
        public GeneralSettings GeneralSettings { get; } = new GeneralSettings();
        private Visibility _showShortcutHint;
        private bool _shortLinkAbility;

        public GeneralSettingsPageViewModel()
        {
            MainLine.Instance.ResetSettingsObservable.Subscribe((bool reset) =>
            {
                if (!reset) return;
                GeneralSettings.SettingsUpdate();
            });

            MainLine.Instance.UserObservable.Subscribe((Models.ApiModels.User user) =>
            {
                // A user with Id 0 shows the shortcut hint and disables short links. A nonzero Id
                // hides the hint and enables short links. Hidden keeps the hint's layout space
                // rather than collapsing it.
                ShowShortcutHint = user?.Id != 0 ? Visibility.Hidden : Visibility.Visible;
                ShortLinkAbility = user?.Id != 0 ? true : false;
            });
        }

        public Visibility ShowShortcutHint
        {
            get => _showShortcutHint;

            set => SetProperty(ref _showShortcutHint, value);
        }
        public bool ShortLinkAbility
        {
            get => _shortLinkAbility;

            set => SetProperty(ref _shortLinkAbility, value);
        }
    }
}

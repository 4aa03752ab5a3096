/*
 * Exposes interface preferences as bindable properties whose fields mirror the Properties.Settings
 * store. The constructor loads every field straight from the store through SettingsInit, bypassing
 * the setters. Each setter writes through SetProperty, copies the value into the store and saves
 * at once, with no check for an unchanged value. Enum-backed options keep the enum's stored number
 * but expose its position in Enum.GetValues. SettingsUpdate rereads the store and announces every
 * property, and ContextCommandManager.EnsureRegistryState reruns on load, on a context menu change
 * and on a language change.
 */
using System;
using System.Globalization;
using Galleto.Core;
using Galleto.Properties;
using Galleto.Utils;

namespace Galleto.Models.Settings;

public class InterfaceSettings : BaseInpc
{
    private bool _showHint;
    private bool _showMagnifier;
    private bool _highlightByHover;
    private bool _showNotificationAtStartup;
    private bool _addToContextMenu;
    private bool _hideNotifications;
    private bool _dropzoneShow;

    /// <summary>
    /// These four hold the enum's underlying number as saved in the store, not the position their
    /// properties expose.
    /// </summary>
    private int _captureArea;
    private int _secondLaunch;
    private int _dropzoneAction;
    private int _timer;

    /// <summary>
    /// Holds a culture name such as "en-En"; only SettingsInit and the LanguageOption setter assign
    /// it.
    /// </summary>
    private string _languageOption;

    /// <summary>
    /// DropzoneShow raises this with the newly set value after saving it.
    /// </summary>
    public delegate void DropzoneChangedArgs(bool value);

    public event DropzoneChangedArgs? DropzoneChanged;

    public InterfaceSettings()
    {
        SettingsInit();
    }

    public bool ShowHint
    {
        get => _showHint;
        set
        {
            SetProperty(ref _showHint, value);
            Properties.Settings.Default.InterfaceShowHint = value;
            Properties.Settings.Default.Save();
        }
    }

    /// <summary>
    /// Maps between the stored number and a list position. For an enum whose values are 0, 10 and
    /// 30, a stored 30 reads as 2 and setting 1 stores 10. A stored number that is not an enum
    /// value reads as -1, and a position outside the array makes GetValue throw
    /// IndexOutOfRangeException.
    /// </summary>
    public int Timer
    {
        get => Array.IndexOf(Enum.GetValues(typeof(TimerEnum)), (TimerEnum)_timer);
        set
        {
            var val = (TimerEnum)Enum.GetValues(typeof(TimerEnum)).GetValue(value)!;
            SetProperty(ref _timer, (int)val);
            Properties.Settings.Default.InterfaceTimer = (int)val;
            Properties.Settings.Default.Save();
        }
    }

    public bool HighlightByHover
    {
        get => _highlightByHover;
        set
        {
            SetProperty(ref _highlightByHover, value);
            Properties.Settings.Default.InterfaceHighlightByHover = value;
            Properties.Settings.Default.Save();
        }
    }

    public bool ShowMagnifier
    {
        get => _showMagnifier;
        set
        {
            SetProperty(ref _showMagnifier, value);
            Properties.Settings.Default.InterfaceShowMagnifier = value;
            Properties.Settings.Default.Save();
        }
    }

    public bool ShowNotificationAtStartup
    {
        get => _showNotificationAtStartup;
        set
        {
            SetProperty(ref _showNotificationAtStartup, value);
            Properties.Settings.Default.InterfaceShowNotificationAtStartup = value;
            Properties.Settings.Default.Save();
        }
    }

    public bool AddToContextMenu
    {
        get => _addToContextMenu;
        set
        {
            SetProperty(ref _addToContextMenu, value);
            Properties.Settings.Default.InterfaceAddContextMenu = value;
            Properties.Settings.Default.Save();
            // The store is saved before this call, so the new choice is already persisted when
            // EnsureRegistryState runs.
            ContextCommandManager.EnsureRegistryState();
        }
    }

    public bool HideNotifications
    {
        get => _hideNotifications;
        set
        {
            SetProperty(ref _hideNotifications, value);
            Properties.Settings.Default.InterfaceHideNotificationAboutSuccessfulAction = value;
            Properties.Settings.Default.Save();
        }
    }

    public bool DropzoneShow
    {
        get => _dropzoneShow;
        set
        {
            SetProperty(ref _dropzoneShow, value);
            Properties.Settings.Default.InterfaceDropzoneShow = value;
            Properties.Settings.Default.Save();
            // Fires on every assignment, including one that repeats the current value, because
            // nothing here checks for a change.
            DropzoneChanged?.Invoke(value);
        }
    }

    public int CaptureArea
    {
        // Same position mapping as Timer, applied to the CaptureArea enum; SecondLaunch and
        // DropzoneAction below follow it too.
        get => Array.IndexOf(Enum.GetValues(typeof(CaptureArea)), (CaptureArea)_captureArea);
        set
        {
            var val = (CaptureArea)Enum.GetValues(typeof(CaptureArea)).GetValue(value)!;
            SetProperty(ref _captureArea, (int)val);
            Properties.Settings.Default.InterfaceCaptureArea = (int)val;
            Properties.Settings.Default.Save();
        }
    }

    public int SecondLaunch
    {
        get => Array.IndexOf(Enum.GetValues(typeof(SecondLaunch)), (SecondLaunch)_secondLaunch);
        set
        {
            var val = (SecondLaunch)Enum.GetValues(typeof(SecondLaunch)).GetValue(value)!;
            SetProperty(ref _secondLaunch, (int)val);
            Properties.Settings.Default.InterfaceSecondLaunch = (int)val;
            Properties.Settings.Default.Save();
        }
    }

    public int DropzoneAction
    {
        get => Array.IndexOf(Enum.GetValues(typeof(DropzoneAction)), (DropzoneAction)_dropzoneAction);
        set
        {
            var val = (DropzoneAction)Enum.GetValues(typeof(DropzoneAction)).GetValue(value)!;
            SetProperty(ref _dropzoneAction, (int)val);
            Properties.Settings.Default.InterfaceDropzoneAction = (int)val;
            Properties.Settings.Default.Save();
        }
    }

    /// <summary>
    /// Any culture name other than the two listed reads as English, including null from an unset
    /// store. The getter returns the enum member's number, while the setter treats its argument as
    /// a position in Enum.GetValues, so the two agree only when those numbers coincide.
    /// </summary>
    public int LanguageOption
    {
        get
        {
            return _languageOption switch
            {
                "en-En" => (int)LanguageOptions.English,
                "ru-Ru" => (int)LanguageOptions.Russian,
                _ => (int)LanguageOptions.English,
            };
        }
        set
        {
            // The position picks an enum member, which is then turned into a culture name; a
            // member outside the two cases also becomes "en-En".
            var val = (LanguageOptions)Enum.GetValues(typeof(LanguageOptions)).GetValue(value)!;
            var cultureName = val switch
            {
                LanguageOptions.English => "en-En",
                LanguageOptions.Russian => "ru-Ru",
                _ => "en-En",
            };

            // Switches the WPFLocalizeExtension dictionary to the new culture first; the field and
            // the store then record the same name.
            WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture = new CultureInfo(cultureName);
            SetProperty(ref _languageOption, cultureName);
            Properties.Settings.Default.InterfaceLanguage = cultureName;
            Properties.Settings.Default.Save();
            // Runs after the language is saved, just as it does after AddToContextMenu changes.
            ContextCommandManager.EnsureRegistryState();
        }
    }

    /// <summary>
    /// Needed when the store changes behind this object. SettingsInit writes the fields directly,
    /// so each property is then announced by name to refresh its readers.
    /// </summary>
    public void SettingsUpdate()
    {
        SettingsInit();

        OnPropertyChanged(nameof(ShowHint));
        OnPropertyChanged(nameof(HighlightByHover));
        OnPropertyChanged(nameof(ShowMagnifier));
        OnPropertyChanged(nameof(ShowNotificationAtStartup));
        OnPropertyChanged(nameof(AddToContextMenu));
        OnPropertyChanged(nameof(HideNotifications));
        OnPropertyChanged(nameof(DropzoneShow));
        OnPropertyChanged(nameof(CaptureArea));
        OnPropertyChanged(nameof(SecondLaunch));
        OnPropertyChanged(nameof(DropzoneAction));
        OnPropertyChanged(nameof(LanguageOption));
        OnPropertyChanged(nameof(Timer));
    }

    /// <summary>
    /// Copies every stored value into its backing field without using the setters, so nothing is
    /// saved and DropzoneChanged is not raised. It ends by running EnsureRegistryState.
    /// </summary>
    private void SettingsInit()
    {
        _showHint = Properties.Settings.Default.InterfaceShowHint;
        _showMagnifier = Properties.Settings.Default.InterfaceShowMagnifier;
        _highlightByHover = Properties.Settings.Default.InterfaceHighlightByHover;
        _showNotificationAtStartup = Properties.Settings.Default.InterfaceShowNotificationAtStartup;
        _addToContextMenu = Properties.Settings.Default.InterfaceAddContextMenu;
        _hideNotifications = Properties.Settings.Default.InterfaceHideNotificationAboutSuccessfulAction;
        _dropzoneShow = Properties.Settings.Default.InterfaceDropzoneShow;
        _languageOption = Properties.Settings.Default.InterfaceLanguage;
        _captureArea = Properties.Settings.Default.InterfaceCaptureArea;
        _secondLaunch = Properties.Settings.Default.InterfaceSecondLaunch;
        _dropzoneAction = Properties.Settings.Default.InterfaceDropzoneAction;
        _timer = Properties.Settings.Default.InterfaceTimer;

        ContextCommandManager.EnsureRegistryState();
    }
}

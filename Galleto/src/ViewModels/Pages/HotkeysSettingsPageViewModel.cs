/*
 * Keeps fifteen hotkey input controls on the view in step with the hotkey settings. On
 * construction it fills every control from Hotkeys.Default, then wires each control's HotKeyIsSet
 * event to the matching HotkeyLine property. It refills the controls whenever the reset stream
 * emits true. Clearing one hotkey or resetting all of them goes through commands. Clearing uses
 * reflection to match the HotkeyLine property and the view control by the same name, so the names
 * on HotkeyLine and on the view must stay identical.
 */
using BondTech.HotKeyManagement.WPF._4;
using Galleto.Core;
using Galleto.Models.Interfaces;
using Galleto.Properties;
using System;

namespace Galleto.ViewModels.Pages
{
    public class HotkeysSettingsPageViewModel : BaseInpc
    {
        /// <summary>
        /// The view supplies one hotkey control per action. Its property names double as the keys
        /// that ClearHotkey looks up.
        /// </summary>
        private readonly IHotkeysView _view;
        private RelayCommand _clearHotkeyCommand, _resetAllHotkeysCommand;

        public HotkeysSettingsPageViewModel(IHotkeysView view)
        {
            _view = view;
            // The controls are filled before any listener is attached, so this first fill never
            // reaches the HotKeyIsSet handlers.
            SetHotkeysState();

            SetHotkeysListeners();
            MainLine.Instance.ResetSettingsObservable.Subscribe((bool reset) =>
            {
                if (!reset) return;
                SetHotkeysState();
            });
        }
        /// <summary>
        /// Copies each stored shortcut into its control. The placeholder --- is shown when a
        /// shortcut is empty or whitespace, so an empty CropArea setting displays ---. ClearHotkey
        /// writes the same placeholder, so cleared hotkeys and unset hotkeys look alike.
        /// </summary>
        private void SetHotkeysState()
        {
            _view.CropArea.Text = string.IsNullOrWhiteSpace(Hotkeys.Default.CropArea) ? "---" : Hotkeys.Default.CropArea;
            _view.FullScreen.Text = string.IsNullOrWhiteSpace(Hotkeys.Default.FullScreen) ? "---" : Hotkeys.Default.FullScreen;
            _view.LastArea.Text = string.IsNullOrWhiteSpace(Hotkeys.Default.LastArea) ? "---" : Hotkeys.Default.LastArea;
            _view.FiveSecFullScreen.Text = string.IsNullOrWhiteSpace(Hotkeys.Default.FiveSecFullScreen) ? "---" : Hotkeys.Default.FiveSecFullScreen;
            _view.SnapAreaAndUpload.Text = string.IsNullOrWhiteSpace(Hotkeys.Default.SnapAreaAndUpload) ? "---" : Hotkeys.Default.SnapAreaAndUpload;
            _view.OpenLastImage.Text = string.IsNullOrWhiteSpace(Hotkeys.Default.OpenLastImage) ? "---" : Hotkeys.Default.OpenLastImage;
            _view.ToggleDropzone.Text = string.IsNullOrWhiteSpace(Hotkeys.Default.ToggleDropzone) ? "---" : Hotkeys.Default.ToggleDropzone;
            _view.FreezedScreenSnap.Text = string.IsNullOrWhiteSpace(Hotkeys.Default.FreezedScreenSnap) ? "---" : Hotkeys.Default.FreezedScreenSnap;
            _view.OpenFromClipboard.Text = string.IsNullOrWhiteSpace(Hotkeys.Default.OpenFromClipboard) ? "---" : Hotkeys.Default.OpenFromClipboard;
            _view.OpenRecordPause.Text = string.IsNullOrWhiteSpace(Hotkeys.Default.OpenRecordPause) ? "---" : Hotkeys.Default.OpenRecordPause;
            _view.StopRecord.Text = string.IsNullOrWhiteSpace(Hotkeys.Default.StopRecord) ? "---" : Hotkeys.Default.StopRecord;
            _view.ToggleWebcam.Text = string.IsNullOrWhiteSpace(Hotkeys.Default.ToggleWebcam) ? "---" : Hotkeys.Default.ToggleWebcam;
            _view.ArrowOnVideo.Text = string.IsNullOrWhiteSpace(Hotkeys.Default.ArrowOnVideo) ? "---" : Hotkeys.Default.ArrowOnVideo;
            _view.RectOnVideo.Text = string.IsNullOrWhiteSpace(Hotkeys.Default.RectOnVideo) ? "---" : Hotkeys.Default.RectOnVideo;
            _view.PenOnVideo.Text = string.IsNullOrWhiteSpace(Hotkeys.Default.PenOnVideo) ? "---" : Hotkeys.Default.PenOnVideo;
        }

        public RelayCommand ClearHotkeyCommand
        {
            get
            {
                return _clearHotkeyCommand ??
                    (_clearHotkeyCommand = new RelayCommand(ClearHotkey));
            }
        }

        public RelayCommand ResetAllHotkeysCommand
        {
            get
            {
                return _resetAllHotkeysCommand ??
                    (_resetAllHotkeysCommand = new RelayCommand(ResetAllHotkeys));
            }
        }

        /// <summary>
        /// Each of the fifteen handlers ignores a blank shortcut, so an empty event never blanks a
        /// HotkeyLine value through this path. Otherwise the handler writes the new shortcut to the
        /// HotkeyLine property of the same name. A new hotkey needs both a line in SetHotkeysState
        /// and a handler here.
        /// </summary>
        private void SetHotkeysListeners()
        {
            _view.CropArea.HotKeyIsSet += (sender, e) =>
            {
                if (string.IsNullOrWhiteSpace(e.Shortcut)) return;

                HotkeyLine.Instance.CropArea = e.Shortcut;
            };

            _view.FullScreen.HotKeyIsSet += (sender, e) =>
            {
                if (string.IsNullOrWhiteSpace(e.Shortcut)) return;

                HotkeyLine.Instance.FullScreen = e.Shortcut;
            };

            _view.FreezedScreenSnap.HotKeyIsSet += (sender, e) =>
            {
                if (string.IsNullOrWhiteSpace(e.Shortcut)) return;

                HotkeyLine.Instance.FreezedScreenSnap = e.Shortcut;
            };

            _view.LastArea.HotKeyIsSet += (sender, e) =>
            {
                if (string.IsNullOrWhiteSpace(e.Shortcut)) return;

                HotkeyLine.Instance.LastArea = e.Shortcut;
            };

            _view.FiveSecFullScreen.HotKeyIsSet += (sender, e) =>
            {
                if (string.IsNullOrWhiteSpace(e.Shortcut)) return;

                HotkeyLine.Instance.FiveSecFullScreen = e.Shortcut;
            };

            _view.SnapAreaAndUpload.HotKeyIsSet += (sender, e) =>
            {
                if (string.IsNullOrWhiteSpace(e.Shortcut)) return;

                HotkeyLine.Instance.SnapAreaAndUpload = e.Shortcut;
            };

            _view.OpenLastImage.HotKeyIsSet += (sender, e) =>
            {
                if (string.IsNullOrWhiteSpace(e.Shortcut)) return;

                HotkeyLine.Instance.OpenLastImage = e.Shortcut;
            };

            _view.ToggleDropzone.HotKeyIsSet += (sender, e) =>
            {
                if (string.IsNullOrWhiteSpace(e.Shortcut)) return;

                HotkeyLine.Instance.ToggleDropzone = e.Shortcut;
            };

            _view.OpenFromClipboard.HotKeyIsSet += (sender, e) =>
            {
                if (string.IsNullOrWhiteSpace(e.Shortcut)) return;

                HotkeyLine.Instance.OpenFromClipboard = e.Shortcut;
            };

            _view.OpenRecordPause.HotKeyIsSet += (sender, e) =>
            {
                if (string.IsNullOrWhiteSpace(e.Shortcut)) return;

                HotkeyLine.Instance.OpenRecordPause = e.Shortcut;
            };

            _view.StopRecord.HotKeyIsSet += (sender, e) =>
            {
                if (string.IsNullOrWhiteSpace(e.Shortcut)) return;

                HotkeyLine.Instance.StopRecord = e.Shortcut;
            };

            _view.ToggleWebcam.HotKeyIsSet += (sender, e) =>
            {
                if (string.IsNullOrWhiteSpace(e.Shortcut)) return;

                HotkeyLine.Instance.ToggleWebcam = e.Shortcut;
            };

            _view.ArrowOnVideo.HotKeyIsSet += (sender, e) =>
            {
                if (string.IsNullOrWhiteSpace(e.Shortcut)) return;

                HotkeyLine.Instance.ArrowOnVideo = e.Shortcut;
            };

            _view.RectOnVideo.HotKeyIsSet += (sender, e) =>
            {
                if (string.IsNullOrWhiteSpace(e.Shortcut)) return;

                HotkeyLine.Instance.RectOnVideo = e.Shortcut;
            };

            _view.PenOnVideo.HotKeyIsSet += (sender, e) =>
            {
                if (string.IsNullOrWhiteSpace(e.Shortcut)) return;

                HotkeyLine.Instance.PenOnVideo = e.Shortcut;
            };
        }
        /// <summary>
        /// Clears one hotkey named by the command parameter. For example, "CropArea" sets
        /// HotkeyLine.CropArea to an empty string, and the view's CropArea control then shows ---.
        /// </summary>
        private void ClearHotkey(object param)
        {
            // A parameter that is not a string is ignored.
            if (!(param is string nameHotkey)) return;

            var hotkeyLineProperty = typeof(HotkeyLine).GetProperty(nameHotkey);
            // The view property is looked up on the runtime type of the view, not on the
            // IHotkeysView interface.
            var viewProperty = _view.GetType().GetProperty(nameHotkey);

            // An unknown name stops here before anything changes. A name that is missing only on
            // the view still clears the setting, but leaves the control's text as it was.
            if (hotkeyLineProperty == default(System.Reflection.PropertyInfo)) return;

            hotkeyLineProperty.SetValue(HotkeyLine.Instance, string.Empty);

            // Only a property holding a HotKeyControl gets its text reset.
            if (viewProperty?.GetValue(_view) is HotKeyControl hotkey)
            {
                hotkey.Text = "---";
            }
        }
        private void ResetAllHotkeys(object param)
        {
            // The controls are then re-read from Hotkeys.Default, so they show whatever
            // ResetHotkeys left there.
            HotkeyLine.Instance.ResetHotkeys();
            SetHotkeysState();
        }
    }
}

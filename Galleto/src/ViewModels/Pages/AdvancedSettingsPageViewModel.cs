/*
 * Edits AdvancedSettings, lets the user pick an autosave folder and resets all stored settings.
 * While the folder dialog is open, it pushes true and then false into a modal-state subject
 * supplied through SettingsPageArgs, so observers can tell that a modal dialog is showing.
 * Whenever the shared reset stream emits true, AdvancedSettings reloads its values.
 */
using Galleto.Core;
using Galleto.Models.Settings;
using Galleto.Properties;
using System;
using System.Windows.Forms;

namespace Galleto.ViewModels.Pages
{
    public class AdvancedSettingsPageViewModel : BaseInpc
    {
        public AdvancedSettings AdvancedSettings { get; } = new AdvancedSettings();

        private RelayCommand _resetSettingsCommand, _chooseAutosaveFolderCommand;
        /// <summary>
        /// Taken from SettingsPageArgs and called without a null check, so the args are expected to
        /// carry a subject.
        /// </summary>
        private readonly System.Reactive.Subjects.BehaviorSubject<bool> _modalStateSubject;

        public AdvancedSettingsPageViewModel(SettingsPageArgs args)
        {
            _modalStateSubject = args.ModalStateSubject;
            MainLine.Instance.ResetSettingsObservable.Subscribe((bool reset) =>
            {
                // False emissions are ignored; only true triggers a reload.
                if (!reset) return;
                AdvancedSettings.SettingsUpdate();
            });
        }

        public RelayCommand ResetSettingsCommand
        {
            get
            {
                return _resetSettingsCommand ??
                    (_resetSettingsCommand = new RelayCommand(ResetSettings));
            }
        }

        public RelayCommand ChooseAutosaveFolderCommand
        {
            get
            {
                return _chooseAutosaveFolderCommand ??
                    (_chooseAutosaveFolderCommand = new RelayCommand(ChooseAutosaveFolder));
            }
        }
        private void ChooseAutosaveFolder(object param)
        {
            using (var fbd = new FolderBrowserDialog())
            {
                _modalStateSubject.OnNext(true);

                // The path changes only when the user confirms; a cancelled dialog keeps the
                // previous AutosavePath.
                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    AdvancedSettings.AutosavePath = fbd.SelectedPath;
                }
                _modalStateSubject.OnNext(false);
            }
        }
        private void ResetSettings(object param)
        {
            // Restores the stored application settings to their defaults before asking MainLine to
            // reset the settings window.
            Settings.Default.Reset();
            MainLine.Instance.ResetSettingsWindow();
        }
    }
}

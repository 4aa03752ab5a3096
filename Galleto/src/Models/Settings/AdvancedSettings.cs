/*
 * Advanced settings shown in the UI, each read from and written straight to the persisted
 * application settings.
 */
using System;
using System.IO;
using Galleto.Core;
using Galleto.Properties;

namespace Galleto.Models.Settings
{
    public class AdvancedSettings : BaseInpc
    {
        private bool _autosave;
        private string _autosavePath;
        private string _filenameTemplate;

        /// <summary>
        /// Loads the stored values when the object is created, so bindings see them at once.
        /// </summary>
        public AdvancedSettings()
        {
            SettingsInit();
        }

        public bool Autosave
        {
            get => _autosave;
            set
            {
                // Autosave cannot be switched on while the stored filename template is blank; a
                // message box is shown and the value stays unchanged.
                if (value && string.IsNullOrWhiteSpace(Properties.Settings.Default.AdvancedFilenameTemplate))
                {
                    System.Windows.MessageBox.Show("Mask template cannot be empty");
                    return;
                }

                // Each setter saves the settings file right away.
                SetProperty(ref _autosave, value);
                Properties.Settings.Default.AdvancedAutoSaving = value;
                Properties.Settings.Default.Save();
            }
        }

        public string AutosavePath
        {
            get => _autosavePath;
            set
            {
                SetProperty(ref _autosavePath, value);
                Properties.Settings.Default.AdvancedAutoSavingPath = value;
                Properties.Settings.Default.Save();
            }
        }
        public string FilenameTemplate
        {
            get => _filenameTemplate;
            set
            {
                SetProperty(ref _filenameTemplate, value);
                Properties.Settings.Default.AdvancedFilenameTemplate = value;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Reloads from persisted settings and raises change notifications, so bound controls show
        /// values changed elsewhere.
        /// </summary>
        public void SettingsUpdate()
        {
            SettingsInit();

            OnPropertyChanged(nameof(Autosave));
            OnPropertyChanged(nameof(AutosavePath));
            OnPropertyChanged(nameof(FilenameTemplate));
            OnPropertyChanged("ChooseAutosaveFolder");
        }

        /// <summary>
        /// Fields are set directly to avoid saving on load, except that a missing or nonexistent
        /// autosave folder is replaced with the user's Pictures folder through the setter, which
        /// saves it.
        /// </summary>
        private void SettingsInit()
        {
            _autosave = Properties.Settings.Default.AdvancedAutoSaving;
            _autosavePath = Properties.Settings.Default.AdvancedAutoSavingPath;
            _filenameTemplate = Properties.Settings.Default.AdvancedFilenameTemplate;

            if (string.IsNullOrWhiteSpace(Properties.Settings.Default.AdvancedAutoSavingPath) ||
                !Directory.Exists(Properties.Settings.Default.AdvancedAutoSavingPath))
            {
                AutosavePath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            }
        }
    }
}

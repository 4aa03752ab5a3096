/*
 * Editor settings shown in the UI and persisted whenever they change, except ExternalEditor, which
 * is held only in memory. Loading also creates and saves the list of external editors the first
 * time it is missing.
 */
using System;
using System.IO;
using System.Linq;
using Galleto.Core;
using Galleto.Properties;
using Galleto.Utils;

namespace Galleto.Models.Settings
{
    public class EditorSettings : BaseInpc
    {
        private int _defaultExtension;
        private bool _editorAutosave;
        private bool _closeEditorAfter;
        private string _autosavePath;
        private string _externalEditor;

        public EditorSettings()
        {
            SettingsInit();
        }

        public bool CloseEditorAfter
        {
            get => _closeEditorAfter;
            set
            {
                SetProperty(ref _closeEditorAfter, value);
                Properties.Settings.Default.EditorAutosavingCloseEditorAfterUploadOrSaving = value;
                Properties.Settings.Default.Save();
            }
        }
        public bool EditorAutosave
        {
            get => _editorAutosave;
            set
            {
                SetProperty(ref _editorAutosave, value);
                Properties.Settings.Default.EditorAutosaving = value;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Bound as a position in Enum.GetValues order while stored as the enum's numeric value:
        /// for values A=0, B=2, C=5, a stored 5 reads as 2 and setting 1 stores 2. A stored number
        /// not in the enum reads as -1, and an index out of range makes the setter throw.
        /// </summary>
        public int DefaultExtension
        {
            get => Array.IndexOf(Enum.GetValues(typeof(Extensions)), (Extensions)_defaultExtension);
            set
            {
                var currentExtension = (Extensions)Enum.GetValues(typeof(Extensions)).GetValue(value);
                SetProperty(ref _defaultExtension, (int)currentExtension);
                Properties.Settings.Default.EditorDefaultExtension = (int)currentExtension;
                Properties.Settings.Default.Save();
            }
        }

        public string AutosavePath
        {
            get => _autosavePath;
            set
            {
                SetProperty(ref _autosavePath, value);
                Properties.Settings.Default.EditorAutosavingPath = value;
                Properties.Settings.Default.Save();
            }
        }

        public string ExternalEditor
        {
            get => _externalEditor;
            set => SetProperty(ref _externalEditor, value);
        }

        public void SettingsUpdate()
        {
            SettingsInit();

            OnPropertyChanged(nameof(CloseEditorAfter));
            OnPropertyChanged(nameof(EditorAutosave));
            OnPropertyChanged(nameof(DefaultExtension));
            OnPropertyChanged(nameof(AutosavePath));
            OnPropertyChanged("ChooseAutosaveFolder");
        }

        /// <summary>
        /// Fields are loaded without saving; the Pictures folder fallback goes through the
        /// AutosavePath setter and is saved.
        /// </summary>
        private void SettingsInit()
        {
            _defaultExtension = Properties.Settings.Default.EditorDefaultExtension;
            _editorAutosave = Properties.Settings.Default.EditorAutosaving;
            _closeEditorAfter = Properties.Settings.Default.EditorAutosavingCloseEditorAfterUploadOrSaving;
            _autosavePath = Properties.Settings.Default.EditorAutosavingPath;

            if (string.IsNullOrWhiteSpace(Properties.Settings.Default.EditorAutosavingPath) ||
                !Directory.Exists(Properties.Settings.Default.EditorAutosavingPath))
            {
                AutosavePath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            }

            // The editor list is built only once, from the applications found by
            // ExternalEditorManager, with the first one as the default, or null if none are found.
            if (Properties.Settings.Default.EditorExternalEditorList == null)
            {
                var applications = ExternalEditorManager.GetAllOpenWithApplications().ToList();
                Properties.Settings.Default.EditorExternalEditorList = new InstalledApplicationSettings()
                {
                    DefaultApplication = applications.FirstOrDefault(),
                    Applications = applications
                };
                Properties.Settings.Default.Save();
            }

            // ExternalEditor is null when no default application is set.
            ExternalEditor = Properties.Settings.Default.EditorExternalEditorList.DefaultApplication?.ApplicationName;
        }
    }
}

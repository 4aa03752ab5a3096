using Galleto.Core;
using Galleto.Models;
using Galleto.Properties;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Galleto.ViewModels
{
    /// <summary>
    /// View model of the external editor chooser: the stored program list, a program picked from
    /// disk, and the choice saved as the default editor.
    /// </summary>
    public class ChoseEditorDialogViewModel : BaseInpc
    {
        private readonly Window _dialog;
        private InstalledApplication _selectedApplication;
        private RelayCommand _browseCommand, _chooseCommand;

        public ChoseEditorDialogViewModel(Window dialog)
        {
            _dialog = dialog;

            var editorList = Settings.Default.EditorExternalEditorList;

            Applications = new ObservableCollection<InstalledApplication>(
                editorList?.Applications ?? new List<InstalledApplication>());

            // The stored default is a separate copy of its list entry: it is found again by path.
            _selectedApplication = Applications.FirstOrDefault(application =>
                application.ApplicationPath == editorList?.DefaultApplication?.ApplicationPath);
        }

        public ObservableCollection<InstalledApplication> Applications { get; }

        public InstalledApplication SelectedApplication
        {
            get => _selectedApplication;
            set => SetProperty(ref _selectedApplication, value);
        }

        /// <summary>
        /// Adds a program picked from disk to the list (once) and selects it.
        /// </summary>
        public RelayCommand BrowseCommand
        {
            get
            {
                return _browseCommand ??
                    (_browseCommand = new RelayCommand(Browse));
            }
        }

        /// <summary>
        /// Stores the list with the selected program as default and closes the dialog with true.
        /// </summary>
        public RelayCommand ChooseCommand
        {
            get
            {
                return _chooseCommand ??
                    (_chooseCommand = new RelayCommand(Choose, _ => SelectedApplication != null));
            }
        }

        private void Browse(object param)
        {
            var openFileDialog = new OpenFileDialog
            {
                Filter = Localization.Localization.SettingsExeFilter
            };

            if (openFileDialog.ShowDialog(_dialog) != true) return;

            var application = Applications.FirstOrDefault(a => a.ApplicationPath == openFileDialog.FileName);

            if (application == null)
            {
                application = new InstalledApplication(openFileDialog.FileName);
                Applications.Add(application);
            }

            SelectedApplication = application;
        }

        private void Choose(object param)
        {
            Settings.Default.EditorExternalEditorList = new InstalledApplicationSettings
            {
                Applications = Applications.ToList(),
                DefaultApplication = SelectedApplication
            };
            Settings.Default.Save();

            _dialog.DialogResult = true;
        }
    }
}

/*
 * Edits EditorSettings, picks an autosave folder and opens a dialog for choosing the external
 * editor. Both dialogs are bracketed by a true push and a false push into the shared modal-state
 * subject. These pushes are skipped when no subject was supplied. A true emission on the reset
 * stream reloads EditorSettings.
 */
using Galleto.Core;
using Galleto.Models.Interfaces.Base;
using Galleto.Models.Settings;
using Galleto.Properties;
using Galleto.Views;
using System;
using System.Windows;
using System.Windows.Forms;

namespace Galleto.ViewModels.Pages
{
    public class EditorSettingsPageViewModel : BaseInpc
    {
        public EditorSettings EditorSettings { get; } = new EditorSettings();

        /// <summary>
        /// The page's view. The editor dialog opens only when the view is a Window, which then
        /// becomes the dialog's owner.
        /// </summary>
        private readonly IView _view;
        private RelayCommand _chooseAutosaveFolderCommand, _openApplicationsDialogCommand;
        private readonly System.Reactive.Subjects.BehaviorSubject<bool> _modalStateSubject;

        public EditorSettingsPageViewModel(SettingsPageArgs args)
        {
            _view = args.View;
            _modalStateSubject = args.ModalStateSubject;
            MainLine.Instance.ResetSettingsObservable.Subscribe((bool reset) =>
            {
                if (!reset) return;
                EditorSettings.SettingsUpdate();
            });
        }

        public RelayCommand ChooseAutosaveFolderCommand
        {
            get
            {
                return _chooseAutosaveFolderCommand ??
                    (_chooseAutosaveFolderCommand = new RelayCommand(ChooseAutosaveFolder));
            }
        }

        public RelayCommand OpenApplicationDialogCommand
        {
            get
            {
                return _openApplicationsDialogCommand ??
                    (_openApplicationsDialogCommand = new RelayCommand(OpenApplicationDialog));
            }
        }

        private void ChooseAutosaveFolder(object param)
        {
            using (var fbd = new FolderBrowserDialog())
            {
                _modalStateSubject?.OnNext(true);

                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    EditorSettings.AutosavePath = fbd.SelectedPath;
                }
                _modalStateSubject?.OnNext(false);
            }
        }

        private void OpenApplicationDialog(object param)
        {
            // Without a Window to own the dialog, the command does nothing and pushes no modal
            // state.
            if (!(_view is Window window)) return;

            _modalStateSubject?.OnNext(true);

            var choseEditorDialog = new ChoseEditorDialog
            {
                Owner = window
            };

            // ShowDialog returns a nullable bool and only an explicit true counts, so closing or
            // cancelling leaves ExternalEditor unchanged.
            if (choseEditorDialog.ShowDialog() == true)
            {
                // The name is read from the default application in the stored editor list, not
                // from the dialog object.
                EditorSettings.ExternalEditor = Settings.Default.EditorExternalEditorList.DefaultApplication.ApplicationName;
            }

            _modalStateSubject?.OnNext(false);
        }
    }
}

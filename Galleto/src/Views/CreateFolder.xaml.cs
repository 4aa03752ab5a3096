/*
 * Runs a dialog for creating a folder that binds to its own properties. Every change to FolderName
 * is validated, which sets Error and FormValidStatus. The create command can execute only while
 * FormValidStatus is true. Creating waits for the server call, then closes the window on success
 * or shows a connection error and stays open.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using Galleto.Annotations;
using Galleto.Core;
using Galleto.Localization;
using Galleto.Utils;

namespace Galleto.Views
{
    /// <summary>
    /// Interaction logic for CreateFolder.xaml
    /// </summary>
    public partial class CreateFolder : INotifyPropertyChanged
    {
        private RelayCommand _createFolderCommand;
        private RelayCommand _closeCommand;
        private RelayCommand _moveCommand;
        private string _folderName;
        private string _error;
        private bool _formValidStatus;

        public CreateFolder()
        {
            InitializeComponent();
            // Bindings in the markup resolve against this window's own properties and commands.
            DataContext = this;
            NameTextBox.Focus();
        }


        public string FolderName
        {
            get { return _folderName; }
            set
            {
                _folderName = value;
                OnPropertyChanged("FolderName");
                // Validation runs on every assignment, so Error always reflects the latest name.
                ValidateForm();
            }
        }

        public string Error
        {
            get { return _error; }
            set
            {
                _error = value;
                OnPropertyChanged("Error");
            }
        }

        public bool FormValidStatus
        {
            get { return _formValidStatus; }
            set
            {
                _formValidStatus = value;
                OnPropertyChanged("FormValidStatus");
            }
        }

        public RelayCommand CreateFolderCommand
        {
            get
            {
                return _createFolderCommand ?? (_createFolderCommand = new RelayCommand(CreateNewFolder,
                           param => FormValidStatus));
            }
        }

        public RelayCommand MoveCommand
        {
            get { return _moveCommand ?? (_moveCommand = new RelayCommand(MoveWindow)); }
        }

        public RelayCommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new RelayCommand(CloseWindow)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The checks run in order and the first failure wins. For example, "   " passes both
        /// length checks and fails as whitespace-only, "a.b" fails on the dot in the symbol set,
        /// and "Photos 2" passes with an empty Error. A null FolderName would throw at the first
        /// Length read.
        /// </summary>
        private void ValidateForm()
        {
            var whiteSpaceRegex = new Regex(@"^\s*$");
            var symbolRegex = new Regex(@"[\$&\+,:;=\?@#\`\""~№|'<>\.\^\*\(\)\%\!]");

            if (FolderName.Length < 1)
            {
                Error = Galleto.Localization.Localization.ForlderFormEmpty;
                FormValidStatus = false;
                return;
            }

            // The limit counts characters: 50 is accepted and 51 is rejected.
            if (FolderName.Length > 50)
            {
                Error = Galleto.Localization.Localization.ForlderForm50Length;
                FormValidStatus = false;
                return;
            }

            if (whiteSpaceRegex.IsMatch(FolderName))
            {
                Error = Galleto.Localization.Localization.FolderFormWhitespaceOnly;
                FormValidStatus = false;
                return;
            }

            if (symbolRegex.IsMatch(FolderName))
            {
                Error = Galleto.Localization.Localization.FolderFormSpecialChar;
                FormValidStatus = false;
                return;
            }

            // Resetting Error clears any message left by an earlier invalid name.
            Error = "";
            FormValidStatus = true;
        }

        private void CreateNewFolder(object param)
        {
            // Reading Result blocks the UI thread until the server answers; on false the window
            // stays open so the user can retry.
            if (!ConnectionManager.CreateFolder(FolderName).Result)
            {
                Error = Galleto.Localization.Localization.CreateFolderConnectionError;
                return;
            }

            Close();
        }

        private void CloseWindow(object param)
        {
            Close();
        }

        private void MoveWindow(object param)
        {
            // DragMove works only while the left mouse button is pressed, so this command must be
            // invoked from a mouse-down.
            DragMove();
        }
    }
}

using Galleto.Core;
using Galleto.ExtensionsMethods;
using Galleto.Models;
using Galleto.Models.Interfaces;
using Galleto.Properties;
using Galleto.Utils;
using DrawingSystem.Controllers;
using DrawingSystem.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Galleto.ViewModels
{
    /// <summary>
    /// Drives the screenshot editor: the drawing jobs go to DrawingSystem's facade, the result is
    /// copied, saved, uploaded or handed to the external editor.
    /// </summary>
    public class ScreenshotEditorViewModel : BaseInpc
    {
        private readonly IScreenEditorView _view;
        private readonly ScreenshotTransition _transition;
        private readonly DrawingControllerFacade _drawingController;
        private readonly string _fileName;
        private Color _selectedColor;
        private int _thickness;
        private bool _shadowEnabled;
        private bool _waitingForSnap;
        private WindowState _stateBeforeSnap;

        private RelayCommand _selectToolCommand, _undoCommand, _redoCommand, _rotateLeftCommand, _rotateRightCommand,
            _zoomInCommand, _zoomOutCommand, _zoomResetCommand, _copyCommand, _saveCommand, _saveAsCommand,
            _uploadCommand, _externalEditorCommand, _newSnapCommand;

        public ScreenshotEditorViewModel(IScreenEditorView view, ScreenshotTransition transition)
        {
            _view = view;
            _transition = transition;

            // Saved and uploaded files take the name without its image extension; the helpers add
            // the extension of the Editor settings.
            var name = Path.GetFileName(transition.FileName ?? string.Empty);
            var extension = Path.GetExtension(name).ToLowerInvariant();
            _fileName = extension == ".png" || extension == ".jpg" || extension == ".jpeg"
                ? Path.GetFileNameWithoutExtension(name)
                : name;

            _drawingController = new DrawingControllerFacade(_view.DrawingArea, _view.Overlay);
            _selectedColor = (_drawingController.StrokeBrush as SolidColorBrush)?.Color ?? Colors.Red;
            _thickness = _drawingController.StrokeThickness;
            _shadowEnabled = _drawingController.ShadowEnabled;

            // A selected entity reports its own colour, thickness and shadow.
            _drawingController.ColorChanged += color => SelectedColor = color;
            _drawingController.ThicknessChanged += thickness => Thickness = thickness;
            _drawingController.ShadowModeChanged += state => ShadowEnabled = state;

            // Crop and scale leave their mode themselves once applied; the toolbar goes back to
            // the drawing tool.
            _drawingController.DrawingCropped += () => CheckToolButton(_drawingController.ActiveTool.ToString());
            _drawingController.DrawingScaled += () => CheckToolButton(_drawingController.ActiveTool.ToString());

            Folders.FolderHashObservable.Subscribe(folderHash => UploadImage(folderHash).FireAndForgetSafeAsync());
            Folders.UpdateFolders().FireAndForgetSafeAsync();
        }

        #region Properties

        public string FileName => _transition.FileName;

        /// <summary>
        /// Cloud folders menu: create folder, then one item per folder that uploads into it.
        /// </summary>
        public Folders Folders { get; } = new Folders();

        public IEnumerable<Color> Palette { get; } = new[]
        {
            Colors.Red, Colors.Orange, Colors.Yellow, Colors.LimeGreen, Colors.DodgerBlue, Colors.Black, Colors.White
        };

        public Color SelectedColor
        {
            get => _selectedColor;
            set
            {
                SetProperty(ref _selectedColor, value);
                _drawingController.StrokeBrush = new SolidColorBrush(value);
            }
        }

        public int Thickness
        {
            get => _thickness;
            set
            {
                SetProperty(ref _thickness, value);
                _drawingController.StrokeThickness = value;
            }
        }

        public bool ShadowEnabled
        {
            get => _shadowEnabled;
            set
            {
                SetProperty(ref _shadowEnabled, value);
                _drawingController.ShadowEnabled = value;
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Parameter: an EntityType name, or CROP or SCALE for those modes.
        /// </summary>
        public RelayCommand SelectToolCommand => _selectToolCommand ?? (_selectToolCommand = new RelayCommand(SelectTool));
        public RelayCommand UndoCommand => _undoCommand ?? (_undoCommand = new RelayCommand(_ => _drawingController.UndoAction()));
        public RelayCommand RedoCommand => _redoCommand ?? (_redoCommand = new RelayCommand(_ => _drawingController.RedoAction()));
        public RelayCommand RotateLeftCommand => _rotateLeftCommand ?? (_rotateLeftCommand = new RelayCommand(_ => _drawingController.RotateLeft()));
        public RelayCommand RotateRightCommand => _rotateRightCommand ?? (_rotateRightCommand = new RelayCommand(_ => _drawingController.RotateRight()));
        public RelayCommand ZoomInCommand => _zoomInCommand ?? (_zoomInCommand = new RelayCommand(_ => Zoom(1)));
        public RelayCommand ZoomOutCommand => _zoomOutCommand ?? (_zoomOutCommand = new RelayCommand(_ => Zoom(-1)));
        public RelayCommand ZoomResetCommand => _zoomResetCommand ?? (_zoomResetCommand = new RelayCommand(_ => _drawingController.ResetZoom(true)));
        public RelayCommand CopyCommand => _copyCommand ?? (_copyCommand = new RelayCommand(Copy));
        public RelayCommand SaveCommand => _saveCommand ?? (_saveCommand = new RelayCommand(Save));
        public RelayCommand SaveAsCommand => _saveAsCommand ?? (_saveAsCommand = new RelayCommand(_ => GetResult().SaveAsDialog()));
        public RelayCommand UploadCommand => _uploadCommand ?? (_uploadCommand = new RelayCommand(_ => UploadImage(string.Empty).FireAndForgetSafeAsync()));
        /// <summary>
        /// Available once an external editor is chosen in the Editor settings.
        /// </summary>
        public RelayCommand ExternalEditorCommand => _externalEditorCommand ?? (_externalEditorCommand = new RelayCommand(OpenInExternalEditor,
            _ => Settings.Default.EditorExternalEditorList?.DefaultApplication != null));
        public RelayCommand NewSnapCommand => _newSnapCommand ?? (_newSnapCommand = new RelayCommand(NewSnap));

        #endregion

        #region Methods

        /// <summary>
        /// Loads the transition's image, or its file when the image is null. Called once the view
        /// is loaded, as the library sizes the canvas against the scroll viewer.
        /// </summary>
        public void LoadImage()
        {
            if (_transition.Source != null)
            {
                _drawingController.LoadImage(_transition.Source);
            }
            else
            {
                _drawingController.LoadImage(_transition.FileName);
            }
        }

        /// <summary>
        /// A new snap taken for this editor (ScreenshotLine.SetEditor): added below the drawing as
        /// an image, and the editor is shown again.
        /// </summary>
        public void ReceiveSnap(ScreenshotTransition transition)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                _waitingForSnap = false;
                if (transition?.Source != null)
                {
                    _drawingController.AddImage(transition.Source);
                }

                _view.Show();
                _view.WindowState = _stateBeforeSnap;
                (_view as Window)?.Activate();
            }));
        }

        public void HandleKeyPress(KeyEventArgs e)
        {
            _drawingController.HandleKeyPress(e);
        }

        public void HandleKeyRelease(KeyEventArgs e)
        {
            _drawingController.HandleKeyRelease(e);
        }

        public void Zoom(double delta)
        {
            _drawingController.ZoomImage(delta);
        }

        /// <summary>
        /// Clears a snap request still pending when the editor closes, so the next capture opens
        /// its own editor.
        /// </summary>
        public void Closed()
        {
            if (_waitingForSnap)
            {
                ScreenshotLine.Instance.SetEditor(null);
            }
        }

        private void SelectTool(object param)
        {
            var tool = param as string;
            CheckToolButton(tool);

            switch (tool)
            {
                case "CROP":
                    _drawingController.LeaveScaleMode();
                    _drawingController.EnterCropMode();
                    return;
                case "SCALE":
                    _drawingController.LeaveCropMode();
                    _drawingController.EnterScaleMode();
                    return;
            }

            _drawingController.LeaveCropMode();
            _drawingController.LeaveScaleMode();
            if (Enum.TryParse(tool, out EntityType entityType))
            {
                _drawingController.ActiveTool = entityType;
            }
        }

        /// <summary>
        /// The toolbar toggles act as one group: only the button of the given tool stays checked.
        /// </summary>
        private void CheckToolButton(string tool)
        {
            foreach (var button in _view.ToolbarButtons)
            {
                button.IsChecked = Equals(button.CommandParameter, tool);
            }
        }

        /// <summary>
        /// The whole drawing with its entities, under the name of the edited image.
        /// </summary>
        private ScreenshotTransition GetResult()
        {
            return new ScreenshotTransition
            {
                Source = _drawingController.GetTrimmedBitmapData(),
                FileName = _fileName
            };
        }

        private void Copy(object param)
        {
            DrawingSystem.Utils.ClipboardHelper.PutImage(_drawingController.GetTrimmedBitmapData());
        }

        /// <summary>
        /// With autosaving on, the image goes straight into the autosave folder; otherwise, or when
        /// that folder is missing, the save dialog asks where.
        /// </summary>
        private void Save(object param)
        {
            var result = GetResult();

            if (Settings.Default.EditorAutosaving &&
                !string.IsNullOrEmpty(result.Save(Settings.Default.EditorAutosavingPath)))
            {
                UsageStatisticsAdapter.GetInstance().SendMessage(AppAction.APP_SCREEN_SAVED);
                if (!Settings.Default.InterfaceHideNotificationAboutSuccessfulAction)
                {
                    Notifications.Instance.SetNotification(string.Format(Localization.Localization.EditorImageSaved,
                        Settings.Default.EditorAutosavingPath));
                }

                CloseAfterUploadOrSaving();
                return;
            }

            result.SaveAsDialog();
        }

        /// <summary>
        /// Uploads through a temporary file; an empty folder hash uploads outside any folder. Not
        /// signed in, or when the upload fails, MainLine tells so and the editor stays open.
        /// </summary>
        private async Task UploadImage(string folderHash)
        {
            var filePath = GetResult().SaveToTemp();
            if (string.IsNullOrEmpty(filePath)) return;

            if (await MainLine.Instance.UploadImageByFilePath(filePath, folderHash))
            {
                CloseAfterUploadOrSaving();
            }
        }

        /// <summary>
        /// The drawing is written to the temp folder (a stale copy removed first) and opened in
        /// the default external editor of the Editor settings.
        /// </summary>
        private void OpenInExternalEditor(object param)
        {
            var result = GetResult();
            result.ClearTemp();
            result.Source.OpenInExternalEditor(Path.GetTempPath(), _fileName);
        }

        /// <summary>
        /// The editor is minimized out of the picture before the screen is copied; the capture
        /// window hands the snap back through ReceiveSnap.
        /// </summary>
        private void NewSnap(object param)
        {
            _stateBeforeSnap = _view.WindowState == WindowState.Minimized ? WindowState.Normal : _view.WindowState;
            _view.WindowState = WindowState.Minimized;
            _waitingForSnap = true;

            Task.Run(() =>
            {
                Thread.Sleep(300);
                ScreenshotLine.Instance.SetEditor(this);
            });
        }

        private void CloseAfterUploadOrSaving()
        {
            if (Settings.Default.EditorAutosavingCloseEditorAfterUploadOrSaving)
            {
                _view.Close();
            }
        }

        #endregion
    }
}

/*
 * Window of the screenshot editor that gives its view model, through IScreenEditorView, the
 * toolbar toggle buttons, the zoom transform, the scroll viewer and the drawing and overlay
 * canvases. The window is centred once its handle exists, and the image is loaded once the window
 * has loaded. Key, wheel, folder-menu and close events are handed on to the view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Galleto.ExtensionsMethods;
using Galleto.Models;
using Galleto.Models.Interfaces;
using Galleto.ViewModels;

namespace Galleto.Views
{
    /// <summary>
    /// Interaction logic for ScreenshotEditor.xaml
    /// </summary>
    public partial class ScreenshotEditor : IScreenEditorView
    {
        private readonly ScreenshotEditorViewModel _viewModel;

        public ScreenshotEditor(ScreenshotTransition transition)
        {
            InitializeComponent();

            _viewModel = new ScreenshotEditorViewModel(this, transition);
            DataContext = _viewModel;
        }

        /// <summary>
        /// Only the ToggleButton items of the toolbar are enumerated, and they are read again on
        /// each enumeration.
        /// </summary>
        public IEnumerable<ToggleButton> ToolbarButtons => ToolsBar.Items.OfType<ToggleButton>();

        public ScaleTransform GridScale => EditorGridScale;

        public ScrollViewer ScrollViewerElement => EditorScrollViewer;

        public Canvas DrawingArea => DrawingCanvas;

        public Canvas Overlay => OverlayCanvas;

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            // SourceInitialized comes before Loaded, so the window is already centred when the
            // image is loaded.
            this.MoveToCenter();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _viewModel.LoadImage();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Preview events tunnel, so the view model sees keys before the focused control does.
            _viewModel.HandleKeyPress(e);
        }

        private void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            _viewModel.HandleKeyRelease(e);
        }

        /// <summary>
        /// Ctrl + wheel zooms the drawing instead of scrolling it.
        /// </summary>
        private void EditorScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The check needs Control alone: Ctrl+Shift plus the wheel scrolls as usual.
            if (Keyboard.Modifiers != ModifierKeys.Control) return;

            _viewModel.Zoom(e.Delta);
            // Handling the event stops the scroll viewer from also scrolling by the same wheel
            // turn.
            e.Handled = true;
        }

        private void FoldersMenu_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            // The folder list is refreshed each time the submenu opens, without waiting for it to
            // finish.
            _viewModel.Folders.UpdateFolders().FireAndForgetSafeAsync();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            _viewModel.Closed();
        }
    }
}

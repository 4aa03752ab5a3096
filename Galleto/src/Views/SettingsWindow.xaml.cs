using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Galleto.Models.Interfaces;
using Galleto.ViewModels;

namespace Galleto.Views
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : ISettingsView
    {
        private readonly SettingsWindowViewModel _viewModel;

        public SettingsWindow()
        {
            InitializeComponent();

            _viewModel = new SettingsWindowViewModel(this);
            DataContext = _viewModel;
        }

        public Frame SettingsActivePage => ActivePageFrame;

        public Grid ButtonsGrid => PageButtonsGrid;

        /// <summary>
        /// Shows and activates the window on the named page ("Account", "General", "Interface",
        /// "Hotkeys", "Editor", "Video", "Advanced"); null opens the first page.
        /// </summary>
        public void OpenPage(string pageName)
        {
            _viewModel.OpenPage(pageName);

            Show();

            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }

            Activate();
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            // A dialog opened by a page takes the focus from the window, which stays until the
            // dialog is closed.
            if (_viewModel.ModalState) return;

            Hide();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // MainLine and VideoLine hold this one instance for the whole run: closing hides it.
            e.Cancel = true;
            Hide();
        }
    }
}

/*
 * A single lazily created window hosts the tray context menu, bound to a ContextViewModel. Each
 * ShowContext call reloads the recent-uploads submenu, then shows and activates the window and
 * opens the menu. Losing focus hides it, and closing is cancelled, so the same instance is reused
 * every time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Galleto.Core;
using Galleto.Models;
using Galleto.ViewModels;

namespace Galleto.Views
{
    /// <summary>
    /// Interaction logic for Context.xaml
    /// </summary>
    public partial class Context
    {
        private static Context _instance;

        public static Context Instance
        {
            get { return _instance ?? (_instance = new Context()); }
        }

        private Context()
        {
            InitializeComponent();

            DataContext = new ContextViewModel();
            ContextMenu.DataContext = DataContext;
        }

        public void ShowContext()
        {
            // A fresh list is read on each show, so uploads made since the last opening appear.
            ImagesMenuItem.ItemsSource = new LastUploadFiles().List;
            _instance.Show();
            _instance.Activate();
            ContextMenu.IsOpen = true;
        }

        public void HideContext()
        {
            _instance.Hide();
            ContextMenu.IsOpen = false;
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            ContextMenu.IsOpen = false;
            _instance.Hide();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }
    }
}

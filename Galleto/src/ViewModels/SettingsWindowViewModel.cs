using Galleto.Core;
using Galleto.Models.Interfaces;
using Galleto.Models.Settings;
using Galleto.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Controls;

namespace Galleto.ViewModels
{
    /// <summary>
    /// View model of the settings window: builds each page once, shows the requested one in the
    /// view's frame and knows whether a page has a dialog open.
    /// </summary>
    public class SettingsWindowViewModel : BaseInpc
    {
        /// <summary>
        /// Page names in the order of the buttons; the first one opens when no name is given.
        /// </summary>
        private static readonly string[] PageNames =
            { "Account", "General", "Interface", "Hotkeys", "Editor", "Video", "Advanced" };

        private readonly ISettingsView _view;
        private readonly BehaviorSubject<bool> _modalStateSubject = new BehaviorSubject<bool>(false);
        private readonly Dictionary<string, Page> _pages = new Dictionary<string, Page>();
        private RelayCommand _openPageCommand;

        public SettingsWindowViewModel(ISettingsView view)
        {
            _view = view;

            // The window is created while the application starts, before the lines are set up;
            // the pages (whose settings also bring the Startup shortcut, the Explorer verb and the
            // editor list in line on load) are built right after.
            Application.Current.Dispatcher.BeginInvoke(new Action(CreatePages));
        }

        /// <summary>
        /// True while a page shows a dialog (folder picker, editor chooser).
        /// </summary>
        public bool ModalState => _modalStateSubject.Value;

        public RelayCommand OpenPageCommand
        {
            get
            {
                return _openPageCommand ??
                    (_openPageCommand = new RelayCommand(param => OpenPage(param as string)));
            }
        }

        /// <summary>
        /// Shows the named page in the frame and marks its button; null shows the first page.
        /// </summary>
        public void OpenPage(string pageName)
        {
            CreatePages();

            var name = pageName ?? PageNames[0];

            _view.SettingsActivePage.Navigate(_pages[name]);

            foreach (var button in _view.ButtonsGrid.Children.OfType<Button>())
            {
                button.FontWeight = Equals(button.CommandParameter, name) ? FontWeights.Bold : FontWeights.Normal;
            }
        }

        private void CreatePages()
        {
            foreach (var name in PageNames.Where(name => !_pages.ContainsKey(name)))
            {
                _pages[name] = CreatePage(name, new SettingsPageArgs
                {
                    View = _view,
                    ModalStateSubject = _modalStateSubject
                });
            }
        }

        private static Page CreatePage(string name, SettingsPageArgs args)
        {
            switch (name)
            {
                case "Account":
                    return new AccountSettingsPage(args);
                case "General":
                    return new GeneralSettingsPage(args);
                case "Interface":
                    return new InterfaceSettingsPage(args);
                case "Hotkeys":
                    return new HotkeysSettingsPage(args);
                case "Editor":
                    return new EditorSettingsPage(args);
                case "Video":
                    return new VideoSettingsPage(args);
                case "Advanced":
                    return new AdvancedSettingsPage(args);
                default:
                    throw new ArgumentOutOfRangeException(nameof(name), name, "Unknown settings page");
            }
        }
    }
}

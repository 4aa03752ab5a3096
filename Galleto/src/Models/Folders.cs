/*
 * Builds the menu items shown in a folder menu and publishes the hash of whichever folder the user
 * picks. The constructor sets the localization culture from settings and fills FoldersBinding with
 * a default item that opens a CreateFolder dialog. UpdateFolders fetches the folder list when
 * requests are allowed, then rebuilds the items as one of three things: an offline notice, a
 * log-in item, or the default item followed by one item per folder. Clicking a folder item sends
 * that folder's hash to subscribers of FolderHashObservable.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Galleto.ExtensionsMethods;
using Galleto.Controls;
using Galleto.Core;
using Galleto.Properties;
using Galleto.Utils.FeatureProviders;
using Galleto.Utils;
using Galleto.Models.ApiModels;
using Galleto.Views;
using WPFLocalizeExtension.Engine;
using Clipboard = System.Windows.Clipboard;

namespace Galleto.Models
{
    public class Folders : BaseInpc
    {
        private RelayCommand _toggleCreateFolderCommand;

        /// <summary>
        /// Last fetched folder list. It is null until a fetch completes, and it keeps its earlier
        /// value when UpdateFolders skips the request.
        /// </summary>
        private System.Collections.Generic.IEnumerable<Folder> _folderList;

        private ObservableCollection<FrameworkElement> _foldersBinding = new ObservableCollection<FrameworkElement>();
        /// <summary>
        /// The same item instances are added again on every rebuild, so the add-folder item keeps
        /// its icon and command.
        /// </summary>
        private readonly IEnumerable<FrameworkElement> _defaultElements;
        /// <summary>
        /// Emits folder hashes from UploadImage; outside code only sees it through
        /// FolderHashObservable.
        /// </summary>
        private readonly System.Reactive.Subjects.Subject<string> _folderHashSubject = new System.Reactive.Subjects.Subject<string>();

        public Folders()
        {
            LocalizeDictionary.Instance.SetCurrentThreadCulture = true;
            // The culture must be set before _defaultElements is built, because the header text is
            // looked up in this culture.
            LocalizeDictionary.Instance.Culture = new System.Globalization.CultureInfo(Properties.Settings.Default.InterfaceLanguage);

            _defaultElements = new List<FrameworkElement>
            {
                new MenuItem
                {
                    Header = LocalizeDictionary.Instance.GetLocalizedObject("AddFolder",
                        null, LocalizeDictionary.Instance.Culture).ToString(),
                    Icon = new Image
                    {
                        Source = Resources.AddFolder.ToBitmapSource(),
                        Width = 25,
                        Height = 20
                    },
                    MinWidth = 200,
                    Command = ToggleCreateFolderCommand
                }
            };

            foreach (FrameworkElement defaultElement in _defaultElements)
            {
                FoldersBinding.Add(defaultElement);
            }
        }


        public System.IObservable<string> FolderHashObservable
        {
            // AsObservable hides the Subject, so subscribers can listen but cannot push values
            // themselves.
            get { return System.Reactive.Linq.Observable.AsObservable(_folderHashSubject); }
        }

        private RelayCommand ToggleCreateFolderCommand
        {
            get
            {
                // Created on first access and then cached, so every read returns the same command.
                return _toggleCreateFolderCommand ?? (_toggleCreateFolderCommand = new RelayCommand(ToggleCreateFolder));
            }
        }

        public ObservableCollection<FrameworkElement> FoldersBinding
        {
            get
            {
                return _foldersBinding;
            }
            set
            {
                SetProperty(ref _foldersBinding, value);
            }
        }

        /// <summary>
        /// The view is rebuilt even when the request is not allowed, using whatever list was
        /// fetched before.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateFolders()
        {
            if (RequestAndNetworkHelper.IsRequestAllowed())
            {
                _folderList = await ConnectionManager.GetFolderList();
            }

            UpdateFoldersView();
        }

        private void UpdateFoldersView()
        {
            // Cleared first because each branch below adds its own full set of items.
            FoldersBinding.Clear();

            // The offline item's CanExecute always returns false, so the item shows as disabled
            // and its OpenSettings action does not run from a click.
            if (!RequestAndNetworkHelper.IsInternetAvailable())
            {
                FoldersBinding.Add(new MenuItem
                {
                    Header = LocalizeDictionary.Instance.GetLocalizedObject("CheckInternetConnectionAlert",
                                     null, LocalizeDictionary.Instance.Culture).ToString(),
                    Command = new RelayCommand(param =>
                    {
                        MainLine.Instance.OpenSettings("Account");
                    },
                        _ => false),
                    MinWidth = 200,
                    Focusable = false
                });
            }
            else
            {
                // A UserId of 0 is treated as not logged in, and the item opens the Account
                // settings page instead of listing folders.
                if (Account.Default.UserId == 0)
                {
                    FoldersBinding.Add(new MenuItem
                    {
                        Header =
                            LocalizeDictionary.Instance.GetLocalizedObject("LogInButton", null,
                                LocalizeDictionary.Instance.Culture).ToString(),
                        Command = new RelayCommand(param =>
                        {
                            MainLine.Instance.OpenSettings("Account");
                        }),
                        MinWidth = 200,
                        Focusable = false
                    });
                }
                else
                {
                    foreach (FrameworkElement defaultElement in _defaultElements)
                    {
                        FoldersBinding.Add(defaultElement);
                    }

                    // With no list fetched yet, only the default add-folder item is shown.
                    if (_folderList == null)
                    {
                        return;
                    }
                    foreach (Folder folder in _folderList)
                    {
                        // CommandParameter carries folder.Hash, which UploadImage receives when
                        // this item is clicked.
                        FoldersBinding.Add(new MenuItem()
                        {
                            Icon = new Image()
                            {
                                Source = Resources.FolderIco.ToBitmapSource()
                            },
                            Header = folder.Name,
                            Command = new RelayCommand(UploadImage),
                            MinWidth = 200,
                            Focusable = false,
                            CommandParameter = folder.Hash,
                        });
                    }
                }
            }
        }

        private static void ToggleCreateFolder(object param)
        {
            // ShowDialog blocks until the CreateFolder window is closed.
            new CreateFolder().ShowDialog();
        }

        private void UploadImage(object param)
        {
            // Any parameter that is not a string is ignored, and nothing is emitted.
            if (param is string folderHash)
            {
                _folderHashSubject.OnNext(folderHash);
            }

        }
    }
}

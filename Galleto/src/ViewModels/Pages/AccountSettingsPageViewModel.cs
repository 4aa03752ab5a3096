/*
 * Mirrors the signed-in user from the shared MainLine user stream into AccountSettings, and offers
 * commands to log out, start an email login and open the storage page. Each user update is queued
 * onto the UI dispatcher before the bound settings change. The commands are created on first
 * access and reused afterwards.
 */
using Galleto.Core;
using Galleto.Models.ApiModels;
using Galleto.Models.Settings;
using System;
using System.Diagnostics;
using System.Reactive;
using System.Windows;

namespace Galleto.ViewModels.Pages
{
    public class AccountSettingsPageViewModel : BaseInpc
    {
        public AccountSettings AccountSettings { get; } = new AccountSettings();
        public const string OpenStorageUrlString = "https://api.screenstore.example/list/";
        public string LoginByEmailUriString = "https://api.screenstore.example/list/?app-auth";

        private readonly MainLine _mainLine;
        private RelayCommand _openStorageCommand;
        private RelayCommand _logoutCommand;
        private RelayCommand _loginByEmailCommand;

        public AccountSettingsPageViewModel()
        {
            _mainLine = MainLine.Instance;
            _mainLine.UserObservable.Subscribe((User user) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // A user with a nonzero Id counts as signed in. Its Id, name and email are
                    // copied field by field into the existing User object. A null user or an Id of
                    // 0 only clears the Authorized flag.
                    if (user != null && user?.Id != 0)
                    {
                        AccountSettings.Authorized = true;
                        AccountSettings.User.Id = user.Id;
                        AccountSettings.User.Name = user?.Name;
                        AccountSettings.User.Email = user?.Email;
                    }
                    else
                    {
                        AccountSettings.Authorized = false;
                    }
                }));
            });
        }

        public RelayCommand LogoutCommand
        {
            get
            {
                // The ?? assignment builds the command on the first get and returns that same
                // instance afterwards, so bindings always see one stable command.
                return _logoutCommand ??
                    (_logoutCommand = new RelayCommand(Logout));
            }
        }

        public RelayCommand LoginByEmailCommand
        {
            get
            {
                return _loginByEmailCommand ??
                    (_loginByEmailCommand = new RelayCommand(LoginByEmail));
            }
        }

        public RelayCommand OpenStorageCommand
        {
            get
            {
                return _openStorageCommand ??
                    (_openStorageCommand = new RelayCommand(OpenStorage));
            }
        }

        private void Logout(object param)
        {
            _mainLine.Logout();
        }

        private void LoginByEmail(object param)
        {
            // The command parameter must be a non-blank string holding the email; any other
            // parameter does nothing.
            if (!(param is string email)) return;
            if (string.IsNullOrWhiteSpace(email)) return;

            Process.Start(LoginByEmailUriString + "=" + Uri.EscapeDataString(email));
        }

        private void OpenStorage(object param)
        {
            Process.Start(OpenStorageUrlString);
        }
    }
}

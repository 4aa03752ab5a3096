/*
 * Exposes general options as bindable properties backed by the application's Properties.Settings
 * store. SettingsInit copies the stored values into private fields, both on construction and in
 * SettingsUpdate, and then brings the Startup shortcut in line with the stored value. Each setter
 * writes its new value to the store and saves it immediately. The two enum-backed properties
 * translate between a list position and the stored enum value. Changing LaunchAtStartup also
 * creates or deletes a shortcut in the user's Startup folder through ManageStartupAction.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Galleto.Core;
using Galleto.Properties;

namespace Galleto.Models.Settings
{
    /// <summary>
    /// General options; the boolean setters ignore unchanged values, so they save nothing and raise
    /// no change notification.
    /// </summary>
    public class GeneralSettings : BaseInpc
    {
        /// <summary>
        /// Holds the stored enum value, not the list position exposed by AfterSnap.
        /// </summary>
        private int _afterSnap;
        private int _afterUpload;
        private bool _openInBrowser;
        private bool _shortLinks;
        private bool _launchAtStartup;
        private bool _soundAfterUpload;

        /// <summary>
        /// Construction reads the store and can also create or delete the Startup shortcut.
        /// </summary>
        public GeneralSettings()
        {
            SettingsInit();
        }

        /// <summary>
        /// The property is a position in Enum.GetValues order and the setting holds the enum value,
        /// as in EditorSettings.DefaultExtension.
        /// </summary>
        public int AfterSnap
        {
            // Array.IndexOf returns -1 when the stored number matches no defined AfterSnap value.
            get => Array.IndexOf(Enum.GetValues(typeof(AfterSnap)), (AfterSnap)_afterSnap);
            set
            {
                // Maps a position to its enum value; for example, with values ordered 0, 2, 5,
                // position 1 stores 2. A position outside the array makes GetValue throw before
                // anything is saved.
                var currentAfterSnap = (AfterSnap)Enum.GetValues(typeof(AfterSnap)).GetValue(value);
                // The store is written and saved even when SetProperty finds the value unchanged.
                SetProperty(ref _afterSnap, (int)currentAfterSnap);
                Properties.Settings.Default.GeneralAfterScreenshot = (int)currentAfterSnap;
                Properties.Settings.Default.Save();
            }
        }

        public int AfterUpload
        {
            // Works like AfterSnap, mapping between a position in Enum.GetValues order and the
            // stored AfterUpload value.
            get => Array.IndexOf(Enum.GetValues(typeof(AfterUpload)), (AfterUpload)_afterUpload);
            set
            {
                var currentAfterUpload = (AfterUpload)Enum.GetValues(typeof(AfterUpload)).GetValue(value);
                SetProperty(ref _afterUpload, (int)currentAfterUpload);
                Properties.Settings.Default.GeneralAfterUpload = (int)currentAfterUpload;
                Properties.Settings.Default.Save();
            }
        }

        public bool OpenInBrowser
        {
            get => _openInBrowser;
            set
            {
                // Returning early on an unchanged value skips the save and, for LaunchAtStartup,
                // the shortcut work.
                if (_openInBrowser == value)
                {
                    return;
                }

                _openInBrowser = value;
                Properties.Settings.Default.GeneralOpenInBrowser = value;
                Properties.Settings.Default.Save();
            }
        }

        public bool ShortLinks
        {
            get => _shortLinks;
            set
            {
                if (_shortLinks == value)
                {
                    return;
                }

                _shortLinks = value;
                Properties.Settings.Default.GeneralShotLinks = value;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Besides saving, this adds or removes the shortcut in the Startup folder to match.
        /// </summary>
        public bool LaunchAtStartup
        {
            get => _launchAtStartup;
            set
            {
                if (_launchAtStartup == value)
                {
                    return;
                }

                _launchAtStartup = value;
                Properties.Settings.Default.GeneralLaunchAtWindowsStartup = value;
                Properties.Settings.Default.Save();
                // Runs after Save because it decides from the stored setting, not from the field.
                ManageStartupAction();
            }
        }

        public bool SoundAfterUpload
        {
            get => _soundAfterUpload;
            set
            {
                if (_soundAfterUpload == value)
                {
                    return;
                }

                _soundAfterUpload = value;
                Properties.Settings.Default.GeneralSoundNotificationAfterUpload = value;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Reloads every field from the store, then raises a change for all six properties so bound
        /// views read the fresh values.
        /// </summary>
        public void SettingsUpdate()
        {
            SettingsInit();

            OnPropertyChanged(nameof(AfterSnap));
            OnPropertyChanged(nameof(AfterUpload));
            OnPropertyChanged(nameof(OpenInBrowser));
            OnPropertyChanged(nameof(ShortLinks));
            OnPropertyChanged(nameof(LaunchAtStartup));
            OnPropertyChanged(nameof(SoundAfterUpload));
        }

        /// <summary>
        /// Creates a shortcut named after the product in the user's Startup folder through the
        /// Windows Script Host shell; an existing shortcut is left as is.
        /// </summary>
        private static void SetAtStartup()
        {
            string startupPath = Environment.GetFolderPath(Environment.SpecialFolder.Startup);

            // This path must match the one RemoveFromStartup deletes, or a created shortcut would
            // never be removed.
            if (File.Exists(startupPath + "\\" + Application.ProductName + ".lnk"))
            {
                return;
            }

            // Creates the shell COM object from its CLSID at run time, then casts it to the
            // IWshRuntimeLibrary interface.
            var shell = (IWshRuntimeLibrary.WshShell)Activator.CreateInstance(
                Marshal.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")));
            var shortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(startupPath + "\\" + Application.ProductName + ".lnk");
            // The shortcut starts the current executable, with its own folder as the working
            // directory.
            shortcut.TargetPath = Application.ExecutablePath;
            shortcut.WorkingDirectory = Application.StartupPath;
            shortcut.Description = "Launch Galleto";
            shortcut.Save();
        }

        /// <summary>
        /// Deleting a missing shortcut is skipped.
        /// </summary>
        private static void RemoveFromStartup()
        {
            var shortcutPath = Environment.GetFolderPath(Environment.SpecialFolder.Startup) +
                              "\\" + Application.ProductName + ".lnk";

            if (File.Exists(shortcutPath))
            {
                File.Delete(shortcutPath);
            }
        }

        /// <summary>
        /// Reads the saved setting, so it must run after the setting is stored.
        /// </summary>
        private static void ManageStartupAction()
        {
            if (Properties.Settings.Default.GeneralLaunchAtWindowsStartup)
            {
                SetAtStartup();
                return;
            }

            RemoveFromStartup();
        }
        /// <summary>
        /// Assigns the fields directly rather than through the setters, so loading saves nothing
        /// and raises no notifications.
        /// </summary>
        private void SettingsInit()
        {
            _afterSnap = Properties.Settings.Default.GeneralAfterScreenshot;
            _afterUpload = Properties.Settings.Default.GeneralAfterUpload;
            _openInBrowser = Properties.Settings.Default.GeneralOpenInBrowser;
            _shortLinks = Properties.Settings.Default.GeneralShotLinks;
            _launchAtStartup = Properties.Settings.Default.GeneralLaunchAtWindowsStartup;
            _soundAfterUpload = Properties.Settings.Default.GeneralSoundNotificationAfterUpload;

            // Runs on every load so the Startup shortcut is brought in line with the stored
            // setting.
            ManageStartupAction();
        }
    }
}

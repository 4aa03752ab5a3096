/*
 * Keeps the upload history as one shared, synchronized settings object whose HistoryList holds
 * every entry in a single HistorySettings value; changes persist only after Save.
 */
using System.Configuration;
using Galleto.Models;

namespace Galleto.Properties
{
    /// <summary>
    /// The list of uploaded files shown in the tray menu.
    /// </summary>
    public sealed class History : ApplicationSettingsBase
    {
        private static readonly History DefaultInstance = (History)Synchronized(new History());

        public static History Default => DefaultInstance;

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UpdateSettings
        {
            get => (bool)this["UpdateSettings"];
            set => this["UpdateSettings"] = value;
        }

        /// <summary>
        /// No DefaultSettingValue is given, so no default text is converted for this value.
        /// </summary>
        [UserScopedSetting]
        public HistorySettings HistoryList
        {
            get => (HistorySettings)this["HistoryList"];
            set => this["HistoryList"] = value;
        }
    }
}

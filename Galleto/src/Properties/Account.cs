/*
 * Holds the account as one shared settings object whose setters change only memory; values reach
 * the per-user store when Save is called. Token, Name and Email default to empty text and UserId
 * to 0, so a user with nothing saved reads back the signed-out state.
 */
using System.Configuration;

namespace Galleto.Properties
{
    /// <summary>
    /// The signed-in account: API token and the user's id, name and email; UserId 0 means signed out.
    /// </summary>
    public sealed class Account : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized returns this same object marked synchronized, so the cast holds and indexer
        /// access is locked.
        /// </summary>
        private static readonly Account DefaultInstance = (Account)Synchronized(new Account());

        public static Account Default => DefaultInstance;

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UpdateSettings
        {
            get => (bool)this["UpdateSettings"];
            set => this["UpdateSettings"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int UserId
        {
            get => (int)this["UserId"];
            set => this["UserId"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Token
        {
            get => (string)this["Token"];
            set => this["Token"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Name
        {
            get => (string)this["Name"];
            set => this["Name"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Email
        {
            get => (string)this["Email"];
            set => this["Email"] = value;
        }
    }
}

/*
 * Stores one text hotkey per action in a shared, synchronized settings object; each property reads
 * or writes its own named value, and a change stays in memory until Save is called. The defaults
 * fall into two sets: nine actions on Control + Shift with a letter and six on Control + Alt with
 * a letter. Nothing here parses the text or checks two actions for the same combination.
 */
using System.Configuration;

namespace Galleto.Properties
{
    /// <summary>
    /// Global hotkeys as text ("Control + Shift + A"); an empty value leaves the action without a hotkey.
    /// </summary>
    public sealed class Hotkeys : ApplicationSettingsBase
    {
        /// <summary>
        /// The single instance behind Default; Synchronized marks it so reads and writes through
        /// the indexer are locked.
        /// </summary>
        private static readonly Hotkeys DefaultInstance = (Hotkeys)Synchronized(new Hotkeys());

        public static Hotkeys Default => DefaultInstance;

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UpdateSettings
        {
            get => (bool)this["UpdateSettings"];
            set => this["UpdateSettings"] = value;
        }

        /// <summary>
        /// Control + Shift + A here and Control + Alt + A on ArrowOnVideo differ only in the middle
        /// modifier, so any change to the text format must keep Shift and Alt distinct.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Control + Shift + A")]
        public string CropArea
        {
            get => (string)this["CropArea"];
            set => this["CropArea"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("Control + Shift + F")]
        public string FullScreen
        {
            get => (string)this["FullScreen"];
            set => this["FullScreen"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("Control + Shift + L")]
        public string LastArea
        {
            get => (string)this["LastArea"];
            set => this["LastArea"] = value;
        }

        /// <summary>
        /// The key is T, not a letter from the property's name; each default is chosen per property
        /// rather than derived from its name.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Control + Shift + T")]
        public string FiveSecFullScreen
        {
            get => (string)this["FiveSecFullScreen"];
            set => this["FiveSecFullScreen"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("Control + Shift + U")]
        public string SnapAreaAndUpload
        {
            get => (string)this["SnapAreaAndUpload"];
            set => this["SnapAreaAndUpload"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("Control + Shift + O")]
        public string OpenLastImage
        {
            get => (string)this["OpenLastImage"];
            set => this["OpenLastImage"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("Control + Shift + Z")]
        public string ToggleDropzone
        {
            get => (string)this["ToggleDropzone"];
            set => this["ToggleDropzone"] = value;
        }

        /// <summary>
        /// The indexer key must match the property name exactly; renaming one without the other
        /// makes access throw SettingsPropertyNotFoundException.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Control + Shift + X")]
        public string FreezedScreenSnap
        {
            get => (string)this["FreezedScreenSnap"];
            set => this["FreezedScreenSnap"] = value;
        }

        /// <summary>
        /// Shares the letter V with OpenRecordPause's Control + Alt + V; the two defaults differ
        /// only by Shift versus Alt.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Control + Shift + V")]
        public string OpenFromClipboard
        {
            get => (string)this["OpenFromClipboard"];
            set => this["OpenFromClipboard"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("Control + Alt + V")]
        public string OpenRecordPause
        {
            get => (string)this["OpenRecordPause"];
            set => this["OpenRecordPause"] = value;
        }

        /// <summary>
        /// S is not used on Control + Shift; the two modifier sets share only the letters A and V.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Control + Alt + S")]
        public string StopRecord
        {
            get => (string)this["StopRecord"];
            set => this["StopRecord"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("Control + Alt + W")]
        public string ToggleWebcam
        {
            get => (string)this["ToggleWebcam"];
            set => this["ToggleWebcam"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("Control + Alt + A")]
        public string ArrowOnVideo
        {
            get => (string)this["ArrowOnVideo"];
            set => this["ArrowOnVideo"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("Control + Alt + R")]
        public string RectOnVideo
        {
            get => (string)this["RectOnVideo"];
            set => this["RectOnVideo"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("Control + Alt + P")]
        public string PenOnVideo
        {
            get => (string)this["PenOnVideo"];
            set => this["PenOnVideo"] = value;
        }
    }
}

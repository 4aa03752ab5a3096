/*
 * Keeps the program's preferences as one shared settings object. Each property reads a value
 * stored under its own name, and each user-scoped one also writes it, converting the
 * DefaultSettingValue text to the property's type when no stored value exists. User-scoped values
 * change in memory on set and reach the per-user store only when Save runs; ApiBaseUrl is
 * application-scoped and has only a getter. The name prefixes Interface, Advanced, Editor, General
 * and Video group the values.
 */
using System.Configuration;
using System.Windows;
using Galleto.Models;

namespace Galleto.Properties
{
    /// <summary>
    /// User preferences of the program, saved per user.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized returns this same object marked synchronized, so the cast holds and access
        /// through the indexer is locked; every caller shares this one instance.
        /// </summary>
        private static readonly Settings DefaultInstance = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Reads and writes through Default touch the same in-memory values, so a change made on
        /// one page is seen at once by every other reader.
        /// </summary>
        public static Settings Default => DefaultInstance;

        /// <summary>
        /// The product API that the cloud client and the usage statistics talk to; the
        /// configuration file can point it elsewhere.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("https://api.galleto.example/")]
        public string ApiBaseUrl => (string)this["ApiBaseUrl"];

        /// <summary>
        /// Starts as True for a user with no stored value; Account, History and Hotkeys each hold a
        /// flag of the same name and default, kept apart in their own settings groups.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UpdateSettings
        {
            get => (bool)this["UpdateSettings"];
            set => this["UpdateSettings"] = value;
        }

        /// <summary>
        /// Stored as plain text and not checked here; any string is kept exactly as given.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("en-En")]
        public string InterfaceLanguage
        {
            get => (string)this["InterfaceLanguage"];
            set => this["InterfaceLanguage"] = value;
        }

        /// <summary>
        /// An int starting at 0; the text default "0" is converted to int, and this class puts no
        /// range on it.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int InterfaceSecondLaunch
        {
            get => (int)this["InterfaceSecondLaunch"];
            set => this["InterfaceSecondLaunch"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool InterfaceHideNotificationAboutSuccessfulAction
        {
            get => (bool)this["InterfaceHideNotificationAboutSuccessfulAction"];
            set => this["InterfaceHideNotificationAboutSuccessfulAction"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool InterfaceDropzoneShow
        {
            get => (bool)this["InterfaceDropzoneShow"];
            set => this["InterfaceDropzoneShow"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool InterfaceHighlightByHover
        {
            get => (bool)this["InterfaceHighlightByHover"];
            set => this["InterfaceHighlightByHover"] = value;
        }

        /// <summary>
        /// An int code with default 0; no enum or range is tied to it in this class, so the numbers
        /// get no meaning here.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int InterfaceCaptureArea
        {
            get => (int)this["InterfaceCaptureArea"];
            set => this["InterfaceCaptureArea"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool InterfaceShowHint
        {
            get => (bool)this["InterfaceShowHint"];
            set => this["InterfaceShowHint"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool InterfaceShowMagnifier
        {
            get => (bool)this["InterfaceShowMagnifier"];
            set => this["InterfaceShowMagnifier"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool InterfaceShowNotificationAtStartup
        {
            get => (bool)this["InterfaceShowNotificationAtStartup"];
            set => this["InterfaceShowNotificationAtStartup"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool InterfaceAddContextMenu
        {
            get => (bool)this["InterfaceAddContextMenu"];
            set => this["InterfaceAddContextMenu"] = value;
        }

        /// <summary>
        /// Another int code, default 0, with no range set here.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int InterfaceDropzoneAction
        {
            get => (int)this["InterfaceDropzoneAction"];
            set => this["InterfaceDropzoneAction"] = value;
        }

        /// <summary>
        /// Defaults to 5; the setter checks nothing, so zero or negative values are kept as given.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("5")]
        public int InterfaceTimer
        {
            get => (int)this["InterfaceTimer"];
            set => this["InterfaceTimer"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AdvancedAutoSaving
        {
            get => (bool)this["AdvancedAutoSaving"];
            set => this["AdvancedAutoSaving"] = value;
        }

        /// <summary>
        /// The path starts empty and is not checked on set, so it may name a folder that does not
        /// exist.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string AdvancedAutoSavingPath
        {
            get => (string)this["AdvancedAutoSavingPath"];
            set => this["AdvancedAutoSavingPath"] = value;
        }

        /// <summary>
        /// If read as a .NET custom date format, this gives day, month and four-digit year, a dash,
        /// then hh (hour on the 12-hour clock), mm minutes and ss seconds.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("ddMMyyyy-hhmmss")]
        public string AdvancedFilenameTemplate
        {
            get => (string)this["AdvancedFilenameTemplate"];
            set => this["AdvancedFilenameTemplate"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool EditorAutosaving
        {
            get => (bool)this["EditorAutosaving"];
            set => this["EditorAutosaving"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool EditorAutosavingCloseEditorAfterUploadOrSaving
        {
            get => (bool)this["EditorAutosavingCloseEditorAfterUploadOrSaving"];
            set => this["EditorAutosavingCloseEditorAfterUploadOrSaving"] = value;
        }

        /// <summary>
        /// Starts empty and is kept apart from AdvancedAutoSavingPath; the two paths are stored
        /// separately and either can be set alone.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string EditorAutosavingPath
        {
            get => (string)this["EditorAutosavingPath"];
            set => this["EditorAutosavingPath"] = value;
        }

        /// <summary>
        /// An int code, default 0, with no range here.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int EditorDefaultExtension
        {
            get => (int)this["EditorDefaultExtension"];
            set => this["EditorDefaultExtension"] = value;
        }

        /// <summary>
        /// Like HistoryList in History, no DefaultSettingValue is given, so no default text is
        /// converted for this value.
        /// </summary>
        [UserScopedSetting]
        public InstalledApplicationSettings EditorExternalEditorList
        {
            get => (InstalledApplicationSettings)this["EditorExternalEditorList"];
            set => this["EditorExternalEditorList"] = value;
        }

        /// <summary>
        /// Default 0 here while GeneralAfterUpload starts at 1; both are bare int codes whose
        /// meanings this class does not define.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int GeneralAfterScreenshot
        {
            get => (int)this["GeneralAfterScreenshot"];
            set => this["GeneralAfterScreenshot"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public int GeneralAfterUpload
        {
            get => (int)this["GeneralAfterUpload"];
            set => this["GeneralAfterUpload"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool GeneralLaunchAtWindowsStartup
        {
            get => (bool)this["GeneralLaunchAtWindowsStartup"];
            set => this["GeneralLaunchAtWindowsStartup"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool GeneralOpenInBrowser
        {
            get => (bool)this["GeneralOpenInBrowser"];
            set => this["GeneralOpenInBrowser"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool GeneralShotLinks
        {
            get => (bool)this["GeneralShotLinks"];
            set => this["GeneralShotLinks"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool GeneralSoundNotificationAfterUpload
        {
            get => (bool)this["GeneralSoundNotificationAfterUpload"];
            set => this["GeneralSoundNotificationAfterUpload"] = value;
        }

        /// <summary>
        /// The default text parses as x, y, width, height, giving a Rect at (0,0) with zero width
        /// and height; that Rect is not Rect.Empty, so IsEmpty reads false for it.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0,0,0,0")]
        public Rect LastCropRect
        {
            get => (Rect)this["LastCropRect"];
            set => this["LastCropRect"] = value;
        }

        /// <summary>
        /// Same default as LastCropRect: a zero-size Rect at the origin.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0,0,0,0")]
        public Rect VideoCapturePos
        {
            get => (Rect)this["VideoCapturePos"];
            set => this["VideoCapturePos"] = value;
        }

        /// <summary>
        /// Device names stored as text, empty by default for VideoAudioInput, VideoAudioOutput and
        /// VideoWebcam; nothing here checks that a named device exists.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string VideoAudioInput
        {
            get => (string)this["VideoAudioInput"];
            set => this["VideoAudioInput"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string VideoAudioOutput
        {
            get => (string)this["VideoAudioOutput"];
            set => this["VideoAudioOutput"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string VideoWebcam
        {
            get => (string)this["VideoWebcam"];
            set => this["VideoWebcam"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool VideoMicState
        {
            get => (bool)this["VideoMicState"];
            set => this["VideoMicState"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool VideoCaptureFullScreen
        {
            get => (bool)this["VideoCaptureFullScreen"];
            set => this["VideoCaptureFullScreen"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool VideoCaptureMouseClicks
        {
            get => (bool)this["VideoCaptureMouseClicks"];
            set => this["VideoCaptureMouseClicks"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool VideoCaptureMouseCursor
        {
            get => (bool)this["VideoCaptureMouseCursor"];
            set => this["VideoCaptureMouseCursor"] = value;
        }

        /// <summary>
        /// Stored as a whole number, 30 unless changed, with no range enforced by the setter.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("30")]
        public int VideoFPS
        {
            get => (int)this["VideoFPS"];
            set => this["VideoFPS"] = value;
        }

        /// <summary>
        /// An int code starting at 2, not 0, unlike most codes here.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("2")]
        public int VideoQuality
        {
            get => (int)this["VideoQuality"];
            set => this["VideoQuality"] = value;
        }

        /// <summary>
        /// VideoSideBarType and VideoSideBarPos are separate int codes, both defaulting to 0.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int VideoSideBarType
        {
            get => (int)this["VideoSideBarType"];
            set => this["VideoSideBarType"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int VideoSideBarPos
        {
            get => (int)this["VideoSideBarPos"];
            set => this["VideoSideBarPos"] = value;
        }
    }
}

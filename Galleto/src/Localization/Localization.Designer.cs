//------------------------------------------------------------------------------
// Strongly typed access to Localization.resx (English) and Localization.ru.resx (Russian).
// One property per key of Localization.resx: add a property here whenever a key is added there.
//------------------------------------------------------------------------------

using System.Globalization;
using System.Resources;

namespace Galleto.Localization
{
    /// <summary>
    /// The program's strings in the current UI culture.
    /// </summary>
    public class Localization
    {
        private static ResourceManager _resourceMan;
        private static CultureInfo _resourceCulture;

        /// <summary>
        /// The resource manager over Galleto.Localization.Localization.
        /// </summary>
        public static ResourceManager ResourceManager =>
            _resourceMan ??= new ResourceManager("Galleto.Localization.Localization", typeof(Localization).Assembly);

        /// <summary>
        /// Culture used for the lookups; null means the current thread's UI culture.
        /// </summary>
        public static CultureInfo Culture
        {
            get => _resourceCulture;
            set => _resourceCulture = value;
        }

        /// <summary>
        /// Looks up a localized string similar to Add folder.
        /// </summary>
        public static string AddFolder => ResourceManager.GetString("AddFolder", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Please sign in to your account to upload files.
        /// </summary>
        public static string AlertPleaseCheckAuthorizationData => ResourceManager.GetString("AlertPleaseCheckAuthorizationData", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Galleto is already running.
        /// </summary>
        public static string ApplicationIsAlreadyWorking => ResourceManager.GetString("ApplicationIsAlreadyWorking", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to is signed in.
        /// </summary>
        public static string AuthAuthorizedPartAlert => ResourceManager.GetString("AuthAuthorizedPartAlert", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Sign-in failed. Please try again.
        /// </summary>
        public static string AuthErrorAlert => ResourceManager.GetString("AuthErrorAlert", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to User.
        /// </summary>
        public static string AuthUserPartAlert => ResourceManager.GetString("AuthUserPartAlert", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Check your internet connection.
        /// </summary>
        public static string CheckInternetConnectionAlert => ResourceManager.GetString("CheckInternetConnectionAlert", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Could not create the folder. Check your internet connection.
        /// </summary>
        public static string CreateFolderConnectionError => ResourceManager.GetString("CreateFolderConnectionError", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Do not record audio.
        /// </summary>
        public static string DoNotRecordAudio => ResourceManager.GetString("DoNotRecordAudio", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to The folder name must not contain special characters.
        /// </summary>
        public static string FolderFormSpecialChar => ResourceManager.GetString("FolderFormSpecialChar", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to The folder name cannot consist of spaces only.
        /// </summary>
        public static string FolderFormWhitespaceOnly => ResourceManager.GetString("FolderFormWhitespaceOnly", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to The folder name must not be longer than 50 characters.
        /// </summary>
        public static string ForlderForm50Length => ResourceManager.GetString("ForlderForm50Length", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Enter a folder name.
        /// </summary>
        public static string ForlderFormEmpty => ResourceManager.GetString("ForlderFormEmpty", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Hide dropzone.
        /// </summary>
        public static string HideDropzone => ResourceManager.GetString("HideDropzone", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Image from clipboard.
        /// </summary>
        public static string ImageFromClipboard => ResourceManager.GetString("ImageFromClipboard", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Log in.
        /// </summary>
        public static string LogInButton => ResourceManager.GetString("LogInButton", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to There is no image on the clipboard.
        /// </summary>
        public static string NoImageFromClipboard => ResourceManager.GetString("NoImageFromClipboard", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Open storage.
        /// </summary>
        public static string SettingsAccountOpenStorage => ResourceManager.GetString("SettingsAccountOpenStorage", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Show dropzone.
        /// </summary>
        public static string ShowDropzone => ResourceManager.GetString("ShowDropzone", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Open link.
        /// </summary>
        public static string CloudOpenLink => ResourceManager.GetString("CloudOpenLink", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Copy link.
        /// </summary>
        public static string CloudCopyLink => ResourceManager.GetString("CloudCopyLink", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Folder name.
        /// </summary>
        public static string CloudFolderName => ResourceManager.GetString("CloudFolderName", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Create.
        /// </summary>
        public static string CloudCreateFolderButton => ResourceManager.GetString("CloudCreateFolderButton", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Capture area.
        /// </summary>
        public static string ContextCaptureArea => ResourceManager.GetString("ContextCaptureArea", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Capture full screen.
        /// </summary>
        public static string ContextCaptureFullScreen => ResourceManager.GetString("ContextCaptureFullScreen", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Capture last area.
        /// </summary>
        public static string ContextCaptureLastArea => ResourceManager.GetString("ContextCaptureLastArea", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Record video.
        /// </summary>
        public static string ContextRecordVideo => ResourceManager.GetString("ContextRecordVideo", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Open image.
        /// </summary>
        public static string ContextOpenImage => ResourceManager.GetString("ContextOpenImage", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Open from clipboard.
        /// </summary>
        public static string ContextOpenFromClipboard => ResourceManager.GetString("ContextOpenFromClipboard", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Open latest image.
        /// </summary>
        public static string ContextOpenLatestImage => ResourceManager.GetString("ContextOpenLatestImage", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Upload file.
        /// </summary>
        public static string ContextUpload => ResourceManager.GetString("ContextUpload", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Recent uploads.
        /// </summary>
        public static string ContextRecentUploads => ResourceManager.GetString("ContextRecentUploads", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Settings.
        /// </summary>
        public static string ContextSettings => ResourceManager.GetString("ContextSettings", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Install update.
        /// </summary>
        public static string ContextUpdate => ResourceManager.GetString("ContextUpdate", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Exit.
        /// </summary>
        public static string ContextExit => ResourceManager.GetString("ContextExit", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Drop files here.
        /// </summary>
        public static string DropzoneDropFilesHere => ResourceManager.GetString("DropzoneDropFilesHere", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to The file has been uploaded.
        /// </summary>
        public static string CloudUploadDone => ResourceManager.GetString("CloudUploadDone", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to The file could not be uploaded.
        /// </summary>
        public static string CloudUploadError => ResourceManager.GetString("CloudUploadError", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Galleto: uploading….
        /// </summary>
        public static string TrayUploading => ResourceManager.GetString("TrayUploading", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Arrow.
        /// </summary>
        public static string EditorArrow => ResourceManager.GetString("EditorArrow", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Rectangle.
        /// </summary>
        public static string EditorRectangle => ResourceManager.GetString("EditorRectangle", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Line.
        /// </summary>
        public static string EditorLine => ResourceManager.GetString("EditorLine", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Circle.
        /// </summary>
        public static string EditorCircle => ResourceManager.GetString("EditorCircle", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Pencil.
        /// </summary>
        public static string EditorPencil => ResourceManager.GetString("EditorPencil", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Text.
        /// </summary>
        public static string EditorText => ResourceManager.GetString("EditorText", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Arrow with text.
        /// </summary>
        public static string EditorTextArrow => ResourceManager.GetString("EditorTextArrow", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Blur.
        /// </summary>
        public static string EditorBlur => ResourceManager.GetString("EditorBlur", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Crop.
        /// </summary>
        public static string EditorCrop => ResourceManager.GetString("EditorCrop", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Resize.
        /// </summary>
        public static string EditorScale => ResourceManager.GetString("EditorScale", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Shadow.
        /// </summary>
        public static string EditorShadow => ResourceManager.GetString("EditorShadow", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Undo.
        /// </summary>
        public static string EditorUndo => ResourceManager.GetString("EditorUndo", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Redo.
        /// </summary>
        public static string EditorRedo => ResourceManager.GetString("EditorRedo", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Rotate left.
        /// </summary>
        public static string EditorRotateLeft => ResourceManager.GetString("EditorRotateLeft", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Rotate right.
        /// </summary>
        public static string EditorRotateRight => ResourceManager.GetString("EditorRotateRight", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Zoom out.
        /// </summary>
        public static string EditorZoomOut => ResourceManager.GetString("EditorZoomOut", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Zoom in.
        /// </summary>
        public static string EditorZoomIn => ResourceManager.GetString("EditorZoomIn", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Actual size.
        /// </summary>
        public static string EditorActualSize => ResourceManager.GetString("EditorActualSize", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Copy.
        /// </summary>
        public static string EditorCopy => ResourceManager.GetString("EditorCopy", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Save.
        /// </summary>
        public static string EditorSave => ResourceManager.GetString("EditorSave", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Save as.
        /// </summary>
        public static string EditorSaveAs => ResourceManager.GetString("EditorSaveAs", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Upload.
        /// </summary>
        public static string EditorUpload => ResourceManager.GetString("EditorUpload", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Upload to folder.
        /// </summary>
        public static string EditorUploadToFolder => ResourceManager.GetString("EditorUploadToFolder", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Open in editor.
        /// </summary>
        public static string EditorExternalEditor => ResourceManager.GetString("EditorExternalEditor", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to New snap.
        /// </summary>
        public static string EditorNewSnap => ResourceManager.GetString("EditorNewSnap", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Image saved to {0}.
        /// </summary>
        public static string EditorImageSaved => ResourceManager.GetString("EditorImageSaved", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Galleto settings.
        /// </summary>
        public static string SettingsWindowTitle => ResourceManager.GetString("SettingsWindowTitle", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Account.
        /// </summary>
        public static string SettingsAccount => ResourceManager.GetString("SettingsAccount", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to General.
        /// </summary>
        public static string SettingsGeneral => ResourceManager.GetString("SettingsGeneral", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Interface.
        /// </summary>
        public static string SettingsInterface => ResourceManager.GetString("SettingsInterface", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Hotkeys.
        /// </summary>
        public static string SettingsHotkeys => ResourceManager.GetString("SettingsHotkeys", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Editor.
        /// </summary>
        public static string SettingsEditor => ResourceManager.GetString("SettingsEditor", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Video.
        /// </summary>
        public static string SettingsVideo => ResourceManager.GetString("SettingsVideo", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Advanced.
        /// </summary>
        public static string SettingsAdvanced => ResourceManager.GetString("SettingsAdvanced", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Name:.
        /// </summary>
        public static string SettingsAccountName => ResourceManager.GetString("SettingsAccountName", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Email:.
        /// </summary>
        public static string SettingsAccountEmail => ResourceManager.GetString("SettingsAccountEmail", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Log out.
        /// </summary>
        public static string SettingsAccountLogout => ResourceManager.GetString("SettingsAccountLogout", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Enter your email to sign in:.
        /// </summary>
        public static string SettingsAccountLoginHint => ResourceManager.GetString("SettingsAccountLoginHint", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to After a screenshot.
        /// </summary>
        public static string SettingsGeneralAfterSnap => ResourceManager.GetString("SettingsGeneralAfterSnap", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Open editor.
        /// </summary>
        public static string SettingsAfterSnapOpenEditor => ResourceManager.GetString("SettingsAfterSnapOpenEditor", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Open external editor.
        /// </summary>
        public static string SettingsAfterSnapOpenExternalEditor => ResourceManager.GetString("SettingsAfterSnapOpenExternalEditor", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Save screenshot.
        /// </summary>
        public static string SettingsAfterSnapSaveScreenshot => ResourceManager.GetString("SettingsAfterSnapSaveScreenshot", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Upload screenshot.
        /// </summary>
        public static string SettingsAfterSnapUploadScreenshot => ResourceManager.GetString("SettingsAfterSnapUploadScreenshot", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Copy to clipboard.
        /// </summary>
        public static string SettingsCopyToClipboard => ResourceManager.GetString("SettingsCopyToClipboard", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to After an upload.
        /// </summary>
        public static string SettingsGeneralAfterUpload => ResourceManager.GetString("SettingsGeneralAfterUpload", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Do nothing.
        /// </summary>
        public static string SettingsAfterUploadDoNothing => ResourceManager.GetString("SettingsAfterUploadDoNothing", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Copy link to the site.
        /// </summary>
        public static string SettingsAfterUploadCopyLinkToTheSite => ResourceManager.GetString("SettingsAfterUploadCopyLinkToTheSite", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Copy direct link.
        /// </summary>
        public static string SettingsAfterUploadCopyDirectLink => ResourceManager.GetString("SettingsAfterUploadCopyDirectLink", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Open in the browser after upload.
        /// </summary>
        public static string SettingsGeneralOpenInBrowser => ResourceManager.GetString("SettingsGeneralOpenInBrowser", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Short links.
        /// </summary>
        public static string SettingsGeneralShortLinks => ResourceManager.GetString("SettingsGeneralShortLinks", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Sign in to use short links.
        /// </summary>
        public static string SettingsGeneralShortLinksHint => ResourceManager.GetString("SettingsGeneralShortLinksHint", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Sound notification after upload.
        /// </summary>
        public static string SettingsGeneralSoundAfterUpload => ResourceManager.GetString("SettingsGeneralSoundAfterUpload", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Launch at Windows startup.
        /// </summary>
        public static string SettingsGeneralLaunchAtStartup => ResourceManager.GetString("SettingsGeneralLaunchAtStartup", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Language (applies after restart).
        /// </summary>
        public static string SettingsInterfaceLanguage => ResourceManager.GetString("SettingsInterfaceLanguage", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Area capture mode.
        /// </summary>
        public static string SettingsInterfaceCaptureArea => ResourceManager.GetString("SettingsInterfaceCaptureArea", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Default.
        /// </summary>
        public static string SettingsCaptureAreaDefault => ResourceManager.GetString("SettingsCaptureAreaDefault", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Quick.
        /// </summary>
        public static string SettingsCaptureAreaQuick => ResourceManager.GetString("SettingsCaptureAreaQuick", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Timer of the delayed screenshot.
        /// </summary>
        public static string SettingsInterfaceTimer => ResourceManager.GetString("SettingsInterfaceTimer", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to 3 seconds.
        /// </summary>
        public static string SettingsTimerThree => ResourceManager.GetString("SettingsTimerThree", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to 5 seconds.
        /// </summary>
        public static string SettingsTimerFive => ResourceManager.GetString("SettingsTimerFive", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to 8 seconds.
        /// </summary>
        public static string SettingsTimerEight => ResourceManager.GetString("SettingsTimerEight", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to 10 seconds.
        /// </summary>
        public static string SettingsTimerTen => ResourceManager.GetString("SettingsTimerTen", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to When Galleto is started again.
        /// </summary>
        public static string SettingsInterfaceSecondLaunch => ResourceManager.GetString("SettingsInterfaceSecondLaunch", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Show notification.
        /// </summary>
        public static string SettingsSecondLaunchShowNotification => ResourceManager.GetString("SettingsSecondLaunchShowNotification", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Start capturing an area.
        /// </summary>
        public static string SettingsSecondLaunchStartMakingCroppedScreen => ResourceManager.GetString("SettingsSecondLaunchStartMakingCroppedScreen", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Take a full-screen shot.
        /// </summary>
        public static string SettingsSecondLaunchMakeFullscreenShot => ResourceManager.GetString("SettingsSecondLaunchMakeFullscreenShot", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to File dropped on the dropzone.
        /// </summary>
        public static string SettingsInterfaceDropzoneAction => ResourceManager.GetString("SettingsInterfaceDropzoneAction", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Upload.
        /// </summary>
        public static string SettingsDropzoneActionUpload => ResourceManager.GetString("SettingsDropzoneActionUpload", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Open editor.
        /// </summary>
        public static string SettingsDropzoneActionOpenEditor => ResourceManager.GetString("SettingsDropzoneActionOpenEditor", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Show hints.
        /// </summary>
        public static string SettingsInterfaceShowHint => ResourceManager.GetString("SettingsInterfaceShowHint", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Show magnifier.
        /// </summary>
        public static string SettingsInterfaceShowMagnifier => ResourceManager.GetString("SettingsInterfaceShowMagnifier", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Highlight the window under the cursor.
        /// </summary>
        public static string SettingsInterfaceHighlightByHover => ResourceManager.GetString("SettingsInterfaceHighlightByHover", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Show notification at startup.
        /// </summary>
        public static string SettingsInterfaceShowNotificationAtStartup => ResourceManager.GetString("SettingsInterfaceShowNotificationAtStartup", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Hide notifications about successful actions.
        /// </summary>
        public static string SettingsInterfaceHideNotifications => ResourceManager.GetString("SettingsInterfaceHideNotifications", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Add to the Explorer context menu.
        /// </summary>
        public static string SettingsInterfaceAddToContextMenu => ResourceManager.GetString("SettingsInterfaceAddToContextMenu", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Upload to Galleto.
        /// </summary>
        public static string SettingsContextMenuUpload => ResourceManager.GetString("SettingsContextMenuUpload", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Capture an area.
        /// </summary>
        public static string SettingsHotkeysCropArea => ResourceManager.GetString("SettingsHotkeysCropArea", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Capture the full screen.
        /// </summary>
        public static string SettingsHotkeysFullScreen => ResourceManager.GetString("SettingsHotkeysFullScreen", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Capture the last area.
        /// </summary>
        public static string SettingsHotkeysLastArea => ResourceManager.GetString("SettingsHotkeysLastArea", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Full-screen shot with a timer.
        /// </summary>
        public static string SettingsHotkeysFiveSecFullScreen => ResourceManager.GetString("SettingsHotkeysFiveSecFullScreen", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Capture an area and upload.
        /// </summary>
        public static string SettingsHotkeysSnapAreaAndUpload => ResourceManager.GetString("SettingsHotkeysSnapAreaAndUpload", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Capture an area of the frozen screen.
        /// </summary>
        public static string SettingsHotkeysFreezedScreenSnap => ResourceManager.GetString("SettingsHotkeysFreezedScreenSnap", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Open the last image.
        /// </summary>
        public static string SettingsHotkeysOpenLastImage => ResourceManager.GetString("SettingsHotkeysOpenLastImage", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Show or hide the dropzone.
        /// </summary>
        public static string SettingsHotkeysToggleDropzone => ResourceManager.GetString("SettingsHotkeysToggleDropzone", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Open an image from the clipboard.
        /// </summary>
        public static string SettingsHotkeysOpenFromClipboard => ResourceManager.GetString("SettingsHotkeysOpenFromClipboard", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Start or pause recording.
        /// </summary>
        public static string SettingsHotkeysOpenRecordPause => ResourceManager.GetString("SettingsHotkeysOpenRecordPause", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Stop recording.
        /// </summary>
        public static string SettingsHotkeysStopRecord => ResourceManager.GetString("SettingsHotkeysStopRecord", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Turn the webcam on or off.
        /// </summary>
        public static string SettingsHotkeysToggleWebcam => ResourceManager.GetString("SettingsHotkeysToggleWebcam", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Arrow on video.
        /// </summary>
        public static string SettingsHotkeysArrowOnVideo => ResourceManager.GetString("SettingsHotkeysArrowOnVideo", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Rectangle on video.
        /// </summary>
        public static string SettingsHotkeysRectOnVideo => ResourceManager.GetString("SettingsHotkeysRectOnVideo", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Pen on video.
        /// </summary>
        public static string SettingsHotkeysPenOnVideo => ResourceManager.GetString("SettingsHotkeysPenOnVideo", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Clear.
        /// </summary>
        public static string SettingsHotkeysClear => ResourceManager.GetString("SettingsHotkeysClear", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Reset all hotkeys.
        /// </summary>
        public static string SettingsHotkeysResetAll => ResourceManager.GetString("SettingsHotkeysResetAll", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Default file format.
        /// </summary>
        public static string SettingsEditorDefaultExtension => ResourceManager.GetString("SettingsEditorDefaultExtension", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to External editor.
        /// </summary>
        public static string SettingsEditorExternalEditor => ResourceManager.GetString("SettingsEditorExternalEditor", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Choose....
        /// </summary>
        public static string SettingsEditorChooseExternalEditor => ResourceManager.GetString("SettingsEditorChooseExternalEditor", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Save automatically.
        /// </summary>
        public static string SettingsEditorAutosave => ResourceManager.GetString("SettingsEditorAutosave", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Close the editor after upload or saving.
        /// </summary>
        public static string SettingsEditorCloseAfter => ResourceManager.GetString("SettingsEditorCloseAfter", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Folder for saving.
        /// </summary>
        public static string SettingsAutosavePath => ResourceManager.GetString("SettingsAutosavePath", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Browse....
        /// </summary>
        public static string SettingsBrowse => ResourceManager.GetString("SettingsBrowse", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to File name template.
        /// </summary>
        public static string SettingsAdvancedFilenameTemplate => ResourceManager.GetString("SettingsAdvancedFilenameTemplate", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Save screenshots automatically.
        /// </summary>
        public static string SettingsAdvancedAutosave => ResourceManager.GetString("SettingsAdvancedAutosave", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Reset settings.
        /// </summary>
        public static string SettingsAdvancedResetSettings => ResourceManager.GetString("SettingsAdvancedResetSettings", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Frame rate.
        /// </summary>
        public static string SettingsVideoFps => ResourceManager.GetString("SettingsVideoFps", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Quality.
        /// </summary>
        public static string SettingsVideoQuality => ResourceManager.GetString("SettingsVideoQuality", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Low.
        /// </summary>
        public static string SettingsVideoQualityLow => ResourceManager.GetString("SettingsVideoQualityLow", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Medium.
        /// </summary>
        public static string SettingsVideoQualityMedium => ResourceManager.GetString("SettingsVideoQualityMedium", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to High.
        /// </summary>
        public static string SettingsVideoQualityHigh => ResourceManager.GetString("SettingsVideoQualityHigh", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Microphone.
        /// </summary>
        public static string SettingsVideoAudioInput => ResourceManager.GetString("SettingsVideoAudioInput", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to System sound.
        /// </summary>
        public static string SettingsVideoAudioOutput => ResourceManager.GetString("SettingsVideoAudioOutput", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Webcam.
        /// </summary>
        public static string SettingsVideoWebcam => ResourceManager.GetString("SettingsVideoWebcam", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Sidebar.
        /// </summary>
        public static string SettingsVideoSidebarType => ResourceManager.GetString("SettingsVideoSidebarType", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Pinned.
        /// </summary>
        public static string SettingsVideoSidebarPinned => ResourceManager.GetString("SettingsVideoSidebarPinned", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Floating.
        /// </summary>
        public static string SettingsVideoSidebarFloated => ResourceManager.GetString("SettingsVideoSidebarFloated", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Hidden.
        /// </summary>
        public static string SettingsVideoSidebarHidden => ResourceManager.GetString("SettingsVideoSidebarHidden", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Sidebar position.
        /// </summary>
        public static string SettingsVideoSidebarPos => ResourceManager.GetString("SettingsVideoSidebarPos", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Top.
        /// </summary>
        public static string SettingsVideoSidebarTop => ResourceManager.GetString("SettingsVideoSidebarTop", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Bottom.
        /// </summary>
        public static string SettingsVideoSidebarBottom => ResourceManager.GetString("SettingsVideoSidebarBottom", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Left.
        /// </summary>
        public static string SettingsVideoSidebarLeft => ResourceManager.GetString("SettingsVideoSidebarLeft", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Right.
        /// </summary>
        public static string SettingsVideoSidebarRight => ResourceManager.GetString("SettingsVideoSidebarRight", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Record the mouse cursor.
        /// </summary>
        public static string SettingsVideoCaptureMouseCursor => ResourceManager.GetString("SettingsVideoCaptureMouseCursor", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Highlight mouse clicks.
        /// </summary>
        public static string SettingsVideoCaptureMouseClicks => ResourceManager.GetString("SettingsVideoCaptureMouseClicks", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Choose an external editor.
        /// </summary>
        public static string SettingsChooseEditorTitle => ResourceManager.GetString("SettingsChooseEditorTitle", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Programs (*.exe)|*.exe.
        /// </summary>
        public static string SettingsExeFilter => ResourceManager.GetString("SettingsExeFilter", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to OK.
        /// </summary>
        public static string SettingsOk => ResourceManager.GetString("SettingsOk", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Cancel.
        /// </summary>
        public static string SettingsCancel => ResourceManager.GetString("SettingsCancel", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Galleto is running. Its menu opens from the tray icon..
        /// </summary>
        public static string StartNotificationRunning => ResourceManager.GetString("StartNotificationRunning", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Start recording.
        /// </summary>
        public static string VideoStartRecord => ResourceManager.GetString("VideoStartRecord", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Full screen.
        /// </summary>
        public static string VideoFullScreen => ResourceManager.GetString("VideoFullScreen", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Microphone.
        /// </summary>
        public static string VideoMicrophone => ResourceManager.GetString("VideoMicrophone", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Webcam.
        /// </summary>
        public static string VideoWebcam => ResourceManager.GetString("VideoWebcam", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Close.
        /// </summary>
        public static string VideoClose => ResourceManager.GetString("VideoClose", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Pause or resume.
        /// </summary>
        public static string VideoPause => ResourceManager.GetString("VideoPause", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Stop.
        /// </summary>
        public static string VideoStop => ResourceManager.GetString("VideoStop", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Arrow.
        /// </summary>
        public static string VideoArrow => ResourceManager.GetString("VideoArrow", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Rectangle.
        /// </summary>
        public static string VideoRectangle => ResourceManager.GetString("VideoRectangle", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Pencil.
        /// </summary>
        public static string VideoPencil => ResourceManager.GetString("VideoPencil", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Play.
        /// </summary>
        public static string VideoPlay => ResourceManager.GetString("VideoPlay", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Pause.
        /// </summary>
        public static string VideoPauseVideo => ResourceManager.GetString("VideoPauseVideo", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Save as.
        /// </summary>
        public static string VideoSaveAs => ResourceManager.GetString("VideoSaveAs", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Upload.
        /// </summary>
        public static string VideoUpload => ResourceManager.GetString("VideoUpload", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to No webcam is chosen in the video settings.
        /// </summary>
        public static string VideoNoWebcam => ResourceManager.GetString("VideoNoWebcam", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to Drag to capture an area, or click to capture a window. Esc cancels..
        /// </summary>
        public static string CaptureHint => ResourceManager.GetString("CaptureHint", _resourceCulture);

        /// <summary>
        /// Looks up a localized string similar to The screenshot has been copied to the clipboard.
        /// </summary>
        public static string CaptureCopiedToClipboard => ResourceManager.GetString("CaptureCopiedToClipboard", _resourceCulture);
    }
}

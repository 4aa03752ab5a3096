/*
 * Code-behind for the hotkeys settings page. The page passes itself to
 * HotkeysSettingsPageViewModel as IHotkeysView, which lets the view model reach the fifteen hotkey
 * input controls through the properties below. Each of these controls is a hotkey control from the
 * BondTech library, covering screen capture, the dropzone, the clipboard and video recording
 * actions.
 */
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using Galleto.Models.Interfaces;
using Galleto.Models.Settings;
using Galleto.ViewModels.Pages;

namespace Galleto.Pages
{
    /// <summary>
    /// Логика взаимодействия для HotkeysSettingsPage.xaml
    /// </summary>
    public partial class HotkeysSettingsPage : IHotkeysView
    {
        public HotkeysSettingsPage(SettingsPageArgs args)
        {
            InitializeComponent();
            // InitializeComponent must run first because it assigns the named controls that these
            // properties return, and those controls must exist before the view model receives the
            // page.
            DataContext = new HotkeysSettingsPageViewModel(this);
        }
        /// <summary>
        /// Each property returns the XAML control with the same name followed by the suffix
        /// Control.
        /// </summary>
        public BondTech.HotKeyManagement.WPF._4.HotKeyControl CropArea => CropAreaControl;

        public BondTech.HotKeyManagement.WPF._4.HotKeyControl FullScreen => FullScreenControl;

        public BondTech.HotKeyManagement.WPF._4.HotKeyControl LastArea => LastAreaControl;

        public BondTech.HotKeyManagement.WPF._4.HotKeyControl FiveSecFullScreen => FiveSecFullScreenControl;

        public BondTech.HotKeyManagement.WPF._4.HotKeyControl SnapAreaAndUpload => SnapAreaAndUploadControl;

        public BondTech.HotKeyManagement.WPF._4.HotKeyControl FreezedScreenSnap => FreezedScreenSnapControl;

        public BondTech.HotKeyManagement.WPF._4.HotKeyControl OpenLastImage => OpenLastImageControl;

        public BondTech.HotKeyManagement.WPF._4.HotKeyControl ToggleDropzone => ToggleDropzoneControl;

        public BondTech.HotKeyManagement.WPF._4.HotKeyControl OpenFromClipboard => OpenFromClipboardControl;

        public BondTech.HotKeyManagement.WPF._4.HotKeyControl OpenRecordPause => OpenRecordPauseControl;

        public BondTech.HotKeyManagement.WPF._4.HotKeyControl StopRecord => StopRecordControl;

        public BondTech.HotKeyManagement.WPF._4.HotKeyControl ToggleWebcam => ToggleWebcamControl;

        public BondTech.HotKeyManagement.WPF._4.HotKeyControl ArrowOnVideo => ArrowOnVideoControl;

        public BondTech.HotKeyManagement.WPF._4.HotKeyControl RectOnVideo => RectOnVideoControl;

        public BondTech.HotKeyManagement.WPF._4.HotKeyControl PenOnVideo => PenOnVideoControl;
    }
}

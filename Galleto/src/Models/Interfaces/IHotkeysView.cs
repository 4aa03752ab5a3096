/*
 * Exposes one hotkey control for each app command. The commands cover captures, reopening images,
 * the dropzone, clipboard input, recording control, the webcam and drawing on video, so callers
 * can read or bind each shortcut through the view.
 */
using BondTech.HotKeyManagement.WPF._4;

namespace Galleto.Models.Interfaces
{
    public interface IHotkeysView
    {
        HotKeyControl CropArea { get; }
        HotKeyControl FullScreen { get; }
        HotKeyControl LastArea { get; }
        HotKeyControl FiveSecFullScreen { get; }
        HotKeyControl SnapAreaAndUpload { get; }
        HotKeyControl OpenLastImage { get; }
        HotKeyControl ToggleDropzone { get; }
        HotKeyControl FreezedScreenSnap { get; }
        HotKeyControl OpenFromClipboard { get; }
        /// <summary>
        /// One control covers both opening and pausing a recording, while StopRecord is separate.
        /// </summary>
        HotKeyControl OpenRecordPause { get; }
        HotKeyControl StopRecord { get; }
        HotKeyControl ToggleWebcam { get; }
        HotKeyControl ArrowOnVideo { get; }
        HotKeyControl RectOnVideo { get; }
        HotKeyControl PenOnVideo { get; }
    }
}

/*
 * Exposes video recording preferences and the capture devices available to choose from, kept in
 * step with Properties.Settings. VideoSettingsInit builds the audio input, audio output and webcam
 * lists and reads stored values into fields. It then resolves each saved device key to a list
 * entry, falling back through the public setters when none matches. Setters save to the store at
 * once, and enum-backed options keep the enum's number but expose its position in Enum.GetValues.
 * VideoSettingsUpdate rescans and announces everything, while VideoSettingsRetranslate refreshes
 * only the localized audio entries.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AForge.Video.DirectShow;
using Galleto.Core;
using Galleto.Localization;
using Galleto.Properties;
using ScreenRecorderLib;

namespace Galleto.Models.Settings;

public class VideoSettings : BaseInpc
{
    /// <summary>
    /// Each pair holds a device key and a display name; only the key is written to the store.
    /// </summary>
    private KeyValuePair<string, string> _currentInputDevice;
    private KeyValuePair<string, string> _currentOutputDevice;
    private KeyValuePair<string, string> _currentWebCamDevice;

    private int _fps;
    private int _videoQuality;

    /// <summary>
    /// These two are assigned directly rather than through SetProperty, unlike the other options.
    /// </summary>
    private bool _captureMouseCursor;
    private bool _captureMouseClick;

    /// <summary>
    /// These hold the enums' stored numbers, not the positions SidebarType and SidebarPos expose.
    /// </summary>
    private int _sidebarType;
    private int _sidebarPos;

    public delegate void SidebarTypeArgs(int value);

    public event SidebarTypeArgs? SidebarTypeChanged;

    /// <summary>
    /// Raised with no arguments after SidebarPos is saved.
    /// </summary>
    public delegate void SidebarPosArgs();

    public event SidebarPosArgs? SidebarPosChanged;

    public VideoSettings()
    {
        VideoSettingsInit();
    }

    /// <summary>
    /// Converts a stored FpsValues number to a position and back. A stored number outside the enum
    /// reads as -1, and a position out of range throws IndexOutOfRangeException from GetValue.
    /// </summary>
    public int Fps
    {
        get => System.Array.IndexOf(System.Enum.GetValues(typeof(FpsValues)), (FpsValues)_fps);
        set
        {
            var val = (FpsValues)System.Enum.GetValues(typeof(FpsValues)).GetValue(value)!;
            SetProperty(ref _fps, (int)val);
            Properties.Settings.Default.VideoFPS = (int)val;
            Properties.Settings.Default.Save();
        }
    }

    public int VideoQuality
    {
        get => System.Array.IndexOf(System.Enum.GetValues(typeof(Quality)), (Quality)_videoQuality);
        set
        {
            var val = (Quality)System.Enum.GetValues(typeof(Quality)).GetValue(value)!;
            SetProperty(ref _videoQuality, (int)val);
            Properties.Settings.Default.VideoQuality = (int)val;
            Properties.Settings.Default.Save();
        }
    }

    public int SidebarType
    {
        get => System.Array.IndexOf(System.Enum.GetValues(typeof(SidebarType)), (SidebarType)_sidebarType);
        set
        {
            var val = (SidebarType)System.Enum.GetValues(typeof(SidebarType)).GetValue(value)!;
            SetProperty(ref _sidebarType, (int)val);
            Properties.Settings.Default.VideoSideBarType = (int)val;
            Properties.Settings.Default.Save();
            // Listeners receive the SidebarType enum's number, not the list position the property
            // exposes.
            SidebarTypeChanged?.Invoke((int)val);
        }
    }

    public int SidebarPos
    {
        get => System.Array.IndexOf(System.Enum.GetValues(typeof(SidebarPos)), (SidebarPos)_sidebarPos);
        set
        {
            var val = (SidebarPos)System.Enum.GetValues(typeof(SidebarPos)).GetValue(value)!;
            SetProperty(ref _sidebarPos, (int)val);
            Properties.Settings.Default.VideoSideBarPos = (int)val;
            Properties.Settings.Default.Save();
            SidebarPosChanged?.Invoke();
        }
    }

    public bool CaptureMouseCursor
    {
        get => _captureMouseCursor;
        set
        {
            // Returns early on an unchanged value, so no save happens then; the field is set
            // directly, without SetProperty.
            if (_captureMouseCursor == value) return;

            _captureMouseCursor = value;
            Properties.Settings.Default.VideoCaptureMouseCursor = value;
            Properties.Settings.Default.Save();
        }
    }

    public bool CaptureMouseClick
    {
        get => _captureMouseClick;
        set
        {
            if (_captureMouseClick == value) return;

            _captureMouseClick = value;
            Properties.Settings.Default.VideoCaptureMouseClicks = value;
            Properties.Settings.Default.Save();
        }
    }

    public KeyValuePair<string, string> CurrentInputDevice
    {
        get => _currentInputDevice;
        set
        {
            SetProperty(ref _currentInputDevice, value);
            // Only the key is persisted; the display name comes back from the device list on the
            // next load.
            Properties.Settings.Default.VideoAudioInput = value.Key;
            Properties.Settings.Default.Save();
        }
    }

    public KeyValuePair<string, string> CurrentOutputDevice
    {
        get => _currentOutputDevice;
        set
        {
            SetProperty(ref _currentOutputDevice, value);
            Properties.Settings.Default.VideoAudioOutput = value.Key;
            Properties.Settings.Default.Save();
        }
    }

    public KeyValuePair<string, string> CurrentWebcamDevice
    {
        get => _currentWebCamDevice;
        set
        {
            SetProperty(ref _currentWebCamDevice, value);
            Properties.Settings.Default.VideoWebcam = value.Key;
            Properties.Settings.Default.Save();
        }
    }

    /// <summary>
    /// Each VideoSettingsInit call replaces these with new instances rather than editing them in
    /// place. The one exception is the last audio entry, which VideoSettingsRetranslate overwrites.
    /// </summary>
    public ObservableCollection<KeyValuePair<string, string>> AudioInputDevices { get; private set; }
    public ObservableCollection<KeyValuePair<string, string>> AudioOutputDevices { get; private set; }
    public ObservableCollection<KeyValuePair<string, string>> WebcamDevices { get; private set; }

    /// <summary>
    /// Rescans devices and rereads the store, then notifies the device lists and the scalar and
    /// selection properties.
    /// </summary>
    public void VideoSettingsUpdate()
    {
        // Init replaced the collection objects, so the list properties are announced along with
        // the values.
        VideoSettingsInit();

        OnPropertyChanged(nameof(AudioInputDevices));
        OnPropertyChanged(nameof(AudioOutputDevices));
        OnPropertyChanged(nameof(WebcamDevices));

        OnPropertyChanged(nameof(Fps));
        OnPropertyChanged(nameof(VideoQuality));
        OnPropertyChanged(nameof(SidebarType));
        OnPropertyChanged(nameof(SidebarPos));
        OnPropertyChanged(nameof(CaptureMouseCursor));
        OnPropertyChanged(nameof(CaptureMouseClick));
        OnPropertyChanged(nameof(CurrentInputDevice));
        OnPropertyChanged(nameof(CurrentOutputDevice));
        OnPropertyChanged(nameof(CurrentWebcamDevice));
    }

    private void VideoSettingsInit()
    {
        var audioInputList = Recorder.GetSystemAudioDevices(AudioDeviceSource.InputDevices).ToList();
        // An entry with an empty key and the localized do-not-record text is appended last to each
        // audio list. The fallbacks here and VideoSettingsRetranslate both rely on it being the
        // final item.
        audioInputList.Add(new KeyValuePair<string, string>("", Localization.Localization.DoNotRecordAudio));

        var audioOutputList = Recorder.GetSystemAudioDevices(AudioDeviceSource.OutputDevices).ToList();
        audioOutputList.Add(new KeyValuePair<string, string>("", Localization.Localization.DoNotRecordAudio));

        AudioInputDevices = new ObservableCollection<KeyValuePair<string, string>>(audioInputList);
        AudioOutputDevices = new ObservableCollection<KeyValuePair<string, string>>(audioOutputList);

        var webcamList = new List<KeyValuePair<string, string>>();
        // FilterInfoCollection enumerates as object, so each item is type-tested before its
        // moniker string and name form a pair.
        foreach (var device in new FilterInfoCollection(FilterCategory.VideoInputDevice))
        {
            if (device is FilterInfo filterInfo)
            {
                webcamList.Add(new KeyValuePair<string, string>(filterInfo.MonikerString, filterInfo.Name));
            }
        }

        WebcamDevices = new ObservableCollection<KeyValuePair<string, string>>(webcamList);

        _fps = Properties.Settings.Default.VideoFPS;
        _videoQuality = Properties.Settings.Default.VideoQuality;

        _captureMouseCursor = Properties.Settings.Default.VideoCaptureMouseCursor;
        _captureMouseClick = Properties.Settings.Default.VideoCaptureMouseClicks;

        _sidebarType = Properties.Settings.Default.VideoSideBarType;
        _sidebarPos = Properties.Settings.Default.VideoSideBarPos;

        // FirstOrDefault yields a pair with a null key and value when no saved key matches, and
        // that pair equals new KeyValuePair. A saved empty key matches the appended entry
        // directly.
        _currentOutputDevice =
            audioOutputList.FirstOrDefault(device => device.Key == Properties.Settings.Default.VideoAudioOutput);

        if (_currentOutputDevice.Equals(new KeyValuePair<string, string>()))
        {
            // The fallback goes through the public setter, so the appended entry's empty key is
            // saved to the store, even during construction.
            CurrentOutputDevice = audioOutputList[audioOutputList.Count - 1];
        }

        _currentInputDevice =
            audioInputList.FirstOrDefault(device => device.Key == Properties.Settings.Default.VideoAudioInput);

        if (_currentInputDevice.Equals(new KeyValuePair<string, string>()))
        {
            CurrentInputDevice = audioInputList[audioInputList.Count - 1];
        }

        _currentWebCamDevice =
            webcamList.FirstOrDefault(device => device.Key == Properties.Settings.Default.VideoWebcam);

        // The webcam list has no appended entry. The last detected camera is chosen when the saved
        // one is missing, and with no cameras the selection stays the default pair with a null
        // key.
        if (_currentWebCamDevice.Equals(new KeyValuePair<string, string>()))
        {
            if (WebcamDevices.Count > 0)
            {
                CurrentWebcamDevice = WebcamDevices[WebcamDevices.Count - 1];
            }
        }
    }

    /// <summary>
    /// Overwrites the last entry of each audio list with the current language's text. Init always
    /// appends that entry, so both lists hold at least one item. Each selection is then found again
    /// by its saved key: with "" stored, the lookup returns the new pair carrying the new
    /// language's text. The webcam list is left as it is, and only the two audio selections are
    /// announced.
    /// </summary>
    public void VideoSettingsRetranslate()
    {
        AudioInputDevices[AudioInputDevices.Count - 1] = new KeyValuePair<string, string>("", Localization.Localization.DoNotRecordAudio);
        AudioOutputDevices[AudioOutputDevices.Count - 1] = new KeyValuePair<string, string>("", Localization.Localization.DoNotRecordAudio);

        _currentOutputDevice =
            AudioOutputDevices.FirstOrDefault(device => device.Key == Properties.Settings.Default.VideoAudioOutput);

        if (_currentOutputDevice.Equals(new KeyValuePair<string, string>()))
        {
            CurrentOutputDevice = AudioOutputDevices[AudioOutputDevices.Count - 1];
        }

        _currentInputDevice =
            AudioInputDevices.FirstOrDefault(device => device.Key == Properties.Settings.Default.VideoAudioInput);

        if (_currentInputDevice.Equals(new KeyValuePair<string, string>()))
        {
            CurrentInputDevice = AudioInputDevices[AudioInputDevices.Count - 1];
        }

        OnPropertyChanged(nameof(CurrentInputDevice));
        OnPropertyChanged(nameof(CurrentOutputDevice));
    }
}

/*
 * Binds global keyboard shortcuts to capture, video and window actions, and keeps them in step
 * with the persisted settings in Properties.Hotkeys.Default. One HotkeyListener holds every
 * registration, and each Hotkey field keeps the object currently registered for its action, or
 * null when there is none. The string properties turn user input into registrations through
 * TrySetHotKey, then save the value and raise change notification. SetHotkeysState reloads all of
 * them from settings at construction and on reset. OnHotkeyPressed maps a pressed hotkey back to
 * its action. The Escape cancel key exists only while ScreenshotLine reports a pending operation.
 */
using System;
using System.Reactive.Linq;
using DrawingSystem.Entities;
using Galleto.Models;
using WK.Libraries.HotkeyListenerNS;
using Application = System.Windows.Application;

namespace Galleto.Core
{
    public class HotkeyLine : BaseInpc
    {
        /// <summary>
        /// Backing field for Instance; the object is created on first access to that property.
        /// </summary>
        private static HotkeyLine _instance;
        /// <summary>
        /// Every registration made by this class goes through this listener, and its HotkeyPressed
        /// event is the only way actions are triggered.
        /// </summary>
        private readonly HotkeyListener _hotkeyListener = new HotkeyListener();

        /// <summary>
        /// Each field holds the exact Hotkey object last added to the listener for that action.
        /// TrySetHotKey removes that object before replacing it, so a field that goes stale would
        /// leave its old combination registered.
        /// </summary>
        private Hotkey _cropArea;
        private Hotkey _fullScreen;
        private Hotkey _lastArea;
        private Hotkey _fiveSecFullScreen;
        private Hotkey _areaAndUpload;
        private Hotkey _freezedScreenSnap;
        private Hotkey _openLastImage;
        private Hotkey _toggleDropzone;
        private Hotkey _openFromClipboard;
        private Hotkey _openRecordPause;
        private Hotkey _stop;
        private Hotkey _toggleWebcam;
        private Hotkey _arrowOnVideo;
        private Hotkey _rectOnVideo;
        private Hotkey _penOnVideo;
        /// <summary>
        /// Not persisted and not in SetHotkeysState; it is registered as Escape only while
        /// OperationIsPending is true.
        /// </summary>
        private Hotkey _cancelAction;
        
        private HotkeyLine()
        {
            // Runs before the handler is attached, so registrations made here cannot raise actions
            // until construction reaches the next line.
            SetHotkeysState();
            _hotkeyListener.HotkeyPressed += OnHotkeyPressed;

            // Re-registers every hotkey from settings whenever MainLine publishes a reset,
            // whatever the published value is.
            MainLine.Instance.ResetSettingsObservable
                .Subscribe(reset =>
                {
                    SetHotkeysState();
                });
            
            // Do plus an empty Subscribe attaches a side effect to each emitted pending state, so
            // Escape is only grabbed while an operation can be cancelled.
            ScreenshotLine.Instance.OperationIsPending
                .Do(state =>
                {
                    // The change is queued on the application dispatcher, so the listener is
                    // touched on the UI thread and after the emission has returned.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (state)
                        {
                            // Going through TrySetHotKey removes any earlier Escape registration
                            // first, so two true states in a row leave only one registered.
                            TrySetHotKey(ref _cancelAction, _hotkeyListener, "Escape");
                        }
                        else
                        {
                            try
                            {
                                // Only the registration is removed. The field keeps its object
                                // until the next true state replaces it.
                                _hotkeyListener.Remove(_cancelAction);
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e);
                                // After logging, the exception is rethrown inside the dispatcher
                                // callback rather than swallowed.
                                throw;
                            }
                        }
                    }));
                })
                .Subscribe();
        }

        /// <summary>
        /// Получение именнованного класса для работы с хоткеем внутри же класса этого хоткея
        /// </summary>
        public static HotkeyLine Instance => _instance ?? (_instance = new HotkeyLine());

        /// <summary>
        /// Хоткей для вызова вырезателя
        /// </summary>      
        public string CropArea
        {
            // "---" is shown when no hotkey is registered: the value was empty, could not be
            // parsed or added, or was never set.
            get => _cropArea?.ToString() ?? "---";
            set 
            { 
                // The result of TrySetHotKey is not checked. The value is saved and the
                // notification is raised even when registration returned false; the getter then
                // shows "---".
                TrySetHotKey(ref _cropArea, _hotkeyListener, value);
                // Settings are written after the registration attempt, so the stored string is the
                // raw input, not the Hotkey's ToString form that the getter returns.
                Properties.Hotkeys.Default.CropArea = value;
                Properties.Hotkeys.Default.Save();
                // Raised last, so a binding that rereads the getter sees the updated field.
                OnPropertyChanged(nameof(CropArea));
            }
        }

        /// <summary>
        /// Хоткей для полноэкранного снимка
        /// </summary>        
        public string FullScreen
        {
            get => _fullScreen?.ToString() ?? "---";
            set 
            { 
                // Same pattern as CropArea. Setting "" unregisters the key, stores "" and makes
                // the getter show "---".
                TrySetHotKey(ref _fullScreen, _hotkeyListener, value);
                Properties.Hotkeys.Default.FullScreen = value;
                Properties.Hotkeys.Default.Save();
                OnPropertyChanged(nameof(FullScreen));
            }
        }

        /// <summary>
        /// Хоткей для захвата прошлой выделенной области на экране
        /// </summary>        
        public string LastArea
        {
            get => _lastArea?.ToString() ?? "---";
            set 
            { 
                TrySetHotKey(ref _lastArea, _hotkeyListener, value);
                Properties.Hotkeys.Default.LastArea = value;
                Properties.Hotkeys.Default.Save();
                OnPropertyChanged(nameof(LastArea));
            }
        }

        /// <summary>
        /// Хоткей для полноэкранного снимка с таймаутом в пять секунд
        /// </summary>       
        public string FiveSecFullScreen
        {
            get => _fiveSecFullScreen?.ToString() ?? "---";
            set 
            { 
                TrySetHotKey(ref _fiveSecFullScreen, _hotkeyListener, value);
                Properties.Hotkeys.Default.FiveSecFullScreen = value;
                Properties.Hotkeys.Default.Save();
                OnPropertyChanged(nameof(FiveSecFullScreen));
            }
        }

        /// <summary>
        /// Хоткей для захвата области выделенной вырезателем и отправки на авторизованный FTP сервер
        /// </summary>  
        public string SnapAreaAndUpload
        {
            get => _areaAndUpload?.ToString() ?? "---";
            set 
            { 
                TrySetHotKey(ref _areaAndUpload, _hotkeyListener, value);
                Properties.Hotkeys.Default.SnapAreaAndUpload = value;
                Properties.Hotkeys.Default.Save();
                OnPropertyChanged(nameof(SnapAreaAndUpload));
            }
        }
        
        /// <summary>
        /// Хоткей для открытия последнего скриншота
        /// </summary>    
        public string OpenLastImage
        {
            get => _openLastImage?.ToString() ?? "---";
            set 
            { 
                TrySetHotKey(ref _openLastImage, _hotkeyListener, value);
                Properties.Hotkeys.Default.OpenLastImage = value;
                Properties.Hotkeys.Default.Save();
                OnPropertyChanged(nameof(OpenLastImage));
            }
        }

        /// <summary>
        /// Хоткей для открытия, сворачивания дропзоны
        /// </summary>    
        public string ToggleDropzone
        {
            get => _toggleDropzone?.ToString() ?? "---";
            set 
            { 
                TrySetHotKey(ref _toggleDropzone, _hotkeyListener, value);
                Properties.Hotkeys.Default.ToggleDropzone = value;
                Properties.Hotkeys.Default.Save();
                OnPropertyChanged(nameof(ToggleDropzone));
            }
        }

        /// <summary>
        /// Хоткей для захвата замерженного скриншота
        /// </summary>      
        public string FreezedScreenSnap
        {
            get => _freezedScreenSnap?.ToString() ?? "---";
            set 
            { 
                TrySetHotKey(ref _freezedScreenSnap, _hotkeyListener, value);
                Properties.Hotkeys.Default.FreezedScreenSnap = value;
                Properties.Hotkeys.Default.Save();
                OnPropertyChanged(nameof(FreezedScreenSnap));
            }
        }

        /// <summary>
        /// Хоткей для открытия изображения из буфера обмена 
        /// </summary>
        public string OpenFromClipboard
        {
            get => _openFromClipboard?.ToString() ?? "---";
            set 
            { 
                TrySetHotKey(ref _openFromClipboard, _hotkeyListener, value);
                Properties.Hotkeys.Default.OpenFromClipboard = value;
                Properties.Hotkeys.Default.Save();
                OnPropertyChanged(nameof(OpenFromClipboard));
            }
        }
        
        /// <summary>
        /// Like the properties above, but for video recording; OnHotkeyPressed sends it to
        /// VideoLine.OpenRecordPause.
        /// </summary>
        public string OpenRecordPause
        {
            get => _openRecordPause?.ToString() ?? "---";
            set 
            { 
                TrySetHotKey(ref _openRecordPause, _hotkeyListener, value);
                Properties.Hotkeys.Default.OpenRecordPause = value;
                Properties.Hotkeys.Default.Save();
                OnPropertyChanged(nameof(OpenRecordPause));
            }
        }
        
        /// <summary>
        /// The property name differs from its backing field _stop and matches the settings key
        /// StopRecord.
        /// </summary>
        public string StopRecord
        {
            get => _stop?.ToString() ?? "---";
            set 
            { 
                TrySetHotKey(ref _stop, _hotkeyListener, value);
                Properties.Hotkeys.Default.StopRecord = value;
                Properties.Hotkeys.Default.Save();
                OnPropertyChanged(nameof(StopRecord));
            }
        }
        
        /// <summary>
        /// Sent to VideoLine.ToggleCamera when pressed.
        /// </summary>
        public string ToggleWebcam
        {
            get => _toggleWebcam?.ToString() ?? "---";
            set 
            { 
                TrySetHotKey(ref _toggleWebcam, _hotkeyListener, value);
                Properties.Hotkeys.Default.ToggleWebcam = value;
                Properties.Hotkeys.Default.Save();
                OnPropertyChanged(nameof(ToggleWebcam));
            }
        }
        
        /// <summary>
        /// The three drawing-tool hotkeys map to EntityType.ARROW, RECT and PENCIL in
        /// OnHotkeyPressed.
        /// </summary>
        public string ArrowOnVideo
        {
            get => _arrowOnVideo?.ToString() ?? "---";
            set 
            {                 
                TrySetHotKey(ref _arrowOnVideo, _hotkeyListener, value);
                Properties.Hotkeys.Default.ArrowOnVideo = value;
                Properties.Hotkeys.Default.Save();
                OnPropertyChanged(nameof(ArrowOnVideo));
            }
        }
        
        public string RectOnVideo
        {
            get => _rectOnVideo?.ToString() ?? "---";
            set 
            {
                TrySetHotKey(ref _rectOnVideo, _hotkeyListener, value);
                Properties.Hotkeys.Default.RectOnVideo = value;
                Properties.Hotkeys.Default.Save();
                OnPropertyChanged(nameof(RectOnVideo));
            }
        }
        
        /// <summary>
        /// Last persisted hotkey; it has the same save and notify order as the others.
        /// </summary>
        public string PenOnVideo
        {
            get => _penOnVideo?.ToString() ?? "---";
            set 
            { 
                TrySetHotKey(ref _penOnVideo, _hotkeyListener, value); 
                Properties.Hotkeys.Default.PenOnVideo = value;
                Properties.Hotkeys.Default.Save();
                OnPropertyChanged(nameof(PenOnVideo));
            }
        }


        /// <summary>
        /// Сброс настроек к стандартным
        /// </summary> 
        public void ResetHotkeys()
        {             
            // Defaults are restored before SetHotkeysState runs, so the re-registration reads the
            // default strings, not the user's.
            Properties.Hotkeys.Default.Reset();
            SetHotkeysState();
        }

        //Метод для работы с интерфейсом вместе со стрингами
        private bool TrySetHotKey(ref Hotkey hotkey, HotkeyListener listener, string value)
        {
            try
            {
                // The old combination is dropped first, so it stops firing even when the new value
                // turns out to be blank or invalid.
                listener.Remove(hotkey);
                // An empty or whitespace value only unregisters, and the getter shows "---".
                if (string.IsNullOrWhiteSpace(value))
                {
                    hotkey = null;
                    return false;
                }

                // Parsing the user string happens here; if it throws, control goes to the catch
                // with hotkey still holding the old, already removed object.
                hotkey = new Hotkey(value);
                // The field is assigned before Add, so if Add throws, the catch removes this new
                // object rather than the old one.
                listener.Add(hotkey);
                return true;
            }
            catch (Exception e)
            {
                // Removes whichever object hotkey refers to after the failure, so a half-added
                // combination does not stay registered, and the getter shows "---".
                listener.Remove(hotkey);
                hotkey = null;
                Console.WriteLine(e);
                return false;
            }
        }

        /// <summary>
        /// Registers the fifteen persisted hotkeys and tells listeners that all of them may have
        /// changed. _cancelAction is left out because OperationIsPending controls it.
        /// </summary>
        private void SetHotkeysState()
        {
            // Each call is independent: a bad stored string leaves only that field null and the
            // other hotkeys still register.
            TrySetHotKey(ref _cropArea, _hotkeyListener, Properties.Hotkeys.Default.CropArea);
            TrySetHotKey(ref _fullScreen, _hotkeyListener, Properties.Hotkeys.Default.FullScreen);
            TrySetHotKey(ref _lastArea, _hotkeyListener, Properties.Hotkeys.Default.LastArea);
            TrySetHotKey(ref _fiveSecFullScreen, _hotkeyListener, Properties.Hotkeys.Default.FiveSecFullScreen);
            TrySetHotKey(ref _areaAndUpload, _hotkeyListener, Properties.Hotkeys.Default.SnapAreaAndUpload);
            TrySetHotKey(ref _freezedScreenSnap, _hotkeyListener, Properties.Hotkeys.Default.FreezedScreenSnap);
            TrySetHotKey(ref _openLastImage, _hotkeyListener, Properties.Hotkeys.Default.OpenLastImage);
            TrySetHotKey(ref _toggleDropzone, _hotkeyListener, Properties.Hotkeys.Default.ToggleDropzone);
            TrySetHotKey(ref _openFromClipboard, _hotkeyListener, Properties.Hotkeys.Default.OpenFromClipboard);
            TrySetHotKey(ref _openRecordPause, _hotkeyListener, Properties.Hotkeys.Default.OpenRecordPause);
            TrySetHotKey(ref _stop, _hotkeyListener, Properties.Hotkeys.Default.StopRecord);
            TrySetHotKey(ref _toggleWebcam, _hotkeyListener, Properties.Hotkeys.Default.ToggleWebcam);
            TrySetHotKey(ref _arrowOnVideo, _hotkeyListener, Properties.Hotkeys.Default.ArrowOnVideo);
            TrySetHotKey(ref _rectOnVideo, _hotkeyListener, Properties.Hotkeys.Default.RectOnVideo);
            TrySetHotKey(ref _penOnVideo, _hotkeyListener, Properties.Hotkeys.Default.PenOnVideo);
            OnPropertyChanged(string.Empty);
        }
        /// <summary>
        /// The checks are separate ifs, not else-ifs, so a pressed hotkey that compares equal to
        /// several fields runs each matching action in the order below.
        /// </summary>
        private void OnHotkeyPressed(object sender, HotkeyEventArgs e)
        {     
            // The first six fields each start a capture in ScreenshotLine with a different
            // ScreenSnapMode; for example _areaAndUpload selects SnapAndUpload.
            if (e.Hotkey == _cropArea)
            {
                ScreenshotLine.Instance.CaptureScreen(ScreenSnapMode.ScreenSnap);
            }
            
            if (e.Hotkey == _fullScreen)
            {
                ScreenshotLine.Instance.CaptureScreen(ScreenSnapMode.FullScreenSnap);
            }
            
            if (e.Hotkey == _lastArea)
            {
                ScreenshotLine.Instance.CaptureScreen(ScreenSnapMode.LastAreaSnap);
            }
            
            if (e.Hotkey == _fiveSecFullScreen)
            {
                ScreenshotLine.Instance.CaptureScreen(ScreenSnapMode.FiveSecFullscreenSnap);
            }
            
            if (e.Hotkey == _areaAndUpload)
            {
                ScreenshotLine.Instance.CaptureScreen(ScreenSnapMode.SnapAndUpload);
            }
            
            if (e.Hotkey == _freezedScreenSnap)
            {
                ScreenshotLine.Instance.CaptureScreen(ScreenSnapMode.FrozenAreaSnap);
            }
            
            // Opening the last image, opening from the clipboard and toggling the dropzone do not
            // capture; they call ScreenshotLine or MainLine directly.
            if (e.Hotkey == _openLastImage)
            {
                ScreenshotLine.Instance.OpenPreviousImage();
            }
            
            if (e.Hotkey == _toggleDropzone)
            {
                MainLine.Instance.ToggleDropzone();
            }
            
            if (e.Hotkey == _openFromClipboard)
            {
                ScreenshotLine.Instance.OpenFromClipboard();
            }
            
            // The remaining persisted hotkeys act on VideoLine: recording control, webcam, and the
            // choice of drawing tool.
            if (e.Hotkey == _openRecordPause)
            {
                VideoLine.Instance.OpenRecordPause();    
            }
            
            if (e.Hotkey == _stop)
            {
                VideoLine.Instance.StopRecord();
            }
            
            if (e.Hotkey == _toggleWebcam)
            {
                VideoLine.Instance.ToggleCamera();
            }
            
            if (e.Hotkey == _arrowOnVideo)
            {
                VideoLine.Instance.ChooseDrawTool(EntityType.ARROW);
            }
            
            if (e.Hotkey == _rectOnVideo)
            {
                VideoLine.Instance.ChooseDrawTool(EntityType.RECT);
            }
            
            if (e.Hotkey == _penOnVideo)
            {
                VideoLine.Instance.ChooseDrawTool(EntityType.PENCIL);
            }

            // Can match only after OperationIsPending has been true at least once, because
            // _cancelAction stays null until then.
            if (e.Hotkey == _cancelAction)
            {
                MainLine.Instance.CancelCurrentAction();
            }
        }
    }
}

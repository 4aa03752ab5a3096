/*
 * Sets up the application when the main view model is constructed and logs each startup step to
 * the console. It clears old history, applies the saved interface culture, creates the dropzone,
 * capture and webcam windows, and resets the temporary storage folder. It then makes sure the
 * external editor list is in a valid state. One settings window instance is shared by MainLine and
 * VideoLine. The screenshot and hotkey singletons are forced into existence in a fixed order, and
 * each finished screenshot opens a new editor. The update check runs in the background, so the
 * constructor returns without waiting for it.
 */
using Galleto.Core;
using Galleto.Models;
using Galleto.Properties;
using Galleto.Utils;
using Galleto.Views;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using WPFLocalizeExtension.Engine;
using VideoCapture = Galleto.Views.VideoCapture;

namespace Galleto.ViewModels
{
    public class MainViewModel : BaseInpc
    {
        /// <summary>
        /// Created together with the view model and handed to both MainLine and VideoLine, so both
        /// open the same window.
        /// </summary>
        private readonly SettingsWindow _settingsWindow = new();

        public MainViewModel()
        {
            Console.WriteLine("-----------------------------------------------------------------------");
            Console.WriteLine("- Main module initialization started");

            ScreenshotStorageFacade.CleanupHistory();
            Console.WriteLine("| History cleanup done");

            LocalizeDictionary.Instance.SetCurrentThreadCulture = true;
            // The culture comes from a stored name. Because SetCurrentThreadCulture is true, the
            // thread culture follows it as well. An unknown name makes the CultureInfo constructor
            // throw, which aborts the rest of startup.
            LocalizeDictionary.Instance.Culture = new CultureInfo(Settings.Default.InterfaceLanguage);
            Console.WriteLine("| Localization culture initialized");

            // Only the constructor runs here; this class keeps no reference to the window.
            _ = new Dropzone();
            Console.WriteLine("| Dropzone initialized");

            _ = new Views.ScreenCapture();
            Console.WriteLine("| Screenshot capture window initialized");

            _ = new WebcamDirectShow();
            Console.WriteLine("| Webcam direct show window initialized");

            IsolatedStorage.ResetFolder("Temp");
            Console.WriteLine("| Isolated storage temp folder resetted");

            ExternalEditorsCheck();
            Console.WriteLine("| External editor check performed");

            MainLine.Instance.SetSettingsWindowInstance(_settingsWindow);
            Console.WriteLine("| Settings window passed to the main line singleton successfuly");

            // Reading Instance forces the singleton to be created at this point in the sequence,
            // after the settings window has been registered.
            _ = TrayIcon.Instance;
            Console.WriteLine("| Tray icon initialized");

            _ = ScreenshotLine.Instance;
            Console.WriteLine("| Screenshot line singleton initialization successfuly");

            // VideoLine receives each window it drives before the hotkeys are initialised below.
            VideoLine.Instance.SetVideoCaptureInstance(new VideoCapture());
            VideoLine.Instance.SetStartVideoRecordInstance(new StartRecord());
            VideoLine.Instance.SetRecordControlInstance(new RecordControl());
            VideoLine.Instance.SetSettingsWindowInstance(_settingsWindow);
            Console.WriteLine("| Video line initializations passed");

            _ = HotkeyLine.Instance;
            Console.WriteLine("| Hotkeys initialization");

            // Every ScreenshotDone value opens a separate, non-modal editor window.
            ScreenshotLine.Instance.ScreenshotDone.Subscribe(screenshotTransition =>
            {
                new ScreenshotEditor(screenshotTransition).Show();
            });

            // The result of this task is discarded. The inner thread calls CheckForUpdates without
            // awaiting its task, so Join waits only for the call's synchronous part, not for the
            // whole check.
            _ = Task.Run(() =>
             {
                 Console.WriteLine("---starting auto-update task---");
                 Thread thread = new(() => UpdateLine.Instance.CheckForUpdates().ConfigureAwait(false));
                 thread.Start();
                 thread.Join();
             });

            Console.WriteLine("- Done");
            Console.WriteLine("-----------------------------------------------------------------------");
        }

        private static void ExternalEditorsCheck()
        {
            // A null list or a null Applications collection makes the lifted comparison false, so
            // only an existing but empty collection is replaced. For example, Count 0 gives 0 < 1,
            // so the list is reset, while null gives false, so nothing changes.
            if (Settings.Default.EditorExternalEditorList?.Applications?.Count < 1)
            {
                Settings.Default.EditorExternalEditorList = new InstalledApplicationSettings()
                {
                    Applications = new List<InstalledApplication>(),
                    DefaultApplication = null
                };
                // Persists the reset list so the next start finds the same state.
                Settings.Default.Save();
            }
        }
    }
}

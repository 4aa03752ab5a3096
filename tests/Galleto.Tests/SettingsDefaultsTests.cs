/*
 * Resets Settings to its defaults and builds each settings class the way a page would. For every
 * bound choice it records the selected index and the number of options. Choices backed by an enum
 * count that enum's values. The audio device choices use the position of the current device in the
 * device list, and that position is -1 when the device is not listed. The single assertion reports
 * the names of out-of-range choices, so a failure shows which pages would start blank.
 */
using System;
using System.Linq;
using Galleto.Models.Settings;
using Galleto.Properties;
using Xunit;

namespace Galleto.Tests
{
    /// <summary>
    /// A first start runs on the defaults: the settings classes behind the pages must turn each
    /// stored default into one of the page's choices (an index of -1 leaves the page's list blank).
    /// </summary>
    [Collection("Settings")]
    public class SettingsDefaultsTests
    {
        [Fact]
        public void OnFirstStartDefaults_EveryChoiceOfThePages_IsAValidOne()
        {
            // Reset works on the shared Settings object, which is why this class sits in the
            // "Settings" collection.
            Settings.Default.Reset();

            var general = new GeneralSettings();
            var interfaceSettings = new InterfaceSettings();
            var video = new VideoSettings();
            var editor = new EditorSettings();

            // Count is an exclusive upper bound: an enum with 3 values accepts the indexes 0 to 2.
            var choices = new (string Name, int Index, int Count)[]
            {
                ("AfterSnap", general.AfterSnap, Enum.GetValues(typeof(AfterSnap)).Length),
                ("AfterUpload", general.AfterUpload, Enum.GetValues(typeof(AfterUpload)).Length),
                ("Timer", interfaceSettings.Timer, Enum.GetValues(typeof(TimerEnum)).Length),
                ("CaptureArea", interfaceSettings.CaptureArea, Enum.GetValues(typeof(CaptureArea)).Length),
                ("SecondLaunch", interfaceSettings.SecondLaunch, Enum.GetValues(typeof(SecondLaunch)).Length),
                ("DropzoneAction", interfaceSettings.DropzoneAction, Enum.GetValues(typeof(DropzoneAction)).Length),
                ("LanguageOption", interfaceSettings.LanguageOption, Enum.GetValues(typeof(LanguageOptions)).Length),
                ("Fps", video.Fps, Enum.GetValues(typeof(FpsValues)).Length),
                ("VideoQuality", video.VideoQuality, Enum.GetValues(typeof(Quality)).Length),
                ("SidebarType", video.SidebarType, Enum.GetValues(typeof(SidebarType)).Length),
                ("SidebarPos", video.SidebarPos, Enum.GetValues(typeof(SidebarPos)).Length),
                ("AudioInput", video.AudioInputDevices.IndexOf(video.CurrentInputDevice), video.AudioInputDevices.Count),
                ("AudioOutput", video.AudioOutputDevices.IndexOf(video.CurrentOutputDevice), video.AudioOutputDevices.Count),
                ("DefaultExtension", editor.DefaultExtension, Enum.GetValues(typeof(Extensions)).Length)
            };

            // The names are collected instead of stopping at the first failure, so one run reports
            // every bad default.
            Assert.Empty(choices.Where(choice => choice.Index < 0 || choice.Index >= choice.Count).Select(choice => choice.Name));
        }
    }
}

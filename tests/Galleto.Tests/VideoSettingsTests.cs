using System.Collections.Generic;
using Galleto.Models.Settings;
using Xunit;

namespace Galleto.Tests
{
    /// <summary>
    /// The video page's refresh: its combo boxes are bound to the device lists, which a rescan
    /// replaces.
    /// </summary>
    [Collection("Settings")]
    public class VideoSettingsTests
    {
        [Fact]
        public void Update_TellsTheBoundDeviceListsThatTheyWereReplaced()
        {
            var video = new VideoSettings();
            var changed = new List<string>();
            video.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            video.VideoSettingsUpdate();

            Assert.Contains(nameof(VideoSettings.AudioInputDevices), changed);
            Assert.Contains(nameof(VideoSettings.AudioOutputDevices), changed);
            Assert.Contains(nameof(VideoSettings.WebcamDevices), changed);
        }
    }
}

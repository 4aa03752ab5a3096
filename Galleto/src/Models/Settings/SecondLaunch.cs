/*
 * Lists the responses to a second launch of the app: show a notification, start a cropped capture,
 * or take a full-screen shot.
 */
using System.ComponentModel;

namespace Galleto.Models.Settings
{
    public enum SecondLaunch
    {
        [Description("Show notification")]ShowNotification,
        [Description("Start making cropping screen")]StartMakingCroppedScreen,
        [Description("Make fullscreen shot")]MakeFullscreenShot
    }
}

/*
 * Lists frame-rate choices whose numeric values equal frames per second, so (int)FpsValues.Fps30
 * is 30.
 */
using System;
using System.ComponentModel;

namespace Galleto.Models.Settings
{
    [Flags]
    public enum FpsValues
    {
        [Description("5FPS")] Fps5 = 5,
        [Description("10FPS")] Fps10 = 10,
        [Description("15FPS")] Fps15 = 15,
        [Description("30FPS")] Fps30 = 30,
        [Description("60FPS")] Fps60 = 60
    }
}

/*
 * Names the two capture-area modes, Default and Quick, each with a matching Description label.
 */
using System.ComponentModel;

namespace Galleto.Models.Settings;

public enum CaptureArea
{
    [Description("Default")]Default,
    [Description("Quick")]Quick
}

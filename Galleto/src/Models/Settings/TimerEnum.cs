/*
 * Lists delay choices whose values equal seconds, so (int)TimerEnum.Eight is 8.
 */
using System.ComponentModel;

namespace Galleto.Models.Settings;

public enum TimerEnum
{
    [Description("3 seconds")]Three = 3,
    [Description("5 seconds")]Five = 5,
    [Description("8 seconds")]Eight = 8,
    [Description("10 seconds")]Ten = 10
}

/*
 * Ranks quality levels with explicit values 0, 2 and 3, so (int)Quality.Medium is 2, not 1.
 */
using System.ComponentModel;

namespace Galleto.Models.Settings
{
    public enum Quality
    {
       [Description("QualityLow")]Low = 0,
       [Description("QualityMedium")]Medium = 2,
       [Description("QualityHigh")]High = 3
    }
}

/*
 * Names the four screen edges a sidebar can sit on, each with a Description label.
 */
using System.ComponentModel;

namespace Galleto.Models.Settings;

public enum SidebarPos
{
    [Description("Top")] Top,
    [Description("Bottom")] Bottom,
    [Description("Left")] Left,
    [Description("Right")] Right,
}

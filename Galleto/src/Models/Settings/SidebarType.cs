/*
 * Lists the sidebar modes, pinned, floated or hidden, each with a Description label.
 */
using System.ComponentModel;

namespace Galleto.Models.Settings;

public enum SidebarType
{
    [Description("Pinned")]Pinned,
    [Description("Floated")]Floated,
    [Description("Hidden")]Hidden
}

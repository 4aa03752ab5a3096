/*
 * Picks what the dropzone does: upload, or open the editor.
 */
using System.ComponentModel;

namespace Galleto.Models.Settings;

public enum DropzoneAction
{
    [Description("Upload")] Upload,
    [Description("Open editor")] OpenEditor
}

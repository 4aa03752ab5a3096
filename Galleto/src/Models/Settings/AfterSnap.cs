/*
 * Lists what may follow a screenshot: opening the built-in or an external editor, saving,
 * uploading, or copying to the clipboard.
 */
using System.ComponentModel;

namespace Galleto.Models.Settings
{
    public enum AfterSnap
    {
        /// <summary>
        /// As the first member with value 0, this is the default of an unset field.
        /// </summary>
        [Description("Open editor")] OpenEditor,

        [Description("Open external editor")] OpenExternalEditor,

        [Description("Save screenshot")] SaveScreenshot,

        [Description("Upload screenshot")] UploadScreenshot,

        [Description("Copy to clipboard")] CopyToClipboard
    }
}

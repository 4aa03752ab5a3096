/*
 * Lists what follows an upload: nothing, copying one of two links, or copying to the clipboard,
 * each labeled by a Description attribute.
 */
using System.ComponentModel;

namespace Galleto.Models.Settings
{
    public enum AfterUpload
    {
        [Description("Do nothing")] DoNothing,

        [Description("Copy link to the site")] CopyLinkToTheSite,

        [Description("Copy direct link")] CopyDirectLink,

        [Description("Copy to clipboard")] CopyToClipboard
    }
}

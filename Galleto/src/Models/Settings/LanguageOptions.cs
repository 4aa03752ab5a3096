/*
 * Lists the interface languages, English and Russian, each labeled by a Description attribute.
 */
using System.ComponentModel;

namespace Galleto.Models.Settings
{
    public enum LanguageOptions
    {
        [Description("English")] English,
        [Description("Russian")] Russian,
    }
}

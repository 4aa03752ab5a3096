/*
 * Holds the applications the user has added and the one used by default, saved in settings as XML.
 */
using System.Collections.Generic;
using System.Configuration;

namespace Galleto.Models
{
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class InstalledApplicationSettings
    {
        public List<InstalledApplication> Applications { get; set; }
        public InstalledApplication DefaultApplication { get; set; }
    }
}

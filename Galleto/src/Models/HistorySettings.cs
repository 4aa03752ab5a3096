/*
 * Wraps the upload history list so that settings can store it as XML.
 */
using System.Collections.Generic;
using System.Configuration;

namespace Galleto.Models
{
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class HistorySettings
    {
        public List<HistoryFile> Files { get; set; }
    }
}

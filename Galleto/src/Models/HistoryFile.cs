/*
 * One upload history entry, stored in settings as XML: the file and thumbnail names, local path,
 * date and share link.
 */
using System;
using System.Configuration;

namespace Galleto.Models
{
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class HistoryFile
    {
        public string FileName { get; set; }
        public string ThumbName { get; set; }
        public DateTime Date { get; set; }
        public string FilePath { get; set; }
        public string ShareLink { get; set; }
    }
}

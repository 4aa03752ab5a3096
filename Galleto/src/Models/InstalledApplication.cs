/*
 * Describes an external application that the user can open files with, stored in settings as XML.
 * The constructor that takes only a path uses the executable's file description as the name. If
 * the description is empty, it uses the file name without its extension, so a path ending in
 * editor.exe becomes editor. Icon is extracted from ApplicationPath each time it is read, and it
 * is left out of XML and JSON.
 */
using System.Windows.Media.Imaging;
using Galleto.ExtensionsMethods;
using Newtonsoft.Json;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

namespace Galleto.Models
{
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class InstalledApplication
    {
        public string ApplicationName { get; set; }
        public string ExecuteWithParamPath { get; set; }
        public string ApplicationPath { get; set; }
        public InstalledApplication()
        {
        }
        public InstalledApplication(string applicationName, string executeWithParamPathToExec, string applicationPath)
        {
            ApplicationName = applicationName;
            ExecuteWithParamPath= executeWithParamPathToExec;
            ApplicationPath = applicationPath;
        }

        /// <summary>
        /// This constructor leaves ExecuteWithParamPath null.
        /// </summary>
        public InstalledApplication(string path)
        {
            ApplicationName = string.IsNullOrEmpty(FileVersionInfo.GetVersionInfo(path).FileDescription) ? Path.GetFileNameWithoutExtension(path) : FileVersionInfo.GetVersionInfo(path).FileDescription;
            ApplicationPath = path;
        }

        [XmlIgnore]
        [JsonIgnore]
        public BitmapSource Icon => System.Drawing.Icon.ExtractAssociatedIcon(ApplicationPath).ToImageSource();
    }
}

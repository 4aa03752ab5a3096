using Galleto.Properties;
using Microsoft.Win32;

namespace Galleto.Utils
{
    /// <summary>
    /// Keeps the Explorer context menu verb of image files in line with InterfaceAddContextMenu.
    /// The verb starts Galleto with the file path; the running Galleto gets it through its pipe and
    /// uploads the file.
    /// </summary>
    public static class ContextCommandManager
    {
        /// <summary>
        /// The verb of the current user, for every file Windows perceives as an image.
        /// </summary>
        private const string VerbKeyPath = @"Software\Classes\SystemFileAssociations\image\shell\Galleto";

        /// <summary>
        /// Adds the verb, titled in the current interface language, when the setting is on, and
        /// removes it when it is off.
        /// </summary>
        public static void EnsureRegistryState()
        {
            if (!Settings.Default.InterfaceAddContextMenu)
            {
                Registry.CurrentUser.DeleteSubKeyTree(VerbKeyPath, false);
                return;
            }

            var executablePath = System.Windows.Forms.Application.ExecutablePath;

            using (var verbKey = Registry.CurrentUser.CreateSubKey(VerbKeyPath))
            {
                verbKey.SetValue("", Localization.Localization.SettingsContextMenuUpload);
                verbKey.SetValue("Icon", executablePath);
            }

            using (var commandKey = Registry.CurrentUser.CreateSubKey(VerbKeyPath + @"\command"))
            {
                commandKey.SetValue("", "\"" + executablePath + "\" \"%1\"");
            }
        }
    }
}

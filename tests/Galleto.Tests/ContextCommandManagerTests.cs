/*
 * Turns the setting on, has ContextCommandManager write the per-user registry verb, checks its
 * label and command, then turns the setting off and checks that the key is gone. The label is
 * compared with the localized text read after switching LocalizeDictionary to ru-RU. The
 * invariant-culture text is read first to show that the two differ, so the check cannot pass when
 * no translation exists. The finally block restores the culture and removes the verb even when an
 * assertion fails.
 */
using System.Globalization;
using System.Windows.Forms;
using Galleto.Properties;
using Galleto.Utils;
using Microsoft.Win32;
using WPFLocalizeExtension.Engine;
using Xunit;

namespace Galleto.Tests
{
    /// <summary>
    /// The Explorer verb that hands an image file to Galleto (InterfaceAddContextMenu). Settings are
    /// changed in memory only: mono cannot save the Rect settings.
    /// </summary>
    [Collection("Settings")]
    public class ContextCommandManagerTests
    {
        /// <summary>
        /// A key under HKCU Software\Classes applies to the current user only, and the "image"
        /// association covers every file type the shell treats as an image.
        /// </summary>
        private const string VerbKey = @"Software\Classes\SystemFileAssociations\image\shell\Galleto";

        [Fact]
        public void TheVerbStartsGalletoWithTheFile_InTheInterfaceLanguage_AndGoesWhenTurnedOff()
        {
            var culture = LocalizeDictionary.Instance.Culture;

            try
            {
                LocalizeDictionary.Instance.Culture = CultureInfo.InvariantCulture;
                var english = Localization.Localization.SettingsContextMenuUpload;
                LocalizeDictionary.Instance.Culture = new CultureInfo("ru-RU");
                var russian = Localization.Localization.SettingsContextMenuUpload;

                Settings.Default.InterfaceAddContextMenu = true;
                ContextCommandManager.EnsureRegistryState();

                using (var verb = Registry.CurrentUser.OpenSubKey(VerbKey))
                using (var command = Registry.CurrentUser.OpenSubKey(VerbKey + @"\command"))
                {
                    Assert.NotEqual(english, russian);
                    // The label is the key's default value, the one with an empty name.
                    Assert.Equal(russian, verb?.GetValue(""));
                    // The shell replaces "%1" with the clicked file's path. Both paths are quoted
                    // so that spaces in them survive.
                    Assert.Equal("\"" + Application.ExecutablePath + "\" \"%1\"", command?.GetValue(""));
                }
            }
            finally
            {
                LocalizeDictionary.Instance.Culture = culture;
                Settings.Default.InterfaceAddContextMenu = false;
                ContextCommandManager.EnsureRegistryState();
            }

            // This runs after the finally block, so it checks that turning the setting off deletes
            // the key.
            Assert.Null(Registry.CurrentUser.OpenSubKey(VerbKey));
        }
    }
}

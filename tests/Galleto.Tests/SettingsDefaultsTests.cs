using System;
using System.Linq;
using Galleto.Models.Settings;
using Galleto.Properties;
using WK.Libraries.HotkeyListenerNS;
using Xunit;

namespace Galleto.Tests
{
    /// <summary>
    /// A first start runs on the defaults: each choice must be a value of the enum its settings
    /// page maps it through (else the page's index is -1), and each hotkey must register.
    /// </summary>
    [Collection("Settings")]
    public class SettingsDefaultsTests
    {
        [Fact]
        public void EachChoice_DefaultsToAValueOfItsEnum()
        {
            var choices = new (string Setting, Type Enum)[]
            {
                ("InterfaceSecondLaunch", typeof(SecondLaunch)), ("InterfaceCaptureArea", typeof(CaptureArea)),
                ("InterfaceDropzoneAction", typeof(DropzoneAction)), ("InterfaceTimer", typeof(TimerEnum)),
                ("GeneralAfterScreenshot", typeof(AfterSnap)), ("GeneralAfterUpload", typeof(AfterUpload)),
                ("EditorDefaultExtension", typeof(Extensions)), ("VideoFPS", typeof(FpsValues)),
                ("VideoQuality", typeof(Quality)), ("VideoSideBarType", typeof(SidebarType)),
                ("VideoSideBarPos", typeof(SidebarPos))
            };

            var invalid = choices
                .Select(choice => (choice.Setting, choice.Enum, Value: int.Parse((string)Settings.Default.Properties[choice.Setting].DefaultValue)))
                .Where(choice => !Enum.IsDefined(choice.Enum, choice.Value))
                .Select(choice => $"{choice.Setting} = {choice.Value}");

            Assert.Empty(invalid);
        }

        [Fact]
        public void EachOfTheFifteenHotkeys_DefaultsToItsOwnCombination()
        {
            var hotkeys = Hotkeys.Default.Properties.Cast<System.Configuration.SettingsProperty>()
                .Where(property => property.PropertyType == typeof(string))
                .Select(property => new Hotkey((string)property.DefaultValue))
                .ToList();

            Assert.Equal(15, hotkeys.Count);
            Assert.Equal(15, hotkeys.Distinct().Count());
        }
    }
}

// Stand-in for the WPFLocalizeExtension library, which no package registry serves: only the member
// Galleto calls, the typed lookup of a localized value through LocalizeDictionary.
using System.Globalization;
using System.Windows;
using WPFLocalizeExtension.Engine;

namespace WPFLocalizeExtension.Extensions
{
    /// <summary>
    /// Localized values by key.
    /// </summary>
    public class LocExtension
    {
        /// <summary>
        /// The value under "Assembly:Dictionary:Key" for the culture (the interface culture when
        /// null); a string is asked for, a non-string resource gives its text.
        /// </summary>
        public static T GetLocalizedValue<T>(string key, DependencyObject target, CultureInfo culture)
        {
            var value = LocalizeDictionary.Instance.GetLocalizedObject(key, target, culture);

            if (typeof(T) == typeof(string) && value is not string)
            {
                value = value?.ToString();
            }

            return (T)value;
        }
    }
}

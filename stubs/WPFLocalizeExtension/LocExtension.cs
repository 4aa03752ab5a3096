// Stand-in for the WPFLocalizeExtension library, which no package registry serves: only the members
// Galleto calls, the typed lookup of a localized value through LocalizeDictionary and the {lex:Loc Key}
// markup of its views.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using WPFLocalizeExtension.Engine;

namespace WPFLocalizeExtension.Extensions
{
    /// <summary>
    /// Localized values by key. As markup, {lex:Loc Key} shows the value in the interface culture
    /// and follows each change of the culture.
    /// </summary>
    public class LocExtension : MarkupExtension
    {
        private readonly string _key;

        public LocExtension(string key)
        {
            _key = key;
        }

        /// <summary>
        /// A one-way binding to the dictionary's indexer, which reports a change with the culture.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new Binding("[" + _key + "]")
            {
                Source = LocalizeDictionary.Instance,
                Mode = BindingMode.OneWay
            }.ProvideValue(serviceProvider);
        }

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

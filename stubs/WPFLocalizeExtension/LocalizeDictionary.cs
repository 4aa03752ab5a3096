// Stand-in for the WPFLocalizeExtension library, which no package registry serves: only the members
// Galleto calls. It holds the interface culture and looks keys up in an assembly's resx resources.
// A key reads "Assembly:Dictionary:Key"; left out, the assembly is the program's (the entry
// assembly) and the dictionary is "Localization", the resx that holds Galleto's strings.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Data;

namespace WPFLocalizeExtension.Engine
{
    /// <summary>
    /// The culture of the interface and the lookup of localized resources.
    /// </summary>
    public class LocalizeDictionary : INotifyPropertyChanged
    {
        private const string DefaultDictionary = "Localization";

        private readonly Dictionary<string, ResourceManager> _managers = new Dictionary<string, ResourceManager>();
        private CultureInfo _culture = Thread.CurrentThread.CurrentUICulture;

        public static LocalizeDictionary Instance { get; } = new LocalizeDictionary();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When set, a culture change also sets the formatting culture of the current thread.
        /// </summary>
        public bool SetCurrentThreadCulture { get; set; }

        /// <summary>
        /// The interface culture. Setting it makes it the UI culture of the current thread and of
        /// threads started later, so resources looked up without a culture follow it.
        /// </summary>
        public CultureInfo Culture
        {
            get => _culture;
            set
            {
                _culture = value;
                Thread.CurrentThread.CurrentUICulture = value;
                CultureInfo.DefaultThreadCurrentUICulture = value;

                if (SetCurrentThreadCulture)
                {
                    Thread.CurrentThread.CurrentCulture = value;
                    CultureInfo.DefaultThreadCurrentCulture = value;
                }

                OnPropertyChanged();
                OnPropertyChanged(Binding.IndexerName);
            }
        }

        /// <summary>
        /// The value under the key in the interface culture; the views bind to it through
        /// LocExtension.
        /// </summary>
        public object this[string key] => GetLocalizedObject(key, null, null);

        /// <summary>
        /// Returns the resource stored under the key for the culture (the interface culture when
        /// null), falling back to the neutral resources; the key itself when no resource has it.
        /// </summary>
        public object GetLocalizedObject(string key, DependencyObject target, CultureInfo culture)
        {
            var parts = key.Split(':');
            var name = parts[parts.Length - 1];
            var dictionary = parts.Length > 1 ? parts[parts.Length - 2] : DefaultDictionary;
            var assemblyName = parts.Length > 2 ? parts[0] : Assembly.GetEntryAssembly()?.GetName().Name;

            return GetManager(assemblyName, dictionary)?.GetObject(name, culture ?? Culture) ?? name;
        }

        private ResourceManager GetManager(string assemblyName, string dictionary)
        {
            var id = assemblyName + ":" + dictionary;

            if (!_managers.TryGetValue(id, out var manager))
            {
                var assembly = AppDomain.CurrentDomain.GetAssemblies()
                    .FirstOrDefault(a => a.GetName().Name == assemblyName);
                var resourceName = assembly?.GetManifestResourceNames()
                    .FirstOrDefault(n => n.EndsWith("." + dictionary + ".resources"));

                manager = resourceName == null
                    ? null
                    : new ResourceManager(resourceName.Substring(0, resourceName.Length - ".resources".Length), assembly);
                _managers[id] = manager;
            }

            return manager;
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

//------------------------------------------------------------------------------
// Strongly typed access to Resources.resx (the program's pictures, in src/Resources).
//------------------------------------------------------------------------------

using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Galleto.Properties
{
    /// <summary>
    /// The program's icon and menu pictures.
    /// </summary>
    public class Resources
    {
        private static ResourceManager _resourceMan;
        private static CultureInfo _resourceCulture;

        /// <summary>
        /// The resource manager over Galleto.Properties.Resources.
        /// </summary>
        public static ResourceManager ResourceManager =>
            _resourceMan ??= new ResourceManager("Galleto.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// Culture used for the lookups; null means the current thread's UI culture.
        /// </summary>
        public static CultureInfo Culture
        {
            get => _resourceCulture;
            set => _resourceCulture = value;
        }

        /// <summary>
        /// The program's icon (tray icon).
        /// </summary>
        public static Icon AppIcon => (Icon)ResourceManager.GetObject("AppIcon", _resourceCulture);

        /// <summary>
        /// Picture of the "add folder" menu item.
        /// </summary>
        public static Bitmap AddFolder => (Bitmap)ResourceManager.GetObject("AddFolder", _resourceCulture);

        /// <summary>
        /// Picture of a folder menu item.
        /// </summary>
        public static Bitmap FolderIco => (Bitmap)ResourceManager.GetObject("FolderIco", _resourceCulture);
    }
}

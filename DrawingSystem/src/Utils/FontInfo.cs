/*
 * Bundles font family, style, weight, stretch, size and foreground brush as public mutable fields.
 */
using System.Windows;
using System.Windows.Media;

namespace DrawingSystem.Utils {
    public struct FontInfo {
        public FontFamily family;
        public FontStyle style;
        public FontWeight weight;
        public FontStretch stretch;
        public double size;
        public Brush foreground;
    }
}

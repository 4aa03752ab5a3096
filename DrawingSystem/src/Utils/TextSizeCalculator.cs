/*
 * Measures the size a string takes when drawn in a given font.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace DrawingSystem.Utils
{
    public static class TextSizeCalculator
    {
        public static Size CalculateTextSize(string text, FontInfo font)
        {
            // FormattedText.Width leaves out trailing whitespace, so spaces become narrow 'i'
            // glyphs that get counted.
            var modifiedText = text.Replace(" ", "i");
            if (modifiedText.EndsWith("\r"))
            {
                // A glyph after a final \r lets the empty last line add to the height.
                modifiedText += "i";
            }

            var formattedText = new FormattedText(
                modifiedText,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(font.family, font.style, font.weight, font.stretch),
                font.size,
                font.foreground,
            new NumberSubstitution(),
                1);
            return new Size(formattedText.Width, formattedText.Height);
        }
    }
}

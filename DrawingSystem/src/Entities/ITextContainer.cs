/*
 * Declares three Text-prefixed mouse handlers and read-only stroke brush, thickness and shadow
 * settings; without a modifier the interface is assembly-internal.
 */
using System.Windows.Input;
using System.Windows.Media;


namespace DrawingSystem.Entities {
    interface ITextContainer {

        void TextMouseDown(MouseEventArgs e);
        void TextMouseUp(MouseEventArgs e);
        void TextMouseMove(MouseEventArgs e);

        Brush StrokeBrush { get;}
        int StrokeThickness { get; }
        bool ShadowEnabled { get; }
    }
}

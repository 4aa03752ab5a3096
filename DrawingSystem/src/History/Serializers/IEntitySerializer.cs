/*
 * Exposes read-only stroke settings, with the brush narrowed to SolidColorBrush, a single color.
 */
using System.Windows;
using System.Windows.Media;

namespace DrawingSystem.History.Serializers {

    public interface IEntitySerializer {
        SolidColorBrush StrokeBrush { get; }
        int StrokeThickness { get; }
        bool ShadowEnabled { get; }
    }
}

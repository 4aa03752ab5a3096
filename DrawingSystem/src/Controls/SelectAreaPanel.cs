/*
 * Describes a panel for choosing a selection area: callers set its size, position and coordinates,
 * read its actual size and whether keep-AR mode is on, and are told through events when the
 * selection size changes or changes should be applied.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DrawingSystem.Controls
{
    public delegate void SelectionAreaChangedHandler();
    public delegate void ApplyChangesHandler();

    public interface ISelectAreaPanel
    {
        double ActualWidth { get; }
        double ActualHeight { get; }
        bool IsKeepARModeEnabled { get; }
        void SetSelectionSize(Size size);
        void SetPosition(double left, double top);
        void SetCoordinates(Size selectionSize, Size areaSize);
        List<UIElement> AsList();

        event SelectionAreaChangedHandler SelectionSizeChanged;
        event ApplyChangesHandler ApplyChanges;
    }
}

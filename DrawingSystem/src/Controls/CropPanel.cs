/*
 * Forces a square selection. When one side changes, the other side is set to the same value, or
 * left alone (null) when the two already match. The checkbox is labelled Square.
 */
using System;
using System.Windows;

namespace DrawingSystem.Controls
{
    public class CropPanel : SelectAreaPanel
    {
        public CropPanel(IDrawingController ctrl, IFourCorners entity) : base(ctrl, entity)
        {
            CheckboxText = "Square";
        }

        protected override double? CalculateHeight(double width)
        {
            if (SelectionHeight != width)
            {
                return width;
            }
            return null;
        }

        protected override double? CalculateWidth(double height)
        {
            if (SelectionWidth != height)
            {
                return height;
            }
            return null;
        }

        public override void KeepARModeEnabled(object sender, RoutedEventArgs e)
        {
            if (SelectionWidth != SelectionHeight)
            {
                // Enabling the checkbox shrinks the longer side to the shorter, e.g. 300 x 200
                // becomes 200 x 200.
                int length = Math.Min(SelectionWidth, SelectionHeight);
                SelectionWidth = length;
                SelectionHeight = length;
            }
        }
    }
}

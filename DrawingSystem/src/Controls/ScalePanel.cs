/*
 * Keeps the selection's width-to-height ratio. A changed side asks for the other side as the
 * rounded product or quotient of the stored ratio. Null means no change is needed, or no ratio is
 * known yet. The checkbox starts checked.
 */
using System;
using System.Windows;

namespace DrawingSystem.Controls
{
    public class ScalePanel : SelectAreaPanel
    {
        private double aspectRatio;
        private bool isInitialized;

        public ScalePanel(IDrawingController ctrl, IFourCorners entity) : base(ctrl, entity)
        {
            CheckboxText = "Maintain aspect ratio";
            KeepARMode.IsChecked = true;
        }

        /// <summary>
        /// The aspect ratio is taken from the first size with both sides positive; later sizes
        /// keep it until the checkbox is re-enabled.
        /// </summary>
        public override void SetSelectionSize(Size size)
        {
            base.SetSelectionSize(size);
            if (!isInitialized && SelectionWidth > 0 && SelectionHeight > 0)
            {
                aspectRatio = ((double)SelectionWidth / SelectionHeight);
                isInitialized = true;
            }
        }

        protected override double? CalculateWidth(double height)
        {
            if (aspectRatio > 0)
            {
                // With ratio 1.5 (from 300 x 200), a height of 150 gives width 225.
                double w = Math.Round(height * aspectRatio);
                if (SelectionWidth != w)
                {
                    return w;
                }
            }
            return null;
        }

        protected override double? CalculateHeight(double width)
        {
            if (aspectRatio > 0)
            {
                // With ratio 1.5, a width of 100 gives 66.67, rounded to height 67.
                double h = Math.Round(width / aspectRatio);
                if (SelectionHeight != h)
                {
                    return h;
                }
            }
            return null;
        }

        public override void KeepARModeEnabled(object sender, RoutedEventArgs e)
        {
            if (SelectionWidth > 0 && SelectionHeight > 0)
            {
                // Re-enabling captures the current shape as the new ratio; a zero side leaves the
                // old ratio in place.
                aspectRatio = ((double)SelectionWidth / SelectionHeight);
            }
        }
    }
}

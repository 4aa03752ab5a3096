/*
 * Centers a WPF window in the working area of the monitor that holds it, converting that area from
 * pixels into WPF units first.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace Galleto.ExtensionsMethods;

public static class WindowExtenstions
{
    public static void MoveToCenter(this Window window)
    {
        window = window ?? throw new ArgumentNullException(nameof(window));

        var interop = new WindowInteropHelper(window);
        var workingArea = Screen.FromHandle(interop.Handle).WorkingArea;

        // M11 is the pixel-to-unit scale, or 1 when the window has no presentation source. At 150%
        // scaling it is about 0.667, so a 1920-pixel area starting at 0 becomes 1280 units, and an
        // 800-wide window gets Left = (1280 - 800) / 2 = 240.
        var dpiScalingFactor = PresentationSource.FromVisual(window)?.CompositionTarget?.TransformFromDevice.M11 ?? 1;

        window.Left = dpiScalingFactor * workingArea.Left + ((dpiScalingFactor * workingArea.Width) - window.Width) / 2;
        window.Top = dpiScalingFactor * workingArea.Top + ((dpiScalingFactor * workingArea.Height) - window.Height) / 2;
    }
}

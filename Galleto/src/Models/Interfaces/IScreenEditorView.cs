/*
 * Combines the window and drawing-canvas contracts with the editor's toolbar toggle buttons, grid
 * scale transform and scroll viewer.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Galleto.Models.Interfaces.Base;

namespace Galleto.Models.Interfaces
{
    public interface IScreenEditorView : IView, IVideoCaptureView
    {
        IEnumerable<ToggleButton> ToolbarButtons { get; }
        /// <summary>
        /// Re-declares IView's WindowState, and one public property on an implementing class
        /// satisfies both.
        /// </summary>
        WindowState WindowState { get; set; }
        ScaleTransform GridScale { get; }
        ScrollViewer ScrollViewerElement { get; }
    }
}

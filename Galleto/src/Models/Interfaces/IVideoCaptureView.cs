/*
 * Adds two canvases, a drawing area and an overlay, to the base window contract.
 */
using System.Windows.Controls;
using Galleto.Models.Interfaces.Base;

namespace Galleto.Models.Interfaces;

public interface IVideoCaptureView : IView
{
    Canvas DrawingArea { get; }
    Canvas Overlay { get; }
}

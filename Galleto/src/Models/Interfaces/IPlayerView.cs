/*
 * Adds a media element and a slider to the base window contract for a player window.
 */
using System.Windows.Controls;
using Galleto.Models.Interfaces.Base;

namespace Galleto.Models.Interfaces;

public interface IPlayerView : IView
{
   MediaElement MediaPlayer { get; }
   Slider PlaySlider { get; }
}

/*
 * Adds the frame that holds the current settings page and the grid of page buttons to the base
 * window contract.
 */
using System.Windows.Controls;
using Galleto.Models.Interfaces.Base;

namespace Galleto.Models.Interfaces
{
    public interface ISettingsView : IView
    {
        Frame SettingsActivePage { get; }
        Grid ButtonsGrid { get; }
    }
}

/*
 * Passes a settings view and a modal-state subject to a settings page.
 */
using System.Reactive.Subjects;
using Galleto.Models.Interfaces;

namespace Galleto.Models.Settings
{
    public class SettingsPageArgs
    {
        public ISettingsView View { get; set; }
        public BehaviorSubject<bool> ModalStateSubject { get; set; }
    }
}

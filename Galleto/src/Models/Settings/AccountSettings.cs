/*
 * Account state for the settings pages; setting Authorized raises a change notification.
 */
using Galleto.Core;
using Galleto.Models.ApiModels;

namespace Galleto.Models.Settings
{
    public class AccountSettings : BaseInpc
    {
        private bool _authorized;
        public bool Authorized
        {
            get => _authorized;
            set => SetProperty(ref _authorized, value);
        }

        public User User { get; } = new User() { Id = 0, Email = "", Name = "sd" };
    }
}

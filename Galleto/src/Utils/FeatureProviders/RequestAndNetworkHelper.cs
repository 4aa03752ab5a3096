using System.Net.NetworkInformation;
using Galleto.Properties;

namespace Galleto.Utils.FeatureProviders
{
    /// <summary>
    /// Tells whether the API can be asked: a network is up, and for account requests, a user is
    /// signed in.
    /// </summary>
    public static class RequestAndNetworkHelper
    {
        /// <summary>
        /// True when a network is available and an account (id and token) is stored.
        /// </summary>
        public static bool IsRequestAllowed()
        {
            return IsInternetAvailable() && Account.Default.UserId != 0 &&
                   !string.IsNullOrEmpty(Account.Default.Token);
        }

        /// <summary>
        /// True when any network connection is up.
        /// </summary>
        public static bool IsInternetAvailable()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}

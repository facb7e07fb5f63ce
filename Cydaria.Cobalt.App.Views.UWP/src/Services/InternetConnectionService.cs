/*
 * Checks whether the current internet connection profile is Wi-Fi or mobile data. While
 * subscribed, it also publishes a ThrowErrorMessage through the MvvmCross messenger whenever a
 * network status change leaves neither kind of connection. NetworkConnectionChanged starts
 * listening and NetworkConnectionChangedUnsubscribe stops it.
 */
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Services.InternetConnection;
using MvvmCross.Plugin.Messenger;
using Windows.Networking.Connectivity;

namespace Cydaria.Cobalt.App.Views.UWP.Services
{
    public class InternetConnectionService : IInternetConnectionService
    {
        private readonly IMvxMessenger _messenger;

        public InternetConnectionService(IMvxMessenger messenger)
        {
            _messenger = messenger;
        }

        public bool IsNetworkConnected()
        {
            ConnectionProfile cp = NetworkInformation.GetInternetConnectionProfile();
            // A profile over Ethernet or any other medium counts as not connected, because only
            // the WLAN and WWAN flags are tested.
            return (cp != null && (cp.IsWlanConnectionProfile || cp.IsWwanConnectionProfile));
        }

        public void NetworkConnectionChanged()
        {
            // The event is static, so this subscription keeps the instance reachable until the
            // matching unsubscribe call removes it.
            NetworkInformation.NetworkStatusChanged += NetworkInformation_NetworkStatusChanged;
        }

        public void NetworkConnectionChangedUnsubscribe()
        {
            NetworkInformation.NetworkStatusChanged -= NetworkInformation_NetworkStatusChanged;
        }

        private void NetworkInformation_NetworkStatusChanged(object sender)
        {
            ConnectionProfile cp = NetworkInformation.GetInternetConnectionProfile();
            // The error is sent when there is no profile (no connection at all) or when
            // a profile exists that is neither Wi-Fi nor mobile data.
            if (cp == null || (!cp.IsWlanConnectionProfile && !cp.IsWwanConnectionProfile))
            {
                _messenger.Publish(new ThrowErrorMessage(this));
            }
        }
    }
}

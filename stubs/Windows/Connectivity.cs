// Stand-in for the UWP Windows.Networking.Connectivity network information: the machine's connection
// is reported as Wi-Fi when a network interface other than loopback is up, and as none otherwise.
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Windows.Networking.Connectivity
{
    public delegate void NetworkStatusChangedEventHandler(object sender);

    public sealed class ConnectionProfile
    {
        internal ConnectionProfile()
        {
        }

        public bool IsWlanConnectionProfile => true;

        public bool IsWwanConnectionProfile => false;
    }

    public static class NetworkInformation
    {
        private static NetworkStatusChangedEventHandler _networkStatusChanged;

        public static ConnectionProfile GetInternetConnectionProfile()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Any(i => i.OperationalStatus == OperationalStatus.Up && i.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                ? new ConnectionProfile()
                : null;
        }

        /// <summary>Raised when the machine's network addresses change.</summary>
        public static event NetworkStatusChangedEventHandler NetworkStatusChanged
        {
            add
            {
                _networkStatusChanged += value;
                NetworkChange.NetworkAddressChanged -= OnNetworkAddressChanged;
                NetworkChange.NetworkAddressChanged += OnNetworkAddressChanged;
            }
            remove
            {
                _networkStatusChanged -= value;
                if (_networkStatusChanged == null)
                    NetworkChange.NetworkAddressChanged -= OnNetworkAddressChanged;
            }
        }

        private static void OnNetworkAddressChanged(object sender, EventArgs e) => _networkStatusChanged?.Invoke(null);
    }
}

// Stand-in for Essentials' Connectivity on Android: the phone is on Wi-Fi with internet access, or on
// no network at all (LORLARA_NETWORK=none), and stays so (no change is ever raised). With no network,
// the device's HTTP requests fail to connect, as a phone's do.
using System.Net;
using Microsoft.Maui.Networking;

namespace Android.Device;

internal sealed class ConnectivityStandIn : IConnectivity
{
    public ConnectivityStandIn()
    {
        if (DeviceSettings.Offline)
            HttpClient.DefaultProxy = new NoNetwork();
    }

    public IEnumerable<ConnectionProfile> ConnectionProfiles { get; } = DeviceSettings.Offline ? [] : [ConnectionProfile.WiFi];

    public NetworkAccess NetworkAccess => DeviceSettings.Offline ? NetworkAccess.None : NetworkAccess.Internet;

    /// <summary>No network: every request goes to a closed port of this machine and fails to connect.</summary>
    sealed class NoNetwork : IWebProxy
    {
        public ICredentials? Credentials { get; set; }
        public Uri GetProxy(Uri destination) => new("http://127.0.0.1:9/");
        public bool IsBypassed(Uri host) => false;
    }

    public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged { add { } remove { } }
}

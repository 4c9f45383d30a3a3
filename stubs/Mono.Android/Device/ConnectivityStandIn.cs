// Stand-in for Essentials' Connectivity on Android: the phone is on Wi-Fi with internet access, and
// stays so (no change is ever raised).
using Microsoft.Maui.Networking;

namespace Android.Device;

internal sealed class ConnectivityStandIn : IConnectivity
{
    public IEnumerable<ConnectionProfile> ConnectionProfiles { get; } = [ConnectionProfile.WiFi];

    public NetworkAccess NetworkAccess => NetworkAccess.Internet;

    public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged { add { } remove { } }
}

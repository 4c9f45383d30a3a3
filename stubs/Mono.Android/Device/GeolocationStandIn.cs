// Stand-in for Essentials' Geolocation on Android: the phone's position is the one set in
// LORLARA_LOCATION ("lat,lng", default the centre of Prague), fixed to within 10 m, and known at once.
using Microsoft.Maui.Devices.Sensors;

namespace Android.Device;

internal sealed class GeolocationStandIn : IGeolocation
{
    public Task<Location?> GetLastKnownLocationAsync() => Task.FromResult<Location?>(Here());

    public Task<Location?> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
    {
        cancelToken.ThrowIfCancellationRequested();
        return Task.FromResult<Location?>(Here());
    }

    public bool IsListeningForeground => false;

    public bool IsEnabled => true;

    // The app never listens for moves.
    public Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request)
        => throw new NotSupportedException("This device does not report moves.");

    public void StopListeningForeground() { }

    public event EventHandler<GeolocationLocationChangedEventArgs>? LocationChanged { add { } remove { } }

    public event EventHandler<GeolocationListeningFailedEventArgs>? ListeningFailed { add { } remove { } }

    static Location Here()
    {
        var (latitude, longitude) = DeviceSettings.Location;
        return new Location(latitude, longitude, DateTimeOffset.UtcNow) { Accuracy = 10 };
    }
}

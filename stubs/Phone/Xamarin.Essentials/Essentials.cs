// Stand-in of Xamarin.Essentials: the device state the pages read, from settings read when called:
// DEVICE_OFFLINE (set = no data service), DEVICE_GPS ("lat,lon"; "none" = no fix), DEVICE_BATTERY (0..1).
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }
    public enum GeolocationAccuracy { Default, Lowest, Low, Medium, High, Best }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess =>
            string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DEVICE_OFFLINE")) ? NetworkAccess.Internet : NetworkAccess.None;
    }

    public class Location
    {
        public Location() { }
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy) { DesiredAccuracy = accuracy; }
        public GeolocationAccuracy DesiredAccuracy { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>Guatemala City, where no DEVICE_GPS is given.</summary>
        const string DefaultPosition = "14.6349,-90.5069";

        /// <summary>
        /// The requested accuracy is ignored here, and the current and last-known location are
        /// always the same fix, unlike Xamarin.Essentials.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request) => Task.FromResult(Current());
        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Current());

        static Location Current()
        {
            var gps = Environment.GetEnvironmentVariable("DEVICE_GPS");
            if (string.IsNullOrEmpty(gps)) gps = DefaultPosition;
            if (gps == "none") return null;
            var parts = gps.Split(',');
            return new Location(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
        }
    }

    public static class Battery
    {
        public static double ChargeLevel
        {
            get
            {
                var level = Environment.GetEnvironmentVariable("DEVICE_BATTERY");
                return string.IsNullOrEmpty(level) ? 0.8 : double.Parse(level, CultureInfo.InvariantCulture);
            }
        }
    }

    public static class Vibration
    {
        /// <summary>
        /// Does nothing here, whereas Xamarin.Essentials makes the device vibrate for the given
        /// duration.
        /// </summary>
        public static void Vibrate(TimeSpan duration) { }
    }

    public class FeatureNotSupportedException : NotSupportedException { }
    public class FeatureNotEnabledException : InvalidOperationException { }
    public class PermissionException : UnauthorizedAccessException { }
}

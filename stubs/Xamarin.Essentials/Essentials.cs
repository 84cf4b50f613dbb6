// Stand-in for the Xamarin.Essentials device APIs that the app calls, off a phone: the served package
// throws NotImplementedInReferenceAssemblyException for these. Same namespace and names.
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        /// <summary>The version of the running program (the phone platform's app).</summary>
        public static string CurrentVersion =>
            (Assembly.GetEntryAssembly() ?? typeof(VersionTracking).Assembly).GetName().Version.ToString();
    }

    /// <summary>Keeps each key in a file of its own in the user's local application data.</summary>
    public static class SecureStorage
    {
        static string PathOf(string key)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Xamarin.Essentials", "SecureStorage");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, key);
        }

        public static Task<string> GetAsync(string key)
        {
            var path = PathOf(key);
            return Task.FromResult(File.Exists(path) ? File.ReadAllText(path) : null);
        }

        public static Task SetAsync(string key, string value)
        {
            File.WriteAllText(PathOf(key), value ?? throw new ArgumentNullException(nameof(value)));
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            var path = PathOf(key);
            if (!File.Exists(path))
                return false;
            File.Delete(path);
            return true;
        }
    }

    public static class Launcher
    {
        /// <summary>There is no browser: the address is printed.</summary>
        public static Task OpenAsync(Uri uri)
        {
            Console.WriteLine("OPEN " + uri);
            return Task.CompletedTask;
        }
    }

    public enum GeolocationAccuracy { Default, Lowest, Low, Medium, High, Best }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy) { DesiredAccuracy = accuracy; }
        public GeolocationAccuracy DesiredAccuracy { get; set; }
    }

    public enum DistanceUnits { Kilometers, Miles }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }

        /// <summary>The great-circle (haversine) distance between two positions.</summary>
        public static double CalculateDistance(Location from, Location to, DistanceUnits units)
        {
            const double earthRadiusKm = 6371.0;
            double Radians(double degrees) => degrees * Math.PI / 180.0;
            var dLat = Radians(to.Latitude - from.Latitude);
            var dLon = Radians(to.Longitude - from.Longitude);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                    Math.Cos(Radians(from.Latitude)) * Math.Cos(Radians(to.Latitude)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            var km = earthRadiusKm * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return units == DistanceUnits.Kilometers ? km : km / 1.609344;
        }
    }

    public static class Geolocation
    {
        /// <summary>
        /// The device position comes from the setting DEVICE_LOCATION ("latitude,longitude");
        /// without it the device has no location. A value that is no position stands for a device
        /// that has no fix yet: the answer is null.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            var setting = Environment.GetEnvironmentVariable("DEVICE_LOCATION");
            if (string.IsNullOrWhiteSpace(setting))
                throw new FeatureNotSupportedException("This device has no location.");
            var parts = setting.Split(',');
            var style = System.Globalization.NumberStyles.Float;
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            if (parts.Length != 2 || !double.TryParse(parts[0], style, culture, out var latitude) || !double.TryParse(parts[1], style, culture, out var longitude))
                return Task.FromResult<Location>(null);
            return Task.FromResult(new Location(latitude, longitude));
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message) { }
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message) { }
    }
}

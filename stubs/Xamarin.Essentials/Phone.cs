// Stand-in for Xamarin.Essentials (the served 1.8.1 throws off a phone for the services the app
// uses): the phone's storage, connection, permissions (granted once asked for), location and the
// apps it opens. Its app folder is DEVICE_DATA (default ~/.jalnorio-device), its GPS reads
// DEVICE_LOCATION ("lat,lon"), DEVICE_NETWORK=off starts it offline; what a phone would open or
// show is printed as a line starting "device:".
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    static class DeviceFolder
    {
        public static string Get(string name)
        {
            string root = Environment.GetEnvironmentVariable("DEVICE_DATA")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".jalnorio-device");
            return Directory.CreateDirectory(Path.Combine(root, name)).FullName;
        }
    }

    /// <summary>Kept as one file a key in DEVICE_DATA/secure, so a value outlives a restart.</summary>
    public static class SecureStorage
    {
        static string FileOf(string key) => Path.Combine(DeviceFolder.Get("secure"), Uri.EscapeDataString(key));

        public static Task SetAsync(string key, string value)
        {
            File.WriteAllText(FileOf(key), value);
            return Task.CompletedTask;
        }

        public static Task<string> GetAsync(string key)
        {
            string file = FileOf(key);
            return Task.FromResult(File.Exists(file) ? File.ReadAllText(file) : null);
        }

        public static void RemoveAll()
        {
            Directory.Delete(DeviceFolder.Get("secure"), true);
        }
    }

    public static class FileSystem
    {
        public static string AppDataDirectory => DeviceFolder.Get("files");
    }

    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet,
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            NetworkAccess = access;
        }

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        /// <summary>DEVICE_NETWORK=off starts the phone without a connection.</summary>
        public static NetworkAccess NetworkAccess { get; private set; } =
            Environment.GetEnvironmentVariable("DEVICE_NETWORK") == "off" ? NetworkAccess.None : NetworkAccess.Internet;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>The phone stand-in switches the connection on and off with this.</summary>
        public static void SetNetworkAccess(NetworkAccess access)
        {
            NetworkAccess = access;
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access));
        }
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted,
    }

    /// <summary>
    /// Nothing is granted until the app asks; the user then allows it, and the phone keeps the
    /// grant in DEVICE_DATA/permissions.
    /// </summary>
    public static class Permissions
    {
        public abstract class BasePermission
        {
        }

        public class Camera : BasePermission { }
        public class StorageRead : BasePermission { }
        public class StorageWrite : BasePermission { }
        public class LocationWhenInUse : BasePermission { }
        public class LocationAlways : BasePermission { }

        static string FileOf<TPermission>() => Path.Combine(DeviceFolder.Get("permissions"), typeof(TPermission).Name);

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
            => Task.FromResult(File.Exists(FileOf<TPermission>()) ? PermissionStatus.Granted : PermissionStatus.Denied);

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            File.WriteAllText(FileOf<TPermission>(), "");
            Console.WriteLine("device: allowed " + typeof(TPermission).Name);
            return Task.FromResult(PermissionStatus.Granted);
        }
    }

    public static class Launcher
    {
        public static Task<bool> CanOpenAsync(string uri) => Task.FromResult(true);

        public static Task<bool> TryOpenAsync(string uri)
        {
            Console.WriteLine("device: open " + uri);
            return Task.FromResult(true);
        }
    }

    public enum NavigationMode
    {
        None,
        Default,
        Bicycling,
        Driving,
        Transit,
        Walking,
    }

    public class MapLaunchOptions
    {
        public string Name { get; set; }

        public NavigationMode NavigationMode { get; set; }
    }

    public static class Map
    {
        public static Task OpenAsync(Location location, MapLaunchOptions options)
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "device: navigate ({0}) to {1}: {2}, {3}",
                options.NavigationMode, options.Name, location.Latitude, location.Longitude));
            return Task.CompletedTask;
        }
    }

    public static class AppInfo
    {
        public static void ShowSettingsUI()
        {
            Console.WriteLine("device: settings");
        }
    }

    public static class Geolocation
    {
        /// <summary>DEVICE_LOCATION as "lat,lon", by default near the seed's orders in Prague.</summary>
        public static Task<Location> GetLastKnownLocationAsync()
        {
            string[] parts = (Environment.GetEnvironmentVariable("DEVICE_LOCATION") ?? "50.0755,14.4378").Split(',');
            return Task.FromResult(new Location(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture)));
        }

        public static Task<Location> GetLocationAsync() => GetLastKnownLocationAsync();
    }
}

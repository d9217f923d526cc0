// Stand-ins for the phone's device services (no device here): preferences kept in a file, and a
// dialer, browser and launcher that print what they are asked (the launcher throws, as Android does,
// for a map link when the phone has no maps app). The platform installs these
// through MAUI's internal SetDefault/SetCurrent; the host does the same by reflection.
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Storage;

namespace Host;

static class Device
{
    public static void Install(string preferencesFile, TextWriter output, bool mapsApp)
    {
        Set(typeof(Preferences), "SetDefault", new FilePreferences(preferencesFile));
        Set(typeof(PhoneDialer), "SetDefault", new PrintingDialer(output));
        Set(typeof(Browser), "SetDefault", new PrintingBrowser(output));
        Set(typeof(Launcher), "SetDefault", new PrintingLauncher(output, mapsApp));
        Set(typeof(DeviceInfo), "SetCurrent", new PhoneInfo());
        Set(typeof(AppInfo), "SetCurrent", new PhoneAppInfo());
        Set(typeof(Connectivity), "SetCurrent", new OnlineConnectivity());
        DependencyService.RegisterSingleton<IFontNamedSizeService>(new NamedFontSizes());
    }

    static void Set(Type type, string method, object implementation) =>
        type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [implementation]);

    /// <summary>Preferences in a JSON file of key/value text, written on every change.</summary>
    sealed class FilePreferences : IPreferences
    {
        readonly string file;
        readonly Dictionary<string, string> values;

        public FilePreferences(string file)
        {
            this.file = file;
            values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) ?? new() : new();
        }

        static string Key(string key, string? sharedName) => sharedName is null ? key : $"{sharedName}/{key}";

        void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file))!);
            File.WriteAllText(file, JsonSerializer.Serialize(values));
        }

        public bool ContainsKey(string key, string? sharedName = null) { lock (values) return values.ContainsKey(Key(key, sharedName)); }

        public void Remove(string key, string? sharedName = null) { lock (values) { values.Remove(Key(key, sharedName)); Save(); } }

        /// <summary>
        /// A key whose own name holds '/' is taken for a shared one, so Clear() without a shared
        /// name keeps it.
        /// </summary>
        public void Clear(string? sharedName = null)
        {
            lock (values)
            {
                foreach (var key in values.Keys.Where(k => sharedName is null ? !k.Contains('/') : k.StartsWith(sharedName + "/")).ToList())
                    values.Remove(key);
                Save();
            }
        }

        public void Set<T>(string key, T value, string? sharedName = null)
        {
            lock (values)
            {
                if (value is null) values.Remove(Key(key, sharedName));
                else values[Key(key, sharedName)] = Convert.ToString(value, CultureInfo.InvariantCulture)!;
                Save();
            }
        }

        /// <summary>
        /// Converts the stored text to any convertible type, whereas MAUI's preferences accept only
        /// a fixed set of types and throw NotSupportedException for others.
        /// </summary>
        public T Get<T>(string key, T defaultValue, string? sharedName = null)
        {
            lock (values)
                return values.TryGetValue(Key(key, sharedName), out var text)
                    ? (T)Convert.ChangeType(text, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture)
                    : defaultValue;
        }
    }

    sealed class PrintingDialer(TextWriter output) : IPhoneDialer
    {
        public bool IsSupported => true;
        /// <summary>
        /// Prints any number, even an empty one, which MAUI's dialer rejects by throwing.
        /// </summary>
        public void Open(string number) => output.WriteLine($"[dialer] {number}");
    }

    sealed class PrintingBrowser(TextWriter output) : IBrowser
    {
        public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
        {
            output.WriteLine($"[browser] {uri.OriginalString}");
            return Task.FromResult(true);
        }
    }

    sealed class PrintingLauncher(TextWriter output, bool mapsApp) : ILauncher
    {
        bool Opens(Uri uri) => mapsApp || uri.Scheme != "geo";

        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(Opens(uri));

        public Task<bool> OpenAsync(Uri uri)
        {
            if (!Opens(uri)) throw new InvalidOperationException($"No app can open {uri.OriginalString}");
            output.WriteLine($"[launcher] {uri.OriginalString}");
            return Task.FromResult(true);
        }

        public Task<bool> OpenAsync(OpenFileRequest request)
        {
            output.WriteLine($"[launcher] {request.File?.FullPath}");
            return Task.FromResult(true);
        }

        public Task<bool> TryOpenAsync(Uri uri) => Opens(uri) ? OpenAsync(uri) : Task.FromResult(false);
    }

    /// <summary>An Android phone.</summary>
    sealed class PhoneInfo : IDeviceInfo
    {
        public string Model => "Host";
        public string Manufacturer => "Host";
        public string Name => "Host phone";
        public string VersionString => "14";
        public Version Version => new(14, 0);
        public DevicePlatform Platform => DevicePlatform.Android;
        public DeviceIdiom Idiom => DeviceIdiom.Phone;
        public DeviceType DeviceType => DeviceType.Virtual;
    }

    /// <summary>The installed app's package, named and versioned from the app's assembly.</summary>
    sealed class PhoneAppInfo : IAppInfo
    {
        static readonly Version version = typeof(WelsaVan.App).Assembly.GetName().Version ?? new(1, 0);
        public string PackageName => "com.welsavan.app";
        public string Name => "WelsaVan";
        public string VersionString => $"{version.Major}.{version.Minor}.{Math.Max(version.Build, 0)}";
        public Version Version => version;
        public string BuildString => Math.Max(version.Revision, 0).ToString(CultureInfo.InvariantCulture);
        /// <summary>
        /// Does nothing, where MAUI opens the app's settings page.
        /// </summary>
        public void ShowSettingsUI() { }
        public AppTheme RequestedTheme => AppTheme.Light;
        public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
        public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
    }

    /// <summary>The phone's sizes for named font sizes such as "Title".</summary>
    sealed class NamedFontSizes : IFontNamedSizeService
    {
        /// <summary>
        /// Fixed sizes: the element type and useOldSizes are ignored.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small or NamedSize.Caption => 12, NamedSize.Medium or NamedSize.Body or NamedSize.Subtitle => 16,
            NamedSize.Large => 22, NamedSize.Title => 24, NamedSize.Header => 96, _ => 14
        };
    }

    sealed class OnlineConnectivity : IConnectivity
    {
        public IEnumerable<ConnectionProfile> ConnectionProfiles => [ConnectionProfile.WiFi];
        public NetworkAccess NetworkAccess => NetworkAccess.Internet;
        /// <summary>
        /// Never raised, unlike MAUI, which raises it when the network changes.
        /// </summary>
        public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged { add { } remove { } }
    }
}

// Stands in for what Xamarin.Forms.Platform.Android's Forms.Init sets up: the platform services (main
// thread, timers, named sizes, opening a URI), the device info of a phone, the system styles and the
// application's isolated storage.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    internal sealed class PhonePlatformServices : IPlatformServices
    {
        private static readonly HttpClient http = new HttpClient();
        private readonly UiThread ui;
        private readonly string dataFolder;
        private readonly Action<string> report;

        public PhonePlatformServices(UiThread ui, string dataFolder, Action<string> report)
        {
            this.ui = ui;
            this.dataFolder = dataFolder;
            this.report = report;
        }

        public bool IsInvokeRequired => !ui.IsCurrent;

        /// <summary>
        /// The theme is always light here, unlike Android's platform services, which follow the
        /// phone's night mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => ui.Post(action);

        public Ticker CreateTicker() => new PhoneTicker(ui);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            var bytes = MD5.HashData(Encoding.UTF8.GetBytes(input));
            var text = new StringBuilder();
            foreach (var b in bytes)
                text.Append(b.ToString("x2"));
            return text.ToString();
        }

        // Android's sizes in scaled pixels, as its platform services give them.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage(Path.Combine(dataFolder, "isolated"));

        /// <summary>
        /// Opening a link only reports it to the host, where Android starts an activity that shows
        /// the address in the browser.
        /// </summary>
        public void OpenUriAction(Uri uri) => report("browser " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback) => ui.StartTimer(interval, callback);

        public void QuitApplication() => report("quit");

        /// <summary>
        /// Every view measures as 100 by 20 units, cut to the constraints, where Android measures
        /// the native control that draws the view; a width constraint of 60 and a height constraint
        /// of 50 give 60 by 20.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            => new SizeRequest(new Size(Math.Min(100, widthConstraint), Math.Min(20, heightConstraint)));
    }

    /// <summary>
    /// The animation ticker. Animations are switched off, as in the phone's developer settings, so
    /// each one jumps to its end.
    /// </summary>
    internal sealed class PhoneTicker : Ticker
    {
        private readonly UiThread ui;
        private bool enabled;

        public PhoneTicker(UiThread ui) => this.ui = ui;

        public override bool SystemEnabled => false;

        protected override void EnableTimer()
        {
            if (enabled)
                return;
            enabled = true;
            ui.StartTimer(TimeSpan.FromMilliseconds(16), () =>
            {
                if (enabled)
                    SendSignals();
                return enabled;
            });
        }

        protected override void DisableTimer() => enabled = false;
    }

    /// <summary>
    /// A phone of 1080 x 2400 pixels at 2.75 pixels a unit, held upright.
    /// </summary>
    internal sealed class PhoneDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// The orientation is set once here and never changes, unlike Android's device info, which
        /// follows the phone as it turns.
        /// </summary>
        public PhoneDeviceInfo() => CurrentOrientation = DeviceOrientation.Portrait;

        public override Size PixelScreenSize => new Size(1080, 2400);

        public override Size ScaledScreenSize => new Size(1080 / ScalingFactor, 2400 / ScalingFactor);

        public override double ScalingFactor => 2.75;
    }

    /// <summary>
    /// The system styles that Device.Styles names, as Android's ResourcesProvider gives them.
    /// </summary>
    public sealed class PhoneSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            void Add(string key, double size) => resources[key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = size } } };
            Add(Device.Styles.TitleStyleKey, 24);
            Add(Device.Styles.SubtitleStyleKey, 16);
            Add(Device.Styles.BodyStyleKey, 16);
            Add(Device.Styles.CaptionStyleKey, 12);
            Add(Device.Styles.ListItemTextStyleKey, 16);
            Add(Device.Styles.ListItemDetailTextStyleKey, 14);
            return resources;
        }
    }

    /// <summary>
    /// The application's isolated storage: a folder under the host's data folder.
    /// </summary>
    internal sealed class FolderStorage : IIsolatedStorageFile
    {
        private readonly string root;

        public FolderStorage(string root)
        {
            this.root = root;
            Directory.CreateDirectory(root);
        }

        private string Full(string path) => Path.Combine(root, path);

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    /// <summary>
    /// Counts the HTTP requests in flight in this process (HttpClient's diagnostic events), so the host
    /// knows the app is still waiting for an answer.
    /// </summary>
    internal sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private static int inFlight;
        private static HttpWatch instance;
        private static readonly object gate = new object();

        public static int InFlight => Volatile.Read(ref inFlight);

        public static void Start()
        {
            lock (gate)
            {
                if (instance != null)
                    return;
                instance = new HttpWatch();
                DiagnosticListener.AllListeners.Subscribe(instance);
            }
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this);
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.HttpRequestOut.Start")
                Interlocked.Increment(ref inFlight);
            else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
                Interlocked.Decrement(ref inFlight);
        }

        public void OnCompleted() { }

        public void OnError(Exception error) { }
    }
}

/*
 * Builds the Xamarin.Forms app in the test process and drives MainPage with no device. StartApp,
 * under a lock and once per process, points every RestServices URL at the closed loopback port,
 * sets a data folder, installs the Forms platform services, device info and DependencyService
 * entries, constructs App and seeds MainViewModel's static content. UiLoop is a
 * SynchronizationContext installed on the test's thread: posted work, including Forms' main-thread
 * calls, waits in a queue until the test calls Pump, and anything it throws is kept. Each test
 * calls ui.Enter and StartApp, acts on MainPage or a control, pumps, then asserts on the page, its
 * BindingContext or a popup.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.Model.StaticContent;
using Lorredex.Consumer.Mobile.Model.Velverel;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.View;
using Lorredex.Consumer.Mobile.View.Helpers;
using Lorredex.Consumer.Mobile.View.Screens.Utility;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.BuyPostage;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Customs;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.MyOrders;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.Waybills;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Security;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.PaymentConfirmation;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Shared;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.TrackTrace;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Utility;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace Lorredex.Consumer.Mobile.Tests
{
    /// <summary>
    /// The app built off a device: Xamarin.Forms gets the platform services Forms.Init would set, the
    /// test's thread runs a UI loop, the services point at a closed port so every call fails at
    /// once, and App builds MainPage with its merged resources.
    /// </summary>
    public class PagesTests
    {
        /// <summary>
        /// Serialises the one-time setup in StartApp.
        /// </summary>
        private static readonly object gate = new object();
        /// <summary>
        /// One loop for the whole class, so its queue, its recorded thread and its kept errors
        /// carry over from test to test.
        /// </summary>
        private static readonly UiLoop ui = new UiLoop();
        /// <summary>
        /// Null until the first StartApp; later calls reuse this App and its MainPage.
        /// </summary>
        private static App app;

        /// <summary>
        /// Every call takes the lock, but only the first does the setup; each call returns the same
        /// MainPage.
        /// </summary>
        private static MainPage StartApp()
        {
            lock (gate)
            {
                if (app == null)
                {
                    // Enter also runs at the start of each test, so the loop's Thread always names
                    // the thread the current test runs on.
                    ui.Enter();
                    // Every public static property of RestServices whose name ends in "Url" is
                    // set, so each service address leads to the closed port.
                    foreach (var property in typeof(RestServices).GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.Name.EndsWith("Url")))
                        property.SetValue(null, "http://127.0.0.1:9");
                    // A fixed folder under temp, reused across runs; FolderFileService and
                    // FolderStorage read it on every call to build their paths.
                    Xamarin.Essentials.HostBridge.DataFolder = Path.Combine(Path.GetTempPath(), "lorredex-pages-tests");
                    // These Forms hooks and DependencyService entries are set before the App
                    // constructor runs, so they are in place when App builds MainPage.
                    Device.PlatformServices = new TestPlatformServices();
                    Device.Info = new TestDeviceInfo();
                    Device.SetFlags(new List<string>());
                    DependencyService.Register<ISystemResourcesProvider, TestSystemResources>();
                    DependencyService.RegisterSingleton<IFileService>(new FolderFileService());
                    app = new App();
                    // Runs whatever the App constructor posted to the loop.
                    ui.Pump();
                    // What Initialise would have loaded from the content host.
                    Lorredex.Consumer.Mobile.ViewModel.MainViewModel.Instance.StaticContent = new StaticContentContainer { CDN = "http://127.0.0.1:9", GlobalCss = "", GlobalJs = "", Sections = new List<StaticContentSection>() };
                }

                // The MainPage property is cast, so it must hold a MainPage.
                return (MainPage)app.MainPage;
            }
        }

        /// <summary>
        /// The screens whose view model needs what the screen before it chose.
        /// </summary>
        private static ScreenViewModel ViewModelWithArguments(ScreenType screenType) => screenType switch
        {
            ScreenType.Loading => new LoadingViewModel(),
            ScreenType.TrackTraceResults => new TrackTraceResultViewModel("RR123456785FO"),
            ScreenType.PdfViewer => new PDFViewModel("pdf", "http://127.0.0.1:9/a.pdf"),
            ScreenType.ImageViewer => new ImageViewModel("image", new FolderFileService().SaveFile(new byte[] { 1, 2, 3 }, "a.png")),
            ScreenType.HtmlViewer => new HTMLViewModel(new StaticContentPage { Title = "page", Modules = new List<StaticContentModule> { new StaticContentModule { HTML = "&lt;p&gt;text&lt;/p&gt;" } } }),
            ScreenType.ForgottenPassword => new ForgottenPasswordViewModel(true),
            ScreenType.Scan => new ScanViewModel(new TaskCompletionSource<string>(), "scan"),
            ScreenType.GenericPayment => new GenericPaymentViewModel("pay", "http://127.0.0.1:9/pay", () => Task.FromResult<bool?>(false), () => Task.CompletedTask),
            ScreenType.SendReceivePaymentConfirmation => new SendReceivePaymentConfirmationViewModel("R1"),
            ScreenType.BuyPostagePaymentConfirmation => new BuyPostagePaymentConfirmationViewModel("R1"),
            ScreenType.CustomsPaymentConfirmation => new CustomsPaymentConfirmationViewModel(1, "P1"),
            ScreenType.OrderDetail => new OrderDetailsViewModel(DateTime.Today, 5, "R1", false),
            ScreenType.ViewCCS => new ViewCCSViewModel(1),
            ScreenType.WaybillDetail => new WaybillDetailViewModel("Sea", "M1", 1),
            ScreenType.ViewBrochure => new ViewBrochureViewModel(new BrochureSummary { BrochureId = 1 }),
            _ => null,
        };

        [Fact]
        public void EveryScreenOpensItsPageBoundToItsViewModel()
        {
            // Re-binds the loop to this test's thread before anything is posted.
            ui.Enter();
            MainPage mainPage = StartApp();
            // Failures are gathered rather than thrown, so one broken screen does not hide the
            // others.
            var failures = new List<string>();

            // Covers every ScreenType value, so a new enum member without a page or view model
            // makes this test fail.
            foreach (ScreenType screenType in Enum.GetValues(typeof(ScreenType)))
            {
                try
                {
                    // ViewModelHelper is asked first; for screens it returns null for, the
                    // hand-built view models with arguments are used, and if both give null the
                    // next assert records "no view model".
                    ScreenViewModel viewModel = ViewModelHelper.GetScreenViewModel(screenType) ?? ViewModelWithArguments(screenType);
                    Assert.True(viewModel != null, "no view model");
                    // The view model must report the same screen it was made for.
                    Assert.Equal(screenType, viewModel.ScreenType);

                    // A false return means MainPage could not map the view model to a page.
                    Assert.True(mainPage.SetNavigationRoot(viewModel, false), "MainPage has no page for it");
                    // Lets posted work from the new page run, so errors it throws land in the
                    // loop's error queue.
                    ui.Pump();
                    Assert.IsAssignableFrom<ContentPage>(mainPage.CurrentPage);
                    // The page must be bound to this very instance, not to a copy or a new view
                    // model.
                    Assert.Same(viewModel, mainPage.CurrentPage.BindingContext);
                    Assert.Same(viewModel, mainPage.CurrentScreenViewModel);
                }
                catch (Exception e)
                {
                    // Reports the wrapped exception's message when there is one, otherwise the
                    // exception's own.
                    failures.Add($"{screenType}: {(e.InnerException ?? e).Message}");
                }
            }

            // Only loop errors with a stack frame in the View namespace count; the trailing dot
            // keeps ViewModel frames out, so errors raised only from view model or service code
            // are dropped.
            failures.AddRange(ui.TakeErrors().Where(e => e.StackTrace?.Contains("Lorredex.Consumer.Mobile.View.") == true).Select(e => "UI loop: " + e));
            // A single assert lists every failure, one per line.
            Assert.True(failures.Count == 0, string.Join(Environment.NewLine, failures));
        }

        [Fact]
        public void AScreenThatNeedsALoginOpensTheLoginPageFirst()
        {
            ui.Enter();
            MainPage mainPage = StartApp();
            // Home is made the root first, so the next navigation starts from a known page.
            mainPage.SetNavigationRoot(ScreenType.Home, false);
            ui.Pump();

            // My addresses asks for a logged-in user; nobody is logged in, so the login page comes
            // first and the navigation waits on it.
            Task<bool> navigation = mainPage.NavigateTo(ScreenType.MyAddresses);
            // Runs the posted work that shows the login page.
            ui.Pump();

            // The navigation task stays incomplete while the login page is open.
            Assert.False(navigation.IsCompleted);
            Assert.IsType<Lorredex.Consumer.Mobile.View.Screens.Security.LoginPage>(mainPage.CurrentPage);
            Assert.IsType<Lorredex.Consumer.Mobile.ViewModel.ViewModels.Security.LoginViewModel>(mainPage.CurrentPage.BindingContext);
        }

        /// <summary>
        /// The UI thread's message loop: work posted to it (continuations of async view model code,
        /// Device.BeginInvokeOnMainThread) runs when the test pumps; what such work throws, which
        /// on a phone would end the app, is kept for the test to look at.
        /// </summary>
        [Fact]
        public void ADropdownShowsItsItemsInThePopupAndTakesThePickedOne()
        {
            // The returned MainPage is not needed here; the call only makes sure the app and Forms
            // are set up.
            ui.Enter();
            StartApp();
            var items = new List<Lorredex.Consumer.Mobile.Model.UI.PickerItem>
            {
                new Lorredex.Consumer.Mobile.Model.UI.PickerItem("Tórshavn", "100"),
                new Lorredex.Consumer.Mobile.Model.UI.PickerItem("Klaksvík", "700"),
            };
            // The control is built directly, without being placed on any page.
            var dropdown = new Lorredex.Consumer.Mobile.View.Controls.Form.Dropdown { Title = "Postcode", Items = items };

            // The task is kept so the test can check that it completes only after a pick.
            Task open = dropdown.Open();
            ui.Pump();

            // The popup just opened is the last entry on the popup plugin's stack.
            var popup = Assert.IsType<Lorredex.Consumer.Mobile.View.Controls.Form.DropdownPopup>(Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Last());
            var popupViewModel = Assert.IsType<Lorredex.Consumer.Mobile.ViewModel.ViewModels.Controls.DropdownPopupViewModel>(popup.BindingContext);
            Assert.Equal("Postcode", popupViewModel.PickerTitle);
            Assert.Contains(popupViewModel.PickerItems, i => i.Title == "Tórshavn");

            // Picking goes through the popup's command, as a tap would, using the instance taken
            // from PickerItems.
            popupViewModel.OnPickerSelectCommand.Execute(popupViewModel.PickerItems.Single(i => i.Title == "Klaksvík"));
            // Runs the posted work that closes the popup and hands the pick back.
            ui.Pump();

            // Open completes once an item is picked.
            Assert.True(open.IsCompleted);
            // The dropdown's SelectedItem carries the ID of the picked item: "700" for Klaksvík.
            Assert.Equal("700", dropdown.SelectedItem.ID);
        }

        private sealed class UiLoop : SynchronizationContext
        {
            /// <summary>
            /// An unbounded queue of posted callbacks with their state, in posting order.
            /// </summary>
            private readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
            /// <summary>
            /// A concurrent queue, so it can be filled and drained from any thread.
            /// </summary>
            private readonly ConcurrentQueue<Exception> errors = new ConcurrentQueue<Exception>();

            /// <summary>
            /// Set by Enter; TestPlatformServices.IsInvokeRequired compares the current thread
            /// against it.
            /// </summary>
            public Thread Thread { get; private set; }

            /// <summary>
            /// Becomes the current thread's SynchronizationContext, so awaits on this thread resume
            /// through Post.
            /// </summary>
            public void Enter()
            {
                Thread = Thread.CurrentThread;
                SetSynchronizationContext(this);
            }

            /// <summary>
            /// Never runs work inline: posted work runs only when a test calls Pump.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

            /// <summary>
            /// Runs the callback at once on the caller's thread, with no queue.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) => d(state);

            /// <summary>
            /// Runs posted work until none has come for a tenth of a second.
            /// </summary>
            public void Pump()
            {
                // Waits up to 100 ms for each item, so work posted by a callback runs in the same
                // pump, and Pump returns only after 100 ms with nothing new.
                while (queue.TryTake(out var item, 100))
                {
                    try
                    {
                        item.callback(item.state);
                    }
                    catch (Exception e)
                    {
                        // Kept rather than rethrown, so one failing callback does not stop the
                        // rest of the queue.
                        errors.Enqueue(e);
                    }
                }
            }

            /// <summary>
            /// Drains the queue, so a second call returns only errors kept after the first; what
            /// earlier tests left in it is returned too.
            /// </summary>
            public List<Exception> TakeErrors()
            {
                var taken = new List<Exception>();
                while (errors.TryDequeue(out var e))
                    taken.Add(e);
                return taken;
            }
        }

        private sealed class TestPlatformServices : IPlatformServices
        {
            /// <summary>
            /// True on any thread other than the loop's, which makes Forms route the work through
            /// BeginInvokeOnMainThread.
            /// </summary>
            public bool IsInvokeRequired => Thread.CurrentThread != ui.Thread;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;
            /// <summary>
            /// Main-thread work is queued and runs only when a test pumps.
            /// </summary>
            public void BeginInvokeOnMainThread(Action action) => ui.Post(_ => action(), null);
            /// <summary>
            /// The ticker below never runs a system timer.
            /// </summary>
            public Ticker CreateTicker() => new TestTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            /// <summary>
            /// Gives the hex of string.GetHashCode; GetMD5Hash returns this same value rather than
            /// an MD5 digest.
            /// </summary>
            public string GetHash(string input) => input.GetHashCode().ToString("x");
            public string GetMD5Hash(string input) => GetHash(input);
            /// <summary>
            /// Every named font size measures 14.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
            public Color GetNamedColor(string name) => Color.Default;
            /// <summary>
            /// Any URI gives an empty stream, with no network call.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(new MemoryStream());
            public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage();
            public void OpenUriAction(Uri uri) { }
            /// <summary>
            /// The callback is never called, so nothing started through Device.StartTimer ever
            /// ticks here.
            /// </summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback) { }
            public void QuitApplication() { }
            /// <summary>
            /// Every view's native size is 100 by 20, whatever the constraints.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
        }

        private sealed class TestTicker : Ticker
        {
            /// <summary>
            /// Reports the system timer as off; enabling and disabling it do nothing.
            /// </summary>
            public override bool SystemEnabled => false;
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }

        private sealed class TestDeviceInfo : DeviceInfo
        {
            /// <summary>
            /// 1080 by 2400 pixels over a scaling factor of 2.75 gives about 392.7 by 872.7, which
            /// the scaled size rounds down to 392 by 872.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 2400);
            public override Size ScaledScreenSize => new Size(392, 872);
            public override double ScalingFactor => 2.75;
        }

        /// <summary>
        /// The files the platform keeps for the app: a folder under the temp folder.
        /// </summary>
        private sealed class FolderFileService : IFileService
        {
            /// <summary>
            /// Path.GetFileName drops any folders in the name, so "x/y/a.png" is kept as
            /// files/a.png, with every file flat in one folder.
            /// </summary>
            private static string Full(string fileName) => Path.Combine(Xamarin.Essentials.HostBridge.DataFolder, "files", Path.GetFileName(fileName));

            /// <summary>
            /// Always answers true; an IO failure is thrown rather than reported as false.
            /// </summary>
            public bool SaveAppData(string fileAsString, string fileName) { SaveFile(fileAsString, fileName); return true; }
            /// <summary>
            /// Null for a file that has never been saved.
            /// </summary>
            public string LoadAppData(string fileName) => File.Exists(Full(fileName)) ? File.ReadAllText(Full(fileName)) : null;
            /// <summary>
            /// Creates the folder first and returns the full path; the ImageViewer case above opens
            /// the path this returns.
            /// </summary>
            public string SaveFile(byte[] fileAsBytes, string fileName) { Directory.CreateDirectory(Path.GetDirectoryName(Full(fileName))); File.WriteAllBytes(Full(fileName), fileAsBytes); return Full(fileName); }
            public string SaveFile(string fileAsString, string fileName) { Directory.CreateDirectory(Path.GetDirectoryName(Full(fileName))); File.WriteAllText(Full(fileName), fileAsString); return Full(fileName); }
            public byte[] LoadFile(string fileName) => File.Exists(Full(fileName)) ? File.ReadAllBytes(Full(fileName)) : null;
            /// <summary>
            /// The path is used as given, not passed through Full, so it must already be a full
            /// path such as SaveFile returns.
            /// </summary>
            public void DeleteFile(string pDFPath) => File.Delete(pDFPath);
        }

        private sealed class FolderStorage : IIsolatedStorageFile
        {
            /// <summary>
            /// Unlike FolderFileService, keeps any folders in the path, under an isolated folder in
            /// the data folder.
            /// </summary>
            private static string Full(string path) => Path.Combine(Xamarin.Essentials.HostBridge.DataFolder, "isolated", path);
            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            /// <summary>
            /// The stream is opened on the path under the data folder; whoever gets it must dispose
            /// it.
            /// </summary>
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }

        public sealed class TestSystemResources : ISystemResourcesProvider
        {
            /// <summary>
            /// A new, empty dictionary on each call, so no system styles or resources are defined.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}

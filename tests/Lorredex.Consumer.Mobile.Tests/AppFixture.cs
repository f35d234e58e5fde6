using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.Service.Service;
using LorredexApi;
using Microsoft.AspNetCore.Builder;
using PhoneHost;
using Xunit;

// The app and the phone host are one per process (Xamarin.Forms and the services keep static state),
// so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Lorredex.Consumer.Mobile.Tests
{
    /// <summary>
    /// What a job's test starts: the API replacement in-process on a loopback port with its seed data,
    /// and the app through the phone host on a new phone (its own data folder: the first launch).
    /// Every fixture in a process uses the same port, because the services keep the first API address
    /// they read.
    /// </summary>
    public sealed class AppFixture : IDisposable
    {
        private static readonly Lazy<int> port = new Lazy<int>(FreePort);

        /// <summary>
        /// StaticContentService reads RestServices.ApiUrl once, when it is first used; so before any
        /// test runs, it reads the address every fixture's API listens on.
        /// </summary>
#pragma warning disable CA2255
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void PointStaticContentAtTheApi()
        {
            RestServices.ApiUrl = "http://127.0.0.1:" + port.Value;
            RuntimeHelpers.RunClassConstructor(typeof(StaticContentService).TypeHandle);
        }

        public WebApplication Api { get; private set; }
        public string ApiUrl { get; private set; }
        public Phone Phone { get; private set; }
        public string DataFolder { get; private set; }

        /// <summary>
        /// What the screen showed after the last command.
        /// </summary>
        public string Screen => Phone.Screen;

        public static async Task<AppFixture> StartAsync()
        {
            var fixture = new AppFixture
            {
                ApiUrl = "http://127.0.0.1:" + port.Value,
                DataFolder = Path.Combine(Path.GetTempPath(), "lorredex-phone-" + Guid.NewGuid().ToString("N")),
            };
            fixture.Api = await ApiServer.StartAsync(fixture.ApiUrl);
            fixture.Phone = Phone.Start(fixture.ApiUrl, fixture.DataFolder);
            return fixture;
        }

        /// <summary>
        /// Does one host command and returns what the phone printed.
        /// </summary>
        public string Run(string command) => Phone.Run(command);

        /// <summary>
        /// Tells the payment site that what it holds under the service type and reference is paid.
        /// </summary>
        public async Task MarkPaid(int serviceTypeId, string reference)
        {
            using var http = new System.Net.Http.HttpClient();
            var reply = await http.PostAsync($"{ApiUrl}/test/payments/{serviceTypeId}/{reference}/paid", null);
            reply.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Looks at the screen again until it shows text, for screens that wait on a timer.
        /// </summary>
        public string WaitFor(string text, int seconds = 20)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            var screen = Screen;
            while (!screen.Contains(text) && DateTime.UtcNow < until)
            {
                Thread.Sleep(200);
                screen = Run("show");
            }
            Assert.Contains(text, screen);
            return screen;
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var free = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return free;
        }

        public void Dispose()
        {
            Phone?.Dispose();
            if (Api != null)
            {
                Api.StopAsync().GetAwaiter().GetResult();
                ((IAsyncDisposable)Api).DisposeAsync().AsTask().GetAwaiter().GetResult();
            }
            try
            {
                Directory.Delete(DataFolder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}

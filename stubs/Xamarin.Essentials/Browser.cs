// Stands in for Xamarin.Essentials.Browser: the page the app opens in the phone's browser is reported to
// the host ("browser URL").
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred = 0,
        External = 1
    }

    public static class Browser
    {
        /// <summary>
        /// Throws UriFormatException for a text that is no absolute URI, as on the phone.
        /// </summary>
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            HostBridge.Report($"browser {new Uri(uri).AbsoluteUri}");
            return Task.CompletedTask;
        }
    }
}

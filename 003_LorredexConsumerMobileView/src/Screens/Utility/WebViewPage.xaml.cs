using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.Model;
using ZXing.Mobile;
using ZXing;
using Lorredex.Consumer.Mobile.View.Screens.Utility;

namespace Lorredex.Consumer.Mobile.View.Screens.Utility
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : ContentPage
    {
        public WebViewPage()
        {
            InitializeComponent();
            // Navigating fires before each load, which lets the cancel redirect be caught before
            // its page renders.
            WebView.Navigating += WebView_Navigating;
            WebView.Navigated += WebView_Navigated;
        }

        private void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            Console.WriteLine("Navigation Success: " + e.Url);
        }

        private void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            Console.WriteLine("Navigation Started: " + e.Url);

            // check if url contain data for filter
            if (e.Url.Contains("/Payment/WebPaymentRedirected") && e.Url.EndsWith("&responseCode=Cancel"))
            {
                // Hidden, as the send & receive and buy postage pages hide theirs: the redirect page
                // still loads and ends the attempt, and the payment's polling then tells the user it
                // failed and goes back. Both conditions must hold: the URL must contain the redirect
                // path and end exactly with the cancel response code, so other redirect outcomes
                // keep showing.
                WebView.IsVisible = false;
            }
        }

        private async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            await MainViewModel.Navigation.NavigateBack();
        }
    }
}

/*
 * Hosts a WebView, logs each navigation it makes, and hides it when the payment redirect reports a
 * cancel. Both the hardware back press and the back tap hand navigation to the bound
 * BuyPostageViewModel, and do nothing if the binding context is another type.
 */
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.BuyPostage;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.BuyPostage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuyPostagePage : ContentPage
    {
        public BuyPostagePage()
        {
            InitializeComponent();
            WebView.Navigating += WebView_Navigating;
            WebView.Navigated += WebView_Navigated;
        }

        protected override bool OnBackButtonPressed()
        {
            (BindingContext as BuyPostageViewModel)?.NavigateBackwards();
            // Returning true consumes the back press, so the page is not popped by default and
            // leaving it depends on the view model.
            return true;
        }

        async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            (BindingContext as BuyPostageViewModel)?.NavigateBackwards();
        }

        void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            Console.WriteLine("Navigation Success: " + e.Url);
        }

        async void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            Console.WriteLine("Navigation Started: " + e.Url);

            // Both tests must hold, so a cancel response code followed by further query parameters
            // leaves the WebView shown.
            if ((e.Url.Contains("/Payment/WebPaymentRedirected")) && (e.Url.EndsWith("&responseCode=Cancel")))
            {
                WebView.IsVisible = false;
            }
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            // Jumps to the top without animation, and the returned task is not awaited.
            Scroll.ScrollToAsync(0, 0, false);
        }
    }
}

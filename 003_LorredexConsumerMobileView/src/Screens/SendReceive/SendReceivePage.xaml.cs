/*
 * Code-behind for a send/receive screen that connects page-level UI actions to its view model. The
 * constructor creates commands that show or hide the Key element and scroll to the top, and
 * subscribes to WebView navigation. When the binding context becomes a SendReceiveViewModel, the
 * scroll command is handed to it. A back press closes Key if it is visible, and otherwise defers
 * to the view model.
 */
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendReceivePage : ContentPage
    {
        public Xamarin.Forms.Command OpenKeyCommand { get; set; }
        public Xamarin.Forms.Command CloseKeyCommand { get; set; }

        /// <summary>
        /// Stored through the bindable-property system, so XAML bindings can set or read it as well
        /// as code.
        /// </summary>
        public ViewModel.Base.Command ScrollToTopCommand
        {
            get { return (ViewModel.Base.Command)GetValue(ScrollToTopCommandProperty); }
            set { SetValue(ScrollToTopCommandProperty, value); }
        }

        public SendReceivePage()
        {
           
            InitializeComponent();
            
            this.OpenKeyCommand = new Xamarin.Forms.Command(() =>
            {
                Key.IsVisible = true;
            });

            this.CloseKeyCommand = new Xamarin.Forms.Command(() =>
            {
                Key.IsVisible = false;
            });

            

            // Built after InitializeComponent so that Scroll exists; OnBindingContextChanged
            // passes it to the view model.
            this.ScrollToTopCommand = new ViewModel.Base.Command(() =>
            {
                this.Scroll.ScrollToAsync(0, 0, false);
            });

            WebView.Navigating += WebView_Navigating;
            WebView.Navigated += WebView_Navigated;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is SendReceiveViewModel viewModel)
            {
                viewModel.ScrollToTopCommand = ScrollToTopCommand;
            }
        }

        private void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
        
        }

        private async void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            var url = e.Url;

            // Only a cancelled payment redirect hides the WebView; navigation itself still
            // proceeds.
            if (url.Contains("/Payment/WebPaymentRedirected") && url.EndsWith("&responseCode=Cancel"))
            {
                WebView.IsVisible = false;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            if (Key.IsVisible == true)
            {
                Key.IsVisible = false;
                // Returning true consumes the press, so the platform never pops the page; closing
                // Key takes priority over leaving.
                return true;
            }

            (BindingContext as SendReceiveViewModel)?.NavigateBackwards();
            return true;
        }

        private async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            // Waits 400 ms, then runs the same back logic as the hardware button on the main
            // thread.
            await Task.Delay(400);

            Device.BeginInvokeOnMainThread(() =>
            {
                this.OnBackButtonPressed();
            });
        }
      
        private void Button_Clicked(object sender, EventArgs e)
        {
            var sendReceiveViewModel = BindingContext as SendReceiveViewModel;

            // A null view model also scrolls, because null compares unequal to 2.
            if (sendReceiveViewModel?.CurrentStep != 2)
            {
                Scroll.ScrollToAsync(0, 0, false);
            }
        }

        private void SendReceiveOrderDetails_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
         
        }
    }
}

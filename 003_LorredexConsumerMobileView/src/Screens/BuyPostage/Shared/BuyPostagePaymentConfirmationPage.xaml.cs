/*
 * Payment confirmation page for the postage purchase flow; its only behavior is a tap handler that
 * navigates back through the static MainViewModel.Navigation.
 */
using Lorredex.Consumer.Mobile.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.BuyPostage.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuyPostagePaymentConfirmationPage : ContentPage
    {
        public BuyPostagePaymentConfirmationPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Async void fits the event handler signature.
        /// </summary>
        async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            await MainViewModel.Navigation.NavigateBack();
        }
    }
}

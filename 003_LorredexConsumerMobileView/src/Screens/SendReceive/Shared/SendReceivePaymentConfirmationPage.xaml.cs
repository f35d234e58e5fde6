/*
 * Code-behind for a compiled XAML page that builds its markup and, when tapped, asks the shared
 * navigation object to go back.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using Lorredex.Consumer.Mobile.ViewModel;


namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendReceivePaymentConfirmationPage : ContentPage
    {
        public SendReceivePaymentConfirmationPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns void to match the event-handler signature, so navigation exceptions are raised
        /// on the UI context rather than returned to any caller.
        /// </summary>
        async void NavigateBack_Tapped(System.Object sender, EventArgs e)
        {
            await MainViewModel.Navigation.NavigateBack();
        }
    }
}

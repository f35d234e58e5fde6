/*
 * Confirmation page compiled from XAML whose code only returns the user to the previous screen,
 * through the static navigator on MainViewModel, when a back control is tapped.
 */
using Lorredex.Consumer.Mobile.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Customs.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomsPaymentConfirmationPage : ContentPage
    {
        /* Constructors */
        public CustomsPaymentConfirmationPage()
        {
            InitializeComponent();
        }

        /* Events */
        private async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            // Awaiting keeps navigation errors inside this event handler rather than dropping
            // them.
            await MainViewModel.Navigation.NavigateBack();
        }
    }
}

/*
 * Code-behind for an address view: tapping a logistics label checks its radio button unless the
 * other one is already checked, and a find-prices tap opens the prices screen.
 */
using System;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.Enum;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendReceiveAddresses : ContentView
    {
        public SendReceiveAddresses()
        {
            InitializeComponent();
        }

        void ToLogisticsTextTap(System.Object sender, System.EventArgs e)
        {
            // A label tap never replaces an existing From choice; it only selects To while From is
            // unchecked.
            if (FromLogisticsRadio.IsChecked != true)
            {
                ToLogisticsRadio.IsChecked = true;
            }
        }

        void FromLogisticsTextTap(System.Object sender, System.EventArgs e)
        {
            // Mirrors ToLogisticsTextTap, so an existing To choice stays selected.
            if (ToLogisticsRadio.IsChecked != true)
            {
                FromLogisticsRadio.IsChecked = true;
            }
        }

        async void FindPrices_Tapped(System.Object sender, System.EventArgs e)
        {
            await MainViewModel.Navigation.NavigateTo(ScreenType.FindPrices);
        }

    }
}

using System;
using Lorredex.Consumer.Mobile.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.MyLorredex
{
    /// <summary>
    /// One address of the address book, new or edited, and saved.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressDetailPage : ContentPage
    {
        public AddressDetailPage()
        {
            InitializeComponent();
        }

        private async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            await MainViewModel.Navigation.NavigateBack();
        }
    }
}

/*
 * Code-behind for a compiled XAML page that only returns to the previous screen when its tap
 * handler fires.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Lorredex.Consumer.Mobile.ViewModel;

namespace Lorredex.Consumer.Mobile.View.Screens.MyLorredex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountStatementPage : ContentPage
    {
        public AccountStatementPage()
        {
            InitializeComponent();
        }

        private async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            // Navigation goes through the shared static MainViewModel.Navigation, not the page's
            // own Navigation property.
            await MainViewModel.Navigation.NavigateBack();
        }
    }
}

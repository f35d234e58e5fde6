/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time; a tap handler returns
 * to the previous screen through MainViewModel's static Navigation.
 */
using Lorredex.Consumer.Mobile.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Velverel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditShoppingListsPage : ContentPage
    {
        public EditShoppingListsPage()
        {
            // Loads the compiled XAML, so the page's declared elements exist only after this call.
            InitializeComponent();
        }
        private async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            await MainViewModel.Navigation.NavigateBack();
        }
    }
}

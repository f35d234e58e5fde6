/*
 * Code-behind for a page that fills its address list with items from a template and navigates back
 * when the back control is tapped.
 */
using Lorredex.Consumer.Mobile.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.MyLorredex
{ 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAddressesPage : ContentPage
    {
        public MyAddressesPage()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which creates AddressList; each list item is
            // built by calling LoadDataTemplate.
            BindableLayout.SetItemTemplate(AddressList, new DataTemplate(LoadDataTemplate));
        }

        private async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            await MainViewModel.Navigation.NavigateBack();
        }
    }
}

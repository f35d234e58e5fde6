/*
 * Code-behind for a XAML-compiled addresses page that builds its view, fetches a view model by key
 * from a shared factory, and returns to the previous page when the back control is tapped.
 */
using Lorredex.Consumer.Mobile.Model.LocalDb;
using Lorredex.Consumer.Mobile.Shared.Enums;
using Lorredex.Consumer.Mobile.ViewModel.Screens;
using Rg.Plugins.Popup.Extensions;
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
        }

        /// <summary>
        /// The direct cast throws InvalidCastException if the factory returns another type for this
        /// key.
        /// </summary>
        MyAddressesPageViewModel ViewModel(ViewModelTypes viewModelKey)
        {
            return (MyAddressesPageViewModel)BindingContextFactory.GetModelForView(viewModelKey);
        }

        private async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            // Removes this page from the navigation stack.
            await Navigation.PopAsync();
        }
    }
}

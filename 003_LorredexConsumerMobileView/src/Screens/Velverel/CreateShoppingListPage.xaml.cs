/*
 * Page code-behind that builds its compiled XAML layout and, on a tap, awaits the shared
 * MainViewModel navigation to go back.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lorredex.Consumer.Mobile.ViewModel;

namespace Lorredex.Consumer.Mobile.View.Screens.Velverel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateShoppingListPage : ContentPage
    {
        public CreateShoppingListPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Tap handlers must return void, so this is async void and the tapping code does not wait
        /// for the navigation to finish.
        /// </summary>
        async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            await MainViewModel.Navigation.NavigateBack();
        }
    }
}

/*
 * Code-behind for a XAML page whose one behavior is a tap handler that asks the static
 * MainViewModel.Navigation to go back one page.
 */
using System;
using Lorredex.Consumer.Mobile.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Security
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusinessProfilePage : ContentPage
    {
        public BusinessProfilePage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The handler is async void to fit the event signature, so a failure inside NavigateBack
        /// is not returned to the caller.
        /// </summary>
        private async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            await MainViewModel.Navigation.NavigateBack();
        }
    }
}
